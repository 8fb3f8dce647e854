/*
 * SQL join kinds, including semi and anti joins and comma joins.
 */
namespace EvdeFen.Sql;


public enum JoinType
{
  LEFT,
  RIGHT,
  FULL,
  INNER,
  CROSS,
  NATURAL,
  COMMA,
  LEFT_SEMI,
  LEFT_ANTI,
  NONE
}
