namespace EvdeFen.Sql;

public interface IMultipleResultSet
{
  /// <summary>
  /// Advances to the next result set.  Returns <c>true</c> if there is
  /// another result set, returns <c>null</c> if the next result is not a
  /// <c>DataResultSet</c> but rather an in-memory <c>QueryResult</c>.
  /// Returns <c>false</c> when there aren't any more results.
  /// </summary>
  bool NextResult();
  /// <summary>
  /// Reports whether the current result came from a procedure call; ask again after each
  /// NextResult.
  /// </summary>
  bool IsSPResult();
}
