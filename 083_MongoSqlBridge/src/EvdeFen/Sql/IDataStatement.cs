namespace EvdeFen.Sql;


/// <summary>
/// DataStatement holds SQL query (source dependent), prepare it at execute
/// and executes with parameters
/// </summary>
public interface IDataStatement
{
  /// <summary>
  /// Parameters and context variables below belong to this statement, not to the connection.
  /// IBatchOperationMgr relies on this by giving each batch command its own statement.
  /// </summary>
  IDataConnection GetConnection();
  /// <summary>
  /// Not intended to be used by client
  /// </summary>
  /// <returns>The uniqueID of the statement.</returns>
  string GetUserStatementId();
  /// <summary>
  /// The timeout is an int here, while the interop ExecuteCallback takes a long.
  /// </summary>
  int GetTimeout();
  void SetTimeout(int timeout);
  /// <summary>
  /// Used to set the query pass through.
  /// </summary>
  /// <value>If true, attempt to use query pass through</value>
  void SetQueryPassThrough(bool passThrough);
  /// <returns>Returns current SQL query for the statement</returns>
  SQLQuery GetQuery();
  /// <summary>
  /// Sets the SQL statement of the current connection
  /// </summary>
  void SetQuery(SQLQuery query);
  /// <returns>List of parameters used in query.</returns>
  QueryParameterCollection GetQueryParameters();
  /// <summary>
  /// Set the parameters for the current query.
  /// </summary>
  /// <param name="parameters">list of parameters to be used within the query</param>
  void SetQueryParameters(QueryParameterCollection parameters);
  /// <returns>If query pass through is occurring</returns>
  bool GetQueryPassThrough();
  /// <summary>
  /// Closes the statement, releases resources
  /// </summary>
  void Close();
  /// <returns>Context variable names for the DataStatement.</returns>
  string[] GetContextVariableNames();
  /// <returns>The context variable by variable name.</returns>
  string GetContextVariableValue(string variableName);
  /// <summary>
  /// Sets a variable with and associated value for the ContextVariables property within the session.
  /// </summary>
  /// <param name="variableName">Name assigned to the session variable</param>
  void SetContextVariable(string variableName, string variableValue);
}
