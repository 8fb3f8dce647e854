namespace EvdeFen.Sql;

using System.Collections.Generic;

/// <summary>
/// This interface should be implemented by data providers when they support warnings.
/// </summary>
public interface IWarningsSupport
{
  /// <summary>
  /// Warnings accumulate in this list until ClearWarnings is called.
  /// </summary>
  List<SQLWarning> GetWarnings();
  void ClearWarnings();
}
