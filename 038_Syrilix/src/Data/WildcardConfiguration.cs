/*
 * Turns wildcard patterns into regular expressions and plain text, using a configurable match-all
 * symbol, match-one symbol and escape symbol. The constructor precompiles three regexes that find
 * a wildcard only where it is not preceded by the escape symbol. ContainsWildcards,
 * ReplaceMatchAllWildcard and ReplaceMatchOneWildcard use those regexes, while CreateRegex builds
 * an anchored regex for a whole pattern. A '\0' match-one symbol turns that wildcard off.
 */
using System.Text.RegularExpressions;

namespace Syrilix.Data
{
	internal class WildcardConfiguration
	{
		/// <summary>
		/// A negative lookahead followed by the same character, so this pattern can never match. It
		/// is used for the match-one wildcard when none is configured.
		/// </summary>
		private const string UNMATCHABLE_REGEX = "(?!x)x";

		/// <summary>
		/// {0} is the escaped escape symbol and {1} the wildcard pattern; the lookbehind skips
		/// wildcards written right after the escape symbol. Example with '*', '?' and a backslash
		/// escape: ContainsWildcards("a*") is true, but it is false for a\*.
		/// </summary>
		private const string MATCH_UNESCAPED_WILDCARD = "(?<!{0})({1})";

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

			if (matchOneSymbol != '\0')
			{
				_matchOneSymbolEscaped = Regex.Escape(matchOneSymbol.ToString());
			}

			var anyWildcard = string.Format("({0}|{1})", _matchAllSymbolEscaped, _matchOneSymbolEscaped);
			_anyWildcard = CreateRegex(_escapeSymbolEscaped, anyWildcard);
			_matchAllWildcard = CreateRegex(_escapeSymbolEscaped, _matchAllSymbolEscaped);
			_matchOneWildcard = CreateRegex(_escapeSymbolEscaped, _matchOneSymbolEscaped);
		}

		private static Regex CreateRegex(string escapeSymbolEscaped, string matchOneSymbolEscaped)
		{
			return new Regex(string.Format(MATCH_UNESCAPED_WILDCARD, escapeSymbolEscaped, matchOneSymbolEscaped),
				RegexOptions.Compiled);
		}

		public string ReplaceMatchAllWildcard(string value, string replacement)
		{
			return ReplaceWildcard(_matchAllWildcard, _matchAllSymbol, value, replacement);
		}

		private string ReplaceWildcard(Regex regex, char wildcardSymbol, string value, string replacement)
		{
			// Unescaped wildcards become the replacement, then each escape-plus-symbol pair turns
			// back into the bare symbol. Example with '*' and a backslash escape: a*b\*c with
			// replacement 'x' gives axb*c.
			return regex.Replace(value, replacement)
				.Replace(Regex.Unescape(_escapeSymbolEscaped) + wildcardSymbol, wildcardSymbol.ToString());
		}

		public string ReplaceMatchOneWildcard(string value, string replacement)
		{
			return ReplaceWildcard(_matchOneWildcard, _matchOneSymbol, value, replacement);
		}

		public Regex CreateRegex(string value, bool isCaseSensitive)
		{
			// The whole value is escaped first; each escaped wildcard then becomes '.*' or '.',
			// and each escape-plus-wildcard is restored to a literal wildcard. Example with '*',
			// '?' and a backslash escape: a*b\* escapes to a\*b\\\*, becomes a.*b\\.* and then
			// a.*b\*, giving ^a.*b\*$.
			var escapedValue = Regex.Escape(value);
			escapedValue = escapedValue
				.Replace(_matchAllSymbolEscaped, ".*")
				//Because the whole expression is escaped, we need to remove the PrefixChar.
				.Replace(_escapeSymbolEscaped + ".*", _matchAllSymbolEscaped)
				.Replace(_matchOneSymbolEscaped, ".")
				.Replace(_escapeSymbolEscaped + ".", _matchOneSymbolEscaped);

			// Matching ignores case unless isCaseSensitive is set; the ^ and $ anchors require the
			// whole value to match.
			var options = RegexOptions.IgnoreCase;
			if (isCaseSensitive)
			{
				options = RegexOptions.None;
			}
			return new Regex("^" + escapedValue + "$", RegexOptions.Compiled | options);
		}

		public bool ContainsWildcards(string value)
		{
			return _anyWildcard.Matches(value).Count > 0;
		}
	}
}
