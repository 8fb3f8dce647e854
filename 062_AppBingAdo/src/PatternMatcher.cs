/*
 * Turns a pattern and a bit-flag set into .NET RegexOptions and exposes the resulting matches
 * through a small cursor. MatchEnumerator moves to the first match as soon as it is built. Success
 * therefore reports whether any match exists, and GetGroup reads from the current match until
 * MoveNext passes the end.
 */
using System;


using System.Text.RegularExpressions;

namespace App.BingAdo {
    internal sealed class PatternMatcher {
        public PatternMatcher(string pattern) : this(pattern, 0) {}
        private RegexOptions options = RegexOptions.None;
        private string pattern = "";
        public PatternMatcher(string pattern, int flags) {
            options = RegexOptions.None;
            // Bit 1 selects Singleline and wins over bit 2, so Multiline is applied only when bit
            // 1 is clear: flags 3 give Singleline alone, and flags 6 give Multiline with
            // IgnoreCase. CultureInvariant is always added.
            bool singleLine = (flags & 1) == 1;
            if(singleLine) {
                options |= RegexOptions.Singleline;
            } else {
                bool multiLine = (flags & 2) == 2;
                if(multiLine) {
                    options |= RegexOptions.Multiline;
                }
            }
            bool ignoreCase = (flags & 4) == 4;
            if(ignoreCase) {
                options |= RegexOptions.IgnoreCase;
            }
            options |= RegexOptions.CultureInvariant;
            this.pattern = pattern;
        }
        public MatchEnumerator Matches(string input) {
            MatchEnumerator result = new MatchEnumerator(input, Regex.Matches(input, pattern, options));
            return result;
        }
    }
    internal sealed  class MatchEnumerator {
            private  MatchCollection matches = null;
            private  Int32 position = 0;
            private  Match current = null;
            private  Int32 start = 0;
            private  Int32 end = 0;
            private  Int32 previousEnd = 0;
            private bool success = false;
            private string input = "";

            public MatchEnumerator(string input, MatchCollection matches) {
                this.input = input;
                this.matches = matches;
                Reset();
            }
            public bool Success() {
                bool result = success;
                return result;
            }
            /// <summary>
            /// Each call takes the next match and records its start and end, keeping the prior end
            /// in previousEnd. Past the last match, current becomes null and false is returned.
            /// </summary>
            public bool MoveNext() {
                bool hasMore = false, result;
                bool hasMatches = (matches != null);
                if(hasMatches) {
                    hasMore = (position < matches.Count);
                    bool atEnd = !hasMore;
                    if(!atEnd) {
                        current = matches[position++];
                        previousEnd = end;
                        start = current.Index;
                        end = start + current.Length;
                    } else {
                        current = null;
                    }
                }
                result = hasMore;
                return result;
            }
            /// <summary>
            /// Needs a current match; once MoveNext has returned false, current is null.
            /// </summary>
            public string GetGroup(int group) {
                string value = current.Groups[group].Value;
                return value;
            }
            public void Reset() {
                position = 0;
                current = null;
                start = 0;
                end = 0;
                previousEnd = 0;
                success = MoveNext();
            }
        }
}
