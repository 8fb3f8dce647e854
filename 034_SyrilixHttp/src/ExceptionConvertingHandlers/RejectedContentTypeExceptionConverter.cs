using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

using Syrilix.Common;

namespace Syrilix.Http.ExceptionConvertingHandlers
{
	public class RejectedContentTypeExceptionConverter : ExceptionConvertingHandler
	{
		protected override Exception Convert(Exception ex, HttpRequestMessage request)
		{
			HttpException httpException = ex.GetInnerOfType<HttpException>();
			if (httpException == null)
				return null;

			if (httpException.StatusCode != HttpStatusCode.UnsupportedMediaType)
				return null;

			HttpContent content = request.Content;

			// Without request content there is no rejected content type to report, so the 415
			// stays unconverted.
			if (content == null)
				return null;

			MediaTypeHeaderValue contentType = content.Headers.ContentType;
			// Throws rather than returns; the content type may be null when no header was set.
			throw new RejectedContentTypeException(
				$"The server rejected content-type '{contentType}': {ex.Message}",
				ex,
				contentType);
		}
	}
}
