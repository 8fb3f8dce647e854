using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Syrilix.Web
{
    internal static class QueryStringParser
    {
        private static readonly Regex _uriRegex = new Regex(@"(.*\?|^)(?<query>.*)$", RegexOptions.Compiled);
        /// <summary>
        /// A name without '=' yields an empty value, so "b" and "b=" parse the same way.
        /// </summary>
        private static readonly Regex _queryRegex = new Regex(@"(?<name>[^=&]+)(=(?<value>[^&]*))?", RegexOptions.Compiled);

        public static IDictionary<string, string> Parse(string queryOrUrl)
        {
            var dictionary = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(queryOrUrl))
            {
                return dictionary;
            }

            var uriMatch = _uriRegex.Match(queryOrUrl);
            if (!uriMatch.Success)
            {
                return dictionary;
            }

            var query = uriMatch.Groups["query"].Value;
            var queryMatches = _queryRegex.Matches(query);
            if (!queryMatches.Cast<Match>().Any())
            {
                return dictionary;
            }

            foreach (Match match in queryMatches)
            {
                var name = match.Groups["name"].Value;
                var value = match.Groups["value"].Value;
                // A repeated name such as "a=1&a=2" keeps the last value. Values are not URL-decoded.
                dictionary[name] = value;
            }

            return dictionary;
        }

        /// <summary>
        /// Drops pairs with a null or empty key and returns an empty string when none remain. Keys
        /// and values are not escaped.
        /// </summary>
        public static string CreateQueryString(IEnumerable<KeyValuePair<string, string>> query)
        {
            query = query.Where(x => !string.IsNullOrEmpty(x.Key)).ToList();
            if (!query.Any())
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            builder.Append("?");
            foreach (var pair in query)
            {
                var value = string.Empty;
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    // An empty or null value writes the key alone, for example {a:"1", b:""} gives
                    // "?a=1&b".
                    value = $"={pair.Value}";
                }

                builder.AppendFormat("{0}{1}&", pair.Key, value);
            }

            return builder.ToString().TrimEnd('&');
        }
    }
}
