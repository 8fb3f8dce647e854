/*
 * Matches a token at the start of the value and replaces only that leading occurrence, unlike the
 * base ReplaceToken, which replaces every occurrence.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Syrilix.NamingEnforcing
{
    internal class ProhibitedPrefixReplacer : ProhibitedTokenReplacer
    {
        public ProhibitedPrefixReplacer(IDictionary<string, string> replacementMap, bool replaceFullToken, bool throwException) : base(replacementMap, replaceFullToken, throwException)
        {
        }

        protected override string TokenType => "prefix";
        protected override bool IsTokenMatched(string value, string token)
        {
            return value.StartsWith(token, StringComparison.InvariantCultureIgnoreCase);
        }

        protected override string ReplaceToken(string value, string token, string replacement)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // In partial mode a replacement shorter than the token is padded with the value's own
            // trailing token characters. Example: token "~$", replacement "_", value "~$abc" gives
            // "_$abc", which no longer starts with the token.
            if (!ReplaceFullToken && token.Length > replacement.Length)
            {
                replacement += value.Substring(replacement.Length, token.Length - replacement.Length);
            }
            stringBuilder.Append(replacement);
            stringBuilder.Append(value.Substring(token.Length));
            return stringBuilder.ToString();
        }
    }
}
