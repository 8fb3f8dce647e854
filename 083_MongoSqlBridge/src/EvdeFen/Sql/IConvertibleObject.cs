namespace EvdeFen.Sql;

using System;

/// <summary>
/// Object that is convertible to desire value
/// </summary>
public interface IConvertibleObject
{
  /// <summary>
  /// Perform conversion of current object
  /// </summary>
  object ConvertTo(int dataType, int scale);
}
