/*
 * Sends record reads and record operations to an HTTP endpoint. ReadRecords issues GET requests
 * and follows the pages reported by the paging handler until the limit is reached or no next page
 * exists. Execute builds one request per operation through the configurator, reports operations
 * whose request cannot be built as failed, and hands the rest to the request executor, matching
 * each response back to its operation by a generated request-id header. Results the retry
 * condition accepts are sent again through Execute; the others are merged into the operation's
 * record and reported through onOperationProcessed.
 */
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
namespace Syrilix.Data.Sdr.Operations.Http
{
    /// <summary>
    /// The <see cref="HttpOperationExecutor" />
    /// </summary>
    internal class HttpOperationExecutor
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

        /// <summary>
        /// ReadRecords
        /// </summary>
        /// <param name="url"></param>
        /// <param name="maxRecords"></param>
        /// <param name="progress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<IEnumerable<Record>> ReadRecords(string url, Limit maxRecords, IProgress<int> progress, CancellationToken cancellationToken)
        {
            // Records from every page accumulate in this one list.
            IList<Record> records = new List<Record>();
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
            await ReadRecords(request, records, maxRecords, progress, cancellationToken);
            return records;
        }

        private async Task ReadRecords(HttpRequestMessage request, ICollection<Record> records, Limit maxRecords, IProgress<int> progress, CancellationToken cancellationToken)
        {
            while (true)
            {
                // The Accept header is added on each pass because a next-page request is a new
                // message built by the paging handler.
                request.Headers.Accept.ParseAdd(_serializationManager.AcceptedMediaTypes);
                HttpResponseMessage response = await _client.SendAsync(request, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
                foreach (Record record in await _serializationManager.Deserialize(response))
                {
                    records.Add(record);
                    // Reading stops as soon as the count equals the limit, even mid-page: with a
                    // limit of 50 and 20-record pages it ends after 10 records of the third page.
                    if (records.Count == (int)maxRecords)
                    {
                        return;
                    }

                    progress.Report(records.Count);
                }

                // A null next request from the paging handler ends the loop.
                HttpRequestMessage nextPageRequest = await _pagingHandler.GetNextRequest(response);
                cancellationToken.ThrowIfCancellationRequested();
                if (nextPageRequest == null)
                {
                    return;
                }
                request = nextPageRequest;
            }
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="url"></param>
        /// <param name="schema"></param>
        /// <param name="operations"></param>
        /// <param name="onOperationProcessed"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task Execute(string url, Schema schema, IEnumerable<RecordOperation> operations, Action<RecordOperation> onOperationProcessed, CancellationToken cancellationToken)
        {
            // Materialized once so that the failure filter below compares the same operation
            // instances.
            RecordOperation[] operationsArray = operations.ToArray();
            List<RecordOperation> failedOperations = new List<RecordOperation>();
            // Operations whose request cannot be built are marked failed and reported here; they
            // get no request.
            List<HttpRequestMessage> requests = await CreateRequests(url, schema, op =>
            {
                failedOperations.Add(op);
                onOperationProcessed(op);
            }, operationsArray);
            cancellationToken.ThrowIfCancellationRequested();

            // When every request failed to build, nothing is sent.
            if (requests.Any())
            {
                // Filtering keeps the original order, so sentOperations[i] belongs to requests[i],
                // which ExecuteRequests relies on. Reference equality drops only the exact failed
                // instances.
                RecordOperation[] sentOperations = operationsArray.Where(o => !failedOperations.Any(f => ReferenceEquals(f, o))).ToArray();
                await ExecuteRequests(url, schema, onOperationProcessed, cancellationToken, requests, sentOperations);
            }
        }

        private async Task ExecuteRequests(string url, Schema schema, Action<RecordOperation> onOperationProcessed, CancellationToken cancellationToken, IList<HttpRequestMessage> requests, IReadOnlyList<RecordOperation> operations)
        {
            List<RecordOperation> operationsToRetry = new List<RecordOperation>();
            await _requestExecutor.Send(requests, x =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The response is matched to the built request by its request-id header, and that
                // position indexes the parallel operations list; Single throws if no request, or
                // more than one, carries the id.
                int i = requests.IndexOf(requests.Single(y => GetRequestId(y) == GetRequestId(x.Request)));
                RecordOperation operation = operations[i];
                // Retryable results are not reported now; they are resent after the whole batch
                // completes.
                if (_retryCondition.CanRetry(x))
                {
                    operationsToRetry.Add(operation);
                }
                else
                {
                    // The result is written into the operation and its record converted to the
                    // schema before the operation is reported.
                    CreateResult(operation, x).Wait();
                    operation.Record.Convert(schema);
                    onOperationProcessed(operation);
                }
            }, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            if (operationsToRetry.Any())
            {
                // Retries go through Execute again, so each gets a new request and a new
                // request-id; this repeats as long as the retry condition accepts results.
                await Execute(url, schema, operationsToRetry, onOperationProcessed, cancellationToken);
            }
        }

        private async Task<List<HttpRequestMessage>> CreateRequests(string url, Schema schema, Action<RecordOperation> onOperationProcessed, IReadOnlyCollection<RecordOperation> operationsArray)
        {
            List<HttpRequestMessage> requests = new List<HttpRequestMessage>();
            // Requests are built one at a time in operation order, keeping the list aligned with
            // the operations that succeed.
            for (int i = 0; i < operationsArray.Count; i++)
            {
                RecordOperation recordOperation = operationsArray.ElementAt(i);
                try
                {
                    HttpRequestMessage request = await CreateRequest(url, schema, recordOperation);
                    requests.Add(request);
                }
                catch (Exception e)
                {
                    recordOperation.SetExecuted(e);
                    onOperationProcessed(recordOperation);
                }
            }
            return requests;
        }

        /// <summary>
        /// Reads the id set in CreateRequest; GetValues throws if the header is absent.
        /// </summary>
        private static string GetRequestId(HttpRequestMessage request) => request.Headers.GetValues("request-id").First();

        private async Task<HttpRequestMessage> CreateRequest(string url, Schema schema, RecordOperation recordOperation)
        {
            HttpRequestMessage request = new HttpRequestMessage
            {
                RequestUri = new Uri(url)
            };
            await _httpRequestConfigurator.Configure(request, schema, recordOperation);
            // A fresh GUID per request lets ExecuteRequests find which request produced each
            // response.
            request.Headers.Add("request-id", Guid.NewGuid().ToString());
            return request;
        }

        /// <summary>
        /// Sets the executed state from a result. A transport error, an absent or blank body, a
        /// body with no record, or a deserialization failure each end the operation without
        /// touching its record; otherwise the single returned record is merged into the operation's
        /// record.
        /// </summary>
        private async Task CreateResult(RecordOperation operation, RequestExecutionResult result)
        {
            if (result.Error != null)
            {
                operation.SetExecuted(result.Error);
                return;
            }

            HttpResponseMessage response = result.Response;
            if (response.Content == null)
            {
                operation.SetExecuted(null);
                return;
            }

            // Blank bodies are caught before deserializing, so an empty success response counts as
            // executed without an error.
            if (string.IsNullOrWhiteSpace(await response.Content.ReadAsStringCachedAsync()))
            {
                operation.SetExecuted(null);
                return;
            }

            try
            {
                IEnumerable<Record> records = await _serializationManager.Deserialize(response);
                // More than one record makes SingleOrDefault throw, and the catch below records
                // that as the operation's error.
                Record record = records.SingleOrDefault();
                if (record == null)
                {
                    operation.SetExecuted();
                    return;
                }

                operation.SetExecuted();
                record.MergeTo(operation.Record);
            }
            catch (Exception ex)
            {
                operation.SetExecuted(ex);
            }
        }
    }
}
