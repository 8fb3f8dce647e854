/*
 * Translates parsed INSERT, UPDATE and DELETE statements into N1QL text for Couchbase. Tables
 * whose metadata path is empty are written directly as document statements. Tables with a
 * non-empty path set childMode and hand the work to an N1qlStatementBuilder, and the alias and key
 * overrides below then defer to that builder. INSERT rows become "(key, document[, options])"
 * tuples built from literal VALUES or from a bound row source. INSERT SELECT sets insert-select
 * state so that GetSelectList emits the `$insertKey`, `$insertDocument` and `$insertTTL` columns.
 * The public Build methods catch errors into PendingError and return "" instead of throwing.
 */
using System;
using System.Linq;

namespace Couchbase.Provider
{
    /// <summary>
    /// Writer for DML statements, built on N1qlSelectBuilder. The row source and the child spec
    /// must be set through SetBindings and SetInsertColumns before an INSERT that takes its values
    /// from bound rows.
    /// </summary>
    internal class N1qlDmlWriter : N1qlSelectBuilder
	{
        /// <summary>
        /// Bound rows for row-driven INSERT and child DELETE. Each rowSource.xK() result decides
        /// whether rows drive the statement and, in BuildInsertValues, whether another tuple is
        /// written.
        /// </summary>
        private IRowSource rowSource;
        /// <summary>
        /// Per-position column spec for bound rows: u holds a ColumnInfo per position (null slots
        /// are filled by ResolveChildColumns), y holds column names, and t holds the source column
        /// index read by ResolveKeyNames.
        /// </summary>
        private ChildTableSpec childSpec;
        /// <summary>
        /// Keys recorded by BuildBoundInsertRow for each bound row. GetKeyColumns returns this list
        /// when the statement is not in childMode.
        /// </summary>
        private ItemList<string> insertedKeys;
        /// <summary>
        /// Set to true by the Build*Sql methods when the target table has a non-empty metadata
        /// path. GetKeyColumns, GetWarnings and the alias and key overrides then route to
        /// childBuilder.
        /// </summary>
        private bool childMode;
        private N1qlStatementBuilder childBuilder;
        /// <summary>
        /// Insert-select state. BuildInsertSelect sets these three fields before it renders the
        /// SELECT, GetSelectList and GetKeyExpression read them, and CopyStateTo passes them to
        /// cloned builders.
        /// </summary>
        private bool insertSelect;
        private EvdeFen.Sql.SqlTable insertTable;
        private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> insertColumns;
        /// <summary>
        /// Defaults to true. When it is false, BuildRow renumbers array paths through
        /// NormalizeArrayPaths and the row builders leave null values out of the document.
        /// </summary>
        private bool allowNulls;
        /// <summary>
        /// Defaults to true. When it is false, BuildUpdateSet writes MISSING in place of a value
        /// that matches "NULL".
        /// </summary>
        private bool keepNullValues;

        /// <summary>
        /// Starts with null-preserving defaults and an empty key list. Row sources, the child spec
        /// and child mode stay unset until the setters or Build methods assign them.
        /// </summary>
        public N1qlDmlWriter(EvdeFen.Sql.SqlBuilder builder, KeyedDictionary<string, TableInfo2> tables, SchemaCache schema) : base(builder, tables, schema) {
           insertSelect = false;
           allowNulls = true;
           keepNullValues = true;

           insertedKeys = new ItemList<string>();
        }

        /// <summary>
        /// Stored in allowNulls. It also goes to the child builder as SetForceValueObject for child
        /// INSERT and UPDATE.
        /// </summary>
        public void SetAllowNulls(bool value) {
            allowNulls = value;
        }

        /// <summary>
        /// The name says timestamps, but this only sets keepNullValues, which controls the
        /// NULL-to-MISSING substitution in BuildUpdateSet.
        /// </summary>
        public void SetConvertTimestamps(bool value) {
            keepNullValues = value;
        }

        /// <summary>
        /// Despite the name, this stores the bound-row column spec (childSpec) used by the
        /// row-driven INSERT and child DELETE paths.
        /// </summary>
        public void SetInsertColumns(ChildTableSpec spec) {
            childSpec = spec;
        }

        public void SetBindings(IRowSource rows) {
            rowSource = rows;
        }

        /// <summary>
        /// Child statements report parent keys from childBuilder. Document inserts return the keys
        /// collected from bound rows, which is an empty list when no bound rows were written.
        /// </summary>
        public ItemList<string> GetKeyColumns() {
            if(childMode) {
                return childBuilder.GetParentKeys();

            } else {
                return insertedKeys;

            }
        }

        /// <summary>
        /// Returns the child builder's row count in childMode, and -1 otherwise.
        /// </summary>
        public int GetWarnings() {
            if(childMode) {
                return childBuilder.GetRowCount();

            } else {
                return -1;

            }
        }

        /// <summary>
        /// Builds a JSON path rooted at "/json/". The first part is written as a name, and each
        /// later part becomes either "[part]" or "/part". With pathSpec set, character index-1 of
        /// pathSpec marks part index as an array index when it is '['. Example: parts items, 2,
        /// name with pathSpec "[." give "/json/items[2]/name". An empty pathSpec leaves that choice
        /// to StringUtils.Op on the part itself. A non-empty pathSpec needs at least one character
        /// fewer than the number of parts.
        /// </summary>
        public string BuildJsonPath(string path, string pathSpec) {
            PathBuilder builder = new PathBuilder();
            string[] parts = StringUtils.Mq(path, PathSeparator);

            builder.Ml("/json/").Ml(parts[0]);

            for(int index = 1; index < parts.Length; index++) {
                bool isIndex;

                if(pathSpec.Equals("")) {
                    isIndex = StringUtils.Op(parts[index]);

                } else {
                    isIndex = pathSpec[index - 1] == '[';

                }

                if(isIndex) {
                    builder.Ml("[").Ml(parts[index]).Ml("]");

                } else {
                    builder.Ml("/").Ml(parts[index]);

                }

            }

            return builder.ToString();
        }

