/*
 * Builds the handler chain once and ends it in a terminal handler that answers locally instead of
 * sending. Each Process call sets the terminal's answer callback, runs the message through the
 * chain and clears the callback afterwards. A semaphore lets only one run at a time, because that
 * callback is shared state. Request processing captures the request as it reaches the end of the
 * chain. Response processing returns the given response, so the handlers see it on the way back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Http
{
    /// <summary>
    /// Runs requests or responses through a chain of message handlers without sending anything:
    /// a request comes back as the handlers changed it, a response as the handlers returned it.
    /// </summary>
    internal class HttpInMemoryProcessingClient
    {
        private readonly TerminalHandler _terminal = new TerminalHandler();
        private readonly HttpMessageInvoker _invoker;
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        public HttpInMemoryProcessingClient(IEnumerable<DelegatingHandler> messageHandlers)
        {
            HttpMessageHandler pipeline = _terminal;
            // The list is reversed so that its first handler is outermost: [A, B] becomes A, then
            // B, then the terminal.
            foreach (var handler in (messageHandlers ?? Enumerable.Empty<DelegatingHandler>()).Reverse())
            {
                handler.InnerHandler = pipeline;
                pipeline = handler;
            }

            // Passing false means disposing the invoker does not dispose the handlers.
            _invoker = new HttpMessageInvoker(pipeline, false);
        }

        public async Task<HttpRequestMessage> Process(HttpRequestMessage request)
        {
            HttpRequestMessage processed = request;
            await Run(request, x =>
            {
                // Captures whatever request object reaches the terminal, including one a handler
                // substituted.
                processed = x;
                return new HttpResponseMessage(HttpStatusCode.OK) { RequestMessage = x };
            });
            return processed;
        }

        public Task<HttpResponseMessage> Process(HttpResponseMessage response)
        {
            // A response without a request gets an empty request, so the chain has something to
            // send.
            var request = response.RequestMessage ?? new HttpRequestMessage();
            return Run(request, x =>
            {
                response.RequestMessage = x;
                return response;
            });
        }

        private async Task<HttpResponseMessage> Run(HttpRequestMessage request, Func<HttpRequestMessage, HttpResponseMessage> answer)
        {
            // Waiting here keeps another run from replacing the answer callback mid-flight.
            await _lock.WaitAsync();
            try
            {
                _terminal.Answer = answer;
                return await _invoker.SendAsync(request, CancellationToken.None);
            }
            finally
            {
                // Cleared in finally, so a failed run does not leave a stale callback for the next
                // one.
                _terminal.Answer = null;
                _lock.Release();
            }
        }

        private class TerminalHandler : HttpMessageHandler
        {
            public Func<HttpRequestMessage, HttpResponseMessage> Answer { get; set; }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                return Task.FromResult(Answer(request));
            }
        }
    }
}
