/*
 * Keeps one token per URL in memory, and each new token replaces the old one. GetTokens on a URL
 * that was never added throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Syrilix.Web
{
    public class InMemoryTokenStorage : ITokenStorage
    {
        private readonly IDictionary<string, string> _tokens = new Dictionary<string, string>();

        public void AddToken(string url, string token)
        {
            _tokens[url] = token;
        }

        public string[] GetTokens(string url)
        {
            return new[]{ _tokens[url] };
        }
    }
}
