/*
 * Sends requests one at a time in input order and reports each outcome through the callback as it
 * arrives. An exception whose exact type is in the aborting list stops the run, and every
 * remaining request is then reported as skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Http
{
	internal class OneByOneExecutor : IHttpRequestExecutor
	{
		private readonly HttpClient _client;

		private readonly IEnumerable<Type> _abortingExceptionTypes;

		public OneByOneExecutor(HttpClient client, IEnumerable<Type> abortingExceptionTypes)
		{
			_client = client;
			_abortingExceptionTypes = abortingExceptionTypes;
		}

		public override string ToString()
		{
			return "one-by-one executor";
		}

		public async Task Send(
			IEnumerable<HttpRequestMessage> requests,
			Action<RequestExecutionResult> onRequestExecuted,
			CancellationToken cancellationToken)
		{
			var requestsList = requests.ToList();
			var processedCount = 0;
			foreach (var request in requestsList)
			{
				processedCount++;
				try
				{
					var response = await _client.SendAsync(request, cancellationToken);
					onRequestExecuted(new RequestExecutionResult(request, response));

					cancellationToken.ThrowIfCancellationRequested();
				}
				catch (Exception ex)
				{
					onRequestExecuted(new RequestExecutionResult(request, ex));

					// The match is on exact type, so subclasses of a listed type do not abort.
					// With 5 requests and request 3 aborting, processedCount is 3, so requests 4
					// and 5 are reported as skipped.
					if (_abortingExceptionTypes.Contains(ex.GetType()))
					{
						foreach (var skippedRequest in requestsList.Skip(processedCount))
						{
							onRequestExecuted(new RequestExecutionResult(skippedRequest, new RequestSkippedException(ex)));
						}

						break;
					}
				}
			}
		}
	}
}
