namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one schema (IDataAccess.GetSchemas).
	/// </summary>
	public class SchemaInfo {
	}
}
