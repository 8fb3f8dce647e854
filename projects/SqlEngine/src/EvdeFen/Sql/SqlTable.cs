namespace EvdeFen.Sql {
	/// <summary>
	/// A table reference of a statement (name, schema, catalog, alias, joins).
	/// </summary>
	public class SqlTable {
	}
}
