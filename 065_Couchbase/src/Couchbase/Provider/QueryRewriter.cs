/*
 * Rewrites a parsed statement in three passes in a fixed order: wrapping a row count over a join,
 * turning a HAVING row-count test into DISTINCT, and qualifying column aliases in join queries.
 * Each pass returns its input unchanged or a modified clone, so the caller's statement is never
 * changed in place. Each pass is wrapped on its own, so an exception in one keeps the previous
 * result and the later passes still run. IsRowCount, IsZero and ContainsAggregate classify
 * expressions for the first two passes.
 */
using System;
using EvdeFen.Sql;

namespace Couchbase.Provider {
	class QueryRewriter {
		public static SqlQueryStatement Rewrite(SqlQueryStatement statement) {
			SqlQueryStatement result = statement;
			try {
				result = RewriteCountOverJoin(result);
			} catch (Exception) {
			}
			try {
				result = RewriteHavingAsDistinct(result);
			} catch (Exception) {
			}
			try {
				result = QualifyJoinColumnAliases(result);
			} catch (Exception) {
			}
			return result;
		}

		/// <summary>
		/// In a join query, every general column that has an alias gets the alias of its resolved
		/// table prepended; for example, alias total on a table aliased o becomes o.total. Other
		/// columns are copied unchanged, and the statement is cloned only when at least one alias
		/// changed.
		/// </summary>
		private static SqlQueryStatement QualifyJoinColumnAliases(SqlQueryStatement statement) {
			if (statement.IsJoinQuery()) {
				bool changed = false;
				SqlSelectStatement select = (SqlSelectStatement) statement;
				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				foreach (SqlColumn column in select.GetColumns()) {
					if (column is SqlGeneralColumn && column.GetAlias() != null) {
						changed = true;
						SqlGeneralColumn general = (SqlGeneralColumn) column;
						SqlTable table = CouchbaseContext.ResolveTable(statement, general.GetTable());
						String alias = table.GetAlias() + "." + general.GetAlias();
						columns.Add(new SqlGeneralColumn(general.GetTable(), general.GetColumnName(), alias, general.GetExpr(), true));
					}
					else {
						columns.Add(column);
					}
				}
				if (changed) {
					select = (SqlSelectStatement) select.Clone();
					select.SetColumns(columns);
					return select;
				}
			}
			return statement;
		}

		/// <summary>
		/// Turns a select with no GROUP BY and no aggregate in its column list, whose HAVING is
		/// exactly COUNT(*) &gt; 0 or 0 &lt; COUNT(*), into SELECT DISTINCT with no HAVING. For
		/// example, SELECT a FROM t HAVING COUNT(*) &gt; 0 becomes SELECT DISTINCT a FROM t.
		/// Compound HAVING conditions are not SqlCriteria and are left alone.
		/// </summary>
		private static SqlQueryStatement RewriteHavingAsDistinct(SqlQueryStatement statement) {
			if (statement is SqlSelectStatement) {
				SqlSelectStatement select = (SqlSelectStatement) statement;
				if (select.GetGroupBy() != null && select.GetGroupBy().Size() > 0) {
					return select;
				}
				foreach (SqlColumn column in select.GetColumns()) {
					if (ContainsAggregate(column, true)) {
						return select;
					}
				}
				SqlConditionNode having = select.GetHavingClause();
				if (null == having) {
					return select;
				}
				if (false == having is SqlCriteria) {
					return select;
				}
				SqlCriteria criteria = (SqlCriteria) having;
				bool isDistinct = false;
				SqlExpression left = criteria.GetLeft();
				SqlExpression right = criteria.GetRight();
				// The operator has to match the side the count sits on: BIGGER with the count on
				// the left, SMALLER with it on the right. Any other operator, such as >=, leaves
				// isDistinct false.
				if (IsRowCount(left) && IsZero(right)) {
					isDistinct = criteria.GetOperator() == ComparisonType.BIGGER;
				} else if (IsZero(left) && IsRowCount(right)) {
					isDistinct = criteria.GetOperator() == ComparisonType.SMALLER;
				}
				if (!isDistinct) {
					return select;
				}
				select = (SqlSelectStatement) select.Clone();
				select.SetDistinct(true);
				select.SetHavingClause(null);
				return select;
			}
			return statement;
		}

