/*
 * Serves HTTP on a loopback port for tests. The constructor picks a free port, starts an
 * HttpListener on it and runs Serve on a background thread. Serve takes one request at a time,
 * records it, asks the handler for a Reply and writes that reply back; a handler exception becomes
 * a 500 carrying its message. Dispose stops the listener, which makes the pending GetContext throw
 * and so ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BackEnd.Tests.Providers
{
    /// <summary>
    /// A web server on a free localhost port for the providers' tests. Each request is answered by
    /// the handler from the test's data; requests are recorded.
    /// </summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        /// <summary>
        /// The defaults give a 200 text/plain reply with an empty body, so a handler sets only what
        /// differs.
        /// </summary>
        public sealed class Reply
        {
            public int Status = 200;
            public string ContentType = "text/plain";
            public string Body = string.Empty;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        public sealed class Request
        {
            public string Method;
            public string PathAndQuery;
            public string Body;
            public string ContentType;
            public System.Collections.Specialized.NameValueCollection Headers;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Request, Reply> _handler;
        private readonly Thread _thread;

        public LocalHttpServer(Func<Request, Reply> handler)
        {
            _handler = handler;
            var port = GetFreePort();
            BaseUrl = $"http://localhost:{port}/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            // Marked as background so that a running server does not keep the test process alive.
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public string BaseUrl { get; }

        public List<Request> Requests { get; } = new List<Request>();

        /// <summary>
        /// Binding port 0 makes the system pick an unused port, and the probe is stopped so that
        /// the listener can take that port.
        /// </summary>
        internal static int GetFreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // Reached when Dispose stops the listener during GetContext; the thread then
                    // exits.
                    return;
                }

                string body;
                // The body is read fully before the handler runs, so the handler gets it as a
                // string, and an empty body reads as an empty string.
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                // PathAndQuery is unescaped, so handlers match literal characters such as commas
                // and $ rather than percent codes.
                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    PathAndQuery = Uri.UnescapeDataString(context.Request.Url.PathAndQuery),
                    Body = body,
                    ContentType = context.Request.ContentType,
                    Headers = context.Request.Headers
                };
                // Locked because this thread appends to the list while a test may be reading it.
                lock (Requests)
                {
                    Requests.Add(request);
                }

                Reply reply;
                try
                {
                    reply = _handler(request);
                }
                catch (Exception exception)
                {
                    reply = new Reply { Status = 500, Body = exception.Message };
                }

                // A null Body is sent as empty.
                var bytes = Encoding.UTF8.GetBytes(reply.Body ?? string.Empty);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                foreach (var header in reply.Headers)
                {
                    context.Response.Headers[header.Key] = header.Value;
                }

                // The length is set before writing, so the response carries a Content-Length
                // header.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
