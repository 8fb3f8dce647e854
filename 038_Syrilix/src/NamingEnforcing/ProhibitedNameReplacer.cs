/*
 * Matches a token only when the whole value equals it, ignoring case under the invariant culture.
 * The replacement uses the base ReplaceToken.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.NamingEnforcing
{
    internal class ProhibitedNameReplacer : ProhibitedTokenReplacer
    {
        public ProhibitedNameReplacer(IDictionary<string, string> replacementMap, bool replaceFullToken, bool throwException) : base(replacementMap, replaceFullToken, throwException)
        {
        }

        protected override string TokenType => "sequence";
        protected override bool IsTokenMatched(string value, string token)
        {
            return string.Equals(value, token, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
