// The web server's routes in front of the static files: the tournament API (/api/v1/...) and the SOAP mail
// service (/services/<name>.asmx). Program sets Tournament and Mail at start; a test may set its own.

using System;
using System.Net;

namespace Services
{
    public static class ServiceRoutes
    {
        public static TournamentApi Tournament;
        public static MailService Mail;

        /// <summary>
        /// Answers the request if a route serves its path (and logs it); false leaves it to the static files.
        /// </summary>
        public static bool TryAnswer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            bool answered;
            try
            {
                answered = (Tournament != null && Tournament.TryAnswer(context)) || (Mail != null && Mail.TryAnswer(context));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Error answering " + request.RawUrl + ": " + e.Message);
                try
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
                answered = true;
            }
            if (answered)
            {
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + request.HttpMethod + " " + request.RawUrl + " -> " + context.Response.StatusCode);
            }
            return answered;
        }

        public static void Send(HttpListenerContext context, int status, string type, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
