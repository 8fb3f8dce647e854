using EvdeFen.Sql;

namespace fm220u {
	/// <summary>
	/// The query evaluation (NNa): a query runs complete on the service unless its WHERE needs evaluating locally
	/// (IU); Ig checks a query statement. bfz is the connection.
	/// </summary>
	internal abstract class zY : IQueryEvaluation {
		protected internal IDataConnection bfz;

		protected internal virtual bool IU(SqlExpression criteria) {
			return false;
		}

		protected internal virtual IQueryEvaluationResult Ig(SqlQueryStatement statement) {
			Result result = new Result();
			if(statement.GetCriteria() != null && IU(statement.GetCriteria())) {
				result.Add(OperationRank.Where, statement.GetCriteria());
			}
			return result;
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
