/*
 * Fills in the engine's data-access and batch interfaces for the Redis types by forwarding to
 * their own members. Column lookups drop the column filter and function lookups report none. The
 * explicit AddBatch overloads drop the statement and pass the parser on, and context variables set
 * on the data access end up in its batch manager's variable map.
 */
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	/// <summary>The members of the engine's IDataAccess and IBatchOperationMgr that the part's file does not hold.</summary>
	internal partial class RedisDataAccess
	{
		/// <summary>
		/// The column argument is ignored, so every column of the table comes back.
		/// </summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return GetColumns(catalog, schema, table);
		}

		/// <summary>
		/// An empty array rather than null, so callers can loop over the result without a check.
		/// </summary>
		public SpInfo[] GetFunctions(string catalog, string schema, string function) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) {
			return new SpParameterInfo[0];
		}

		void IBatchOperationMgr.AddBatch(IDataStatement statement, SqlParser parser) {
			AddBatch(parser);
		}

		void IBatchOperationMgr.AddBatch(IDataStatement statement, SqlParser parser, QueryParameterCollection parameters) {
			AddBatch(parser, parameters);
		}

		public void SetContextVariable(string name, string value) {
			batchManager.SetContextVariable(name, value);
		}
	}

	internal partial class RedisBatchOperationManager
	{
		private readonly KeyValueMap<string, string> variables = new KeyValueMap<string, string>();

		void IBatchOperationMgr.AddBatch(IDataStatement statement, SqlParser parser) {
			AddBatch(parser);
		}

		void IBatchOperationMgr.AddBatch(IDataStatement statement, SqlParser parser, QueryParameterCollection parameters) {
			AddBatch(parser, parameters);
		}

		public void SetContextVariable(string name, string value) {
			variables.Put(name, value);
		}
	}
}
