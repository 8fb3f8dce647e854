using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace rxo240o {
	/// <summary>
	/// The string and collection helpers of part 068 that the EvdeFen.Sql classes call.
	/// </summary>
	public static class PY {
		/// <summary>A path for a URL: each segment percent-encoded, the slashes kept ("/a b/c" gives "/a%20b/c").</summary>
		public static string FC(string path) {
			string[] segments = path.Split('/');
			for (int i = 0; i < segments.Length; i++) {
				segments[i] = Uri.EscapeDataString(segments[i]);
			}
			return string.Join("/", segments);
		}

		/// <summary>
		/// True when the text is null or empty.
		/// </summary>
		public static bool FM(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// Formats the arguments into format; with invariant, numbers and dates take the invariant culture.
		/// </summary>
		public static string pm(string format, bool invariant, params object[] args) {
			return string.Format(invariant ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture, format, args);
		}

		/// <summary>
		/// The message of an exception (its type name when it has none).
		/// </summary>
		public static string gs(Exception ex) {
			if(ex == null) {
				return null;
			}
			return FM(ex.Message) ? ex.GetType().Name : ex.Message;
		}

		/// <summary>
		/// The key form of a name: lower case (invariant culture); null stays null.
		/// </summary>
		public static string Fa(string name) {
			return name == null ? null : name.ToLowerInvariant();
		}

		/// <summary>
		/// The key form a value is stored under; the same as Fa, so a key stored through FR is found through Fa.
		/// </summary>
		public static string FR(string name) {
			return Fa(name);
		}

		/// <summary>
		/// The value, or fallback when the value is null.
		/// </summary>
		public static string EN(string value, string fallback) {
			return value ?? fallback;
		}

		/// <summary>
		/// The exception as one of type (an hU subclass with a (code, message, cause) constructor): returned as it is
		/// when it is one already, else a new one with its code (an hU's j(), or else its type name), its message and
		/// the exception as the cause.
		/// </summary>
		public static Exception GZ(Exception exception, Type type) {
			if(type.IsInstanceOfType(exception)) {
				return exception;
			}
			string code = exception is hU ? ((hU)exception).j() : exception.GetType().Name;
			return (Exception)Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
				null, new object[] { code, gs(exception), exception }, null);
		}

		/// <summary>
		/// Encodes a text on one line (base64 of its UTF-8 bytes); throws fl when it can't.
		/// </summary>
		public static string LM(string value) {
			try {
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
			} catch(Exception ex) {
				throw new fl(ex.Message, ex);
			}
		}

		/// <summary>
		/// Joins items with separator; with skipNulls, null items are left out.
		/// </summary>
		public static string pn(string separator, string[] items, bool skipNulls) {
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach(string item in items) {
				if(item == null && skipNulls) {
					continue;
				}
				if(!first) {
					sb.Append(separator);
				}
				sb.Append(item);
				first = false;
			}
			return sb.ToString();
		}

		/// <summary>
		/// An iterator over a copy of the map's keys, so the map may change while it runs.
		/// </summary>
		public static JZh gp<TKey, TValue>(Jfg<TKey, TValue> map) {
			return new JZh(new List<TKey>(map.Keys));
		}
			/// <summary>Equal ignoring case; two nulls are equal.</summary>
		public static bool Er(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The same as Er.</summary>
		public static bool Ek(string a, string b) {
			return Er(a, b);
		}

		/// <summary>
		/// Starts with prefix; an empty prefix matches only an empty (or null) text, so callers use it as "is empty".
		/// </summary>
		public static bool m(string text, string prefix, bool ignoreCase) {
			if(FM(prefix)) {
				return FM(text);
			}
			return text != null && text.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>Ends with suffix (null text: false).</summary>
		public static bool o(string text, string suffix, bool ignoreCase) {
			return text != null && suffix != null && text.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>"true"/"1"/"yes" or "false"/"0"/"no" (any case, trimmed); fallback for anything else.</summary>
		public static bool Eb(string value, bool fallback) {
			if(FM(value)) {
				return fallback;
			}
			switch(value.Trim().ToLowerInvariant()) {
				case "true": case "1": case "yes": return true;
				case "false": case "0": case "no": return false;
			}
			return fallback;
		}

		/// <summary>The integer the text holds (invariant), or fallback.</summary>
		public static int EO(string value, int fallback) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		public static int FU(string value) {
			return int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static string Ft(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string Fb(bool value) {
			return value ? "true" : "false";
		}

		/// <summary>Replaces every find by replace; null stays null.</summary>
		public static string pX(string text, string find, string replace) {
			return text == null ? null : text.Replace(find, replace ?? "");
		}

		/// <summary>Splits at separator; null or empty text gives no parts.</summary>
		public static string[] Jb(string text, string separator) {
			return FM(text) ? new string[0] : text.Split(new string[] { separator }, StringSplitOptions.None);
		}

		public static string[] Ja(string text, char separator) {
			return FM(text) ? new string[0] : text.Split(separator);
		}

		/// <summary>Splits at every separator (all) or at the first only; pieces trimmed when trim; null gives no parts.</summary>
		public static string[] V(string text, bool all, string separator, bool trim) {
			if(text == null) {
				return new string[0];
			}
			string[] parts = text.Split(new string[] { separator }, all ? int.MaxValue : 2, StringSplitOptions.None);
			if(trim) {
				for(int i = 0; i < parts.Length; i++) {
					parts[i] = parts[i].Trim();
				}
			}
			return parts;
		}

		/// <summary>
		/// Splits at separator; with quotes, separators inside "..." don't split; with skipEmpty, empty pieces are dropped;
		/// null gives null.
		/// </summary>
		public static string[] W(string text, bool trim, char separator, bool skipEmpty, bool quotes) {
			if(text == null) {
				return null;
			}
			List<string> parts = new List<string>();
			StringBuilder part = new StringBuilder();
			bool quoted = false;
			foreach(char c in text + separator) {
				if(quotes && c == '"') {
					quoted = !quoted;
				}
				if(c != separator || quoted) {
					part.Append(c);
					continue;
				}
				string piece = trim ? part.ToString().Trim() : part.ToString();
				if(!(skipEmpty && piece.Length == 0)) {
					parts.Add(piece);
				}
				part.Length = 0;
			}
			return parts.ToArray();
		}

		/// <summary>Reads "k=v&amp;k2&amp;k3=v3" into keys and values (a key without '=' gets ""; empty pieces are skipped).</summary>
		public static void pW(string query, System.Collections.IList keys, System.Collections.IList values) {
			if(FM(query)) {
				return;
			}
			foreach(string pair in query.Split('&')) {
				if(pair.Length == 0) {
					continue;
				}
				int i = pair.IndexOf('=');
				keys.Add(i < 0 ? pair : pair.Substring(0, i));
				values.Add(i < 0 ? "" : pair.Substring(i + 1));
			}
		}

		public static string GO(string format, params object[] args) {
			return string.Format(format, args);
		}

		public static string GH(string format, params object[] args) {
			return string.Format(format, args);
		}

		/// <summary>An item equals value (ordinal); a null array holds nothing.</summary>
		public static bool EU(string[] items, string value) {
			return items != null && Array.IndexOf(items, value) >= 0;
		}

		public static string Fh(string value) {
			return value == null ? null : Uri.EscapeDataString(value);
		}

		public static string FX(string value) {
			return value == null ? null : Uri.UnescapeDataString(value);
		}

		/// <summary>A simple column name: characters other than letters, digits and '_' become '_'.</summary>
		public static string Fp(string name) {
			StringBuilder sb = new StringBuilder(name);
			for(int i = 0; i < sb.Length; i++) {
				if(!char.IsLetterOrDigit(sb[i]) && sb[i] != '_') {
					sb[i] = '_';
				}
			}
			return sb.ToString();
		}

		public static string Fw(string value) {
			return value == null ? null : value.ToUpperInvariant();
		}

		/// <summary>An ASCII letter.</summary>
		public static bool Jz(char c) {
			return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
		}

		/// <summary>XML-unescapes a text read from an attribute; null stays null.</summary>
		public static string FN(string value) {
			return value == null ? null : System.Net.WebUtility.HtmlDecode(value);
		}

		public static string Lb(string value) {
			return FN(value);
		}

		/// <summary>An iterator over a copy of the map's keys.</summary>
		public static JZh gQ(System.Collections.IDictionary map) {
			return new JZh(new List<object>(System.Linq.Enumerable.Cast<object>(map.Keys)));
		}

		public static bool E(string path) {
			return File.Exists(path);
		}

		public static bool Jt(string path) {
			return Directory.Exists(path);
		}

		/// <summary>The file name of a path.</summary>
		public static string F(string path) {
			return Path.GetFileName(path);
		}

		/// <summary>The temporary folder.</summary>
		public static string F() {
			return Path.GetTempPath();
		}

		/// <summary>A new unique name.</summary>
		public static string t() {
			return Guid.NewGuid().ToString("N");
		}

		public static string b(string folder, string name) {
			return Path.Combine(folder, name);
		}

		/// <summary>The extension of a path, with its dot.</summary>
		public static string X(string path) {
			return Path.GetExtension(path);
		}

		/// <summary>The sub-folders of folder that match pattern.</summary>
		public static string[] k(string folder, string pattern) {
			return Directory.GetDirectories(folder, pattern);
		}

		/// <summary>Deletes the file when it is there.</summary>
		public static void JV(string path) {
			if(File.Exists(path)) {
				File.Delete(path);
			}
		}

		/// <summary>A local path made full; a "scheme://" address stays as it is.</summary>
		public static string a(string uri) {
			return uri != null && uri.Contains("://") ? uri : Path.GetFullPath(uri);
		}

		/// <summary>The path with a trailing separator.</summary>
		public static string JE(string path) {
			return path.EndsWith("/") || path.EndsWith("\\") ? path : path + Path.DirectorySeparatorChar;
		}

		/// <summary>The text without the given character at its start.</summary>
		public static string Gy(string text, char c) {
			return text.TrimStart(c);
		}

		/// <summary>The text without the given string at its start.</summary>
		public static string GE(string text, string prefix) {
			while(prefix.Length > 0 && text.StartsWith(prefix, StringComparison.Ordinal)) {
				text = text.Substring(prefix.Length);
			}
			return text;
		}

		/// <summary>True when value is one of items.</summary>
		public static bool pp(string[] items, string value, bool ignoreCase) {
			foreach(string item in items) {
				if(string.Equals(item, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>The bytes of a Base-64 text; a text that is not Base-64 throws.</summary>
		public static byte[] Lo(string value) {
			return Convert.FromBase64String(value);
		}

		/// <summary>A certificate's text as it goes to a TLS component: the text, with "\n" escapes made line breaks unless raw.</summary>
		public static string Ey(string value, bool raw) {
			return raw || value == null ? value : value.Replace("\\n", "\n");
		}

		/// <summary>Waits on the lock's monitor for up to the given milliseconds.</summary>
		public static void Gb(object waitLock, int milliseconds) {
			System.Threading.Monitor.Wait(waitLock, milliseconds);
		}

		/// <summary>The text with each match of the pattern replaced.</summary>
		public static string pe(string text, string pattern, string replacement) {
			return System.Text.RegularExpressions.Regex.Replace(text, pattern, replacement);
		}

		/// <summary>True when text contains find.</summary>
		public static bool pd(string text, string find, bool ignoreCase) {
			return text != null && text.IndexOf(find, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>The pieces between separators; empty pieces left out when skipEmpty.</summary>
		public static string[] pc(string text, bool skipEmpty, string separator) {
			return text.Split(new string[] { separator }, skipEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		}

		/// <summary>Puts the paths where a JSON service reports its error message and code into the settings, when they are a map.</summary>
		public static void pr(object settings, string[] messagePaths, string[] codePaths) {
			System.Collections.IDictionary map = settings as System.Collections.IDictionary;
			if(map != null) {
				map["ErrorMessagePaths"] = messagePaths;
				map["ErrorCodePaths"] = codePaths;
			}
		}

		/// <summary>Reads from the stream until the buffer is full or the stream ends; the count read.</summary>
		public static int F(Stream stream, byte[] buffer) {
			int total = 0;
			int read;
			while(total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0) {
				total += read;
			}
			return total;
		}
	}
}
