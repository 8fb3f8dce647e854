/*
 * Handles pass-through SQL for a PostgreSQL driver. PassThroughQuery rewrites a bare SELECT * FROM
 * NativeQuery('...') into an unparsed statement and tracks which ProcedureCommand is the open
 * reader, and PreparedColumnsResult asks that reader for result metadata, re-binding only when the
 * parameters change. PostgresTypeMapper maps columns to native type names and converts interval
 * text into seconds, TimeSpan or narrower integers through a table of converters indexed by type
 * code plus an offset. ConstantParameterizer walks a statement, replaces literals with numbered $n
 * placeholders and then builds a parameter collection ordered by those numbers.
 * CollectConstantColumns must run before the walk and BuildParameters after it, and GetColumns
 * needs an active reader set beforehand.
 */
using System;

using EvdeFen.Sql;

namespace PostgresDriver {

    internal class PassThroughQuery : DataStatement {
        /// <summary>
        /// The rewrite runs only when GetQueryPassThrough() is false; in pass-through mode the
        /// query stays as the base constructor stored it.
        /// </summary>
        public PassThroughQuery(IDataConnection conn, SQLQuery query) : base(conn, query) {
            if (GetQueryPassThrough()) {
            }
            else {
                RewriteNativeQuery(GetQuery());
            }
        }

        /// <summary>
        /// Keeps at most one open reader. A different non-null previous reader is closed before the
        /// new one is stored, while passing the current reader again leaves it open. Passing null
        /// closes the current reader and clears the slot.
        /// </summary>
        public void SetActiveReader(ProcedureCommand conn) {
            if (activeReader == null || activeReader == conn) {
            }
            else {
                activeReader.Close();
            }
            activeReader = conn;
        }

        public ProcedureCommand GetActiveReader() {
            // Returns null until SetActiveReader has been called; PreparedColumnsResult.GetColumns
            // calls Bind on this result without a null check.
            return activeReader;
        }

        /// <summary>
        /// Replaces the parsed query with an UNPARSED one built from the argument text when the
        /// statement is SELECT * FROM NativeQuery('text'). Each earlier mismatch (parse failure,
        /// non-SELECT, other table) returns quietly and leaves the query as parsed. For example,
        /// SELECT * FROM NativeQuery('select 1') ends up holding a SqlParser over the text select
        /// 1.
        /// </summary>
        private static void RewriteNativeQuery(SQLQuery query) {
            SqlParser sql = query.GetQuery();
            if (sql.failedParseException != null) {
                return;
            }
            if (sql.GetStatementType() != StatementType.SELECT) {
                return;
            }

            SqlQueryStatement statement = sql.GetSelect();
            if (!(statement is SqlSelectStatement)) {
                return;
            }

            SqlSelectStatement select = (SqlSelectStatement)statement;
            SqlTable table = select.GetTable();
            // Only a function-valued table source can carry the NativeQuery call; plain tables and
            // a missing table return here.
            if (!(table != null && table.IsFunctionValueTable())) {
                return;
            }
            // The name test is StringChecks.iR against the literal NativeQuery.
            if (!StringChecks.iR(table.GetName(), "NativeQuery")) {
                return;
            }

            // True only for a single-column asterisk query with no criteria, join, GROUP BY,
            // HAVING, ORDER BY, WITH, LIMIT or OFFSET; an empty GROUP BY, ORDER BY or WITH
            // collection counts as absent.
            bool isNativeSelectAll = 
                select.GetCriteria() == null && 
                !select.IsJoinQuery() && 
                select.GetColumns().Size() == 1 &&
                select.IsAsteriskQuery() &&
                (select.GetGroupBy() == null || select.GetGroupBy().Size() <= 0) && 
                (select.GetHavingClause() == null) && 
                (select.GetOrderBy() == null || select.GetOrderBy().Size() <= 0) && 
                (select.GetWithClause() == null || select.GetWithClause().Size() <= 0) && 
                (select.GetLimitExpr() == null) && 
                (select.GetOffsetExpr() == null);

            // This check comes before the argument checks, so extra clauses throw, while a wrong
            // argument count or a non-string argument only returns without rewriting.
            if (!isNativeSelectAll) {
                throw new Exception("The query cannot be executed. When NativeQuery is used, only SELECT * FROM NativeQuery() is allowed.");
            }

            SqlCollection<SqlExpression> args = table.GetTableValueFunction().GetValues();
            // NativeQuery() with no arguments, or with two or more, leaves the query unchanged.
            if (args is null || args.Size() != 1) {
                return;
            }

            // The argument is evaluated first, so any expression yielding a STRING value is
            // accepted; anything else returns without rewriting.
            SqlValue val = args.Get(0).Evaluate();
            if (val == null || val.GetValueType() != SqlValueType.STRING) {
                return;
            }

            string native = val.GetValueAsString("Unrecognized query");
            // The native text is wrapped in a SqlPassThroughStatement over a SqlTokenizer instead
            // of being parsed as a SELECT, and the new parser is tagged StatementType.UNPARSED.
            SqlPassThroughStatement unparsed = new SqlPassThroughStatement(new SqlTokenizer(native), null);

            // The SQLQuery obtained from GetQuery() is changed in place, so later GetQuery() calls
            // on this statement see the rewritten parser.
            query.SetQuery(new SqlParser(native, unparsed, StatementType.UNPARSED));
        }