        /// <summary>
        /// Turns a raw string into its N1QL literal form according to the column's type group. A
        /// null input returns null, and a "null" literal returns the text NULL.
        /// </summary>
        private string ConvertValue(EvdeFen.Sql.ColumnInfo column, string value) {
            if(value == null) {
                return null;

            } else if(IsNullOrNullLiteral(value)) {
                return ToNullIfEmpty(null);

            }

            // Key columns are forced into group 5 and TTL columns into group 4 before the declared
            // data type is consulted. So a key is always quoted like a string, and a TTL is always
            // emitted as a long.
            int typeGroup;

            if(CouchbaseContext.IsKeyColumn(column)) {
                typeGroup = 5;

            } else if(CouchbaseContext.IsTtlColumn(column)) {
                typeGroup = 4;

            } else {
                typeGroup = GetTypeGroup(column.GetDataType());
            }

            switch(typeGroup) {
                case 4:

                    // StringUtils.nc is given a default of 0. string.Concat renders the resulting
                    // long as plain decimal text, so "42" stays 42.
                    long number = StringUtils.nc(value, 0L);
                    value = string.Concat(number);

                    break;

                case 3:

                    double real = StringUtils.nn(value, 0.0D);
                    value = string.Concat(real);

                    break;

                case 2:
                case 5:

                    // String and key values pass through StringUtils.RO, and StringUtils.nI falls
                    // back to "\"\"", an empty JSON string, for that result.
                    value = StringUtils.nI(StringUtils.RO(value), "\"\"");

                    break;

                case 1:

                    // Whatever StringUtils.nR yields, the output is exactly true or false. Groups
                    // not listed here return the raw value unchanged.
                    bool flag = StringUtils.nR(value, false);
                    value = flag ? "true" : "false";

                    break;
            }

            return value;
        }
        /// <summary>
        /// Renders one value expression for a column. A constant key is re-wrapped as a STRING
        /// value, and a constant TTL as a NUMBER value when enhancedSql is set. Synthetic-key
        /// columns and non-constant expressions are rendered through mq unchanged. Any other
        /// constant is evaluated and passed through ConvertValue. Example: a key column given the
        /// constant 5 produces mq of a STRING "5".
        /// </summary>
        public string FormatValue(EvdeFen.Sql.ColumnInfo column, EvdeFen.Sql.SqlExpression expression) {
            bool isSynthetic = StringUtils.nR(column.GetExtraInfo(CouchbaseContext.IsSyntheticKey), false);
            // Parameters count as constant here, so a bound parameter is evaluated rather than
            // rendered as an expression.
            bool isConstant = expression.IsEvaluatable() || expression is EvdeFen.Sql.SqlValueExpression && ((EvdeFen.Sql.SqlValueExpression)expression).IsParameter();
            
            if(CouchbaseContext.IsKeyColumn(column)) {
                EvdeFen.Sql.SqlValue keyValue = isConstant ? expression.Evaluate() : null;

                // A null or SQL NULL key falls through to mq(expression) instead of being turned
                // into a string.
                if(keyValue != null && keyValue.GetValueType() != EvdeFen.Sql.SqlValueType.NULL) {
                    return 
                        mq(
                            new EvdeFen.Sql.SqlValueExpression(
                                EvdeFen.Sql.SqlValueType.STRING, 
                                keyValue.GetValueAsString("")
                            )
                        );

                } else {
                    return mq(expression);

                }

            } else if(base.enhancedSql && CouchbaseContext.IsTtlColumn(column)) {
                EvdeFen.Sql.SqlValue ttlValue = isConstant ? expression.Evaluate() : null;

                if(ttlValue != null && ttlValue.GetValueType() != EvdeFen.Sql.SqlValueType.NULL) {
                    return 
                        mq(
                            new EvdeFen.Sql.SqlValueExpression(
                                EvdeFen.Sql.SqlValueType.NUMBER, 
                                ttlValue.GetValueAsString("")
                            )
                        );

                } else {
                    return mq(expression);

                }

            } else if(isSynthetic || !isConstant) {
                return mq(expression);

            }

            // Only constant expressions on ordinary columns reach this point. A NULL result
            // becomes the text NULL through ToNullIfEmpty, and ConvertValue keeps it as NULL.
            EvdeFen.Sql.SqlValue value = expression.Evaluate();

            return ConvertValue(column, ToNullIfEmpty(value.GetValueAsString(null)));
        }
        /// <summary>
        /// When null values are dropped from a document, array indexes can leave gaps. This builds
        /// a tree of the non-null column paths and renumbers the siblings under each node to 0..n-1
        /// in their original order. It returns a map from each original path to its renumbered
        /// path. Example: elements 0 and 2 present with element 1 null become 0 and 1.
        /// </summary>
        private KeyedDictionary<string, string> NormalizeArrayPaths(EvdeFen.Sql.ColumnInfo[] columns, string[] values) {
            KeyedDictionary<string, string> result = new KeyedDictionary<string, string>();

            ItemList<string> paths = new ItemList<string>();
            ItemList<PathNode> leaves = new ItemList<PathNode>();
            PathNode root = new PathNode();

            int index;

            for(index = 0; index < columns.Length; index++) {
                EvdeFen.Sql.ColumnInfo column = columns[index];

                // Key, parent-reference (under UseCollectionPaths) and TTL (under enhancedSql)
                // columns are not part of the document body, so they take no part in the
                // renumbering.
                if(CouchbaseContext.IsKeyColumn(column)) {
                    continue;

                } else if (UseCollectionPaths && CouchbaseContext.IsParentRefColumn(column) ||
                    base.enhancedSql && CouchbaseContext.IsTtlColumn(column)) {

                    continue;

                }

                bool isNull = IsNullOrNullLiteral(values[index]);

                // Entries are added to paths and leaves in pairs, so position i of each list
                // refers to the same column.
                if(!isNull) {
                    string path = CouchbaseContext.GetColumnPath(column);
                    paths.Add(path);

                    string pathSpec = StringUtils.nI(column.GetExtraInfo(CouchbaseContext.PathSpecKey), "");
                    leaves.Add(root.ParsePath(path, pathSpec, PathSeparator));

                }
            }

            ItemList<PathNode> nodes = new ItemList<PathNode>();
            root.CollectNodes(nodes);

            using(ListEnumerator<PathNode> nodeEnumerator = nodes.U()) {
                while(nodeEnumerator.MoveNext()) {
                    PathNode node = nodeEnumerator.Current;
                    int[] childIndexes = new int[node.Children.Rl()];

                    index = 0;
                    using(ListEnumerator<PathNode> childEnumerator = node.Children.U()) {
                        while(childEnumerator.MoveNext()) {
                            childIndexes[index++] = childEnumerator.Current.Index;
                        }
                    }

                    // Each child is looked up by its old index and given its rank among the sorted
                    // indexes, which keeps the relative order of the elements.
                    System.Array.Sort<int>(childIndexes);
                    index = 0;
                    foreach(int childIndex in childIndexes) {
                        PathNode child = node.GetIndexChild(childIndex);
                        child.Index = index;

                        index++;
                    }

                }
            }

            PathBuilder builder = new PathBuilder();

            for(index = 0; index < paths.Rl(); index++) {
                string path = paths.TK(index);
                PathNode leaf = leaves.TK(index);

                // The one PathBuilder is reused for every leaf, and builder.J(0) is called before
                // each path is appended.
                builder.J(0);
                leaf.AppendPath(PathSeparator, builder);

                result.L(path, builder.ToString());
            }

            KeyedDictionary<string, string> map = result;

            return map;
        }

