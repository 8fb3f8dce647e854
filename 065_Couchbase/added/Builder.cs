namespace Couchbase.Provider {
	using System;
	using System.Text;
	using EvdeFen.Sql;

	/// <summary>
	/// The builder core the provider's query writers derive from (on the engine's SqlBuilderBase): a statement is written
	/// clause by clause (ON): the select list into v, the FROM tables and their joins into K (bqh after them), the WHERE
	/// into M, the GROUP BY into W, then put together into bql, which GetQueryText gives. Each node goes through a method
	/// a writer overrides (GetSelectList, GetColumnReference, GetConditionText, ...); mq writes an expression. INSERT,
	/// UPDATE and DELETE go through BuildInsertSql, BuildUpdateSql (K the table, M the WHERE) and BuildDeleteSql. A
	/// statement nested in the one being written (a sub-query) is written by a builder of its own (CreateBuilder).
	/// </summary>
	internal class BaseSqlBuilder : SqlBuilderBase {
		protected internal readonly SqlBuilder bqe;
		protected internal SqlStatement bqf;
		protected internal PathBuilder v = new PathBuilder();
		protected internal PathBuilder K = new PathBuilder();
		protected internal PathBuilder bqh = new PathBuilder();
		protected internal PathBuilder M = new PathBuilder();
		protected internal PathBuilder W = new PathBuilder();
		protected internal PathBuilder bql = new PathBuilder();
		private readonly PathBuilder having = new PathBuilder();
		private readonly PathBuilder tail = new PathBuilder();
		private string union;
		private int depth;

		public BaseSqlBuilder(SqlBuilder builder) : base(builder) {
			bqe = builder;
		}

		/// <summary>The builder this core writes for.</summary>
		protected internal SqlBuilder InnerBuilder {
			get { return bqe; }
		}

		/// <summary>The statement being written.</summary>
		protected internal SqlStatement CurrentStatement {
			get { return bqf; }
		}

		/// <summary>Sets the rebuild options the builder writes with.</summary>
		protected internal void RN(RebuildOptions rebuildOptions) {
			bqe.SetBuildOptions(rebuildOptions);
		}

		public override string RenderStatement(SqlStatement s) {
			if (depth > 0) {
				SqlBuilder nested = CreateBuilder(DialectProcessor);
				return nested == null ? base.RenderStatement(s) : nested.Build(s);
			}
			depth++;
			try {
				ON(s);
				return GetQueryText();
			} finally {
				depth--;
			}
		}

		/// <summary>
		/// Writes a statement into bql (its clauses into the other buffers first); a writer that writes a statement of
		/// its own on the way (the SELECT of an INSERT) reads it from bql before the outer text replaces it.
		/// </summary>
		protected internal void ON(SqlStatement statement) {
			bqf = statement;
			foreach (PathBuilder clause in new[] { v, K, bqh, M, W, bql, having, tail }) {
				clause.J(0);
			}
			union = null;
			depth++;
			string text;
			try {
				if (statement is SqlQueryStatement) {
					Translate((SqlQueryStatement)statement);
					text = Assemble((SqlQueryStatement)statement);
				} else if (statement is SqlXsertStatement) {
					text = BuildInsertSql();
				} else if (statement is SqlUpdateStatement || statement is SqlDeleteStatement) {
					K.Ml(GetTableSource(statement.GetTable()));
					if (statement.GetCriteria() != null) {
						M.Ml(GetConditionText(statement.GetCriteria()));
					}
					text = statement is SqlUpdateStatement ? BuildUpdateSql() : BuildDeleteSql();
				} else {
					text = base.RenderStatement(statement);
				}
			} finally {
				depth--;
			}
			bql.J(0);
			bql.Ml(text);
		}

		public virtual string GetQueryText() {
			return bql.ToString();
		}

		/// <summary>Writes a query's clauses.</summary>
		public virtual void Translate(SqlQueryStatement statement) {
			if (statement is SqlSelectUnionStatement) {
				SqlSelectUnionStatement set = (SqlSelectUnionStatement)statement;
				string op;
				switch (set.GetUnionType()) {
					case UnionType.UNION_ALL: op = " UNION ALL "; break;
					case UnionType.INTERSECT: op = " INTERSECT "; break;
					case UnionType.EXCEPT: op = " EXCEPT "; break;
					default: op = " UNION "; break;
				}
				union = Nested(set.GetLeft()) + op + Nested(set.GetRight());
			} else {
				SqlSelectStatement select = (SqlSelectStatement)statement;
				v.Ml(GetSelectList(select.GetColumns()));
				if (select.GetTable() != null) {
					K.Ml(GetJoinedTables(select.GetTable()));
				}
				if (select.GetCriteria() != null) {
					M.Ml(GetConditionText(select.GetCriteria()));
				}
				if (select.GetGroupBy().Size() > 0) {
					W.Ml(GetGroupByList(select.GetGroupBy()));
				}
				if (select.GetHavingClause() != null) {
					having.Ml(GetConditionText(select.GetHavingClause()));
				}
			}
			for (int i = 0; i < statement.GetOrderBy().Size(); i++) {
				SqlOrderSpec order = statement.GetOrderBy().Get(i);
				tail.Ml(i == 0 ? " ORDER BY " : ", ").Ml(OrderTarget(statement, order.GetExpr())).Ml(order.GetOrder() == SortOrder.Desc ? " DESC" : "");
			}
			if (statement.GetLimitExpr() != null) {
				tail.Ml(" LIMIT ").Ml(mq(statement.GetLimitExpr()));
			}
			if (statement.GetOffsetExpr() != null) {
				tail.Ml(" OFFSET ").Ml(mq(statement.GetOffsetExpr()));
			}
		}

		/// <summary>An ORDER BY position (1, 2, ...) as the select list's column at it (by its alias where it has one), else the expression.</summary>
		private string OrderTarget(SqlQueryStatement statement, SqlExpression expression) {
			SqlSelectStatement select = statement as SqlSelectStatement;
			SqlValueExpression value = expression as SqlValueExpression;
			int position;
			if (select == null || value == null || value.IsParameter() || value.GetValue().GetValueType() != SqlValueType.NUMBER
				|| !int.TryParse(value.GetValue().GetValueAsString(null), out position) || position < 1 || position > select.GetColumns().Size()
				|| select.GetColumns().Get(position - 1) is SqlWildcardColumn) {
				return mq(expression);
			}
			SqlColumn column = select.GetColumns().Get(position - 1);
			return column.HasAlias() ? QuoteIdentifier(column.GetAlias(), "alias") : mq(column);
		}

		private string Assemble(SqlQueryStatement statement) {
			if (union != null) {
				return union + tail;
			}
			StringBuilder text = new StringBuilder("SELECT ").Append(GetSelectClause());
			if (K.N() > 0) {
				text.Append(" FROM ").Append(K).Append(bqh);
			}
			if (M.N() > 0) {
				text.Append(" WHERE ").Append(M);
			}
			if (W.N() > 0) {
				text.Append(" GROUP BY ").Append(W);
			}
			if (having.N() > 0) {
				text.Append(" HAVING ").Append(having);
			}
			return text.Append(tail).ToString();
		}

		private string Nested(SqlStatement statement) {
			SqlBuilder nested = CreateBuilder(DialectProcessor);
			return nested.Build(statement);
		}

		/// <summary>Writes the WHERE clause again from a condition (none: no WHERE).</summary>
		protected internal void Oa(SqlConditionNode condition) {
			M.J(0);
			if (condition != null) {
				M.Ml(GetConditionText(condition));
			}
		}

		protected internal string mq(SqlExpression expression) {
			return RenderExpression(expression);
		}

		protected internal string mO(SqlColumn column) {
			return RenderExpression(column);
		}

		/// <summary>A CROSS APPLY after a table.</summary>
		protected internal string my(SqlCrossApply apply) {
			return " CROSS APPLY " + GetTableSource(apply.GetTable());
		}

		protected internal virtual string GetSelectClause() {
			SqlSelectStatement select = bqf as SqlSelectStatement;
			return (select != null && select.IsDistinct() ? "DISTINCT " : "") + v;
		}

		public virtual string GetSelectList(SqlCollection<SqlColumn> columns) {
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < columns.Size(); i++) {
				text.Append(i == 0 ? "" : ", ").Append(GetColumnSelection(columns.Get(i)));
			}
			return text.ToString();
		}

		public virtual string GetColumnSelection(SqlColumn column) {
			string text = mq(column);
			return column.HasAlias() && !(column is SqlWildcardColumn) ? text + " AS " + QuoteIdentifier(column.GetAlias(), "alias") : text;
		}

		public virtual string GetGroupByList(SqlCollection<SqlExpression> groupBy) {
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < groupBy.Size(); i++) {
				text.Append(i == 0 ? "" : ", ").Append(mq(groupBy.Get(i)));
			}
			return text.ToString();
		}

		public virtual string GetTableReference(SqlTable table) {
			string text = QuoteIdentifier(table.GetName(), "table");
			if (!string.IsNullOrEmpty(table.GetSchema())) {
				text = QuoteIdentifier(table.GetSchema(), "schema") + "." + text;
			}
			return text;
		}

		protected internal virtual string GetTableSource(SqlTable table) {
			string alias = table.HasAlias() ? " AS " + QuoteIdentifier(table.GetAlias(), "alias") : "";
			if (table.GetQuery() != null) {
				return "(" + Nested(table.GetQuery()) + ")" + alias;
			}
			if (table.GetNestedJoin() != null) {
				return "(" + GetJoinedTables(table.GetNestedJoin()) + ")" + alias;
			}
			if (table.IsFunctionValueTable()) {
				return base.RenderTable(table);
			}
			return GetTableReference(table) + alias;
		}

		public virtual string GetJoinedTables(SqlTable table) {
			StringBuilder text = new StringBuilder(GetTableSource(table));
			for (SqlJoin join = table.GetJoin(); join != null; join = join.GetTable().GetJoin()) {
				text.Append(join.GetJoinType() == JoinType.COMMA ? ", " : " " + join.GetJoinTypeAsString() + " ").Append(GetTableSource(join.GetTable()));
				if (join.GetCondition() != null) {
					text.Append(" ON ").Append(GetConditionText(join.GetCondition()));
				}
			}
			return text.ToString();
		}

		public virtual string GetColumnReference(SqlGeneralColumn column) {
			return base.RenderColumnReference(column);
		}

		public virtual string GetConstantLiteral(SqlConstantColumn constant) {
			return RenderExpression(constant.GetExpr());
		}

		public virtual string GetFormulaText(SqlFormulaColumn formula) {
			return base.RenderFormulaColumn(formula);
		}

		public virtual string GetArrayLiteral(SqlExpressionList list) {
			return base.RenderExpression(list);
		}

		/// <summary>A value; a parameter with a bound value is written as that value.</summary>
		public virtual string GetValueLiteral(SqlValueExpression value) {
			if (value.IsParameter() && value.IsEvaluatable()) {
				return RenderValue(value.GetValue());
			}
			return base.RenderValueExpression(value);
		}

		public virtual string GetConditionText(SqlConditionNode condition) {
			return base.RenderCondition(condition);
		}

		public virtual string BuildInsertSql() {
			return base.RenderInsert((SqlXsertStatement)bqf);
		}

		public virtual string BuildUpdateSet(SqlCollection<SqlColumn> columns) {
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < columns.Size(); i++) {
				SqlColumn column = columns.Get(i);
				text.Append(i == 0 ? "" : ", ").Append(mO(column)).Append(" = ").Append(mq(column.GetValueExpr()));
			}
			return text.ToString();
		}

		public virtual string BuildUpdateSql() {
			StringBuilder text = new StringBuilder("UPDATE ").Append(K).Append(" SET ").Append(BuildUpdateSet(bqf.GetColumns()));
			if (M.N() > 0) {
				text.Append(" WHERE ").Append(M);
			}
			return text.ToString();
		}

		public virtual string BuildDeleteSql() {
			StringBuilder text = new StringBuilder("DELETE FROM ").Append(K);
			if (M.N() > 0) {
				text.Append(" WHERE ").Append(M);
			}
			return text.ToString();
		}

		public virtual SqlBuilder CreateBuilder(Dialect dialect) {
			return CreateBuilder("");
		}

		public virtual SqlBuilder CreateBuilder(string product) {
			return CreateBuilderFor(product);
		}

		public virtual SqlBuilder CreateBuilderFor(string product) {
			return new SqlBuilder(DialectProcessor);
		}

		// The engine's node writers, through the methods above.

		public override string RenderExpression(SqlExpression e) {
			if (e is SqlConstantColumn) {
				return GetConstantLiteral((SqlConstantColumn)e);
			}
			if (e is SqlExpressionList) {
				return GetArrayLiteral((SqlExpressionList)e);
			}
			if (e is SqlConditionNode) {
				return GetConditionText((SqlConditionNode)e);
			}
			return base.RenderExpression(e);
		}

		public override string RenderFormulaColumn(SqlFormulaColumn column) {
			return GetFormulaText(column);
		}

		public override string RenderColumnReference(SqlColumn c) {
			return c is SqlGeneralColumn ? GetColumnReference((SqlGeneralColumn)c) : base.RenderColumnReference(c);
		}

		public override string RenderValueExpression(SqlValueExpression e) {
			return GetValueLiteral(e);
		}

		public override string RenderCondition(SqlConditionNode node) {
			return GetConditionText(node);
		}

		public override string RenderSelectColumn(SqlColumn c) {
			return GetColumnSelection(c);
		}

		public override string RenderTable(SqlTable t) {
			return GetTableSource(t);
		}
	}

	/// <summary>ParameterExpressions.IsParameter: whether an expression is a parameter (written by the engine's rules).</summary>
	internal static class ParameterExpressions {
		public static bool IsParameter(SqlExpression expression) {
			return expression is SqlValueExpression && ((SqlValueExpression)expression).IsParameter();
		}
	}

	/// <summary>The part's names for its query writers' calls.</summary>
	internal static class BuilderExtensions {
		/// <summary>Writes an expression (a function's argument).</summary>
		public static string FormatExpression(this CouchbaseQueryBuilder builder, SqlExpression expression) {
			return builder.mq(expression);
		}

		/// <summary>Whether the writer works with TTL (its enhanced SQL flag).</summary>
		public static void F(this N1qlDmlWriter writer, bool enabled) {
			writer.SetEnhancedSql2(enabled);
		}
	}
}

/// <summary>The builder of the analytics service's statements (SQL++), quoting names as the query service does.</summary>
internal class CouchbaseQueryBuilder : EvdeFen.Sql.SqlBuilder {
	public CouchbaseQueryBuilder() : base(new Couchbase.Provider.CouchbaseRebuildOptions()) {
		SetBuildOptions(GetDialectProcessor().GetRebuildOptions());
	}

	public override string GetDialect() {
		return "SQL++";
	}
}
