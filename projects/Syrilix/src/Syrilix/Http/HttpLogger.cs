/*
 * Formats HTTP requests and responses at debug level. Each entry holds the start line, the message
 * headers, the content headers and the body as text.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Syrilix.Diagnostics;

namespace Syrilix.Http
{
    /// <summary>
    /// Writes requests and responses, with headers and text content, to the debug log.
    /// </summary>
    internal static class HttpLogger
    {
        public static async Task LogRequest(HttpRequestMessage request)
        {
            // Uses the cached read, so logging returns the same text to later readers of this
            // content and does not read it a second time.
            var content = request.Content == null ? string.Empty : await request.Content.ReadAsStringCachedAsync();
            Logger.Write(LoggingLevel.Debug, "HTTP request {0} {1}\n{2}{3}\n{4}", request.Method, request.RequestUri,
                request.Headers, request.Content?.Headers.ToString() ?? string.Empty, content);
        }

        public static async Task LogResponse(HttpResponseMessage response)
        {
            var content = response.Content == null ? string.Empty : await response.Content.ReadAsStringCachedAsync();
            // The status is logged as a number with its reason, such as 404 (Not Found). The
            // address comes from the attached request and is blank if there is none.
            Logger.Write(LoggingLevel.Debug, "HTTP response {0} ({1}) from {2}\n{3}{4}\n{5}", (int)response.StatusCode,
                response.ReasonPhrase, response.RequestMessage?.RequestUri, response.Headers,
                response.Content?.Headers.ToString() ?? string.Empty, content);
        }
    }
}
