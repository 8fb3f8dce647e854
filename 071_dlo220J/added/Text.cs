using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace dlo220J {
	/// <summary>A string builder: hy appends, Y is the length, T reads a character.</summary>
	internal sealed class TextBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public TextBuilder hy(string value) {
			text.Append(value);
			return this;
		}

		public int Y() {
			return text.Length;
		}

		public char T(int index) {
			return text[index];
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>A string builder as the formatters name it.</summary>
	internal sealed class StringBuffer {
		private readonly StringBuilder text = new StringBuilder();

		public StringBuffer Append(string value) {
			text.Append(value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>
	/// The part's string, file and encoding helpers. Names compare ignoring case (Lr); jB tells an empty value; the
	/// base-64 forms are the URL-safe one of the Gmail API (jc, jz) and the plain one (jI).
	/// </summary>
	internal static class TextHelpers {
		public static bool jB(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The first value unless it is empty, else the second.</summary>
		public static string Lc(string value, string fallback) {
			return jB(value) ? fallback : value;
		}

		public static bool Lr(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A boolean's text ("true"/"false", any case; "1"/"0"), else the default.</summary>
		public static bool Lg(string value, bool fallback) {
			if(jB(value)) {
				return fallback;
			}
			string text = value.Trim();
			if(Lr(text, "true") || text == "1") {
				return true;
			}
			if(Lr(text, "false") || text == "0") {
				return false;
			}
			return fallback;
		}

		public static int LA(string value, int fallback) {
			int number;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : fallback;
		}

		public static string BX(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string Ju(string value, string oldText, string newText) {
			return value == null ? null : value.Replace(oldText, newText);
		}

		public static bool Jv(string value, string part, bool ignoreCase) {
			return value != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		public static bool JK(string value, string prefix, bool ignoreCase) {
			return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		public static bool JG(string[] values, string value, bool ignoreCase) {
			foreach(string item in values) {
				if(string.Equals(item, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
					return true;
				}
			}
			return false;
		}

		public static bool LE(string[] values, string value) {
			return JG(values, value, false);
		}

		/// <summary>The parts of a value between the separators (none for an empty value).</summary>
		public static string[] oA(string value, string separator) {
			return jB(value) ? new string[0] : value.Split(new[] { separator }, StringSplitOptions.None);
		}

		public static string[] Bt(NameValueMap map) {
			return map.Names();
		}

		public static PfN VB(NameValueMap map) {
			return new PfN(map.Names());
		}

		/// <summary>Copies the attributes of one item to another; with append, the values are added to its own.</summary>
		public static void Ky(NamedValueItem from, NamedValueItem to, bool append) {
			foreach(string name in from.Names()) {
				if(!append) {
					to.Remove(name);
				}
				for(int index = 0; index < from.hj(name); index++) {
					to.Add(name, from.UR(name, index));
				}
			}
		}

		public static string gM(Exception error) {
			return error.Message;
		}

		/// <summary>An IMAP quoted string.</summary>
		public static string jD(string value) {
			return "\"" + (value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		public static string jI(byte[] data) {
			return Convert.ToBase64String(data);
		}

		/// <summary>The URL-safe base-64 form of a text's UTF-8 bytes.</summary>
		public static string jc(string value) {
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? "")).Replace('+', '-').Replace('/', '_');
		}

		/// <summary>The text of URL-safe (or plain) base-64 UTF-8 data; an empty value stays empty.</summary>
		public static string jz(string value) {
			if(jB(value)) {
				return value;
			}
			string data = value.Replace('-', '+').Replace('_', '/');
			data = data.PadRight(data.Length + (4 - data.Length % 4) % 4, '=');
			return Encoding.UTF8.GetString(Convert.FromBase64String(data));
		}

		public static bool Bl(string path) {
			return Directory.Exists(path);
		}

		/// <summary>The files and folders directly in a folder.</summary>
		public static string[] w(string folder, string pattern) {
			return Directory.GetFileSystemEntries(folder, pattern);
		}
	}

	/// <summary>Substrings (b from start to end, J from start) and names that compare ignoring case (m).</summary>
	internal static class PfL {
		public static string b(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string J(string value, int start) {
			return value.Substring(start);
		}

		public static bool m(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>String helpers of the TLS code: ju tells an empty value, Xf compares ignoring case, b splits, xP writes hex.</summary>
	internal static class TlsTextHelpers {
		public static bool ju(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool Xf(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The parts between the separators, trimmed when asked.</summary>
		public static string[] b(string value, string separator, bool trim) {
			string[] parts = value.Split(new[] { separator }, StringSplitOptions.None);
			if(trim) {
				for(int index = 0; index < parts.Length; index++) {
					parts[index] = parts[index].Trim();
				}
			}
			return parts;
		}

		/// <summary>A number as hex digits, two per byte of the width given.</summary>
		public static string xP(int value, int bytes, bool upperCase) {
			return value.ToString((upperCase ? "X" : "x") + (bytes * 2), CultureInfo.InvariantCulture);
		}
	}

	/// <summary>Reads a flag's text (true when it says so).</summary>
	internal static class FlagReader {
		public static bool D(string value) {
			return TextHelpers.Lg(value, false);
		}
	}

	/// <summary>String comparisons of the SQL evaluator: C tells equal ignoring case, N and m order (m ignoring case).</summary>
	internal static class EvaluatorStringComparer {
		public static bool C(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		public static int N(string left, string right) {
			return string.CompareOrdinal(left, right);
		}

		public static int m(string left, string right) {
			return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>The name of an attached file, from its path.</summary>
	internal static class AttachmentFileName {
		public static string x(string path) {
			return Path.GetFileName(path);
		}
	}

	/// <summary>The message of an error.</summary>
	internal static class ErrorMessageText {
		public static string J(Exception error) {
			return error.Message;
		}
	}

	/// <summary>A file: H is its length.</summary>
	internal sealed class PfS {
		public readonly string Path;

		public PfS(string path) {
			Path = path;
		}

		public long H() {
			return new FileInfo(Path).Length;
		}
	}

	/// <summary>Reads a file: m fills a buffer from its start.</summary>
	internal sealed class PvG {
		private readonly PfS file;

		public PvG(PfS file) {
			this.file = file;
		}

		public int m(byte[] buffer) {
			using(FileStream stream = File.OpenRead(file.Path)) {
				int read = 0;
				int count;
				while(read < buffer.Length && (count = stream.Read(buffer, read, buffer.Length - read)) > 0) {
					read += count;
				}
				return read;
			}
		}
	}

	/// <summary>Collects bytes: A writes, H gives them.</summary>
	internal sealed class ByteCollector {
		private readonly MemoryStream data = new MemoryStream();

		public void A(byte[] buffer, int offset, int count) {
			data.Write(buffer, offset, count);
		}

		public byte[] H() {
			return data.ToArray();
		}
	}

	/// <summary>
	/// A growing byte buffer of the TLS code: T and I append, G is the length, x gives the bytes, Li a range of them.
	/// </summary>
	internal sealed class TlsByteBuffer {
		private readonly MemoryStream data = new MemoryStream();

		public TlsByteBuffer() {
		}

		public TlsByteBuffer(byte[] initial) {
			T(initial);
		}

		public void T(byte[] bytes) {
			data.Write(bytes, 0, bytes.Length);
		}

		public void I(byte value) {
			data.WriteByte(value);
		}

		public int G() {
			return (int)data.Length;
		}

		public byte[] x() {
			return data.ToArray();
		}

		public byte[] Li(int offset, int count) {
			byte[] range = new byte[count];
			Array.Copy(data.ToArray(), offset, range, 0, count);
			return range;
		}
	}

	/// <summary>
	/// Writes a TLS structure: r a two-byte number, D a one-byte length, C bytes; N gives them.
	/// </summary>
	internal sealed class TlsStructureWriter {
		private readonly MemoryStream data = new MemoryStream();

		public void r(int value) {
			data.WriteByte((byte)(value >> 8));
			data.WriteByte((byte)value);
		}

		public void D(int value) {
			data.WriteByte((byte)value);
		}

		public void C(byte[] bytes) {
			data.Write(bytes, 0, bytes.Length);
		}

		public byte[] N() {
			return data.ToArray();
		}
	}

	/// <summary>Joins byte arrays.</summary>
	internal static class ByteArrayJoiner {
		public static byte[] o(byte[] first, byte[] second) {
			byte[] joined = new byte[first.Length + second.Length];
			Array.Copy(first, joined, first.Length);
			Array.Copy(second, 0, joined, first.Length, second.Length);
			return joined;
		}
	}
}
