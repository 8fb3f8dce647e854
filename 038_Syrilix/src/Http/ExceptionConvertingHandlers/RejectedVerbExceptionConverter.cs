/*
 * Turns a failure whose HttpException carries status 405 or 501 into a RejectedVerbException
 * naming the request's method, for example "The HTTP/DELETE-method was rejected: ...". Other
 * failures return null and are rethrown unchanged by the base handler.
 */
using System;
using System.Net;
using System.Net.Http;
using Syrilix.Common;

namespace Syrilix.Http.ExceptionConvertingHandlers
{
    internal class RejectedVerbExceptionConverter : ExceptionConvertingHandler
    {
        protected override Exception? Convert(Exception ex, HttpRequestMessage request)
        {
            var verb = request.Method.Method;

            if (!IsVerbException(ex))
                return null;

            throw new RejectedVerbException($"The HTTP/{verb}-method was rejected: {ex.Message}", ex, verb);
        }

        private static bool IsVerbException(Exception ex)
        {
            var verbException = ex.GetInnerOfType<HttpException>();

            if (verbException == null)
                return false;

            // Both "method not allowed" and "not implemented" count as a rejected verb.
            return verbException.StatusCode == HttpStatusCode.MethodNotAllowed ||
                   verbException.StatusCode == HttpStatusCode.NotImplemented;
        }
    }
}
