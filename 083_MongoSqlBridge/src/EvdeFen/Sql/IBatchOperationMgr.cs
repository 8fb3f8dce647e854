namespace EvdeFen.Sql;

using System;

/// <summary>
/// Batch operation manager which handles the sequence of batch operations
/// that are associated to the data statement
/// </summary>
public interface IBatchOperationMgr
{
  /// <summary>
  /// Adding only queues the query. Affected rows and errors are read per element index after
  /// ExecuteBatch runs.
  /// </summary>
  void AddBatch(IDataStatement dataStatement, SqlParser query);
  void AddBatch(IDataStatement dataStatement, SqlParser query, QueryParameterCollection parameters);
  void ClearBatch();
  int[] ExecuteBatch();
  /// <summary>
  /// Returns the total number of rows affected for some current batch elements
  /// </summary>
  int GetBatchAffectedRows(int index);
  /// <summary>
  /// Returns the error encountered during executing current batch elements
  /// </summary>
  Exception GetBatchError(int index);
  int GetBatchCount();
  /// <summary>
  /// set the context variable in Statement.
  /// if DataAccess is shared during batch executing, there will be some conflict issues.
  /// Batch mgr uses its own statement for each batch command, and store context variables temporarily.
  /// It sets and clears context variables during execution.
  /// </summary>
  void SetContextVariable(string variableName, string variableValue);
}
