namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one stored-procedure parameter (IDataAccess.GetProcedureParameters).
	/// </summary>
	public class SpParameterInfo {
	}
}
