/*
 * Prepares outgoing OData HTTP requests for record operations. Configure first runs HandleEtag,
 * which adds an If-Match header when the record has a non-empty Metadata.ETag field. For deletes
 * and updates only, it then makes sure the schema has key fields and the record has values for
 * them. It formats those values with Util.GetIdString, using the version from the injected source,
 * and appends the result to the URL in parentheses. All work is synchronous, and the method
 * returns TaskExtender.Void.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Data.Sdr.Operations;
using Syrilix.Data.Sdr.Operations.Http;

namespace Syrilix.OData
{
    //http://www.odata.org/developers/protocols/json-format
    internal class ODataRequestConfigurator : IHttpRequestRecordOperationConfigurator
    {
        private readonly IODataVersionSource _versionSource;
        private const string ETAG_FIELD_NAME = "Metadata.ETag";

        public ODataRequestConfigurator(IODataVersionSource versionSource)
        {
            _versionSource = versionSource;
        }

        /// <summary>
        /// Adds the concurrency tag to every operation, and appends the entity key to the URL for
        /// deletes and updates.
        /// </summary>
        public Task Configure(HttpRequestMessage request, Schema schema, RecordOperation recordOperation)
        {
            HandleEtag(request, recordOperation);

            // For inserts and any other operation the URL stays as it is; only the ETag header
            // step applies to them.
            if (recordOperation.Operation != Operation.Delete && recordOperation.Operation != Operation.Update) return TaskExtender.Void;

            //determine keys
            schema.AutoDetectKeyField();
            schema.EnsurePrimaryKey();
            
            var record = recordOperation.Record;
            record.EnsurePrimaryKey(schema.KeyFields);

            // Example: one int key 7 on .../Customers gives .../Customers(7), and two keys give
            // .../Customers(Id=7,Code='A').
            var id = $"({Util.GetIdString(schema, record, _versionSource.Version)})";
            var url = request.RequestUri.ToString();
            url += id;
            request.RequestUri = new Uri(url);


            return TaskExtender.Void;
        }

        private static void HandleEtag(HttpRequestMessage request, RecordOperation recordOperation)
        {
            var record = recordOperation.Record;
            if (!record.FieldExists(ETAG_FIELD_NAME)) return;

            // A field that exists but holds an empty value adds no header.
            var etag = record.GetFieldValue(ETAG_FIELD_NAME, string.Empty);
            if (!string.IsNullOrEmpty(etag))
                request.Headers.Add("If-Match", etag);
        }
    }
}
