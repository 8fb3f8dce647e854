/*
 * Acts as the last handler in a chain and makes no network call. It stores a copy of every request
 * it receives and replies with ResponseToProcess, or with a new empty HttpResponseMessage when
 * none is set.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Http
{
    internal class RequestSimulationHandler : HttpMessageHandler
    {
        public HttpResponseMessage ResponseToProcess { get; set; }
        public HttpRequestMessage LastProcessedRequest { get; private set; }

        public RequestSimulationHandler(HttpResponseMessage response)
        {
            ResponseToProcess = response;
        }

        public RequestSimulationHandler()
        {
        }

        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            LastProcessedRequest = await request.Clone();

            if (ResponseToProcess != null)
            {
                // The same response instance is returned for every request until ResponseToProcess
                // is changed.
                return ResponseToProcess;
            }

            return new HttpResponseMessage();
        }
    }
}
