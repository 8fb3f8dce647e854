/*
 * Converts between query strings and name/value dictionaries. Parse takes the text after the last
 * "?", or the whole input when there is none, and CreateQueryString builds "?a=1&b" text back from
 * pairs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Syrilix.Web
{
    public static class QueryStringParser
    {
        private static readonly Regex _uriRegex = new Regex("(.*\\?|^)(?<query>.*)$", RegexOptions.Compiled);
        /// <summary>
        /// Each match is one name with an optional "=value"; a fragment after "#" stays part of the
        /// last value.
        /// </summary>
        private static readonly Regex _queryRegex = new Regex("(?<name>[^=&]+)(=(?<value>[^&]*))?", RegexOptions.Compiled);

        /// <summary>
        /// A repeated name keeps the last value. Names without "=" map to an empty value,
        /// e.g. "a=1&amp;b" gives {a:"1", b:""}. Values are not URL-decoded.
        /// </summary>
        public static IDictionary<string, string> Parse(string queryOrUrl)
        {
            var result = new Dictionary<string, string>();
            
            if (string.IsNullOrEmpty(queryOrUrl)) return result;
            
            var uriMatch = _uriRegex.Match(queryOrUrl);

            if (!uriMatch.Success) return result;

            var query = uriMatch.Groups["query"].Value;

            var queryMatches = _queryRegex.Matches(query);

            if (!queryMatches.Cast<Match>().Any()) return result;

            foreach (Match queryMatch in queryMatches)
            {
                var name = queryMatch.Groups["name"].Value;
                var value = queryMatch.Groups["value"].Value;

                result[name] = value;
            }

            return result;
        }

        /// <summary>
        /// Pairs with null or empty keys are dropped, and an empty value emits only the key:
        /// [(a,"1"),(b,""),("","x")] gives "?a=1&amp;b". No pairs left gives "". Nothing is
        /// URL-encoded.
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
                var valuePart = string.Empty;

                if (!string.IsNullOrEmpty(pair.Value))
                {
                    valuePart = string.Format("={0}", pair.Value);
                }
                builder.AppendFormat("{0}{1}&", pair.Key, valuePart);
            }

            // Removes the "&" left after the last pair.
            return builder.ToString().TrimEnd('&');
        }
    }
}
