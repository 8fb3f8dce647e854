using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Common;

namespace Syrilix.Http.ErrorHandlers
{
    /// <summary>
    /// Liest den Statusrückgabewert aus der HTTP-Antwort und wirft, wenn dieser den Fehlerbereich angibt, einen
    /// <see cref="HttpException"/>.
    /// </summary>
    internal class HttpStatusErrorHandler : CancellableMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);

            if (!response.IsSuccessStatusCode)
                throw new HttpException(response);

            return response;
        }
    }
}
