/*
 * Translates wildcard patterns, built from a match-all symbol, an optional match-one symbol and an
 * escape symbol, into replacement text or anchored regular expressions. The constructor escapes
 * the symbols and precompiles regexes that find each wildcard only when the escape symbol does not
 * precede it. The public methods reuse these to replace wildcards, detect them or build a
 * full-match Regex.
 */
using System.Text.RegularExpressions;

namespace Syrilix.Data
{
    internal class WildcardConfiguration
    {
        /// <summary>
        /// Can never match, since it requires an "x" exactly where the lookahead forbids one; it is
        /// used when no match-one symbol is given.
        /// </summary>
        private const string UNMATCHABLE_REGEX = "(?!x)x";
        /// <summary>
        /// {0} is the escaped escape symbol and {1} the wildcard pattern; the negative lookbehind
        /// skips wildcards preceded by the escape symbol.
        /// </summary>
        private const string MATCH_UNESCAPED_WILDCARD = @"(?<!{0})({1})";
        private readonly Regex _anyWildcard;
        private readonly Regex _matchAllWildcard;
        private readonly Regex _matchOneWildcard;

        private readonly char _matchAllSymbol;
        private readonly char _matchOneSymbol;

        private readonly string _matchAllSymbolEscaped;
        private readonly string _matchOneSymbolEscaped;

        private readonly string _escapeSymbolEscaped;

        public WildcardConfiguration(char matchAllSymbol, char matchOneSymbol, char escapeSymbol)
        {
            _matchAllSymbol = matchAllSymbol;
            _matchOneSymbol = matchOneSymbol;

            _matchAllSymbolEscaped = Regex.Escape(matchAllSymbol.ToString());
            _escapeSymbolEscaped = Regex.Escape(escapeSymbol.ToString());

            _matchOneSymbolEscaped = UNMATCHABLE_REGEX;
            // A default char means there is no match-one wildcard.
            if (matchOneSymbol != default(char))
            {
                _matchOneSymbolEscaped = Regex.Escape(matchOneSymbol.ToString());
            }

            var bothEscaped = string.Format("({0}|{1})", _matchAllSymbolEscaped, _matchOneSymbolEscaped);

            _anyWildcard = CreateRegex(_escapeSymbolEscaped, bothEscaped);
            _matchAllWildcard = CreateRegex(_escapeSymbolEscaped, _matchAllSymbolEscaped);
            _matchOneWildcard = CreateRegex(_escapeSymbolEscaped, _matchOneSymbolEscaped);
        }

        private static Regex CreateRegex(string escapeSymbolEscaped, string matchOneSymbolEscaped)
        {
            return new Regex(string.Format(MATCH_UNESCAPED_WILDCARD, escapeSymbolEscaped, matchOneSymbolEscaped), RegexOptions.Compiled);
        }

        public string ReplaceMatchAllWildcard(string value, string replacement)
        {
            return ReplaceWildcard(_matchAllWildcard, _matchAllSymbol, value, replacement);
        }

        private string ReplaceWildcard(Regex regex, char wildcardSymbol, string value, string replacement)
        {
            // After unescaped wildcards are replaced, escaped ones lose their escape: with '%' and
            // '\', replacing in "a\%b%" with "X" gives "a%bX".
            return regex.Replace(value, replacement).Replace(Regex.Unescape(_escapeSymbolEscaped) + wildcardSymbol.ToString(), wildcardSymbol.ToString());
        }

        public string ReplaceMatchOneWildcard(string value, string replacement)
        {
            return ReplaceWildcard(_matchOneWildcard, _matchOneSymbol, value, replacement);
        }

        public Regex CreateRegex(string value, bool isCaseSensitive)
        {
            var escaped = Regex.Escape(value);
            // With '%' and '\', the value "a\%" escapes to "a\\%", the % becomes ".*", and the
            // pair "\\.*" turns back into a literal %, giving the pattern "a%".
            escaped = escaped.Replace(_matchAllSymbolEscaped, ".*").Replace(_escapeSymbolEscaped + ".*", _matchAllSymbolEscaped);
            escaped = escaped.Replace(_matchOneSymbolEscaped, ".").Replace(_escapeSymbolEscaped + ".", _matchOneSymbolEscaped);

            var options = RegexOptions.IgnoreCase;
            if (isCaseSensitive)
            {
                options = RegexOptions.None;
            }

            // Anchored so the whole value must match; matching ignores case unless isCaseSensitive
            // is set.
            return new Regex("^" + escaped + "$", RegexOptions.Compiled | options);
        }

        public bool ContainsWildcards(string value)
        {
            // True when any unescaped match-all or match-one symbol appears in the value.
            return _anyWildcard.Matches(value).Count > 0;
        }
    }
}
