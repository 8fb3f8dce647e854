namespace EvdeFen.Sql {
	/// <summary>
	/// A warning a statement or connection collected (IWarningsSupport.GetWarnings).
	/// </summary>
	public class SQLWarning {
	}
}
