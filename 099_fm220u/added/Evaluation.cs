using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace fm220u {
	/// <summary>
	/// The query evaluation (SurveyMonkeyQueryEvaluation): Ig lists what the request does not take of a query statement, for the data access
	/// to apply to the rows that come back: each AND part of its WHERE that the request sends no filter for (a column's
	/// other:filtername with the operator in its other:filterOperator), every part where IU says the WHERE needs
	/// evaluating locally; its ORDER BY, OFFSET and a DISTINCT or COUNT select list. bfz is the connection.
	/// </summary>
	internal abstract class QueryEvaluationBase : IQueryEvaluation {
		protected internal IDataConnection bfz;

		protected internal virtual bool IU(SqlExpression criteria) {
			return false;
		}

		protected internal virtual IQueryEvaluationResult Ig(SqlQueryStatement statement) {
			Result result = new Result();
			if(statement.GetCriteria() != null) {
				bool local = IU(statement.GetCriteria());
				ColumnList columns = QueryHelpers.h(bfz, statement.GetTableName());
				foreach(SqlConditionNode part in AndParts(statement.GetCriteria())) {
					SqlCriteria criteria = part as SqlCriteria;
					ComparisonSide column = new ComparisonSide();
					bool known = criteria != null && QueryHelpers.d(criteria, column, new ComparisonSide(), columns, criteria.GetOperator(), "other:internalname");
					if(local || !known || MP.bU(column.Q.GetExtraInfo("other:filtername"))
						|| !Array.Exists(MP.Dk(column.Q.GetExtraInfo("other:filterOperator"), ","), op => MP.Bg(op, criteria.GetOperator().ToString()))) {
						result.Add(OperationRank.Where, part);
					}
				}
			}
			if(statement.GetOrderBy().Count > 0) {
				result.Add(OperationRank.OrderBy, statement.GetOrderBy());
			}
			if(statement.GetOffset() > 0) {
				result.Add(OperationRank.Offset, statement.GetOffsetExpr());
			}
			if(statement.IsDistinct() || Array.Exists<SqlColumn>(statement.GetColumns(), column => column is SqlFormulaColumn)) {
				result.Add(OperationRank.SelectListItem, statement.GetColumns());
			}
			return result;
		}

		/// <summary>The parts of a condition joined by AND (the condition itself when it is none).</summary>
		private static List<SqlConditionNode> AndParts(SqlConditionNode condition) {
			SqlCondition and = condition as SqlCondition;
			if(and == null || and.GetLogicOp() != SqlLogicalOperator.And) {
				return new List<SqlConditionNode> { condition };
			}
			List<SqlConditionNode> parts = AndParts(and.GetLeft());
			parts.AddRange(AndParts(and.GetRight()));
			return parts;
		}

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			SqlQueryStatement statement = query.GetQuery().GetStatement() as SqlQueryStatement;
			IQueryEvaluationResult result = statement == null ? new Result() : Ig(statement);
			((Result)result).Query = query;
			return result;
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			Result result = new Result();
			result.Query = query;
			return result;
		}

		public IDataConnection GetConnection() {
			return bfz;
		}

		public void SetConnection(IDataConnection connection) {
			bfz = connection;
		}

		private sealed class Result : IQueryEvaluationResult {
			internal SQLQuery Query;
			private readonly ItemList<object> elements = new ItemList<object>();
			private readonly KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();

			internal void Add(OperationRank rank, object element) {
				elements.Add(element);
				if(!operations.Contains(rank)) {
					operations.Put(rank, new ItemList<object>());
				}
				operations.Get(rank).Add(element);
			}

			public ResultInfo GetResultInfo() {
				return elements.Size() == 0 ? ResultInfo.Complete : ResultInfo.Partial;
			}

			public SQLQuery GetExecutableQuery() {
				return Query;
			}

			public ItemList<object> GetUnsupportedElements() {
				return elements;
			}

			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
				return operations;
			}

			public KeyValueMap<object, object> GetExecutionTips() {
				return new KeyValueMap<object, object>();
			}
		}
	}
}
