using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Http.ExceptionConvertingHandlers
{
    internal abstract class ExceptionConvertingHandler : CancellableMessageHandler
    {
        /// <summary>
        /// Konvertiert einen Fehler innerhalb einer HTTP-Kommunikation. Diese Methode wird von <see cref="SendAsync"/> aufgerufen,
        /// um Fehler, die innerhalb des <see cref="Cancellable"/>-Aufrufs passieren, abzufangen, zu verpacken oder
        /// anderweitig zu konvertieren.
        /// Kann die Methode die Exception nicht konvertieren, so wird sie unter dem Stackframe von <see cref="Convert"/>
        /// erneut geworfen. Um die Exception aber erneut zu werfen, sollte die Funktion <code>throw</code> benutzen. Das
        /// liegt daran, dass sich der Stackframe von <see cref="Convert"/> nach dessen Rückgabe auflöst und der initial
        /// geworfene Stack verloren ist.
        /// Um Fehler zu werfen, so dass der ursprüngliche Stack erhalten bleibt, kann <see cref="Convert"/> eine Exception
        /// zurückgeben, anstatt sie zu schmeißen.
        /// </summary>
        /// <param name="ex">Fehler, der konvertiert werden soll.</param>
        /// <param name="request">Anfrage, in welcher der Fehler aufgetreten ist.</param>
        /// <returns><c>null</c> wenn der Fehler nicht konvertiert wurde (und deshalb neu geworfen wird).
        /// Eine Exception wenn diese anstatt geworfen zu werden, zurückgegeben werden soll.</returns>
        protected abstract Exception? Convert(Exception ex, HttpRequestMessage request);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                return await base.SendAsync(request, cancellationToken);
            }
            catch (Exception ex)
            {
                var converted = Convert(ex, request);

                if (converted != null)
                    throw converted;

                throw;
            }
        }
    }
}
