namespace EvdeFen.Sql;

/// <summary>
/// SqlTable part type enum.
/// UNKNOWN,
/// NestedJoin
/// </summary>
public enum TablePartType
{
  /// <summary>
  /// NestedJoin is 0, so an unset part type reads as NestedJoin.
  /// </summary>
  NestedJoin,
  /// <summary>
  /// Expects a select query.
  /// </summary>
  NestedQuery,
  /// <summary>
  /// Expects a simple table/aliased table part.
  /// </summary>
  SimpleTable,
  JoinPart,
  CrossApply,
  Pivot,
  TVF
}
