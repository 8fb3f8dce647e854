/*
 * Chooses a paging handler by the response's content media type and passes the next-page lookup to
 * it. It returns null, which ends paging, when the response has no content, no content type, or a
 * type with no registered handler.
 */
using Syrilix.Common;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
namespace Syrilix.Data.Sdr.Operations.Http
{
    /// <summary>
    /// The <see cref="MediaTypePagingHandler" />
    /// </summary>
    internal class MediaTypePagingHandler : IHttpPagingHandler
    {
        private readonly IDictionary<string, IHttpPagingHandler> _pagingHandlers;

        public MediaTypePagingHandler(IDictionary<string, IHttpPagingHandler> pagingHandlers)
        {
            // The entries are copied with a case-insensitive comparer, so "Application/JSON" finds
            // a handler registered as "application/json".
            _pagingHandlers = new Dictionary<string, IHttpPagingHandler>(pagingHandlers, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// GetNextRequest
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        /// <inheritdoc />
        public async Task<HttpRequestMessage> GetNextRequest(HttpResponseMessage response)
        {
            if (response.Content == null)
            {
                return null;
            }

            string mediaType = response.Content.Headers.ContentType?.MediaType;
            if (mediaType != null && _pagingHandlers.ContainsKey(mediaType))
            {
                return await _pagingHandlers[mediaType].GetNextRequest(response);
            }
            return null;
        }
    }
}
