/*
 * Window frame units: ROWS or RANGE.
 */
namespace EvdeFen.Sql;

public enum WinFrameType
{
  ROWS,
  RANGE
}
