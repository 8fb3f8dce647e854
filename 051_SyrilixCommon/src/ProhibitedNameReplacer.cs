/*
 * Token replacer that matches only when the whole value equals a token, ignoring case under the
 * invariant culture; replacement uses the inherited ReplaceToken, and messages call the token a
 * "sequence".
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Common
{
    public class ProhibitedNameReplacer : ProhibitedTokenReplacer
    {
        public ProhibitedNameReplacer(IDictionary<string, string> replacementMap, bool replaceFullToken,
            bool throwException) : base(replacementMap, replaceFullToken, throwException)
        {
        }

        protected override string TokenType => "sequence";

        protected override bool IsTokenMatched(string value, string token)
        {
            return string.Equals(value, token, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
