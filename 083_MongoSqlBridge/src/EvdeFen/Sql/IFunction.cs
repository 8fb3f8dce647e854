namespace EvdeFen.Sql;


/// <summary>
/// <para>Interface to an evaluatable function</para>
/// </summary>
public interface IFunction
{
  /// <summary>
  /// <para>Evaluate the function with the given context and parameters</para>
  /// </summary>
  /// <param name="ctx">Context used to determine how to evaluate the function</param>
  /// <param name="parameters">Parameters to be used to evaluate the function</param>
  /// <returns>The evaluated object</returns>
  /// <exception cref="FormulaEvaluationException">if the function cannot be evaluated</exception>
  object Evaluate(FunctionEvaluationContext ctx, object[] parameters);
  /// <summary>
  /// Runs on arguments bound during normalization, each either a static value or a column binding,
  /// and returns one argument. The number of arguments should lie between GetMinArgs and
  /// GetMaxArgs.
  /// </summary>
  IFunctionArg Prepare(IFunctionArg[] args);
  /// <returns>Returns the the name of the function</returns>
  string GetName();
  /// <returns>Returns the type return type of the function</returns>
  int GetReturnDataType();
  /// <returns>Returns the function's max allowed parameters</returns>
  int GetMaxArgs();
  /// <returns>Returns the function's min allowed parameters</returns>
  int GetMinArgs();
  /// <returns>Returns <c>true</c> if the function can ONLY be computed on the source</returns>
  bool IsServerSideFunction();
  /// <returns>Returns <c>true</c> if the function is meant to be run on a group of columns in the result</returns>
  bool IsAggregateFunction();
  /// <returns>Returns <c>true</c> if the function can be evaluated during the normalization stage. This should normally return <c>false</c></returns>
  bool IsPreEvaluatable();
}
