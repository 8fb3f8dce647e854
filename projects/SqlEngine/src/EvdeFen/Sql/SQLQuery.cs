namespace EvdeFen.Sql {
	/// <summary>
	/// A statement text with its parameters, as handed to IDataStatement/IDataAccess for execution.
	/// </summary>
	public class SQLQuery {
	}
}
