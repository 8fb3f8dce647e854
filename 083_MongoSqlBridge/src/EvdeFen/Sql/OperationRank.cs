/*
 * Ranks query operations, from select-list items without a table to full queries.
 */
namespace EvdeFen.Sql;


public enum OperationRank
{
  NoTableSelectListItem,
  None,
  Where,
  Join,
  Grouping,
  Having,
  OrderBy,
  Limit,
  Offset,
  SubSelect,
  Union,
  SelectListItem,
  Full
}
