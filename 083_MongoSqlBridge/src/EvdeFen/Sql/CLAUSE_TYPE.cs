/*
 * Lists the clause kinds of a SQL query, from columns to values.
 */
namespace EvdeFen.Sql;



public enum CLAUSE_TYPE
{
  NONE,
  COLUMNS,
  TABLE,
  CRITERIA,
  GROUPBY,
  WITH,
  HAVING,
  ORDERBY,
  NESTED_QUERY,
  OFFSET,
  LIMIT,
  VALUES,
}
