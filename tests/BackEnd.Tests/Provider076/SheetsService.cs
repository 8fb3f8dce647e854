/*
 * Stands in for the Sheets and Drive services over a local HttpListener. Each request gets the
 * next queued status and JSON body and is recorded as its method, unescaped path and query,
 * Authorization header and body. A static registration sends WebRequests for both service
 * addresses to the port of the latest instance, so instances must not overlap. Serve runs on a
 * pool thread and shares the queue with Answer under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BackEnd.Tests.Provider076
{
    /// <summary>
    /// A local HTTP listener that stands in for the Sheets and Drive services: it answers each request with the next
    /// (status, JSON) the test gives it and keeps what it was asked ("METHOD path-and-query authorization body"). The provider's
    /// requests to the services' fixed addresses are sent here (WebRequest prefixes registered for them).
    /// </summary>
    internal sealed class SheetsService : IDisposable
    {
        private static readonly string[] ServiceAddresses = { "https://sheets.googleapis.com/v4/", "https://www.googleapis.com/drive/v3/" };
        /// <summary>
        /// Port of the most recently built instance. ToLocalListener reads it at each request, so
        /// building a new instance redirects every later request to it.
        /// </summary>
        private static int currentPort;
        private readonly HttpListener listener = new HttpListener();
        private readonly Queue<KeyValuePair<int, string>> answers = new Queue<KeyValuePair<int, string>>();

        public readonly List<string> Requests = new List<string>();

        static SheetsService()
        {
            foreach (string address in ServiceAddresses)
            {
                WebRequest.RegisterPrefix(address, new ToLocalListener());
            }
        }

        public SheetsService()
        {
            // Binding port 0 lets the system pick a free port, which is released and then given to
            // the listener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            currentPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://localhost:" + currentPort + "/");
            listener.Start();
            Task.Run(() => Serve());
        }

        public SheetsService Answer(int status, string json)
        {
            lock (answers)
            {
                answers.Enqueue(new KeyValuePair<int, string>(status, json));
            }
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
                // The body is read in full before recording; an empty body adds nothing to the
                // record.
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                KeyValuePair<int, string> answer;
                lock (answers)
                {
                    string token = context.Request.Headers["Authorization"];
                    Requests.Add(context.Request.HttpMethod + " " + Uri.UnescapeDataString(context.Request.Url.PathAndQuery) + (token != null ? " " + token : "") + (body.Length > 0 ? " " + body : ""));
                    // Once the queue is empty, every request gets status 500 with {}.
                    answer = answers.Count > 0 ? answers.Dequeue() : new KeyValuePair<int, string>(500, "{}");
                }
                byte[] data = Encoding.UTF8.GetBytes(answer.Value);
                context.Response.StatusCode = answer.Key;
                context.Response.ContentType = "application/json; charset=UTF-8";
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Closing the listener makes GetContext throw, which ends Serve.
        /// </summary>
        public void Dispose()
        {
            listener.Close();
        }

        private sealed class ToLocalListener : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                // Only the path and query are kept, so a Sheets request is recorded as /v4/... and
                // a Drive one as /drive/v3/....
                return WebRequest.CreateDefault(new Uri("http://localhost:" + currentPort + uri.PathAndQuery));
            }
        }
    }
}
