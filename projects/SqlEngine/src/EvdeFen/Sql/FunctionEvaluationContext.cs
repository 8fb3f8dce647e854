namespace EvdeFen.Sql {
	/// <summary>
	/// The context a function is evaluated in (IFunction.Evaluate).
	/// </summary>
	public class FunctionEvaluationContext {
	}
}
