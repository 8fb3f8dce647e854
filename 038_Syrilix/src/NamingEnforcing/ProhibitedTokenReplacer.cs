/*
 * Holds the shared loop for token-based enforcers. For each token in the map, IsTokenMatched
 * decides whether the value still breaks the rule, and the per-token escape step rewrites it until
 * the match goes away. Subclasses supply the matching rule and may override the replacement.
 * Unescaping walks the map in reverse and maps each escaped form back to its token.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Syrilix.Common;
using System;
using Syrilix.Common.Exceptions;

namespace Syrilix.NamingEnforcing
{
    internal abstract class ProhibitedTokenReplacer : RestrictionEnforcer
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
        protected override string GetEscapedValue(string valueToEnforce, string originalValue)
        {
            foreach (string token in _replacementMap.Keys)
            {
                // Repeats while the same token still matches, because a subclass match such as a
                // prefix can reappear after one replacement.
                while (IsTokenMatched(valueToEnforce, token))
                {
                    if (ThrowException)
                    {
                        throw ErrorHandling.CreateException<NamingRestrictionViolationException>(GetMatchLogMessage(valueToEnforce, token));
                    }

                    string resultValue = GetEscapedValue(valueToEnforce, originalValue, token);
                    // If a replacement leaves the value unchanged, the while loop would never end,
                    // so the method throws instead.
                    if (resultValue == valueToEnforce)
                    {
                        throw ErrorHandling.CreateException("The {0} '{1}' has been detected in '{2}' but the escaping did not remove it!", TokenType, token, valueToEnforce);
                    }

                    valueToEnforce = resultValue;

                    // The loop stops after one pass when the replacement contains the token again.
                    // Example: token "~" with replacement "~~" turns "a~b" into "a~~b", which
                    // still matches and would otherwise keep doubling.
                    if (ReplaceFullToken || EscapingReplacement(token))
                    {
                        break;
                    }
                }
            }
            return valueToEnforce;
        }

        private bool EscapingReplacement(string token)
        {
            string doubleText = token + token;
            return string.Equals(_replacementMap[token], doubleText, StringComparison.InvariantCultureIgnoreCase);
        }

        protected string GetMatchLogMessage(string value, string token)
        {
            return $"The value '{value}' contains prohibited {TokenType} '{token}'.";
        }

        protected virtual string GetEscapedValue(string valueToEnforce, string originalValue, string token)
        {
            return ReplaceToken(valueToEnforce, token, _replacementMap[token]);
        }

        protected virtual string ReplaceToken(string value, string token, string replacement)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            StringBuilder stringBuilder = new StringBuilder();
            int index = 0;
            while (index < value.Length)
            {
                int tokenIndex = value.IndexOf(token, index, StringComparison.InvariantCultureIgnoreCase);
                if (tokenIndex == -1)
                {
                    stringBuilder.Append(value.Substring(index));
                    break;
                }
                // In partial mode a replacement shorter than the token is padded from the value so
                // the length is kept. Example: token "abc", replacement "x", value "1abc2" gives
                // "1xbc2". The padded replacement is reused for later occurrences.
                if (!ReplaceFullToken && token.Length > replacement.Length)
                {
                    replacement += value.Substring(tokenIndex + replacement.Length, token.Length - replacement.Length);
                }

                string before = value.Substring(index, tokenIndex - index);
                stringBuilder.Append(before);
                stringBuilder.Append(replacement);

                // The search resumes after the matched token, so overlapping occurrences are not
                // replaced, and inserted text is never searched again.
                index = tokenIndex + token.Length;
            }
            return stringBuilder.ToString();
        }

        protected override string GetUnescapedValue(string value)
        {
            // Pairs are walked in the reverse of the map's order. Each escaped form found is
            // turned back into its token.
            foreach (KeyValuePair<string, string> pair in _replacementMap.Reverse())
            {
                string escapedToken = pair.Value;

                if (IsTokenMatched(value, escapedToken))
                {
                    value = GetUnescapedValue(value, escapedToken);
                }
            }

            return value;
        }

        protected virtual string GetUnescapedValue(string value, string escapedToken)
        {
            // Case-insensitive lookup of the first token whose replacement equals the escaped
            // form.
            string token = _replacementMap.First(x => string.Equals(x.Value, escapedToken, StringComparison.InvariantCultureIgnoreCase)).Key;
            value = ReplaceToken(value, escapedToken, token);

            return value;
        }
    }
}
