/*
 * Holds one named WITH entry: its name, an optional list of column names and the query that
 * defines it.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// A WITH (common table expression) entry of a query: name [(column names)] AS (query).
	/// </summary>
	public class SqlCommonTableExpression {
		private readonly string _name;
		private readonly SqlCollection<string> _columnNames;
		private SqlQueryStatement _query;

		public SqlCommonTableExpression(string name, SqlCollection<string> columnNames, SqlQueryStatement query) {
			_name = name;
			// A null column list becomes an empty collection, so GetColumnNames never returns
			// null.
			_columnNames = columnNames ?? new SqlCollection<string>();
			_query = query;
		}

		public string GetName() { return _name; }
		public SqlCollection<string> GetColumnNames() { return _columnNames; }
		public SqlQueryStatement GetQuery() { return _query; }

		public SqlCommonTableExpression Clone() {
			// Only the query is deep-copied; the copy shares the name and the same column-name
			// collection object with the original.
			SqlCommonTableExpression c = (SqlCommonTableExpression)MemberwiseClone();
			c._query = (SqlQueryStatement)_query.Clone();
			return c;
		}
	}
}
