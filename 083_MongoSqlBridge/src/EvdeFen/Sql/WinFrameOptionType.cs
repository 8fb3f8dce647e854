/*
 * Bounds of a window frame: unbounded, current row, preceding or following.
 */
namespace EvdeFen.Sql;

public enum WinFrameOptionType
{
  UNBOUNDED_PRECEDING,
  UNBOUNDED_FOLLOWING,
  CURRENT_ROW,
  PRECEDING,
  FOLLOWING
}
