/*
 * Configures requests for one chosen operation type: it serializes the operation's record into the
 * body and applies the given HTTP method and the serializer's media type.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Data.Sdr.Operations.Http
{
    public class RecordInBodyRequestConfigurator : IHttpRequestRecordOperationConfigurator
    {
        private readonly Operation _operation;
        private readonly HttpMethod _method;
        private readonly IRecordSerializer _recordSerializer;

        public RecordInBodyRequestConfigurator(Operation operation, HttpMethod method, IRecordSerializer recordSerializer)
        {
            _operation = operation;
            _method = method;
            _recordSerializer = recordSerializer;
        }

        public Task Configure(HttpRequestMessage request, Schema schema, RecordOperation recordOperation)
        {
            // Other operations leave the request as it is, so several instances, one per
            // operation, can be combined in a configurator collection.
            if (recordOperation.Operation != _operation)
                return TaskExtender.Void;

            // The serializer is given a one-element array holding just this record.
            request.Content = new StringContent(_recordSerializer.Serialize(new [] { recordOperation.Record }));
            request.Method = _method;
            // Replaces the text/plain Content-Type that StringContent sets by default with the
            // serializer's media type.
            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(_recordSerializer.MediaType);

            return TaskExtender.Void;
        }
    }
}
