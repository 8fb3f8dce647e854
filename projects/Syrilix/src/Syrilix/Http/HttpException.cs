/*
 * Exception for a failed HTTP answer that keeps the response, so callers can read the status code.
 * Its constructors either build a message from the response or use one that is given.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Syrilix.Http
{
    /// <summary>
    /// An HTTP answer that the client treats as failed; it keeps the response and its status code.
    /// </summary>
    public class HttpException : Exception
    {
        public HttpException(HttpResponseMessage response)
            : this(CreateMessage(response), response)
        {
        }

        /// <summary>
        /// When there is an inner exception, its message replaces the one built from the response.
        /// </summary>
        public HttpException(HttpResponseMessage response, Exception innerException)
            : base(innerException?.Message ?? CreateMessage(response), innerException)
        {
            Response = response;
        }

        public HttpException(string message, HttpResponseMessage response)
            : base(message)
        {
            Response = response;
        }

        /// <summary>
        /// Wrapping another HttpException copies its response, so the status code stays reachable
        /// from the outer exception.
        /// </summary>
        public HttpException(HttpException innerException, string message)
            : base(message, innerException)
        {
            Response = innerException?.Response;
        }

        public HttpResponseMessage Response { get; }

        /// <summary>
        /// Returns 0 when there is no response.
        /// </summary>
        public HttpStatusCode StatusCode => Response?.StatusCode ?? 0;

        private static string CreateMessage(HttpResponseMessage response)
        {
            if (response == null)
            {
                return "The HTTP request failed.";
            }

            var uri = response.RequestMessage?.RequestUri;
            // Example without a request address: "The server answered with 404 (Not Found)."
            return $"The server answered{(uri == null ? "" : " '" + uri + "'")} with {(int)response.StatusCode} ({response.ReasonPhrase}).";
        }
    }
}
