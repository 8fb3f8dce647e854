using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;

namespace dno220X
{
    /// <summary>String and value helpers the operations call.</summary>
    internal static class xG
    {
        /// <summary>True when the text is null or empty.</summary>
        public static bool AI(string text) { return string.IsNullOrEmpty(text); }

        /// <summary>True when the text holds something.</summary>
        public static bool AJ(string text) { return !string.IsNullOrEmpty(text); }

        /// <summary>Equal, ignoring letter case (two nulls are equal).</summary>
        public static bool RA(string first, string second) { return string.Equals(first, second, StringComparison.OrdinalIgnoreCase); }

        /// <summary>The text, or fallback when it is null or empty.</summary>
        public static string Ro(string text, string fallback) { return string.IsNullOrEmpty(text) ? fallback : text; }

        /// <summary>The text with the XML special characters escaped.</summary>
        public static string ub(string text) { return text == null ? "" : SecurityElement.Escape(text); }

        /// <summary>The text as a boolean; fallback when it is empty or no boolean.</summary>
        public static bool Rt(string text, bool fallback)
        {
            if (string.IsNullOrEmpty(text)) return fallback;
            text = text.Trim();
            if (RA(text, "true") || RA(text, "yes") || text == "1") return true;
            if (RA(text, "false") || RA(text, "no") || text == "0") return false;
            return fallback;
        }

        /// <summary>The text in lower case.</summary>
        public static string uc(string text) { return text == null ? null : text.ToLowerInvariant(); }

        /// <summary>The text in upper case.</summary>
        public static string uA(string text) { return text == null ? null : text.ToUpperInvariant(); }

        /// <summary>A table name from a display name: only its letters, digits and underscores.</summary>
        public static string uu(string text)
        {
            if (text == null) return null;
            var name = new System.Text.StringBuilder();
            foreach (char c in text) if (char.IsLetterOrDigit(c) || c == '_') name.Append(c);
            return name.ToString();
        }

        /// <summary>The text of an XML value with its entities resolved.</summary>
        public static string uL(string text) { return text == null ? null : System.Net.WebUtility.HtmlDecode(text); }

        /// <summary>Sets a named value of the row (nothing when the name is not given).</summary>
        public static void XJ(qKl row, string name, string value)
        {
            if (!string.IsNullOrEmpty(name)) row.HD(name, value);
        }

        /// <summary>Sets two named values of the row (those whose names are given); the match mode is kept by the caller.</summary>
        public static void k(qKl row, string name, string value, string otherName, string otherValue, string mode)
        {
            XJ(row, name, value);
            XJ(row, otherName, otherValue);
        }

        /// <summary>The text as an integer; fallback when it is none.</summary>
        public static int RX(string text, int fallback)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        /// <summary>The text as an integer; fallback when it is none.</summary>
        public static int Q(string text, int fallback) { return RX(text, fallback); }
        public static double Q(string text, double fallback) { return n(text, fallback, CultureInfo.InvariantCulture); }

        /// <summary>The text as an integer (0 when it is none).</summary>
        public static int AS(string text) { return RX(text, 0); }

        /// <summary>The text as a long integer; fallback when it is none.</summary>
        public static long RP(string text, long fallback)
        {
            long value;
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        /// <summary>The text as a number; fallback when it is none.</summary>
        public static double n(string text, double fallback, IFormatProvider format)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, format, out value) ? value : fallback;
        }

        /// <summary>The text split at each separator character.</summary>
        public static string[] XP(string text, char separator) { return (text ?? "").Split(separator); }

        /// <summary>The text split at each separator.</summary>
        public static string[] XX(string text, string separator) { return (text ?? "").Split(new[] { separator }, StringSplitOptions.None); }

