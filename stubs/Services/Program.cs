// Stand-in for the game's web server (static files): serves videoConfig.json, facebookConfig.json, the video
// files and a front page at / (the connection check's address) from the web/ folder next to this program, over
// HTTP on 127.0.0.1 only (port 8080, or --port N). Anything else gets 404. Each request line is logged.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Services
{
    public static class Program
    {
        public const int DefaultPort = 8080;

        public static int Main(string[] args)
        {
            args = PhotonServer.StartFromArgs(args);
            int port = DefaultPort;
            string mailDir = Path.Combine(AppContext.BaseDirectory, "mail");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    if (!int.TryParse(args[++i], out port) || port <= 0 || port > 65535)
                    {
                        Console.Error.WriteLine("Bad port: " + args[i]);
                        return 2;
                    }
                }
                else if (args[i] == "--mail-dir" && i + 1 < args.Length)
                {
                    mailDir = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("Usage: Services [--port N] [--mail-dir DIR]");
                    return 2;
                }
            }

            WebFiles web = new WebFiles(Path.Combine(AppContext.BaseDirectory, "web"), port);
            ServiceRoutes.Tournament = new TournamentApi(Path.Combine(AppContext.BaseDirectory, "tournaments.json"));
            ServiceRoutes.Mail = new MailService(mailDir);
            try
            {
                web.Start();
            }
            catch (HttpListenerException e)
            {
                Console.Error.WriteLine("Cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("Web files from " + web.Root + " at http://127.0.0.1:" + port + "/ (Ctrl+C stops)");
            Console.WriteLine("Tournament API at /api/v1/ from " + ServiceRoutes.Tournament.DataFile + "; mail service at " + MailService.Path + ", mails to " + ServiceRoutes.Mail.Folder);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.WaitOne();
            web.Stop();
            return 0;
        }
    }

    /// <summary>
    /// Serves the files under Root by their path (GET and HEAD). The JSON files name this server as
    /// 127.0.0.1:8080; when it listens on another port, that address is rewritten in what is sent.
    /// </summary>
    public sealed class WebFiles
    {
        private const string ListedAddress = "127.0.0.1:8080";

        private static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".json", "application/json; charset=utf-8" },
            { ".ogv", "video/ogg" },
            { ".ogg", "video/ogg" },
            { ".txt", "text/plain; charset=utf-8" },
            { ".html", "text/html; charset=utf-8" },
        };

        private readonly HttpListener listener = new HttpListener();
        private readonly int port;

        public WebFiles(string root, int port)
        {
            Root = Path.GetFullPath(root);
            this.port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public string Root { get; private set; }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    if (!ServiceRoutes.TryAnswer(context))
                    {
                        Answer(context);
                    }
                });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            int status = 200;
            try
            {
                string file = request.HttpMethod == "GET" || request.HttpMethod == "HEAD" ? FindFile(request.Url.AbsolutePath) : null;
                if (file == null)
                {
                    status = 404;
                    Send(response, request, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Not found\n"));
                }
                else
                {
                    byte[] body = File.ReadAllBytes(file);
                    string extension = Path.GetExtension(file);
                    if (extension.Equals(".json", StringComparison.OrdinalIgnoreCase) && port != Program.DefaultPort)
                    {
                        body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body).Replace(ListedAddress, "127.0.0.1:" + port));
                    }
                    string type;
                    if (!ContentTypes.TryGetValue(extension, out type))
                    {
                        type = "application/octet-stream";
                    }
                    Send(response, request, 200, type, body);
                }
            }
            catch (Exception e)
            {
                status = 500;
                Console.Error.WriteLine("Error answering " + request.RawUrl + ": " + e.Message);
                try
                {
                    response.StatusCode = 500;
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + request.HttpMethod + " " + request.RawUrl + " HTTP/" + request.ProtocolVersion + " -> " + status);
        }

        // The file under Root that the URL path names, or null (also for paths that leave Root).
        private string FindFile(string urlPath)
        {
            string relative = Uri.UnescapeDataString(urlPath).TrimStart('/');
            if (relative.Length == 0)
            {
                // The site's front page; the game's connection check asks for it.
                relative = "index.html";
            }
            string full = Path.GetFullPath(Path.Combine(Root, relative));
            if (!full.StartsWith(Root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full))
            {
                return null;
            }
            return full;
        }

        private static void Send(HttpListenerResponse response, HttpListenerRequest request, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            if (request.HttpMethod != "HEAD" && body.Length > 0)
            {
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }
    }
}
