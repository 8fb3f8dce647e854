namespace EvdeFen.Sql {
	/// <summary>
	/// DROP TABLE [IF EXISTS] name.
	/// </summary>
	public class SqlDropStatement : SqlStatement {
		private bool _ifExists;

		public SqlDropStatement() : base(null) {
		}

		public SqlDropStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.DROP;
		}

		public bool GetDropIfExist() { return _ifExists; }
		public void SetDropIfExist(bool value) { _ifExists = value; }

		private string _targetType = "TABLE";

		/// <summary>What the statement drops ("TABLE", "VIEW", "LOCAL VIEW", ...).</summary>
		public string DropTargetType() { return _targetType; }
		public void SetDropTargetType(string value) { _targetType = value; }
	}
}