        /// <summary>
        /// Maps insert column names to ColumnInfo, looking the table up by its lower-cased name. If
        /// the metadata lookup throws CouchbaseException for a name, a document column info is
        /// built from that name instead. Every position therefore gets an entry.
        /// </summary>
        private EvdeFen.Sql.ColumnInfo[] ResolveColumnInfos(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
            TableInfo2 tableInfo = TableMetadata.L(table.GetName().ToLower());
            EvdeFen.Sql.ColumnInfo[] result = new EvdeFen.Sql.ColumnInfo[columns.Size()];

            for(int index = 0; index < columns.Size(); index++) {
                string columnName = columns.Get(index).GetColumnName();
                
                try {
                    result[index] = tableInfo.m(columnName);

                } catch(CouchbaseException) {
                    result[index] = CouchbaseQueryBuilder.BuildDocumentColumnInfo(table, columnName, PathSeparator);

                }

            }

            return result;
        }

        /// <summary>
        /// Fills only the null slots of childSpec.u. A slot takes its name from the statement's
        /// declared column at that position, or from childSpec.y when the statement has fewer
        /// columns. It requires childSpec to be set and the current statement to be an INSERT-type
        /// statement.
        /// </summary>
        private void ResolveChildColumns(EvdeFen.Sql.SqlTable table) {
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = GetInsertColumns((EvdeFen.Sql.SqlXsertStatement)bqf);

            for(int index = 0; index < childSpec.y.Length; index++) {
                if(childSpec.u[index] != null) {
                    continue;

                }

                string columnName;

                if(index < columns.Size()) {
                    columnName = columns.Get(index).GetColumnName();

                } else {
                    columnName = childSpec.y[index];

                }

                childSpec.u[index] = CouchbaseQueryBuilder.BuildDocumentColumnInfo(table, columnName, PathSeparator);
            }

        }

        /// <summary>
        /// Despite the name, this collects the row values for each spec position: rows.EG is read
        /// at the source column spec.t[index]. Positions where rows.Eu(index) does not hold stay
        /// null, and BuildRow later passes those through ConvertValue as null.
        /// </summary>
        public static string[] ResolveKeyNames(ChildTableSpec spec, IRowSource rows) {
            string[] result = new string[spec.u.Length];
            for(int index = 0; index < spec.u.Length; index++) {
                int column = spec.t[index];

                if(rows.Eu(index)) {
                    result[index] = rows.EG(column);

                }

            }

            return result;
        }

        /// <summary>
        /// Converts one row to N1QL value text. When expressions is null, rawValues are converted
        /// through ConvertValue. Otherwise each expression goes through FormatValue. The two checks
        /// together require exactly one value per column. Example: with three columns, four values
        /// throw the mismatch error, and two values throw "not provided" for the third column. A
        /// path lookup is attached only when allowNulls is false.
        /// </summary>
        public BoundValues BuildRow(EvdeFen.Sql.ColumnInfo[] columns, EvdeFen.Sql.SqlExpression[] expressions, string[] rawValues) {
            BoundValues row = new BoundValues();
            row.Values = new string[columns.Length];

            bool useRawValues = expressions == null;
            int valueCount = useRawValues ? rawValues.Length : expressions.Length;

            // More values than columns are rejected before any conversion is done.
            if(valueCount > columns.Length) {
                throw new CouchbaseException("Couchbase",
                    "Column count mismatch. Column list has " + valueCount +
                        " values, but only " + columns.Length + " columns expected");

            }

            for(int index = 0; index < columns.Length; index++) {
                string columnName = columns[index].GetColumnName();
                EvdeFen.Sql.ColumnInfo column = columns[index];

                // This runs for each column, so fewer values than columns fail at the first column
                // without a value.
                if((!useRawValues && expressions.Length <= index) || (useRawValues && rawValues.Length <= index)) {
                    throw new CouchbaseException("Couchbase",
                            "Value for column [" + columnName + "] not provided in row");
                }

                if(useRawValues) {
                    row.Values[index] = ConvertValue(column, rawValues[index]);

                } else {
                    row.Values[index] = this.FormatValue(column, expressions[index]);

                }
            }

            if(!allowNulls) {
                row.Lookup = NormalizeArrayPaths(columns, row.Values);
            }

            BoundValues result = row;

            return result;
        }

