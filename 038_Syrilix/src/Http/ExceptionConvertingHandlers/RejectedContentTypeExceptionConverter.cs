/*
 * Turns a failure whose HttpException carries status 415 into a RejectedContentTypeException that
 * names the request body's content type. Any other failure returns null, so the base handler
 * rethrows it unchanged.
 */
using System;
using System.Net;
using System.Net.Http;
using Syrilix.Common;

namespace Syrilix.Http.ExceptionConvertingHandlers
{
    internal class RejectedContentTypeExceptionConverter : ExceptionConvertingHandler
    {
        protected override Exception? Convert(Exception ex, HttpRequestMessage request)
        {
            var forbiddenException = ex.GetInnerOfType<HttpException>();

            if (forbiddenException == null ||
                forbiddenException.StatusCode != HttpStatusCode.UnsupportedMediaType)
                return null;

            var content = request.Content;
            // A request without a body has no content type to report, so the failure is left as it
            // is.
            if (content == null)
                return null;

            var mediaType = content.Headers!.ContentType;
            throw new RejectedContentTypeException($"The server rejected content-type '{mediaType}': {ex.Message}", ex, mediaType);
        }
    }
}
