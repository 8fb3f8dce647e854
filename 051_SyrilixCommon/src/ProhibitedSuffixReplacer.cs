/*
 * Token replacer that matches when a value ends with a token, ignoring case; the inherited
 * ReplaceToken then replaces every occurrence of that token in the value, not only the trailing
 * one.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Common
{
    public class ProhibitedSuffixReplacer : ProhibitedTokenReplacer
    {
        public ProhibitedSuffixReplacer(IDictionary<string, string> replacementMap, bool replaceFullToken, bool throwException)
            : base(replacementMap, replaceFullToken, throwException)
        {
        }

        protected override string TokenType => "suffix";

        protected override bool IsTokenMatched(string value, string token)
        {
            return value.EndsWith(token, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
