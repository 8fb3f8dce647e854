namespace EvdeFen.Sql;


/// <summary>
/// This interface offers the generic form of a mechanism used to define if a table should be matched against a set of recognized patterns.
/// </summary>
public interface ITableMatch
{
  /// <summary>
  /// Creates a new SqlTable instance based upon the intended part type.
  /// </summary>
  SqlTable Create(SqlTable t, TablePartType type);
  /// <summary>
  /// Offers the mechanism used to determine if a part should be accepted or not.
  /// </summary>
  bool Accept(SqlTable t, TablePartType type);
  /// <summary>
  /// Offers the mechanism used to determine if a part should be bypassed from processing.
  /// </summary>
  bool Unwind(SqlTable t, TablePartType type);
}
