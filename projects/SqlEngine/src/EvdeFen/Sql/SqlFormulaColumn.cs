namespace EvdeFen.Sql {
	/// <summary>
	/// A column computed by a function call or formula.
	/// </summary>
	public class SqlFormulaColumn {
	}
}
