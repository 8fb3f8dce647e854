namespace EvdeFen.Sql {
	/// <summary>
	/// The context a formula is evaluated in (IFormula.Evaluate).
	/// </summary>
	public class FormulaEvaluationContext {
	}
}
