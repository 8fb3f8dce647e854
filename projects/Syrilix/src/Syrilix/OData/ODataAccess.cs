using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Operations;
using Syrilix.Data.Sdr.Operations.Http;
using Syrilix.Data.Sdr.Serialization.Json;
using Syrilix.Http;
using Syrilix.Http.ErrorHandlers;
using Syrilix.Http.ExceptionConvertingHandlers;

namespace Syrilix.OData
{
    /// <summary>
    /// Reads and writes one entity set of an OData service: joins the entity-set lookup, the
    /// version detection, the serializers of each version, paging, error handling and the request
    /// executors into a record source and an operation executor.
    /// </summary>
    internal class ODataAccess : IRecordSource, IOperationExecutor
    {
        /// <summary>OData 1 to 3 name their version in this header; OData 4 services are the default.</summary>
        private const string VERSION_HEADER_NAME = "DataServiceVersion";

        private readonly ODataAccessConfiguration _configuration;
        private readonly HttpClient _client;
        private readonly Func<IEnumerable<DelegatingHandler>> _createHandlers;
        private readonly ODataVersionRecognizer _versionRecognizer;
        private readonly EntitySetManager _entitySetManager;
        private HttpOperationExecutor _executor;

        private ODataAccess(ODataAccessConfiguration configuration, HttpClient client, Func<IEnumerable<DelegatingHandler>> createHandlers, ODataVersionRecognizer versionRecognizer, EntitySetManager entitySetManager)
        {
            _configuration = configuration;
            _client = client;
            _createHandlers = createHandlers;
            _versionRecognizer = versionRecognizer;
            _entitySetManager = entitySetManager;
        }

        /// <summary>
        /// Reads the service's answer at the configured address (and its metadata when needed);
        /// the entity set may still be named later by a select statement.
        /// </summary>
        public static async Task<ODataAccess> Create(ODataAccessConfiguration configuration)
        {
            var versionRecognizer = new ODataVersionRecognizer(VERSION_HEADER_NAME, ODataVersion.V4);
            // Handlers serve one pipeline only, so the batch executor gets its own set.
            Func<IEnumerable<DelegatingHandler>> createHandlers = () => new DelegatingHandler[]
            {
                new RejectedContentTypeExceptionConverter(),
                new HttpStatusErrorHandler(),
                new ODataJsonErrorHandler<ODataJsonError>(),
                new ODataJsonErrorHandler<ODataJsonErrorV2>(),
                new ODataXmlErrorHandler(),
                new AuthenticationMessageHandler(configuration.Authentication)
            };
            var client = new HttpClient(Chain(createHandlers().Concat(new[] { versionRecognizer }), new HttpClientHandler()));

            var entitySetManager = await EntitySetManager.Create(client, configuration.Url, configuration.EntitySetName, configuration.EntityTypeName);
            return new ODataAccess(configuration, client, createHandlers, versionRecognizer, entitySetManager);
        }

        /// <summary>
        /// Built once the entity type is known: by then the service's metadata has been read, so
        /// the version (and with it the update verb) is known.
        /// </summary>
        private async Task<HttpOperationExecutor> GetExecutor()
        {
            await _entitySetManager.GetEntityType();
            if (_executor != null)
            {
                return _executor;
            }

            var configuration = _configuration;
            var version = _versionRecognizer.Version;
            var serializationManager = new ODataSerializationManager(_versionRecognizer);
            var ieee754 = configuration.Ieee754Compatibility == Ieee754Compatibility.Enabled;
            serializationManager.AddSerializer(new JsonRecordSerializer(ieee754, ieee754, configuration.DateTimeFormatString, "$.value", "$"), ODataVersion.V4);
            serializationManager.AddSerializer(new JsonRecordSerializer(false, false, configuration.DateTimeFormatString, "$.d.results", "$.d", "$"), ODataVersion.V1, ODataVersion.V2, ODataVersion.V3);
            serializationManager.AddSerializer(new AtomRecordSerializer(), ODataVersion.V1, ODataVersion.V2, ODataVersion.V3);

            var pagingHandler = new MediaTypePagingHandler(new Dictionary<string, IHttpPagingHandler>
            {
                ["application/json"] = new ODataJsonPagingHandler("$['@odata.nextLink']", "$['odata.nextLink']", "$.d.__next", "$.__next"),
                ["application/atom+xml"] = new ODataAtomPagingHandler()
            });

            var updateVerb = configuration.UpdateVerb;
            if (string.IsNullOrEmpty(updateVerb) || updateVerb.Equals("Auto", StringComparison.OrdinalIgnoreCase))
            {
                updateVerb = version >= ODataVersion.V4 ? "PATCH" : "MERGE";
            }

            var configurator = new HttpRequestConfiguratorCollection(new IHttpRequestRecordOperationConfigurator[]
            {
                new ODataRequestConfigurator(_versionRecognizer),
                new RecordInBodyRequestConfigurator(Operation.Insert, HttpMethod.Post, serializationManager),
                new RecordInBodyRequestConfigurator(Operation.Update, new HttpMethod(updateVerb.ToUpperInvariant()), serializationManager),
                new DeleteRequestConfigurator()
            });

            var oneByOne = new OneByOneExecutor(_client, new[] { typeof(OperationCanceledException), typeof(TaskCanceledException) });
            IHttpRequestExecutor requestExecutor = oneByOne;
            if (configuration.Batching != Batching.Disabled)
            {
                var batch = new MultipartHttpBatchExecutor(_client, _entitySetManager.BaseUrl + "/$batch", _createHandlers());
                requestExecutor = configuration.Batching == Batching.Enabled
                    ? (IHttpRequestExecutor)batch
                    : new FallbackRequestExecutor(new IHttpRequestExecutor[] { batch, oneByOne });
            }

            _executor = new HttpOperationExecutor(_client, serializationManager, pagingHandler, configurator, requestExecutor, serializationManager);
            return _executor;
        }

