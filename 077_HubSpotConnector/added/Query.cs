using System;
using EvdeFen.Sql;

namespace HubSpotConnector {
	/// <summary>An evaluation that gives only how much of the statement the service runs (the whole, or none of it).</summary>
	internal class QueryResult : IQueryEvaluationResult {
		private readonly ResultInfo info;

		public QueryResult(ResultInfo info) {
			this.info = info;
		}

		public ResultInfo GetResultInfo() {
			return info;
		}

		public SQLQuery GetExecutableQuery() {
			return null;
		}

		public ItemList<object> GetUnsupportedElements() {
			return new ItemList<object>();
		}

		public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
			return new KeyValueMap<OperationRank, ItemList<object>>();
		}

		public KeyValueMap<object, object> GetExecutionTips() {
			return new KeyValueMap<object, object>();
		}
	}

	/// <summary>REPLICATE table: the statement that refreshes a table's cached copy.</summary>
	internal class SqlReplicateStatement : SqlStatement {
		public SqlReplicateStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.CACHE;
		}
	}

	/// <summary>A catalog of message texts; the engine asks it through IMessageCatalog for the part's catalogs.</summary>
	internal class MessageCatalog : IMessageCatalog {
		string IMessageCatalog.LookupMessage(string language, string key) {
			ErrorFactory3 catalog = this as ErrorFactory3;
			return catalog == null ? key : catalog.LookupMessage(language, key);
		}
	}

	internal partial class RowFilterDataAccess {
		protected internal virtual bool IsSupportedCriteria(SqlConditionInSelect criteria, SqlTable table) {
			return IsEqualityOperator(criteria.GetOperator());
		}

		/// <summary>An IN (SELECT ...) condition: its value is a sub-query, which evaluates to no constant, so (as for any
		/// such comparison) nothing is recorded.</summary>
		private void RegisterCondition(SqlConditionInSelect criteria, ComparisonType comparison, SqlGeneralColumn column, SqlExpression value, SqlTable table) {
		}
	}

	internal partial class HubSpotQueries {
		/// <summary>The object type of a table known by its internal name (the name is its object type).</summary>
		internal static string GetObjectType(string tableName) {
			ItemList<string> info = new ItemList<string>();
			info.Add("other:objectType");
			info.Add(tableName);
			return GetObjectType(new TableInfo(null, null, tableName, null, null, null, false, info));
		}
	}
}
