using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using Syrilix.Common;
using Syrilix.Data.Sdr.Operations.Http;
using Syrilix.Http;


namespace Syrilix.OData
{
	/// <summary>
	/// Reads ATOM-content and attempts to retrieve the link to the next set of content.
	/// </summary>
    public class ODataAtomPagingHandler : IHttpPagingHandler
    {
		/// <summary>
		/// Gets the next page request.
		/// </summary>
		/// <param name="response">The response for the request to read from.</param>
		/// <returns>Returns nothing when there is no further content - otherwise the next request.</returns>
		public async Task<HttpRequestMessage> GetNextRequest(HttpResponseMessage response)
        {
            if (response.Content == null)
            {
                return null;
            }

            string content = await response.Content.ReadAsStringCachedAsync();

            try
            {
                // Matches the element by local name only, so an Atom "link" with rel="next" is
                // found regardless of namespace prefix.
                string nextUrl = System.Xml.Linq.XDocument.Parse(content).Descendants().Where(x => x.HasAttributes).Where(x => x.Attribute("rel") != null).Where(x => x.Attribute("href") != null).Where(x => x.Name.LocalName.EqualsIgnoreCase("link")).Where(x => x.Attribute("rel").Value.EqualsIgnoreCase("next")).Select(x => x.Attribute("href").Value).FirstOrDefault();

                if (string.IsNullOrEmpty(nextUrl))
                {
                    return null;
                }

				return new HttpRequestMessage(HttpMethod.Get, nextUrl);
            }
            catch (XmlException)
            {
                // Content that is not XML ends paging instead of failing the read.
                return null;
            }
        }
    }
}
