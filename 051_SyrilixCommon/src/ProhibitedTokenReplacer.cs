using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Syrilix.Common
{
    /// <summary>
    /// Base for replacers that swap prohibited tokens for mapped replacements; the subclass decides
    /// what counts as a match.
    /// </summary>
    public abstract class ProhibitedTokenReplacer : RestrictionEnforcer
    {
        private readonly IDictionary<string, string> _replacementMap;
        protected readonly bool ReplaceFullToken;

        protected ProhibitedTokenReplacer(IDictionary<string, string> replacementMap, bool replaceFullToken, bool throwException) : base(throwException)
        {
            _replacementMap = replacementMap;
            ReplaceFullToken = replaceFullToken;
        }

        protected abstract string TokenType { get; }

        protected abstract bool IsTokenMatched(string value, string token);

        protected override string GetEscapedValue(string value)
        {
            foreach (string token in _replacementMap.Keys)
            {
                // Loops while the token still matches, so a replacement can be applied again to
                // what the last pass produced.
                while (IsTokenMatched(value, token))
                {
                    if (ThrowException)
                    {
                        throw ErrorHandling.CreateException<NamingRestrictionViolationException>(GetMatchLogMessage(value, token));
                    }

                    var newValue = GetEscapedValue(value, token);

                    // A replacement that leaves the value the same would loop forever, so this
                    // throws instead.
                    if (newValue == value)
                    {
                        throw ErrorHandling.CreateException("The {0} '{1}' has been detected in '{2}' but the escaping did not remove it!", TokenType, token, value);
                    }
                    value = newValue;

                    // Stops after one pass when full tokens are replaced or the replacement is the
                    // token written twice, as checking again would escape the escape.
                    if (ReplaceFullToken || EscapingReplacement(token))
                    {
                        // full match is always replaced (no need for checking the value twice
                        // and if token became part of a different word after escaping, then there's no reason for a second pass,
                        break;
                    }
                    // partial or suffix matches checks the value for the same token again (several times until all occurrences are removed)
                    // token = "_"
                    // value = "__" => would end up with "_-a_b" (whereas "_-_-a_-a_b"/"_-_-a_-_-a_-a_-a_-a_b" would have been expected)

                    // token = "-a"
                    // value = "back-a" => would end up with "back-a-b" (whereas "back-_-a_-a_b" would have been expected)
                }
            }

            return value;
        }

        private bool EscapingReplacement(string token)
        {
            // Example: token "_" counts as self-escaping when its replacement is "__".
            var expectedReplacementValue = token + token;
            return string.Equals(_replacementMap[token], expectedReplacementValue, StringComparison.InvariantCultureIgnoreCase);
        }

        protected string GetMatchLogMessage(string value, string token)
        {
            return $"The value '{value}' contains prohibited {TokenType} '{token}'.";
        }

        protected virtual string GetEscapedValue(string value, string token)
        {
            return ReplaceToken(value, token, _replacementMap[token]);
        }

        /// <summary>
        /// Default token replacer for names.
        /// E.g. value = "Test-a1" with token = "-a" 
        /// For ReplaceFullToken = true => "Test_-a_a1"
        /// For ReplaceFullToken = false => "Test_a1"
        /// </summary>
        protected virtual string ReplaceToken(string value, string token, string replacement)
        {
            // Null and empty values pass through unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var replacedValue = new StringBuilder();
            int index = 0;
            // repeat until there is no match left
            while (index < value.Length)
            {
                // Matching ignores case, and the search goes on after each match, so matches never
                // overlap.
                var matchIndex = value.IndexOf(token, index, StringComparison.InvariantCultureIgnoreCase);
                if (matchIndex == -1)
                {
                    replacedValue.Append(value.Substring(index));
                    break;
                }

                if (!ReplaceFullToken && token.Length > replacement.Length) // e.g. if token=".-" and replacement = "." then value ".test/Test.-/test" must result in ".-test/Test.-_/test"
                {
                    // The padding is added to replacement itself, so it carries over into later
                    // matches in the same value.
                    replacement += value.Substring(matchIndex + replacement.Length, token.Length - replacement.Length);
                }

                var remainder = value.Substring(index, matchIndex - index); // e.g. value=".-test" and token="." result in remainder="" because match at prefix ".-"
                replacedValue.Append(remainder);
                replacedValue.Append(replacement);
                // Goes past the whole token, so text inserted by a replacement is never matched
                // again in this pass.
                index = matchIndex + token.Length;
            }

            return replacedValue.ToString();
        }

        protected override string GetUnescapedValue(string value)
        {
            // Tries the map entries in reverse order so they are undone the opposite way they were
            // applied.
            var reversedDictionary = _replacementMap.Reverse();
            foreach (var escapedValue in reversedDictionary.Select(item => item.Value))
            {
                if (IsTokenMatched(value, escapedValue))
                {
                    value = GetUnescapedValue(value, escapedValue);
                }
            }

            return value;
        }

        protected virtual string GetUnescapedValue(string value, string escapedToken)
        {
            // Finds the token by its replacement ignoring case; First throws if there is none.
            string token = _replacementMap.First(x => string.Equals(x.Value, escapedToken, StringComparison.InvariantCultureIgnoreCase)).Key;

            value = ReplaceToken(value, escapedToken, token);
            return value;
        }
    }
}
