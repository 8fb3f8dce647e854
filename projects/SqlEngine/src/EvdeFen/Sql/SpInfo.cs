namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one stored procedure (IDataAccess.GetProcedures).
	/// </summary>
	public class SpInfo {
	}
}
