/*
 * Marks a table operation as PIVOT or UNPIVOT.
 */
namespace EvdeFen.Sql;


public enum PIVOTType
{
  PIVOT,
  UNPIVOT
}
