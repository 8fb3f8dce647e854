namespace EvdeFen.Sql;

/// <summary>
/// An interface to close the objects used by DBC
/// </summary>
public interface ISupportClose
{
  /// <summary>
  /// Returns nothing, so a close that fails can only report it by throwing.
  /// </summary>
  void Close();
}
