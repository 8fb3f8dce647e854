/*
 * Wraps a sub-query as an EXISTS condition node.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// EXISTS (query).
	/// </summary>
	public class SqlConditionExists : SqlConditionNode {
		private SqlQueryStatement _query;

		public SqlConditionExists(SqlQueryStatement query) {
			_query = query;
		}

		public SqlQueryStatement GetSubQuery() { return _query; }

		public override object Clone() {
			SqlConditionExists c = (SqlConditionExists)MemberwiseClone();
			// The sub-query is cloned rather than shared, so changes to the copy's query leave the
			// original untouched.
			c._query = (SqlQueryStatement)_query.Clone();
			return c;
		}
	}
}
