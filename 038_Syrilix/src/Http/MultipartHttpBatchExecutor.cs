/*
 * Packs a list of HTTP requests into one multipart/mixed POST, sends it, and maps each part of the
 * multipart reply back to the request at the same position. Outgoing requests pass through the
 * in-memory handler chain before they are serialized, and each response part passes through the
 * same chain before it is reported. The outer response goes to the regex error handler before its
 * parts are read. Results reach the callback only after the whole reply has been parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Diagnostics;
using Syrilix.Http.ErrorHandlers;

namespace Syrilix.Http
{
	internal class MultipartHttpBatchExecutor : IHttpRequestExecutor
	{
		private readonly HttpClient _client;

		private readonly string _batchEndpointUrl;

		/// <summary>
		/// Captures the text of a `&lt;message&gt;` element into the group named "message" for use
		/// as the error text.
		/// </summary>
		private static readonly RegexContentMatchErrorHandler _regexErrorHandler = new RegexContentMatchErrorHandler("<message[^>]*>(?<message>[^<]*).*", "message");

		private readonly HttpInMemoryProcessingClient _processingClient;

		public MultipartHttpBatchExecutor(HttpClient client, string batchEndpointUrl, IEnumerable<DelegatingHandler> messageHandlers)
		{
			_client = client;
			_batchEndpointUrl = batchEndpointUrl;
			// The handlers run in-process, both on outgoing requests when the batch is built and
			// on each response part.
			_processingClient = new HttpInMemoryProcessingClient(messageHandlers);
		}

		public async Task Send(IEnumerable<HttpRequestMessage> requests, Action<RequestExecutionResult> onRequestExecuted, CancellationToken cancellationToken)
		{
			var requestsParam = requests.ToList();
			// Empty input sends nothing and never invokes the callback.
			if (requestsParam.Any())
			{
				await SendRequests(requestsParam, onRequestExecuted, cancellationToken);
			}
		}

		public override string ToString()
		{
			return "HTTP-batch executor";
		}

		private async Task SendRequests(IEnumerable<HttpRequestMessage> requests, Action<RequestExecutionResult> onRequestExecuted, CancellationToken cancellationToken)
		{
			var requestsList = requests.ToList();
			var batchRequest = await CreateBatchRequest(requestsList);

			Logger.Write(LoggingLevel.Debug, "Sending {0} requests as HTTP-batch to '{1}'.", requestsList.Count(), batchRequest.RequestUri);
			var responseContent = await SendBatch(batchRequest, cancellationToken);

			var results = await CreateResults(requestsList, responseContent);
			foreach (RequestExecutionResult result in results)
			{
				onRequestExecuted(result);
			}
		}

		private async Task<MultipartMemoryStreamProvider> SendBatch(HttpRequestMessage batchRequest, CancellationToken cancellationToken)
		{
			// A clone of the batch request is sent, not the built instance.
			var response = await _client.SendAsync(await batchRequest.Clone(), cancellationToken);
			await _regexErrorHandler.HandleResponse(response);
			return await response.Content.ReadAsMultipartAsync(cancellationToken);
		}

		private async Task<IEnumerable<RequestExecutionResult>> CreateResults(IEnumerable<HttpRequestMessage> requests, MultipartStreamProvider responseContent)
		{
			var requestsArr = requests.ToList();
			var results = new List<RequestExecutionResult>();

			RequestExecutionResult result = null;
			var responseContents = responseContent.Contents;

			// Pairing is purely positional: part i answers request i. For example, three requests
			// and two parts give the third request an InvalidOperationException result.
			for (int i = 0; i < requestsArr.Count(); i++)
			{
				var request = requestsArr.ElementAt(i);
				// The server sent fewer parts than there were requests; every missing one gets an
				// InvalidOperationException as its result.
				if (responseContents.Count <= i)
				{
					// Becomes null when SP throws an exception on a request causing failure of the entire batch.
					if (result == null)
					{
						results.Add(new RequestExecutionResult(request, new InvalidOperationException("Server returned no result for this request.")));
					}
					else
					{
						results.Add(result);
					}
				}
				else
				{
					var resultContent = responseContents.ElementAt(i);
					// The part's content type is overwritten so that
					// ReadAsHttpResponseMessageAsync parses it as an HTTP response, whatever type
					// the server gave it.
					resultContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/http; msgtype=response");
					var partResponse = await resultContent.ReadAsHttpResponseMessageAsync();
					partResponse.RequestMessage = request;
					result = await HandleResponse(partResponse);

					var httpException = result.Error as HttpException;
					// With exactly one part carrying an HttpException, the whole call throws
					// instead of reporting per-request results. The original exception is wrapped
					// inside the new one.
					if (responseContents.Count == 1 && httpException != null)
					{
						var message = "Batched operations failed: " + httpException.Message;
						throw new HttpException(httpException, message);
					}

					results.Add(result);
					// Resetting here makes the next iteration start from null.
					result = null;
				}
			}

			return results;
		}

		private async Task<RequestExecutionResult> HandleResponse(HttpResponseMessage partResponse)
		{
			// Exceptions thrown by the handler chain become error results instead of propagating,
			// so one bad part does not stop the others.
			try
			{
				var response = await _processingClient.Process(partResponse);
				return new RequestExecutionResult(partResponse.RequestMessage, response);
			}
			catch (Exception exception)
			{
				return new RequestExecutionResult(partResponse.RequestMessage, exception);
			}
		}

		private async Task<HttpRequestMessage> CreateBatchRequest(IEnumerable<HttpRequestMessage> requests)
		{
			var batchRequest = new HttpRequestMessage(HttpMethod.Post, _batchEndpointUrl);
			var batchContent = new MultipartContent("mixed");
			batchRequest.Content = batchContent;

			var requestsList = requests.ToList();
			for (var i = 0; i < requestsList.Count; ++i)
			{
				// Each entry is replaced by the processed request, so the handlers' changes are
				// what gets serialized.
				requestsList[i] = await _processingClient.Process(requestsList[i]);
			}

			foreach (var messageContent in requestsList.Select(x => new HttpMessageContent(x)))
			{
				// Each part is labelled application/http with binary transfer encoding, so the
				// endpoint reads it as an embedded HTTP request.
				messageContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/http");
				messageContent.Headers.Add("Content-Transfer-Encoding", "binary");
				batchContent.Add(messageContent);
			}

			return batchRequest;
		}
	}
}
