/*
 * Sits in the HttpClient handler chain and, after each response, updates a Version property that
 * starts at the given default and persists across requests. A non-empty value in the configured
 * version header wins. Only when that header is absent and the request URL ends in $metadata is
 * the edmx MaxDataServiceVersion attribute read instead. Either way, the version is derived from
 * the first character of the value.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Http;


namespace Syrilix.OData
{
    /// <summary>
    /// Can dynamically detect the version that the client is accessing and raises events if the client is about to be accessed with a different version.
    /// </summary>
    internal class ODataVersionRecognizer : DelegatingHandler, IODataVersionSource
    {
        private static readonly XNamespace EDMX_NAMESPACE = "http://schemas.microsoft.com/ado/2007/06/edmx";
        private static readonly XNamespace M_NAMESPACE = "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata";

        readonly string _versionHeaderName;

        public ODataVersion Version { get; private set; }

        public ODataVersionRecognizer(string versionHeaderName, ODataVersion defaultVersion)
        {
            _versionHeaderName = versionHeaderName;
            Version = defaultVersion;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = await base.SendAsync(request, cancellationToken);

            HttpResponseHeaders responseHeaders = response.Headers;

            // An empty header value leaves Version unchanged, and a present header suppresses the
            // metadata check even then.
            if (responseHeaders.Contains(_versionHeaderName))
            {
                var versionHeader = responseHeaders.GetValues(_versionHeaderName);
                var dataServiceVersion = versionHeader.FirstOrDefault();

                if (!string.IsNullOrEmpty(dataServiceVersion))
                {
                    Version = Parse(dataServiceVersion);
                    Logger.Write(LoggingLevel.Verbose, "Detected OData service version via header: {0}", Version);
                }
            }
            else if (request.RequestUri.ToString().EndsWith("$metadata", StringComparison.CurrentCultureIgnoreCase))
            {
                // Logs the current version afterwards, whether or not the metadata changed it.
                await HandleMaxVersionInMetadata(response);
                Logger.Write(LoggingLevel.Verbose, "Detected OData service version via metadata: {0}", Version);
            }

            return response;
        }

        private async Task HandleMaxVersionInMetadata(HttpResponseMessage response)
        {
            if (response.Content == null)
            {
                return;
            }

            string content = await response.Content.ReadAsStringCachedAsync();
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            XDocument document = null;

            try
            {
                // On a parse error the document stays null, and the null-conditional chain below
                // leaves Version unchanged.
                document = XDocument.Parse(content);
            }
            catch (XmlException)
            {
                // Leave it. Later it fails.
            }
            catch (ArgumentException)
            {
                // Leave it. Later it fails.
            }

            // Looks for MaxDataServiceVersion, in the metadata namespace, on the DataServices
            // element directly under the root.
            XAttribute maxVersionAttribute = document?.Root?.Element(EDMX_NAMESPACE + "DataServices")?.Attribute(M_NAMESPACE + "MaxDataServiceVersion");
            if (maxVersionAttribute != null)
            {
                Version = Parse(maxVersionAttribute.Value);
            }
        }

        private static ODataVersion Parse(string dataServiceVersion)
        {
            try
            {
                // Only the first character counts, so "3.0;NetFx" becomes "V3" and
                // ODataVersion.V3. A first character with no matching member makes Enum.Parse
                // throw ArgumentException, which falls back to V4.
                return (ODataVersion) Enum.Parse(typeof (ODataVersion), string.Format("V{0}", dataServiceVersion[0]));
            }
            catch (ArgumentException)
            {
                return ODataVersion.V4;
            }
        }
    }
}
