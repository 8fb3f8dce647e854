/*
 * Logical connectives for combining conditions, with Unknown as the zero value.
 */
namespace EvdeFen.Sql;


public enum SqlLogicalOperator
{
  Unknown,
  And,
  Or
}