        /// <summary>The text split at each separator character, without empty parts when skipEmpty.</summary>
        public static string[] Xo(string text, bool skipEmpty, char separator)
        {
            return (text ?? "").Split(new[] { separator }, skipEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }

        /// <summary>The format filled with the values.</summary>
        public static string XI(string format, params string[] values) { return string.Format(CultureInfo.InvariantCulture, format, values); }

        /// <summary>The format filled with the values.</summary>
        public static string Xs(string format, params object[] values) { return string.Format(CultureInfo.InvariantCulture, format, values); }

        /// <summary>The message of an exception and of the exceptions inside it.</summary>
        public static string kS(Exception e)
        {
            StringBuilder text = new StringBuilder();
            for (Exception current = e; current != null; current = current.InnerException)
            {
                if (text.Length > 0) text.Append(" ");
                text.Append(current.Message);
            }
            return text.ToString();
        }

        /// <summary>True when the text ends with the suffix.</summary>
        public static bool Xy(string text, string suffix, bool ignoreCase)
        {
            return text != null && text.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>True when the text starts with the prefix.</summary>
        public static bool Xt(string text, string prefix, bool ignoreCase)
        {
            return text != null && text.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>True when the list holds the name.</summary>
        public static bool Xw(string[] names, string name, bool ignoreCase)
        {
            foreach (string item in names)
                if (string.Equals(item, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return true;
            return false;
        }

        /// <summary>The text escaped for a URL.</summary>
        public static string AW(string text) { return Uri.EscapeDataString(text ?? ""); }

        /// <summary>The text as a JSON string, with its quotes.</summary>
        public static string uJ(string text)
        {
            StringBuilder result = new StringBuilder("\"");
            foreach (char c in text ?? "")
            {
                switch (c)
                {
                    case '"': result.Append("\\\""); break;
                    case '\\': result.Append("\\\\"); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    default:
                        if (c < ' ') result.Append("\\u").Append(((int)c).ToString("x4"));
                        else result.Append(c);
                        break;
                }
            }
            return result.Append('"').ToString();
        }

        /// <summary>A new unique identifier.</summary>
        public static string e() { return Guid.NewGuid().ToString("N"); }

        /// <summary>Compares two values (negative, zero or positive).</summary>
        public static int Pf(DateTime first, DateTime second) { return first.CompareTo(second); }

        /// <summary>The name, made unique in the list (a number is appended), added to it when add.</summary>
        public static string K(fiB<string> usedNames, string name, bool add)
        {
            string result = name;
            for (int i = 1; usedNames.Contains(result); i++) result = name + i.ToString(CultureInfo.InvariantCulture);
            if (add) usedNames.Add(result);
            return result;
        }

        /// <summary>A hash of the text, as hexadecimal digits.</summary>
        public static string up(string text)
        {
            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder result = new StringBuilder();
                foreach (byte b in hash) result.Append(b.ToString("x2"));
                return result.ToString();
            }
        }
    
        /// <summary>A one-time random text (a nonce).</summary>
        public static string M() { return Guid.NewGuid().ToString("N").Substring(0, 20); }

        /// <summary>The UTF-8 bytes of a text.</summary>
        public static byte[] kJ(string text) { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); }

        /// <summary>Bytes as Base64 text.</summary>
        public static string uQ(byte[] data) { return Convert.ToBase64String(data); }

        /// <summary>A text escaped for an XML attribute.</summary>
        public static string Xu(string text, bool keepSpaces, bool escape) { return escape ? ub(text) : text; }

        /// <summary>A text in upper case.</summary>
        public static string Ag(string text) { return text == null ? null : text.ToUpperInvariant(); }

        /// <summary>Whether a text is a whole number.</summary>
        public static bool kg(string text)
        {
            int value;
            return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>A number as text.</summary>
        public static string AQ(long value) { return value.ToString(CultureInfo.InvariantCulture); }

        /// <summary>Copies the values of one row into another (keeping the target's own values unless told to replace them).</summary>
        public static void tl(qKl source, qKl target, bool replace)
        {
            foreach (string name in source.sJ())
            {
                if (!replace && target.sf(name) > 0) continue;
                target.sX(name);
                for (int i = 0; i < source.sf(name); i++) target.YD(name, source.HR(name, i), i);
            }
        }
}
}
