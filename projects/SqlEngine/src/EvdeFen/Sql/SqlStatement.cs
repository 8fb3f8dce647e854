namespace EvdeFen.Sql {
	/// <summary>
	/// Base of the parsed statements (SELECT, INSERT, UPDATE, DELETE, ...).
	/// </summary>
	public abstract class SqlStatement {
	}
}
