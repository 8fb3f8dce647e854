/*
 * Names SQL clause kinds; NONE is the zero value, so a default is NONE.
 */
namespace EvdeFen.Sql
{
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
		VALUES
	}
}
