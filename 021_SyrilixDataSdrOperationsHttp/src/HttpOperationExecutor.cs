/*
 * Runs record reads and record operations against an HTTP endpoint through injected collaborators.
 * ReadRecords sends a GET, deserializes each response into records and follows the paging
 * handler's next request until it returns null or the limit is hit. Execute builds one request per
 * operation, tagged with a generated "request-id" header, and sends them as one batch through the
 * request executor. Each result is matched back to its operation through that header, and results
 * the retry condition accepts are run again through Execute as a smaller batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Http;

namespace Syrilix.Data.Sdr.Operations.Http
{
    public class HttpOperationExecutor
    {
        private readonly IHttpSerializationManager _serializationManager;
        private readonly HttpClient _client;
        private readonly IHttpRequestRecordOperationConfigurator _httpRequestConfigurator;
        private readonly IHttpRequestExecutor _requestExecutor;
        private readonly IRetryRequestCondition _retryCondition;
        private readonly IHttpPagingHandler _pagingHandler;

        public HttpOperationExecutor(HttpClient client, IHttpSerializationManager serializationManager, IHttpPagingHandler pagingHandler, IHttpRequestRecordOperationConfigurator httpRequestConfigurator, IHttpRequestExecutor requestExecutor, IRetryRequestCondition retryCondition)
        {
            _client = client;
            _serializationManager = serializationManager;
            _pagingHandler = pagingHandler;
            _httpRequestConfigurator = httpRequestConfigurator;
            _requestExecutor = requestExecutor;
            _retryCondition = retryCondition;
        }

        public async Task<IEnumerable<Record>> ReadRecords(string url, Limit maxRecords, IProgress<int> progress, CancellationToken cancellationToken)
        {
            var records = new List<Record>();

            var request = new HttpRequestMessage(HttpMethod.Get, url);

            await ReadRecords(request, records, maxRecords, progress, cancellationToken);

            return records;
        }

        /// <summary>
        /// Fills the caller's list in place. The Accept header is added on every pass because each
        /// page may be a new request object from the paging handler.
        /// </summary>
        private async Task ReadRecords(HttpRequestMessage request, ICollection<Record> records, Limit maxRecords, IProgress<int> progress, CancellationToken cancellationToken)
        {
            while (true)
            {
                request.Headers.Accept.ParseAdd(_serializationManager.AcceptedMediaTypes);

                var response = await _client.SendAsync(request, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                var readRecords = await _serializationManager.Deserialize(response);

                foreach (var record in readRecords)
                {
                    records.Add(record);

                    // The limit is checked right after each add, so reading stops with exactly
                    // maxRecords items, and the record that reaches the limit is not reported to
                    // progress.
                    if (records.Count == (int)maxRecords)
                        return;

                    progress.Report(records.Count);
                }

                var nextRequest = await _pagingHandler.GetNextRequest(response);
                cancellationToken.ThrowIfCancellationRequested();

                if (nextRequest == null)
                    break;
                
                request = nextRequest;
            }
        }

        public async Task Execute(string url, Schema schema, IEnumerable<RecordOperation> operations, Action<RecordOperation> onOperationProcessed, CancellationToken cancellationToken)
        {
            var operationsArray = operations.ToArray();

            var failedOperations = new List<RecordOperation>();
            // Operations whose request could not be built are reported here and kept out of the
            // batch.
            var requests = await CreateRequests(url, schema, x => { failedOperations.Add(x); onOperationProcessed(x); }, operationsArray);
            cancellationToken.ThrowIfCancellationRequested();

            if (!requests.Any())
                return;

            // Filtering the operations in their original order keeps them aligned by index with
            // the requests list, because CreateRequests also skips failures in order. With
            // operations A, B, C where B fails, requests[1] pairs with C.
            await ExecuteRequests(url, schema, onOperationProcessed, cancellationToken, requests, operationsArray.Where(x => !failedOperations.Contains(x)).ToArray());
        }

        private async Task ExecuteRequests(
            string url,
            Schema schema,
            Action<RecordOperation> onOperationProcessed,
            CancellationToken cancellationToken,
            IList<HttpRequestMessage> requests,
            IReadOnlyList<RecordOperation> operations)
        {
            var operationsToRetry = new List<RecordOperation>();

            // The callback is synchronous, so the result is awaited with Wait before the record is
            // converted to the schema and the operation is reported.
            await _requestExecutor.Send(requests, result =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Results may arrive in any order, so the request is found again by its
                // "request-id" value, and its position gives the matching operation.
                var requestIndex = requests.IndexOf(
                    requests.Single(x =>
                        GetRequestId(x) == GetRequestId(result.Request)));

                var recordOperation = operations[requestIndex];

                if (_retryCondition.CanRetry(result))
                {
                    operationsToRetry.Add(recordOperation);
                    return;
                }

                CreateResult(recordOperation, result).Wait();
                recordOperation.Record.Convert(schema);
                onOperationProcessed(recordOperation);
            }, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            if (operationsToRetry.Any())
                await Execute(url, schema, operationsToRetry, onOperationProcessed, cancellationToken);
        }

        private async Task<List<HttpRequestMessage>> CreateRequests(string url, Schema schema, Action<RecordOperation> onOperationProcessed, IReadOnlyCollection<RecordOperation> operationsArray)
        { 
            var requests = new List<HttpRequestMessage>();

            for (int i = 0; i < operationsArray.Count; i++)
            {
                var operation = operationsArray.ElementAt(i);

                try
                {
                    var request = await CreateRequest(url, schema, operation);
                    requests.Add(request);
                }
                catch (Exception ex)
                {
                    operation.SetExecuted(ex);
                    onOperationProcessed(operation);
                }
            }
            return requests;
        }

        private static string GetRequestId(HttpRequestMessage request)
        {
            return request.Headers.GetValues("request-id").First();
        }

        private async Task<HttpRequestMessage> CreateRequest(string url, Schema schema, RecordOperation recordOperation)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(url),
            };

            await _httpRequestConfigurator.Configure(request, schema, recordOperation);

            // The id is added after the configurator has run and is the value GetRequestId reads.
            request.Headers.Add("request-id", Guid.NewGuid().ToString());

            return request;
        }

        /// <summary>
        /// Outcomes: a transport error is stored on the operation. Missing or blank content counts
        /// as success. Otherwise the single deserialized record is merged into the operation's
        /// record.
        /// </summary>
        private async Task CreateResult(RecordOperation operation, RequestExecutionResult result)
        {
            if (result.Error != null)
            {
                operation.SetExecuted(result.Error);
                return;
            }

            var response = result.Response;

            if (response.Content == null)
            {
                operation.SetExecuted();
                return;
            }

            var content = await response.Content.ReadAsStringCachedAsync();

            if (string.IsNullOrWhiteSpace(content))
            {
                operation.SetExecuted();
                return;
            }

            try
            {
                // SingleOrDefault throws when the body holds more than one record, and the catch
                // below records that as the operation's error.
                var deserializedRecord = (await _serializationManager.Deserialize(response)).SingleOrDefault();

                if (deserializedRecord == null)
                {
                    operation.SetExecuted();
                    return;
                }

                operation.SetExecuted();
                deserializedRecord.MergeTo(operation.Record);
            }
            catch (Exception ex)
            {
                operation.SetExecuted(ex);
            }
        }
    }
}