        /// <summary>
        /// The reader most recently passed to SetActiveReader; PreparedColumnsResult reads it to
        /// fetch metadata.
        /// </summary>
        private ProcedureCommand activeReader;
    }

    /// <summary>
    /// Supplies result columns lazily: the base gets an empty MetaInfo array, and GetColumns asks
    /// the executor's active reader for metadata, caching it until the parameter hash changes.
    /// </summary>
    internal class PreparedColumnsResult : PreparedResult {
        public PreparedColumnsResult(PassThroughQuery executor, PgsqlDataAccess conv) : base(new MetaInfo[0], null) {
            this.executor = executor;
            this.dataAccess = conv;
        }

        /// <summary>
        /// Converts through InfoUtilities and keeps the result so unchanged parameters can reuse
        /// it.
        /// </summary>
        private MetaInfo[] CacheColumns(ColumnInfo[] columns) {
            this.cachedColumns = InfoUtilities.ConvertToMetaInfos(columns);
            return this.cachedColumns;
        }

        /// <summary>
        /// Returns whether parameter names and original values differ from the previous call, and
        /// the finally block records the new hash on every call, so each call compares against the
        /// one before it. With no parameters the hash is 1, which differs from the initial 0, so
        /// the first call reports a change.
        /// </summary>
        private bool ParametersChanged(QueryParameterCollection source) {
            int result = 1;
            try
            {
                foreach (QueryParameter param in source)
                {
                    // Null entries are skipped and leave the hash untouched, so adding or removing
                    // a null slot alone is not a change.
                    if (param == null)
                    {
                        continue;
                    }

                    object value = param.GetOriginalValue();
                    string name = param.GetName();

                    // Order matters because the running value is multiplied by 31 before each add;
                    // one parameter a with a null value gives 31*1 + 0 + hash of a.
                    result = 31 * result + (value == null ? 0 : value.GetHashCode()) + name.GetHashCode();
                }

                return !(this.parameterHash == result);
            }
            finally
            {
                this.parameterHash = result;
            }
        }

        public override MetaInfo[] GetColumns() {
            QueryParameterCollection parameters = executor.GetQueryParameters();

            // ParametersChanged is evaluated first, so the stored hash is refreshed on every call
            // even when the cache is empty.
            if (this.ParametersChanged(parameters) || this.cachedColumns == null) {
                // Rewrites are applied only on the refresh path; the rewritten collection is
                // bound, while the hash above was taken from the collection before rewriting.
                parameters = dataAccess.ApplyParameterRewrites(parameters, executor.GetQuery().GetQuery(), true);

                ProcedureCommand prepared = executor.GetActiveReader();

                // Binding has to precede GetMetadata on the same command; with no active reader
                // this line throws a NullReferenceException.
                prepared.Bind(parameters, 2, false);
                ColumnInfo[] columns = prepared.GetMetadata();

                // The converted array is stored and returned, so later calls with an unchanged
                // hash return this same array.
                return this.CacheColumns(columns);
            }
            else {
                return this.cachedColumns;
            }
        }

