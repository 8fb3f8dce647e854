/*
 * Replaces or rejects prohibited substrings in a name. With full-token replacement on, escaping
 * walks the value left to right and swaps each matched token for its mapped value, and unescaping
 * runs the same walk with the map reversed. Otherwise escaping is left to the base class and
 * unescaping returns the value unchanged. With ThrowException set, the first match throws instead
 * of being replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Syrilix.Common;
using Syrilix.Common.Exceptions;

namespace Syrilix.NamingEnforcing
{
    internal class ProhibitedSubstringReplacer : ProhibitedTokenReplacer
    {
        private readonly bool _replaceFullToken;
        private readonly IDictionary<string, string> _escapeReplacementMap;
        private readonly IDictionary<string, string> _unescapeReplacementMap = new Dictionary<string, string>();

        public ProhibitedSubstringReplacer(IDictionary<string, string> replacementMap, bool replaceFullToken, bool throwException) : base(replacementMap, replaceFullToken, throwException)
        {
            _replaceFullToken = replaceFullToken;
            // Keys are inserted longest first, so the matching loop tries a longer token before
            // any shorter one that is its prefix.
            _escapeReplacementMap = SortDictionaryByKeyLengthDescending(replacementMap);
            if (_replaceFullToken)
            {
                _unescapeReplacementMap = SortDictionaryByValueLengthDescendingAndSwitchKeyValue(replacementMap);
            }
        }

        private IDictionary<string, string> SortDictionaryByKeyLengthDescending(IDictionary<string, string> dictionary)
        {
            string[] keys = dictionary.Keys.ToArray();

            // The comparer's parameters are swapped, which sorts lengths in descending order.
            Array.Sort(keys, (y, x) => x.Length.CompareTo(y.Length));
            return keys.ToDictionary(token => token, token => dictionary[token]);
        }

        private IDictionary<string, string> SortDictionaryByValueLengthDescendingAndSwitchKeyValue(IDictionary<string, string> dictionary)
        {
            Dictionary<string, string> sortedDictionary = new Dictionary<string, string>();
            string[] values = dictionary.Values.ToArray();

            Array.Sort(values, (y, x) => x.Length.CompareTo(y.Length));
            foreach (string value in values)
            {
                // Replacement values must be distinct: a repeated value would be added twice as a
                // key, and Add throws.
                string key = dictionary.First(x => x.Value == value).Key;
                sortedDictionary.Add(value, key);
            }
            return sortedDictionary;
        }

        protected override string TokenType => "substring";
        protected override bool IsTokenMatched(string value, string token)
        {
            // Detection is a case-insensitive containment test anywhere in the value.
            return StringExtender.ContainsCaseInsensitive(value, token);
        }

        protected override string GetEscapedValue(string valueToEnforce, string originalValue)
        {
            if (_replaceFullToken)
            {
                return GetReplacedValue(new StringBuilder(), valueToEnforce, valueToEnforce, _escapeReplacementMap);
            }
            return base.GetEscapedValue(valueToEnforce, originalValue);
        }

        protected override string GetUnescapedValue(string value)
        {
            if (_replaceFullToken)
            {
                return GetReplacedValue(new StringBuilder(), value, value, _unescapeReplacementMap);
            }
            return value;
        }

        /// <summary>
        /// At each position, the first token in map order that prefixes the rest case-insensitively
        /// is replaced; otherwise one character is copied unchanged. E.g. with keys "ab"→"X" then
        /// "a"→"Y", "aab" yields "Y" for the first "a" (since "aab" does not start with "ab"), then
        /// "X" for "ab", giving "YX". Each step recurses, so depth grows with the value's length;
        /// an empty value returns the builder's content.
        /// </summary>
        private string GetReplacedValue(StringBuilder stringBuilder, string fullValue, string remainingValue, IDictionary<string, string> replacementMap)
        {
            if (remainingValue.Length == 0)
            {
                return stringBuilder.ToString();
            }
            foreach (string token in replacementMap.Keys)
            {
                if (remainingValue.Length >= token.Length && remainingValue.StartsWith(token, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (ThrowException)
                    {
                        throw ErrorHandling.CreateException<NamingRestrictionViolationException>(GetMatchLogMessage(fullValue, token));
                    }
                    return GetReplacedValue(stringBuilder, fullValue, remainingValue, replacementMap[token], token.Length, replacementMap);
                }
            }
            return GetReplacedValue(stringBuilder, fullValue, remainingValue, remainingValue.Substring(0, 1), 1, replacementMap);
        }

        /// <summary>
        /// Appends the replacement or the copied character, then continues on the text after the
        /// consumed token; when the token used up the rest, the built string is returned.
        /// </summary>
        private string GetReplacedValue(StringBuilder stringBuilder, string fullValue, string remainingValue, string appendage, int tokenLength, IDictionary<string, string> replacementMap)
        {
            stringBuilder.Append(appendage);
            return remainingValue.Length != tokenLength ? GetReplacedValue(stringBuilder, fullValue, remainingValue.Substring(tokenLength, remainingValue.Length - tokenLength), replacementMap) : stringBuilder.ToString();
        }
    }
}
