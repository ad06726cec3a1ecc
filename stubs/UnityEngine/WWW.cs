// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient (GET, or POST with a body and headers)
// and file:// reads. A request is waited for (up to WWW timeout) the first time its result is asked for, so runs
// are deterministic in simulated time. Before a request its host goes through WWWHostRedirects (hosts.txt).

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;

    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task<Result> task;
        private Result result;
        private MovieTexture m_Movie;

        private sealed class Result
        {
            public byte[] bytes = new byte[0];
            public string error;
            public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Dictionary<string, string> h = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
            string target = WWWHostRedirects.Apply(url);
            task = System.Threading.Tasks.Task.Run(() => Fetch(target, postData, h));
        }

        public string url { get; private set; }

        private static async Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Result r = new Result();
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    r.error = "Malformed URL";
                    return r;
                }
                if (uri.IsFile)
                {
                    if (!File.Exists(uri.LocalPath))
                    {
                        r.error = "Couldn't open file " + uri.LocalPath;
                        return r;
                    }
                    r.bytes = File.ReadAllBytes(uri.LocalPath);
                    return r;
                }
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                foreach (KeyValuePair<string, string> p in headers)
                {
                    if (request.Content != null && p.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove(p.Key);
                        request.Content.Headers.TryAddWithoutValidation(p.Key, p.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(p.Key, p.Value);
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    r.bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    r.headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var header in response.Headers)
                    {
                        r.headers[header.Key] = string.Join(", ", header.Value);
                    }
                    foreach (var header in response.Content.Headers)
                    {
                        r.headers[header.Key] = string.Join(", ", header.Value);
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        r.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException ?? e;
                r.error = inner.Message;
            }
            return r;
        }

        private Result Wait()
        {
            if (result == null)
            {
                try
                {
                    if (task.Wait(TimeSpan.FromSeconds(35)))
                    {
                        result = task.Result;
                    }
                    else
                    {
                        result = new Result { error = "Request timeout" };
                    }
                }
                catch (AggregateException e)
                {
                    result = new Result { error = (e.InnerException ?? e).Message };
                }
            }
            return result;
        }

        /// <summary>
        /// Blocks the calling thread until the request finishes, or until Wait gives up after 35
        /// seconds, and is then always true because Wait never returns null; Unity's isDone returns
        /// at once and stays false while the download runs.
        /// </summary>
        public bool isDone
        {
            get { return Wait() != null; }
        }

        public string error
        {
            get { return Wait().error; }
        }

        public byte[] bytes
        {
            get { return Wait().bytes; }
        }

        public string text
        {
            get
            {
                byte[] b = Wait().bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        // The downloaded video; its duration comes from the Ogg Theora stream when there is one.
        public MovieTexture movie
        {
            get
            {
                if (ReferenceEquals(m_Movie, null))
                {
                    string name = Path.GetFileNameWithoutExtension(url ?? "");
                    m_Movie = new MovieTexture(name, 0f);
                    m_Movie.source = this;
                }
                return m_Movie;
            }
        }

        /// <summary>
        /// An empty body: the request task keeps running and nothing is released, unlike Unity,
        /// where Dispose aborts a running download and frees its resources.
        /// </summary>
        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
                {
                    sb.Append(c);
                }
                else if (c == ' ')
                {
                    sb.Append('+');
                }
                else
                {
                    sb.Append('%').Append(((int)b).ToString("x2"));
                }
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            return UnEscapeURL(s, Encoding.UTF8);
        }

        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null)
            {
                return null;
            }
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '+')
                {
                    bytes.Add((byte)' ');
                }
                else if (c == '%' && i + 2 < s.Length + 0 && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                {
                    bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                {
                    bytes.AddRange(e.GetBytes(c.ToString()));
                }
            }
            return e.GetString(bytes.ToArray());
        }
    }

    /// <summary>
    /// Has no members in this stub, unlike Unity's WWWForm, which collects form fields and gives
    /// the encoded data and headers for a POST.
    /// </summary>
    public sealed class WWWForm
    {
    }

    /// <summary>
    /// Host API, not Unity's: a host redirect table applied to every WWW URL before the request, so a fixed
    /// address in the game's code can be pointed at this machine by a setting. Read from hosts.txt in the base
    /// directory, lines "from to" ("203.0.113.10 127.0.0.1:8080"; # starts a comment). "from" is a host or
    /// host:port, "to" a host or host:port (without a port the URL's port is kept). Tests may change Table.
    /// </summary>
    public static class WWWHostRedirects
    {
        public const string FileName = "hosts.txt";
        public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> Table = Load(Path.Combine(AppContext.BaseDirectory, FileName));

        private static System.Collections.Concurrent.ConcurrentDictionary<string, string> Load(string path)
        {
            var table = new System.Collections.Concurrent.ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(path))
            {
                foreach (string raw in File.ReadAllLines(path))
                {
                    string line = raw.Split('#')[0].Trim();
                    string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        table[parts[0]] = parts[1];
                    }
                }
            }
            return table;
        }

        public static string Apply(string url)
        {
            Uri uri;
            string to;
            if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile ||
                !(Table.TryGetValue(uri.Authority, out to) || Table.TryGetValue(uri.Host, out to)))
            {
                return url;
            }
            UriBuilder builder = new UriBuilder(uri);
            int colon = to.LastIndexOf(':');
            int port;
            if (colon > 0 && int.TryParse(to.Substring(colon + 1), out port))
            {
                builder.Host = to.Substring(0, colon);
                builder.Port = port;
            }
            else
            {
                builder.Host = to;
            }
            return builder.Uri.AbsoluteUri;
        }
    }
}
