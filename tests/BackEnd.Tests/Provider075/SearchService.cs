using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BackEnd.Tests.Provider075
{
    /// <summary>
    /// A local HTTP listener that stands in for the Custom Search service: it answers each request with the next JSON
    /// text the test gives it and keeps the path and query it was asked. The provider's requests to the service's
    /// address are sent here (a WebRequest prefix registered for that address).
    /// </summary>
    internal sealed class SearchService : IDisposable
    {
        private const string ServiceAddress = "https://www.googleapis.com/customsearch/";
        private static int currentPort;
        private readonly HttpListener listener = new HttpListener();
        private readonly Queue<string> answers = new Queue<string>();

        public readonly List<string> Requests = new List<string>();

        static SearchService()
        {
            WebRequest.RegisterPrefix(ServiceAddress, new ToLocalListener());
        }

        public SearchService()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            currentPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://localhost:" + currentPort + "/");
            listener.Start();
            Task.Run(() => Serve());
        }

        public SearchService Answer(string json)
        {
            answers.Enqueue(json);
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
                }
                byte[] data = Encoding.UTF8.GetBytes(answers.Count > 0 ? answers.Dequeue() : "{}");
                context.Response.ContentType = "application/json; charset=UTF-8";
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
