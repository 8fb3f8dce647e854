/*
 * Matches when the value ends with a token, ignoring case. Replacement uses the base ReplaceToken,
 * which replaces every occurrence in the value, not only the trailing one.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.NamingEnforcing
{
    internal class ProhibitedSuffixReplacer : ProhibitedTokenReplacer
    {
        public ProhibitedSuffixReplacer(IDictionary<string, string> replacementMap, bool replaceFullToken, bool throwException) : base(replacementMap, replaceFullToken, throwException)
        {
        }

        protected override string TokenType => "suffix";
        protected override bool IsTokenMatched(string value, string token)
        {
            return value.EndsWith(token, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
