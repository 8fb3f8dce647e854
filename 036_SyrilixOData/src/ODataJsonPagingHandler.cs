using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Syrilix.Common;
using Syrilix.Data.Sdr.Operations.Http;
using Syrilix.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Syrilix.OData
{
    /// <summary>
    /// Implementation of a paging-handler for OData-queries (paging in the response-data).
    /// </summary>
    public class ODataJsonPagingHandler : IHttpPagingHandler
    {
        private readonly System.Collections.Generic.IEnumerable<string> _jsonPaths;
        private readonly PathUtility _pathUtility = new PathUtility(true, true, '/', '\\');


        /// <summary>
        /// Initializes a new instance of the <see cref="ODataJsonPagingHandler" /> class.
        /// </summary>
        /// <param name="jsonPaths">The json paths.</param>
        public ODataJsonPagingHandler(params string[] jsonPaths)
        {
            _jsonPaths = jsonPaths;
        }

        /// <summary>
        /// Get the next paging-request from the given response.
        /// </summary>
        /// <param name="response">The response that should be evaluated for the next paging-request.</param>
        /// <returns>The next query (if any); or null if there are no more results to fetch.</returns>
        public async Task<HttpRequestMessage> GetNextRequest(HttpResponseMessage response)
        {
            // A response without content cannot hold a next link, so paging stops here.
            if (response.Content == null)
                return null;

            string json = await response.Content.ReadAsStringCachedAsync();
            var jsonObject = JsonConvert.DeserializeObject<JObject>(json);

            JToken nextLink = GetNextLinkProperty(jsonObject);
            if (nextLink == null)
                return null;

            string nextUrl = nextLink.Value<string>();
            if (string.IsNullOrEmpty(nextUrl))
                return null;

            if (nextUrl.StartsWith("/"))
                nextUrl = response.RequestMessage.RequestUri.GetLeftPart(UriPartial.Authority) + nextUrl;
            // Anything still not starting with "http" is taken as relative to the request's
            // folder, so the last segment of the request URI is dropped before appending.
            if (!nextUrl.StartsWith("http"))
                nextUrl = _pathUtility.RemoveLastSegment(response.RequestMessage.RequestUri.AbsoluteUri) + nextUrl;


            return new HttpRequestMessage(HttpMethod.Get, nextUrl);
        }

        private JToken GetNextLinkProperty(JToken jsonContent)
        {
            // The paths are tried in the given order and the first one that matches wins, so more
            // specific paths should come first.
            return _jsonPaths.Select(jsonContent.SelectToken)
                             .FirstOrDefault(x => x != null);
        }
    }
}
