namespace EvdeFen.Sql {
	/// <summary>
	/// One primary-key column of a table (IDataAccess.GetPrimaryKeys).
	/// </summary>
	public class PrimaryKeyInfo {
	}
}
