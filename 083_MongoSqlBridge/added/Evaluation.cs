using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>What part of a query the server runs: the state, the elements left to the client.</summary>
	internal sealed class EvaluationResult : IQueryEvaluationResult {
		private readonly ResultInfo info;
		private readonly SQLQuery query;
		private readonly ItemList<object> unsupported;

		public EvaluationResult(ResultInfo info, SQLQuery query, ItemList<object> unsupported) {
			this.info = info;
			this.query = query;
			this.unsupported = unsupported;
		}

		public ResultInfo GetResultInfo() {
			return info;
		}

		public SQLQuery GetExecutableQuery() {
			return query;
		}

		public ItemList<object> GetUnsupportedElements() {
			return unsupported;
		}

		public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
			return new KeyValueMap<OperationRank, ItemList<object>>();
		}

		public KeyValueMap<object, object> GetExecutionTips() {
			return new KeyValueMap<object, object>();
		}
	}

	/// <summary>
	/// Decides how much of a query the server runs: a SELECT's table, columns, criteria (each comparison),
	/// ORDER BY items and other expressions go through the hooks, which leave what they refuse to the client
	/// (h) and lower the state (r) to Partial or None. UPDATE and DELETE run whole.
	/// </summary>
	internal abstract class cIh : IQueryEvaluation {
		/// <summary>The connection the query runs on.</summary>
		protected internal IDataConnection btc;
		private ResultInfo state = ResultInfo.Complete;
		private ItemList<object> unsupported = new ItemList<object>();
		private SQLQuery current;

		public IDataConnection GetConnection() {
			return btc;
		}

		public void SetConnection(IDataConnection connection) {
			btc = connection;
		}

		public virtual IQueryEvaluationResult CanExecute(SQLQuery query) {
			current = query;
			state = ResultInfo.Complete;
			unsupported = new ItemList<object>();
			SqlStatement statement = query.GetQuery().GetStatement();
			return statement is SqlQueryStatement ? EvaluateSelect((SqlQueryStatement)statement) : CanExecuteCUD(query);
		}

		public virtual IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return r(ResultInfo.Complete);
		}

		/// <summary>Puts the statement's parts through the hooks.</summary>
		protected internal virtual IQueryEvaluationResult EvaluateSelect(SqlQueryStatement statement) {
			if (statement.GetTable() != null) {
				CanPushTable(statement.GetTable());
			}
			foreach (SqlColumn column in statement.GetColumns()) {
				CanPushColumn(column);
			}
			if (statement.GetCriteria() != null) {
				PushCriteria(statement.GetCriteria());
			}
			SqlCollection<SqlOrderSpec> order = statement.GetOrderBy();
			if (order != null) {
				foreach (SqlOrderSpec spec in order) {
					CanPushOrder(spec);
				}
			}
			SqlCollection<SqlExpression> groupBy = statement.GetGroupBy();
			if (groupBy != null) {
				foreach (SqlExpression expression in groupBy) {
					CanPushExpression(expression);
				}
			}
			return r(state);
		}

		private void PushCriteria(SqlExpression node) {
			if (node is SqlCondition) {
				PushCriteria(((SqlCondition)node).GetLeft());
				PushCriteria(((SqlCondition)node).GetRight());
			} else {
				CanPushCriteria(node);
			}
		}

		protected internal virtual bool CanPushColumn(SqlColumn column) {
			return true;
		}

		protected internal virtual bool CanPushCriteria(SqlExpression expression) {
			return true;
		}

		protected internal virtual bool CanPushTable(SqlTable table) {
			return true;
		}

		protected internal virtual bool CanPushExpression(SqlExpression expression) {
			return true;
		}

		protected internal virtual bool CanPushOrder(SqlOrderSpec order) {
			return true;
		}

		/// <summary>Sets the state and gives the result so far.</summary>
		protected internal IQueryEvaluationResult r(ResultInfo info) {
			state = info;
			return new EvaluationResult(state, current, unsupported);
		}

		/// <summary>Leaves the element to the client.</summary>
		protected internal void h(object element) {
			unsupported.Add(element);
		}
	}

	/// <summary>
	/// Decides how much of a query on an array of a collection, or a join, the server runs: joins, join
	/// criteria, columns, criteria and other expressions go through the hooks, which leave what they refuse to
	/// the client (S) and set the state (y).
	/// </summary>
	internal abstract class cIr : IQueryEvaluation {
		/// <summary>The connection the query runs on.</summary>
		protected internal IDataConnection bsn;
		private ResultInfo state = ResultInfo.Complete;
		private ItemList<object> unsupported = new ItemList<object>();

		public IDataConnection GetConnection() {
			return bsn;
		}

		public void SetConnection(IDataConnection connection) {
			bsn = connection;
		}

		public virtual IQueryEvaluationResult CanExecute(SQLQuery query) {
			unsupported = new ItemList<object>();
			SqlQueryStatement select = query.GetQuery().GetSelect();
			if (select != null) {
				bool join = select.GetTable() != null && select.GetTable().GetJoin() != null;
				if (join) {
					SqlJoin sqlJoin = select.GetTable().GetJoin();
					if (CanPushJoin(sqlJoin) && sqlJoin.GetCondition() != null) {
						CanPushJoinCriteria(sqlJoin.GetCondition());
					}
				}
				foreach (SqlColumn column in select.GetColumns()) {
					if (join) {
						CanPushJoinColumn(column);
					} else {
						CheckColumnPushdown(column);
					}
				}
				if (select.GetCriteria() != null) {
					if (join) {
						CanPushJoinCriteria(select.GetCriteria());
					} else {
						RejectCriteriaExpression(select.GetCriteria());
					}
				}
				SqlCollection<SqlOrderSpec> order = select.GetOrderBy();
				if (order != null) {
					foreach (SqlOrderSpec spec in order) {
						RejectExpression(spec.GetExpr());
					}
				}
			}
			return new EvaluationResult(state, query, unsupported);
		}

		public virtual IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new EvaluationResult(ResultInfo.Complete, query, new ItemList<object>());
		}

		protected internal virtual bool CheckColumnPushdown(SqlColumn column) {
			return true;
		}

		/// <summary>Whether the server runs the criteria (it does unless a checker says otherwise).</summary>
		protected internal virtual bool RejectCriteriaExpression(SqlExpression expression) {
			return true;
		}

		protected internal virtual bool RejectExpression(SqlExpression expression) {
			return true;
		}

		protected internal virtual bool CanPushJoinCriteria(SqlExpression expression) {
			return true;
		}

		protected internal virtual bool CanPushJoin(SqlJoin join) {
			return true;
		}

		protected internal virtual bool CanPushJoinColumn(SqlColumn column) {
			return true;
		}

		/// <summary>Sets the state.</summary>
		protected internal void y(ResultInfo info) {
			state = info;
		}

		/// <summary>Leaves the element to the client.</summary>
		protected internal void S(object element) {
			unsupported.Add(element);
		}
	}
}
