namespace EvdeFen.Sql;


/// <summary>
/// <para>An interface allowing mapping function names to their actual implementations</para>
/// </summary>
public interface IFunctionResolver
{
  /// <summary>
  /// <para>Find the function object based on user formula's function name</para>
  /// </summary>
  /// <param name="formula">The user-specified function formula</param>
  /// <returns>The resolved function</returns>
  /// <exception cref="FormulaEvaluationException">if no proper mapping found for given formula</exception>
  IFunction ResolveFunction(SqlFormulaColumn formula);
  /// <summary>
  /// <para>Find the function object based on the given name</para>
  /// </summary>
  /// <param name="name">The user-specified function name</param>
  /// <param name="searchOption">Describe expected function type</param>
  /// <param name="resolvesFunctionBehavior">Customized function resolver behavior</param>
  /// <returns>The resolved function</returns>
  /// <exception cref="FormulaEvaluationException">if no proper mapping found for given name</exception>
  IFunction Lookup(string name, int searchOption, string resolvesFunctionBehavior);
  /// <summary>
  /// <para>Register a mapping from function name to in-memory implementation</para>
  /// </summary>
  /// <param name="function">The function instance function resolver should know</param>
  void Register(IFunction function);
  /// <summary>
  /// Check if the function related with given table should execute on source
  /// </summary>
  /// <param name="table">The table which has function</param>
  /// <param name="formula">The function from select item</param>
  /// <returns><c>true</c> if function should execute on source</returns>
  bool IsServerSideFunction(SqlTable table, SqlFormulaColumn formula);
}
