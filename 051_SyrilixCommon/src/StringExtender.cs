/*
 * Extension helpers for strings: GUID and wildcard checks by regex, bounded substrings,
 * null-tolerant splitting and formatting, case-insensitive comparing and replacing, joining,
 * repeating, shortening, and turning text into a MemoryStream. The class holds no state, and each
 * method works only on its arguments. A few methods reuse others: Concat with a params array
 * forwards to the enumerable overload, Shorten takes its tail from SubstringOrAllFromRight, and
 * the one-argument ToStream forwards with Encoding.Default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Syrilix.Common
{
    public static class StringExtender
    {
        public static bool IsGuid(this string possibleGuid)
        {
            if (string.IsNullOrEmpty(possibleGuid)) return false;
            // Accepts five hex groups of 8-4-4-4-12 digits, optionally inside braces, with
            // whitespace allowed around and within the braces; IgnoreCase lets lowercase hex
            // match.
            var format = "^\\s*\\{?\\s*[A-F0-9]{8}(?:-[A-F0-9]{4}){3}-[A-F0-9]{12}\\s*\\}?\\s*$";

            return Regex.IsMatch(possibleGuid.Trim(), format, RegexOptions.IgnoreCase);
        }

        public static string EnsureTrimAndTrailingDot(this string text)
        {
            text = text.Trim();
            // A trimmed text that already ends in a dot comes back unchanged, so "Done. " gives
            // "Done." and not "Done..".
            if (text.EndsWith(".")) return text;
            return text + ".";
        }

        public static string SubstringOrAllFromRight(this string value, int length)
        {
            ErrorHandling.CheckForNull("value", value);
            // Cuts only when the string is longer than length, so "abcdef" with 3 gives "def", and
            // a length at or above the string length returns all of it.
            if (value.Length > length)
                return value.Substring(value.Length - length);
            return value;
        }

        public static string[] SafeSplit(this string value, char[] separators)
        {
            // Null or empty input gives an empty array, whereas splitting "" itself would give one
            // empty element.
            if (String.IsNullOrEmpty(value)) return new string[] {};
            return value.Split(separators);
        }

        public static bool ContainsCaseInsensitive(this string value, string containment)
        {
            return value.IndexOf(containment, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// The old value is escaped so it matches literally, and each "$" in the new value is
        /// doubled so the regex engine does not read it as a group substitution.
        /// </summary>
        public static string ReplaceCaseInsensitive(this string value, string oldValue, string newValue)
        {
            // http://stackoverflow.com/questions/244531/how-can-i-replace-a-string-in-c-sharp-ignoring-case
            return Regex.Replace(value, Regex.Escape(oldValue), newValue.Replace("$", "$$"), RegexOptions.IgnoreCase);
        }

        public static string Concat(string delimiter, params string[] values)
        {
            return Concat(values, delimiter);
        }

        public static string Concat(this IEnumerable<string> value, string delimiter)
        {
            StringBuilder concated = new StringBuilder();
            foreach (var item in value)
            {
                concated.Append(item);
                concated.Append(delimiter);
            }
            // Every item is followed by a delimiter, so the last one is removed: "a","b" with ","
            // builds "a,b," and position 3 is dropped. With no items the position is negative, and
            // nothing is removed.
            var lastDelimiterPos = concated.Length - delimiter.Length;
            if (lastDelimiterPos >= 0)
                concated.Remove(lastDelimiterPos, delimiter.Length);
            return concated.ToString();
        }

        public static string Replicate(this string value, int repeat)
        {
            StringBuilder replicated = new StringBuilder();
            // A repeat of zero or less returns an empty string.
            for (int count = 0; count < repeat; count++)
            {
                replicated.Append(value);
            }
            return replicated.ToString();
        }

        public static string SaveFormat(this string template, params object[] parameters)
        {
            for (int position = 0; position < parameters.Length; position++)
            {
                // Nulls are replaced inside the passed array itself, so an explicit array from the
                // caller is changed.
                if (parameters[position] == null)
                {
                    parameters[position] = "<null>";
                }
            }
            return string.Format(template, parameters);
        }

        public static string SubstringOrAll(this string value, int startIndex, int length)
        {
            ErrorHandling.CheckForNull("value", value);
            // A length of -1 returns the whole string, whatever startIndex is.
            if (length == -1)
                return value;
            // When fewer characters remain than requested, the rest from startIndex is returned:
            // "hello", 1, 10 gives "ello".
            if (value.Length - startIndex >= length)
                return value.Substring(startIndex, length);
            return value.Substring(startIndex);
        }

        public static string SplitByFirst(this string fullString, String delimiter, out string secondPart)
        {
            var index = fullString.IndexOf(delimiter, StringComparison.CurrentCulture);
            // Without the delimiter, both the result and secondPart are the full string. "key=val"
            // split by "=" returns "key" with secondPart "val".
            if (index == -1)
            {
                secondPart = fullString;
                return fullString;
            }
            else
            {
                secondPart = fullString.Substring(index + delimiter.Length);
                return fullString.Substring(0, index);
            }
        }

        /// <summary>
        /// Format with automatic translation of null values to a string.
        /// </summary>
        /// <param name="text">Message to format</param>
        /// <returns>Formatted text.</returns>
        public static String SafeFormat(this String text, params Object[] arguments)
        {
            try
            {
                if (arguments == null)
                {
                    // A null arguments array becomes one null argument, so "{0}" still formats, as
                    // "<null>".
                    arguments = new object[] { null };
                }
                // Select builds a new array, so unlike SaveFormat, the caller's array is left as
                // it is.
                arguments = arguments.Select(x => x ?? "<null>").ToArray();
                return string.Format(text, arguments);
            }
            catch (FormatException)
            {
                // If the template is malformed, each "{n}" is replaced literally, and other braces
                // stay: "{0} {x}" with "a" gives "a {x}".
                for (int position = 0; position < arguments.Length; position++)
                {
                    text = text.Replace("{" + position + "}", arguments[position].ToString());
                }
            }
            return text;
        }

        public static bool EqualsIgnoreCase(this String text, String otherText)
        {
            if (text == otherText) return true;
            return text.Equals(otherText, StringComparison.CurrentCultureIgnoreCase);
        }

        public static string Shorten(this String text, int maxLength)
        {
            if (text.Length <= maxLength) return text;
            var spacer = " [...] ";
            // Half of maxLength minus half the spacer length, both rounded down, is kept from each
            // end: maxLength 20 with the 7-character spacer keeps 10 - 3 = 7 characters on each
            // side.
            var characters = (int)(Math.Floor((double)maxLength/2) - Math.Floor((double)spacer.Length/2));
            return text.Substring(0, characters) + spacer + SubstringOrAllFromRight(text, characters);
        }

        public static bool IsLike(this string text, string pattern)
        {
            Common.ErrorHandling.CheckForNull("pattern", pattern);
            // A null text is matched as an empty string, so a pattern of "*" still matches it.
            text = text ?? String.Empty;
            // After escaping, only "*" (any run of characters) and "?" (one character) act as
            // wildcards, and the anchors force a whole-string match: "ab*" matches "ABC".
            pattern = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);
        }

        public static MemoryStream ToStream(this String value)
        {
            ErrorHandling.CheckForNull("value", value);
            return value.ToStream(Encoding.Default);
        }

        public static MemoryStream ToStream(this String value, Encoding encoding)
        {
            ErrorHandling.CheckForNull("value", value);
            ErrorHandling.CheckForNull("encoding", encoding);
            // GetBytes writes no byte order mark. The stream holds just the encoded text, with its
            // position at the start.
            return new MemoryStream(encoding.GetBytes(value));
        }
    }
}