        private PassThroughQuery executor;
        private PgsqlDataAccess dataAccess;
        /// <summary>
        /// Null until the first refresh; a null cache forces a refresh even when the hash matches.
        /// </summary>
        private MetaInfo[] cachedColumns;
        /// <summary>
        /// Starts at 0 while the computed hash starts at 1, so an empty parameter list still counts
        /// as changed on the first call.
        /// </summary>
        private int parameterHash = 0;
    }

    /// <summary>
    /// Column type handling: the Is* helpers combine a type code with the column's native type
    /// extra info, GetDataTypeName reports native names, and ConvertTo turns string values into
    /// typed values through the converters table.
    /// </summary>
    internal class PostgresTypeMapper : DataTypeExtensionBase {

        /// <summary>
        /// Length of the converters table; with the offset below, type codes from -99 up to 2099
        /// have slots.
        /// </summary>
        public static int TypeMapSize = 2200;
        /// <summary>
        /// Added to a type code to get its slot, so code -99 lands in slot 1 and code 6 in slot
        /// 106.
        /// </summary>
        public static int TypeMapOffset = 100;
        /// <summary>
        /// Native names that GetDataTypeName reports in upper case while upperCaseTypeNames is
        /// false.
        /// </summary>
        private static System.Collections.Generic.HashSet<string> knownTypeNames = new System.Collections.Generic.HashSet<string>();
        /// <summary>
        /// Matches up to four optional leading parts in order: signed counts of years, months and
        /// days and a signed hh:mm:ss time, such as 1 year 2 mons 3 days 04:05:06. Each group
        /// becomes one part for ParseIntervalPart.
        /// </summary>
        private static System.Text.RegularExpressions.Regex intervalPattern = new System.Text.RegularExpressions.Regex("^([-,+]?\\d+\\s*year[s]?)?\\s*([-,+]?\\d+\\s*mon[s]?)?\\s*([-,+]?\\d+\\s*day[s]?)?\\s*([+,-]?\\d{2}:\\d{2}:\\d{2})?\\b");
        private static System.Text.RegularExpressions.Regex unitPattern = new System.Text.RegularExpressions.Regex("^(\\d+)(\\s*\\D+)\\b");
        private static System.Text.RegularExpressions.Regex timePattern = new System.Text.RegularExpressions.Regex("^(\\d{2}):(\\d{2}):(\\d{2})\\b");
        /// <summary>
        /// Seconds per unit in the order years, months, days, hours, minutes, seconds; a year
        /// counts as 360 days and a month as 30 days.
        /// </summary>
        private static int[] unitSeconds = new[] { 31104000, 2592000, 86400, 3600, 60, 1 };
        /// <summary>
        /// Slots never assigned stay null, and ConvertTo then returns null.
        /// </summary>
        private static ValueConverter[] converters = new ValueConverter[TypeMapSize];
        private static DataTypeInfo[] supportedTypes;

