/*
 * Picks a paging handler by the response's media type and passes the call on to it. It returns
 * null when there is no content, no media type, or no handler for that type.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Syrilix.Data.Sdr.Operations.Http
{
    public class MediaTypePagingHandler : IHttpPagingHandler
    {
        private readonly IDictionary<string, IHttpPagingHandler> _pagingHandlers;

        public MediaTypePagingHandler(IDictionary<string, IHttpPagingHandler> pagingHandlers)
        {
            // The dictionary is copied with a case-insensitive comparer, so "Application/JSON"
            // matches a handler stored under "application/json".
            _pagingHandlers = new Dictionary<string, IHttpPagingHandler>(pagingHandlers, System.StringComparer.CurrentCultureIgnoreCase);
        }

        public async Task<HttpRequestMessage> GetNextRequest(HttpResponseMessage response)
        {
            if (response.Content == null)
                return null;

            var type = response.Content.Headers.ContentType?.MediaType;

            if (type != null && _pagingHandlers.ContainsKey(type))
                return await _pagingHandlers[type].GetNextRequest(response);

            return null;
        }
    }
}
