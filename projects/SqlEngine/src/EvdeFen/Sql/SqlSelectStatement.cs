namespace EvdeFen.Sql {
	/// <summary>
	/// SELECT [DISTINCT] columns FROM tables/joins WHERE ... GROUP BY ... HAVING ... ORDER BY ... LIMIT/OFFSET.
	/// </summary>
	public class SqlSelectStatement : SqlQueryStatement {
		private bool _distinct;
		private SqlConditionNode _having;


		public SqlSelectStatement() : base(null) {
		}

		public SqlSelectStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.SELECT;
		}

		public bool IsDistinct() { return _distinct; }
		public void SetDistinct(bool distinct) { _distinct = distinct; }
		public SqlConditionNode GetHavingClause() { return _having; }
		public void SetHavingClause(SqlConditionNode having) { _having = having; }

		public override object Clone() {
			SqlSelectStatement c = (SqlSelectStatement)base.Clone();
			c._having = _having == null ? null : (SqlConditionNode)_having.Clone();
			return c;
		}
	}
}