        /// <summary>
        /// Builds one VALUES tuple, "(key, document)", plus an options object under enhancedSql,
        /// from literal expressions. Empty keys are skipped, and the last non-empty key wins. A row
        /// with no key throws. A row with no body values writes "{}".
        /// </summary>
        private string BuildInsertRow(EvdeFen.Sql.ColumnInfo[] columns, EvdeFen.Sql.SqlExpression[] expressions) {
            string key = null;
            string expiration = null;

            JsonBuilder document = new JsonBuilder();
            document.i(false);

            BoundValues row = BuildRow(columns, expressions, null);

            bool isEmptyDocument = true;

            for(int index = 0; index < columns.Length; index++) {
                EvdeFen.Sql.ColumnInfo column = columns[index];
                string value = row.Values[index];

                if(CouchbaseContext.IsKeyColumn(column)) {
                    if(IsEmptyValue(value)) {
                        continue;

                    }

                    key = value;

                } else if (base.enhancedSql && CouchbaseContext.IsTtlColumn(column)) {
                    // A TTL for which StringUtils.Oj holds is skipped, so expiration stays null
                    // and is later written as NULL.
                    if(StringUtils.Oj(value)) {
                        continue;
                    }

                    expiration = value;

                } else if(allowNulls || !IsNullOrNullLiteral(value)) {
                    isEmptyDocument = false;

                    string path = CouchbaseContext.GetColumnPath(column);

                    // The lookup holds renumbered paths only for non-null values, so any path not
                    // in it keeps its original form.
                    if(row.Lookup != null && row.Lookup.ContainsKey(path)) {
                        path = row.Lookup.L(path);
                    }

                    string pathSpec = StringUtils.nI(column.GetExtraInfo(CouchbaseContext.PathSpecKey), "");
                    string jsonPath = BuildJsonPath(path, pathSpec);

                    document.g(jsonPath, ToNullIfEmpty(value));

                }
            }

            if(key == null) {
                throw new CouchbaseException("Couchbase",
                    "INSERT row must provide a value for the primary key");

            }

            PathBuilder builder = new PathBuilder();
            builder.Ml("(").Ml(key).Ml(", ");

            if(isEmptyDocument) {
                builder.Ml("{}");

            } else {
                builder.Ml(document.ToString());
            }

            if(base.enhancedSql) {
                // NULLIF(x, 0) turns a zero expiration into NULL. A missing TTL column yields
                // NULLIF(NULL, 0).
                builder.Ml(", {\"expiration\":NULLIF(");
                builder.Ml(ToNullIfEmpty(expiration));
                builder.Ml(", 0)}");
            }

            builder.Ml(")");
            string result = builder.ToString();

            return result;
        }

        /// <summary>
        /// Same tuple shape as BuildInsertRow, but the values come from the current bound row
        /// through childSpec and rowSource. Each non-empty key is also added to insertedKeys after
        /// StringUtils.MM. The loop bound is childSpec.y.Length while BuildRow sizes the row by
        /// childSpec.u, so both arrays are expected to have the same length.
        /// </summary>
        private string BuildBoundInsertRow() {
            string key = null;
            string expiration = null;

            bool isEmptyDocument = true;

            JsonBuilder document = new JsonBuilder();
            document.i(false);

            string[] rawValues = ResolveKeyNames(childSpec, rowSource);
            BoundValues row = BuildRow(childSpec.u, null, rawValues);

            for(int index = 0; index < childSpec.y.Length; index++) {
                EvdeFen.Sql.ColumnInfo column = childSpec.u[index];
                string value = row.Values[index];

                if(CouchbaseContext.IsKeyColumn(column)) {
                    if(IsEmptyValue(value)) {
                        continue;

                    }

                    insertedKeys.Add(StringUtils.MM(value, true));
                    key = value;

                } else if (base.enhancedSql && CouchbaseContext.IsTtlColumn(column)) {
                    if(StringUtils.Oj(value)) {
                        continue;
                    }

                    expiration = value;

                } else if(allowNulls || !IsNullOrNullLiteral(value)) {
                    isEmptyDocument = false;

                    string path = CouchbaseContext.GetColumnPath(column);

                    if(row.Lookup != null && row.Lookup.ContainsKey(path)) {
                        path = row.Lookup.L(path);
                    }

                    string pathSpec = StringUtils.nI(column.GetExtraInfo(CouchbaseContext.PathSpecKey), "");
                    string jsonPath = BuildJsonPath(path, pathSpec);

                    document.g(jsonPath, ToNullIfEmpty(value));

                }
            }

            if(key == null) {
                throw new CouchbaseException("Couchbase",
                    "INSERT row must provide a value for the primary key");

            }

            PathBuilder builder = new PathBuilder();
            builder.Ml("(").Ml(key).Ml(", ");

            if(isEmptyDocument) {
                builder.Ml("{}");

            } else {
                builder.Ml(document.ToString());
            }

            if(base.enhancedSql) {
                builder.Ml(", {\"expiration\":NULLIF(");
                builder.Ml(ToNullIfEmpty(expiration));
                builder.Ml(", 0)}");
            }

            builder.Ml(")");
            string result = builder.ToString();

            return result;
        }

