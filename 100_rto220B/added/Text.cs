using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace rto220B {
	/// <summary>Text, number and item helpers of the provider's operations.</summary>
	internal static class TextHelpers {
		/// <summary>Whether a text is null or empty.</summary>
		public static bool lk(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The text, or the default when it is null or empty.</summary>
		public static string vD(string value, string defaultValue) {
			return lk(value) ? defaultValue : value;
		}

		/// <summary>A boolean ("true"/"false" in any case, or a number: not 0 is true); the default for anything else.</summary>
		public static bool vx(string value, bool defaultValue) {
			bool result;
			if(bool.TryParse((value ?? "").Trim(), out result)) {
				return result;
			}
			long number;
			if(long.TryParse((value ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
				return number != 0;
			}
			return defaultValue;
		}

		/// <summary>An integer; the default when the text is none.</summary>
		public static int vY(string value, int defaultValue) {
			int result;
			return int.TryParse((value ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>A long integer; the default when the text is none.</summary>
		public static long vv(string value, long defaultValue) {
			long result;
			return long.TryParse((value ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>An integer, 0 when the text is none.</summary>
		public static int lv(string value) {
			return vY(value, 0);
		}

		/// <summary>Whether two texts are equal, ignoring case.</summary>
		public static bool vs(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether a text holds another (ignoring case when asked); false for a null text.</summary>
		public static bool Z(string value, string part, bool ignoreCase) {
			return value != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>A text split at a separator (none for a null text).</summary>
		public static string[] TY(string value, string separator) {
			return value == null ? new string[0] : value.Split(new string[] { separator }, StringSplitOptions.None);
		}

		/// <summary>A format with its arguments put in.</summary>
		public static string TR(string format, params object[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>The text of an error.</summary>
		public static string JA(Exception error) {
			return error == null ? "" : error.Message;
		}

		/// <summary>A boolean as text ("True", "False").</summary>
		public static string lQ(bool value) {
			return value.ToString();
		}

		/// <summary>A value as a JSON string (quoted, with its quotes and backslashes escaped).</summary>
		public static string xh(string value) {
			return Newtonsoft.Json.JsonConvert.ToString(value ?? "");
		}

		/// <summary>A text without the white space around it.</summary>
		public static string xx(string value) {
			return (value ?? "").Trim();
		}

		/// <summary>A text taken out of URL encoding.</summary>
		public static string lS(string value) {
			return Uri.UnescapeDataString(value ?? "");
		}

		/// <summary>A text URL-encoded (RFC 3986: every character but letters, digits and -._~ as %XX).</summary>
		public static string vb(string value, bool strict) {
			return Uri.EscapeDataString(value ?? "");
		}

		/// <summary>A text, empty for null.</summary>
		public static string Jh(string value) {
			return value ?? "";
		}

		/// <summary>A text, empty for null.</summary>
		public static string lD(string value) {
			return value ?? "";
		}

		/// <summary>A new unique token.</summary>
		public static string S() {
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>Copies the values of one item into another: all of them, or (not overwriting) only the names it lacks.</summary>
		public static void Cx(NamedValueItem from, NamedValueItem to, bool overwrite) {
			if(from == null || to == null) {
				return;
			}
			foreach(KeyValuePair<string, List<string>> entry in from.Entries()) {
				if(!overwrite && to.Wc(entry.Key) > 0) {
					continue;
				}
				to.WM(entry.Key);
				foreach(string value in entry.Value) {
					to.Jo(entry.Key + "#", value);
				}
			}
		}

		/// <summary>
		/// Sets how errors are read from a response into the settings: the paths of the message (errormessagepath#),
		/// of the code (errorcodepath#), and the checks (errorcheckpath#, errorcheckvalue#) with how they compare.
		/// </summary>
		public static void O(NamedValueItem settings, string[] messagePaths, string[] codePaths, string[] checkPaths, string[] checkValues, string comparison) {
			foreach(string path in messagePaths) {
				settings.Jo("errormessagepath#", path);
			}
			foreach(string path in codePaths) {
				settings.Jo("errorcodepath#", path);
			}
			foreach(string path in checkPaths) {
				settings.Jo("errorcheckpath#", path);
			}
			foreach(string value in checkValues) {
				settings.Jo("errorcheckvalue#", value);
			}
			settings.Jo("errorcheckcomparison", comparison);
		}
	}

	/// <summary>Text helpers: y cuts from a start to an end, V from a start to the end, Q a builder's text.</summary>
	internal static class dqa {
		public static string y(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string V(string value, int start) {
			return value.Substring(start);
		}

		public static string Q(TextBuilder builder, int start, int end) {
			return y(builder.ToString(), start, end);
		}
	}

	/// <summary>A text builder: Il adds, V is the length, a sets it.</summary>
	internal sealed class TextBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public TextBuilder Il(string value) {
			text.Append(value);
			return this;
		}

		public int V() {
			return text.Length;
		}

		public void a(int length) {
			text.Length = length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>A byte builder: u adds, C gives the bytes.</summary>
	internal sealed class ByteBuilder {
		private readonly MemoryStream bytes = new MemoryStream();

		public void u(byte[] data, int offset, int length) {
			bytes.Write(data, offset, length);
		}

		public byte[] C() {
			return bytes.ToArray();
		}
	}

	/// <summary>A local file: V is its name, e its length.</summary>
	internal sealed class dcO {
		private readonly FileInfo file;

		public dcO(string path) {
			file = new FileInfo(path);
		}

		internal string Path() {
			return file.FullName;
		}

		public string V() {
			return file.Name;
		}

		public long e() {
			return file.Exists ? file.Length : 0;
		}
	}

	/// <summary>Reads a local file: d fills a buffer and gives how many bytes it read (0 at the end).</summary>
	internal sealed class dqB {
		private readonly Stream stream;

		public dqB(dcO file) {
			stream = File.OpenRead(file.Path());
		}

		public int d(byte[] buffer) {
			int read = 0;
			while(read < buffer.Length) {
				int count = stream.Read(buffer, read, buffer.Length - read);
				if(count == 0) {
					break;
				}
				read += count;
			}
			if(read == 0) {
				stream.Dispose();
			}
			return read;
		}
	}

	/// <summary>The clock in milliseconds (d).</summary>
	internal static class dcq {
		public static long d() {
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
	}

	/// <summary>Unix time: E().DU() is now in seconds, DF a time from seconds (local when asked).</summary>
	internal sealed class Tm {
		public static Tm E() {
			return new Tm();
		}

		public long DU() {
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public static DateTime DF(long seconds, bool local) {
			DateTime time = DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
			return local ? time.ToLocalTime() : time;
		}
	}

	/// <summary>The provider's log file: O gives the log of a file, P writes a line at a verbosity.</summary>
	internal sealed class TF {
		private readonly string file;

		private TF(string file) {
			this.file = file;
		}

		public static TF O(string file) {
			return new TF(file);
		}

		public void P(int verbosity, string message) {
			if(!TextHelpers.lk(file)) {
				File.AppendAllText(file, DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + " [" + verbosity + "] " + message + Environment.NewLine);
			}
		}
	}

	/// <summary>Turns UTF-8 bytes into text as they come (O takes bytes, a gives the text decoded so far).</summary>
	internal sealed class Hw {
		private readonly Decoder decoder = Encoding.UTF8.GetDecoder();
		private readonly StringBuilder text = new StringBuilder();

		public void O(byte[] data) {
			char[] chars = new char[Encoding.UTF8.GetMaxCharCount(data.Length)];
			int count = decoder.GetChars(data, 0, data.Length, chars, 0);
			text.Append(chars, 0, count);
		}

		public string a() {
			string value = text.ToString();
			text.Length = 0;
			return value;
		}
	}
}
