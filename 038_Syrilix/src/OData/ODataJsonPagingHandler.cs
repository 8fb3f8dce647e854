/*
 * Finds the next page of a JSON response. It parses the body as an object, tries the configured
 * JSON paths in order, and takes the first token found as the next link.
 */
using Syrilix.Common;
using Syrilix.Data.Sdr.Operations.Http;
using Syrilix.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Syrilix.OData
{
    internal class ODataJsonPagingHandler : IHttpPagingHandler
    {
        private readonly IEnumerable<string> _jsonPaths;
        private readonly PathUtility _pathUtility = new PathUtility(true, true, '/', '\\');

        public ODataJsonPagingHandler(params string[] jsonPaths)
        {
            _jsonPaths = jsonPaths;
        }

        public async Task<HttpRequestMessage> GetNextRequest(HttpResponseMessage response)
        {
            if (response.Content == null)
                return null;

            var responseContent = JsonConvert.DeserializeObject<JObject>(await response.Content.ReadAsStringCachedAsync());
            var nextLinkProperty = GetNextLinkProperty(responseContent);
            if (nextLinkProperty == null)
                return null;

            var nextLink = nextLinkProperty.Value<string>();
            if (string.IsNullOrEmpty(nextLink))
                return null;

            // Determine whether this is a relative URL from the current request / does not start with http..
            if (!nextLink.StartsWith("http"))
                nextLink = _pathUtility.RemoveLastSegment(response.RequestMessage.RequestUri.AbsoluteUri) + nextLink;

            return new HttpRequestMessage(HttpMethod.Get, nextLink);
        }

        private JToken GetNextLinkProperty(JToken jsonContent)
        {
            // Paths are tried in the order given to the constructor, and a path that finds nothing
            // is skipped, so with no paths at all there is never a next request.
            return _jsonPaths
                .Select(x => jsonContent.SelectToken(x))
                .FirstOrDefault(x => x != null);
        }
    }
}
