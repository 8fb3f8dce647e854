namespace rqo220f {
	using EvdeFen.Sql;

	/// <summary>
	/// A REPLICATE statement (a CACHE of a table into the cache database) with its options, as the sync-status store
	/// reads them (GetOptions, SetOptions on a clone).
	/// </summary>
	internal sealed class SqlReplicateStatement : SqlStatement {
		private SqlCollection<SqlCacheOption> options = new SqlCollection<SqlCacheOption>();

		public SqlReplicateStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.CACHE;
		}

		public SqlCollection<SqlCacheOption> GetOptions() {
			return options;
		}

		public void SetOptions(SqlCollection<SqlCacheOption> value) {
			options = value ?? new SqlCollection<SqlCacheOption>();
		}

		public override string ToString() {
			return "REPLICATE " + GetTableName();
		}
	}

	/// <summary>An option of a REPLICATE statement: its name and value.</summary>
	internal sealed class SqlCacheOption {
		private readonly string name;
		private readonly SqlExpression value;

		public SqlCacheOption(string name, SqlExpression value) {
			this.name = name;
			this.value = value;
		}

		public string GetOpName() {
			return name;
		}

		public SqlExpression GetOpValue() {
			return value;
		}
	}
}