        static PostgresTypeMapper() {
            // Type code -99 sits in slot 1, the lowest slot ConvertTo will read.
            converters[-99 + TypeMapOffset] = ValueConverter.TimeSpanConverter;
            converters[13 + TypeMapOffset] = ValueConverter.TimeSpanConverter;
            converters[16 + TypeMapOffset] = ValueConverter.TextConverter;
            // Code 12 returns the raw interval seconds as a long; codes 11, 10 and 2 narrow that
            // same count to int, short and byte.
            converters[12 + TypeMapOffset] = ValueConverter.IntervalConverter;
            converters[11 + TypeMapOffset] = ValueConverter.Int32Converter;
            converters[10 + TypeMapOffset] = ValueConverter.Int16Converter;
            converters[2 + TypeMapOffset] = ValueConverter.ByteConverter;
            converters[17 + TypeMapOffset] = ValueConverter.TimeSpanConverter;
            converters[6 + TypeMapOffset] = ValueConverter.DateTimeConverter;
            knownTypeNames.Add("timetz");
            knownTypeNames.Add("geometry");
            knownTypeNames.Add("super");
            knownTypeNames.Add("point");
            knownTypeNames.Add("line");
            knownTypeNames.Add("lseg");
            knownTypeNames.Add("box");
            knownTypeNames.Add("path");
            knownTypeNames.Add("polygon");
            knownTypeNames.Add("circle");

            // Returned as is by GetSupportedDataTypes when the StringChecks.iR test on this.a()
            // holds; the static array is shared by every instance.
            supportedTypes = new DataTypeInfo[] {
                new DataTypeInfo("int8", 12, 19, null, null, null, 1, false, 2, false, false, false, null, 0, 0, -5, null, 10, 0),
                new DataTypeInfo("bool", 3, 5, "'", "'", null, 1, false, 2, null, false, false, null, 0, 0, 12, null, null, 0),
                new DataTypeInfo("char", 16, 255, "'", "'", "max. length", 1, true, 3, null, false, null, null, null, null, -8, null, null, 0),
                new DataTypeInfo("date", 5, 10, "'", "'", null, 1, false, 2, null, false, false, null, null, null, 9, 1, null, 0),
                new DataTypeInfo("date", 5, 10, "'", "'", null, 1, false, 2, null, false, false, null, null, null, 9, 1, null, 0),
                new DataTypeInfo("numeric", 7, 28, null, null, "precision, scale", 1, false, 2, false, false, false, null, 0, 6, 2, null, 10, 0),
                new DataTypeInfo("float8", 8, 17, null, null, null, 1, false, 2, false, false, false, null, 0, 0, 6, null, 10, 0),
                new DataTypeInfo("float8", 15, 17, null, null, null, 1, false, 2, false, false, false, null, 0, 0, 6, null, 10, 0),
                new DataTypeInfo("int4", 11, 10, null, null, null, 1, false, 2, false, false, false, null, 0, 0, 4, null, 10, 0),
                new DataTypeInfo("bytea", 1, -4, "'", "'", null, 1, false, 2, null, false, null, null, null, null, -4, null, null, 0),
                new DataTypeInfo("text", 16, 8190, "'", "'", null, 1, true, 3, null, false, null, null, null, null, -10, null, null, 0),
                new DataTypeInfo("numeric", 21, 28, null, null, "precision, scale", 1, false, 2, false, false, false, null, 0, 6, 2, null, 10, 0),
                new DataTypeInfo("float4", 15, 9, null, null, null, 1, false, 2, false, false, false, null, 0, 0, 7, null, 10, 0),
                new DataTypeInfo("int2", 10, 5, null, null, null, 1, false, 2, false, false, false, null, 0, 0, 5, null, 10, 0),
                new DataTypeInfo("time", 17, 8, "'", "'", null, 1, false, 2, null, false, false, null, null, null, 9, 2, null, 0),
                new DataTypeInfo("timestamptz", 6, 26, "'", "'", null, 1, false, 2, null, false, false, null, 0, 38, 9, 3, null, 0),
                new DataTypeInfo("time", 17, 8, "'", "'", null, 1, false, 2, null, false, false, null, null, null, 9, 2, null, 0),
                new DataTypeInfo("timestamptz", 6, 26, "'", "'", null, 1, false, 2, null, false, false, null, 0, 38, 9, 3, null, 0),
                new DataTypeInfo("int2", 2, 5, null, null, null, 1, false, 2, false, false, false, null, 0, 0, 5, null, 10, 0),
                new DataTypeInfo("bytea", 1, -4, "'", "'", null, 1, false, 2, null, false, null, null, null, null, -4, null, null, 0),
                new DataTypeInfo("varchar", 16, 255, "'", "'", "max. length", 1, true, 3, null, false, null, null, null, null, -9, null, null, 0),
                new DataTypeInfo("char", 16, 255, "'", "'", "max. length", 1, true, 3, null, false, null, null, null, null, -8, null, null, 0),
                new DataTypeInfo("varchar", 16, 255, "'", "'", "max. length", 1, true, 3, null, false, null, null, null, null, -9, null, null, 0),
                new DataTypeInfo("text", 16, 8190, "'", "'", null, 1, true, 3, null, false, null, null, null, null, -10, null, null, 0),
                new DataTypeInfo("uuid", 9, 37, "'", "'", null, 1, false, 2, null, false, null, null, null, null, -11, null, null, 0)
            };
        }
        /// <summary>
        /// Requires both type code 16 and native type interval, so other code-16 columns return
        /// false; CanConvertTo relies on this test alone.
        /// </summary>
        public static bool IsIntervalColumn(ColumnInfo info) {
            return info.GetDataType() == 16 && HasNativeType(info, "interval");
        }

