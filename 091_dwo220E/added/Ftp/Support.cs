using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using EvdeFen.Sql;

namespace dwo220E {
	/// <summary>Text helpers of the TCP/SSL layer.</summary>
	internal static class Pdx {
		public static bool gE(string value) { return string.IsNullOrEmpty(value); }
		public static string nb(string value, int start) { return value.Substring(start); }
		public static string i(string value, int start, int end) { return value.Substring(start, end - start); }
		public static string[] nv(string value, string separator) { return value.Split(new string[] { separator }, StringSplitOptions.None); }
		public static string[] T(string value, string separator, bool trim) { return a(value, separator, trim, true); }

		public static string[] a(string value, string separator, bool trim, bool keepEmpty) {
			List<string> parts = new List<string>();
			foreach(string part in value.Split(new string[] { separator }, StringSplitOptions.None)) {
				string item = trim ? part.Trim() : part;
				if(keepEmpty || item.Length > 0) parts.Add(item);
			}
			return parts.ToArray();
		}

		public static string nl(string[] values, string separator) { return string.Join(separator, values); }
		public static string nw(string separator, string[] values) { return string.Join(separator, values); }
		public static string m(string separator, string[] values, int start, int count) { return string.Join(separator, values, start, count); }
		public static bool np(string[] values, string value) { return Array.IndexOf(values, value) >= 0; }
		public static bool nF(string value, string other) { return string.Equals(value, other, StringComparison.OrdinalIgnoreCase); }
		public static int ag(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
		public static string aY(byte[] data) { return Encoding.UTF8.GetString(data); }

		// Numbers in buffers: W/yq in network (big-endian) order, Q/yF in little-endian order.
		public static void W(long value, byte[] buffer, int offset, int count) {
			for(int n = count - 1; n >= 0; n--, value >>= 8) buffer[offset + n] = (byte)value;
		}

		public static long yq(byte[] buffer, int offset, int count) {
			long value = 0L;
			for(int n = 0; n < count; n++) value = (value << 8) | buffer[offset + n];
			return value;
		}

		public static void Q(long value, byte[] buffer, int offset, int count) {
			for(int n = 0; n < count; n++, value >>= 8) buffer[offset + n] = (byte)value;
		}

		public static long yF(byte[] buffer, int offset, int count) {
			long value = 0L;
			for(int n = count - 1; n >= 0; n--) value = (value << 8) | buffer[offset + n];
			return value;
		}
	}

	/// <summary>Decodes a URL-encoded text: R takes it, L decodes, U gives the result.</summary>
	internal sealed class PIK {
		private string text = "";

		public void R(string value) { text = value ?? ""; }
		public void L() { text = Uri.UnescapeDataString(text); }
		public string U() { return text; }
	}

	/// <summary>A regular expression (option 1: ignore case): F matches a line, k replaces a text.</summary>
	internal sealed class Pdm {
		private readonly Regex regex;

		public Pdm(string pattern, int options) {
			regex = new Regex(pattern, (options & 1) != 0 ? RegexOptions.IgnoreCase : RegexOptions.None);
		}

		public Pdh F(string line) { return new Pdh(regex.Match(line)); }
		public static string k(string text, string find, string replacement) { return text.Replace(find, replacement); }
	}

	/// <summary>A match: m tells whether it matched, U gives a group.</summary>
	internal sealed class Pdh {
		private readonly Match match;

		public Pdh(Match match) { this.match = match; }

		public bool m() { return match.Success; }
		public string U(int group) { return match.Groups[group].Value; }
	}

	/// <summary>Whether a file name fits a mask with * and ?.</summary>
	internal static class PmE {
		public static bool E(string name, string mask, bool ignoreCase) {
			if(string.IsNullOrEmpty(mask)) return true;
			string pattern = "^" + Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".") + "$";
			return Regex.IsMatch(name, pattern, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}
	}

	/// <summary>The time stamp put in the names of data log files.</summary>
	internal static class PmS {
		public static string U() { return DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture); }
	}

	/// <summary>Threads: b is the current one, h wakes the waiters of a lock, k waits on it.</summary>
	internal static class Pdd {
		public static Thread b() { return Thread.CurrentThread; }
		public static void h(object lockObject) { Monitor.PulseAll(lockObject); }
		public static void k(object lockObject, int milliseconds) { Monitor.Wait(lockObject, milliseconds); }
	}

	/// <summary>A point in time in milliseconds since 1970 (UTC): T is now, du adds, dz compares, dr formats.</summary>
	internal sealed class PPL {
		private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private readonly long millis;

		public PPL() : this((long)(DateTime.UtcNow - epoch).TotalMilliseconds) { }
		public PPL(long millis) { this.millis = millis; }

		public static PPL T() { return new PPL(); }
		public PPL du(long milliseconds) { return new PPL(millis + milliseconds); }
		public long dz(PPL other) { return millis - other.millis; }

		/// <summary>The time as text in the given format (empty: yyyyMMddHHmmss).</summary>
		public string dr(string format) {
			return epoch.AddMilliseconds(millis).ToString(format.Length == 0 ? "yyyyMMddHHmmss" : format, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A local file: k exists, Q its length, L/o its modified time (ms since 1970), y deletes it.</summary>
	internal sealed class Pmg {
		private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0);
		private readonly string path;

		public Pmg(string path) { this.path = path; }

		public string Path() { return path; }
		public bool k() { return File.Exists(path); }
		public long Q() { return File.Exists(path) ? new FileInfo(path).Length : 0L; }
		public long L() { return (long)(File.GetLastWriteTime(path) - epoch).TotalMilliseconds; }
		public void o(long millis) { File.SetLastWriteTime(path, epoch.AddMilliseconds(millis)); }
		public void y() { File.Delete(path); }
	}

	/// <summary>A stream of a transfer: dp closes it, de gives the bytes left, dH skips bytes.</summary>
	internal class PPT {
		protected readonly Stream stream;

		public PPT(Stream stream) { this.stream = stream; }

		public void dp() { stream.Close(); }
		public long de() { return stream.Length - stream.Position; }
		public void dH(long count) { stream.Seek(count, SeekOrigin.Current); }
	}

	/// <summary>Writes a local file (appending or anew).</summary>
	internal sealed class Pmh : FileStream {
		public Pmh(Pmg file, bool append) : base(file.Path(), append ? FileMode.Append : FileMode.Create, FileAccess.Write) { }
	}

	/// <summary>Reads a local file.</summary>
	internal sealed class Pmm : FileStream {
		public Pmm(Pmg file) : base(file.Path(), FileMode.Open, FileAccess.Read) { }
	}

	/// <summary>The stream a download writes.</summary>
	internal sealed class Pma : PPT {
		public Pma(Stream output) : base(output) { }
	}

	/// <summary>The stream an upload reads.</summary>
	internal sealed class Pmr : PPT {
		public Pmr(Stream input) : base(input) { }
	}

	/// <summary>A copyable record.</summary>
	internal abstract class PPc : ICloneable {
		public abstract object Clone();
	}

	/// <summary>A list of records: k counts, G adds.</summary>
	internal sealed class PPa : ItemList<PPc> {
		public int k() { return Size(); }
		public void G(PPc item) { Add(item); }
	}

	/// <summary>A byte range of a buffer (a) whose numbers the codec dt reads and writes.</summary>
	internal abstract class PSQ {
		protected byte[] buffer;
		protected int offset;
		protected int count;

		protected internal abstract PSx dt();

		protected void a(byte[] buffer, int offset, int count) {
			this.buffer = buffer;
			this.offset = offset;
			this.count = count;
		}
	}
}
