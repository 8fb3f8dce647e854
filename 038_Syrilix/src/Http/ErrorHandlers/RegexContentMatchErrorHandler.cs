using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Common;

namespace Syrilix.Http.ErrorHandlers
{
    /// <summary>
    /// Sucht in der Antwort per Regex nach einem Fehler.
    /// Hierbei muss die zu prüfende Antwort in die *komplette* Regex passen.
    /// Um nach Antworten zu suchen, welche Teil von anderen Antworten sind, benutze man zum Suchen die
    /// üblichen '.' und '.*'.
    /// </summary>
    internal class RegexContentMatchErrorHandler : CancellableMessageHandler
    {
        private readonly string _errorMessageMatchGroup;
        private readonly Regex _regex;

        /// <summary>
        /// Erstellt einen neuen ErrorHandler.
        /// </summary>
        /// <param name="regularExpression">Die zu suchende Regex. Muss auf die *gesamte* Antwort passen.</param>
        /// <param name="errorMessageMatchGroup">Die MatchGroup, welche den Fehlertext enthält.</param>
        public RegexContentMatchErrorHandler(string regularExpression, string errorMessageMatchGroup)
        {
            _errorMessageMatchGroup = errorMessageMatchGroup;
            _regex = new Regex(regularExpression, RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);
            return await HandleResponse(response);
        }

        public async Task<HttpResponseMessage> HandleResponse(HttpResponseMessage response)
        {
            var content = response.Content;
            if (content == null)
                return response;

            var stringContent = await content.ReadAsStringCachedAsync();

            var match = _regex.Match(stringContent);
            if (match.Success)
                throw new HttpException(match.Groups[_errorMessageMatchGroup].Value, response);

            return response;
        }
    }
}
