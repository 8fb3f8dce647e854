namespace EvdeFen.Sql {
	/// <summary>
	/// A parenthesized query used as a value, an IN list source or an EXISTS operand.
	/// </summary>
	public class SqlSubQueryExpression : SqlExpression {
		private SqlQueryStatement _query;

		public SqlSubQueryExpression(SqlQueryStatement query) {
			_query = query;
		}

		public SqlQueryStatement GetQuery() {
			return _query;
		}

		public override object Clone() {
			SqlSubQueryExpression c = (SqlSubQueryExpression)MemberwiseClone();
			c._query = _query == null ? null : (SqlQueryStatement)_query.Clone();
			return c;
		}
	}
}
