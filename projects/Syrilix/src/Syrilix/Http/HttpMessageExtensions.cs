using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Web;

namespace Syrilix.Http
{
    /// <summary>
    /// Copying, signing and reading of HTTP messages.
    /// </summary>
    internal static class HttpMessageExtensions
    {
        private static readonly ConditionalWeakTable<HttpContent, Task<string>> _contentTexts =
            new ConditionalWeakTable<HttpContent, Task<string>>();

        /// <summary>
        /// A request can be sent only once; the copy has the same method, address, version,
        /// headers, properties and content (the content is buffered, so the original stays readable).
        /// </summary>
        public static async Task<HttpRequestMessage> Clone(this HttpRequestMessage request)
        {
            var clone = new HttpRequestMessage(request.Method, request.RequestUri) { Version = request.Version };

            foreach (var header in request.Headers)
            {
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            foreach (var property in request.Properties)
            {
                clone.Properties[property.Key] = property.Value;
            }

            if (request.Content != null)
            {
                var body = await request.Content.ReadAsByteArrayAsync();
                clone.Content = new ByteArrayContent(body);
                foreach (var header in request.Content.Headers)
                {
                    clone.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            return clone;
        }

        public static async Task<IEnumerable<HttpRequestMessage>> Clone(this IEnumerable<HttpRequestMessage> requests)
        {
            var clones = new List<HttpRequestMessage>();
            foreach (var request in requests)
            {
                clones.Add(await request.Clone());
            }

            return clones;
        }

        /// <summary>
        /// Runs the sign-in for the request's address and puts its headers and cookies on the
        /// request; a header the sign-in sets replaces the request's own.
        /// </summary>
        public static async Task Authenticate(this HttpRequestMessage request, IAuthentication authentication, bool forceNewAuth, CancellationToken cancellationToken)
        {
            var url = request.RequestUri?.ToString() ?? string.Empty;
            var authenticationData = new AuthenticationData(url);

            await Task.Run(() =>
            {
                try
                {
                    authentication.Authenticate(authenticationData, forceNewAuth);
                }
                catch (Exception ex)
                {
                    AuthenticationExtensions.HandleAuthenticationException(url, authentication, ex);
                    throw;
                }
            }, cancellationToken);

            foreach (var header in authenticationData.CreateHeaderDictionary())
            {
                request.Headers.Remove(header.Key);
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            var cookies = authenticationData.Cookies.Select(x => x.Name + "=" + x.Value).ToList();
            if (cookies.Any())
            {
                request.Headers.Remove("Cookie");
                request.Headers.TryAddWithoutValidation("Cookie", string.Join("; ", cookies));
            }
        }

        /// <summary>
        /// Reads the content as text once; later calls for the same content get the same text.
        /// </summary>
        public static Task<string> ReadAsStringCachedAsync(this HttpContent content)
        {
            return _contentTexts.GetValue(content, x => x.ReadAsStringAsync());
        }
    }
}
