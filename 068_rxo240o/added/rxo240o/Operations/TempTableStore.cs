using System;
using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// A connection's store of temporary tables (DataConnectionBase.NM): q(table) gives the rows kept under a temporary table's name,
	/// c(table) drops them (null: all tables), u(name, record) adds a record under a name (a batch keeps its result
	/// records under "LastResultInfo"). Nothing in this build stages rows: the command runs no batch (InternalCommand).
	/// </summary>
	internal class TempTableStore {
		private readonly Dictionary<string, List<OperationRecord>> tables = new Dictionary<string, List<OperationRecord>>(StringComparer.OrdinalIgnoreCase);

		public OperationRecord[] q(string table) {
			lock(tables) {
				List<OperationRecord> rows;
				return table != null && tables.TryGetValue(table, out rows) ? rows.ToArray() : null;
			}
		}

		public void c(string table) {
			lock(tables) {
				if(table == null) {
					tables.Clear();
				} else {
					tables.Remove(table);
				}
			}
		}

		public void u(string table, OperationRecord record) {
			lock(tables) {
				List<OperationRecord> rows;
				if(!tables.TryGetValue(table, out rows)) {
					tables[table] = rows = new List<OperationRecord>();
				}
				rows.Add(record);
			}
		}
	}

	/// <summary>ErrorText.F(error): the text an error is reported with (PY.gs).</summary>
	internal static class ErrorText {
		public static string F(Exception error) {
			return PY.gs(error);
		}
	}
}
