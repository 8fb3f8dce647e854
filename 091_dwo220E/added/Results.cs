using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
	/// <summary>
	/// The in-memory result tables of a connection (ErrorInfo, a command's results): P makes a table with its
	/// columns, J adds an item as a row, T says whether a table is there, k drops it; U opens a table to read
	/// (ResultTableReader), after which T() gives its columns and b() a writer on it (ResultTableWriter).
	/// </summary>
	internal sealed class ResultTables {
		private readonly Dictionary<string, ResultTable> tables = new Dictionary<string, ResultTable>(StringComparer.OrdinalIgnoreCase);
		private ResultTable current;

		internal sealed class ResultTable {
			public ColumnInfo[] Columns;
			public readonly List<string[]> Rows = new List<string[]>();

			public int IndexOf(string name) {
				for(int i = 0; i < Columns.Length; i++) if(Vn.OQ(Columns[i].GetColumnName(), name)) return i;
				return -1;
			}
		}

		public void P(string name, ColumnInfo[] columns) { tables[name] = new ResultTable { Columns = columns }; }

		public bool T(string name) { return tables.ContainsKey(name); }

		public void k(string name) { tables.Remove(name); }

		public void J(string name, MIRORELItem item) {
			ResultTable table = tables[name];
			string[] row = new string[table.Columns.Length];
			for(int i = 0; i < row.Length; i++) row[i] = item.GetAttr(table.Columns[i].GetColumnName());
			table.Rows.Add(row);
		}

		/// <summary>Opens a table to read; an unknown one reads as empty.</summary>
		public ResultTableReader U(SqlTable table) {
			if(!tables.TryGetValue(table.GetName(), out current)) {
				current = new ResultTable { Columns = new ColumnInfo[0] };
			}
			return new ResultTableReader(current);
		}

		public Ogr<ColumnInfo> T() {
			Ogr<ColumnInfo> columns = new Ogr<ColumnInfo>();
			foreach(ColumnInfo column in current.Columns) columns.Add(column);
			return columns;
		}

		public ResultTableWriter b() { return new ResultTableWriter(current); }

		public IList<string[]> Rows(string name) { ResultTable table; return tables.TryGetValue(name, out table) ? table.Rows : null; }
	}

	/// <summary>A reader over a result table: cg counts, cK moves to the next row, MO finds a column, cw reads a cell.</summary>
	internal sealed class ResultTableReader {
		private readonly ResultTables.ResultTable table;
		private int position = -1;

		public ResultTableReader(ResultTables.ResultTable table) { this.table = table; }

		public int cg() { return table.Rows.Count; }
		public bool cK() { return ++position < table.Rows.Count; }
		public int MO(string columnName) { return table.IndexOf(columnName); }
		public string cw(int index) { return index < 0 ? null : table.Rows[position][index]; }
		public ColumnInfo[] Columns() { return table.Columns; }
	}

	/// <summary>A writer on a result table: k removes its first row, b adds a row of values.</summary>
	internal sealed class ResultTableWriter {
		private readonly ResultTables.ResultTable table;

		public ResultTableWriter(ResultTables.ResultTable table) { this.table = table; }

		public void k() { if(table.Rows.Count > 0) table.Rows.RemoveAt(0); }

		public void b(TextRow values) {
			string[] row = new string[table.Columns.Length];
			for(int i = 0; i < row.Length && i < values.C(); i++) row[i] = values.N(i);
			table.Rows.Add(row);
		}
	}
}
