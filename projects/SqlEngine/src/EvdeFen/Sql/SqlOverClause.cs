namespace EvdeFen.Sql {
	/// <summary>
	/// The OVER (PARTITION BY ... ORDER BY ...) window of an aggregate or window function.
	/// </summary>
	public class SqlOverClause {
		private readonly SqlCollection<SqlExpression> _partitionBy;
		private readonly SqlCollection<SqlOrderSpec> _orderBy;

		public SqlOverClause(SqlCollection<SqlExpression> partitionBy, SqlCollection<SqlOrderSpec> orderBy) {
			_partitionBy = partitionBy ?? new SqlCollection<SqlExpression>();
			_orderBy = orderBy ?? new SqlCollection<SqlOrderSpec>();
		}

		public SqlCollection<SqlExpression> GetPartitionBy() { return _partitionBy; }
		public SqlCollection<SqlOrderSpec> GetOrderBy() { return _orderBy; }
	}
}
