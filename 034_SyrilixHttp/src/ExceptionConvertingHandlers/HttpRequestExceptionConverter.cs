using System;
using System.Net.Http;

namespace Syrilix.Http.ExceptionConvertingHandlers
{
	public class HttpRequestExceptionConverter : ExceptionConvertingHandler
	{
		protected override Exception Convert(Exception ex, HttpRequestMessage request)
		{
			// Null means this handler leaves the exception unconverted; only HttpRequestException
			// is unwrapped, to its inner cause, which may itself be null.
			if (!(ex is HttpRequestException))
				return null;

			return ex.InnerException;
		}
	}
}
