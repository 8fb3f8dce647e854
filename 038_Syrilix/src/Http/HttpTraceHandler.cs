/*
 * Logs each request before passing it on and logs its response afterwards. If the inner send
 * throws, nothing is logged for the response.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Http
{
    internal class HttpTraceHandler : CancellableMessageHandler
    {
        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await HttpLogger.LogRequest(request);
            var response = await base.SendAsync(request, cancellationToken);
            await HttpLogger.LogResponse(response);

            return response;
        }
    }
}