        public static bool IsNumericColumn(ColumnInfo info) {
            return info.GetDataType() == 7 && HasNativeType(info, "numeric");
        }

        public static bool IsByteaColumn(ColumnInfo info) {
            return info.GetDataType() == 1 && HasNativeType(info, "bytea");
        }

        /// <summary>
        /// Money shares type code 7 with numeric, so only the native type tells the two apart.
        /// </summary>
        public static bool IsMoneyColumn(ColumnInfo info) {
            return info.GetDataType() == 7 && HasNativeType(info, "money");
        }

        /// <summary>
        /// Unlike the checks above, this and IsInt2Column test only the type code and ignore the
        /// native type.
        /// </summary>
        public static bool IsFloat8Column(ColumnInfo info) {
            return info.GetDataType() == 6;
        }

        public static bool IsInt2Column(ColumnInfo info) {
            return info.GetDataType() == 5;
        }

        /// <summary>
        /// Uses case-sensitive string.Equals; a column without native type info yields false.
        /// </summary>
        private static bool HasNativeType(ColumnInfo info, string type) {
            string i1 = info.GetExtraInfo("native type");

            return i1 != null && i1.Equals(type);
        }

        /// <summary>
        /// Sums the seconds of every matched part: 1 year 2 mons 3 days 04:05:06 gives 31104000 +
        /// 5184000 + 259200 + 14706 = 36561906. Text the pattern does not match gives 0.
        /// </summary>
        private static long ParseIntervalSeconds(string value) {
            System.Text.RegularExpressions.Match m = intervalPattern.Match(value);

            if (!m.Success) {
                return 0;
            }

            long result = 0;

            System.Text.RegularExpressions.GroupCollection gr = m.Groups;

            // Groups are numbered 1 to 4 in the pattern's order, and that number tells
            // ParseIntervalPart which unit applies; unmatched optional groups are skipped.
            for (int i = 1; i < gr.Count; i++) {
                System.Text.RegularExpressions.Group g = gr[i];

                if (g == null || !g.Success) {
                    continue;
                }

                string num = g.Value;

                // A leading + or - sets sign to 1 or -1 before the rest goes to ParseIntervalPart,
                // so -3 days contributes -259200.
                int sign = 1;
                if (num.StartsWith("+")) {
                    num = StringHelper.g(num, 1);
                }
                else if (num.StartsWith("-")) {
                    num = StringHelper.g(num, 1);
                    sign = -1;
                }

                result += sign * ParseIntervalPart(i, num);
            }

            return result;
        }

        /// <summary>
        /// Parts 1 to 3 read a leading count and multiply it by unitSeconds[part - 1]; the unit
        /// word is not read, the part number alone picks the multiplier. Part 4 reads hh, mm and ss
        /// against unitSeconds[3], [4] and [5], so 04:05:06 is 4*3600 + 5*60 + 6 = 14706. int.Parse
        /// throws beyond the Int32 range, and the product is taken as long.
        /// </summary>
        private static long ParseIntervalPart(int part, string value) {
            System.Text.RegularExpressions.Match m = part < 4 ? unitPattern.Match(value) : timePattern.Match(value);
            int index = part - 1;

            if (!m.Success) {
                return 0;
            }

            if (part < 4) {
                string num = m.Groups[1].Value;
                return (long)int.Parse(num) * unitSeconds[index];
            }
            else {
                long result = 0;

                for (int i = 1; i < m.Groups.Count; i++) {
                    string num = m.Groups[i].Value;
                    result += (long)int.Parse(num) * unitSeconds[index++];
                }

                return result;
            }
        }

