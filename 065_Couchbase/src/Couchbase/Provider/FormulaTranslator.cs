/*
 * Rewrites SQL-style function calls held in parsed formula columns into Couchbase N1QL expression
 * text. A static table, Functions, is filled once with upper-case function names, each mapped to
 * an ErrorCodeSelector entry that carries a FunctionType. Within this class that table is read
 * only by the pass-through branch at the end of Translate. Translate lowercases the call's name
 * and returns fixed text for the current-time names; otherwise it walks a long if-else chain that
 * appends N1QL into a PathBuilder, formats each argument through the shared CouchbaseQueryBuilder
 * and mostly wraps it in TOSTRING or TONUMBER. Date branches read the part name with
 * ExtractDatePart and map its aliases with TranslateDatePart, and a name that no branch accepts
 * yields an empty string.
 */
using System;
using System.Text;

using EvdeFen.Sql;

namespace Couchbase.Provider {
  /// <summary>
  /// Each instance holds only a query builder. The function table is static, so every instance, and
  /// any code that reads the public field, shares the one filled by the static constructor.
  /// </summary>
  internal class FormulaTranslator {
    /// <summary>
    /// Keyed by upper-case function name. Translate upper-cases its lowercased column name before
    /// the lookup, so a key must be all upper-case to be found.
    /// </summary>
    public static KeyedDictionary<string, ErrorCodeSelector> Functions;
    /// <summary>
    /// Formats every argument expression and reports result types for DATEADD; set once by the
    /// constructor.
    /// </summary>
    private CouchbaseQueryBuilder queryBuilder;

