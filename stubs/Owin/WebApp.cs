// Stand-in for the OWIN self-host (Microsoft.Owin.Hosting.WebApp on HttpListener).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        /// <summary>
        /// Runs TStartup.Configuration(IAppBuilder), then listens on <paramref name="url"/> and hands each request
        /// to the handler the startup registered. Disposing the result stops the listener.
        /// </summary>
        public static IDisposable Start<TStartup>(string url)
        {
            var builder = new AppBuilder();
            var startup = Activator.CreateInstance<TStartup>();
            var configure = typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) })
                ?? throw new MissingMethodException(typeof(TStartup).FullName, "Configuration");
            configure.Invoke(startup, new object[] { builder });
            // Without UseWebApi this stub fails at start. Katana's WebApp starts with any pipeline
            // and answers 404 to a request that no middleware handles.
            if (builder.Handler == null)
                throw new InvalidOperationException("The startup registered no request handler.");
            // Every request goes straight to the one registered handler over HttpListener. This
            // stub has no OWIN middleware pipeline and no server factory, while Katana loads the
            // server named in its start options, which is the HttpListener host by default.
            return new ListenerHost(url, builder.Handler);
        }

        private sealed class ListenerHost : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly HttpMessageInvoker _invoker;

            public ListenerHost(string url, HttpMessageHandler handler)
            {
                _invoker = new HttpMessageInvoker(handler, true);
                _listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
                _listener.Start();
                Task.Run(AcceptLoop);
            }

            private async Task AcceptLoop()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync().ConfigureAwait(false);
                    }
                    catch (Exception) when (!_listener.IsListening)
                    {
                        return;
                    }
                    catch (HttpListenerException)
                    {
                        continue;
                    }
                    _ = Task.Run(() => Process(context));
                }
            }

            private async Task Process(HttpListenerContext context)
            {
                var response = context.Response;
                try
                {
                    using (var request = ToRequestMessage(context.Request))
                    using (var answer = await _invoker.SendAsync(request, CancellationToken.None).ConfigureAwait(false))
                    {
                        await WriteResponse(answer, response).ConfigureAwait(false);
                    }
                }
                catch (Exception exception)
                {
                    try
                    {
                        response.StatusCode = (int)HttpStatusCode.InternalServerError;
                        var bytes = System.Text.Encoding.UTF8.GetBytes(exception.Message);
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    catch (Exception)
                    {
                        // the client is gone
                    }
                }
                finally
                {
                    try { response.Close(); } catch (Exception) { }
                }
            }

            private static HttpRequestMessage ToRequestMessage(HttpListenerRequest source)
            {
                var request = new HttpRequestMessage(new HttpMethod(source.HttpMethod), source.Url);
                if (source.HasEntityBody)
                {
                    var body = new MemoryStream();
                    source.InputStream.CopyTo(body);
                    body.Position = 0;
                    request.Content = new StreamContent(body);
                }
                foreach (var name in source.Headers.AllKeys)
                {
                    var values = source.Headers.GetValues(name);
                    if (!request.Headers.TryAddWithoutValidation(name, values))
                    {
                        if (request.Content == null)
                            request.Content = new ByteArrayContent(new byte[0]);
                        request.Content.Headers.TryAddWithoutValidation(name, values);
                    }
                }
                // Web API's error detail policy asks the host whether the caller is local.
                request.Properties["MS_IsLocal"] = new Lazy<bool>(() => source.IsLocal);
                return request;
            }

            private static async Task WriteResponse(HttpResponseMessage answer, HttpListenerResponse response)
            {
                response.StatusCode = (int)answer.StatusCode;
                if (answer.ReasonPhrase != null)
                    response.StatusDescription = answer.ReasonPhrase;
                foreach (var header in answer.Headers.Where(h => !h.Key.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)))
                    response.Headers.Add(header.Key, string.Join(", ", header.Value));
                if (answer.Content == null)
                {
                    response.ContentLength64 = 0;
                    return;
                }
                var bytes = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                foreach (var header in answer.Content.Headers)
                {
                    if (header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        response.ContentType = string.Join(", ", header.Value);
                    else
                        response.Headers.Add(header.Key, string.Join(", ", header.Value));
                }
                response.ContentLength64 = bytes.Length;
                await response.OutputStream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
            }

            public void Dispose()
            {
                if (_listener.IsListening)
                    _listener.Stop();
                _listener.Close();
                _invoker.Dispose();
            }
        }
    }
}
