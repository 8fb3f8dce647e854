/*
 * Resolves which OData entity set and entity type a URL refers to, starting from a URL and
 * optional set and type names. Create builds the manager and calls Load. Load clears the cached
 * type, model and base URL, then fetches content. When no set name is known it first tries a
 * one-row probe of the URL. If that is skipped or returns nothing, it fetches the service's
 * $metadata. BaseUrl, GetModel, GetEntityType and GetEntityUrl then derive their results lazily
 * from that content and cache them, so UpdateEntitySetName must reload to keep them consistent.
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
        /// Finds an xml:base attribute in an Atom/XML response and captures its quoted value as
        /// baseUrl.
        /// </summary>
        private static readonly Regex _xmlBaseRegex = new Regex("xml:base=('|\")(?<baseUrl>[^'\"]*)('|\")", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex _odataContextRegex = new Regex("(\" | ')?@?odata\\.context(\"|') ?\\s*:\\s*(\"|')(?<baseUrl>[^\\$\"']*)(\\$metadata)?#?(?<entitySetName>[^'\"]*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Recognizes names such as Collection(NS.Order), capturing the inner type name in group 1.
        /// </summary>
        private static readonly Regex _collectionRegex = new Regex("collection\\(([^\\)]+)\\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        readonly PathUtility _pathUtility = PathUtility.Url;

        readonly HttpClient _client;
        readonly string _url;
        readonly string _entityTypeName;
        /// <summary>
        /// Last response fetched by RequestContent, either a probe result or a metadata document;
        /// base URL and type name are extracted from it.
        /// </summary>
        string _content;
        string _entitySetName;
        /// <summary>
        /// Raw base URL, set directly by RequestContent when the metadata fallback succeeds,
        /// otherwise extracted lazily by BaseUrl.
        /// </summary>
        string _baseUrl;
        ODataModel _model;
        ODataProperty _entityType;

        public static async Task<EntitySetManager> Create(HttpClient client, string url, string entitySetName, string entityTypeName)
        {
            var manager = new EntitySetManager(client, url, entitySetName, entityTypeName);
            // Load is async and cannot run in the constructor, so callers only receive a manager
            // whose content is already fetched.
            await manager.Load();
            return manager;
        }

        private EntitySetManager(HttpClient client, string url, string entitySetName, string entityTypeName)
        {
            _client = client;
            _url = url;
            _entitySetName = entitySetName;
            _entityTypeName = entityTypeName;

            // http is the default scheme which some providers (e.g. Reflection) might not use correctly
            if (!_url.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
            {
                _url = "http://" + _url;
            };

            // drop default ports so that URLs compare equal with the service's base-URL
            _url = RemoveRedundantPort(_url);
        }

        private string RemoveRedundantPort(string url)
        {
            var uri = new UriBuilder(new Uri(url));

            if (uri.Scheme.EqualsIgnoreCase("http") && uri.Port == 80)
            {
                uri.Port = -1;
            }
            else if (uri.Scheme.EqualsIgnoreCase("https") && uri.Port == 443)
            {
                uri.Port = -1;
            }

            return uri.Uri.ToString();
        }

        public async Task UpdateEntitySetName(string entitySetName)
        {
            if (string.IsNullOrWhiteSpace(entitySetName))
            {
                return;
            }

            // The same name, ignoring case, means the loaded content still matches, so no reload
            // happens.
            if (_entitySetName.EqualsIgnoreCase(entitySetName))
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(_entitySetName))
            {
                Logger.Write(LoggingLevel.Warning, "The collection/entity-set '{0}' has been explicitly specified while the select-statment specifies collection/entity-set '{1}' to be the source. '{1}' will be read.", _entitySetName, entitySetName);
            }

            _entitySetName = entitySetName;
            // A reload is needed because RequestContent decides whether to probe based on the set
            // name, and every cached value came from the old content.
            await Load();
        }

        /// <summary>
        /// Gets the normalized base URL without a trailing slash.
        /// </summary>
        public string BaseUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_baseUrl))
                {
                    // Only searches _content when RequestContent did not already set the value
                    // from the metadata fallback.
                    _baseUrl = ExtractBaseUrl(_content);
                    if (string.IsNullOrWhiteSpace(_baseUrl))
                    {
                        throw ErrorHandling.CreateException("The URL '{0}' does not refer to a valid OData-service. Please verify the provided URL!", _url);
                    }
                }

                // Normalization runs on every read because the cached value keeps the port exactly
                // as the service reported it.
                return RemoveRedundantPort(_baseUrl);
            }
        }

        public bool IsEntityUrlSpecified
        {
            get
            {
                // Only NoEntityUrlException means false; other exceptions from GetEntityUrl or
                // BaseUrl reach the caller.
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
        
        public async Task<ODataProperty> GetEntityType()
        {
            if (_entityType != null)
            {
                return _entityType;
            }

            ODataModel model = await GetModel();

            // Resolution order: explicit type name, then the Atom category term of the content,
            // then the type behind the explicit or odata.context set name.
            string entityTypeName = _entityTypeName;
            if (string.IsNullOrWhiteSpace(entityTypeName))
            {
                entityTypeName = RetrieveEntityTypeName(_content);
            }

            string entitySetName = _entitySetName;
            if (string.IsNullOrWhiteSpace(entitySetName))
            {
                entitySetName = Extract(_content, _odataContextRegex, "entitySetName");
            }

            if (!string.IsNullOrWhiteSpace(entitySetName) && string.IsNullOrWhiteSpace(entityTypeName))
            {
                entityTypeName = GetEntityTypeName(model, entitySetName);
            }

            if (string.IsNullOrWhiteSpace(entityTypeName))
            {
                throw ErrorHandling.CreateException("Could not determine entity type! Make sure that URL '{0}' points to a valid OData collection or try to specify the collection-name or entity-type explicitly.", _url);
            }

            // The cache is only filled on success, so a failed lookup is retried on the next call.
            _entityType = model.FindEntityType(entityTypeName);
            if (_entityType == null)
            {
                throw ErrorHandling.CreateException("The entity type '{0}' could not be found at '{1}'!", entityTypeName, BaseUrl);
            }

            return _entityType;
        }

        private static string GetEntityTypeName(ODataModel model, string entitySetName)
        {
            // Collection(NS.Order) yields NS.Order, which must belong to exactly one entity set; a
            // plain name like Orders is looked up as a set name instead.
            Match match = _collectionRegex.Match(entitySetName);
            if (match.Success)
            {
                var entityTypeNameForCollection = match.Groups[1].Value;
                var entitySets = model.EntitySets.Where(x => x.TypeName.EqualsIgnoreCase(entityTypeNameForCollection)).ToList();

                if (!entitySets.Any())
                {
                    throw ErrorHandling.CreateException("No entity set found for entity type '{0}'.", entityTypeNameForCollection);
                }

                if (entitySets.Count > 1)
                {
                    throw ErrorHandling.CreateException("More than one entity set found for entity type '{0}'.", entityTypeNameForCollection);
                }

                return entitySets.First().TypeName;
            }

            return model.FindEntitySet(entitySetName).TypeName;
        }

        public async Task<ODataProperty> GetEntitySet(string entityTypeName)
        {
            var entitySets = await GetModel();

            // Type names are compared case-sensitively here, unlike GetEntityTypeName, and the
            // first matching set wins.
            ODataProperty entitySet = entitySets.EntitySets.FirstOrDefault(x => x.TypeName == entityTypeName);
            if (entitySet == null)
            {
                throw ErrorHandling.CreateException("No entity set found for entity type '{0}' at '{1}'!", entityTypeName, BaseUrl);
            }

            return entitySet;
        }

        async Task<ODataModel> GetModel()
        {
            if (_model != null)
            {
                return _model;
            }

            // Reached only when Load did not already parse a model from the metadata fallback.
            string modelUrl = _pathUtility.Combine(BaseUrl, "$metadata");
            _model = await LoadModel(modelUrl);

            return _model;
        }

        public string EntityUrl
        {
            get { return GetEntityUrl(); }
        }

        string GetEntityUrl()
        {
            // The query string is dropped first, so a?x=1 is handled as a.
            string srcUrl = _url.Split(new[] {'?'}).First();
            string url = _pathUtility.RemoveSubPathFromStart(BaseUrl, srcUrl);

            // An unchanged URL means the base URL was not removed from the requested URL, so an
            // explicit set name is the only usable path.
            if (_pathUtility.AreEqual(srcUrl, url))
            {
                // this is an invalid state - it was not removed though it was supposed to (e.g. invalid OData service)
                if (string.IsNullOrWhiteSpace(_entitySetName))
                {
                    throw ErrorHandling.CreateException("The URL '{0}' was used to access the a OData-service while the service returned '{1}' as its base-URL! Please use the same base-URL as the service uses.", srcUrl, BaseUrl);
                }

                url = _entitySetName;
            }

            // when an entity-set name was provided then we should check that the url is not the same with just the service URI
            if (_pathUtility.IsRootOrEmpty(url))
            {
                if (string.IsNullOrWhiteSpace(_entitySetName))
                {
                    throw ErrorHandling.CreateException<NoEntityUrlException>("The provided URL '{0}' points to a OData base-URL! Please specify a collection/entity-set too.", BaseUrl);
                }

                url = _entitySetName;
            }

            return _pathUtility.Combine(BaseUrl, url);
        }

        async Task Load()
        {
            // Caches are reset before fetching so values from earlier content are never reused;
            // RequestContent may refill _model and _baseUrl.
            _entityType = null;
            _model = null;
            _baseUrl = null;
            
            _content = await RequestContent();
        }

        async Task<string> RequestContent()
        {
            var parts = _url.Split(new[] { '?' });
            string url = parts.First();
            string query = parts.Skip(1).FirstOrDefault();

            // Without a set name the URL itself is treated as a collection, so OData query options
            // are stripped and Top set to 1 to ask for a single entity.
            if (string.IsNullOrWhiteSpace(_entitySetName))
            {
                var odataQuery = ODataQuery.RemoveAllODataParameters(ODataQuery.Parse(query));
                odataQuery.Top = 1;
                query = ODataQuery.CreateQueryString(odataQuery);

                var collectionContent = await TryReadContent(url + query);

                if (!string.IsNullOrWhiteSpace(collectionContent))
                {
                    return collectionContent;
                }
            }

            // The query is not carried over; when this request succeeds the URL without its query
            // is taken as the base URL.
            var metadataUrl = _pathUtility.Combine(url, "$metadata");
            var response = await TryReadContent(metadataUrl);

            if (!string.IsNullOrWhiteSpace(response))
            {
                _model = ParseMetadata(metadataUrl, response);
                _baseUrl = url;
            }

            // Empty when both requests failed, so later regex and XML extraction find no match
            // instead of receiving null.
            return response ?? string.Empty;
        }

        /// <summary>
        /// Only XmlException is wrapped with the URL; other parse errors propagate unchanged.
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

        private async Task<string> TryReadContent(string url)
        {
            try
            {
                // Only InvalidOperationException and HttpException are turned into null; any other
                // exception propagates.
                return await _client.ReadContent(url);
            }
            catch (InvalidOperationException ex)
            {
                HandleContentError(url, ex);

                // Errors are logged and yield null, so a failed collection probe moves on to the
                // metadata fallback.
                return null;
            }
            catch (HttpException ex)
            {
                HandleContentError(url, ex);

                return null;
            }
        }

        private void HandleContentError(string url, Exception ex)
        {
            // The message is logged at Info and the full exception only at Verbose.
            Logger.Write(LoggingLevel.Info, "Couldn´t read content from '{0}': {1}", url, ex.Message);
            Logger.LogException(LoggingLevel.Verbose, ex);
        }

        async Task<ODataModel> LoadModel(string metadataUrl)
        {
            // Unlike TryReadContent, read and parse errors here propagate to the caller of
            // GetModel.
            string content = await _client.ReadContent(metadataUrl);
            return ParseMetadata(metadataUrl, content);
        }

        static string ExtractBaseUrl(string content)
        {
            // XML responses carry xml:base and JSON ones odata.context; the first pattern that
            // matches wins.
            var baseUrl = Extract(content, _xmlBaseRegex, "baseUrl");
            if (baseUrl != null)
            {
                return baseUrl;
            }

            baseUrl = Extract(content, _odataContextRegex, "baseUrl");
            if (baseUrl != null)
            {
                return baseUrl;
            }

            return string.Empty;
        }

        private static string Extract(string content, Regex regex, string group)
        {
            // Only the first match is used; a group name absent from the pattern yields an empty
            // Value, not null.
            var matches = regex.Matches(content);
            if (matches.Count <= 0)
            {
                return null;
            }

            string baseUrl = matches[0].Groups[group].Value;
            return baseUrl;
        }
        
        private string RetrieveEntityTypeName(string content)
        {
            string entityTypeName;
            if (TryRetrieveAtom(content, out entityTypeName))
            {
                return entityTypeName;
            }

            return string.Empty;
        }

        private static bool TryRetrieveAtom(string content, out string entityTypeName)
        {
            entityTypeName = null;

            try
            {
                // JSON or empty content throws XmlException, which is mapped to false below.
                XDocument serviceDocument = XDocument.Parse(content);

                XNamespace atom = "http://www.w3.org/2005/Atom";
                // Takes the first atom:category anywhere in the document; its term attribute holds
                // the full type name, for example NS.Order.
                XElement categoryElement = serviceDocument.Descendants(atom + "category").FirstOrDefault();
                if (categoryElement == null)
                {
                    return false;
                }

                XAttribute termAttribute = categoryElement.Attribute("term");
                if (termAttribute == null)
                {
                    return false;
                }

                string entityTypeFullName = termAttribute.Value;
                if (string.IsNullOrWhiteSpace(entityTypeFullName))
                {
                    return false;
                }

                entityTypeName = entityTypeFullName;

                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }
    }
}
