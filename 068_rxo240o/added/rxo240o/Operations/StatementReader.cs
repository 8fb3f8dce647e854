using System.Globalization;
using System.Text;
using EvdeFen.Sql;

namespace rxo240o {
	/// <summary>
	/// Turns a parsed statement into the read settings of the sheet operations: c the table, V the WHERE clause as
	/// SQL text (null without one), o the ORDER BY list ("Name ASC,Id DESC"), I the LIMIT (empty without one).
	/// </summary>
	internal class StatementReader {
		public string c(SqlStatement statement) {
			return statement.GetTableName();
		}

		/// <summary>The WHERE clause as SQL text (columns and withColumns are not used).</summary>
		public string V(SqlStatement statement, MCD columns, bool withColumns) {
			SqlConditionNode criteria = statement.GetCriteria();
			return criteria == null ? null : criteria.ToString();
		}

		public string o(SqlStatement statement, bool withDirection) {
			SqlQueryStatement query = statement as SqlQueryStatement;
			if(query == null || query.GetOrderBy() == null) {
				return null;
			}
			StringBuilder sb = new StringBuilder();
			SqlCollection<SqlOrderSpec> specs = query.GetOrderBy();
			for(int i = 0; i < specs.Size(); i++) {
				SqlOrderSpec spec = specs.Get(i);
				if(sb.Length > 0) {
					sb.Append(',');
				}
				SqlColumn column = spec.GetExpr() as SqlColumn;
				sb.Append(column != null ? column.GetColumnName() : spec.GetExpr().ToString());
				if(withDirection) {
					sb.Append(spec.GetOrder() == SortOrder.Desc ? " DESC" : " ASC");
				}
			}
			return sb.ToString();
		}

		public string I(SqlStatement statement) {
			SqlQueryStatement query = statement as SqlQueryStatement;
			int limit = query == null ? -1 : query.GetLimit();
			return limit < 0 ? "" : limit.ToString(CultureInfo.InvariantCulture);
		}
	}
}