		/// <summary>
		/// Applies only when there is no GROUP BY or ORDER BY, the table joins or is a
		/// function-value, nested-join or nested-query table, and every selected column is a row
		/// count. Any failed test returns the input unchanged.
		/// </summary>
		private static SqlQueryStatement RewriteCountOverJoin(SqlQueryStatement statement) {
			if (statement is SqlSelectStatement) {
				SqlSelectStatement select = (SqlSelectStatement) statement;
				if (select.GetGroupBy() != null && select.GetGroupBy().Size() > 0) {
					return select;
				}
				if (select.GetOrderBy() != null && select.GetOrderBy().Size() > 0) {
					return select;
				}
				SqlTable table = select.GetTable();
				if (null == table) {
					return select;
				}
				if (!table.HasJoin() && !table.IsFunctionValueTable() && !table.IsNestedJoinTable() && !table.IsNestedQueryTable()) {
					return select;
				}
				foreach (SqlColumn column in select.GetColumns()) {
					try {
						if (!IsRowCount(column)) {
							return select;
						}
					} catch (Exception) {
						return select;
					}
				}
				SqlCriteria criteria = null;
				if (select.GetHavingClause() != null) {
					// A HAVING that cannot be restated against inner_count cancels the whole
					// rewrite.
					criteria = RewriteCountCriteria(select.GetHavingClause(), "inner_count");
					if (criteria == null) {
						return statement;
					}
				}
				// For SELECT COUNT(*) AS n FROM a JOIN b HAVING COUNT(*) > 5, the inner clone
				// becomes SELECT COUNT(*) AS inner_count over the same join. The outer clone
				// selects inner_count AS n from it under the name _evdefen_normalizer_ plus the
				// table alias, with criteria inner_count > 5.
				SqlSelectStatement inner = (SqlSelectStatement) select.Clone();
				inner.SetHavingClause(null);
				SqlCollection<SqlColumn> innerColumns = new SqlCollection<SqlColumn>();
				innerColumns.Add(CreateCountColumn("inner_count"));
				inner.SetColumns(innerColumns);
				SqlSelectStatement outer = (SqlSelectStatement) select.Clone();
				outer.SetHavingClause(null);
				SqlTable innerTable = new SqlTable((SqlQueryStatement) inner, "_evdefen_normalizer_" + table.GetAlias());
				outer.SetTable(innerTable);
				SqlCollection<SqlColumn> outerColumns = new SqlCollection<SqlColumn>();
				foreach (SqlColumn column in select.GetColumns()) {
					outerColumns.Add(new SqlGeneralColumn("inner_count", column.GetAlias()));
				}
				outer.SetColumns(outerColumns);
				// The outer clone's own criteria are replaced by the restated HAVING, or by null,
				// because the original filtering stays in the inner query.
				outer.SetCriteria(criteria);
				return outer;
			}
			return statement;
		}


		/// <summary>
		/// Builds COUNT(*) under the given alias, the only column of the inner query.
		/// </summary>
		private static SqlFormulaColumn CreateCountColumn(String alias) {
			SqlGeneralColumn wildcard = new SqlWildcardColumn();
			SqlCollection<SqlExpression> parameters = new SqlCollection<SqlExpression>();
			parameters.Add(wildcard);
			SqlFormulaColumn count = new SqlFormulaColumn("COUNT", alias, parameters);
			return count;
		}

