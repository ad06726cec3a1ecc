// Stand-in for the SOAP mail service (POST /services/<name>.asmx, SOAPAction SendMessage) that the game's
// SoapSendMail calls: reads the envelope's SendMessage/content (the mail as JSON: receiverAddress,
// ccAddress, senderAddress, senderName, emailSubject, emailContent), writes each mail to a file of its own in the
// mail folder and answers a SendMessageResponse. Sends nothing anywhere. Refused: another method or action
// (500, SOAP fault), no Basic authorization (401), an envelope that is not XML or holds no mail (500, SOAP fault).

using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Xml;

namespace Services
{
    public sealed class MailService
    {
        public const string Path = "/services/*.asmx";
        private const string ServiceNs = "http://www.mailservice.example/services/";
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly string[] Fields = { "receiverAddress", "ccAddress", "senderAddress", "senderName", "emailSubject", "emailContent" };

        private int count;

        public MailService(string folder)
        {
            Folder = System.IO.Path.GetFullPath(folder);
        }

        public string Folder { get; private set; }

        public bool TryAnswer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            if (!path.StartsWith("/services/", StringComparison.OrdinalIgnoreCase) || !path.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            string action = (request.Headers["SOAPAction"] ?? string.Empty).Trim('"');
            string authorization = request.Headers["Authorization"] ?? string.Empty;
            if (request.HttpMethod != "POST" || action != ServiceNs + "SendMessage")
            {
                Fault(context, "soap:Client", "Only POST with SOAPAction " + ServiceNs + "SendMessage is served.");
                return true;
            }
            // Only the Basic scheme is checked here; any user name and password pass, where a
            // service behind Basic authentication would check them and answer 401 on wrong ones.
            if (!authorization.StartsWith("Basic ", StringComparison.Ordinal))
            {
                ServiceRoutes.Send(context, 401, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Authorization required\n"));
                return true;
            }
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string content;
            try
            {
                XmlDocument envelope = new XmlDocument();
                envelope.LoadXml(body);
                XmlNamespaceManager ns = new XmlNamespaceManager(envelope.NameTable);
                ns.AddNamespace("soap", SoapNs);
                ns.AddNamespace("m", ServiceNs);
                XmlNode node = envelope.SelectSingleNode("/soap:Envelope/soap:Body/m:SendMessage/m:content", ns);
                if (node == null)
                {
                    Fault(context, "soap:Client", "No SendMessage/content in the envelope.");
                    return true;
                }
                content = node.InnerText;
            }
            catch (XmlException e)
            {
                Fault(context, "soap:Client", "The envelope is not XML: " + e.Message);
                return true;
            }

            StringBuilder mail = new StringBuilder();
            try
            {
                using (JsonDocument json = JsonDocument.Parse(content))
                {
                    foreach (string field in Fields)
                    {
                        JsonElement value;
                        string text = json.RootElement.TryGetProperty(field, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : string.Empty;
                        if (field == "emailContent")
                        {
                            mail.Append('\n').Append(text).Append(text.EndsWith("\n", StringComparison.Ordinal) ? string.Empty : "\n");
                        }
                        else
                        {
                            mail.Append(field).Append(": ").Append(text).Append('\n');
                        }
                    }
                }
            }
            catch (JsonException e)
            {
                Fault(context, "soap:Client", "The content is not a mail: " + e.Message);
                return true;
            }

            Directory.CreateDirectory(Folder);
            string file = System.IO.Path.Combine(Folder, DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + Interlocked.Increment(ref count) + ".txt");
            File.WriteAllText(file, mail.ToString());
            Console.WriteLine("Mail written to " + file);

            string response = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n"
                + "<soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body>"
                + "<SendMessageResponse xmlns=\"" + ServiceNs + "\"><SendMessageResult>true</SendMessageResult></SendMessageResponse>"
                + "</soap:Body></soap:Envelope>";
            ServiceRoutes.Send(context, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(response));
            return true;
        }

        private static void Fault(HttpListenerContext context, string code, string message)
        {
            Console.WriteLine("Mail refused: " + message);
            string response = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n"
                + "<soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body><soap:Fault>"
                + "<faultcode>" + code + "</faultcode><faultstring>" + SecurityElementEscape(message) + "</faultstring>"
                + "</soap:Fault></soap:Body></soap:Envelope>";
            ServiceRoutes.Send(context, 500, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(response));
        }

        private static string SecurityElementEscape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
