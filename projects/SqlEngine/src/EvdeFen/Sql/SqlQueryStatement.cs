namespace EvdeFen.Sql {
	/// <summary>
	/// Base of the statements that give rows (SELECT, and two queries joined by UNION/EXCEPT/INTERSECT): ORDER BY,
	/// LIMIT and OFFSET.
	/// </summary>
	public abstract class SqlQueryStatement : SqlStatement {
		public virtual bool IsDistinct() { return false; }

		protected SqlCollection<SqlOrderSpec> _orderBy = new SqlCollection<SqlOrderSpec>();
		protected SqlExpression _limitExpr;
		protected SqlExpression _offsetExpr;
		protected SqlCollection<SqlExpression> _groupBy = new SqlCollection<SqlExpression>();
		protected SqlCollection<SqlCommonTableExpression> _with = new SqlCollection<SqlCommonTableExpression>();
		protected bool _recursiveWith;

		protected SqlQueryStatement(Dialect dialect) : base(dialect) {
		}

		public SqlCollection<SqlOrderSpec> GetOrderBy() {
			return _orderBy;
		}

		public void SetOrderBy(SqlCollection<SqlOrderSpec> orderBy) {
			_orderBy = orderBy ?? new SqlCollection<SqlOrderSpec>();
		}

		/// <summary>
		/// The GROUP BY items of a SELECT (empty for a union).
		/// </summary>
		public SqlCollection<SqlExpression> GetGroupBy() {
			return _groupBy;
		}

		/// <summary>
		/// The common table expressions of a WITH clause (empty when none).
		/// </summary>
		public override SqlCollection<SqlCommonTableExpression> GetWithClause() {
			return _with;
		}

		public bool IsRecursiveWith() {
			return _recursiveWith;
		}

		public void SetRecursiveWith(bool recursive) {
			_recursiveWith = recursive;
		}

		/// <summary>
		/// Whether the select list is a wildcard (* or t.*).
		/// </summary>
		public bool IsAsteriskQuery() {
			foreach(SqlColumn c in _columns) {
				if(c is SqlWildcardColumn) {
					return true;
				}
			}
			return false;
		}

		/// <summary>The joins of the main table, in order.</summary>
		public SqlCollection<SqlJoin> GetJoins() {
			SqlCollection<SqlJoin> joins = new SqlCollection<SqlJoin>();
			for(SqlJoin join = GetTable() == null ? null : GetTable().GetJoin(); join != null; join = join.GetTable().GetJoin()) {
				joins.Add(join);
			}
			return joins;
		}

		/// <summary>
		/// The LIMIT/TOP row count as a number; -1 when there is none or it is an unbound parameter.
		/// </summary>
		public int GetLimit() {
			return NumberOf(_limitExpr);
		}

		/// <summary>
		/// The OFFSET as a number; -1 when there is none or it is an unbound parameter.
		/// </summary>
		public int GetOffset() {
			return NumberOf(_offsetExpr);
		}

		private static int NumberOf(SqlExpression e) {
			SqlValueExpression v = e as SqlValueExpression;
			if(e == null || (v != null && !v.IsEvaluatable())) {
				return -1;
			}
			double d = e.Evaluate().GetValueAsNumber(-1);
			return (int)d;
		}

		public SqlExpression GetLimitExpr() {
			return _limitExpr;
		}

		public void SetLimitExpr(SqlExpression limit) {
			_limitExpr = limit;
		}

		public SqlExpression GetOffsetExpr() {
			return _offsetExpr;
		}

		public void SetOffsetExpr(SqlExpression offset) {
			_offsetExpr = offset;
		}

		protected override void Take(SqlStatement copy) {
			base.Take(copy);
			SqlQueryStatement q = (SqlQueryStatement)copy;
			_orderBy = q._orderBy;
			_limitExpr = q._limitExpr;
			_offsetExpr = q._offsetExpr;
			_groupBy = q._groupBy;
			_with = q._with;
			_recursiveWith = q._recursiveWith;
		}

		public override object Clone() {
			SqlQueryStatement c = (SqlQueryStatement)base.Clone();
			c._orderBy = new SqlCollection<SqlOrderSpec>();
			foreach(SqlOrderSpec o in _orderBy) {
				c._orderBy.Add((SqlOrderSpec)o.Clone());
			}
			c._with = new SqlCollection<SqlCommonTableExpression>();
			foreach(SqlCommonTableExpression cte in _with) {
				c._with.Add(cte.Clone());
			}
			c._groupBy = new SqlCollection<SqlExpression>();
			foreach(SqlExpression e in _groupBy) {
				c._groupBy.Add(SqlExpression.CloneOf(e));
			}
			c._limitExpr = SqlExpression.CloneOf(_limitExpr);
			c._offsetExpr = SqlExpression.CloneOf(_offsetExpr);
			return c;
		}

		private bool _fromLast;

		/// <summary>SELECT ... FROM LAST: the query reads the last results again instead of the table.</summary>
		public bool GetFromLast() {
			return _fromLast;
		}

		public void SetFromLast(bool fromLast) {
			_fromLast = fromLast;
		}
	}
}
