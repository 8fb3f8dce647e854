namespace EvdeFen.Sql;

/// <summary>
/// GetResultInfo gives Complete, Partial or None. The unsupported lists and execution tips explain
/// a Partial or None outcome.
/// </summary>
public interface IQueryEvaluationResult
{
  /// <summary>
  /// Check if the statement can be executed
  /// </summary>
  ResultInfo GetResultInfo();
  /// <summary>
  /// Retrieve the new executable query.
  /// </summary>
  SQLQuery GetExecutableQuery();
  /// <returns>list of elements which query evaluation considers unsupported.</returns>
  /// <seealso cref="IQueryEvaluation.CanExecute(CData.Sql.SQLQuery)">
  /// IQueryEvaluation.CanExecute(net.sf.jsqlparser.Statement)
  /// </seealso>
  ItemList<object> GetUnsupportedElements();
  /// <returns>map of sections and their respective list of unsupported elements.</returns>
  /// <seealso cref="IQueryEvaluation.CanExecute(CData.Sql.SQLQuery)">
  /// IQueryEvaluation.CanExecute(Statement)
  /// </seealso>
  KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations();
  /// <summary>
  /// Returns the execution tips for an engine.
  /// </summary>
  KeyValueMap<object, object> GetExecutionTips();
}
