using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
	/// <summary>Substrings: F from start to end (end excluded), U from start on; E compares ignoring case.</summary>
	internal static class Enw {
		public static string F(string value, int start, int end) { return value.Substring(start, end - start); }
		public static string U(string value, int start) { return value.Substring(start); }
		public static bool E(string a, string b) { return Vn.OQ(a, b); }
	}

	/// <summary>Errors of the provider's operations.</summary>
	internal static class OperationErrors {
		public static MIRORELException E(string code, string format, params object[] args) {
			return new MIRORELException(code, args == null || args.Length == 0 ? format : string.Format(format, args));
		}
	}

	internal static class xT {
		public static MIRORELException E(string source, string format, object[] args) {
			return new MIRORELException(source, string.Format(format, args));
		}
	}

	/// <summary>A new, empty input item.</summary>
	internal static class OgK {
		public static MIRORELItem a() { return new MIRORELItem(); }
	}

	/// <summary>Per-run values kept in a context's state store: h gives the store, T reads, L writes.</summary>
	internal static class FKy {
		public static OgQ h(MIRORELContext context) {
			OgQ store = context.GetObject("StateStore") as OgQ;
			if(store == null) {
				store = new ConnectionStateStore();
				context.SetObject("StateStore", store);
			}
			return store;
		}

		public static object T(OgQ store, string key) { return store.Yd(key); }
		public static void L(OgQ store, string key, object value) { store.MV(key, value); }
	}

	/// <summary>A store of named state: Yd reads (null when absent), MV writes, YH removes.</summary>
	internal class OgQ {
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object Yd(string key) { object value; return values.TryGetValue(key, out value) ? value : null; }
		public void MV(string key, object value) { values[key] = value; }
		public void YH(string key) { values.Remove(key); }
	}

	/// <summary>The state store of a connection (schema lookups, iterators of its operations).</summary>
	internal class ConnectionStateStore : OgQ {
	}

	/// <summary>The cell and row-end callbacks of a text parser.</summary>
	internal interface IParserCallbacks {
		void AA(string value);
		void IY();
	}

	/// <summary>A taker of decoded characters.</summary>
	internal interface SP {
		void u(char[] buffer, int offset, int count);
	}

	/// <summary>A taker of a file's bytes (name is the archive entry's, isNewFile at each new entry).</summary>
	internal interface FTg {
		void MO(byte[] data, string name, bool isNewFile);
	}

	/// <summary>An operation that reads its source: Yn reads it, Yr gives rows it keeps, F ends it.</summary>
	internal interface yE {
		void Yn();
		Ogr<MIRORELItem> Yr();
		void F();
	}

	/// <summary>A text parser: t takes characters, g ends the text (the last row); Owner is the taker of its cells.</summary>
	internal interface ITextParser {
		void t(char[] buffer, int offset, int count);
		void g();
		IParserCallbacks Owner();
	}

	/// <summary>
	/// A delimited-text parser: cells split by the delimiter, rows by the row delimiter (CR LF, LF or CR when
	/// none is given); the quote character (k) quotes cells, the escape character (Q) escapes a quote inside
	/// them (a doubled quote when none); D skips lines starting with '#'; b cuts cells to a length; cells are
	/// trimmed when asked.
	/// </summary>
	internal sealed class DelimitedTextParser : ITextParser {
		private readonly IParserCallbacks owner;
		private readonly string delimiter;
		private readonly bool trim;
		private readonly string rowDelimiter;
		private char quote = '"';
		private char escape = '\0';
		private bool skipComments;
		private int maxCellLength = -1;
		private readonly StringBuilder cell = new StringBuilder();
		private bool inQuotes;
		private bool wasQuoted;
		private bool pendingQuote;
		private bool pendingEscape;
		private bool lastWasCR;
		private bool atRowStart = true;
		private bool inComment;
		private bool rowHasCells;

		public DelimitedTextParser(IParserCallbacks owner, string delimiter, bool trim, string rowDelimiter) {
			this.owner = owner;
			this.delimiter = Vn.cm(delimiter) ? "," : delimiter;
			this.trim = trim;
			this.rowDelimiter = Vn.cm(rowDelimiter) ? null : rowDelimiter.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
		}

		public IParserCallbacks Owner() { return owner; }

		public void k(char value) { quote = value; }
		public void Q(char value) { escape = value; }
		public void D(bool value) { skipComments = value; }
		public void b(int value) { maxCellLength = value; }

		public void t(char[] buffer, int offset, int count) {
			for(int i = offset; i < offset + count; i++) {
				Take(buffer[i]);
			}
		}

		public void g() {
			if(inQuotes && !pendingQuote) {
				inQuotes = false;
			}
			if(rowHasCells || cell.Length > 0 || wasQuoted || pendingQuote) {
				EndCell();
				EndRow();
			}
		}

		private void Take(char c) {
			if(inComment) {
				if(c == '\n' || c == '\r') {
					inComment = false;
					lastWasCR = c == '\r';
					atRowStart = true;
				}
				return;
			}
			if(pendingEscape) {
				pendingEscape = false;
				cell.Append(c);
				return;
			}
			if(inQuotes) {
				if(pendingQuote) {
					pendingQuote = false;
					if(c == quote) {
						cell.Append(c);
						return;
					}
					inQuotes = false;
				} else if(escape != '\0' && c == escape && escape != quote) {
					pendingEscape = true;
					return;
				} else if(c == quote) {
					pendingQuote = true;
					return;
				} else {
					cell.Append(c);
					return;
				}
			}
			if(lastWasCR && c == '\n' && rowDelimiter == null) {
				lastWasCR = false;
				return;
			}
			lastWasCR = false;
			if(atRowStart && skipComments && c == '#') {
				inComment = true;
				return;
			}
			atRowStart = false;
			if(quote != '\0' && c == quote && cell.Length == 0 && !wasQuoted) {
				inQuotes = true;
				wasQuoted = true;
				return;
			}
			cell.Append(c);
			if(rowDelimiter == null) {
				if(c == '\r' || c == '\n') {
					cell.Length--;
					lastWasCR = c == '\r';
					EndCell();
					EndRow();
					return;
				}
			} else if(EndsWith(rowDelimiter)) {
				cell.Length -= rowDelimiter.Length;
				EndCell();
				EndRow();
				return;
			}
			if(EndsWith(delimiter)) {
				cell.Length -= delimiter.Length;
				EndCell();
			}
		}

		private bool EndsWith(string text) {
			if(cell.Length < text.Length) return false;
			for(int i = 0; i < text.Length; i++) {
				if(cell[cell.Length - text.Length + i] != text[i]) return false;
			}
			return true;
		}

		private void EndCell() {
			string value = cell.ToString();
			if(trim && !wasQuoted) value = value.Trim();
			if(maxCellLength > 0 && value.Length > maxCellLength) value = value.Substring(0, maxCellLength);
			cell.Length = 0;
			wasQuoted = false;
			pendingQuote = false;
			inQuotes = false;
			rowHasCells = true;
			owner.AA(value);
		}

		private void EndRow() {
			rowHasCells = false;
			atRowStart = true;
			owner.IY();
		}
	}

	/// <summary>A fixed-width parser: each line is cut into cells of the given widths (trimmed when asked).</summary>
	internal sealed class FixedWidthParser : ITextParser {
		private readonly IParserCallbacks owner;
		private readonly int[] sizes;
		private readonly bool trim;
		private readonly StringBuilder line = new StringBuilder();
		private bool lastWasCR;

		public FixedWidthParser(IParserCallbacks owner, int[] sizes, bool trim) {
			this.owner = owner;
			this.sizes = sizes;
			this.trim = trim;
		}

		public IParserCallbacks Owner() { return owner; }

		public void t(char[] buffer, int offset, int count) {
			for(int i = offset; i < offset + count; i++) {
				char c = buffer[i];
				if(c == '\n' && lastWasCR) { lastWasCR = false; continue; }
				lastWasCR = c == '\r';
				if(c == '\r' || c == '\n') EndLine(); else line.Append(c);
			}
		}

		public void g() {
			if(line.Length > 0) EndLine();
		}

		private void EndLine() {
			string text = line.ToString();
			line.Length = 0;
			int position = 0;
			foreach(int size in sizes) {
				string value = position >= text.Length ? "" : text.Substring(position, Math.Min(size, text.Length - position));
				position += size;
				owner.AA(trim ? value.Trim() : value);
			}
			owner.IY();
		}
	}

	/// <summary>A decoder of bytes in a charset to characters for a taker: J decodes, W flushes what is left.</summary>
	internal sealed class CharsetDecoder {
		private readonly Decoder decoder;
		private readonly SP target;

		public CharsetDecoder(string charset, SP target) {
			decoder = new Px(charset).GetEncoding().GetDecoder();
			this.target = target;
		}

		public void J(byte[] data, int offset, int count) {
			char[] chars = new char[decoder.GetCharCount(data, offset, count)];
			int n = decoder.GetChars(data, offset, count, chars, 0);
			if(n > 0) target.u(chars, 0, n);
		}

		public void W() {
			char[] chars = new char[16];
			int n = decoder.GetChars(new byte[0], 0, 0, chars, 0, true);
			if(n > 0) target.u(chars, 0, n);
		}
	}

	/// <summary>A charset: S encodes text.</summary>
	internal sealed class Px {
		private readonly Encoding encoding;

		public Px(string charset) {
			string name = Vn.Or(charset, "utf-8");
			if(Vn.OQ(name, "UTF-16LE")) name = "utf-16";
			else if(Vn.OQ(name, "UTF-16BE")) name = "unicodeFFFE";
			encoding = Vn.OQ(name, "utf-8") || Vn.OQ(name, "utf8") ? new UTF8Encoding(false) : Encoding.GetEncoding(name);
		}

		public Encoding GetEncoding() { return encoding; }
		public byte[] S(string value) { return encoding.GetBytes(value ?? ""); }
	}

	/// <summary>A stream written to: qj writes bytes, eg flushes, cx closes.</summary>
	internal class ByteWriter {
		private readonly Stream stream;

		public ByteWriter(Stream stream) { this.stream = stream; }

		public Stream GetStream() { return stream; }
		public void qj(byte[] data) { stream.Write(data, 0, data.Length); }
		public void qj(byte[] data, int offset, int count) { stream.Write(data, offset, count); }
		public void eg() { stream.Flush(); }
		public void cx() { stream.Dispose(); }
	}

	/// <summary>A local file written to (appended to when asked).</summary>
	internal sealed class LocalFileWriter : ByteWriter {
		public LocalFileWriter(string path, bool append) : base(new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write)) {
		}
	}

	internal static class FPh {
		/// <summary>Creates (or truncates) a local file to write.</summary>
		public static ByteWriter T(string path, bool create) { return new LocalFileWriter(path, !create); }
	}

	/// <summary>A local file read.</summary>
	internal sealed class EnT : Egr {
		public EnT(string path) : base(File.OpenRead(path)) {
		}

		/// <summary>Closes the file.</summary>
		public void Vg() { Dispose(); }
	}

	/// <summary>Archive kinds by name: 0 none, 1 zip, 2 gzip.</summary>
	internal static class ArchiveKinds {
		public static int b(string name) {
			if(name == null) return 0;
			string lower = name.Split('?')[0].ToLowerInvariant();
			if(lower.EndsWith(".zip")) return 1;
			if(lower.EndsWith(".gz") || lower.EndsWith(".gzip")) return 2;
			return 0;
		}
	}

	/// <summary>Extracts an archive, handing each entry whose extension is included to the taker.</summary>
	internal sealed class ArchiveExtractor {
		private readonly Egr source;
		private readonly FTg target;
		private readonly int kind;
		private readonly string[] includes;

		public ArchiveExtractor(Egr source, FTg target, int kind, string[] includes) {
			this.source = source;
			this.target = target;
			this.kind = kind;
			this.includes = includes;
		}

		public void P() {
			try {
				if(kind == 1) {
					using(ZipArchive zip = new ZipArchive(source, ZipArchiveMode.Read)) {
						foreach(ZipArchiveEntry entry in zip.Entries) {
							if(entry.Length == 0 && entry.FullName.EndsWith("/")) continue;
							if(!Included(entry.FullName)) continue;
							using(Stream input = entry.Open()) Feed(input, entry.FullName);
						}
					}
				} else {
					using(GZipStream input = new GZipStream(source, CompressionMode.Decompress)) Feed(input, "");
				}
			} finally {
				source.Dispose();
			}
		}

		private bool Included(string name) {
			if(includes == null || includes.Length == 0) return true;
			string ext = Vn.G(name).TrimStart('.');
			foreach(string include in includes) if(include == "*" || Vn.OQ(include.TrimStart('.'), ext)) return true;
			return false;
		}

		private void Feed(Stream input, string name) {
			byte[] buffer = new byte[8192];
			bool first = true;
			int n;
			while((n = input.Read(buffer, 0, buffer.Length)) > 0) {
				byte[] chunk = new byte[n];
				Array.Copy(buffer, chunk, n);
				target.MO(chunk, name, first);
				first = false;
			}
		}
	}
}
