namespace EvdeFen.Sql;

/// <summary>
/// Built by IFormulaBuilder to be reused. When ResultIsConstant returns true, a caller may evaluate
/// once and keep the value; otherwise Evaluate needs the current result set each time.
/// </summary>
public interface IFormula
{
  /// <summary>
  /// <para>Evaluate a formula</para>
  /// </summary>
  /// <param name="ctx">Evaluation context for the formula</param>
  /// <param name="rs">Intermediate results for the formula</param>
  /// <returns>The evaluated object</returns>
  /// <exception cref="FormulaEvaluationException">if failed to evaluate</exception>
  object Evaluate(FormulaEvaluationContext ctx, IResultSet rs);
  /// <summary>
  /// Returns the return value data type of this formula
  /// </summary>
  /// <param name="ctx">Evaluation context of the formula</param>
  /// <returns>Return type of the formula</returns>
  ResultDataType GetResultDataType(FormulaEvaluationContext ctx);
  /// <summary>
  /// Returns the function name associated with this formula (if any)
  /// </summary>
  /// <param name="ctx">Evaluation context of the formula</param>
  /// <returns>Function of this formula</returns>
  IFunction GetFunction(FormulaEvaluationContext ctx);
  /// <summary>
  /// Whether the formula always evaluates to a constant value
  /// </summary>
  /// <returns><see langword="true"/> if the formula always evaluates to a constant value</returns>
  bool ResultIsConstant();
}
