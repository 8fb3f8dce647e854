namespace EvdeFen.Sql;

using System.Text;

/// <summary>
/// <para>
/// This module is not meant to be used outside InSQL Data Engine.
/// </para>
/// </summary>
/// <since>6.0</since>
public interface ILogModule
{
  string Name();
  /// <summary>
  /// Appends to a builder the caller owns instead of returning a new string.
  /// </summary>
  void Build(StringBuilder s);
}
