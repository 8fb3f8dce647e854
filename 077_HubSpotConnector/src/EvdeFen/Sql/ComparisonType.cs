/*
 * Names SQL comparison operators; NONE is the zero value, so a default CUSTOM value never arises.
 */
namespace EvdeFen.Sql
{
	public enum ComparisonType
	{
		NONE,
		EQUAL,
		BIGGER_EQUAL,
		BIGGER,
		SMALLER_EQUAL,
		SMALLER,
		NOT_EQUAL,
		IS_NOT,
		IS,
		FALSE,
		TRUE,
		LIKE,
		IN,
		NOT_IN,
		CONTAINS,
		DISTINCT_FROM,
		NOT_DISTINCT_FROM,
		CUSTOM
	}
}
