/*
 * CanExecute is the entry point: it takes the statement out of the query and sends a
 * SqlQueryStatement to EvaluateQuery, while any other statement goes to CanExecuteCUD, which
 * reports it whole with nothing marked. EvaluateQuery keeps the result it builds in a field. That
 * lets SetParameterResult, which subclasses can call while their overrides of IsColumnSupported or
 * IsExpressionSupported run, write tips into the result under construction. Each rejected element
 * is recorded twice: once in a flat list and once under its OperationRank.
 */
namespace fbo220A {
	using EvdeFen.Sql;

	/// <summary>
	/// The base of the provider's query evaluation: which criteria (those OData.Filter can send) and columns (plain
	/// columns) of a query go to the service; the rest is named in the result, with the parameter tips set on the way.
	/// </summary>
	internal class QueryEvaluationBase : IQueryEvaluation {
		protected internal IDataConnection connection;
		/// <summary>
		/// Holds the result of the latest EvaluateQuery call. It is null until the first call and
		/// is replaced by each later one, so SetParameterResult only works during or after an
		/// evaluation.
		/// </summary>
		private EvaluationResult result;

		public IDataConnection GetConnection() {
			return connection;
		}

		public void SetConnection(IDataConnection dataConnection) {
			connection = dataConnection;
		}

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			SqlStatement statement = query.GetQuery().GetStatement();
			return statement is SqlQueryStatement ? EvaluateQuery((SqlQueryStatement)statement) : CanExecuteCUD(query);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new EvaluationResult(query);
		}

		protected internal virtual IQueryEvaluationResult EvaluateQuery(SqlQueryStatement sqlQueryStatement) {
			// The executable query is a new SQLQuery built from the statement itself with the
			// argument 1, not the SQLQuery that was passed to CanExecute.
			result = new EvaluationResult(new SQLQuery(new SqlParser(sqlQueryStatement), 1));
			foreach (SqlColumn column in sqlQueryStatement.GetColumns()) {
				if (!IsColumnSupported(column)) {
					result.Unsupported(OperationRank.SelectListItem, column);
				}
			}
			// A statement without a WHERE clause has null criteria and adds nothing here.
			// Otherwise the whole criteria tree is checked as one expression and, if rejected,
			// recorded as a single element under Where.
			if (sqlQueryStatement.GetCriteria() != null && !IsExpressionSupported(sqlQueryStatement.GetCriteria())) {
				result.Unsupported(OperationRank.Where, sqlQueryStatement.GetCriteria());
			}
			return result;
		}

		protected internal virtual bool IsExpressionSupported(SqlExpression sqlExpression) {
			return OData.Filter(sqlExpression, null) != null;
		}

		protected internal virtual bool IsColumnSupported(SqlColumn sqlColumn) {
			return sqlColumn is SqlGeneralColumn;
		}

		protected void SetParameterResult(SqlExpression sqlExpression, EvaluateCriteriaParameterResult parameterResult) {
			// Tips are keyed by the expression object itself, so subclasses must pass the same
			// instance they were asked about.
			result.GetExecutionTips()[sqlExpression] = parameterResult;
		}

		private sealed class EvaluationResult : IQueryEvaluationResult {
			private readonly SQLQuery query;
			private readonly ItemList<object> unsupported = new ItemList<object>();
			private readonly KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();
			private readonly KeyValueMap<object, object> tips = new KeyValueMap<object, object>();

			public EvaluationResult(SQLQuery query) {
				this.query = query;
			}

			/// <summary>
			/// The per-rank list is created on the first rejection of that rank, so ranks with no
			/// rejections have no key in the map at all.
			/// </summary>
			public void Unsupported(OperationRank rank, object element) {
				unsupported.Add(element);
				if (!operations.ContainsKey(rank)) {
					operations.Put(rank, new ItemList<object>());
				}
				operations.Get(rank).Add(element);
			}

			/// <summary>
			/// Partial as soon as one element was rejected. For example, two rejected columns give
			/// Partial, with both listed in GetUnsupportedElements and under SelectListItem.
			/// </summary>
			public ResultInfo GetResultInfo() { return unsupported.Size() == 0 ? ResultInfo.Complete : ResultInfo.Partial; }
			public SQLQuery GetExecutableQuery() { return query; }
			public ItemList<object> GetUnsupportedElements() { return unsupported; }
			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return operations; }
			public KeyValueMap<object, object> GetExecutionTips() { return tips; }
		}
	}

	/// <summary>How the values of a criteria's parameter go to the service: whole (UseFull) or in chunks of Size (UsePartial).</summary>
	internal class EvaluateCriteriaParameterResult {
		public enum ParameterResultType {
			UseFull,
			UsePartial
		}

		public readonly ParameterResultType Type;
		public readonly int Size;

		public EvaluateCriteriaParameterResult(ParameterResultType type, int size) {
			Type = type;
			Size = size;
		}
	}
}
