using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Syrilix.Common;

namespace Syrilix.Http.ErrorHandlers
{
    /// <summary>
    /// Implementierung eines <see cref="ErrorDelegatingHandler"/>, welcher JSON-Fehlerantworten behandelt.
    /// Der zu behandelnde Fehlertyp wird in <see cref="T"/> beschrieben. Die Prüfung wird von
    /// <see cref="Check"/> ausgeführt.
    /// <see cref="Check"/> kann dann die empfangene Fehlerantwort benutzen, um einen Fehler zu werfen.
    /// Der JSON, welcher den Fehler enthält muss hierfür an der Stelle <see cref="_jsonPath"/> stehen.
    /// </summary>
    internal abstract class JsonContentErrorHandler<T> : StringContentErrorHandler
    {
        private readonly string _jsonPath;

        /// <summary>
        /// Erstellt eine neue Instanz des JsonContentErrorHandlers.
        /// </summary>
        /// <param name="jsonPath">Der JsonPath, an welchem der Fehler steht.
        /// An diesem Pfad wird erwartet, dass der zu behandelnde Fehlertyp steht.</param>
        protected JsonContentErrorHandler(string jsonPath)
        {
            _jsonPath = jsonPath;
        }

        protected abstract Task Check(T error);

        protected override string GetMediaType()
        {
            return "application/json";
        }

        protected override async Task Check(string possibleErrorResponse)
        {
            if (string.IsNullOrEmpty(possibleErrorResponse))
                return;

            var jObject = CreateObject<JObject>(possibleErrorResponse);

            var jToken = jObject?.SelectToken(_jsonPath);

            if (jToken == null)
                return;

            var error = CreateObject<T>(jToken.ToString());

            if (error == null)
                return;

            await Check(error);
        }

        private static TResult? CreateObject<TResult>(string jsonError)
        {
            try
            {
                return JsonConvert.DeserializeObject<TResult>(jsonError);
            }
            catch (JsonSerializationException)
            {
                // Do nothing
            }
            catch (System.ArgumentException)
            {
                // Do nothing
            }
            catch (JsonReaderException)
            {
                // Do nothing
            }
            catch (System.InvalidCastException)
            {
                // Do nothing
            }

            return default(TResult);
        }
    }

}
