using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>The string helpers the part's files call.</summary>
	internal static class StringHelper {
		/// <summary>Whether the text is null or empty.</summary>
		public static bool fg(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Case-insensitive equality.</summary>
		public static bool lH(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return lH(a, b);
		}

		/// <summary>Case-insensitive equality (the callers compare keywords with it).</summary>
		public static bool lI(string a, string b) {
			return lH(a, b);
		}

		/// <summary>Whether the text contains the part, ignoring case.</summary>
		public static bool lq(string part, string text) {
			return part != null && text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>A boolean setting: "true"/"false" (or 1/0, yes/no); the fallback when empty or unreadable.</summary>
		public static bool lr(string value, bool fallback) {
			if (string.IsNullOrEmpty(value)) {
				return fallback;
			}
			string v = value.Trim();
			if (lH(v, "true") || lH(v, "yes") || v == "1") {
				return true;
			}
			if (lH(v, "false") || lH(v, "no") || v == "0") {
				return false;
			}
			return fallback;
		}

		/// <summary>The value, or the fallback when it is empty.</summary>
		public static string lg(string value, string fallback) {
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		/// <summary>A whole number, or the fallback when the text is not one.</summary>
		public static long lb(string value, long fallback) {
			long result;
			return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		/// <summary>The message of an exception.</summary>
		public static string cj(Exception e) {
			return e == null ? null : e.Message;
		}

		public static string GetMessage(Exception e) {
			return cj(e);
		}

		/// <summary>The upper-case form (function names are compared in it).</summary>
		public static string gH(string value) {
			return value == null ? null : value.ToUpperInvariant();
		}

		/// <summary>The lower-case form (a key).</summary>
		public static string fr(string value) {
			return value == null ? null : value.ToLowerInvariant();
		}

		/// <summary>Splits by a separator, trimming each part and dropping empty ones.</summary>
		public static string[] rb(string value, string separator) {
			List<string> parts = new List<string>();
			if (value != null) {
				foreach (string part in value.Split(new[] { separator }, StringSplitOptions.None)) {
					string p = part.Trim();
					if (p.Length > 0) {
						parts.Add(p);
					}
				}
			}
			return parts.ToArray();
		}

		/// <summary>Splits by a character.</summary>
		public static string[] rP(string value, char separator) {
			return value == null ? new string[0] : value.Split(separator);
		}

		/// <summary>Joins the parts with the separator.</summary>
		public static string rg(string separator, string[] parts) {
			return string.Join(separator, parts);
		}

		/// <summary>Formats with the invariant culture.</summary>
		public static string ra(string format, params object[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>Case-insensitive equality, or (with wildcards) a match of the pattern.</summary>
		public static bool CC(string value, string pattern, bool caseSensitive) {
			if (value == null || pattern == null) {
				return false;
			}
			string regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
			return System.Text.RegularExpressions.Regex.IsMatch(value, regex, caseSensitive ? System.Text.RegularExpressions.RegexOptions.None : System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}

		public static bool StartsWith(string value, string prefix, bool ignoreCase) {
			return value != null && prefix != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>Escapes the text for an XML attribute.</summary>
		public static string CH(string value, bool escapeApostrophe, bool escapeQuote) {
			if (value == null) {
				return null;
			}
			StringBuilder sb = new StringBuilder();
			foreach (char c in value) {
				switch (c) {
				case '&': sb.Append("&amp;"); break;
				case '<': sb.Append("&lt;"); break;
				case '>': sb.Append("&gt;"); break;
				case '"': sb.Append(escapeQuote ? "&quot;" : "\""); break;
				case '\'': sb.Append(escapeApostrophe ? "&apos;" : "'"); break;
				default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		/// <summary>The path separator a file path uses ("/" or "\").</summary>
		public static string gf(string path) {
			return path != null && path.IndexOf('/') >= 0 && path.IndexOf('\\') < 0 ? "/" : "\\";
		}

		/// <summary>The file name of a path.</summary>
		public static string k(string path) {
			int at = path == null ? -1 : Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
			return at < 0 ? path : path.Substring(at + 1);
		}

		/// <summary>Whether the file exists.</summary>
		public static bool z(string path) {
			return !string.IsNullOrEmpty(path) && File.Exists(path);
		}

		/// <summary>The text as given (the callers pass certificate text or a path through it).</summary>
		public static string y(string value, bool quote) {
			return value;
		}
	}

	/// <summary>Substrings that stay inside the text.</summary>
	internal static class StringSlicer {
		/// <summary>Case-insensitive equality.</summary>
		public static bool F(string a, string b) {
			return StringHelper.lH(a, b);
		}

		/// <summary>The characters from start up to end (exclusive).</summary>
		public static string P(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string Substring(string value, int start) {
			return value.Substring(start);
		}

		public static string Substring(string value, int start, int length) {
			return value.Substring(start, length);
		}
	}

	/// <summary>Array copies and the clock.</summary>
	internal static class ArrayUtil {
		public static void Copy(object[] source, int sourceIndex, object[] target, int targetIndex, int length) {
			Array.Copy(source, sourceIndex, target, targetIndex, length);
		}

		public static void t(byte[] source, int sourceIndex, byte[] target, int targetIndex, int length) {
			Array.Copy(source, sourceIndex, target, targetIndex, length);
		}

		public static void t(object[] source, int sourceIndex, object[] target, int targetIndex, int length) {
			Array.Copy(source, sourceIndex, target, targetIndex, length);
		}

		/// <summary>The time now in milliseconds.</summary>
		public static long r() {
			return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
		}
	}

	/// <summary>Exceptions and messages with their arguments put in.</summary>
	internal static class ExceptionFactory {
		/// <summary>A message with its arguments put in.</summary>
		public static string y(string format, params object[] args) {
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>An error raised at the named place.</summary>
		public static Exception y(string source, string format, params object[] args) {
			return new NotFoundException(source, y(format, args));
		}

		public static Exception Create(string source, string format, object[] args) {
			return y(source, format, args);
		}

		public static string FormatMessage(string format, object[] args) {
			return y(format, args);
		}
	}

	/// <summary>The provider's error: where it was raised and its message.</summary>
	internal class NotFoundException : Exception {
		private readonly string source;

		public NotFoundException(string source, string message) : base(message) {
			this.source = source;
		}

		public NotFoundException(string source, string message, Exception inner) : base(message, inner) {
			this.source = source;
		}

		/// <summary>Where the error was raised.</summary>
		public string oo() {
			return source;
		}

		/// <summary>The message.</summary>
		public string oR() {
			return Message;
		}
	}

	/// <summary>A text being written; the appends chain.</summary>
	internal sealed class ScriptWriter {
		private readonly StringBuilder text = new StringBuilder();

		public ScriptWriter gZ(string value) {
			text.Append(value);
			return this;
		}

		public ScriptWriter gZ(char value) {
			text.Append(value);
			return this;
		}

		public ScriptWriter gZ(object value) {
			text.Append(value);
			return this;
		}

		/// <summary>The length written so far.</summary>
		public int v() {
			return text.Length;
		}

		/// <summary>Cuts the text to the length.</summary>
		public void e(int length) {
			text.Length = length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>The message of an error from a query check.</summary>
	internal static class IWW {
		public static string b(Exception e) {
			return e.Message;
		}
	}

	/// <summary>SQL names.</summary>
	internal static class SqlUtilities {
		private static readonly string[] Aggregates = { "COUNT", "SUM", "AVG", "MIN", "MAX" };

		/// <summary>Whether the function is an aggregate the engine knows.</summary>
		public static bool IsKnownAggragation(string name) {
			return Array.IndexOf(Aggregates, StringHelper.gH(name)) >= 0;
		}
	}

	/// <summary>The log module of the SSL configuration messages.</summary>
	internal sealed class SslLogModule : ILogModule {
		public static readonly SslLogModule O = new SslLogModule();

		public string Name() {
			return "SSL";
		}

		public void Build(StringBuilder s) {
			s.Append(Name());
		}
	}

	/// <summary>The SSL policy the configuration gives back.</summary>
	internal sealed class IW {
	}

	internal static class Ij {
		public static readonly IW r = new IW();
	}

	/// <summary>The part's names for the engine's ItemList members.</summary>
	internal static class ItemListExtensions {
		/// <summary>The count.</summary>
		public static int AK<T>(this ItemList<T> list) {
			return list.Size();
		}

		/// <summary>The item at the index.</summary>
		public static T EE<T>(this ItemList<T> list, int index) {
			return list.Get(index);
		}

		/// <summary>The items as an array.</summary>
		public static T[] k<T>(this ItemList<T> list, Type elementType) {
			return list.ToArray(elementType);
		}

		/// <summary>An enumerator over the items.</summary>
		public static IStringEnumerator<T> c<T>(this ItemList<T> list) {
			return new IStringEnumerator<T>(list);
		}
	}

	/// <summary>An enumerator over a list's items (the callers dispose it).</summary>
	internal sealed class IStringEnumerator<T> : IDisposable {
		private readonly IEnumerator<T> items;

		/// <summary>The item moved to.</summary>
		public T Current;

		public IStringEnumerator(IEnumerable<T> list) {
			items = list.GetEnumerator();
		}

		public T get_Current() {
			return Current;
		}

		public bool MoveNext() {
			bool moved = items.MoveNext();
			Current = moved ? items.Current : default(T);
			return moved;
		}

		public void Dispose() {
			items.Dispose();
		}
	}
}
