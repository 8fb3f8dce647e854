namespace EvdeFen.Sql {
	/// <summary>
	/// ALTER TABLE: its table and what it does (the action, whose option says which).
	/// </summary>
	public class SqlAlterTableStatement : SqlStatement {
		private SqlAlterTableAction _action;

		public SqlAlterTableStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.ALTERTABLE;
		}

		public SqlAlterTableAction GetAlterTableAction() { return _action; }
		public void SetAlterTableAction(SqlAlterTableAction action) { _action = action; }
	}

	/// <summary>
	/// An action of ALTER TABLE.
	/// </summary>
	public abstract class SqlAlterTableAction {
		public abstract SqlAlterOptions GetAlterOption();
	}

	/// <summary>
	/// ALTER TABLE ... RENAME TO: the table's new name.
	/// </summary>
	public class ReNameTableAction : SqlAlterTableAction {
		private readonly SqlTable _nameTo;

		public ReNameTableAction(SqlTable nameTo) {
			_nameTo = nameTo;
		}

		public SqlTable GetNameToTable() { return _nameTo; }

		public override SqlAlterOptions GetAlterOption() {
			return SqlAlterOptions.RENAME_TABLE;
		}
	}
}
