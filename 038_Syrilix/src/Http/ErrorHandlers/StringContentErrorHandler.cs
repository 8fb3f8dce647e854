using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Common;

namespace Syrilix.Http.ErrorHandlers
{
    /// <summary>
    /// Implementierung eines <see cref="ErrorDelegatingHandler"/>, welcher Antworten vom MedaiType
    /// <see cref="GetMediaType"/> behandelt. Die Prüfung wird von
    /// <see cref="Check(string)"/> ausgeführt.
    /// <see cref="Check(string)"/> kann dann die empfangene Antwort benutzen, um zu prüfen, ob der Inhalt
    /// einen Fehler enthält.
    /// </summary>
    internal abstract class StringContentErrorHandler : CancellableMessageHandler
    {
        protected abstract string GetMediaType();
        protected abstract Task Check(string possibleErrorResponse);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);
            var content = response.Content;

            if (content == null)
                return response;

            // Alle Fehlerdelegates sollen nur auf relevanten Inhalt prüfen, deshalb wird schon hier geprüft.
            var headers = content.Headers;

            if (headers == null)
                return response;

            if (headers.ContentLength == 0)
                return response;

            var mediaType = headers.ContentType;

            if (mediaType == null)
                return response;

            var headerMediaType = mediaType.MediaType;

            if (string.IsNullOrWhiteSpace(headerMediaType))
                return response;

            if (!GetMediaType().EqualsIgnoreCase(headerMediaType))
                return response;

            var stringContent = await content.ReadAsStringCachedAsync();

            // Fehler verpacken, wir wollen hier die Fehler anders geworfen haben als wir sie empfangen haben
            try
            {
                await Check(stringContent);
            }
            catch (Exception e)
            {
                // Bei einer fehlerhaften Antwort wird die Exception als Fehlerantwort des Servers weitergegeben.
                if (response.IsSuccessStatusCode)
                    throw;

                throw new HttpException(response, e);
            }

            return response;
        }
    }
}