        /// <summary>
        /// The supportedTypes table is used only when StringChecks.iR("odbc", this.a()) holds;
        /// otherwise the base class list is returned.
        /// </summary>
        public override DataTypeInfo[] GetSupportedDataTypes() {
            return StringChecks.iR("odbc", this.a()) ? supportedTypes : base.GetSupportedDataTypes();
        }

        /// <summary>
        /// Code -99 always returns the native name unchanged. With upperCaseTypeNames set, every
        /// native name is returned as stored; otherwise only names in knownTypeNames come back,
        /// upper-cased (point becomes POINT), and all others yield null.
        /// </summary>
        public override string GetDataTypeName(ColumnInfo info) {
            if (info.GetDataType() == -99) {
                return info.GetExtraInfo("native type");
            }

            string name = info.GetExtraInfo("native type");
            if (this.upperCaseTypeNames) {
                return name;
            }
            return name != null && knownTypeNames.Contains(name) ? name.ToUpper() : null;
        }

        /// <summary>
        /// The target type code is not consulted; only interval columns report that they can be
        /// converted.
        /// </summary>
        public override bool CanConvertTo(ColumnInfo info, int value) {
            return IsIntervalColumn(info);
        }

        /// <summary>
        /// Reads the converter from slot data_type + TypeMapOffset; a code outside -99 to 2099 or
        /// an empty slot yields null. The value is cast to string, so a non-string value throws
        /// InvalidCastException. For data_type 11 and input 00:01:00, slot 111 holds the Int32
        /// converter and the result is 60.
        /// </summary>
        public override object ConvertTo(object value, ColumnInfo info, int data_type) {
            if (value == null) {
                return null;
            }

            int index = data_type + TypeMapOffset;
            ValueConverter conv = (index > 0 && index < converters.Length) ? converters[index] : null;
            return conv == null ? null : conv.Convert((string)value);
        }

        /// <summary>
        /// The flag only affects which names GetDataTypeName returns.
        /// </summary>
        public void SetUpperCaseTypeNames(bool interval) {
            this.upperCaseTypeNames = interval;
        }

        /// <summary>
        /// Converters take the column value as text; these shared static instances are the ones
        /// placed in the converters table.
        /// </summary>
        private abstract class ValueConverter {
            protected ValueConverter() {
            }

            public static StringValueConverter TextConverter = new StringValueConverter();
            public static IntervalValueConverter IntervalConverter = new IntervalValueConverter();
            public static Int32ValueConverter Int32Converter = new Int32ValueConverter();
            public static Int16ValueConverter Int16Converter = new Int16ValueConverter();
            public static ByteValueConverter ByteConverter = new ByteValueConverter();
            public static TimeSpanValueConverter TimeSpanConverter = new TimeSpanValueConverter();
            public static DateTimeValueConverter DateTimeConverter = new DateTimeValueConverter();

            public abstract object Convert(string input);
        }

        private sealed class StringValueConverter : ValueConverter {
            public override object Convert(string input) {
                return input;
            }
        }

        /// <summary>
        /// The long second count from ParseIntervalSeconds is the base result that the subclasses
        /// below narrow or wrap.
        /// </summary>
        private class IntervalValueConverter : ValueConverter {
            public override object Convert(string input) {
                return ParseIntervalSeconds(input);
            }
        }

        /// <summary>
        /// An explicit cast in the default unchecked context keeps only the low-order bits, so a
        /// count outside the int range wraps instead of throwing.
        /// </summary>
        private sealed class Int32ValueConverter : IntervalValueConverter {
            public override object Convert(string input) {
                return (int)((long)base.Convert(input));
            }
        }

        private sealed class Int16ValueConverter : IntervalValueConverter {
            public override object Convert(string input) {
                return (short)((long)base.Convert(input));
            }
        }

