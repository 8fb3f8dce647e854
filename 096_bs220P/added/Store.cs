// The connection's temporary tables (the rows a statement wrote, "LastResultInfo"; the source rows of an
// INSERT/UPDATE ... SELECT) and the reader over them.
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bs220P {
	internal partial class SmartsheetDataConnection {
		private readonly KeyValueMap<string, RtV<Record>> temporaryTables = new KeyValueMap<string, RtV<Record>>(StringComparer.OrdinalIgnoreCase);
		private string constraintType;
		private string operation;

		internal KeyValueMap<string, RtV<Record>> TemporaryTables { get { return temporaryTables; } }

		/// <summary>The constraint type and the operation a stored procedure runs with.</summary>
		public void q(string constraintType, string operation) {
			this.constraintType = constraintType;
			this.operation = operation;
		}
	}

	/// <summary>The connection's temporary tables: l empties one, x sets the columns of the last emptied, a adds a row.</summary>
	internal partial class jQ {
		private readonly SmartsheetDataConnection connection;
		private ColumnInfo[] columns;

		public jQ(SmartsheetDataConnection connection) { this.connection = connection; }

		public void l(string table) { connection.TemporaryTables.Put(table, new RtV<Record>()); }
		public void x(ColumnInfo[] columns) { this.columns = columns; }
		public void a(string table, Record row) { Rows(table).Add(row); }

		/// <summary>The rows of a temporary table.</summary>
		public Record[] f(string table) { return Rows(table).D(); }

		/// <summary>A reader over the rows of a temporary table.</summary>
		public js R(SqlTable table) { return new js(Rows(table.GetName())); }

		private RtV<Record> Rows(string table) {
			RtV<Record> rows = connection.TemporaryTables.Get(table);
			if (rows == null) {
				throw new ProviderException("500", "A table could not be found that matches [" + table + "].");
			}
			return rows;
		}
	}

	/// <summary>A reader over rows: GA steps, ew(index) reads the value of the index-th name (N) of the rows.</summary>
	internal partial class js {
		private readonly RtV<Record> rows;
		private int position = -1;
		public readonly List<string> N = new List<string>();

		public js(RtV<Record> rows) {
			this.rows = rows;
			foreach (Record row in rows) {
				foreach (string name in row.PQ()) {
					if (!N.Contains(name)) {
						N.Add(name);
					}
				}
			}
		}

		public bool GA() { return ++position < rows.th(); }
		public string ew(int index) { return index < 0 || index >= N.Count ? null : rows.XP(position).Pi(N[index]); }
	}

	/// <summary>
	/// The columns of an INSERT/UPDATE ... SELECT: bex are the target columns, bey the index of each one's source
	/// column among the reader's names (by position for a wildcard).
	/// </summary>
	internal partial class jt {
		public ColumnInfo[] bex;
		public int[] bey;

		public jt(js rows, SqlCollection<SqlColumn> sourceColumns, SqlCollection<SqlColumn> targetColumns, SqlTable table, IDataConnection connection) {
			ColumnDefinitions definition = IM.B(connection, table.GetName());
			List<SqlColumn> sources = new List<SqlColumn>(sourceColumns);
			List<ColumnInfo> targets = new List<ColumnInfo>();
			List<int> indexes = new List<int>();
			int position = 0;
			foreach (SqlColumn column in targetColumns) {
				targets.Add(definition.q(column.GetColumnName()) ?? new ColumnInfo(column.GetColumnName(), SqlDbType.NVarChar, 2000));
				SqlColumn source = position < sources.Count ? sources[position] : null;
				indexes.Add(source == null || source is SqlWildcardColumn ? position : rows.N.FindIndex(name => WK.hf(name, source.GetColumnName())));
				position++;
			}
			bex = targets.ToArray();
			bey = indexes.ToArray();
		}
	}

	internal partial class IM {
		/// <summary>Keeps the rows a statement wrote as the temporary table LastResultInfo.</summary>
		public static void B(object unused, jQ store, Cgn<Record> rows) {
			store.l("LastResultInfo");
			foreach (Record row in rows) {
				store.a("LastResultInfo", row);
			}
		}
	}
}
