namespace EvdeFen.Sql {
	/// <summary>
	/// What IDataAccess.PrepareQuery returns for a statement.
	/// </summary>
	public class PreparedResult {
	}
}
