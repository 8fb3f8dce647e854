using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// This class handles a native query, that is select only.
	/// </summary>
	internal sealed class FieldSpecs {
		public readonly ColumnSelector[] Fields;

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="fields">The column metadata</param>
		private FieldSpecs(ColumnSelector[] fields) {
			this.Fields = fields;
		}

		/// <summary>
		/// A simple check if the statement contains fields that is supported..
		/// </summary>
		/// <param name="statement">The statement to be understood</param>
		/// <param name="context">The connection manager</param>
		/// <returns>The fields to be read</returns>
		public static FieldSpecs Create(SqlStatement statement, CommandContext context) {
			ColumnSelector[] fields = new ColumnSelector[statement.GetColumns().Size()];
			for (int i = 0x00; i < fields.Length; i++) {
				SqlColumn column = statement.GetColumns().Get(i);
				ColumnSelector selector = null;
				// A DOCUMENT(...) formula selects the whole document through $ROOT.
				if (column is SqlFormulaColumn && StringHelper.lH("DOCUMENT", column.GetColumnName())) {
					selector = new ColumnSelector();
					selector.I = "$ROOT";
					selector.X = i;
					selector.d = true;
					selector.y = column.GetAlias();
				}
				else {
					// Only the first entry of dpm is used as the collection for plain columns.
					selector = ColumnSelector.m(new string[] { column.GetColumnName() }, new string[] { column.GetAlias() }, ",", context.dpm[0]);
					selector.X = i;
				}
				fields[i] = selector;
			}
			FieldSpecs specs = new FieldSpecs(fields);
			return specs;
		}
	}
}