    /// <summary>
    /// Runs once before first use of the class and fills the table in a fixed order. A later Put
    /// with an existing key would decide which entry the key holds, so each name appears once here.
    /// </summary>
    static FormulaTranslator() {
      Functions = new KeyedDictionary<string, ErrorCodeSelector>();
      // Each entry repeats its key as the first constructor argument, except CEILING and CHARINDEX
      // further down, whose entries carry the names CEIL and LOCATE.
      Functions.Put("ARRAY_AGG", new ErrorCodeSelector("ARRAY_AGG", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("ARRAY_APPEND", new ErrorCodeSelector("ARRAY_APPEND", FunctionType.AGGREGATE, 1, -1));
      Functions.Put("ARRAY_AVG", new ErrorCodeSelector("ARRAY_AVG", FunctionType.SCALAR, 1, 1));
      Functions.Put("ARRAY_CONCAT", new ErrorCodeSelector("ARRAY_CONCAT", FunctionType.AGGREGATE, 2, -1));
      Functions.Put("ARRAY_CONTAINS", new ErrorCodeSelector("ARRAY_CONTAINS", FunctionType.BOOLEAN, 2, 2));
      Functions.Put("ARRAY_COUNT", new ErrorCodeSelector("ARRAY_COUNT", FunctionType.NUMERIC, 1, 1));
      Functions.Put("ARRAY_DISTINCT", new ErrorCodeSelector("ARRAY_DISTINCT", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("ARRAY_FLATTEN", new ErrorCodeSelector("ARRAY_FLATTEN", FunctionType.AGGREGATE, 2, 2));
      Functions.Put("ARRAY_IFNULL", new ErrorCodeSelector("ARRAY_IFNULL", FunctionType.GENERAL, 1, 1));
      Functions.Put("ARRAY_INSERT", new ErrorCodeSelector("ARRAY_INSERT", FunctionType.AGGREGATE, 3, -1));
      Functions.Put("ARRAY_INTERSECT", new ErrorCodeSelector("ARRAY_INTERSECT", FunctionType.AGGREGATE, 2, -1));
      Functions.Put("ARRAY_LENGTH", new ErrorCodeSelector("ARRAY_LENGTH", FunctionType.NUMERIC, 1, 1));
      Functions.Put("ARRAY_MAX", new ErrorCodeSelector("ARRAY_MAX", FunctionType.GENERAL, 1, 1));
      Functions.Put("ARRAY_MIN", new ErrorCodeSelector("ARRAY_MIN", FunctionType.GENERAL, 1, 1));
      Functions.Put("ARRAY_POSITION", new ErrorCodeSelector("ARRAY_POSITION", FunctionType.NUMERIC, 2, 2));
      Functions.Put("ARRAY_PREPEND", new ErrorCodeSelector("ARRAY_PREPEND", FunctionType.AGGREGATE, 2, -1));
      Functions.Put("ARRAY_PUT", new ErrorCodeSelector("ARRAY_PUT", FunctionType.AGGREGATE, 2, -1));
      Functions.Put("ARRAY_RANGE", new ErrorCodeSelector("ARRAY_RANGE", FunctionType.AGGREGATE, 2, 3));
      Functions.Put("ARRAY_REMOVE", new ErrorCodeSelector("ARRAY_REMOVE", FunctionType.AGGREGATE, 2, -1));
      Functions.Put("ARRAY_REPEAT", new ErrorCodeSelector("ARRAY_REPEAT", FunctionType.AGGREGATE, 2, 2));
      Functions.Put("ARRAY_REPLACE", new ErrorCodeSelector("ARRAY_REPLACE", FunctionType.AGGREGATE, 3, 4));
      Functions.Put("ARRAY_REVERSE", new ErrorCodeSelector("ARRAY_REVERSE", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("ARRAY_SORT", new ErrorCodeSelector("ARRAY_SORT", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("ARRAY_STAR", new ErrorCodeSelector("ARRAY_STAR", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("ARRAY_SUM", new ErrorCodeSelector("ARRAY_SUM", FunctionType.SCALAR, 1, 1));
      Functions.Put("ARRAY_SYMDIFF", new ErrorCodeSelector("ARRAY_SYMDIFF", FunctionType.AGGREGATE, 2, -1));
      Functions.Put("ARRAY_SYMDIFFN", new ErrorCodeSelector("ARRAY_SYMDIFFN", FunctionType.AGGREGATE, 2, -1));
      Functions.Put("ARRAY_UNION", new ErrorCodeSelector("ARRAY_UNION", FunctionType.AGGREGATE, 2, -1));

      /*
       Bit Functions
      */
      Functions.Put("BITAND", new ErrorCodeSelector("BITAND", FunctionType.NUMERIC, 1, -1));
      Functions.Put("BITCLEAR", new ErrorCodeSelector("BITCLEAR", FunctionType.NUMERIC, 2, 2));
      Functions.Put("BITNOT", new ErrorCodeSelector("BITNOT", FunctionType.NUMERIC, 1, 1));
      Functions.Put("BITOR", new ErrorCodeSelector("BITOR", FunctionType.NUMERIC, 2, -1));
      Functions.Put("BITSET", new ErrorCodeSelector("BITSET", FunctionType.NUMERIC, 2, 2));
      Functions.Put("BITSHIFT", new ErrorCodeSelector("BITSHIFT", FunctionType.NUMERIC, 3, 3));
      Functions.Put("BITTEST", new ErrorCodeSelector("BITTEST", FunctionType.BOOLEAN, 2, 3));
      Functions.Put("BITXOR", new ErrorCodeSelector("BITXOR", FunctionType.NUMERIC, 2, -1));

      /*
       Conditional Functions
      */
      Functions.Put("GREATEST", new ErrorCodeSelector("GREATEST", FunctionType.GENERAL, 1, -1));
      Functions.Put("LEAST", new ErrorCodeSelector("LEAST", FunctionType.GENERAL, 1, -1));
      Functions.Put("IFNULL", new ErrorCodeSelector("IFNULL", FunctionType.GENERAL, 1, -1));
      Functions.Put("IFMISSING", new ErrorCodeSelector("IFMISSING", FunctionType.GENERAL, 1, -1));
      Functions.Put("IFMISSINGORNULL", new ErrorCodeSelector("IFMISSINGORNULL", FunctionType.GENERAL, 1, -1));
      Functions.Put("MISSINGIF", new ErrorCodeSelector("MISSINGIF", FunctionType.GENERAL, 1, -1));
      Functions.Put("NULLIF", new ErrorCodeSelector("NULLIF", FunctionType.GENERAL, 1, -1));
      Functions.Put("IFINF", new ErrorCodeSelector("IFINF", FunctionType.SCALAR, 1, -1));
      Functions.Put("IFNAN", new ErrorCodeSelector("IFNAN", FunctionType.SCALAR, 1, -1));
      Functions.Put("IFNANORINF", new ErrorCodeSelector("IFNANORINF", FunctionType.SCALAR, 1, -1));
      Functions.Put("NANIF", new ErrorCodeSelector("NANIF", FunctionType.GENERAL, 2, 2));
      Functions.Put("NEGINFIF", new ErrorCodeSelector("NEGINFIF", FunctionType.GENERAL, 2, 2));
      Functions.Put("POSINFIF", new ErrorCodeSelector("POSINFIF", FunctionType.GENERAL, 2, 2));

      /* 
       Date Functions
      */
      Functions.Put("CLOCK_LOCAL", new ErrorCodeSelector("CLOCK_LOCAL", FunctionType.STRING, 0, 1).WithIndex(0));
      Functions.Put("CLOCK_MILLIS", new ErrorCodeSelector("CLOCK_MILLIS", FunctionType.STRING, 0, 1));
      Functions.Put("CLOCK_STR", new ErrorCodeSelector("CLOCK_STR", FunctionType.STRING, 0, 1).WithIndex(0));
      Functions.Put("CLOCK_TZ", new ErrorCodeSelector("CLOCK_TZ", FunctionType.STRING, 1, 2).WithIndex(1));
      Functions.Put("CLOCK_UTC", new ErrorCodeSelector("CLOCK_UTC", FunctionType.STRING, 0, 1).WithIndex(0));
      Functions.Put("DATE_ADD_MILLIS", new ErrorCodeSelector("DATE_ADD_MILLIS", FunctionType.NUMERIC, 3, 3));
      Functions.Put("DATE_ADD_STR", new ErrorCodeSelector("DATE_ADD_STR", FunctionType.STRING, 3, 3));
      Functions.Put("DATE_DIFF_MILLIS", new ErrorCodeSelector("DATE_DIFF_MILLIS", FunctionType.NUMERIC, 3, 3));
      Functions.Put("DATE_DIFF_STR", new ErrorCodeSelector("DATE_DIFF_STR", FunctionType.NUMERIC, 3, 3));
      Functions.Put("DATE_FORMAT_STR", new ErrorCodeSelector("DATE_FORMAT_STR", FunctionType.STRING, 2, 2));
      Functions.Put("DATE_PART_MILLIS", new ErrorCodeSelector("DATE_PART_MILLIS", FunctionType.NUMERIC, 2, 3));
      Functions.Put("DATE_PART_STR", new ErrorCodeSelector("DATE_PART_STR", FunctionType.NUMERIC, 2, 2));
      Functions.Put("DATE_RANGE_MILLIS", new ErrorCodeSelector("DATE_RANGE_MILLIS", FunctionType.AGGREGATE, 3, 4));
      Functions.Put("DATE_RANGE_STR", new ErrorCodeSelector("DATE_RANGE_STR", FunctionType.AGGREGATE, 3, 4));
      Functions.Put("DATE_TRUNC_MILLIS", new ErrorCodeSelector("DATE_TRUNC_MILLIS", FunctionType.NUMERIC, 2, 2));
      Functions.Put("DATE_TRUNC_STR", new ErrorCodeSelector("DATE_TRUNC_STR", FunctionType.STRING, 2, 2));
      Functions.Put("DURATION_TO_STR", new ErrorCodeSelector("DURATION_TO_STR", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("MILLIS", new ErrorCodeSelector("MILLIS", FunctionType.NUMERIC, 1, 1));
      Functions.Put("MILLIS_TO_LOCAL", new ErrorCodeSelector("MILLIS_TO_LOCAL", FunctionType.STRING, 1, 2).WithIndex(1));
      Functions.Put("MILLIS_TO_STR", new ErrorCodeSelector("MILLIS_TO_STR", FunctionType.STRING, 1, 2).WithIndex(1));
      Functions.Put("MILLIS_TO_TZ", new ErrorCodeSelector("MILLIS_TO_TZ", FunctionType.STRING, 2, 3).WithIndex(2));
      Functions.Put("MILLIS_TO_UTC", new ErrorCodeSelector("MILLIS_TO_UTC", FunctionType.STRING, 1, 2).WithIndex(1));
      Functions.Put("MILLIS_TO_ZONE_NAME", new ErrorCodeSelector("MILLIS_TO_ZONE_NAME", FunctionType.STRING, 2, 3).WithIndex(2));
      Functions.Put("NOW_LOCAL", new ErrorCodeSelector("NOW_LOCAL", FunctionType.STRING, 0, 1).WithIndex(0));
      Functions.Put("NOW_MILLIS", new ErrorCodeSelector("NOW_MILLIS", FunctionType.NUMERIC, 0, 0));
      Functions.Put("NOW_TZ", new ErrorCodeSelector("NOW_TZ", FunctionType.STRING, 1, 2).WithIndex(1));
      Functions.Put("NOW_STR", new ErrorCodeSelector("NOW_STR", FunctionType.STRING, 0, 1).WithIndex(0));
      Functions.Put("NOW_UTC", new ErrorCodeSelector("NOW_UTC", FunctionType.STRING, 0, 1).WithIndex(0));
      Functions.Put("STR_TO_DURATION", new ErrorCodeSelector("STR_TO_DURATION", FunctionType.NUMERIC, 1, 1));
      Functions.Put("STR_TO_MILLIS", new ErrorCodeSelector("STR_TO_MILLIS", FunctionType.NUMERIC, 1, 1));
      Functions.Put("STR_TO_TZ", new ErrorCodeSelector("STR_TO_TZ", FunctionType.STRING, 2, 2));
      Functions.Put("STR_TO_UTC", new ErrorCodeSelector("STR_TO_UTC", FunctionType.STRING, 1, 1));
      Functions.Put("STR_TO_ZONE_NAME", new ErrorCodeSelector("STR_TO_ZONE_NAME", FunctionType.STRING, 2, 2));
      Functions.Put("WEEKDAY_MILLIS", new ErrorCodeSelector("WEEKDAY_MILLIS", FunctionType.AGGREGATE, 1, 2));
      Functions.Put("WEEKDAY_STR", new ErrorCodeSelector("WEEKDAY_STR", FunctionType.AGGREGATE, 1, 1));

      /* 
       JSON Functions
      */
      Functions.Put("DECODE_JSON", new ErrorCodeSelector("DECODE_JSON", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("ENCODE_JSON", new ErrorCodeSelector("ENCODE_JSON", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("ENCODED_SIZE", new ErrorCodeSelector("ENCODED_SIZE", FunctionType.NUMERIC, 1, 1));
      Functions.Put("POLY_LENGTH", new ErrorCodeSelector("POLY_LENGTH", FunctionType.NUMERIC, 1, 1));

      /* 
       Encoding Functions
      */
      Functions.Put("BASE64", new ErrorCodeSelector("BASE64", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("BASE64_ENCODE", new ErrorCodeSelector("BASE64_ENCODE", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("BASE64_DECODE", new ErrorCodeSelector("BASE64_DECODE", FunctionType.AGGREGATE, 1, 1));

      /* 
       Meta Functions
      */
      Functions.Put("META", new ErrorCodeSelector("META", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("PAIRS", new ErrorCodeSelector("PAIRS", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("UUID", new ErrorCodeSelector("UUID", FunctionType.OTHER, 0, 1));

      /* 
       Numeric Functions
      */
      Functions.Put("ABS", new ErrorCodeSelector("ABS", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("ACOS", new ErrorCodeSelector("ACOS", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("ASIN", new ErrorCodeSelector("ASIN", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("ATAN", new ErrorCodeSelector("ATAN", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("ATAN2", new ErrorCodeSelector("ATAN2", FunctionType.SCALAR, 2, 2).Flag());
      Functions.Put("CEIL", new ErrorCodeSelector("CEIL", FunctionType.NUMERIC, 1, 1).Flag());
      Functions.Put("COS", new ErrorCodeSelector("COS", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("DEGREES", new ErrorCodeSelector("DEGREES", FunctionType.SCALAR, 1, 1).Flag());
      // E and PI are added without Flag(), and no earlier branch of Translate names them, so
      // Translate returns an empty string for either.
      Functions.Put("E", new ErrorCodeSelector("E", FunctionType.SCALAR, 0, 0));
      Functions.Put("EXP", new ErrorCodeSelector("EXP", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("LN", new ErrorCodeSelector("LN", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("FLOOR", new ErrorCodeSelector("FLOOR", FunctionType.NUMERIC, 1, 1).Flag());
      Functions.Put("PI", new ErrorCodeSelector("PI", FunctionType.SCALAR, 0, 0));
      Functions.Put("POWER", new ErrorCodeSelector("POWER", FunctionType.SCALAR, 2, 2).Flag());
      Functions.Put("RADIANS", new ErrorCodeSelector("RADIANS", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("RANDOM", new ErrorCodeSelector("RANDOM", FunctionType.SCALAR, 0, 1).Flag());
      Functions.Put("ROUND", new ErrorCodeSelector("ROUND", FunctionType.SCALAR, 1, 2).Flag());
      Functions.Put("SIGN", new ErrorCodeSelector("SIGN", FunctionType.NUMERIC, 1, 1).Flag());
      Functions.Put("SIN", new ErrorCodeSelector("SIN", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("SQRT", new ErrorCodeSelector("SQRT", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("TAN", new ErrorCodeSelector("TAN", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("TRUNC", new ErrorCodeSelector("TRUNC", FunctionType.SCALAR, 1, 2).Flag());

      /*
       Object Functions
      */
      Functions.Put("OBJECT_ADD", new ErrorCodeSelector("OBJECT_ADD", FunctionType.AGGREGATE, 3, -1));
      Functions.Put("OBJECT_CONCAT", new ErrorCodeSelector("OBJECT_CONCAT", FunctionType.AGGREGATE, 1, -1));
      Functions.Put("OBJECT_INNER_PAIRS", new ErrorCodeSelector("OBJECT_INNER_PAIRS", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("OBJECT_INNER_VALUES", new ErrorCodeSelector("OBJECT_INNER_VALUES", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("OBJECT_LENGTH", new ErrorCodeSelector("OBJECT_LENGTH", FunctionType.NUMERIC, 1, 1));
      Functions.Put("OBJECT_NAMES", new ErrorCodeSelector("OBJECT_NAMES", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("OBJECT_PAIRS", new ErrorCodeSelector("OBJECT_PAIRS", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("OBJECT_PUT", new ErrorCodeSelector("OBJECT_PUT", FunctionType.AGGREGATE, 3, -1));
      Functions.Put("OBJECT_RENAME", new ErrorCodeSelector("OBJECT_RENAME", FunctionType.AGGREGATE, 3, -1));
      Functions.Put("OBJECT_REMOVE", new ErrorCodeSelector("OBJECT_REMOVE", FunctionType.AGGREGATE, 2, -1));
      Functions.Put("OBJECT_REPLACE", new ErrorCodeSelector("OBJECT_REPLACE", FunctionType.AGGREGATE, 3, -1));
      Functions.Put("OBJECT_UNWRAP", new ErrorCodeSelector("OBJECT_UNWRAP", FunctionType.GENERAL, 1, 1));
      Functions.Put("OBJECT_VALUES", new ErrorCodeSelector("OBJECT_VALUES", FunctionType.AGGREGATE, 1, 1));

      /* 
       Regular Expression Functions
      */
      Functions.Put("REGEXP_CONTAINS", new ErrorCodeSelector("REGEXP_CONTAINS", FunctionType.BOOLEAN, 2, 2));
      Functions.Put("REGEXP_LIKE", new ErrorCodeSelector("REGEXP_LIKE", FunctionType.BOOLEAN, 2, 2));
      Functions.Put("REGEXP_POSITION", new ErrorCodeSelector("REGEXP_POSITION", FunctionType.NUMERIC, 2, 2));
      Functions.Put("REGEXP_REPLACE", new ErrorCodeSelector("REGEXP_REPLACE", FunctionType.AGGREGATE, 3, 4));

      /* 
       String Functions
      */
      Functions.Put("CONTAINS", new ErrorCodeSelector("CONTAINS", FunctionType.BOOLEAN, 2, 2));
      Functions.Put("INITCAP", new ErrorCodeSelector("INITCAP", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("LENGTH", new ErrorCodeSelector("LENGTH", FunctionType.NUMERIC, 1, 1));
      Functions.Put("LOWER", new ErrorCodeSelector("LOWER", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("LTRIM", new ErrorCodeSelector("LTRIM", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("POSITION", new ErrorCodeSelector("POSITION", FunctionType.NUMERIC, 2, 2));
      Functions.Put("REPEAT", new ErrorCodeSelector("REPEAT", FunctionType.AGGREGATE, 2, 2));
      Functions.Put("REPLACE", new ErrorCodeSelector("REPLACE", FunctionType.AGGREGATE, 3, 4));
      Functions.Put("REVERSE", new ErrorCodeSelector("REVERSE", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("RTRIM", new ErrorCodeSelector("RTRIM", FunctionType.AGGREGATE, 1, 2));
      Functions.Put("SPLIT", new ErrorCodeSelector("SPLIT", FunctionType.AGGREGATE, 1, 2));
      Functions.Put("SUBSTR", new ErrorCodeSelector("SUBSTR", FunctionType.AGGREGATE, 2, 3));
      Functions.Put("SUFFIXES", new ErrorCodeSelector("SUFFIXES", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("TITLE", new ErrorCodeSelector("TITLE", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("TRIM", new ErrorCodeSelector("TRIM", FunctionType.AGGREGATE, 1, 3));
      Functions.Put("UPPER", new ErrorCodeSelector("UPPER", FunctionType.AGGREGATE, 1, 1));

      /* 
       Token Functions
      */
      Functions.Put("CONTAINS_TOKEN", new ErrorCodeSelector("CONTAINS_TOKEN", FunctionType.BOOLEAN, 2, 3));
      Functions.Put("CONTAINS_TOKEN_LIKE", new ErrorCodeSelector("CONTAINS_TOKEN_LIKE", FunctionType.BOOLEAN, 2, 3));
      Functions.Put("CONTAINS_TOKEN_REGEXP", new ErrorCodeSelector("CONTAINS_TOKEN_REGEXP", FunctionType.BOOLEAN, 2, 3));
      Functions.Put("HAS_TOKEN", new ErrorCodeSelector("HAS_TOKEN", FunctionType.BOOLEAN, 2, 3));
      Functions.Put("TOKENS", new ErrorCodeSelector("TOKENS", FunctionType.AGGREGATE, 1, -1));

      /* 
       Type Functions
      */
      Functions.Put("ISARRAY", new ErrorCodeSelector("ISARRAY", FunctionType.BOOLEAN, 1, 1));
      Functions.Put("ISATOM", new ErrorCodeSelector("ISATOM", FunctionType.BOOLEAN, 1, 1));
      Functions.Put("ISBOOLEAN", new ErrorCodeSelector("ISBOOLEAN", FunctionType.BOOLEAN, 1, 1));
      Functions.Put("ISNUMBER", new ErrorCodeSelector("ISNUMBER", FunctionType.BOOLEAN, 1, 1));
      Functions.Put("ISOBJECT", new ErrorCodeSelector("ISOBJECT", FunctionType.BOOLEAN, 1, 1));
      Functions.Put("ISSTRING", new ErrorCodeSelector("ISSTRING", FunctionType.BOOLEAN, 1, 1));
      Functions.Put("TYPE", new ErrorCodeSelector("TYPE", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("TOARRAY", new ErrorCodeSelector("TOARRAY", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("TOATOM", new ErrorCodeSelector("TOATOM", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("TOBOOLEAN", new ErrorCodeSelector("TOBOOLEAN", FunctionType.BOOLEAN, 1, 1));
      Functions.Put("TONUMBER", new ErrorCodeSelector("TONUMBER", FunctionType.SCALAR, 1, 1));
      Functions.Put("TOOBJECT", new ErrorCodeSelector("TOOBJECT", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("TOSTRING", new ErrorCodeSelector("TOSTRING", FunctionType.AGGREGATE, 1, 1));

      //Additional UDF Functions 

      Functions.Put("CEILING", new ErrorCodeSelector("CEIL", FunctionType.NUMERIC, 1, 1).Flag());
      Functions.Put("COT", new ErrorCodeSelector("COT", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("DATEPART", new ErrorCodeSelector("DATEPART", FunctionType.AGGREGATE, 2, 3));
      Functions.Put("DATEADD", new ErrorCodeSelector("DATEADD", FunctionType.STRING, 3, 3));
      Functions.Put("DATEDIFF", new ErrorCodeSelector("DATEDIFF", FunctionType.NUMERIC, 3, 3));
      Functions.Put("DATE_TRUNC2", new ErrorCodeSelector("DATE_TRUNC2", FunctionType.STRING, 2, 3));
      Functions.Put("DATENAME", new ErrorCodeSelector("DATENAME", FunctionType.AGGREGATE, 2, 3));
      Functions.Put("ENDSWITH", new ErrorCodeSelector("ENDSWITH", FunctionType.BOOLEAN, 2, 2));
      Functions.Put("STARTSWITH", new ErrorCodeSelector("STARTSWITH", FunctionType.AGGREGATE, 2, 2));
      Functions.Put("GETDATE", new ErrorCodeSelector("GETDATE", FunctionType.STRING, 0, 0));
      Functions.Put("CURRENT_TIMESTAMP", new ErrorCodeSelector("CURRENT_TIMESTAMP", FunctionType.STRING, 0, 0));
      // CURRENT_DATE is the only entry here with FunctionType.DATE, yet Translate turns the call
      // into NOW_STR().
      Functions.Put("CURRENT_DATE", new ErrorCodeSelector("CURRENT_DATE", FunctionType.DATE, 0, 0));
      Functions.Put("SYSDATETIME", new ErrorCodeSelector("SYSDATETIME", FunctionType.STRING, 0, 0));
      Functions.Put("GETUTCDATE", new ErrorCodeSelector("GETUTCDATE", FunctionType.STRING, 0, 0));
      Functions.Put("SYSUTCDATETIME", new ErrorCodeSelector("SYSUTCDATETIME", FunctionType.STRING, 0, 0));
      Functions.Put("YEAR", new ErrorCodeSelector("YEAR", FunctionType.NUMERIC, 1, 1));
      Functions.Put("DAY", new ErrorCodeSelector("DAY", FunctionType.NUMERIC, 1, 1));
      Functions.Put("MONTH", new ErrorCodeSelector("MONTH", FunctionType.NUMERIC, 1, 1));
      Functions.Put("DAYOFMONTH", new ErrorCodeSelector("DAYOFMONTH", FunctionType.NUMERIC, 1, 1));
      Functions.Put("DAYOFWEEK", new ErrorCodeSelector("DAYOFWEEK", FunctionType.NUMERIC, 1, 1));
      Functions.Put("DAYOFYEAR", new ErrorCodeSelector("DAYOFYEAR", FunctionType.NUMERIC, 1, 1));
      Functions.Put("HOUR", new ErrorCodeSelector("HOUR", FunctionType.NUMERIC, 1, 1));
      Functions.Put("MINUTE", new ErrorCodeSelector("MINUTE", FunctionType.NUMERIC, 1, 1));
      Functions.Put("SECOND", new ErrorCodeSelector("SECOND", FunctionType.NUMERIC, 1, 1));
      Functions.Put("LEFT", new ErrorCodeSelector("LEFT", FunctionType.AGGREGATE, 2, 2));
      Functions.Put("RIGHT", new ErrorCodeSelector("RIGHT", FunctionType.AGGREGATE, 2, 2));
      Functions.Put("SQUARE", new ErrorCodeSelector("SQUARE", FunctionType.SCALAR, 1, 1).Flag());
      Functions.Put("CHAR_LENGTH", new ErrorCodeSelector("CHAR_LENGTH", FunctionType.NUMERIC, 1, 1));
      Functions.Put("LEN", new ErrorCodeSelector("LEN", FunctionType.NUMERIC, 1, 1));
      Functions.Put("SPACE", new ErrorCodeSelector("SPACE", FunctionType.AGGREGATE, 1, 1));
      Functions.Put("CONCAT", new ErrorCodeSelector("CONCAT", FunctionType.AGGREGATE, 1, -1));
      Functions.Put("LOG10", new ErrorCodeSelector("LOG10", FunctionType.SCALAR, 1, 1));
      Functions.Put("LOG", new ErrorCodeSelector("LOG", FunctionType.SCALAR, 1, 1));
      Functions.Put("NEGATE", new ErrorCodeSelector("NEGATE", FunctionType.SCALAR, 1, 1));
      Functions.Put("MOD", new ErrorCodeSelector("MOD", FunctionType.NUMERIC, 2, 2));
      Functions.Put("LOCATE", new ErrorCodeSelector("LOCATE", FunctionType.NUMERIC, 2, 3));
      // The key CHARINDEX holds an entry named LOCATE. Translate branches on the lowercased key,
      // so CHARINDEX still gets its own not-found value and offset handling.
      Functions.Put("CHARINDEX", new ErrorCodeSelector("LOCATE", FunctionType.NUMERIC, 2, 3));
      Functions.Put("SUBSTRING", new ErrorCodeSelector("SUBSTRING", FunctionType.AGGREGATE, 2, 3));
      Functions.Put("ISDATE", new ErrorCodeSelector("ISDATE", FunctionType.BOOLEAN, 1, 1));

      //Protected internal UDF syntax - to allow SqlFormulaColumn to be used as a conduit for translations
      Functions.Put("EXPR", new ErrorCodeSelector("EXPR", FunctionType.GENERAL, 3, 3));
      Functions.Put("CASE", new ErrorCodeSelector("CASE", FunctionType.GENERAL, 3, -1));
    }

    /// <summary>
    /// The builder is kept for the life of the translator and used for every argument.
    /// </summary>
    public FormulaTranslator(CouchbaseQueryBuilder builder) {
      queryBuilder = builder;
    }

    /// <summary>
    /// Formats the expression through the query builder and wraps it in TOSTRING(...). String
    /// functions use it so that numbers and other JSON values reach string operations as strings.
    /// </summary>
    private void AppendAsString(PathBuilder sb, SqlExpression expression) {
      sb.Append("TOSTRING(");
      sb.Append(queryBuilder.FormatExpression(expression));
      sb.Append(")");
    }

    /// <summary>
    /// Same shape as AppendAsString but wraps in TONUMBER(...), so arithmetic and math functions
    /// receive numbers even when the stored field is a string.
    /// </summary>
    private void AppendAsNumber(PathBuilder sb, SqlExpression expression) {
      sb.Append("TONUMBER(");
      sb.Append(queryBuilder.FormatExpression(expression));
      sb.Append(")");
    }

    /// <summary>
    /// Returns N1QL text for one function call, or an empty string when no branch handles the name.
    /// Parameter counts are checked per branch, and a wrong count throws CouchbaseException with a
    /// message naming the function. Branch order matters: dedicated rewrites come first, then bare
    /// date-part names, then flagged pass-through.
    /// </summary>
    public String Translate(SqlFormulaColumn column) {
      // All branch comparisons below use lowercase literals, so the incoming name is matched
      // regardless of its case.
      String name = column.GetColumnName().ToLower();
      SqlCollection<SqlExpression> parameters = column.GetParameters();
      // Looked up before any branch but read only in the pass-through branch, where a null result
      // means the name is not in the table.
      ErrorCodeSelector function = FormulaTranslator.Functions.Get(name.ToUpper());
      PathBuilder sb;

      // These six names return before any argument is read, so extra arguments are dropped.
      // GETDATE, SYSDATETIME and CURRENT_DATE give local NOW_STR(); the others give NOW_UTC().
      if (name.Equals("getdate"))
        return "NOW_STR()";
      else if (name.Equals("sysdatetime"))
        return "NOW_STR()";
      else if (name.Equals("getutcdate"))
        return "NOW_UTC()";
      else if (name.Equals("sysutcdatetime"))
        return "NOW_UTC()";
      else if (name.Equals("current_date"))
        return "NOW_STR()";
      else if (name.Equals("current_timestamp"))
        return "NOW_UTC()";

      // The builder is created only after the fixed-text names have returned.
      sb = new PathBuilder();
      /*Over-rides */
      if (name.Equals("sum") || name.Equals("avg")) {
        if (parameters.Size() != 1) {
          throw new CouchbaseException("Couchbase", name.ToUpper() + " function requires 1 parameter");
        }
        sb.Append(name.ToUpper());
        sb.Append("(");
        SqlExpression argument = parameters.Get(0);
        // A DISTINCT modifier arrives as a nested formula column named distinct. Its first
        // parameter replaces the argument, so SUM(DISTINCT x) becomes SUM(DISTINCT TONUMBER(x)).
        if (argument is SqlFormulaColumn && StringUtils.EqualsIgnoreCase("distinct", ((SqlFormulaColumn)argument).GetColumnName())) {
          sb.Append("DISTINCT ");
          argument = ((SqlFormulaColumn)argument).GetParameters().Get(0);
        }
        AppendAsNumber(sb, argument);
        sb.Append(")");
      } else if (name.Equals("expr")) {
        String op;
        bool numeric;
        // EXPR(op, left, right) carries a binary operator into the query text.
        if (parameters.Size() != 3) {
          throw new CouchbaseException("Couchbase", "EXPR function requires 3 parameters");
        }
        // The operator must be a constant string, because it is pasted into the output as literal
        // text. A column or computed value is rejected.
        SqlValue opValue = parameters.Get(0).Evaluate();
        if (!parameters.Get(0).IsEvaluatable() || opValue.GetValueType() != SqlValueType.STRING) {
          throw new CouchbaseException("Couchbase", "EXPR op must be a non-null string constant");
        }

        op = opValue.GetValueAsString("");
        // Only the || operator treats both sides as strings; any other operator coerces both sides
        // to numbers. Example: EXPR('+', a, b) gives (TONUMBER(a) + TONUMBER(b)).
        numeric = !op.Equals("||");
        sb.Append("(");
        if (numeric)
          AppendAsNumber(sb, parameters.Get(1));
        else
          AppendAsString(sb, parameters.Get(1));
        // The operator text is inserted exactly as given, with one space on each side.
        sb.Append(" ").Append(op).Append(" ");
        if (numeric)
          AppendAsNumber(sb, parameters.Get(2));
        else
          AppendAsString(sb, parameters.Get(2));
        sb.Append(")");

      } else if (name.Equals("mod")) {
        // MOD(a, b) becomes the infix form (TONUMBER(a) % TONUMBER(b)), with parentheses so it
        // binds as one operand inside larger expressions.
        if (parameters.Size() != 2) {
          throw new CouchbaseException("Couchbase", "MOD function requires 2 parameters");
        }
        sb.Append("(");
        AppendAsNumber(sb, parameters.Get(0));
        sb.Append(" % ");
        AppendAsNumber(sb, parameters.Get(1));
        sb.Append(")");
      } else if (name.Equals("negate")) {
        if (parameters.Size() != 1) {
          throw new CouchbaseException("Couchbase", "NEGATE function requires 1 parameter");
        }
        // NEGATE(x) becomes -TONUMBER(x) with no surrounding parentheses.
        sb.Append("-");
        AppendAsNumber(sb, parameters.Get(0));
      } else if (name.Equals("log10")) {
        if (parameters.Size() != 1) {
          throw new CouchbaseException("Couchbase", "LOG10 function requires 1 parameter");
        }
        // LOG10 is emitted as N1QL LOG, which is base 10.
        sb.Append("LOG(");
        AppendAsNumber(sb, parameters.Get(0));
        sb.Append(")");
      } else if (name.Equals("log")) {
        if (parameters.Size() != 1) {
          throw new CouchbaseException("Couchbase", "LOG function requires 1 parameter");
        }
        // LOG is emitted as N1QL LN, the natural logarithm.
        sb.Append("LN(");
        AppendAsNumber(sb, parameters.Get(0));
        sb.Append(")");
      } else if (name.Equals("round")) {
        // One-argument ROUND passes straight through with a numeric argument.
        if (parameters.Size() == 1) {
          sb.Append("ROUND(");
          AppendAsNumber(sb, parameters.Get(0));
          sb.Append(")");
        } else if (parameters.Size() == 2) {
          // The two-argument form scales by a power of ten, rounds and scales back. Example:
          // ROUND(3.14159, 2) multiplies by 100 to get 314.159, rounds to 314, then divides by 100
          // to give 3.14. The scale text is formatted once and inserted twice.
          String scale = "POWER(10,TONUMBER(" + queryBuilder.FormatExpression(parameters.Get(1)) + "))";
          sb.Append("(ROUND(");
          AppendAsNumber(sb, parameters.Get(0));
          sb.Append("*");
          sb.Append(scale);
          sb.Append(")/");
          sb.Append(scale);
          sb.Append(")");
        } else {
          throw new CouchbaseException("Couchbase", "ROUND function requires 1 or 2 parameters");
        }
      } else if (name.Equals("ceiling")) {
        // CEILING is renamed to N1QL CEIL; any count other than one throws.
        if (parameters.Size() == 1) {
          sb.Append("CEIL(");
          AppendAsNumber(sb, parameters.Get(0));
          sb.Append(")");
        } else {
          throw new CouchbaseException("Couchbase", "CEILING function requires 1 parameter ");
        }
      } else if (name.Equals("cot")) {
        if (parameters.Size() == 1) {
          // COT is computed as the reciprocal of tan, since the output uses no COT function.
          sb.Append("(1/tan(");
          AppendAsNumber(sb, parameters.Get(0));
          sb.Append("))");
        } else {
          throw new CouchbaseException("Couchbase", "COT function requires 1 parameter ");
        }
      } else if (name.Equals("square")) {
        if (parameters.Size() == 1) {
          // SQUARE formats its argument twice and multiplies it by itself, so the argument
          // expression appears twice in the query.
          sb.Append("(");
          AppendAsNumber(sb, parameters.Get(0));
          sb.Append("*");
          AppendAsNumber(sb, parameters.Get(0));
          sb.Append(")");
        } else {
          throw new CouchbaseException("Couchbase", "SQUARE function requires 1 parameter ");
        }
      } else if (name.Equals("left")) {
        if (parameters.Size() != 2) {
          throw new CouchbaseException("Couchbase", "LEFT function requires 2 parameters");
        }
        // N1QL SUBSTR is zero-based, so LEFT('hello', 2) becomes SUBSTR(TOSTRING('hello'),0,2),
        // which gives 'he'.
        sb.Append("SUBSTR(");
        AppendAsString(sb, parameters.Get(0));
        sb.Append(",0,");
        AppendAsNumber(sb, parameters.Get(1));
        sb.Append(")");
      } else if (name.Equals("right")) {
        if (parameters.Size() != 2) {
          throw new CouchbaseException("Couchbase", "RIGHT function requires 2 parameters");
        }
        // RIGHT returns the whole string when the requested length reaches its length. Otherwise a
        // negative SUBSTR position counts back from the end. Example: 'hello' with 3 gives
        // SUBSTR(...,-1*3), which is 'llo'; with 10 the CASE returns 'hello'.
        String length = "TONUMBER(" + queryBuilder.FormatExpression(parameters.Get(1)) + ")";
        String str = "TOSTRING(" + queryBuilder.FormatExpression(parameters.Get(0)) + ")";
        sb.Append("(CASE WHEN LENGTH(");
        sb.Append(str);
        sb.Append(") <= ");
        sb.Append(length);
        sb.Append(" THEN ");
        sb.Append(str);
        sb.Append(" ELSE SUBSTR(");
        sb.Append(str);
        sb.Append(",-1*");
        sb.Append(length);
        sb.Append(") END)");
      } else if (name.Equals("concat")) {
        // Every argument is coerced with TOSTRING and separated by commas. With no arguments the
        // output is CONCAT().
        sb.Append("CONCAT(");
        for (int index = 0; index < parameters.Size(); index++) {
          if (index > 0) {
            sb.Append(",");
          }
          AppendAsString(sb, parameters.Get(index));
        }
        sb.Append(")");
      } else if (name.Equals("char_length") || name.Equals("len")) {
        if (parameters.Size() != 1) {
          throw new CouchbaseException("Couchbase", "CHAR_LENGTH / LEN function requires 1 parameter");
        }
        // CHAR_LENGTH and LEN both become LENGTH over the argument coerced to a string.
        sb.Append("LENGTH(");
        AppendAsString(sb, parameters.Get(0));
        sb.Append(")");
      } else if (name.Equals("space")) {
        if (parameters.Size() != 1) {
          throw new CouchbaseException("Couchbase", "SPACE function requires 1 parameter");
        }
        // SPACE(n) repeats a single space n times, so SPACE(3) gives three spaces.
        sb.Append("REPEAT(' ',");
        AppendAsNumber(sb, parameters.Get(0));
        sb.Append(")");
      } else if (name.Equals("locate") || name.Equals("charindex")) {
        // LOCATE reports 1-based positions with 0 for not found; CHARINDEX keeps N1QL's zero-based
        // result with -1 for not found. notFound holds the matching miss value for the
        // three-argument CASE below.
        bool isLocate = name.Equals("locate");
        String notFound = isLocate ? "0" : "-1";
        if (parameters.Size() == 2) {
          sb.Append("(POSITION(");
          // The first parameter is the substring to find and the second the string to search,
          // while N1QL POSITION takes the string first, so the two are emitted in swapped order.
          AppendAsString(sb, parameters.Get(1));
          sb.Append(",");
          AppendAsString(sb, parameters.Get(0));
          // Adding 1 turns the zero-based N1QL result into a 1-based one and turns a miss of -1
          // into 0. Example: LOCATE('l', 'hello') gives POSITION('hello','l') = 2, plus 1 = 3.
          if (isLocate) {
            sb.Append(")+1)");
          } else {
            sb.Append("))");
          }
        } else if (parameters.Size() == 3) {
          // The three-argument form searches from a start offset. Each piece is formatted once as
          // text and may appear several times in the output.
          String search = "TOSTRING(" + queryBuilder.FormatExpression(parameters.Get(0)) + ")";
          String str = "TOSTRING(" + queryBuilder.FormatExpression(parameters.Get(1)) + ")";
          String start = "TONUMBER(" + queryBuilder.FormatExpression(parameters.Get(2)) + ")";
          PathBuilder positionSb = new PathBuilder();
          positionSb.Append("POSITION(SUBSTR(");
          positionSb.Append(str);
          positionSb.Append(",");
          positionSb.Append(start);
          // For LOCATE the start is 1-based, so 1 is subtracted before the zero-based SUBSTR;
          // CHARINDEX uses the start as given.
          if (isLocate) {
            positionSb.Append("-1),");
          } else {
            positionSb.Append("),");
          }
          positionSb.Append(search);
          positionSb.Append(")");
          String position = positionSb.ToString();
          // A start past the end gives notFound, as does a miss inside the substring. Otherwise
          // the start is added back. Example: LOCATE('l', 'hello', 4) takes SUBSTR('hello',3) =
          // 'lo', finds 'l' at 0, and returns 0+4 = 4.
          sb.Append("(CASE WHEN ");
          sb.Append(start);
          sb.Append(" > LENGTH(");
          sb.Append(str);
          sb.Append(") THEN ").Append(notFound).Append(" WHEN ");
          sb.Append(position);
          sb.Append(" = -1 THEN ").Append(notFound).Append(" ELSE ");
          sb.Append(position);
          sb.Append("+");
          sb.Append(start);
          sb.Append(" END)");
        } else {
          throw new CouchbaseException("Couchbase", "LOCATE / CHARINDEX function requires 2 or 3 parameters");
        }
      } else if (name.Equals("startswith")) {
        /* Aliased function - call-in-place syntax translated */
        if (parameters.Size() != 2) {
          throw new CouchbaseException("Couchbase", "STARTSWITH function requires 2 parameters");
        }
        // POSITION returns the first occurrence, so it is 0 exactly when the first argument begins
        // with the second. STARTSWITH('hello', 'he') gives true.
        sb.Append("(POSITION(");
        AppendAsString(sb, parameters.Get(0));
        sb.Append(",");
        AppendAsString(sb, parameters.Get(1));
        sb.Append(") = 0)");
      } else if (name.Equals("endswith")) {
        /* Aliased function - call-in-place syntax translated */
        if (parameters.Size() != 2) {
          throw new CouchbaseException("Couchbase", "ENDSWITH function requires 2 parameters");
        }
        // The suffix test reverses both arguments and checks that the reversed suffix is found at
        // offset 0. Example: 'hello' and 'lo' give 'olleh' and 'ol', POSITION 0, so the result is true.
        sb.Append("(POSITION(REVERSE(");
        AppendAsString(sb, parameters.Get(0));
        sb.Append("),REVERSE(");
        AppendAsString(sb, parameters.Get(1));
        sb.Append(")) = 0)");
      } else if (name.Equals("substring")) {
        // Both pieces are formatted before the size check. SUBSTRING is 1-based, so
        // SUBSTRING('hello', 2, 3) takes SUBSTR(...,2-1,3), which is 'ell'; a start past the
        // string's length gives ''.
        String str = "TOSTRING(" + queryBuilder.FormatExpression(parameters.Get(0)) + ")";
        String start = "TONUMBER(" + queryBuilder.FormatExpression(parameters.Get(1)) + ")";
        if (parameters.Size() == 2) {
          sb.Append("(CASE WHEN ");
          sb.Append(start);
          sb.Append(" > LENGTH(");
          sb.Append(str);
          sb.Append(") THEN '' ELSE SUBSTR(");
          sb.Append(str);
          sb.Append(",");
          sb.Append(start);
          sb.Append("-1) END)");
        } else if (parameters.Size() == 3) {
            sb.Append("(CASE WHEN ");
            sb.Append(start);
            sb.Append(" > LENGTH(");
            sb.Append(str);
            sb.Append(") THEN '' ELSE SUBSTR(");
            sb.Append(str);
            sb.Append(",");
            sb.Append(start);
            sb.Append("-1,");
            AppendAsNumber(sb, parameters.Get(2));
            sb.Append(") END)");
        } else {
          throw new CouchbaseException("Couchbase", "SUBSTRING function requires 2 or 3 parameters");
        }
      } else if (name.Equals("position")) {
        if (parameters.Size() != 2) {
          throw new CouchbaseException("Couchbase", "POSITION function requires 2 parameters");
        }
        sb.Append("POSITION(");
        AppendAsString(sb, parameters.Get(1));
        sb.Append(", ");
        AppendAsString(sb, parameters.Get(0));
        sb.Append(")");
      } else if (name.Equals("trim")) {
        // These stay -1 until the parameter count picks positions; charsIndex stays -1 when no
        // trim characters are given.
        int sourceIndex = -1;
        int charsIndex = -1;
        if (parameters.Size() == 1) {
          // A single-argument TRIM produces an empty string.
          return "";
        } else if (parameters.Size() != 3 && parameters.Size() != 2) {
          throw new CouchbaseException("Couchbase", "SQL-92 TRIM function requires 2 or 3 parameters");
        }

        // The first parameter is evaluated as a constant trim mode, with 'both' as the fallback
        // text. leading selects LTRIM, trailing selects RTRIM, and anything else gives TRIM.
        String mode = parameters.Get(0).Evaluate().GetValueAsString("both").ToLower();
        if (mode.Equals("leading")) {
          sb.Append("LTRIM(");
        } else if (mode.Equals("trailing")) {
          sb.Append("RTRIM(");
        } else {
          sb.Append("TRIM(");
        }

        // With three parameters the order is mode, characters, source, and a null characters slot
        // is skipped. With two it is mode, source. Example: TRIM('both', 'x', col) becomes
        // TRIM(TOSTRING(col), TOSTRING('x')).
        if (parameters.Size() == 3) {
          sourceIndex = 2;
          if (parameters.Get(1) != null) {
            charsIndex = 1;
          }
        } else if (parameters.Size() == 2) {
          sourceIndex = 1;
        }

        AppendAsString(sb, parameters.Get(sourceIndex));
        if (charsIndex != -1) {
          sb.Append(", ");
          AppendAsString(sb, parameters.Get(charsIndex));
        }
        sb.Append(")");
      } else if (name.Equals("datepart") || name.Equals("extract")) {
        /* Aliased function with partial translation required */
        if (parameters.Size() != 2) {
          throw new CouchbaseException("Couchbase", "DATEPART function requires 2 parameters");
        }
        String part = ExtractDatePart(parameters.Get(0)), translated = TranslateDatePart(part, false);
        if (translated == null) {
          throw new CouchbaseException("Couchbase", "DATEPART does not accept part " + part);
        }
        sb.Append("DATE_PART_STR(");
        sb.Append(queryBuilder.FormatExpression(parameters.Get(1)));
        sb.Append(",");
        sb.Append("'").Append(translated).Append("')");
        // One is added to the day_of_week value, so a raw value of 0 comes out as 1. The bare
        // DAYOFWEEK-style names below add it the same way.
        if (translated.Equals("day_of_week")) {
          sb.Append("+1");
        }
      } else if (name.Equals("dateadd")) {
        /* Aliased function with partial translation required */
        if (parameters.Size() != 3) {
          throw new CouchbaseException("Couchbase", "DATEADD function requires 3 parameters");
        }
        // DATEADD(part, amount, date) uses the arithmetic mapping, so day-of-year and weekday
        // aliases all add whole days.
        String part = ExtractDatePart(parameters.Get(0)), translated = TranslateDatePart(part, true);
        if (translated == null) {
          throw new CouchbaseException("Couchbase", "Unknown date part: " + part);
        }
        // The millisecond path is taken for hour, minute, second and millisecond parts, and for
        // any date argument the builder does not report as DATE. Only a DATE-typed argument with a
        // part of a day or larger uses DATE_ADD_STR directly.
        bool useMillis = translated.Equals("hour") || translated.Equals("minute") || translated.Equals("second") || translated.Equals("millisecond") || queryBuilder.GetResultType(parameters.Get(2)) != FunctionType.DATE;
        if (useMillis) {
          // The date is converted to milliseconds, shifted and converted back to a string.
          // Example: DATEADD('hh', 2, col) gives
          // MILLIS_TO_STR(DATE_ADD_MILLIS(STR_TO_MILLIS(col),TONUMBER(2),'hour')).
          sb.Append("MILLIS_TO_STR(DATE_ADD_MILLIS(STR_TO_MILLIS(");
          sb.Append(queryBuilder.FormatExpression(parameters.Get(2)));
          sb.Append("),");
          AppendAsNumber(sb, parameters.Get(1));
          sb.Append(",'").Append(translated).Append("'))");
        } else {
          // Example: DATEADD('dd', 5, d) with d typed DATE gives
          // DATE_ADD_STR(d,TONUMBER(5),'day').
          sb.Append("DATE_ADD_STR(");
          sb.Append(queryBuilder.FormatExpression(parameters.Get(2)));
          sb.Append(",");
          AppendAsNumber(sb, parameters.Get(1));
          sb.Append(",'").Append(translated).Append("')");
        }
      } else if (name.Equals("datediff")) {
        /* Aliased function with partial translation required */
        if (parameters.Size() != 3) {
          throw new CouchbaseException("Couchbase", "DATEDIFF function requires 3 parameters");
        }
        // DATEDIFF(part, start, end) puts end first, so the result is end minus start in the given
        // unit. Both dates go through STR_TO_MILLIS.
        sb.Append("DATE_DIFF_MILLIS(STR_TO_MILLIS(");
        sb.Append(queryBuilder.FormatExpression(parameters.Get(2)));
        sb.Append("),STR_TO_MILLIS(");
        sb.Append(queryBuilder.FormatExpression(parameters.Get(1)));
        sb.Append("),");
        // Unlike DATEPART and DATEADD, this branch does not test the translated part for null
        // before appending it.
        String part = ExtractDatePart(parameters.Get(0));
        part = TranslateDatePart(part, true);
        sb.Append("'").Append(part).Append("')");
      } else if (name.Equals("datename")) {
        if (parameters.Size() != 2 && parameters.Size() != 3) {
          throw new CouchbaseException("Couchbase", "DATENAME function requires 2 or 3 parameters");
        }
        // DATENAME accepts two or three parameters but reads only the part and the date.
        String part = TranslateDatePart(ExtractDatePart(parameters.Get(0)), false);
        if (StringUtils.EqualsIgnoreCase(part, "day_of_week")) {
          // The weekday name array starts at Sunday and is indexed by the raw day_of_week value,
          // so a value of 0 selects 'Sunday'.
          sb.Append("['Sunday',");
          sb.Append(" 'Monday',");
          sb.Append(" 'Tuesday',");
          sb.Append(" 'Wednesday',");
          sb.Append(" 'Thursday',");
          sb.Append(" 'Friday',");
          sb.Append(" 'Saturday'][DATE_PART_STR(");
          sb.Append(queryBuilder.FormatExpression(parameters.Get(1)));
          sb.Append(", 'day_of_week')]");
        } else if (StringUtils.EqualsIgnoreCase(part, "month")) {
          sb.Append("['January',");
          sb.Append(" 'February',");
          sb.Append(" 'March',");
          sb.Append(" 'April',");
          sb.Append(" 'May',");
          sb.Append(" 'June',");
          sb.Append(" 'July',");
          sb.Append(" 'August',");
          sb.Append(" 'September',");
          sb.Append(" 'October',");
          sb.Append(" 'November',");
          sb.Append(" 'December'][DATE_PART_STR(");
          sb.Append(queryBuilder.FormatExpression(parameters.Get(1)));
          sb.Append(", 'month') - 1]");
        } else {
          // Any other part returns its numeric value as a string. Example: DATENAME('yy', d) gives
          // TOSTRING(DATE_PART_STR(d,'year')).
          sb.Append("TOSTRING(DATE_PART_STR(");
          sb.Append(queryBuilder.FormatExpression(parameters.Get(1)));
          sb.Append(",'").Append(part).Append("'))");
        }
      } else if (name.Equals("date_trunc2")) {
        if (parameters.Size() != 2 && parameters.Size() != 3) {
          throw new CouchbaseException("Couchbase", "DATE_TRUNC2 function requires 2 or 3 parameters");
        }
        // The arithmetic mapping applies, so day-of-year and weekday aliases truncate to 'day'. A
        // third parameter is accepted but not read.
        String part = TranslateDatePart(ExtractDatePart(parameters.Get(0)), true);
        sb.Append("DATE_TRUNC_STR(");
        sb.Append(queryBuilder.FormatExpression(parameters.Get(1)));
        sb.Append(",");
        sb.Append("'").Append(part).Append("')");
      } else if (name.Equals("isdate")) {
        /* Aliased function - call-in-place syntax translated */
        if (parameters.Size() != 1) {
          throw new CouchbaseException("Couchbase", "ISDATE function requires 1 parameter");
        }
        // A value counts as a date when STR_TO_MILLIS can parse it, that is, when the result is
        // not null.
        sb.Append("(STR_TO_MILLIS(");
        sb.Append(queryBuilder.FormatExpression(parameters.Get(0)));
        sb.Append(") IS NOT NULL)");
      } else if (TranslateDatePart(name, false) != null) {
        // Example: YEAR(d) gives DATE_PART_STR(d,'year'). DAYOFWEEK and WEEKDAY map to day_of_week
        // and get the same +1 as DATEPART.
        String part = TranslateDatePart(name, false);
        if (parameters.Size() != 1) {
          throw new CouchbaseException("Couchbase", name + " function requires 1 parameter");
        }
        sb.Append("DATE_PART_STR(");
        sb.Append(queryBuilder.FormatExpression(parameters.Get(0)));
        sb.Append(",'").Append(part).Append("')");
        if (part.Equals("day_of_week")) {
          sb.Append("+1");
        }
      } else if (function != null && function.isFlagged) {
        /* Otherwise, pass it unmolested */
        sb.Append(name.ToUpper());
        // Flagged functions keep their upper-cased name, and each argument is coerced with
        // TONUMBER and joined with ", ". Example: ATAN2(y, x) gives ATAN2(TONUMBER(y),
        // TONUMBER(x)).
        sb.Append("(");
        for (int index = 0; index < parameters.Size(); index++) {
          if (index > 0) {
            sb.Append(", ");
          }
          AppendAsNumber(sb, parameters.Get(index));
        }
        sb.Append(")");
      } else {
        // A name that no branch accepts clears the builder, so the method returns an empty string
        // and not a partial call.
        sb.SetLength(0);
      }

      // Every branch that does not return early or throw ends here with the text gathered in sb.
      return sb.ToString();
    }
    /// <summary>
    /// Translates a date part to Couchbase date part syntax
    /// </summary>
    /// <param name="part">The date part to translate</param>
    /// <param name="forArithmetic">True to map day-based parts to "day" for date arithmetic</param>
    private String TranslateDatePart(String part, bool forArithmetic) {
      // The comparisons are exact and case-sensitive, so callers pass lowercase text; both
      // ExtractDatePart and Translate's lowercased name provide it. Several aliases map to one
      // N1QL part name, for example yy and yyyy to year, and n and mi to minute.
      if (part.Equals("millennium")) {
        return "millennium";
      } else if (part.Equals("century")) {
        return "century";
      } else if (part.Equals("decade")) {
        return "decade";
      } else if (part.Equals("year") || part.Equals("yy") || part.Equals("yyyy")) {
        return "year";
      } else if (part.Equals("quarter") || part.Equals("q") || part.Equals("qq")) {
        return "quarter";
      } else if (part.Equals("month") || part.Equals("m") || part.Equals("mm")) {
        return "month";
      } else if (part.Equals("dayofyear") || part.Equals("y") || part.Equals("dy")) {
        // With forArithmetic set, day-of-year, dayofweek and weekday aliases collapse to 'day',
        // because adding, subtracting or truncating them moves by whole days. Otherwise they keep
        // distinct parts for extraction.
        return forArithmetic ? "day" : "day_of_year";
      } else if (part.Equals("dayofweek")) {
        return forArithmetic ? "day" : "day_of_week";
      } else if (part.Equals("day") || part.Equals("d") || part.Equals("dd") || part.Equals("dayofmonth")) {
        return "day";
      } else if (part.Equals("week") || part.Equals("wk") || part.Equals("ww")) {
        return "week";
      } else if (part.Equals("weekday") || part.Equals("dw")) {
        return forArithmetic ? "day" : "day_of_week";
      } else if (part.Equals("hour") || part.Equals("hh")) {
        return "hour";
      } else if (part.Equals("minute") || part.Equals("n") || part.Equals("mi")) {
        return "minute";
      } else if (part.Equals("second") || part.Equals("s") || part.Equals("ss")) {
        return "second";
      } else if (part.Equals("millisecond") || part.Equals("ms")) {
        return "millisecond";
      } else if (part.Equals("tzoffset") || part.Equals("tz")) {
        // tzoffset and tz are both mapped to the N1QL part name timezone.
        return "timezone";
      } else {
        // Callers treat null as an unknown part; DATEPART and DATEADD turn it into an exception.
        return null;
      }
    }

    /// <summary>
    /// Reads the part name as lowercase text. An unquoted part such as year is parsed as a column,
    /// so the column's name is used; a quoted or parameter value is used as its string. Any other
    /// expression kind throws.
    /// </summary>
    private String ExtractDatePart(SqlExpression expression) {
      String part;
      if (expression is SqlGeneralColumn)
        part = ((SqlGeneralColumn)expression).GetColumnName().ToLower();
      else if (expression is SqlValueExpression)
        part = ((SqlValueExpression)expression).GetParameterValueAsString().ToLower();
      else
        throw new CouchbaseException("Couchbase", "Unable to convert date function: Cannot extract date part from argument");
      // The result is always lowercase, which is what TranslateDatePart's exact comparisons need.
      return part;
    }
  }
}
