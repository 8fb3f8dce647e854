namespace EvdeFen.Sql {
	/// <summary>
	/// CACHE [table] [query] (the provider's cache command, which the part builds itself; the engine's parser makes
	/// none): the table to fill, the query that fills it, and how.
	/// </summary>
	public class SqlCacheStatement : SqlStatement {
		private SqlTable table;
		private SqlStatement cacheStatement;
		private string newTableName;
		private string transactionId;
		private bool truncate;
		private bool schemaOnly;
		private bool keepSchema;
		private bool dropExisting;
		private bool openTransaction;
		private bool commitTransaction;
		private bool rollbackTransaction;
		private bool skipDeleted;
		private SqlCollection<SqlCacheOption> options = new SqlCollection<SqlCacheOption>();

		public SqlCacheStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.UNDEFINED;
		}

		public SqlTable GetTable() { return table; }
		public void SetTable(SqlTable table) { this.table = table; }
		public SqlStatement GetCacheStatement() { return cacheStatement; }
		public void SetCacheStatement(SqlStatement statement) { cacheStatement = statement; }
		public string GetNewTableName() { return newTableName; }
		public string GetTransactionId() { return transactionId; }
		public bool IsTruncate() { return truncate; }
		public bool IsSkipDeleted() { return skipDeleted; }
		public SqlCollection<SqlCacheOption> GetOptions() { return options; }
		public bool IsSchemaOnly() { return schemaOnly; }
		public bool IsKeepSchema() { return keepSchema; }
		public bool IsDropExisting() { return dropExisting; }
		public bool IsRenameStatement() { return newTableName != null; }
		public bool IsOpenTransaction() { return openTransaction; }
		public bool IsCommitTransaction() { return commitTransaction; }
		public bool IsRollbackTransaction() { return rollbackTransaction; }
		public bool IsTransactionStatement() { return openTransaction || commitTransaction || rollbackTransaction; }
	}


	/// <summary>What an ALTER TABLE statement does.</summary>
	public abstract class AlterTableAction {
	}

	/// <summary>ALTER TABLE ... RENAME TO the table given.</summary>
	public class ReNameTableAction : AlterTableAction {
		private readonly SqlTable newTable;

		public ReNameTableAction(SqlTable newTable) {
			this.newTable = newTable;
		}

		public SqlTable GetNewTable() { return newTable; }
	}

	public class SqlAlterTableStatement : SqlStatement {
		private SqlTable table;
		private AlterTableAction action;

		public SqlAlterTableStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.ALTERTABLE;
		}

		public void SetTable(SqlTable table) { this.table = table; }
		public SqlTable GetTable() { return table; }
		public void SetAlterTableAction(AlterTableAction action) { this.action = action; }
		public AlterTableAction GetAlterTableAction() { return action; }
	}
}

namespace EvdeFen.Sql {
	/// <summary>The part's cache statement as a parser holds it (null for any other statement).</summary>
	public static class CacheStatements {
		public static SqlCacheStatement GetCache(this SqlParser parser) {
			return parser.GetStatement() as SqlCacheStatement;
		}

		/// <summary>The statement when it is a REPLICATE, or null.</summary>
		public static SqlReplicateStatement GetReplicate(this SqlParser parser) {
			return parser.GetStatement() == null ? null : parser.GetStatement().GetReplicate();
		}
	}
}

namespace EvdeFen.Sql {
	/// <summary>Helpers over statements: the tables a statement reads, and the temporary tables ("name#TEMP") of batches.</summary>
	public static class SqlUtilities {
		/// <summary>Whether a table is a temporary table of a batch (its name ends with "#TEMP").</summary>
		public static bool IsTempTable(string name) {
			return name != null && name.EndsWith("#TEMP", System.StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The temporary table that holds a batch's rows for a table.</summary>
		public static SqlTable BuildTempTable(SqlTable table) {
			return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + "#TEMP");
		}

		/// <summary>The tables a statement reads (its FROM tables).</summary>
		public static SqlTable[] GetSourceTables(SqlStatement statement) {
			System.Collections.Generic.List<SqlTable> tables = new System.Collections.Generic.List<SqlTable>();
			foreach (SqlTable table in statement.GetTables()) {
				tables.Add(table);
			}
			return tables.ToArray();
		}
	}
}
