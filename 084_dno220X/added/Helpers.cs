using System;
using System.Security.Cryptography;
using System.Text;

namespace dno220X
{
    /// <summary>Signs data with HMAC-SHA256.</summary>
    internal static class HmacSha256Signer
    {
        public static byte[] x(byte[] data, byte[] key)
        {
            using (var hmac = new HMACSHA256(key)) return hmac.ComputeHash(data);
        }
    }

    /// <summary>Writes and reads numbers into bytes: l/fn with the most significant byte first, O/fx with the least first.</summary>
    internal static class ByteOrderHelpers
    {
        public static void l(long value, byte[] buffer, int offset, int length)
        {
            for (int i = length - 1; i >= 0; i--, value >>= 8) buffer[offset + i] = (byte)value;
        }

        public static long fn(byte[] buffer, int offset, int length)
        {
            long value = 0;
            for (int i = 0; i < length; i++) value = (value << 8) | buffer[offset + i];
            return value;
        }

        public static void O(long value, byte[] buffer, int offset, int length)
        {
            for (int i = 0; i < length; i++, value >>= 8) buffer[offset + i] = (byte)value;
        }

        public static long fx(byte[] buffer, int offset, int length)
        {
            long value = 0;
            for (int i = length - 1; i >= 0; i--) value = (value << 8) | buffer[offset + i];
            return value;
        }
    }

    /// <summary>Reads separated values (quoted with double quotes) into lines of items.</summary>
    internal class DelimitedValuesReader
    {
        private readonly string text;
        private readonly string separator;
        private readonly string lineSeparator;
        private readonly bool trim;

        public DelimitedValuesReader(string text, string separator, bool trim) : this(text, separator, "\n", trim) { }

        public DelimitedValuesReader(string text, string separator, string lineSeparator, bool trim)
        {
            this.text = text ?? "";
            this.separator = separator;
            this.lineSeparator = lineSeparator;
            this.trim = trim;
        }

        private string Item(StringBuilder item) { return trim ? item.ToString().Trim() : item.ToString(); }

        /// <summary>The lines, each a list of its items.</summary>
        public qTM M()
        {
            var lines = new qTM();
            var line = new qTM();
            var item = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { item.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else item.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (string.CompareOrdinal(text, i, separator, 0, separator.Length) == 0) { line.Add(Item(item)); item.Clear(); i += separator.Length - 1; }
                else if (string.CompareOrdinal(text, i, lineSeparator, 0, lineSeparator.Length) == 0)
                {
                    line.Add(Item(item)); item.Clear(); lines.Add(line); line = new qTM(); i += lineSeparator.Length - 1;
                }
                else item.Append(c);
            }
            if (item.Length > 0 || line.Count > 0) { line.Add(Item(item)); lines.Add(line); }
            return lines;
        }
    }
}
