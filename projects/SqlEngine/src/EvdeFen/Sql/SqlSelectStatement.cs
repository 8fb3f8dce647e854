namespace EvdeFen.Sql {
	/// <summary>
	/// SELECT [DISTINCT] columns FROM tables/joins WHERE ... GROUP BY ... HAVING ... ORDER BY ... LIMIT/OFFSET.
	/// </summary>
	public class SqlSelectStatement : SqlQueryStatement {
		private bool _distinct;
		private SqlConditionNode _having;
		private bool _eachGroupBy;


		public SqlSelectStatement() : base(null) {
		}

		public SqlSelectStatement(Dialect dialect) : base(dialect) {
		}

		/// <summary>
		/// A SELECT of those parts (the parameters are those its expressions hold; the engine keeps no per-group items
		/// and no FROM LAST).
		/// </summary>
		public SqlSelectStatement(SqlCollection<SqlColumn> columns, SqlConditionNode criteria, SqlConditionNode having, SqlCollection<SqlOrderSpec> orderBy,
			SqlCollection<SqlExpression> groupBy, SqlCollection<SqlExpression> eachGroupBy, SqlCollection<SqlTable> tables, SqlCollection<SqlValueExpression> parameters,
			bool fromLast, SqlExpression limit, SqlExpression offset, bool distinct, Dialect dialect) : base(dialect) {
			SetColumns(columns);
			SetCriteria(criteria);
			_having = having;
			_orderBy = orderBy ?? new SqlCollection<SqlOrderSpec>();
			_groupBy = groupBy ?? new SqlCollection<SqlExpression>();
			_tables = tables ?? new SqlCollection<SqlTable>();
			_limitExpr = limit;
			_offsetExpr = offset;
			_distinct = distinct;
		}

		public override StatementType GetStatementType() {
			return StatementType.SELECT;
		}

		public override bool IsDistinct() { return _distinct; }
		public void SetDistinct(bool distinct) { _distinct = distinct; }
		public SqlConditionNode GetHavingClause() { return _having; }

		/// <summary>Sets the GROUP BY items and whether it is a GROUP BY EACH.</summary>
		public void SetGroupByClause(SqlCollection<SqlExpression> groupBy, bool each) {
			_groupBy = groupBy ?? new SqlCollection<SqlExpression>();
			_eachGroupBy = each;
		}

		public bool GetEachGroupBy() { return _eachGroupBy; }
		public void SetHavingClause(SqlConditionNode having) { _having = having; }

		protected override void Take(SqlStatement copy) {
			base.Take(copy);
			_distinct = ((SqlSelectStatement)copy)._distinct;
			_having = ((SqlSelectStatement)copy)._having;
		}

		public override object Clone() {
			SqlSelectStatement c = (SqlSelectStatement)base.Clone();
			c._having = _having == null ? null : (SqlConditionNode)_having.Clone();
			return c;
		}
	
		/// <summary>A SELECT of one table (058's order: columns, having, criteria, order, group, distinct, table, parameters,
		/// from-last, limit, offset, each-group, dialect).</summary>
		public SqlSelectStatement(SqlCollection<SqlColumn> columns, SqlConditionNode having, SqlConditionNode criteria, SqlCollection<SqlOrderSpec> orderBy,
			SqlCollection<SqlExpression> groupBy, bool distinct, SqlTable table, SqlCollection<SqlValueExpression> parameters, bool fromLast,
			SqlExpression limit, SqlExpression offset, bool eachGroup, Dialect dialect)
			: this(columns, criteria, having, orderBy, groupBy, null, Tables(table), parameters, fromLast, limit, offset, distinct, dialect) {
		}

		private static SqlCollection<SqlTable> Tables(SqlTable table) {
			SqlCollection<SqlTable> tables = new SqlCollection<SqlTable>();
			if (table != null) {
				tables.Add(table);
			}
			return tables;
		}

		/// <summary>Sets the common table expressions of the WITH clause (null: none) (058).</summary>
		public void SetWithClause(SqlCollection<SqlCommonTableExpression> with) {
			_with = with ?? new SqlCollection<SqlCommonTableExpression>();
		}

		public void SetTables(SqlCollection<SqlTable> tables) {
			_tables = tables ?? new SqlCollection<SqlTable>();
		}
	}
}
