/*
 * Decides whether a WHERE clause must be re-evaluated locally after the API filter. Ig records the
 * query so that IU can look up its table's columns. IU reports true only when an ANDed
 * TotalTimeUnit comparison has a value other than second, since the URL builder sends seconds by
 * default.
 */
namespace fm220u {
	internal class SurveyMonkeyQueryEvaluation: QueryEvaluationBase {
		/// <summary>
		/// Any exception thrown during the check is swallowed, and whatever the flag held at that
		/// point is returned.
		/// </summary>
		protected internal override bool IU(EvdeFen.Sql.SqlExpression d) {
			requiresLocalEvaluation = false;
			try {
				CheckCriteria(d, QueryHelpers.h(bfz, query.GetTableName()));
			} catch (System.Exception) {
			}
			return requiresLocalEvaluation;
		}
		protected internal override EvdeFen.Sql.IQueryEvaluationResult Ig(EvdeFen.Sql.SqlQueryStatement d) {
			query = d;
			EvdeFen.Sql.IQueryEvaluationResult result = base.Ig(d);
			return result;
		}
		/// <summary>
		/// Only AND nodes are descended, so comparisons under an OR never force local evaluation.
		/// </summary>
		private void CheckCriteria(EvdeFen.Sql.SqlExpression expression, ColumnList columns) {
			if (expression is EvdeFen.Sql.SqlCondition) {
				EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)expression;
				if (condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And) {
					CheckCriteria(condition.GetLeft(), columns);
					CheckCriteria(condition.GetRight(), columns);
				}
				return;
			}
			if (!(expression is EvdeFen.Sql.SqlCriteria)) {
				return;
			}
			EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)expression;
			ComparisonSide column = new ComparisonSide();
			ComparisonSide value = new ComparisonSide();
			EvdeFen.Sql.ComparisonType op = criteria.GetOperator();
			if (!QueryHelpers.d(criteria, column, value, columns, op, "other:internalname")) {
				return;
			}
			if (MP.Bg(column.R, "TotalTimeUnit") && !MP.Bg(value.R, "second")) {
				requiresLocalEvaluation = true;
			}
		}
		private EvdeFen.Sql.SqlQueryStatement query;

		private bool requiresLocalEvaluation;
	}
}
