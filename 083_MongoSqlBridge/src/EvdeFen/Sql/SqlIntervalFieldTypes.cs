namespace EvdeFen.Sql;

/// <summary>
/// Alternative types for usage within Sql intervals.
/// </summary>
/// <seealso cref="SqlInterval">SqlInterval</seealso>
public enum SqlIntervalFieldTypes
{
  /// <summary>
  /// Ordered from the largest unit to the smallest, so YEAR is 0 and MICROSECOND is 9.
  /// </summary>
  YEAR,
  QUARTER,
  MONTH,
  WEEK,
  DAY,
  HOUR,
  MINUTE,
  SECOND,
  MILLISECOND,
  MICROSECOND
}