        /// <summary>
        /// Only the low eight bits survive, so 300 seconds becomes 44.
        /// </summary>
        private sealed class ByteValueConverter : IntervalValueConverter {
            public override object Convert(string input) {
                return (byte)((long)base.Convert(input));
            }
        }

        /// <summary>
        /// One second is 10,000,000 ticks, so 36561906 seconds becomes a TimeSpan of about 423
        /// days.
        /// </summary>
        private sealed class TimeSpanValueConverter : IntervalValueConverter {
            public override object Convert(string input) {
                return new TimeSpan((long)base.Convert(input) * 10000000L);
            }
        }

        private sealed class DateTimeValueConverter : ValueConverter {
            public override object Convert(string input) {
                return new DateTime();
            }
        }

        /// <summary>
        /// Defaults to false, so only knownTypeNames are reported until
        /// SetUpperCaseTypeNames(true).
        /// </summary>
        private bool upperCaseTypeNames = false;
    }

    /// <summary>
    /// Rebuilds SQL with the shared PostgresConnection.QuotedRebuildOptions instead of the base
    /// dialect's options.
    /// </summary>
    internal class PostgresRebuildDialect : PostgreSQLDialect {
        public override RebuildOptions GetRebuildOptions() {
            return PostgresConnection.QuotedRebuildOptions;
        }
    }

    /// <summary>
    /// Turns literals in a statement into numbered $n parameters: CollectConstantColumns records
    /// select-list constants and the LIMIT and OFFSET expressions, the Visit overrides replace
    /// qualifying expressions with placeholders while filling bindings, and BuildParameters then
    /// places the caller's parameters at the slots those placeholders name.
    /// </summary>
    internal class ConstantParameterizer : SqlModifier {
        /// <summary>
        /// Must run before the visit; otherwise no column is flagged optional and LIMIT or OFFSET
        /// parameters keep type -99. Non-select statements leave these fields empty.
        /// </summary>
        public void CollectConstantColumns(SqlStatement statement) {
            if (!(statement is SqlSelectStatement)) {
                return;
            }

            this.limitExpr = ((SqlSelectStatement)statement).GetLimitExpr();
            this.offsetExpr = ((SqlSelectStatement)statement).GetOffsetExpr();

            foreach (SqlColumn column in ((SqlSelectStatement)statement).GetColumns()) {
                if (column is SqlConstantColumn) {
                    this.constantColumns.Add((SqlConstantColumn)column);
                }
            }
        }

        private SqlValueExpression CreateParameterReference(SqlExpression expr, bool forceOptional) {
            SqlValueExpression val = (SqlValueExpression)expr;

            string name = val.GetParameterName();
            // When !StringChecks.JY(name) holds and the name starts with @, the key is taken from
            // StringHelper.g(name, 1).
            if (!StringChecks.JY(name) && name.StartsWith("@")) {
                name = StringHelper.g(name, 1);
            }

            string lowerCased = name.ToLower();
            object[] element;
            int index0;
            // A repeated name reuses the stored entry and number; its optional flag stays as set
            // by the first occurrence.
            if (this.bindings.ContainsKey(lowerCased)) {
                element = this.bindings.a(lowerCased);
                index0 = (int)element[1];
            } else {
                index0 = this.nextIndex++;
                element = new object[]{
                    -99, /* type */
                    index0, /* reference */
                    forceOptional /* optional */
                };
                this.bindings.Ak(lowerCased, element); // register the mapping
            }

            // A parameter used as LIMIT or OFFSET, matched with ==, gets type 16 in its binding,
            // which BuildParameters later applies to the caller's parameter.
            if (this.limitExpr == expr || this.offsetExpr == expr) {
                element[0] = 16;
            }

            return new SqlValueExpression("$" + System.Convert.ToString(index0));
        }

