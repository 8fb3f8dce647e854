using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>The parts of a query the service runs itself (DbOptions.SQLCapabilityCriteria).</summary>
	internal static class UUG {
		public static readonly OperationRank[] u = new OperationRank[] { OperationRank.Where, OperationRank.OrderBy, OperationRank.Grouping, OperationRank.Limit };
	}

	/// <summary>How the provider pages (DbOptions.PagingMode): F, page after page by the offset of the next page (rows@next).</summary>
	internal static class URx {
		public const string F = "rows@next";
	}

	/// <summary>
	/// The query evaluation (DbOptions.QueryEvaluation): which parts of a SELECT the service runs. bqg is the
	/// connection, bqh the query being checked; a part is supported when the Is...Supported method of it says so,
	/// else r records it as unsupported.
	/// </summary>
	internal abstract class QueryEvaluationBase : IQueryEvaluation {
		protected internal IDataConnection bqg;
		protected internal SQLQuery bqh;
		private Result current;

		public virtual IQueryEvaluationResult CanExecute(SQLQuery query) {
			bqh = query;
			current = new Result(query);
			SqlQueryStatement select = query.GetQuery().GetStatement() as SqlQueryStatement;
			return select == null ? current : ResolveStatement(select);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			bqh = query;
			return new Result(query);
		}

		public IDataConnection GetConnection() {
			return bqg;
		}

		public void SetConnection(IDataConnection connection) {
			bqg = connection;
		}

		/// <summary>Checks a SELECT's criteria (IsExpressionSupported), HAVING (IsConditionSupported), aggregates (a COUNT of a column is never sent: the service counts records), order, offset and DISTINCT (never sent).</summary>
		protected internal virtual IQueryEvaluationResult ResolveStatement(SqlQueryStatement statement) {
			if (statement.GetCriteria() != null && !IsExpressionSupported(statement.GetCriteria())) {
				r(statement.GetCriteria(), OperationRank.Where);
			}
			SqlSelectStatement select = statement as SqlSelectStatement;
			if (select != null && select.GetHavingClause() != null && !IsConditionSupported(select.GetHavingClause())) {
				r(select.GetHavingClause(), OperationRank.Having);
			}
			foreach (SqlColumn column in statement.GetColumns()) {
				SqlFormulaColumn formula = column as SqlFormulaColumn;
				if (formula != null && (!IsAggregateSupported(column) || KeywordValidator.Oi(formula.GetColumnName(), "count") && !(formula.GetParameters().Get(0) is SqlWildcardColumn))) {
					r(column, OperationRank.Grouping);
				}
			}
			foreach (SqlOrderSpec order in statement.GetOrderBy()) {
				if (!IsOrderSupported(order)) {
					r(order, OperationRank.OrderBy);
				}
			}
			if (statement.GetOffsetExpr() != null) {
				r(statement.GetOffsetExpr(), OperationRank.Offset);
			}
			if (statement.IsDistinct()) {
				r(statement.GetColumns(), OperationRank.SelectListItem);
			}
			return current;
		}

		protected internal virtual bool IsExpressionSupported(SqlExpression expression) {
			return false;
		}

		protected internal virtual bool IsOrderSupported(SqlOrderSpec orderSpec) {
			return false;
		}

		protected internal virtual bool IsAggregateSupported(SqlExpression expression) {
			return false;
		}

		protected internal virtual bool IsConditionSupported(SqlConditionNode node) {
			return false;
		}

		/// <summary>Records a part of the query the service does not run.</summary>
		protected internal void r(object element, OperationRank rank) {
			current.Add(rank, element);
		}

		private sealed class Result : IQueryEvaluationResult {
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
	/// Options that depend on a connection setting (DbOptions.ProviderOptionsExtensionClass): Initialize registers
	/// the option sets by the setting's values (x), GetColumnsMetadataValue names the set in force, GetConfig reads
	/// an option from it.
	/// </summary>
	internal abstract class ProviderOptionsExtensionBase : IProviderOptionsExtension {
		internal IDataConnection Connection;
		private readonly Dictionary<string, DbOptionBuilder> sets = new Dictionary<string, DbOptionBuilder>(StringComparer.OrdinalIgnoreCase);

		public abstract void Initialize();

		protected internal abstract string GetColumnsMetadataValue();

		protected void x(string name, DbOptionBuilder options) {
			sets[name] = options;
		}

		public IDataConnection GetConnection() {
			return Connection;
		}

		public IDataConnection GetDataConnection() {
			return Connection;
		}

		public object GetConfig(DbOptions option) {
			string name = GetColumnsMetadataValue();
			DbOptionBuilder options;
			return name != null && sets.TryGetValue(name, out options) ? options.GetConfigAsObject(option) : null;
		}
	}

	/// <summary>
	/// What a single sign-on service needs from the connection: whether a multi-factor pass code is given, and the
	/// operations that keep the session token an SSO answer carries (CreateSessionCapture) or not.
	/// </summary>
	internal abstract class SsoServiceBase {
		public IRecordSink CreateNoSessionCapture() {
			return null;
		}

		public IRecordSink CreateSessionCapture() {
			return null;
		}
	}

	/// <summary>
	/// The shared CREATESCHEMA operation (COREOPS.CREATESCHEMA): writes a table's schema file (g: the table as the
	/// file describes it). No part holds the schema script writer, so it refuses.
	/// </summary>
	internal class CreateSchemaOperation : IRecordSink {
		public virtual void AK(IListingContext context) {
			throw new MissingColumnException("500", "CreateSchema needs the schema script writer, which this build does not hold.");
		}

		protected TableInfo g(TableInfo table, string file) {
			return table;
		}
	}
}
