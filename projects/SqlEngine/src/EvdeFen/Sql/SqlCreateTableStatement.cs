/*
 * Holds a parsed CREATE TABLE: its column definitions, table-level constraints kept as text, the
 * IF NOT EXISTS flag and a table type string.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// CREATE TABLE [IF NOT EXISTS] name (column definitions [, table constraints]): the table is the statement's
	/// table; a table constraint (PRIMARY KEY (...), ...) is kept as written.
	/// </summary>
	public class SqlCreateTableStatement : SqlStatement {
		private SqlCollection<SqlColumnDefinition> _definitions = new SqlCollection<SqlColumnDefinition>();
		private SqlCollection<string> _constraints = new SqlCollection<string>();
		private bool _ifNotExists;
		private string _tableType;

		/// <summary>
		/// This constructor leaves the statement without a dialect by passing null to the base.
		/// </summary>
		public SqlCreateTableStatement() : base(null) {
		}

		public SqlCreateTableStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.CREATE;
		}

		public SqlCollection<SqlColumnDefinition> GetColumnDefinitions() { return _definitions; }
		public SqlCollection<string> GetTableConstraints() { return _constraints; }
		public bool GetCreateIfNotExists() { return _ifNotExists; }
		public void SetCreateIfNotExists(bool value) { _ifNotExists = value; }
		public string GetTableType() { return _tableType; }
		public void SetTableType(string value) { _tableType = value; }

		public override object Clone() {
			SqlCreateTableStatement c = (SqlCreateTableStatement)base.Clone();
			// Each column definition is cloned on its own, so the copy's definitions can be
			// changed apart from the original's.
			c._definitions = new SqlCollection<SqlColumnDefinition>();
			foreach(SqlColumnDefinition d in _definitions) {
				c._definitions.Add((SqlColumnDefinition)d.Clone());
			}
			// The constraints collection is copied shallowly, which is enough because its items
			// are immutable strings.
			c._constraints = (SqlCollection<string>)_constraints.Clone();
			return c;
		}
	}
}
