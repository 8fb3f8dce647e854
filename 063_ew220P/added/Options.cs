using System.Collections.Generic;
using EvdeFen.Sql;

namespace ew220P
{
	/// <summary>The paging modes: o, by a next-page mark (rows@next) that the operation's last row carries.</summary>
	internal enum fAv
	{
		o
	}

	/// <summary>
	/// Checks a connection's settings (xW) before an operation reads them: g(name) tells whether one is set, b whether
	/// one is set (trimmed; an error when required and not), f sets a default (an error when required and not set or
	/// not among the allowed values), J marks API-key sign-in; cgw is the sign-in the settings give.
	/// </summary>
	internal abstract class ConnectionSettingsValidatorBase
	{
		internal enum SignInKind
		{
			None,
			Basic,
			ApiKey
		}

		protected internal SignInKind cgw = SignInKind.None;
		private NamedValues properties;

		public abstract void xW(OperationContext metaData, IDataConnection connection, NamedValues properties);

		protected void g(OperationContext metaData, IDataConnection connection, NamedValues properties) {
			this.properties = properties;
		}

		protected bool g(string name) {
			return !vm.ec(properties.Rj(name));
		}

		protected bool b(string name, bool required, bool trim) {
			string value = properties.Rj(name);
			if (trim && value != null) {
				value = value.Trim();
				properties.pR(name, value);
			}
			if (required && vm.ec(value)) {
				throw AfS.b("500", "The {0} connection property is required.", name);
			}
			return !vm.ec(value);
		}

		protected void f(string name, bool required, string[] allowed, bool trim, string defaultValue) {
			if (!b(name, required && defaultValue == null, trim)) {
				properties.pR(name, defaultValue);
			} else if (allowed != null && !System.Array.Exists(allowed, a => vm.RP(a, properties.Rj(name)))) {
				throw AfS.b("500", "The value '{0}' of the {1} connection property is not one of {2}.", properties.Rj(name), name, string.Join(", ", allowed));
			}
		}

		/// <summary>Marks the request settings for sign-in with the API key.</summary>
		protected void J() {
			properties.pR("authscheme", "apikey");
		}
	}

	/// <summary>
	/// Options that depend on the connection's settings: Initialize registers named option sets (Q), pB names the set
	/// in force for the connection (null: none), GetConfig reads an option from it.
	/// </summary>
	internal abstract class ProviderOptionsExtensionBase : IProviderOptionsExtension
	{
		internal IDataConnection Connection;
		private readonly Dictionary<string, DbOptionBuilder> sets = new Dictionary<string, DbOptionBuilder>();

		public abstract void Initialize();

		protected internal abstract string pB();

		protected void Q(string name, DbOptionBuilder options) {
			sets[name] = options;
		}

		public IDataConnection GetConnection() {
			return Connection;
		}

		public IDataConnection GetDataConnection() {
			return Connection;
		}

		public object GetConfig(DbOptions option) {
			string name = pB();
			DbOptionBuilder options;
			return name != null && sets.TryGetValue(name, out options) ? options.GetConfigAsObject(option) : null;
		}
	}

	/// <summary>
	/// The query evaluation: a query runs complete when its WHERE (uB) and each ORDER BY item (uc) can be handed to
	/// the source (the parts bcs names); bdd is the connection, Q the query being checked.
	/// </summary>
	internal abstract class QueryEvaluatorBase : IQueryEvaluation
	{
		public static readonly OperationRank[] bcs = new OperationRank[] { OperationRank.Where, OperationRank.OrderBy };

		protected internal IDataConnection bdd;
		protected internal SQLQuery Q;

		protected internal virtual bool uB(SqlConditionNode criteria) {
			return false;
		}

		protected internal virtual bool uc(SqlOrderSpec orderSpec) {
			return false;
		}

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			Q = query;
			Result result = new Result(query);
			SqlStatement statement = query.GetQuery().GetStatement();
			if (statement.GetCriteria() != null && !uB(statement.GetCriteria())) {
				result.Add(OperationRank.Where, statement.GetCriteria());
			}
			if (statement is SqlQueryStatement) {
				foreach (SqlOrderSpec order in ((SqlQueryStatement)statement).GetOrderBy()) {
					if (!uc(order)) {
						result.Add(OperationRank.OrderBy, order);
					}
				}
			}
			return result;
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			Q = query;
			return new Result(query);
		}

		public IDataConnection GetConnection() {
			return bdd;
		}

		public void SetConnection(IDataConnection connection) {
			bdd = connection;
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
	/// The shared CREATESCHEMA operation, which writes a table's schema by running the script the provider names
	/// (DbOptions CreateSchemaCommandScriptFiles). No part holds the script runner, so it refuses.
	/// </summary>
	internal class CreateSchemaOperation : IOperation
	{
		public void FB(OperationContext context) {
			throw AfS.b("500", "CREATESCHEMA needs the schema script runner, which this build does not hold.");
		}

		public string Fj() {
			return null;
		}
	}
}
