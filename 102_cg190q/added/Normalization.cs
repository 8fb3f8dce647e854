using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace cg190q {
	/// <summary>A step of a statement's normalization (UC), handing it on to the next step; o collects the warnings.</summary>
	internal abstract class NormalizationStep {
		protected internal readonly NormalizationStep next;
		protected internal readonly IList<Exception> o;

		protected NormalizationStep(NormalizationStep next, IList<Exception> warnings) {
			this.next = next;
			o = warnings ?? new List<Exception>();
		}

		public virtual void UC(SqlStatement statement, IDataMetadata metadata) {
			if(next != null) {
				next.UC(statement, metadata);
			}
		}
	}

	/// <summary>A rewrite of expressions: UU tells whether an expression (with its parent) is rewritten, UV gives its rewrite.</summary>
	internal interface IExpressionRewrite {
		bool UU(SqlExpression expression, SqlExpression parent);
		SqlExpression UV(SqlExpression expression, SqlExpression parent);
	}

	/// <summary>How a statement's tables are listed (SqlUtilities.GetTables): derived tables too, or its named tables only.</summary>
	internal sealed class TableListingOptions {
		public readonly bool IncludeDerived;

		public TableListingOptions(bool includeDerived) {
			IncludeDerived = includeDerived;
		}
	}

	/// <summary>
	/// Visits a statement before a step qualifies its columns: the query of each derived table goes through the step
	/// first (a failure is kept in the warnings), and a named table without an alias takes its name as its alias.
	/// </summary>
	internal sealed class Dl : ISqlQueryVisitor {
		private readonly NormalizationStep step;
		private readonly IList<Exception> warnings;
		private readonly IDataMetadata metadata;

		public Dl(NormalizationStep step, IList<Exception> warnings, IDataMetadata metadata) {
			this.step = step;
			this.warnings = warnings;
			this.metadata = metadata;
		}

		public void Visit(SqlStatement statement) {
			foreach(SqlTable table in statement.GetTables()) {
				Visit(table);
			}
		}

		public void Visit(SqlTable table) {
			if(table.IsNestedQueryTable()) {
				try {
					step.UC(table.GetQuery(), metadata);
				} catch(Exception e) {
					warnings.Add(e);
				}
			} else if(table.GetAlias() == null) {
				table.SetAlias(table.GetName());
			}
		}

		public void Visit(SqlColumn column) { }
		public void Visit(SqlConditionNode criteria) { }
		public void Visit(SqlCommonTableExpression commonTableExpr) { }
	}

	/// <summary>
	/// Rewrites expression trees (i): an expression the rewrite takes (IExpressionRewrite.UU) is replaced by its rewrite, the others are
	/// walked into; a node whose parts changed is copied with the new parts, an unchanged one is given back as it is.
	/// M puts a rewritten join in a FROM list.
	/// </summary>
	internal static class ExpressionRewriter {
		public static SqlExpression i(SqlExpression expression, SqlExpression parent, IExpressionRewrite rewrite) {
			if(expression == null) {
				return null;
			}
			if(rewrite.UU(expression, parent)) {
				return rewrite.UV(expression, parent);
			}
			if(expression is SqlCondition) {
				SqlCondition condition = (SqlCondition)expression;
				SqlConditionNode left = (SqlConditionNode)i(condition.GetLeft(), expression, rewrite);
				SqlConditionNode right = (SqlConditionNode)i(condition.GetRight(), expression, rewrite);
				return left == condition.GetLeft() && right == condition.GetRight() ? expression : new SqlCondition(left, condition.GetLogicOp(), right);
			}
			if(expression is SqlConditionNot) {
				SqlConditionNode inner = (SqlConditionNode)i(((SqlConditionNot)expression).GetCondition(), expression, rewrite);
				return inner == ((SqlConditionNot)expression).GetCondition() ? expression : new SqlConditionNot(inner);
			}
			if(expression is SqlCriteria) {
				SqlCriteria criteria = (SqlCriteria)expression;
				SqlExpression left = i(criteria.GetLeft(), expression, rewrite);
				SqlExpression right = i(criteria.GetRight(), expression, rewrite);
				if(left == criteria.GetLeft() && right == criteria.GetRight()) {
					return expression;
				}
				SqlCriteria copy = (SqlCriteria)criteria.Clone();
				copy.SetLeft(left);
				copy.SetRight(right);
				return copy;
			}
			if(expression is SqlOperationExpression) {
				SqlOperationExpression operation = (SqlOperationExpression)expression;
				SqlExpression left = i(operation.GetLeft(), expression, rewrite);
				SqlExpression right = i(operation.GetRight(), expression, rewrite);
				return left == operation.GetLeft() && right == operation.GetRight() ? expression : new SqlOperationExpression(operation.GetOperator(), left, right);
			}
			if(expression is SqlFormulaColumn) {
				SqlFormulaColumn formula = (SqlFormulaColumn)expression;
				bool changed = false;
				SqlCollection<SqlExpression> parameters = new SqlCollection<SqlExpression>();
				foreach(SqlExpression parameter in formula.GetParameters()) {
					SqlExpression rewritten = i(parameter, expression, rewrite);
					changed |= rewritten != parameter;
					parameters.Add(rewritten);
				}
				return changed ? new SqlFormulaColumn(formula.GetColumnName(), formula.GetAlias(), parameters) : expression;
			}
			return expression;
		}

		/// <summary>
		/// Puts a rewritten join in the FROM list that starts at table: the joined table takes the new join's kind and
		/// condition. The engine links a FROM list's tables itself, so the list keeps its first table.
		/// </summary>
		public static SqlTable M(SqlTable table, SqlJoin join, SqlJoin rewritten) {
			rewritten.GetTable().SetJoin(rewritten.GetJoinType(), rewritten.GetCondition());
			return table;
		}
	}

	/// <summary>Walks a join query (Modify); b gives the error that stopped the walk, if any.</summary>
	internal sealed class zJ : SqlModifier {
		private Exception error;

		public zJ(SqlSelectStatement statement, IDataMetadata metadata) {
		}

		public override bool Modify(SqlParser parser) {
			try {
				return base.Modify(parser);
			} catch(Exception e) {
				error = e;
				return false;
			}
		}

		public Exception b() {
			return error;
		}
	}

	/// <summary>Whether a select list has a column other than a plain one (c): a wildcard, a formula, a sub-query.</summary>
	internal static class zS {
		public static bool c(SqlCollection<SqlColumn> columns) {
			foreach(SqlColumn column in columns) {
				if(!(column is SqlGeneralColumn)) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>Statement helpers of the normalizations: FetchElement gathers the elements a comparer matches, GetTables a statement's tables.</summary>
	internal static class SqlUtilities {
		public static void FetchElement<T>(SqlCollection<T> source, SqlCollection<T> found, ISqlElementComparable<T> comparer) where T : ISqlElement {
			foreach(T element in source) {
				if(comparer.CompareTo(element) == 0) {
					found.Add(element);
				}
			}
		}

		public static SqlCollection<SqlTable> GetTables(SqlStatement statement, TableListingOptions options) {
			SqlCollection<SqlTable> tables = new SqlCollection<SqlTable>();
			foreach(SqlTable table in statement.GetTables()) {
				if(options.IncludeDerived || table.IsSourceTable()) {
					tables.Add(table);
				}
			}
			return tables;
		}
	}
}
