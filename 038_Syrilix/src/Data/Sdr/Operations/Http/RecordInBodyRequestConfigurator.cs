/*
 * Handles a single operation kind: when a RecordOperation matches it, the record is serialized
 * into the request body and the configured HTTP method and the serializer's media type are
 * applied. Any other operation leaves the request as it is.
 */
using Syrilix.Common;
using System.Net.Http;
using System.Threading.Tasks;
namespace Syrilix.Data.Sdr.Operations.Http
{
    /// <summary>
    /// The <see cref="RecordInBodyRequestConfigurator" />
    /// </summary>
    internal class RecordInBodyRequestConfigurator : IHttpRequestRecordOperationConfigurator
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

        /// <summary>
        /// Configure
        /// </summary>
        /// <param name="request"></param>
        /// <param name="recordOperation"></param>
        /// <returns></returns>
        /// <inheritdoc />
        public Task Configure(HttpRequestMessage request, Schema schema, RecordOperation recordOperation)
        {
            if (recordOperation.Operation != _operation)
            {
                return TaskExtender.Void;
            }

            // The serializer receives a one-element array, so each request carries exactly one
            // record.
            request.Content = new StringContent(_recordSerializer.Serialize(new[] { recordOperation.Record }));
            request.Method = _method;
            // Replaces StringContent's default text/plain content type; Parse throws if the
            // serializer's MediaType is not a valid header value.
            request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(_recordSerializer.MediaType);
            return TaskExtender.Void;
        }
    }
}
