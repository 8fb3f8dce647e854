namespace EvdeFen.Sql {
	/// <summary>
	/// A REPLICATE statement (copying a source's tables into a destination); the sync-status tables of the
	/// providers read it (SqlStatement.GetReplicate) to filter their statuses. The parser reads none.
	/// </summary>
	public class SqlReplicateStatement : SqlStatement {
		public SqlReplicateStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.UNKNOWN;
		}
	
		/// <summary>The table to replicate (058's cache script names one).</summary>
		public void SetTable(SqlTable table) {
			GetTables().Clear();
			GetTables().Add(table);
		}

		private SqlQueryStatement _cacheStatement;
		private SqlCollection<SqlCacheOption> _options = new SqlCollection<SqlCacheOption>();
		private SqlCollection<SqlColumnDefinition> _columnDefinitions = new SqlCollection<SqlColumnDefinition>();
		private readonly SqlCollection<SqlTable> _includedTables = new SqlCollection<SqlTable>();
		private readonly SqlCollection<SqlTable> _excludedTables = new SqlCollection<SqlTable>();
		private readonly SqlCollection<SqlColumn> _excludedColumns = new SqlCollection<SqlColumn>();

		/// <summary>The table copied into (SetTable's).</summary>
		public SqlTable GetTable() { return GetTables().Size() == 0 ? null : GetTables().Get(0); }
		public string GetTableName() { return GetTable() == null ? null : GetTable().GetName(); }
		/// <summary>The query whose rows are copied (null: whole tables).</summary>
		public SqlQueryStatement GetCacheStatement() { return _cacheStatement; }
		public void SetCacheStatement(SqlQueryStatement statement) { _cacheStatement = statement; }
		public SqlCollection<SqlCacheOption> GetOptions() { return _options; }
		public void SetOptions(SqlCollection<SqlCacheOption> options) { _options = options; }
		public SqlCollection<SqlColumnDefinition> GetColumnDefinitions() { return _columnDefinitions; }
		public void SetColumnDefinitions(SqlCollection<SqlColumnDefinition> definitions) { _columnDefinitions = definitions; }
		public SqlCollection<SqlTable> GetIncludedTables() { return _includedTables; }
		public SqlCollection<SqlTable> GetExcludedTables() { return _excludedTables; }
		public SqlCollection<SqlColumn> GetExcludedColumns() { return _excludedColumns; }
		/// <summary>A REPLICATE without a query and without tables taken copies every table.</summary>
		public bool IsReplicateAllQuery() { return _cacheStatement == null && _includedTables.Size() == 0; }
	}
}
