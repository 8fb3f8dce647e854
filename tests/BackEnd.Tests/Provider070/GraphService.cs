/*
 * Runs an HttpListener on a free loopback port that replies to each request with the next queued
 * status and JSON body. It records each request as "METHOD path?query", followed by the body when
 * there is one. A static constructor registers a WebRequest creator for the Graph API address that
 * rewrites the host to the current port, so the provider's requests reach this listener. The port
 * is kept in a static field, so it points to the most recently built instance. Serving runs on a
 * background task until Dispose closes the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BackEnd.Tests.Provider070
{
    /// <summary>
    /// A local HTTP listener that stands in for the Graph API: it answers each request with the next (status, JSON)
    /// the test gives it and keeps what it was asked. The provider's requests to the Graph API's fixed address are
    /// sent here (a WebRequest prefix registered for that address).
    /// </summary>
    internal sealed class GraphService : IDisposable
    {
        private const string ServiceAddress = "https://graph.facebook.com/";
        /// <summary>
        /// Holds the port of the latest instance; ToLocalListener reads it for every request it
        /// creates.
        /// </summary>
        private static int currentPort;
        private readonly HttpListener listener = new HttpListener();
        private readonly Queue<KeyValuePair<int, string>> answers = new Queue<KeyValuePair<int, string>>();

        public readonly List<string> Requests = new List<string>();

        /// <summary>
        /// Runs once for the type, so the prefix is registered once and shared by every instance.
        /// </summary>
        static GraphService()
        {
            WebRequest.RegisterPrefix(ServiceAddress, new ToLocalListener());
        }

        public GraphService()
        {
            // A TcpListener bound to port 0 lets the system choose a free port, which is read and
            // released before HttpListener claims it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            currentPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://localhost:" + currentPort + "/");
            listener.Start();
            Task.Run(() => Serve());
        }

        /// <summary>
        /// Returns this, so that answers can be chained in the order requests will arrive.
        /// </summary>
        public GraphService Answer(int status, string json)
        {
            answers.Enqueue(new KeyValuePair<int, string>(status, json));
            return this;
        }

        /// <summary>
        /// Handles one request at a time. GetContext throws once Dispose closes the listener, and
        /// that exception ends the loop.
        /// </summary>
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
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (Requests)
                {
                    Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + (body.Length > 0 ? " " + body : ""));
                }
                // A request with no queued answer gets status 500 with an empty JSON object.
                KeyValuePair<int, string> answer = answers.Count > 0 ? answers.Dequeue() : new KeyValuePair<int, string>(500, "{}");
                byte[] data = Encoding.UTF8.GetBytes(answer.Value);
                context.Response.StatusCode = answer.Key;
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
                // Keeps only the path and query of the original address and sends them over plain
                // HTTP to the listener's current port.
                return WebRequest.CreateDefault(new Uri("http://localhost:" + currentPort + uri.PathAndQuery));
            }
        }
    }
}
