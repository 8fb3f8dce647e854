/*
 * Pairs a request with its outcome. The first constructor leaves Error null and the second leaves
 * Response null.
 */
using System;
using System.Net.Http;

namespace Syrilix.Http
{
    internal class RequestExecutionResult
    {
        public RequestExecutionResult(HttpRequestMessage request, HttpResponseMessage response)
        {
            Request = request;
            Response = response;
        }

        public RequestExecutionResult(HttpRequestMessage request, Exception ex)
        {
            Request = request;
            Error = ex;
        }

        public Exception Error { get; }
        public HttpRequestMessage Request { get; }
        public HttpResponseMessage Response { get; }
    }
}