        /// <summary>
        /// Renders the SET list of an UPDATE. TTL columns under enhancedSql are wrapped in
        /// NULLIF(..., 0) and mark setsExpiration. Constant values go through FormatValue, and
        /// other expressions through mq. A failed metadata path lookup sets PendingError and
        /// returns "".
        /// </summary>
        public override string BuildUpdateSet(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
            string path;

            try {
                path = Metadata.GetPath(bqf.GetTable().GetName());

            } catch(CouchbaseException ex) {
                PendingError = ex;
                return "";

            }

            PathBuilder builder = new PathBuilder();
            TableInfo2 tableInfo = TableMetadata.L(bqf.GetTableName().ToLower());
            bool setsExpiration = false;

            foreach(EvdeFen.Sql.SqlColumn column in columns) {
                EvdeFen.Sql.ColumnInfo columnInfo = tableInfo.m(column.GetColumnName());

                string value;

                if(base.enhancedSql && CouchbaseContext.IsTtlColumn(columnInfo)) {
                    setsExpiration = true;

                    EvdeFen.Sql.SqlExpression ttlExpression = column.GetValueExpr();

                    // Constant TTL values go through FormatValue, which renders them as NUMBER
                    // values, and a NULL result becomes the text NULL.
                    if(ttlExpression.IsEvaluatable() || ttlExpression is EvdeFen.Sql.SqlValueExpression && ((EvdeFen.Sql.SqlValueExpression)ttlExpression).IsParameter()) {
                        value = ToNullIfEmpty(this.FormatValue(columnInfo, ttlExpression));

                    } else {
                        value = mq(column.GetValueExpr());

                    }

                    value = "NULLIF(" + value + ", 0)";

                } else {
                    if(column.GetValueExpr() != null) {
                        EvdeFen.Sql.SqlExpression valueExpression = column.GetValueExpr();

                        if(valueExpression.IsEvaluatable() || valueExpression is EvdeFen.Sql.SqlValueExpression && ((EvdeFen.Sql.SqlValueExpression)valueExpression).IsParameter()) {
                            value = ToNullIfEmpty(this.FormatValue(columnInfo, valueExpression));

                        } else {
                            value = mq(column.GetValueExpr());

                        }

                    } else {
                        // A column with no value expression is rendered as the column itself.
                        value = mq(column);

                    }

                }

                // A separator is written before each assignment except when builder.N() is 0,
                // which holds for the first one.
                if(builder.N() > 0) {
                    builder.Ml(", ");

                }

                builder.Ml(mO(column));
                builder.Ml(" = ");

                // With keepNullValues false, an assignment whose value matches "NULL" by
                // StringUtils.nY writes MISSING instead.
                if(!keepNullValues && StringUtils.nY(value, "NULL")) {
                    builder.Ml("MISSING");

                } else {
                    builder.Ml(value);

                }

            }

            // A child-table UPDATE may not set the TTL. This throws instead of setting
            // PendingError, so the caller receives the exception.
            if(!StringUtils.Oj(path) && setsExpiration) {
                throw new CouchbaseException("Couchbase", "Child table UPDATE cannot affect the parent table TTL");

            }

            // Document tables under enhancedSql that did not assign a TTL get
            // META(alias).expiration assigned to itself. Every such UPDATE therefore names the
            // expiration and keeps its current value.
            if(StringUtils.Oj(path) && !setsExpiration && base.enhancedSql) {
                if(builder.N() > 0) {
                    builder.Ml(", ");

                }

                string expirationColumn = "META(" + CouchbaseContext.Quote(bqf.GetTable().GetAlias()) + ").expiration";
                builder.Ml(expirationColumn).Ml(" = ").Ml(expirationColumn);
            }

            return builder.ToString();
        }

		/// <summary>
		/// Only in insert-select mode, this replaces the normal select list. Insert column i is
		/// paired with select column i: the key column becomes `$insertKey`, the other columns are
		/// folded into one JSON object `$insertDocument`, and a TTL under enhancedSql becomes an
		/// options object `$insertTTL`. The column counts must match, and a key must be assigned.
		/// </summary>
		public override string GetSelectList(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
            if(!insertSelect) {
                return base.GetSelectList(columns);
            }

            if(columns.Size() != insertColumns.Size()) {
                throw new CouchbaseException("Couchbase", "INSERT columns and SELECT columns must have the same number of columns");
            }

            TableInfo2 tableInfo = TableMetadata.L(insertTable.GetName().ToLower());

            EvdeFen.Sql.SqlExpression keyExpression = null;
            EvdeFen.Sql.SqlExpression expirationExpression = null;

            bool isEmptyDocument = true;

            JsonBuilder document = new JsonBuilder();
            document.i(false);

            for(int index = 0; index < insertColumns.Size(); index++) {
                EvdeFen.Sql.SqlColumn target = insertColumns.Get(index);
                EvdeFen.Sql.ColumnInfo columnInfo = tableInfo.m(target.GetColumnName());

                if(CouchbaseContext.IsKeyColumn(columnInfo)) {
                    // A constant, non-null key is re-wrapped as a STRING constant that keeps the
                    // select column's alias. Otherwise the select column is used as it is.
                    EvdeFen.Sql.SqlValue keyValue = columns.Get(index).IsEvaluatable() ? columns.Get(index).Evaluate() : null;

                    if(keyValue != null && keyValue.GetValueType() != EvdeFen.Sql.SqlValueType.NULL) {
                        keyExpression = new EvdeFen.Sql.SqlConstantColumn(
                            columns.Get(index).GetAlias(),
                            new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.STRING, keyValue.GetValueAsString("")));

                    } else {
                        keyExpression = columns.Get(index);

                    }

                } else if(base.enhancedSql && CouchbaseContext.IsTtlColumn(columnInfo)) {
                    expirationExpression = columns.Get(index);

                } else {
                    isEmptyDocument = false;

                    string path = CouchbaseContext.GetColumnPath(columnInfo);

                    string pathSpec = StringUtils.nI(columnInfo.GetExtraInfo(CouchbaseContext.PathSpecKey), "");
                    string jsonPath = BuildJsonPath(path, pathSpec);

                    // Select columns are unaliased before rendering, so the JSON object holds the
                    // source expressions rather than alias names.
                    EvdeFen.Sql.SqlExpression source = GetUnaliasedColumn(columns.Get(index));

                    document.g(jsonPath, mq(source));

                }

            }

            if(keyExpression == null) {
                throw new CouchbaseException("Couchbase", "INSERT SELECT expression must assign value to primary key");

            }
            
            PathBuilder builder = new PathBuilder();
            builder.Ml(mq(keyExpression));
            builder.Ml(" AS ").Ml("`$insertKey`");
            builder.Ml(", ");

            if(isEmptyDocument) {
                builder.Ml("{}");

            } else {
                builder.Ml(document.ToString());

            }

            builder.Ml(" AS ").Ml("`$insertDocument`");
            
            if(base.enhancedSql && expirationExpression != null) {
                builder.Ml(", {\"expiration\":NULLIF(");
                builder.Ml(mq(expirationExpression));
                builder.Ml(", 0)} AS ").Ml("`$insertTTL`");

            }

			return builder.ToString();
		}

