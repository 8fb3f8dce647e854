using System;
using System.Net.Http.Headers;

namespace Syrilix.Http
{
    /// <summary>
    /// The server does not accept the content type of the request body (415).
    /// </summary>
    public class RejectedContentTypeException : Exception
    {
        public RejectedContentTypeException(string message, Exception innerException, MediaTypeHeaderValue contentType)
            : base(message, innerException)
        {
            ContentType = contentType;
        }

        public MediaTypeHeaderValue ContentType { get; }
    }
}
