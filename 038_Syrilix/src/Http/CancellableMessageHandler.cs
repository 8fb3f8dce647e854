/*
 * Checks the cancellation token both before and after passing the request on, so a cancellation
 * requested while waiting throws OperationCanceledException even if a response came back.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Http
{
    internal class CancellableMessageHandler : DelegatingHandler
    {
        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var response = await base.SendAsync(request, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            return response;
        }
    }
}