        /// <summary>
        /// Writes "VERB INTO table (KEY, VALUE[, OPTIONS]) VALUES" followed by comma-separated
        /// tuples. The tuples come either from bound rows or from the statement's literal VALUES
        /// rows. Any failure, whether in the table reference, the column resolution or a single
        /// row, records PendingError and returns "".
        /// </summary>
        private string BuildInsertValues(EvdeFen.Sql.SqlXsertStatement statement, EvdeFen.Sql.SqlTable table, bool fromRows) {
            PathBuilder builder = new PathBuilder();
            builder.Ml(statement.GetVerb());
            builder.Ml(" INTO ");

            try {
                builder.Ml(GetTableReference(table));

            } catch(Exception ex) {
                PendingError = ex;
                return "";

            }

            if(base.enhancedSql) {
                builder.Ml("(KEY, VALUE, OPTIONS) VALUES ");

            } else {
                builder.Ml("(KEY, VALUE) VALUES ");

            }

            bool first = true;

            if(fromRows) {
                this.ResolveChildColumns(table);

                // fromRows was computed with a call to rowSource.xK(), so this do-while writes a
                // tuple before calling xK again. That earlier call is what makes the first row
                // available.
                do {
                    if(!first) {
                        builder.Ml(", ");

                    }

                    first = false;

                    try {
                        builder.Ml(BuildBoundInsertRow());

                    } catch(Exception ex) {
                        PendingError = ex;
                        return "";
                    }

                } while(rowSource.xK());

            } else {
                EvdeFen.Sql.ColumnInfo[] columnInfos;

                try {
                    // Column infos are resolved once and shared by every literal row. When the
                    // statement lists no columns, all table columns are used in metadata order.
                    columnInfos = ResolveColumnInfos(table, GetInsertColumns(statement));

                } catch(Exception ex) {
                    PendingError = ex;
                    return "";

                }

                foreach(EvdeFen.Sql.SqlExpression[] values in statement.GetValues()) {
                    if(!first) {
                        builder.Ml(", ");

                    }

                    first = false;

                    try {
                        builder.Ml(BuildInsertRow(columnInfos, values));

                    } catch(Exception ex) {
                        PendingError = ex;
                        return "";

                    }

                }

            }

            return builder.ToString();
        }

        /// <summary>
        /// The insert-select fields must be set before ON renders the SELECT, because GetSelectList
        /// and GetKeyExpression read them while the SELECT is built. The SELECT text from bql is
        /// then appended after a KEY/VALUE[/OPTIONS] header that names the aliased columns.
        /// </summary>
        private string BuildInsertSelect(EvdeFen.Sql.SqlXsertStatement statement) {
            insertSelect = true;
            
            insertTable = statement.GetTable();
            insertColumns = statement.GetColumns();

            try {
                ON(statement.GetSelect());

            } catch(Exception ex) {
                PendingError = ex;
                return "";

            }

            PathBuilder builder = new PathBuilder();

            try {
                builder.Ml(statement.GetVerb());
                builder.Ml(" INTO ").Ml(GetTableReference(insertTable));

            } catch(Exception ex) {
                PendingError = ex;
                return "";
            }

            builder.Ml("(KEY ").Ml("`$insertKey`");
            builder.Ml(", VALUE ").Ml("`$insertDocument`");

            if(base.enhancedSql) {
                builder.Ml(", OPTIONS ").Ml("`$insertTTL`");

            }

            builder.Ml(") ").Ml(bql.ToString());

            return builder.ToString();
        }

        /// <summary>
        /// Chooses between three forms. An INSERT with no SELECT uses literal VALUES. An INSERT
        /// with a SELECT and available bound rows uses VALUES built from those rows. Otherwise it
        /// is a server-side INSERT SELECT. The result always ends with RETURNING META().id under
        /// the document id column name.
        /// </summary>
        private string BuildDocumentInsert(EvdeFen.Sql.SqlXsertStatement statement) {
            EvdeFen.Sql.SqlTable table = statement.GetTable();
            bool fromRows = statement.GetSelect() != null && rowSource != null && rowSource.xK();

            string sql;

            if(fromRows || statement.GetSelect() == null) {
                sql = BuildInsertValues(statement, table, fromRows);
            } else {
                sql = BuildInsertSelect(statement);
            }

            string result = sql + " RETURNING META().id AS " + CouchbaseContext.Quote(CouchbaseContext.DocumentIdColumn(PathSeparator));

            return result;
		}

		/// <summary>
		/// Entry point for INSERT. A non-empty metadata path means a child table, which needs
		/// UseCollectionPaths when the path has more than one FieldSeparator part. UPSERT and
		/// server-side INSERT SELECT are rejected for child tables. Child inserts are configured on
		/// a new childBuilder, while document inserts go to BuildDocumentInsert. Every error is
		/// caught into PendingError and the method returns "".
		/// </summary>
		public override string BuildInsertSql() {
            EvdeFen.Sql.SqlXsertStatement statement = (EvdeFen.Sql.SqlXsertStatement)bqf;
            string path;

            try {
                path = Metadata.GetPath(statement.GetTable().GetName());

            } catch(CouchbaseException ex) {
                PendingError = ex;
                return "";

            }

            string[] parts = StringUtils.Mq(path, FieldSeparator);

            if(parts.Length > 1 && !UseCollectionPaths) {
                PendingError = new CouchbaseException("Couchbase",
                    "Nested child table INSERT operations are unsupported without NewChildJoinsMode");

                return "";
            }

            try {
                if(!StringUtils.Oj(path)) {
                    if(statement is EvdeFen.Sql.SqlUpsertStatement) {
                        PendingError = new CouchbaseException("Couchbase",
                            "Child table UPSERT operations are unsupported");

                        return "";
                    }

                    // childMode is set before the child builder is built, so the alias and key
                    // overrides already route to it while it renders.
                    childMode = true;

                    childBuilder = new N1qlStatementBuilder(this, statement.GetTableName(), TableMetadata, Metadata);
                    childBuilder.SetIncludeExpiration(base.enhancedSql);
                    childBuilder.SetPathSeparator(PathSeparator);
                    childBuilder.SetForceValueObject(allowNulls);
                    childBuilder.SetUseKeyColumns(UseCollectionPaths);

                    bool fromRows = statement.GetSelect() != null && rowSource != null && rowSource.xK();

                    if(statement.GetSelect() != null && !fromRows) {
                        PendingError = new CouchbaseException("Couchbase",
                            "Server-side child table INSERT SELECT operations are unsupported");

                        return "";
                    }

                    // Bound rows need their null column slots filled before they reach the child
                    // builder. Literal inserts pass resolved column infos together with the VALUES
                    // rows.
                    if(fromRows) {
                        ResolveChildColumns(statement.GetTable());
                        childBuilder.SetInsertRows(childSpec, rowSource);
                    } else {
                        childBuilder.SetInsertColumns(ResolveColumnInfos(statement.GetTable(), GetInsertColumns(statement)), statement.GetValues());
                    }

                    return childBuilder.BuildStatement();

                } else {
                    return BuildDocumentInsert(statement);

                }

            } catch(Exception ex) {
                PendingError = ex;
                return "";

            }

        }

