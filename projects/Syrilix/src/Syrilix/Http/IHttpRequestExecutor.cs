using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Http
{
    /// <summary>
    /// Sends a set of requests and reports the result of each one.
    /// </summary>
    internal interface IHttpRequestExecutor
    {
        Task Send(IEnumerable<HttpRequestMessage> requests, Action<RequestExecutionResult> onRequestExecuted, CancellationToken cancellationToken);
    }
}
