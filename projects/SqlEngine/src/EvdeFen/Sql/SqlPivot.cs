namespace EvdeFen.Sql {
	/// <summary>The PIVOT part of a table.</summary>
	public class SqlPivot {
	}
}