        /// <summary>
        /// In childMode the child builder supplies the id expression, and in insert-select mode the
        /// base rule applies. Otherwise the key is META(alias).id.
        /// </summary>
        protected internal override string GetKeyExpression(string alias) {
            if(childMode) {
                return childBuilder.BuildIdExpression(alias);

            } else if(insertSelect) {
                return base.GetKeyExpression(alias);

            }

            return "META(" + CouchbaseContext.Quote(alias) + ").id";
        }

        /// <summary>
        /// childMode maps the table to an alias by its path name. Otherwise the base quoting is
        /// used.
        /// </summary>
        protected internal override string QuoteTableAlias(EvdeFen.Sql.SqlTable table) {
            if(childMode) {
                return childBuilder.GetAliasForPath(table.GetName());
            } else {
                return base.QuoteTableAlias(table);
            }

        }

        /// <summary>
        /// childMode maps the table name to an alias by key. Outside childMode this also uses
        /// base.QuoteTableAlias.
        /// </summary>
        protected internal override string GetQuotedAlias(EvdeFen.Sql.SqlTable table) {
            if(childMode) {
                return childBuilder.GetAliasForKey(table.GetName());
            } else {
                return base.QuoteTableAlias(table);
            }

        }

        protected internal override string GetValueExpression(string alias) {
            if(childMode) {
                return childBuilder.GetAliasForKey(alias);
            } else {
                return base.GetValueExpression(alias);
            }

        }

        /// <summary>
        /// True only after a Build*Sql method has switched to childMode.
        /// </summary>
        protected internal override bool IsDocumentScope() {
            return childMode;
        }

		/// <summary>
		/// Entry point for UPDATE. UPDATE with a SELECT is rejected. Child tables analyze the
		/// criteria for key values and pass the analyzer's match to the child builder, or an
		/// unmatched wrapper of the full criteria when no keys were found. Document tables render
		/// through the base builder and append a RETURNING of the document id. Errors go to
		/// PendingError and the method returns "".
		/// </summary>
		public override string BuildUpdateSql() {
            EvdeFen.Sql.SqlUpdateStatement statement = (EvdeFen.Sql.SqlUpdateStatement)bqf;

            if(statement.GetSelect() != null) {
                PendingError = new CouchbaseException("Couchbase", "Bulk UPDATEs are not supported");
                return "";
            }

            string path;

            try {
                path = Metadata.GetPath(statement.GetTable().GetName());

            } catch(CouchbaseException ex) {
                PendingError = ex;
                return "";

            }

            string[] parts = StringUtils.Mq(path, FieldSeparator);

            if(parts.Length > 1 && !UseCollectionPaths) {
                PendingError = new CouchbaseException("Couchbase",
                    "Nested child table UPDATE operations are unsupported without NewChildJoinsMode");

                return "";
            }

            if(!StringUtils.Oj(path)) {
                childMode = true;

                childBuilder = new N1qlStatementBuilder(this, statement.GetTableName(), TableMetadata, Metadata);
                childBuilder.SetIncludeExpiration(base.enhancedSql);
                childBuilder.SetPathSeparator(PathSeparator);
                childBuilder.SetForceValueObject(allowNulls);
                childBuilder.SetUseKeyColumns(UseCollectionPaths);

                KeyIndexAnalyzer analyzer = new KeyIndexAnalyzer(Metadata, TableMetadata);

                try {
                    analyzer.Analyze(statement, statement.GetCriteria());

                } catch(Exception ex) {
                    PendingError = ex;
                    return "";

                }

                bool hasKeys = GetKeyValues(analyzer) != null;
                
                IndexMatch match;

                if(hasKeys) {
                    match = analyzer.GetMatch();

                } else {
                    match = IndexMatch.Unmatched(statement.GetCriteria());

                }

                childBuilder.SetUpdate(statement.GetColumns(), statement.GetCriteria(), match);

                try {
                    return childBuilder.BuildStatement();

                } catch(Exception ex) {
                    PendingError = ex;
                    return "";

                }

            } else {
                PathBuilder builder = new PathBuilder();

                try {
                    // WriteUseKeys and GetColumns2 run before base.BuildUpdateSql, so the base
                    // rendering sees what they prepare.
                    WriteUseKeys(statement.GetCriteria(), false, true);
                    GetColumns2();

                    builder.Ml(base.BuildUpdateSql());

                } catch(Exception ex) {
                    PendingError = ex;
                    return "";

                }

                builder.Ml(" RETURNING META().id AS ");
                builder.Ml(CouchbaseContext.Quote(CouchbaseContext.DocumentIdColumn(PathSeparator)));

                return builder.ToString();

            }

        }

        /// <summary>
        /// Row-driven DELETE is rejected for document tables. Otherwise the steps match the
        /// document UPDATE path: WriteUseKeys, then GetColumns2, then the base DELETE, then
        /// RETURNING of the document id. Its exceptions are caught by BuildDeleteSql.
        /// </summary>
        private string BuildDocumentDelete(EvdeFen.Sql.SqlDeleteStatement statement) {
            bool fromRows = statement.GetSelect() != null && rowSource != null && rowSource.xK();

            if(fromRows) {
                throw new CouchbaseException("Couchbase", "Bulk DELETE should never be executed on buckets.");

            }

            PathBuilder builder = new PathBuilder();

            WriteUseKeys(statement.GetCriteria(), false, true);
            GetColumns2();

            builder.Ml(base.BuildDeleteSql());
            builder.Ml(" RETURNING META().id AS ");
            builder.Ml(CouchbaseContext.Quote(CouchbaseContext.DocumentIdColumn(PathSeparator)));

            return builder.ToString();
        }

