namespace EvdeFen.Sql {
	/// <summary>
	/// Base of the columns of a statement (general, formula, wildcard, constant, sub-query columns).
	/// </summary>
	public abstract class SqlColumn {
	}
}
