namespace EvdeFen.Sql;


public interface IQueryEvaluation
{
  /// <summary>
  /// Tells if the <c>query</c> can be executed completely or partially locally,
  /// or if it simply can't be executed at all.  The query should be
  /// normalized prior to calling this method.  Will return a
  /// <see cref="CData.Sql.IQueryEvaluationResult">DataQueryEvaluationResult</see> that gives additional information about each
  /// operation's/clause's support on the source.  The state of the
  /// statement, as it was passed in, will not change.  The result set
  /// returned will contain suggestions as to what could be speeded up if
  /// more capabilities maybe added to the data source.  Capabilities are
  /// added by using <see cref="CData.Sql.DataQueryEvaluation#get_query_metadata()">DataQueryEvaluation.get_query_metadata()</see>
  /// to obtain statements/clauses that should be supported by the source.
  /// </summary>
  /// <param name="query">The normalized query to test</param>
  IQueryEvaluationResult CanExecute(SQLQuery query);
  /// <summary>
  /// Tells if the sql can be executed for a Create,Update, or Delete.
  /// </summary>
  IQueryEvaluationResult CanExecuteCUD(SQLQuery query);
  /// <summary>
  /// CanExecute and CanExecuteCUD take only the query, so anything about the source has to come
  /// from state held here, such as this connection.
  /// </summary>
  IDataConnection GetConnection();
  void SetConnection(IDataConnection connection);
}
