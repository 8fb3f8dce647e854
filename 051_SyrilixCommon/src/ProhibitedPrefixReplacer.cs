/*
 * Token replacer that matches when a value starts with a token, ignoring case, and rewrites only
 * that leading occurrence while keeping the rest of the value.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Syrilix.Common
{
    public class ProhibitedPrefixReplacer : ProhibitedTokenReplacer
    {
        public ProhibitedPrefixReplacer(IDictionary<string, string> replacementMap, bool replaceFullToken, bool throwException)
            : base(replacementMap, replaceFullToken, throwException)
        {
        }

        protected override string TokenType => "prefix";

        protected override bool IsTokenMatched(string value, string token)
        {
            return value.StartsWith(token, StringComparison.InvariantCultureIgnoreCase);
        }

        protected override string ReplaceToken(string value, string token, string replacement)
        {
            var sb = new StringBuilder();
            // Without full-token replacement, a shorter replacement is padded with the token's
            // tail copied from the value: token "ab", replacement "x" and value "abc" give "xb"
            // plus "c", i.e. "xbc".
            if (!ReplaceFullToken && token.Length > replacement.Length)
            {
                replacement += value.Substring(replacement.Length, token.Length - replacement.Length);
            }

            sb.Append(replacement);
            sb.Append(value.Substring(token.Length));

            return sb.ToString();
        }
    }
}
