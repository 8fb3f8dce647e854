namespace EvdeFen.Sql;

/// <summary>
/// Interface to deep-copy a sql object
/// </summary>
public interface ISqlCloneable
{
  /// <returns>A copy of the current object</returns>
  object Clone();
}