        /// <summary>
        /// Replaces a qualifying constant select column with a new column that keeps its alias but
        /// holds the placeholder. It is flagged optional only when it is one of the columns
        /// recorded by CollectConstantColumns, matched with ==.
        /// </summary>
        protected override SqlColumn Visit(SqlColumn typed) {
            if (typed is SqlConstantColumn) {
                SqlExpression expr = ((SqlConstantColumn)typed).GetExpr();
                if (ParameterizerChecks.X(expr)) {
                    bool forceOptional = false;

                    foreach (SqlConstantColumn column in this.constantColumns) {
                        if (column == ((SqlConstantColumn)typed)) {
                            forceOptional = true;
                            break;
                        }
                    }

                    SqlValueExpression val = this.CreateParameterReference(expr, forceOptional);
                    return new SqlConstantColumn(typed.GetAlias(), val);
                }
            }

            return base.Visit(typed);
        }

        /// <summary>
        /// Any other expression passing ParameterizerChecks.X becomes a non-optional placeholder;
        /// the rest are visited by the base class.
        /// </summary>
        protected override SqlExpression Visit(SqlExpression expr) {
            return !ParameterizerChecks.X(expr) ? base.Visit(expr) : this.CreateParameterReference(expr, false);
        }

        /// <summary>
        /// Each bound name must match, by StringChecks.iR, the name of some non-null parameter; in
        /// strict mode the first unmatched name throws, and with strict false nothing is thrown.
        /// </summary>
        public void ValidateParameters(QueryParameterCollection parameters, bool strict) {
            foreach (string name in this.bindings.y()) {
                bool match = false;

                foreach (QueryParameter parameter in parameters) {
                    if (parameter == null) {
                        continue;
                    }

                    match = StringChecks.iR(parameter.GetName(), name);
                    if (match) {
                        break;
                    }
                }

                if (!(match || !strict)) {
                    throw new Exception("Unable to bind the parameter " + ' ' + '@' + name);
                }
            }
        }

        /// <summary>
        /// Creates one slot per binding and puts each source parameter whose lower-cased name is
        /// bound into slot number - 1, so $1 fills slot 0. Unbound source names are ignored, and a
        /// binding with no source parameter leaves its slot for ValidateParameters to find
        /// unmatched.
        /// </summary>
        public QueryParameterCollection BuildParameters(QueryParameterCollection source, bool strict) {
            QueryParameterCollection target = new QueryParameterCollection(this.bindings.r());
            target.SetSize(this.bindings.r());

            for (int i = 0; i < source.Size(); i++) {
                QueryParameter qp = source.Get(i);
                if (qp == null) {
                    // A null source entry is an error only in strict mode; otherwise it is
                    // skipped.
                    if (strict) {
                        throw new Exception("Parameter with index '" + i + "' is not specified");
                    }
                    continue;
                }

                string lowerCased = qp.GetName().ToLower();
                if (!this.bindings.ContainsKey(lowerCased)) {
                    continue;
                }

                object[] element = this.bindings.a(lowerCased);
                int meta = (int)element[0];
                int index1 = (int)element[1] - 1;

                // The type, value and direction changes below are made on the object returned by
                // Clone.
                qp = (QueryParameter)qp.Clone();

                // For LIMIT or OFFSET bindings, type 16 is set and the value replaced by its
                // string form; -99 keeps the caller's type and value.
                if (meta != -99) {
                    qp.SetDataType(meta);
                    qp.SetValue(qp.GetValueAsString());
                }

                bool opt_out = (bool)element[2];
                // Parameters that came from recorded constant select columns get direction 2.
                if (opt_out) {
                    qp.SetDirection(2);
                }

                target.Set(index1, qp);
            }

            // Validation runs against the built target, so strict mode also fails when a
            // placeholder found no matching parameter.
            this.ValidateParameters(target, strict);
            return target;
        }

        /// <summary>
        /// Next placeholder number; starts at 1 because BuildParameters subtracts 1 to get the
        /// slot.
        /// </summary>
        private int nextIndex = 1;
        private KeyValueMap<string, object[]> bindings = new KeyValueMap<string, object[]>(); // represents the list of bindings
        /// <summary>
        /// Filled by CollectConstantColumns; Visit uses it only to decide the optional flag.
        /// </summary>
        private SqlCollection<SqlConstantColumn> constantColumns = new SqlCollection<SqlConstantColumn>();

        private SqlExpression limitExpr; // represents the limit value if specified
        private SqlExpression offsetExpr; // represents the offset if specified
    }
}
