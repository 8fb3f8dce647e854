using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MelmeTro;

namespace dwo220E {
	/// <summary>How a row is changed.</summary>
	internal enum RowChangeKind {
		Insert,
		Update,
		Delete
	}

	/// <summary>The kinds of connection an operation runs on.</summary>
	internal enum ConnectionKind {
		CSVReadConnection,
		CSVWriteConnection
	}

	/// <summary>
	/// Writes a delimited file for a command: P(item) takes the settings (OutputStreamURI, InputStreamURI, HDR,
	/// Delimiter, Charset; relative names are under the connection's Location), T(context) opens the file, D
	/// appends a row, C(key, values) deletes the rows with those key values, C(key, values, rows) updates them,
	/// E writes and closes, P() drops what was not written.
	/// </summary>
	internal sealed class DelimitedFileWriter {
		private int[] fieldIndexes;
		private MIRORELItem settings;
		private string outputPath;
		private string inputPath;
		private string delimiter = ",";
		private bool header = true;
		private Encoding encoding = new UTF8Encoding(false);
		private List<string> columns;
		private List<string[]> rows;
		private bool dirty;

		public void i(int[] indexes) { fieldIndexes = indexes; }

		public void P(MIRORELItem item) {
			settings = item;
			delimiter = FileFormatSettings.E(Vn.Or(item.GetAttr("Delimiter"), item.GetAttr("FMT")));
			header = Vn.Oc(item.GetAttr("HDR"), true);
			encoding = new Px(Vn.Or(item.GetAttr("Charset"), "utf-8")).GetEncoding();
		}

		public void T(MIRORELContext context) {
			rg connection = context.GetObject("connection") as rg;
			string location = connection == null ? null : connection.GetConnectionProperty("Location");
			outputPath = Resolve(settings.GetAttr("OutputStreamURI"), location);
			inputPath = Resolve(settings.GetAttr("InputStreamURI"), location);
			string source = inputPath ?? outputPath;
			columns = new List<string>();
			rows = new List<string[]>();
			if(source != null && File.Exists(source)) {
				RowReader reader = new RowReader(delimiter);
				DelimitedTextParser parser = new DelimitedTextParser(reader, delimiter, false, null);
				char[] text = File.ReadAllText(source, encoding).ToCharArray();
				parser.t(text, 0, text.Length);
				parser.g();
				if(header && reader.Rows.Count > 0) {
					columns.AddRange(reader.Rows[0]);
					reader.Rows.RemoveAt(0);
				}
				rows.AddRange(reader.Rows);
			}
		}

		private static string Resolve(string uri, string location) {
			if(Vn.cm(uri)) return null;
			string path = Vn.y(uri);
			if(!Path.IsPathRooted(path) && !Vn.cm(location)) {
				path = Path.Combine(Vn.y(location), path);
				if(Vn.cm(Path.GetExtension(path))) path += ".csv";
			}
			return path;
		}

		private int Column(string name) {
			int index = columns.FindIndex(c => Vn.OQ(c, name));
			if(index < 0) {
				columns.Add(name);
				index = columns.Count - 1;
			}
			return index;
		}

		private string[] Widen(string[] row) {
			if(row.Length >= columns.Count) return row;
			string[] wider = new string[columns.Count];
			Array.Copy(row, wider, row.Length);
			return wider;
		}

		public void D(Ogr<string> names, Ogr<string> values) {
			foreach(string name in names) Column(name);
			string[] row = new string[columns.Count];
			for(int i = 0; i < names.xt() && i < values.xt(); i++) row[Column(names.fe(i))] = values.fe(i);
			rows.Add(row);
			dirty = true;
		}

		public void C(string keyColumn, Ogr<string> keyValues) {
			int key = Column(keyColumn);
			rows.RemoveAll(row => key < row.Length && keyValues.Contains(row[key]));
			dirty = true;
		}

		public void C(string keyColumn, Ogr<string> keyValues, OzO<string, OzO<string, string>> rowsByKey) {
			int key = Column(keyColumn);
			for(int r = 0; r < rows.Count; r++) {
				string[] row = Widen(rows[r]);
				rows[r] = row;
				if(key >= row.Length || !keyValues.Contains(row[key]) || !rowsByKey.ContainsKey(row[key])) continue;
				foreach(KeyValuePair<string, string> cell in rowsByKey[row[key]]) {
					int index = Column(cell.Key);
					row = Widen(row);
					row[index] = cell.Value;
				}
				rows[r] = row;
			}
			dirty = true;
		}

		public void E() {
			if(!dirty || outputPath == null) return;
			StringBuilder text = new StringBuilder();
			if(header) Line(text, columns.ToArray());
			foreach(string[] row in rows) Line(text, Widen(row));
			File.WriteAllText(outputPath, text.ToString(), encoding);
			dirty = false;
		}

		public void P() { dirty = false; }

		private void Line(StringBuilder text, string[] cells) {
			for(int i = 0; i < cells.Length; i++) {
				if(i > 0) text.Append(delimiter);
				string cell = cells[i] ?? "";
				if(cell.Contains(delimiter) || cell.Contains("\"") || cell.Contains("\n") || cell.Contains("\r")) {
					cell = "\"" + cell.Replace("\"", "\"\"") + "\"";
				}
				text.Append(cell);
			}
			text.Append("\r\n");
		}

		/// <summary>Collects the parsed rows of a file.</summary>
		private sealed class RowReader : IParserCallbacks {
			public readonly List<string[]> Rows = new List<string[]>();
			private readonly List<string> cells = new List<string>();

			public RowReader(string delimiter) { }

			public void AA(string value) { cells.Add(value); }

			public void IY() {
				Rows.Add(cells.ToArray());
				cells.Clear();
			}
		}
	}

	/// <summary>The affected rows of a command read back from its results: a the result columns' names, H the table's columns.</summary>
	internal sealed class AffectedRowsReader {
		public readonly string[] a;
		public readonly EvdeFen.Sql.ColumnInfo[] H;

		public AffectedRowsReader(ResultTableReader results, EvdeFen.Sql.SqlParser parser, TableColumnList table, rg connection) {
			List<string> names = new List<string>();
			List<EvdeFen.Sql.ColumnInfo> columns = new List<EvdeFen.Sql.ColumnInfo>();
			foreach(EvdeFen.Sql.ColumnInfo column in results.Columns()) {
				EvdeFen.Sql.ColumnInfo match = table.P(column.GetColumnName());
				if(match == null) continue;
				names.Add(column.GetColumnName());
				columns.Add(match);
			}
			a = names.ToArray();
			H = columns.ToArray();
		}
	}
}
