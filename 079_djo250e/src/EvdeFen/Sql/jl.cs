/*
 * Two enumerations name parts of an SQL statement. CLAUSE_TYPE lists clause kinds such as columns,
 * criteria, GROUP BY, ORDER BY, OFFSET and LIMIT, and ComparisonType lists comparison operators;
 * both start with NONE.
 */
namespace EvdeFen.Sql {
    public enum CLAUSE_TYPE {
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

    public enum ComparisonType {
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
