namespace EvdeFen.Sql;


/// <summary>
/// Complete is 0, so an unset ResultInfo reads as full support on the source.
/// </summary>
public enum ResultInfo
{
  /// <summary>
  /// Can be executed completely on the source
  /// </summary>
  Complete,
  /// <summary>
  /// Cannot be executed completely on the source
  /// </summary>
  None,
  /// <summary>
  /// Can be executed partially on the source
  /// </summary>
  Partial
}
