/*
 * Finds the next page of an Atom/XML feed: it parses the response body as XML and builds a GET
 * request from the href of the first link element whose rel is next.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Syrilix.Common;
using Syrilix.Data.Sdr.Operations.Http;
using Syrilix.Http;

namespace Syrilix.OData
{
    internal class ODataAtomPagingHandler : IHttpPagingHandler
    {
        public async Task<HttpRequestMessage> GetNextRequest(HttpResponseMessage response)
        {
            if (response.Content == null)
                return null;

            var content = await response.Content.ReadAsStringCachedAsync();
            try
            {
                var document = XDocument.Parse(content);
                
                // Nested elements are searched too, and the href is used unchanged, with no
                // resolution against the request URI.
                var nextLink = document.Descendants()
                    .Where(x => x.HasAttributes)
                    .Where(x => x.Attribute("rel") != null)
                    .Where(x => x.Attribute("href") != null)
                    .Where(x => x.Name.LocalName.EqualsIgnoreCase("link"))
                    .Where(x => x.Attribute("rel").Value.EqualsIgnoreCase("next"))
                    .Select(x => x.Attribute("href").Value)
                    .FirstOrDefault();

                // A missing link or an empty href ends paging with null.
                return string.IsNullOrEmpty(nextLink)
                    ? null
                    : new HttpRequestMessage(HttpMethod.Get, nextLink);
            }
            catch (XmlException)
            {
                // Silent fail if response was parsed as Atom while it was JSON or Xml..
                return null;
            }
        }
    }
}
