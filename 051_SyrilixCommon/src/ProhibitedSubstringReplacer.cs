/*
 * Replaces prohibited substrings in a value using a map from each prohibited token to its
 * replacement. With replaceFullToken set, escaping scans the value left to right, tries the map's
 * keys longest first at each position, appends the replacement for the first key that matches
 * ignoring case, and otherwise copies one character. Unescaping runs the same scan over a reversed
 * map from replacement back to token. Without that flag, escaping falls back to the base class and
 * unescaping returns the value unchanged. When ThrowException is set, the first match throws
 * instead of being replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Syrilix.Common
{
    public class ProhibitedSubstringReplacer : ProhibitedTokenReplacer
    {
        private readonly bool _replaceFullToken;
        private readonly IDictionary<string, string> _escapeReplacementMap;
        private readonly IDictionary<string, string> _unescapeReplacementMap = new Dictionary<string, string>();

        public ProhibitedSubstringReplacer(IDictionary<string, string> replacementMap, bool replaceFullToken,
            bool throwException) : base(replacementMap, replaceFullToken, throwException)
        {
            _replaceFullToken = replaceFullToken;
            // Order matters because the scan takes the first matching key: with keys "ab" and "a",
            // the text "abc" must meet "ab" first so both characters are replaced together.
            _escapeReplacementMap = SortDictionaryByKeyLengthDescending(replacementMap);
            if (_replaceFullToken)
            {
                // Built only for full-token replacement; otherwise it stays empty because
                // GetUnescapedValue never reads it.
                _unescapeReplacementMap = SortDictionaryByValueLengthDescendingAndSwitchKeyValue(replacementMap);
            }
        }

        private IDictionary<string, string> SortDictionaryByKeyLengthDescending(IDictionary<string, string> dictionary)
        {
            var sortedKeys = dictionary.Keys.ToArray();
            // The lambda names its parameters in swapped order so that longer strings sort first;
            // keys of equal length keep no set order.
            Array.Sort(sortedKeys, (y, x) => x.Length.CompareTo(y.Length));

            return sortedKeys.ToDictionary(token => token, token => dictionary[token]);
        }

        private IDictionary<string, string> SortDictionaryByValueLengthDescendingAndSwitchKeyValue(
            IDictionary<string, string> dictionary)
        {
            var result = new Dictionary<string, string>();
            var sortedValues = dictionary.Values.ToArray();
            Array.Sort(sortedValues, (y, x) => x.Length.CompareTo(y.Length));

            foreach (var value in sortedValues)
            {
                // A value maps back to the first key that holds it; if two keys share a value, the
                // second Add meets an existing key and throws ArgumentException.
                var key = dictionary.FirstOrDefault(x => x.Value == value).Key;
                result.Add(value, key);
            }

            return result;
        }

        protected override string TokenType => "substring";

        protected override bool IsTokenMatched(string value, string token)
        {
            return value.ContainsCaseInsensitive(token);
        }

        protected override string GetEscapedValue(string value)
        {
            if (_replaceFullToken)
            {
                var beforeEscaping = new StringBuilder();
                // The value is passed twice: as the full value kept for the error message, and as
                // the remaining part that the scan consumes.
                return GetReplacedValue(beforeEscaping, value, value, _escapeReplacementMap);
            }

            return base.GetEscapedValue(value);
        }

        protected override string GetUnescapedValue(string value)
        {
            if (_replaceFullToken)
            {
                var beforeEscaping = new StringBuilder();
                return GetReplacedValue(beforeEscaping, value, value, _unescapeReplacementMap);
            }

            return value;
        }

        private string GetReplacedValue(StringBuilder stringBuilder, string fullValue, string remainingValue,
            IDictionary<string, string> replacementMap)
        {
            // An empty value, or the end of the scan, returns what the builder holds so far.
            if (remainingValue.Length == 0)
            {
                return stringBuilder.ToString();
            }
            foreach (var token in replacementMap.Keys)
            {
                // For example, with map {"ab": "_"} and value "xAbc": "x" matches no key and is
                // copied, "Abc" starts with "ab" ignoring case so "_" is appended, then "c" is
                // copied, giving "x_c".
                if (remainingValue.Length >= token.Length && remainingValue.StartsWith(token, StringComparison.InvariantCultureIgnoreCase))
                {
                    // escaped token has a match in value
                    if (ThrowException)
                    {
                        throw ErrorHandling.CreateException<NamingRestrictionViolationException>(GetMatchLogMessage(fullValue, token));
                    }

                    return GetReplacedValue(stringBuilder, fullValue, remainingValue, replacementMap[token], token.Length, replacementMap);
                }
            }

            // No key starts here, so one character is copied unchanged and the scan moves on by
            // one.
            return GetReplacedValue(stringBuilder, fullValue, remainingValue, remainingValue.Substring(0, 1), 1, replacementMap);
        }

        private string GetReplacedValue(StringBuilder stringBuilder, string fullValue, string remainingValue, string appendage,
            int tokenLength, IDictionary<string, string> replacementMap)
        {
            // The appended text may differ in length from the token; the scan advances by the
            // token's length in the input, not by the appendage.
            stringBuilder.Append(appendage);

            // Stops when the consumed part reaches the end.
            if (remainingValue.Length != tokenLength)
            {
                // Each copied character or matched token adds one level of recursion, so the call
                // depth grows with the value's length.
                return GetReplacedValue(stringBuilder, fullValue, remainingValue.Substring(tokenLength, remainingValue.Length - tokenLength), replacementMap);
            }

            return stringBuilder.ToString();
        }
    }
}
