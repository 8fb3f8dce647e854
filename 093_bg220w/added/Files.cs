namespace bg220w {
	using System;
	using System.Collections.Generic;
	using System.Text;

	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// The base of a file reader: it downloads the file at its input's url (ctb: the input; cte: how the file is
	/// compressed; ctf: an error met while reading) and hands the data (F, type 1) to the reader that xw makes; xl sets
	/// it up first.
	/// </summary>
	internal abstract class FileReaderBase : IResponseReceiver {
		protected internal NamedValueItem ctb;
		protected internal StreamSettings cte = new StreamSettings();
		protected internal Exception ctf;
		private FileRowReaderBase reader;

		public virtual void xl() {
		}

		public abstract FileRowReaderBase xw();

		public virtual void F(int type, long position, int length, byte[] data) {
			if (type == 1 && reader != null) {
				reader.Add(data);
			}
		}

		public void x(string name, string value) {
		}

		/// <summary>Reads the file at the input's url; the rows its reader gave.</summary>
		internal List<NamedValueItem> Read(NamedValueItem input) {
			ctb = input;
			xl();
			reader = xw();
			RequestSettings request = new RequestSettings(input);
			request.GH(input.Tl("url"));
			HttpRequestClient client = new HttpRequestClient(request);
			client.G(this);
			client.J();
			if (ctf != null) {
				throw new OperationException("500", ctf.Message);
			}
			return reader.Rows();
		}
	}

	/// <summary>
	/// How a downloaded file is compressed (C: "none"; the files are read as they come).
	/// </summary>
	internal sealed class StreamSettings {
		internal string Compression = "none";

		public void C(string compression) {
			Compression = compression;
		}
	}

	/// <summary>
	/// A reader of a downloaded file's data into rows.
	/// </summary>
	internal abstract class FileRowReaderBase {
		internal abstract void Add(byte[] data);

		internal abstract List<NamedValueItem> Rows();
	}

	/// <summary>
	/// The formats of the file readers (F: JSON).
	/// </summary>
	internal static class Wm {
		public const int F = 1;
	}

	/// <summary>
	/// The settings of a file reader: its format (D), the separator of its value names (O), the kind of file (Q:
	/// "ldjson", one JSON object a line) and who gets its data first (v).
	/// </summary>
	internal sealed class ReaderSettings {
		internal int Format;
		internal char Separator = '_';
		internal string Kind;
		internal FileReaderBase Source;

		public void D(int format) {
			Format = format;
		}

		public void O(char separator) {
			Separator = separator;
		}

		public void Q(string kind) {
			Kind = kind;
		}

		public void v(FileReaderBase source) {
			Source = source;
		}
	}

	/// <summary>
	/// Reads a file of JSON objects, one a line: each object a row, its values named by their path joined with the
	/// separator, those the column map (Y: path to column name) names under the column's name. xH starts it.
	/// </summary>
	internal sealed class JsonLinesReader : FileRowReaderBase {
		private readonly StringBuilder text = new StringBuilder();
		private readonly Decoder decoder = Encoding.UTF8.GetDecoder();

		public readonly ReaderSettings G = new ReaderSettings();
		public readonly WGf Y = new WGf();

		public JsonLinesReader(NamedValueItem input, bool strict) {
		}

		public void xH() {
			text.Length = 0;
		}

		internal override void Add(byte[] data) {
			char[] chars = new char[decoder.GetCharCount(data, 0, data.Length)];
			text.Append(chars, 0, decoder.GetChars(data, 0, data.Length, chars, 0));
		}

		internal override List<NamedValueItem> Rows() {
			List<NamedValueItem> rows = new List<NamedValueItem>();
			WGf index = new WGf();
			foreach (string line in text.ToString().Split('\n')) {
				if (line.Trim().Length == 0) {
					continue;
				}
				NamedValueItem row = new NamedValueItem(index);
				Add(row, JToken.Parse(line), "", "/json");
				rows.Add(row);
			}
			return rows;
		}

		private void Add(NamedValueItem row, JToken token, string name, string path) {
			JObject obj = token as JObject;
			if (obj != null) {
				foreach (JProperty property in obj.Properties()) {
					Add(row, property.Value, name.Length == 0 ? property.Name : name + G.Separator + property.Name, path + "/" + property.Name);
				}
				return;
			}
			if (token.Type == JTokenType.Null) {
				return;
			}
			string column = (string)Y.qT(path);
			string value = token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
			row.Append(column ?? name, value);
		}
	}

	/// <summary>
	/// Reads delimited text (a separator between values, another between lines; values may be quoted): Fo gives the
	/// lines from a start (count -1: all) as lists of values; w is the fewest lines it reads (the header's).
	/// </summary>
	internal sealed class DelimitedTextReader {
		private readonly string text;
		private readonly string separator;
		private readonly string lineSeparator;
		private readonly bool header;

		public DelimitedTextReader(string text, string separator, string lineSeparator, bool header) {
			this.text = text;
			this.separator = separator;
			this.lineSeparator = lineSeparator;
			this.header = header;
		}

		public int w() {
			return header ? 1 : 0;
		}

		public WGA Fo(int start, int count) {
			WGA lines = new WGA();
			string[] rows = text.Split(new[] { lineSeparator }, StringSplitOptions.None);
			for (int i = start; i < rows.Length && (count < 0 || lines.y() < count); i++) {
				string line = rows[i].TrimEnd('\r');
				if (line.Length == 0) {
					continue;
				}
				lines.Add(Values(line));
			}
			return lines;
		}

		private WGA Values(string line) {
			WGA values = new WGA();
			StringBuilder value = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++) {
				char c = line[i];
				if (quoted) {
					if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') {
						value.Append('"');
						i++;
					} else if (c == '"') {
						quoted = false;
					} else {
						value.Append(c);
					}
				} else if (c == '"') {
					quoted = true;
				} else if (string.CompareOrdinal(line, i, separator, 0, separator.Length) == 0) {
					values.Add(value.ToString());
					value.Length = 0;
					i += separator.Length - 1;
				} else {
					value.Append(c);
				}
			}
			values.Add(value.ToString());
			return values;
		}
	}
}