		/// <summary>
		/// Restates a single comparison between a row count and a constant numeric operand as a
		/// comparison on the named column. The operand stays on its original side, so 5 &lt;
		/// COUNT(*) becomes 5 &lt; inner_count. Returns null when the condition is not a single
		/// criteria, the formula is not a row count, or the operand does not evaluate to a NUMBER.
		/// </summary>
		private static SqlCriteria RewriteCountCriteria(SqlConditionNode condition, String columnName) {
			if (!(condition is SqlCriteria)) {
				return null;
			}
			SqlCriteria criteria = (SqlCriteria) condition;
			SqlFormulaColumn formula;
			SqlExpression operand;
			if (criteria.GetLeft() is SqlFormulaColumn) {
				formula = (SqlFormulaColumn) criteria.GetLeft();
				operand = criteria.GetRight();
			}
			else {
				formula = (SqlFormulaColumn) criteria.GetRight();
				operand = criteria.GetLeft();
			}
			if (!IsRowCount(formula)) {
				return null;
			}
			if (!operand.IsEvaluatable()) {
				return null;
			}
			SqlValue value = operand.Evaluate();
			if (value.GetValueType() != SqlValueType.NUMBER) {
				return null;
			}
			if (criteria.GetLeft() is SqlFormulaColumn) {
				return new SqlCriteria(new SqlGeneralColumn(columnName), criteria.GetOperator(), operand);
			}
			else {
				return new SqlCriteria(operand, criteria.GetOperator(), new SqlGeneralColumn(columnName));
			}
		}

		/// <summary>
		/// Matches SUM(1), COUNT(*) and COUNT of any evaluatable constant whose value type is not
		/// NULL, such as COUNT(1). COUNT of a nested formula, and COUNT of a column that cannot be
		/// evaluated, are not matched. Names are compared after ToUpper, so lowercase count also
		/// matches.
		/// </summary>
		private static bool IsRowCount(SqlExpression expression) {
			if (!(expression is SqlFormulaColumn)) {
				return false;
			}
			SqlFormulaColumn formula = (SqlFormulaColumn) expression;
			String name = formula.GetColumnName().ToUpper();
			SqlCollection<SqlExpression> parameters = formula.GetParameters();
			SqlExpression parameter;
			if (name.Equals("SUM") && parameters.Size() == 1) {
				parameter = parameters.Get(0);
				return parameter.IsEvaluatable() && parameter.Evaluate().GetValueAsInt(0) == 1;
			}
			if (name.Equals("COUNT") && parameters.Size() == 1) {
				parameter = parameters.Get(0);
				if (parameter is SqlFormulaColumn) {
					return false;
				}
				if (parameter is SqlWildcardColumn) {
					return true;
				}
				if (!parameter.IsEvaluatable()) {
					return false;
				}
				SqlValue value = parameter.Evaluate();
				return value.GetValueType() != SqlValueType.NULL;
			}
			return false;
		}

		/// <summary>
		/// Aggregate names are matched after ToLower. With recursive set, the parameters of
		/// non-aggregate formulas are searched too, so ROUND(AVG(x)) counts as containing an
		/// aggregate. Expressions that are not formula columns always return false.
		/// </summary>
		public static bool ContainsAggregate(SqlExpression expression, bool recursive) {
			if (expression is SqlFormulaColumn) {
				SqlFormulaColumn formula = (SqlFormulaColumn) expression;
				String name = formula.GetColumnName().ToLower();
				bool isAggregate = name.Equals("avg") || name.Equals("count") || name.Equals("max") || name.Equals("min") || name.Equals("sum") || name.Equals("array_agg");
				if (isAggregate) {
					return true;
				}
				if (recursive) {
					foreach (SqlExpression parameter in formula.GetParameters()) {
						if (ContainsAggregate(parameter, true)) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True only for an evaluatable expression of NUMBER type whose GetValueAsInt(0) is 0.
		/// </summary>
		private static bool IsZero(SqlExpression expression) {
			if (!expression.IsEvaluatable()) {
				return false;
			}
			SqlValue value = expression.Evaluate();
			if (value.GetValueType() != SqlValueType.NUMBER) {
				return false;
			}
			return value.GetValueAsInt(0) == 0;
		}
	}
}
