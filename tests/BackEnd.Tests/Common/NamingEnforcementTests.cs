/*
 * Checks the enforcers that rewrite item names: replacers for prohibited substrings, prefixes,
 * suffixes and whole names, length limits for file names and plain items, a uniqueness enforcer
 * that numbers taken names, and a collection that chains enforcers. Map turns alternating token
 * and replacement strings into the dictionary the replacers take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.NamingEnforcing;
using Xunit;

namespace BackEnd.Tests.Common
{
    public class NamingEnforcementTests
    {
        /// <summary>
        /// Expects an even number of strings, read as token then replacement.
        /// </summary>
        private static Dictionary<string, string> Map(params string[] pairs)
        {
            var map = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                map.Add(pairs[i], pairs[i + 1]);
            }
            return map;
        }

        /// <summary>
        /// Every occurrence is escaped, including adjacent ones, and Unescape turns each escape
        /// sequence back into its token, so each row round-trips.
        /// </summary>
        [Theory]
        [InlineData("a#b%c", "a_23_b_25_c")]
        [InlineData("##", "_23__23_")]
        [InlineData("plain", "plain")]
        public void SubstringReplacerEscapesEveryTokenAndUnescapesBack(string value, string escaped)
        {
            var replacer = new ProhibitedSubstringReplacer(Map("#", "_23_", "%", "_25_"), true, false);

            Assert.Equal(escaped, replacer.Enforce(value));
            Assert.Equal(value, replacer.Unescape(escaped));
        }

        /// <summary>
        /// Prefix and suffix replacers act only at the start or end of the value; the name replacer
        /// needs the whole value to match, and its lower-case key still matches CON but not
        /// console.
        /// </summary>
        [Theory]
        [InlineData("prefix", "~$doc", "_$doc")]
        [InlineData("prefix", "a~$doc", "a~$doc")]
        [InlineData("suffix", "folder.", "folder_")]
        [InlineData("suffix", "file.txt", "file.txt")]
        [InlineData("name", "CON", "_CON")]
        [InlineData("name", "console", "console")]
        public void PositionalReplacersOnlyReplaceWhereTheirTokenSits(string kind, string value, string expected)
        {
            RestrictionEnforcer replacer;
            switch (kind)
            {
                case "prefix":
                    replacer = new ProhibitedPrefixReplacer(Map("~$", "_"), false, false);
                    break;
                case "suffix":
                    replacer = new ProhibitedSuffixReplacer(Map(".", "_"), true, false);
                    break;
                default:
                    replacer = new ProhibitedNameReplacer(Map("con", "_CON"), true, false);
                    break;
            }

            Assert.Equal(expected, replacer.Enforce(value));
        }

        [Fact]
        public void ReplacerInThrowModeRejectsTheValue()
        {
            // With the last constructor flag true a match throws instead of being replaced; a
            // value without the token passes unchanged.
            var replacer = new ProhibitedSubstringReplacer(Map("#", "_23_"), true, true);

            Assert.Throws<NamingRestrictionViolationException>(() => replacer.Enforce("a#b"));
            Assert.Equal("ab", replacer.Enforce("ab"));
        }

        /// <summary>
        /// Only the last path element counts: repor plus .docx is 10 characters and the folder
        /// stays whole; without an extension the name itself is cut to the limit.
        /// </summary>
        [Theory]
        [InlineData("folder/report_final.docx", 10, "folder/repor.docx")]
        [InlineData("folder/short.txt", 10, "folder/short.txt")]
        [InlineData("folder/readme", 4, "folder/read")]
        public void FileNameLengthEnforcerShortensOnlyTheNameAndKeepsTheExtension(string path, int maxLength, string expected)
        {
            Assert.Equal(expected, new FileNameWithExtensionLengthEnforcer(maxLength, '/').Enforce(path));
        }

        [Fact]
        public void FileNameLengthEnforcerFailsWhenTheExtensionAloneIsTooLong()
        {
            // The extension .docx alone is 5 characters, over the limit of 3, so no shortening of
            // the name can fit.
            Assert.Throws<NamingRestrictionViolationException>(() => new FileNameWithExtensionLengthEnforcer(3, '/').Enforce("a/report.docx"));
        }

        [Fact]
        public void ItemLengthEnforcerCutsOrThrows()
        {
            // By default an over-long value is cut; with the second argument true it throws
            // instead.
            Assert.Equal("abcd", new ItemLengthEnforcer(4).Enforce("abcdef"));
            Assert.Throws<NamingRestrictionViolationException>(() => new ItemLengthEnforcer(4, true).Enforce("abcdef"));
            // A maximum length of zero is refused when the enforcer is built.
            Assert.Throws<InvalidOperationException>(() => new ItemLengthEnforcer(0));
        }

        [Theory]
        [InlineData(20, "report_0.txt")]
        [InlineData(11, "report0.txt")]
        public void UniquenessEnforcerNumbersAChangedNameThatIsTaken(int maxLength, string expected)
        {
            // The existence check is the set's Contains on the folder joined to the name with the
            // separator, ignoring case.
            var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "docs/report_.txt" };
            var enforcer = new FileNameWithExtensionUniquenessEnforcer(existing.Contains, "docs", '/', maxLength);

            // The second argument is the name before enforcement; since report?.txt became the
            // taken report_.txt, a number is added: report_0.txt with a limit of 20, but with 11
            // that would be 12 characters, so the name loses its last character, giving
            // report0.txt.
            Assert.Equal(expected, enforcer.Enforce("report_.txt", "report?.txt"));
            // An unchanged name is left alone even when it exists.
            Assert.Equal("report_.txt", enforcer.Enforce("report_.txt"));
        }

        [Fact]
        public void EnforcerCollectionAppliesItsEnforcersInOrder()
        {
            var collection = new RestrictionEnforcerCollection
            {
                new ProhibitedSubstringReplacer(Map("#", "_23_"), true, false),
                new ItemLengthEnforcer(6)
            };

            // Escaping first turns ab#cd into ab_23_cd, then the limit of 6 cuts it to ab_23_, so
            // the order of the initializer decides the result.
            Assert.Equal("ab_23_", collection.Enforce("ab#cd"));
        }
    }
}
