/*
 * Sits in the HTTP handler pipeline and updates the OData version that other components read
 * through IODataVersionSource. After each response it takes the first value of the configured
 * version header if there is one; otherwise, for a request URI ending in $metadata, it reads
 * MaxDataServiceVersion from the EDMX DataServices element. Until one of these succeeds, Version
 * keeps the constructor's default, and a later response can overwrite it.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Http;

namespace Syrilix.OData
{
    internal class ODataVersionRecognizer : DelegatingHandler, IODataVersionSource
    {
        /// <summary>
        /// These are the edmx and m namespaces of the older metadata format; a metadata document in
        /// any other namespace leaves Version unchanged.
        /// </summary>
        private static readonly XNamespace EDMX_NAMESPACE = "http://schemas.microsoft.com/ado/2007/06/edmx";
        private static readonly XNamespace M_NAMESPACE = "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata";

        private readonly string _versionHeaderName;

        public ODataVersion Version { get; private set; }

        public ODataVersionRecognizer(string versionHeaderName, ODataVersion defaultVersion)
        {
            _versionHeaderName = versionHeaderName;
            Version = defaultVersion;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Execute the request, read the headers that the service returns to determine the version..
            var response = await base.SendAsync(request, cancellationToken);
            var headers = response.Headers;

            // The header is checked first, so when it is present the metadata body is never
            // parsed.
            if (headers.Contains(_versionHeaderName))
            {
                // Detect via header, fast..
                var dataServiceVersion = headers.GetValues(_versionHeaderName).FirstOrDefault();
                if (!string.IsNullOrEmpty(dataServiceVersion))
                {
                    Version = Parse(dataServiceVersion);
                    Logger.Write(LoggingLevel.Detailed, "Detected OData service version via header: {0}", Version);
                }
            }
            // Execute the request for the $metadata file..
            else if (request.RequestUri.ToString().EndsWith("$metadata", StringComparison.CurrentCultureIgnoreCase))
            {
                // Detect via metadata.xml, slower..
                await HandleMaxVersionInMetadata(response);
                Logger.Write(LoggingLevel.Detailed, "Detected OData service version via metadata: {0}", Version);
            }

            return response;
        }

        private async Task HandleMaxVersionInMetadata(HttpResponseMessage response)
        {
            if (response.Content == null)
                return;

            var content = await response.Content.ReadAsStringCachedAsync();
            if (string.IsNullOrEmpty(content))
                return;

            XDocument document = null;
            // An unparseable body leaves document null, and the null-conditional chain below then
            // leaves Version unchanged.
            try { document = XDocument.Parse(content); }
            catch (XmlException) { }
            catch (ArgumentException) { }

            // <edmx:DataServices m:MaxDataServiceVersion=...>
            var dataServiceAttribute = document?.Root?.Element(EDMX_NAMESPACE + "DataServices")?.Attribute(M_NAMESPACE + "MaxDataServiceVersion");
            if (dataServiceAttribute != null)
            {
                Version = Parse(dataServiceAttribute.Value);
            }
        }

        private static ODataVersion Parse(string dataServiceVersion)
        {
            try
            {
                // Only the first character is used: "3.0;NetFx" gives "V3" and so V3, while "4.01"
                // gives V4. A digit with no matching member, such as "5.0", makes Enum.Parse throw
                // ArgumentException, and the result falls back to V4.
                return (ODataVersion)Enum.Parse(typeof(ODataVersion), $"V{dataServiceVersion[0]}");
            }
            catch (ArgumentException)
            {
                return ODataVersion.V4;
            }
        }
    }
}
