namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one catalog (IDataAccess.GetCatalogs).
	/// </summary>
	public class CatalogInfo {
	}
}
