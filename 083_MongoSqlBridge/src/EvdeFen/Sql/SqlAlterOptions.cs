namespace EvdeFen.Sql;


/// <summary>
/// Alternative options for the ALTER syntax within SqlAlter elements.
/// </summary>
/// <seealso cref="SqlAlter">SqlAlter</seealso>
public enum SqlAlterOptions
{
  /// <summary>
  /// ADD_COLUMN is 0, so an unset option reads as ADD_COLUMN.
  /// </summary>
  ADD_COLUMN,
  ALTER_COLUMN,
  DROP_COLUMN,
  RENAME_COLUMN,
  RENAME_TABLE,
  ADD_FOREIGN_KEY,
  DROP_CONSTRAINT,
  ADD_CONSTRAINT
}
