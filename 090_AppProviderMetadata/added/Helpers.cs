/*
 * Gathers string, number, encoding, time and hashing helpers, most of them one-line wrappers over
 * .NET calls that several aliases forward to (for example IsEmpty, IsNullOrEmpty and
 * StringHelper2.yt all reach yt). The parsing helpers return the caller's fallback on bad text
 * instead of throwing. The file also maps certificate store names to indexes, type codes to type
 * names and back, and keys to cluster slots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace App.ProviderMetadata
{
	/// <summary>The part's string and number helpers (its files call them under several names).</summary>
	internal static class ConnectionStringParser
	{
		/// <summary>
		/// The order matters: Rg returns a name's position in this array, so inserting or
		/// reordering entries changes the number every caller receives.
		/// </summary>
		private static readonly string[] CertStoreTypes = { "USER", "MACHINE", "PFXFILE", "PFXBLOB", "JKSFILE", "JKSBLOB", "PEMKEY_FILE", "PEMKEY_BLOB", "PUBLIC_KEY_FILE", "PUBLIC_KEY_BLOB", "SSHPUBLIC_KEY_BLOB", "P7BFILE", "P7BBLOB", "SSHPUBLIC_KEY_FILE", "PPKFILE", "PPKBLOB", "XMLFILE", "XMLBLOB" };
		public static bool yt(string value) { return string.IsNullOrEmpty(value); }
		public static bool IsEmpty(string value) { return yt(value); }
		public static bool IsNullOrEmpty(string value) { return yt(value); }
		public static bool Yr(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
		public static bool EqualsIgnoreCase(string a, string b) { return Yr(a, b); }
		public static bool IsEqual(string a, string b) { return Yr(a, b); }
		/// <summary>
		/// Parsing uses the invariant culture. Text that is not an integer, or that overflows int
		/// (for example "99999999999"), gives the fallback rather than an exception.
		/// </summary>
		public static int G(string value, int fallback) { int result; return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback; }
		public static int ParseInt(string value, int fallback) { return G(value, fallback); }
		public static int ToInt(string value, int fallback) { return G(value, fallback); }
		public static short x(string value, short fallback) { short result; return short.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback; }
		public static bool YY(string value, bool fallback) {
			// Words match in any case ("TRUE", "Yes"), but the digits match exactly. Null, empty
			// or any other text such as "2" falls through to the fallback.
			if (Yr(value, "true") || value == "1" || Yr(value, "yes")) return true;
			if (Yr(value, "false") || value == "0" || Yr(value, "no")) return false;
			return fallback;
		}
		public static bool ToBoolean(string value, bool fallback) { return YY(value, fallback); }
		public static double ToDouble(string value, double fallback) { double result; return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : fallback; }
		public static string Rb(Exception error) { return error == null ? null : error.Message; }
		public static string RD(byte[] bytes) { return Encoding.UTF8.GetString(bytes); }
		public static string Bl(byte[] bytes, int offset, int count) { return Encoding.UTF8.GetString(bytes, offset, count); }
		public static byte[] jl(string text, string encoding) { return Encoding.GetEncoding(encoding).GetBytes(text); }
		public static string Ug(byte[] bytes) { return Convert.ToBase64String(bytes); }
		public static byte[] Uo(string text) { return Convert.FromBase64String(text); }
		/// <summary>
		/// The string array is passed as the params array itself, so each element fills one
		/// placeholder: jc("{0}-{1}", ["a","b"]) gives "a-b".
		/// </summary>
		public static string jc(string format, string[] args) { return string.Format(CultureInfo.InvariantCulture, format, (object[])args); }
		public static string Format(string format, string[] args) { return jc(format, args); }
		public static string yo(long value) { return value.ToString(CultureInfo.InvariantCulture); }
		public static string FormatInt(long value) { return yo(value); }
		public static string ys(string name) { return name == null ? null : name.ToUpperInvariant(); }
		public static string BS(string text, string find, string replace) { return text == null ? null : text.Replace(find, replace); }
		/// <summary>Splits at the separator; with trim each piece is trimmed; empty pieces are dropped.</summary>
		public static string[] Bd(string text, bool trim, string separator) {
			List<string> parts = new List<string>();
			if (text == null) return parts.ToArray();
			// Unlike YT, this drops empty pieces. With trim, "a, ,b" split at "," gives ["a","b"],
			// while YT gives ["a"," ","b"].
			foreach (string part in text.Split(new[] { separator }, StringSplitOptions.None)) {
				string piece = trim ? part.Trim() : part;
				if (piece.Length > 0) parts.Add(piece);
			}
			return parts.ToArray();
		}
		public static string[] YT(string text, string separator) { return text == null ? new string[0] : text.Split(new[] { separator }, StringSplitOptions.None); }
		public static string[] YI(string text, char separator) { return Bd(text, true, separator.ToString()); }
		public static bool R(string[] items, string value, bool ignoreCase) {
			// Returns false when the array is empty. A null array throws when the loop starts.
			foreach (string item in items) if (string.Equals(item, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return true;
			return false;
		}
		/// <summary>
		/// Matching ignores case. Null, empty and unknown names all give 0, the same as "USER":
		/// "pfxfile" gives 2, but "xyz" gives IndexOf -1, which Math.Max raises to 0.
		/// </summary>
		public static int Rg(string certType) { return yt(certType) ? 0 : Math.Max(0, Array.IndexOf(CertStoreTypes, certType.ToUpperInvariant())); }
		/// <summary>
		/// Monitor.Wait needs the lock held, hence the lock here. The call returns after a Pulse on
		/// the monitor or after the timeout.
		/// </summary>
		public static void Wait(object monitor, int milliseconds) { lock (monitor) { Monitor.Wait(monitor, milliseconds); } }
		/// <summary>Whether the certificate setting names a file.</summary>
		public static bool H(string certificate) { return !yt(certificate) && File.Exists(certificate); }
		/// <summary>The certificate text: the file's content where the setting names a file, else the setting.</summary>
		public static string f(string certificate, bool binary) { return H(certificate) ? File.ReadAllText(certificate) : certificate; }
		public static string yl(string value) { return value; }
	}

	internal static class StringHelper
	{
		/// <summary>
		/// End is exclusive: Slice("abcdef", 1, 4) gives "bcd". An end before the start, or past
		/// the length, throws ArgumentOutOfRangeException.
		/// </summary>
		public static string Slice(string text, int start, int end) { return text.Substring(start, end - start); }
		public static string o(string text, int start, int end) { return Slice(text, start, end); }
		public static string Substring(string text, int start, int end) { return Slice(text, start, end); }
		public static string SubstringFrom(string text, int start) { return text.Substring(start); }
		public static string H(string text, int start) { return text.Substring(start); }
		public static bool c(string a, string b) { return ConnectionStringParser.Yr(a, b); }
		public static string[] t(string text, string separator) { return ConnectionStringParser.YT(text, separator); }
	}

	internal static class StringHelper2
	{
		public static readonly string aqi = "\n";
		public static bool yt(string value) { return ConnectionStringParser.yt(value); }
		public static bool Yr(string a, string b) { return ConnectionStringParser.Yr(a, b); }
		public static string Rb(Exception error) { return ConnectionStringParser.Rb(error); }
		public static string[] Bd(string text, bool trim, string separator) { return ConnectionStringParser.Bd(text, trim, separator); }
		public static string[] YT(string text, string separator) { return ConnectionStringParser.YT(text, separator); }
		public static string e(string folder, string name) { return Path.Combine(folder, name); }
		/// <summary>A name with its surrounding quotes or brackets taken off, trimmed if asked.</summary>
		public static string z(string name, bool keepQuotes, bool trim) {
			string value = trim ? name.Trim() : name;
			// Only the first character is checked, and the first and last characters are then
			// dropped, so "[Name]" becomes "Name". A one-character value is left unchanged.
			if (!keepQuotes && value.Length > 1 && (value[0] == '"' || value[0] == '[')) value = value.Substring(1, value.Length - 2);
			return value;
		}
		public static string Yx(string name, bool keepQuotes) { return z(name, keepQuotes, true); }
		/// <summary>A value written into a command line: quoted, with quotes and backslashes escaped.</summary>
		public static string Uq(string value) { return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }
	}

	internal static class StringFormatter
	{
		public static string Format(string format, object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }
	}

	internal static class MessageFormatter
	{
		public static string Format(string format, object[] args) { return StringFormatter.Format(format, args); }
	}

	internal static class ErrorFormatter
	{
		public static string e(Exception error) { return error.ToString(); }
	}

	internal static class ExceptionFormatter
	{
		public static string Q(Exception error) { return error.ToString(); }
	}

	internal static class Clock
	{
		/// <summary>
		/// The value counts milliseconds from DateTime's start (0001-01-01 UTC), not from the Unix
		/// epoch. It works only for differences between two readings, not for Unix timestamps.
		/// </summary>
		public static long l() { return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond; }
		public static long CurrentMillis() { return l(); }
		public static long GetCurrentTime() { return l(); }
		public static void o(byte[] source, int sourceIndex, byte[] target, int targetIndex, int length) { Array.Copy(source, sourceIndex, target, targetIndex, length); }
	}

	/// <summary>Redis cluster key slots: CRC16 (XMODEM) of the key, or of its {hash tag}, modulo 16384.</summary>
	internal static class KeyHelper
	{
		public static int s(string key) {
			if (key == null) return 0;
			// A hash tag is used only when a '}' follows the first '{' with at least one character
			// between them. "user{42}.name" hashes "42", while "a{}b" hashes the whole key.
			int open = key.IndexOf('{');
			if (open >= 0) {
				int close = key.IndexOf('}', open + 1);
				if (close > open + 1) key = key.Substring(open + 1, close - open - 1);
			}
			int crc = 0;
			foreach (byte b in Encoding.UTF8.GetBytes(key)) {
				crc ^= b << 8;
				// Bitwise CRC16 with polynomial 0x1021 and initial value 0, masked to 16 bits at
				// each step. The modulo then keeps the slot within 0 to 16383.
				for (int i = 0; i < 8; i++) crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
			}
			return crc % 16384;
		}
		public static int ComputeSlot(string key) { return s(key); }
		public static int GetSlot(string key) { return s(key); }
	}

	/// <summary>The type names of the engine's type codes (System.Data.DbType numbers).</summary>
	internal static class DataTypeNames
	{
		public static string o(int typeCode) {
			switch (typeCode) {
			case 3: return "bool";
			case 5: return "date";
			case 6: return "datetime";
			case 8: return "double";
			case 11: return "int";
			// Unknown codes read as "string", so the round trip through K maps any unmatched name
			// to 16, and 16 back to "string".
			default: return "string";
			}
		}
		public static int K(string typeName) {
			// Null is treated as empty text, and the name is trimmed and lower-cased first, so "
			// Integer " gives 11.
			switch ((typeName ?? "").Trim().ToLowerInvariant()) {
			case "bool": case "boolean": return 3;
			case "date": return 5;
			case "datetime": return 6;
			case "double": return 8;
			case "int": case "integer": return 11;
			default: return 16;
			}
		}
	}

	/// <summary>The names a table's data columns may have (RedisKey, Value, ValueIndex..., ValueScore...).</summary>
	internal static class ColumnNameValidator
	{
		public static bool IsValidName(string name) { return !string.IsNullOrEmpty(name); }
		public static bool IsDataColumn(string name) {
			// The two index prefixes match as prefixes in any case, so "ValueIndex2" and
			// "valuescore_x" both count as data columns.
			return ConnectionStringParser.Yr(name, "RedisKey") || ConnectionStringParser.Yr(name, "Value")
				|| name.StartsWith("ValueIndex", StringComparison.OrdinalIgnoreCase) || name.StartsWith("ValueScore", StringComparison.OrdinalIgnoreCase);
		}
	}
}
