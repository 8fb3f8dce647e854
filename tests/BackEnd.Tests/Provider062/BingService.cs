using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BackEnd.Tests.Provider062
{
    /// <summary>
    /// A local HTTP listener that stands in for the Bing Search API: it answers each request with the next (status,
    /// JSON) the test gives it and keeps the path and query it was asked and the subscription key it was sent. The
    /// provider's requests to the service's address (fixed in its code) are sent here through a WebRequest prefix
    /// registered for that address.
    /// </summary>
    internal sealed class BingService : IDisposable
    {
        private const string ServiceAddress = "https://api.cognitive.microsoft.com/bing/";
        private static int currentPort;
        private readonly HttpListener listener = new HttpListener();
        private readonly Queue<KeyValuePair<int, string>> answers = new Queue<KeyValuePair<int, string>>();

        public readonly List<string> Requests = new List<string>();
        public readonly List<string> Keys = new List<string>();

        static BingService()
        {
            WebRequest.RegisterPrefix(ServiceAddress, new ToLocalListener());
        }

        public BingService()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            currentPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://localhost:" + currentPort + "/");
            listener.Start();
            Task.Run(() => Serve());
        }

        public BingService Answer(string json)
        {
            return Answer(200, json);
        }

        public BingService Answer(int status, string json)
        {
            answers.Enqueue(new KeyValuePair<int, string>(status, json));
            return this;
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
                lock (Requests)
                {
                    Requests.Add(Uri.UnescapeDataString(context.Request.Url.PathAndQuery));
                    Keys.Add(context.Request.Headers["Ocp-Apim-Subscription-Key"]);
                }
                KeyValuePair<int, string> answer = answers.Count > 0 ? answers.Dequeue() : new KeyValuePair<int, string>(200, "{}");
                byte[] data = Encoding.UTF8.GetBytes(answer.Value);
                context.Response.StatusCode = answer.Key;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private sealed class ToLocalListener : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri("http://localhost:" + currentPort + uri.PathAndQuery));
            }
        }
    }
}