		/// <summary>
		/// Entry point for DELETE, with the same path checks as UPDATE. Child tables either delete
		/// by bound rows, which requires UseCollectionPaths, or by analyzed criteria with the same
		/// key-match fallback as UPDATE. Unlike INSERT and UPDATE, no force-value setting is passed
		/// to the child builder here.
		/// </summary>
		public override string BuildDeleteSql() {
            EvdeFen.Sql.SqlDeleteStatement statement = (EvdeFen.Sql.SqlDeleteStatement)bqf;
            string path;

            try {
                path = Metadata.GetPath(statement.GetTable().GetName());

            } catch(CouchbaseException ex) {
                PendingError = ex;
                return "";

            }

            string[] parts = StringUtils.Mq(path, FieldSeparator);

            if(parts.Length > 1 && !UseCollectionPaths) {
                PendingError = new CouchbaseException("Couchbase",
                    "Nested child table DELETE operations are unsupported without NewChildJoinsMode");

                return "";
            }

            try {
                if(!StringUtils.Oj(path)) {
                    childMode = true;

                    childBuilder = new N1qlStatementBuilder(this, statement.GetTableName(), TableMetadata, Metadata);
                    childBuilder.SetIncludeExpiration(base.enhancedSql);
                    childBuilder.SetPathSeparator(PathSeparator);
                    childBuilder.SetUseKeyColumns(UseCollectionPaths);

                    bool fromRows = statement.GetSelect() != null && rowSource != null && rowSource.xK();

                    if(statement.GetSelect() != null && !fromRows) {
                        throw new CouchbaseException("Couchbase",
                            "Server-side child table DELETE SELECT operations are unsupported");

                    }

                    if(fromRows) {
                        if(!UseCollectionPaths) {
                            throw new CouchbaseException("Couchbase",
                                "Child table DELETE only supported with NewChildJoinsMode");

                        }

                        childBuilder.SetChildDelete(childSpec, rowSource);

                    } else {
                        KeyIndexAnalyzer analyzer = new KeyIndexAnalyzer(Metadata, TableMetadata);
                        analyzer.Analyze(statement, statement.GetCriteria());

                        bool hasKeys = GetKeyValues(analyzer) != null;
                    
                        IndexMatch match;

                        if(hasKeys) {
                            match = analyzer.GetMatch();

                        } else {
                            match = IndexMatch.Unmatched(statement.GetCriteria());

                        }

                        childBuilder.SetDelete(statement.GetCriteria(), match);

                    }

                    return childBuilder.BuildStatement();

                } else {
                    return BuildDocumentDelete(statement);

                }

            } catch(Exception ex) {
                PendingError = ex;
                return "";

            }

        }

        /// <summary>
        /// The dialect is ignored, and every nested builder is created as if for an empty name.
        /// </summary>
        public override EvdeFen.Sql.SqlBuilder CreateBuilder(EvdeFen.Sql.Dialect dialect) {
            return CreateBuilderFor("");
        }

        /// <summary>
        /// Wraps a clone of this writer, so nested builders keep the null and insert-select
        /// settings.
        /// </summary>
        public override EvdeFen.Sql.SqlBuilder CreateBuilderFor(string name) {
            EvdeFen.Sql.SqlBuilder builder = new N1qlSqlBuilder();
            builder.SetBuilderCore(CloneWithState());

            return builder;
        }

        /// <summary>
        /// Copies the null-handling flags and the insert-select fields only. childMode,
        /// childBuilder, rowSource, childSpec and insertedKeys are not copied, so a clone starts
        /// outside child mode with an empty key list.
        /// </summary>
        protected internal void CopyStateTo(N1qlDmlWriter target) {
            base.CopyStateTo(target);

            target.SetAllowNulls(allowNulls);
            target.SetConvertTimestamps(keepNullValues);

            target.insertSelect = insertSelect;
            target.insertTable = insertTable;
            target.insertColumns = insertColumns;

        }

        /// <summary>
        /// The clone is built from the same bqe, TableMetadata and Metadata, then given this
        /// writer's state.
        /// </summary>
        protected internal N1qlDmlWriter CloneWithState() {
            N1qlDmlWriter clone = new N1qlDmlWriter(bqe, TableMetadata, Metadata);
            CopyStateTo(clone);

            return clone;
        }

        /// <summary>
        /// Returns the statement's declared columns when it lists any. Otherwise it builds one
        /// SqlGeneralColumn for each metadata column, taking tableInfo.g(index) for each index
        /// below tableInfo.w().
        /// </summary>
        private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> GetInsertColumns(EvdeFen.Sql.SqlXsertStatement statement) {
            EvdeFen.Sql.SqlTable table = statement.GetTable();

            if(statement.GetColumns().Size() > 0) {
                return statement.GetColumns();

            }

            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
            TableInfo2 tableInfo = TableMetadata.L(table.GetName().ToLower());

            for(int index = 0; index < tableInfo.w(); index++) {
                EvdeFen.Sql.ColumnInfo columnInfo = tableInfo.g(index);
                EvdeFen.Sql.SqlGeneralColumn column = new EvdeFen.Sql.SqlGeneralColumn(table, columnInfo.GetColumnName());

                columns.Add(column);

            }

            return columns;
        }

        /// <summary>
        /// Key emptiness test on the trimmed value. Null, a value for which StringUtils.Oj holds, a
        /// match for "null" by StringUtils.nY, or exactly two double quotes all count as empty.
        /// Example: "  \"\"  " trims to "\"\"" and is treated as empty.
        /// </summary>
        public static bool IsEmptyValue(string value) {
            if(value == null) {
                return true;
            }

            value = value.Trim();

            return StringUtils.Oj(value) || StringUtils.nY(value, "null") || value.Equals("\"\"");
        }

        /// <summary>
        /// True for null or for a trimmed value that matches "null" by StringUtils.nY. So " NULL "
        /// qualifies if nY matches it.
        /// </summary>
        public static bool IsNullOrNullLiteral(string value) {
            return value == null || StringUtils.nY(value.Trim(), "null");
        }

        /// <summary>
        /// Maps null and null literals to the SQL text NULL. Any other string is returned
        /// unchanged.
        /// </summary>
        public static string ToNullIfEmpty(string value) {
            if(IsNullOrNullLiteral(value)) {
                return "NULL";
            }

            return value;
        }

    }
}
