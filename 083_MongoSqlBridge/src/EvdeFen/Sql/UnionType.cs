namespace EvdeFen.Sql;

using System;

/// <summary>
/// <para>Type for Union operation</para>
/// </summary>
public enum UnionType
{
  /// <summary>
  /// UNION is 0 and the default; UNION_ALL is its own member with value 1.
  /// </summary>
  UNION,
  UNION_ALL,
  EXCEPT,
  INTERSECT
}
