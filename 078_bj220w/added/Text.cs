using System;
using System.Text;

namespace bj220w {
    /// <summary>
    /// The part's text builder: WH appends (and gives itself back), K is the length, cl inserts at a position,
    /// E reverses the text.
    /// </summary>
    internal sealed class TextBuilder {
        private readonly StringBuilder text;

        public TextBuilder() {
            text = new StringBuilder();
        }

        public TextBuilder(string value) {
            text = new StringBuilder(value);
        }

        public TextBuilder WH(object value) {
            text.Append(value);
            return this;
        }

        public int K() {
            return text.Length;
        }

        public TextBuilder cl(int index, string value) {
            text.Insert(index, value);
            return this;
        }

        public TextBuilder E() {
            char[] chars = text.ToString().ToCharArray();
            Array.Reverse(chars);
            text.Length = 0;
            text.Append(chars);
            return this;
        }

        public override string ToString() {
            return text.ToString();
        }
    }

    /// <summary>
    /// Name helpers: X compares two names without regard to case (null only equals null), V tells whether a
    /// name is null or empty.
    /// </summary>
    internal static class NameHelper {
        public static bool X(string left, string right) {
            return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }

        public static bool V(string value) {
            return string.IsNullOrEmpty(value);
        }

        public static bool X(object value, string name) {
            return X(value == null ? null : value.ToString(), name);
        }

    }

    /// <summary>
    /// Text helpers: Q compares without regard to case, K and w take a part of a text from a position (w for a
    /// length), L splits a text at a separator.
    /// </summary>
    internal static class TextHelper {
        public static bool Q(string left, string right) {
            return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }

        public static string K(string value, int start) {
            return value.Substring(start);
        }

        public static string w(string value, int start, int length) {
            return value.Substring(start, length);
        }

        public static string[] L(string value, string separator) {
            return value.Split(new string[] { separator }, StringSplitOptions.None);
        }
    }
}
