/*
 * Evaluates a SQL statement by packing connection properties and the statement into a
 * ProcedureOptions, handing it to a CouchbaseStatementExecutor and wrapping whatever output rows
 * it yields in an EvaluationResult. Rows that pass the non-empty check come back as
 * ResultInfo.None with the rows as the unsupported elements. A null or empty outcome comes back as
 * ResultInfo.Complete with an empty list. EvaluationResult is fixed at construction and returns
 * null for the executable query and execution tips.
 */
using System;
using EvdeFen.Sql;

namespace Couchbase.Provider {
	class QueryExecutor : QueryProviderBase {
		protected internal override IQueryEvaluationResult EvaluateQuery(SqlQueryStatement statement) {
			ProcedureOptions options = new ProcedureOptions();
			options.IsOptional = false;
			options.ParserState = (NativeConnection) GetConnection();
			options.Statement = statement;
			options.RawText = options.ParserState.GetConnectionProperty("CouchbaseService");
			try {
				// A Dataverse value that ParseDataverse cannot handle leaves Choices null instead
				// of failing the whole evaluation.
				options.Choices = CouchbaseContext.ParseDataverse(options.ParserState.GetConnectionProperty("Dataverse"));
			}
			catch (Exception) {
				options.Choices = null;
			}
			options.Label = options.ParserState.GetConnectionProperty("PeriodsSeparator");
			options.Prefix = options.ParserState.GetConnectionProperty("ChildSeparator");
			options.Suffix = options.ParserState.GetConnectionProperty("FlavorSeparator");
			options.Source = options.ParserState.GetConnectionProperty("DataverseSeparator");
			options.IsSealed = StringUtils.no(options.ParserState.GetConnectionProperty("FlexibleSchemas"), false);
			options.IsCaseSensitive = StringUtils.no(options.ParserState.GetConnectionProperty("NewChildJoinsMode"), false);
			options.IsMultiline = StringUtils.no(options.ParserState.GetConnectionProperty(CouchbaseContext.ServerSupportsCollectionsProperty), false);
			options.IsDefault = false;
			options.IsValidated = false;
			options.IsReadOnly = false;
			options.IsCached = false;
			options.IsDeprecated = true;
			options.IsVisible = true;
			options.IsEnabled = false;
			options.IsNullable = false;
			CouchbaseStatementExecutor executor = new CouchbaseStatementExecutor();
			// Any exception from PrepareExecution is discarded, so GetOutputRows is still called
			// and the result depends only on the rows it returns.
			try {
				executor.PrepareExecution(options);
			}
			catch (Exception) {
			}
			ItemList<object> rows = executor.GetOutputRows();
			IQueryEvaluationResult result;
			// Both a null list and one whose Rl() is not above zero take the Complete branch.
			if (rows != null && rows.Rl() > 0) {
				result = new EvaluationResult(ResultInfo.None, rows);
			}
			else {
				result = new EvaluationResult(ResultInfo.Complete, null);
			}
			return result;
		}
	}

	sealed class EvaluationResult : IQueryEvaluationResult {
		private ResultInfo resultInfo;
		private ItemList<object> unsupportedElements;

		internal EvaluationResult(ResultInfo info, ItemList<object> elements) {
			resultInfo = info;
			// A null list is replaced by a new empty one, so GetUnsupportedElements never returns
			// null.
			if (elements == null) {
				unsupportedElements = new ItemList<object>();
			}
			else {
				unsupportedElements = elements;
			}
		}

		public ResultInfo GetResultInfo() {
			return resultInfo;
		}

		public SQLQuery GetExecutableQuery() {
			return null;
		}

		public ItemList<object> GetUnsupportedElements() {
			return unsupportedElements;
		}

		/// <summary>
		/// A new empty map is built on every call, so changes a caller makes to it are not seen by
		/// later calls.
		/// </summary>
		public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
			return new KeyedDictionary<OperationRank, ItemList<object>>();
		}

		public KeyValueMap<object, object> GetExecutionTips() {
			return null;
		}
	}
}
