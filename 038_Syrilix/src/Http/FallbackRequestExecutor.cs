/*
 * Tries a list of executors in order for the same batch of requests. If the current executor
 * throws HttpException and others remain, it logs the failure and recurses on the rest of the
 * list. That recursion uses copies of the requests taken before the failed attempt. The last
 * executor's exception is rethrown to the caller.
 */
using Syrilix.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Http
{
    internal class FallbackRequestExecutor : IHttpRequestExecutor
    {
        private readonly IEnumerable<IHttpRequestExecutor> _requestExecutors;

        public FallbackRequestExecutor(IEnumerable<IHttpRequestExecutor> requestExecutors)
        {
            _requestExecutors = requestExecutors;
        }
        
        public async Task Send(IEnumerable<HttpRequestMessage> requests, Action<RequestExecutionResult> onRequestExecuted, CancellationToken cancellationToken)
        {
            await Send(_requestExecutors.ToList(), requests, onRequestExecuted, cancellationToken);
        }

        private static async Task Send(IEnumerable<IHttpRequestExecutor> executors, IEnumerable<HttpRequestMessage> requests, Action<RequestExecutionResult> onRequestExecuted, CancellationToken cancellationToken)
        {
            // Both sequences are enumerated several times below through First, Count, ElementAt
            // and Skip, so they are materialized once.
            executors = executors.ToList();
            requests = requests.ToList();

            // The copies are made before the first executor receives the originals, so a fallback
            // never gets requests that were already sent.
            var requestClones = await requests.Clone();

            try
            {
                await executors.First().Send(requests, onRequestExecuted, cancellationToken);
                return;
            }
            catch (HttpException exc)
            {
                if (executors.Count() == 1)
                {
                    throw;
                }

                Logger.Write(LoggingLevel.Error, "Executing {0} HTTP-requests with executor '{1}' failed: {2} Continuing with fallback '{3}'.",
                                                 requests.Count(), 
                                                 executors.First(),
                                                 exc.Message, 
                                                 executors.ElementAt(1));
            }

            cancellationToken.ThrowIfCancellationRequested();
            // The fallback also copies this batch before sending, so every level of recursion
            // keeps a fresh copy set.
            await Send(executors.Skip(1), requestClones, onRequestExecuted, cancellationToken);
        }
    }
}
