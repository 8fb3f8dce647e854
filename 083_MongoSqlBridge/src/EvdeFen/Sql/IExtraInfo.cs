namespace EvdeFen.Sql;


public interface IExtraInfo
{
  /// <summary>
  /// Valid names are the ones ListExtraInfoNames returns.
  /// </summary>
  string GetExtraInfo(string infoName);
  /// <summary>
  /// Returns:
  /// An ArrayList of extra info names
  /// </summary>
  string[] ListExtraInfoNames();
}
