namespace EvdeFen.Sql;

/// <summary>
/// This interface provide a way for a provider to extend the table types.
/// </summary>
public interface ITableTypeExtension
{
  /// <returns>a list of table types expected to be returned</returns>
  /// <implNote>
  /// In case of a null return value, the default list of table types
  /// (that is a list of (TABLE, VIEW)) will be expected.
  /// </implNote>
  string[] GetTableTypes();
  /// <returns>a list of table types expected to be returned</returns>
  /// <implNote>
  /// In case of a null return value, the default list of table types
  /// (that is a list of (VIEW)) will be expected.
  /// </implNote>
  string[] GetViewTypes();
}
