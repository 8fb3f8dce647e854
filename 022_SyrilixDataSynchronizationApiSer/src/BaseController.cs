/*
 * Shared helpers for the API controllers. They reject a request whose connection name is empty
 * (400) or unknown to the synchronization system (404) by throwing an HttpResponseException. They
 * log an error message or exception and return it as negotiated error content with a chosen status
 * code. They also send a stream's full contents as a downloadable zip attachment.
 */
using Syrilix.Common;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.System.Common;
using Syrilix.Diagnostics;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Results;

namespace Syrilix.Data.Synchronization.Api.Server
{
    public class BaseController : ApiController
    {
        /// <summary>
        /// Ends the action early by throwing, so callers run it before any work that needs the
        /// named connection.
        /// </summary>
        protected void CheckConnectionExists(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                Logger.Write(LoggingLevel.Error, "No connection name specified.");
                // An empty or null name answers 400 Bad Request before the system is ever queried.
                throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.BadRequest, "No connection name specified."));
            }
            else
            {
                // A non-empty name that the synchronization system does not know answers 404 Not
                // Found, with the name quoted in both the log and the response.
                if (!SynchronizationSystem.ConnectionExists(name))
                {
                    Logger.Write(LoggingLevel.Error, "The connection '" + name + "' was not found.");
                    HttpResponseMessage response = Request.CreateErrorResponse(HttpStatusCode.NotFound, "The connection '" + name + "' was not found.");
                    throw new HttpResponseException(response);
                }
            }
        }

        protected NegotiatedContentResult<ErrorModel> CreateContent(HttpStatusCode statusCode, string errorMessage)
        {
            // Wraps the plain message in an exception so the message form shares the exception
            // overload's logging and conversion to ErrorModel.
            InvalidOperationException exception = ErrorHandling.CreateException(errorMessage);
            Logger.LogException(LoggingLevel.Critical, exception);
            return CreateContent(statusCode, exception);
        }

        protected NegotiatedContentResult<ErrorModel> CreateContent(HttpStatusCode statusCode, Exception exception)
        {
            Logger.LogException(LoggingLevel.Critical, exception);
            // The exception is converted to an ErrorModel and content-negotiated with the given
            // status code rather than always using 500.
            return Content(statusCode, exception.Convert());
        }

        protected IHttpActionResult CreateZipFileResult(Stream content, string name)
        {
            // Rewinds first so content already written by the caller is copied from its start,
            // which needs a seekable stream.
            content.Position = 0;
            byte[] bytes;
            using (MemoryStream ms = new MemoryStream())
            {
                content.CopyTo(ms);
                bytes = ms.ToArray();
            }

            var response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(bytes) };
            response.Content.Headers.ContentDisposition
                = new ContentDispositionHeaderValue("attachment") { FileName = name + ".zip" };
            response.Content.Headers.ContentType
                = new MediaTypeHeaderValue("application/zip");

            var result = ResponseMessage(response);

            return result;
        }
    }
}
