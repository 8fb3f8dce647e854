/*
 * Works out, from a user-supplied URL, an OData service's base URL, its metadata model, the entity
 * type to read and the full entity-set URL. Create builds the instance and awaits Load, which
 * clears the cached model, entity type and base URL and then fetches content into _content. That
 * content is either one sample entity or the service's $metadata document. BaseUrl, GetEntityType
 * and GetEntityUrl then derive their answers lazily from _content and the cached model.
 * UpdateEntitySetName reloads everything when the caller names a different entity set.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Http;

namespace Syrilix.OData
{
    internal class EntitySetManager
    {
        /// <summary>
        /// Matches an xml:base attribute in Atom/XML payloads; the baseUrl group is the text
        /// between the quotes.
        /// </summary>
        private static readonly Regex _xmlBaseRegex = new Regex("xml:base=('|\")(?<baseUrl>[^'\"]*)('|\")", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex _odataContextRegex = new Regex(@"(\"" | ')?@?odata\.context(\""|') ?\s*:\s*(\""|')(?<baseUrl>[^\$""']*)(\$metadata)?#?(?<entitySetName>[^'""]*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Captures the inner text of a Collection(...) context value, e.g. NS.Product from
        /// Collection(NS.Product).
        /// </summary>
        private static readonly Regex _collectionRegex = new Regex(@"collection\(([^\)]+)\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private readonly HttpClient _client;
        private readonly PathUtility _pathUtility = PathUtility.Url;
        private readonly string _url;
        private readonly string _entityTypeName;
        /// <summary>
        /// Body fetched by the last Load, either a single-entity sample or a metadata document; it
        /// is the source for base URL and type-name extraction.
        /// </summary>
        private string _content;
        private string _entitySetName;
        private string _baseUrl;
        private ODataModel _model;
        private ODataProperty _entityType;

        /// <summary>
        /// A factory is used because the constructor cannot await; any instance it returns has
        /// already fetched its content.
        /// </summary>
        public static async Task<EntitySetManager> Create(HttpClient client, string url, string entitySetName, string entityTypeName)
        {
            EntitySetManager manager = new EntitySetManager(client, url, entitySetName, entityTypeName);
            await manager.Load();
            return manager;
        }

        private EntitySetManager(HttpClient client, string url, string entitySetName, string entityTypeName)
        {
            _client = client;
            _url = url;
            _entitySetName = entitySetName;
            _entityTypeName = entityTypeName;
            if (!_url.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
                _url = "http://" + _url;
            _url = RemoveRedundantPort(_url);
        }

        private string RemoveRedundantPort(string url)
        {
            UriBuilder builder = new UriBuilder(new Uri(url));
            if (builder.Scheme.EqualsIgnoreCase("http") && builder.Port == 80)
                builder.Port = -1;
            if (builder.Scheme.EqualsIgnoreCase("https") && builder.Port == 443)
                builder.Port = -1;
            return builder.Uri.ToString();
        }

        /// <summary>
        /// Blank names and names equal to the current one, ignoring case, are no-ops; any other
        /// name replaces the current one, with a warning if one was already set.
        /// </summary>
        public async Task UpdateEntitySetName(string entitySetName)
        {
            if (string.IsNullOrWhiteSpace(entitySetName))
                return;

            if (_entitySetName.EqualsIgnoreCase(entitySetName))
                return;

            if (!string.IsNullOrWhiteSpace(_entitySetName))
            {
                Logger.Write(LoggingLevel.Warning, "The collection/entity-set '{0}' has been explicitly specified while the select-statment specifies collection/entity-set '{1}' to be the source. '{1}' will be read.", _entitySetName, entitySetName);
            }

            _entitySetName = entitySetName;
            // A reload is required because RequestContent chooses its request by whether an entity
            // set is known, and the cached model and type belong to the previous name.
            await Load();
        }

        public string BaseUrl
        {
            get
            {
                // RequestContent may already have set _baseUrl to the requested URL after a
                // successful $metadata fetch; otherwise it is extracted from _content, and an
                // empty result means the content was not OData.
                if (string.IsNullOrWhiteSpace(_baseUrl))
                {
                    _baseUrl = ExtractBaseUrl(_content);
                    if (string.IsNullOrWhiteSpace(_baseUrl))
                        throw ErrorHandling.CreateException("The URL '{0}' does not refer to a valid OData-service. Please verify the provided URL!", _url);
                }

                // Only the returned value has its default port removed; the cached _baseUrl keeps
                // its raw form.
                return RemoveRedundantPort(_baseUrl);
            }
        }

        /// <summary>
        /// Only NoEntityUrlException, thrown when the URL is the bare service root and no entity
        /// set is known, maps to false; other errors from GetEntityUrl propagate.
        /// </summary>
        public bool IsEntityUrlSpecified
        {
            get
            {
                try
                {
                    GetEntityUrl();
                }
                catch (NoEntityUrlException)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Resolution order: cached result, then the explicit type name, then an Atom category
        /// term, and finally an entity-set name (explicit or from odata.context) mapped to its type
        /// through the model.
        /// </summary>
        public async Task<ODataProperty> GetEntityType()
        {
            if (_entityType != null)
                return _entityType;

            var model = await GetModel();

            string entityTypeNameResult = _entityTypeName;
            if (string.IsNullOrWhiteSpace(entityTypeNameResult))
                entityTypeNameResult = RetrieveEntityTypeName(_content);

            string entitySetNameResult = _entitySetName;
            if (string.IsNullOrWhiteSpace(entitySetNameResult))
                entitySetNameResult = Extract(_content, _odataContextRegex, "entitySetName");
            // The set-name lookup runs only when no type name was found yet, so an Atom term wins
            // over odata.context.
            if (!string.IsNullOrWhiteSpace(entitySetNameResult) && string.IsNullOrWhiteSpace(entityTypeNameResult))
                entityTypeNameResult = GetEntityTypeName(model, entitySetNameResult);

            if (string.IsNullOrWhiteSpace(entityTypeNameResult))
                throw ErrorHandling.CreateException("Could not determine entity type! Make sure that URL '{0}' points to a valid OData collection or try to specify the collection-name or entity-type explicitly.", _url);

            _entityType = model.FindEntityType(entityTypeNameResult);
            if (_entityType == null)
                throw ErrorHandling.CreateException("The entity type '{0}' could not be found at '{1}'!", entityTypeNameResult, BaseUrl);
            return _entityType;
        }

        /// <summary>
        /// A Collection(X) name requires exactly one entity set whose TypeName equals X, ignoring
        /// case, and throws on zero or several; any other name is looked up as a plain entity-set
        /// name.
        /// </summary>
        private static string GetEntityTypeName(ODataModel model, string entitySetName)
        {
            var match = _collectionRegex.Match(entitySetName);
            if (match.Success)
            {
                var entityTypeNameForCollection = match.Groups[1].Value;
                var entityTypes = model.EntitySets.Where(x => x.TypeName.EqualsIgnoreCase(entityTypeNameForCollection)).ToList();
                if (!entityTypes.Any())
                    throw ErrorHandling.CreateException("No entity set found for entity type '{0}'.", entityTypeNameForCollection);
                if (entityTypes.Count > 1)
                    throw ErrorHandling.CreateException("More than one entity set found for entity type '{0}'.", entityTypeNameForCollection);

                return entityTypes.First().TypeName;
            }

            return model.FindEntitySet(entitySetName).TypeName;
        }

        public async Task<ODataProperty> GetEntitySet(string entityTypeName)
        {
            var model = await GetModel();
            // Uses an exact, case-sensitive comparison; when several sets share the type, the
            // first one is returned.
            var entitySet = model.EntitySets.FirstOrDefault(x => x.TypeName == entityTypeName);
            if (entitySet == null)
                throw ErrorHandling.CreateException("No entity set found for entity type '{0}' at '{1}'!", entityTypeName, BaseUrl);
            return entitySet;
        }

        /// <summary>
        /// The model may already have been filled by RequestContent; otherwise it is fetched from
        /// BaseUrl plus $metadata, and fetch errors are not caught here.
        /// </summary>
        private async Task<ODataModel> GetModel()
        {
            if (_model != null)
                return _model;

            var metadataUrl = _pathUtility.Combine(BaseUrl, "$metadata");
            _model = await LoadModel(metadataUrl);
            return _model;
        }

        public string EntityUrl => GetEntityUrl();

        private string GetEntityUrl()
        {
            string url = _url.Split('?').First();
            var urlsubpath = _pathUtility.RemoveSubPathFromStart(BaseUrl, url);
            // An unchanged path means the URL does not start with the service's base URL, so only
            // an explicit entity-set name can rescue it.
            if (_pathUtility.AreEqual(url, urlsubpath))
            {
                if (string.IsNullOrWhiteSpace(_entitySetName))
                    throw ErrorHandling.CreateException("The URL '{0}' was used to access the a OData-service while the service returned '{1}' as its base-URL! Please use the same base-URL as the service uses.", url, BaseUrl);

                urlsubpath = _entitySetName;
            }

            // The URL is the service root itself; without an entity-set name there is nothing to
            // read.
            if (_pathUtility.IsRootOrEmpty(urlsubpath))
            {
                if (string.IsNullOrWhiteSpace(_entitySetName))
                    throw ErrorHandling.CreateException<NoEntityUrlException>("The provided URL '{0}' points to a OData base-URL! Please specify a collection/entity-set too.", BaseUrl);

                urlsubpath = _entitySetName;
            }

            string entityUrl = _pathUtility.Combine(BaseUrl, urlsubpath);
            return entityUrl;
        }

        private async Task Load()
        {
            // Caches are cleared before the request so values from a previous entity set cannot
            // survive; RequestContent may set _model and _baseUrl again.
            _entityType = null;
            _model = null;
            _baseUrl = null;
            _content = await RequestContent();
        }

        private async Task<string> RequestContent()
        {
            string content;
            // Splits at '?': the first part is the resource path, and only the segment after the
            // first '?' is kept as the query.
            var queryString = _url.Split('?');
            var url = queryString.First();
            var query = queryString.Skip(1).FirstOrDefault();

            // With no entity set known, the URL itself is fetched with all OData system options
            // stripped and top set to 1, so one entity's payload supplies the context or type
            // name.
            if (string.IsNullOrWhiteSpace(_entitySetName))
            {
                var originalQuery = ODataQuery.Parse(query);
                var noOData = ODataQuery.RemoveAllODataParameters(originalQuery);
                noOData.Top = 1;
                query = ODataQuery.CreateQueryString(noOData);

                content = await TryReadContent(url + query);
                if (!string.IsNullOrWhiteSpace(content))
                    return content;
            }

            // Fallback, and the only path when an entity set is named: the URL is treated as the
            // service root and its $metadata is fetched.
            var metadataUrl = _pathUtility.Combine(url, "$metadata");
            content = await TryReadContent(metadataUrl);
            if (!string.IsNullOrWhiteSpace(content))
            {
                // A response that is not valid XML throws here instead of being treated as missing
                // content.
                _model = ParseMetadata(metadataUrl, content);
                _baseUrl = url;
            }
            // An empty string here means both requests failed; BaseUrl later turns that into an
            // error.
            return content;
        }

        /// <summary>
        /// Only XmlException is wrapped, with the URL added to the message; other parser exceptions
        /// propagate unchanged.
        /// </summary>
        private static ODataModel ParseMetadata(string metadataUrl, string metadata)
        {
            try
            {
                return EdmParser.Parse(metadata);
            }
            catch (XmlException ex)
            {
                throw ErrorHandling.CreateException(ex, "The OData metadata description file returned from '{0}' could not be parsed as a XML-document: {1}", metadataUrl, ex.Message);
            }
        }

        /// <summary>
        /// InvalidOperationException and HttpException are logged and turned into an empty string,
        /// which callers read as "try the next option"; any other exception propagates.
        /// </summary>
        private async Task<string> TryReadContent(string url)
        {
            try
            {
                return await _client.ReadContent(url);
            }
            catch (InvalidOperationException ex)
            {
                HandleContentError(url, ex);
            }
            catch (HttpException ex)
            {
                HandleContentError(url, ex);
            }
            return string.Empty;
        }

        private void HandleContentError(string url, Exception ex)
        {
            // The summary is logged at error level, while the full exception appears only at
            // verbose level.
            Logger.Write(LoggingLevel.Error, "Couldn´t read content from '{0}': {1}", url, ex.Message);
            Logger.LogException(LoggingLevel.Verbose, ex);
        }

        /// <summary>
        /// Unlike TryReadContent, read failures propagate to the caller.
        /// </summary>
        private async Task<ODataModel> LoadModel(string metadataUrl)
        {
            var metadata = await _client.ReadContent(metadataUrl);
            return ParseMetadata(metadataUrl, metadata);
        }

        /// <summary>
        /// xml:base is tried first; a match with an empty value still returns an empty string,
        /// which stops the search.
        /// </summary>
        private static string ExtractBaseUrl(string content)
        {
            var result = Extract(content, _xmlBaseRegex, "baseUrl");
            if (result != null)
                return result;

            result = Extract(content, _odataContextRegex, "baseUrl");
            if (result != null)
                return result;

            return string.Empty;
        }

        /// <summary>
        /// Only the first match counts; returns null when nothing matches and an empty string when
        /// the group captured nothing.
        /// </summary>
        private static string Extract(string content, Regex regex, string group)
        {
            var matches = regex.Matches(content);
            if (matches.Count <= 0)
                return null;

            return matches[0].Groups[group].Value;
        }

        /// <summary>
        /// Returns an empty string on failure, so the caller's whitespace check falls through to
        /// the next strategy.
        /// </summary>
        private string RetrieveEntityTypeName(string content)
        {
            string entityTypeName;
            return TryRetrieveAtom(content, out entityTypeName) ? entityTypeName : string.Empty;
        }

        /// <summary>
        /// In Atom payloads, the term attribute of the first atom:category element carries the
        /// entity type name; JSON content fails to parse and returns false.
        /// </summary>
        private static bool TryRetrieveAtom(string content, out string entityTypeName)
        {
            entityTypeName = null;
            try
            {
                XDocument atom = XDocument.Parse(content);
                XNamespace atomNamespace = "http://www.w3.org/2005/Atom";

                var categoryElement = atom.Descendants(atomNamespace + "category").FirstOrDefault();
                if (categoryElement == null)
                    return false;

                var attribute = categoryElement.Attribute("term");
                if (attribute == null)
                    return false;

                var possibleTypeName = attribute.Value;
                if (string.IsNullOrWhiteSpace(possibleTypeName))
                    return false;

                entityTypeName = possibleTypeName;
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }
    }
}
