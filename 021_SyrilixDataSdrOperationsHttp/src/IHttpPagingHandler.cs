/*
 * Returns the request for the next page, or null when none.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Syrilix.Data.Sdr.Operations.Http
{
    public interface IHttpPagingHandler
    {
        Task<HttpRequestMessage> GetNextRequest(HttpResponseMessage response);
    }
}
