namespace EvdeFen.Sql;


/// <summary>
/// <para>The type of constraint for a certain table.</para>
/// </summary>
public enum TableConstraintType
{
  /// <summary>
  /// UNIQUE is 0, so an unset constraint reads as UNIQUE.
  /// </summary>
  UNIQUE,
  PRIMARY_KEY,
  FOREIGN_KEY,
  CHECK
}
