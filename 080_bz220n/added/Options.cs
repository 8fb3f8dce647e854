using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bz220n
{
	/// <summary>
	/// The query evaluation (DbOptions.QueryEvaluation): a SELECT runs complete on the service when its WHERE (tz) and
	/// each ORDER BY item (sv) can be handed to it; tw checks a query (bkj is the connection). v is the criteria
	/// capability the provider's options give (DbOptions.SQLCapabilityCriteria): the parts of a query it checks.
	/// </summary>
	internal abstract class QueryEvaluationBase : IQueryEvaluation
	{
		public static readonly OperationRank[] v = new OperationRank[] { OperationRank.Where, OperationRank.OrderBy };

		protected internal IDataConnection bkj;
		private SQLQuery query;

		protected internal virtual IQueryEvaluationResult tw(SqlQueryStatement statement) {
			Result result = new Result(query);
			if (statement.GetCriteria() != null && !tz(statement.GetCriteria())) {
				result.Add(OperationRank.Where, statement.GetCriteria());
			}
			foreach (SqlOrderSpec order in statement.GetOrderBy()) {
				if (!sv(order)) {
					result.Add(OperationRank.OrderBy, order);
				}
			}
			return result;
		}

		protected internal virtual bool tz(SqlExpression criteria) {
			return false;
		}

		protected internal virtual bool sv(SqlOrderSpec order) {
			return false;
		}

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			this.query = query;
			SqlQueryStatement statement = query.GetQuery().GetStatement() as SqlQueryStatement;
			return statement == null ? new Result(query) : tw(statement);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			this.query = query;
			return new Result(query);
		}

		public IDataConnection GetConnection() {
			return bkj;
		}

		public void SetConnection(IDataConnection connection) {
			bkj = connection;
		}

		private sealed class Result : IQueryEvaluationResult
		{
			private readonly SQLQuery query;
			private readonly ItemList<object> elements = new ItemList<object>();
			private readonly KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();

			public Result(SQLQuery query) {
				this.query = query;
			}

			internal void Add(OperationRank rank, object element) {
				elements.Add(element);
				if (!operations.Contains(rank)) {
					operations.Put(rank, new ItemList<object>());
				}
				operations.Get(rank).Add(element);
			}

			public ResultInfo GetResultInfo() {
				return elements.Size() == 0 ? ResultInfo.Complete : ResultInfo.Partial;
			}

			public SQLQuery GetExecutableQuery() {
				return query;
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

	/// <summary>
	/// The query slicer (DbOptions.QuerySlicer): UM registers, per table (C), the key columns a query on it may be
	/// split by. No layer of the part's chain splits queries.
	/// </summary>
	internal abstract class QuerySlicerBase
	{
		protected internal aZm<string, string[]> C = new aZm<string, string[]>();

		protected QuerySlicerBase() {
			UM();
		}

		public abstract void UM();
	}

	/// <summary>
	/// Options that depend on the connection (DbOptions.ProviderOptionsExtensionClass): Initialize registers named
	/// option sets (W), AE names the set in force, GetConfig reads an option from it (null when it has none).
	/// </summary>
	internal abstract class OptionsExtensionBase : IProviderOptionsExtension
	{
		internal IDataConnection Connection;
		private readonly Dictionary<string, DbOptionBuilder> sets = new Dictionary<string, DbOptionBuilder>();

		public abstract void Initialize();

		protected internal abstract string AE();

		protected void W(string name, DbOptionBuilder options) {
			sets[name] = options;
		}

		public IDataConnection GetDataConnection() {
			return Connection;
		}

		public object GetConfig(DbOptions option) {
			DbOptionBuilder options;
			string name = AE();
			return name != null && sets.TryGetValue(name, out options) ? options.GetConfigAsObject(option) : null;
		}
	}
}
