namespace EvdeFen.Sql {
	/// <summary>
	/// left [NOT] IN (query), or left op ANY/ALL (query) (IsAll tells which): the comparison (IN, NOT_IN, EQUAL,
	/// ...) of a value, or a parenthesized list of values, with the rows of a sub-query.
	/// </summary>
	public class SqlConditionInSelect : SqlConditionNode {
		private SqlExpression _left;
		private SqlQueryStatement _query;
		private readonly bool _all;
		private readonly ComparisonType _operator;

		public SqlConditionInSelect(SqlExpression left, SqlQueryStatement query, bool all, ComparisonType op) {
			_left = left;
			_query = query;
			_all = all;
			_operator = op;
		}

		public SqlExpression GetLeft() { return _left; }
		public void SetLeft(SqlExpression left) { _left = left; }
		public ComparisonType GetOperator() { return _operator; }
		public bool IsAll() { return _all; }
		public SqlQueryStatement GetRightQuery() { return _query; }

		/// <summary>
		/// The sub-query as an expression.
		/// </summary>
		public SqlExpression GetRight() {
			return new SqlSubQueryExpression(_query);
		}

		public override object Clone() {
			SqlConditionInSelect c = (SqlConditionInSelect)MemberwiseClone();
			c._left = SqlExpression.CloneOf(_left);
			c._query = (SqlQueryStatement)_query.Clone();
			return c;
		}
	}
}