        /// <summary>
        /// The query is a select statement or an OData query string; it is merged into the query
        /// of the configured address, and its collection (if any) replaces the configured one.
        /// </summary>
        public async Task<RecordSet> ReadAsync(string query, Limit itemLimit, IProgress<int> progress, CancellationToken cancellationToken)
        {
            var parsedQuery = ODataQuery.Parse(query);
            if (!string.IsNullOrWhiteSpace(parsedQuery.Collection))
            {
                await _entitySetManager.UpdateEntitySetName(parsedQuery.Collection);
            }

            var entityType = await _entitySetManager.GetEntityType();
            var schema = CreateSchema(entityType);

            var configuredQuery = _configuration.Url.Split(new[] { '?' }, 2).Skip(1).FirstOrDefault();
            var mergedQuery = ODataQuery.Merge(ODataQuery.Parse(configuredQuery), parsedQuery);
            foreach (var field in schema.Fields)
            {
                mergedQuery.CorrectCasing(field.Name);
            }

            var url = _entitySetManager.EntityUrl + ODataQuery.CreateQueryString(mergedQuery);
            var executor = await GetExecutor();
            var records = await executor.ReadRecords(url, itemLimit, progress, cancellationToken);
            return new RecordSet(schema, records);
        }

        /// <summary>
        /// The address must belong to an OData service; when it names an entity set, its entity
        /// type must be found too.
        /// </summary>
        public async Task TestConnectionAsync(CancellationToken cancellationToken)
        {
            var baseUrl = _entitySetManager.BaseUrl;
            if (_entitySetManager.IsEntityUrlSpecified)
            {
                await _entitySetManager.GetEntityType();
            }
        }

        public async Task ExecuteAsync(IEnumerable<RecordOperation> operations, Action<RecordOperation> onOperationProcessed, CancellationToken cancellationToken)
        {
            var executor = await GetExecutor();
            var schema = CreateSchema(await _entitySetManager.GetEntityType());
            await executor.Execute(_entitySetManager.EntityUrl, schema, operations, onOperationProcessed, cancellationToken);
        }

        /// <summary>
        /// One field per scalar property of the entity type; navigation and complex properties are
        /// left out. The key properties are the schema's keys.
        /// </summary>
        internal static Schema CreateSchema(ODataProperty entityType)
        {
            var schema = new Schema { KeyFields = entityType.KeyProperties.ToList() };
            foreach (var property in entityType.SubProperties.Where(x => !x.IsExpandable && !x.SubProperties.Any()))
            {
                schema.AddField(new Field(property.Name, property.Type, property.DefaultValue, property.MaxLength, false, property.IsNullable));
            }

            return schema;
        }

        private static HttpMessageHandler Chain(IEnumerable<DelegatingHandler> handlers, HttpMessageHandler innermost)
        {
            HttpMessageHandler inner = innermost;
            foreach (var handler in handlers.Reverse())
            {
                handler.InnerHandler = inner;
                inner = handler;
            }

            return inner;
        }
    }
}
