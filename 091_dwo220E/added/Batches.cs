using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
	/// <summary>
	/// The insert batches of a connection: the Verb BEGIN starts the current file (P gives it), INTERNAL_COMMIT
	/// ends a batch (the next batch writes a new file), END forgets the current file.
	/// </summary>
	internal sealed class InsertBatches : MIRORELOperation {
		private const string Key = "Fac.current";

		/// <summary>
		/// The current file of inserts: F its size when it was started (-1 before), D its URI, X the insert mode,
		/// Q the resolved path last written, cyz its writer, d when the batch began, o the batch number.
		/// </summary>
		internal sealed class nt {
			public long F = -1L;
			public string D;
			public string X;
			public string Q;
			public InsertRowWriter cyz = new InsertRowWriter();
			public Pn d = Pn.O();
			public int o = 1;
		}

		public static nt P(rg connection) { return connection.rn().Yd(Key) as nt; }

		public void Exec(MIRORELContext context) {
			rg connection = (rg)context.GetObject("connection");
			string verb = context.GetInput("Verb");
			if(Vn.OQ(verb, "BEGIN")) {
				connection.rn().MV(Key, new nt());
			} else if(Vn.OQ(verb, "INTERNAL_COMMIT")) {
				nt current = P(connection);
				if(current != null) {
					current.o++;
					current.d = Pn.O();
					current.cyz.F(true);
				}
			} else if(Vn.OQ(verb, "END")) {
				connection.rn().YH(Key);
			}
		}

		public string Info() { return null; }
	}

	/// <summary>
	/// Appends the rows of an INSERT (the context's "query") to the item's OutputStreamURI: delimited by the
	/// item's Delimiter, or cut to the widths L gives (fixed width). A header line is written to a new file when
	/// HDR is on; F(true) makes the next row start a new file.
	/// </summary>
	internal sealed class InsertRowWriter : MIRORELOperation {
		private int[] widths;
		private bool newFile;

		public void F(bool value) { newFile = value; }
		public void L(int[] value) { widths = value; }

		public void Exec(MIRORELContext context) {
			MIRORELItem item = context.GetInputItem();
			string path = Vn.y(item.GetAttr("OutputStreamURI"));
			SqlParser parser = context.GetObject("query") as SqlParser;
			SqlInsertStatement insert = parser == null ? null : parser.GetStatement() as SqlInsertStatement;
			if(insert == null || Vn.cm(path)) {
				throw new MIRORELException("300", "Only INSERT statements with an output file can be written.");
			}
			Encoding encoding = new Px(Vn.Or(item.GetAttr("Charset"), "utf-8")).GetEncoding();
			string delimiter = FileFormatSettings.E(Vn.Or(item.GetAttr("Delimiter"), item.GetAttr("FMT")));
			bool exists = File.Exists(path) && !newFile;
			newFile = false;
			StringBuilder text = new StringBuilder();
			List<string> names = new List<string>();
			foreach(SqlColumn column in insert.GetColumns()) names.Add(column.GetColumnName());
			if(!exists && Vn.Oc(item.GetAttr("HDR"), true) && widths == null) Line(text, names, delimiter);
			foreach(SqlExpression[] row in insert.GetValues()) {
				List<string> cells = new List<string>();
				foreach(SqlExpression value in row) cells.Add(value.Evaluate().GetValueAsString(""));
				Line(text, cells, delimiter);
			}
			using(FileStream output = new FileStream(path, exists ? FileMode.Append : FileMode.Create, FileAccess.Write)) {
				byte[] bytes = encoding.GetBytes(text.ToString());
				output.Write(bytes, 0, bytes.Length);
			}
			context.SetOutput("@affectedrows", Vn.cd(insert.GetValues().Size()));
			context.PushItem();
		}

		private void Line(StringBuilder text, List<string> cells, string delimiter) {
			for(int i = 0; i < cells.Count; i++) {
				string cell = cells[i] ?? "";
				if(widths != null) {
					int width = i < widths.Length ? widths[i] : 0;
					text.Append(cell.Length > width ? cell.Substring(0, width) : cell.PadRight(width));
					continue;
				}
				if(i > 0) text.Append(delimiter);
				if(cell.Contains(delimiter) || cell.Contains("\"") || cell.Contains("\n") || cell.Contains("\r")) cell = "\"" + cell.Replace("\"", "\"\"") + "\"";
				text.Append(cell);
			}
			text.Append("\r\n");
		}

		public string Info() { return null; }
	}
}
