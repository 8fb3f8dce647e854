namespace EvdeFen.Sql {
	/// <summary>
	/// A parsed statement as handed to IDataAccess.CreateStatement / IDataStatement for execution: its command type
	/// code (the System.Data.CommandType numbers: 1 text, 4 stored procedure) and the ids of the query and of the
	/// batch it belongs to (null when none).
	/// </summary>
	public class SQLQuery {
		private SqlParser _query;
		private readonly int _commandType;
		private readonly string _queryId;
		private readonly string _batchId;

		/// <summary>The query's settings (part 083); null when none were given.</summary>
		public System.Collections.Generic.IDictionary<string, string> GetSettings() {
			return null;
		}

		public SQLQuery(SqlParser query, int commandType, string queryId, string batchId) {
			_query = query;
			_commandType = commandType;
			_queryId = queryId;
			_batchId = batchId;
		}

		public SQLQuery(SqlParser query, int commandType) : this(query, commandType, null, null) {
		}

		public SqlParser GetQuery() {
			return _query;
		}

		public void SetQuery(SqlParser query) {
			_query = query;
		}

		public int GetCommandType() {
			return _commandType;
		}

		public string GetQueryId() {
			return _queryId;
		}

		public string GetBatchId() {
			return _batchId;
		}
	
		private System.Collections.Generic.IDictionary<string, object> _settings;

		/// <summary>Settings that go with the query (058: its data metadata).</summary>
		public void SetSettings(System.Collections.Generic.IDictionary<string, object> settings) {
			_settings = settings;
		}
	}
}
