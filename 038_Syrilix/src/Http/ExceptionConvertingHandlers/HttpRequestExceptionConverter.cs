using System;
using System.Net.Http;

namespace Syrilix.Http.ExceptionConvertingHandlers
{
    /// <summary>
    /// Konvertiert einen <see cref="HttpRequestException"/> in dessen innere Exception, wenn es eine gibt.
    /// Falls nicht, wird sie neu geworfen.
    /// Dient dazu, die äußeren von .NET geworfenen <see cref="HttpRequestException"/>s zu entfernen, um damit
    /// einen konkreter passenden Fehler zu haben.
    /// </summary>
    internal class HttpRequestExceptionConverter : ExceptionConvertingHandler
    {
        protected override Exception? Convert(Exception ex, HttpRequestMessage request)
        {
            if (!(ex is HttpRequestException))
                return null;

            return ex.InnerException;
        }
    }
}
