/*
 * Turns a child-table INSERT, UPDATE or DELETE into one N1QL UPDATE statement that edits an array
 * nested inside parent documents. Callers first choose the operation with SetInsertColumns,
 * SetInsertRows, SetUpdate, SetDelete or SetChildDelete, optionally adjust the flag setters, and
 * then call BuildStatement. GetRowCount and GetParentKeys only report meaningful data after that
 * call. BuildStatement reads the table's path segments, resolves document keys for inserts and
 * bulk deletes into keyMatch, and writes the UPDATE ... USE KEYS ... SET head. It then hands off
 * to WriteInsert, WriteUpdate or WriteDelete and closes with RETURNING META().id. The writers
 * share the keyAliases and valueAliases maps, which BuildForClauses and the alias helpers fill
 * with generated `$key`/`$value` names per path, so that FOR clauses, assignments and id
 * expressions all name the same array elements.
 */
using System;
using System.Data;
using System.Security;
using System.Transactions;

using EvdeFen.Sql;

using Couchbase.Provider;

namespace Couchbase.Provider
{
/// <summary>
/// An instance holds per-statement state (aliases, counts, parent keys) that BuildStatement fills
/// in; a second BuildStatement call reuses the same alias maps and parentKeys list rather than
/// fresh ones.
/// </summary>
internal sealed class N1qlStatementBuilder
{
    private N1qlDmlWriter writer;
    private KeyedDictionary<string, TableInfo2> tables;
    private SchemaCache schema;

    private string tableName;
    /// <summary>
    /// Filled from schema.GetColumns in BuildStatement and read in pairs: an even index holds a
    /// segment kind and the next index its name, with kind "a" marking an array step that needs its
    /// own FOR clause.
    /// </summary>
    private string[] pathParts;
    /// <summary>
    /// Generated aliases keyed by path text. BuildIdExpression and the writers look aliases up by
    /// the same path strings BuildForClauses builds, so segment order and separator must match.
    /// </summary>
    private KeyedDictionary<string, string> keyAliases;
    /// <summary>
    /// The empty path is given the quoted table name in BuildStatement and acts as the root that
    /// every FOR chain starts from.
    /// </summary>
    private KeyedDictionary<string, string> valueAliases;

    private EvdeFen.Sql.StatementType statementType;
    /// <summary>
    /// True addresses rows through the parent-reference column and a parent key split by
    /// keyMatch.index; false addresses them through the document key column. In true mode a row
    /// that supplies a Document.Id value is rejected.
    /// </summary>
    private bool useKeyColumns;
    private bool includeExpiration;  // TTL written as META().expiration

    /// <summary>
    /// When true, values that are null or a null literal are still written as the element or as a
    /// field instead of being dropped.
    /// </summary>
    private bool forceValueObject;
    private string pathSeparator;  // path separator

    private IndexMatch keyMatch;  // where criteria
    private EvdeFen.Sql.ColumnInfo[] insertColumns;  // insert cols
    private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression[]> insertValues;  // insert vals
    private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> updateColumns;  // updates
    private EvdeFen.Sql.SqlConditionNode updateCondition;  // update select condition
    private EvdeFen.Sql.SqlConditionNode deleteCondition;  // delete select condition
    /// <summary>
    /// Non-null only after ResolveDeleteKeys; its presence makes WriteDelete match elements by an
    /// IN list of these keys instead of deleteCondition.
    /// </summary>
    private ItemList<string> deleteKeys;
    private IRowSource rowSource;
    private ChildTableSpec childSpec;
    /// <summary>
    /// Caller-facing results: rowCount stays -1 unless a row-source INSERT or a bulk child DELETE
    /// counted rows.
    /// </summary>
    private ItemList<string> parentKeys;
    private int rowCount;

    /// <summary>
    /// The default separator is "."; rowCount starts at -1 as the not-counted marker.
    /// </summary>
    internal N1qlStatementBuilder(N1qlDmlWriter writer, string tableName, KeyedDictionary<string, TableInfo2> tables, SchemaCache schema)
    {
        this.writer = writer;
        this.tableName = tableName;
        this.tables = tables;
        this.schema = schema;
        pathSeparator = ".";

        keyAliases = new KeyedDictionary<string, string>();
        valueAliases = new KeyedDictionary<string, string>();

        rowCount = -1;
        this.parentKeys = new ItemList<string>();
    }

    public void SetUseKeyColumns(bool value)
    {
        useKeyColumns = value;
    }

    public void SetPathSeparator(string value)
    {
        pathSeparator = value;
    }

    public void SetIncludeExpiration(bool value)
    {
        includeExpiration = value;
    }

    public void SetForceValueObject(bool value)
    {
        forceValueObject = value;
    }

    /// <summary>
    /// When schema.IsFlexible holds, each array element is handled as a bare value taken from the
    /// column named value; otherwise elements are JSON objects assembled from the column paths.
    /// </summary>
    public bool IsKeyspaceMapped()
    {
        return schema.IsFlexible(tableName);
    }

    public int GetRowCount()
    {
        return rowCount;
    }

    public ItemList<string> GetParentKeys()
    {
        return parentKeys;
    }

    /// <summary>
    /// The name is `$key` followed by keyAliases.s() taken before registering the new entry,
    /// wrapped in backticks so N1QL reads it as an identifier.
    /// </summary>
    private string CreateKeyAlias(string path)
    {
        string alias = "`$key" + keyAliases.s() + "`";

        keyAliases.L(path, alias);
        return alias;
    }

    /// <summary>
    /// Numbered from valueAliases.s() minus one, because BuildStatement registers the root entry
    /// before any value alias is created.
    /// </summary>
    private string CreateValueAlias(string path)
    {
        string alias = "`$value" + (valueAliases.s() - 1) + "`";

        valueAliases.L(path, alias);
        return alias;
    }

    /// <summary>
    /// Rebuilds a composite child id as META(table).id joined by '$' to the string form of array
    /// position aliases. Example for pathParts a:orders, a:lines: CONCAT(META(`t`).id, '$',
    /// TOSTRING(key alias of ""), '$', TOSTRING(key alias of "orders"), '$', TOSTRING(key alias of
    /// "orders&lt;sep&gt;lines")).
    /// </summary>
    public string BuildIdExpression(string table)
    {
        string[] parts = schema.GetColumns(table);

        // When the table has no column path, the id is just the document key.
        if (parts == null)
        {
            return "META(" + CouchbaseContext.Quote(tableName) + ").id";
        }

        PathBuilder expression = new PathBuilder();
        expression.Ml("CONCAT(META(`").Ml(tableName).Ml("`).id");
        PathBuilder path = new PathBuilder();

        int pos;
        for (pos = 0; pos < parts.Length; pos += 2)
        {
            string kind = parts[pos];
            string name = parts[pos + 1];

            if (kind.Equals("a"))
            {
                expression.Ml(", '").Ml('$').Ml("', TOSTRING(").Ml(keyAliases.L(path.ToString())).Ml(")");
            }
            if (pos > 0)
            {
                path.Ml(schema.GetIdentifierSeparator());
            }

            path.Ml(name);
        }

        // The last alias covers the full path, which matches the extra FOR clause that
        // BuildForClauses adds when includeLast is true. Without it, the element's own position
        // would be missing from the id.
        expression.Ml(", '").Ml('$').Ml("', TOSTRING(").Ml(keyAliases.L(path.ToString())).Ml(")");
        expression.Ml(")");

        return expression.ToString();
    }

    /// <summary>
    /// Returns the value alias registered for the table's schema path, so it only yields a value
    /// once a writer has created aliases. GetAliasForKey reads the same map and the same path.
    /// </summary>
    public string GetAliasForPath(string table)
    {
        string path = StringUtils.nI(schema.GetPath(table), "");
        string alias = valueAliases.L(path);
        return alias;
    }

    public string GetAliasForKey(string table)
    {
        string path = StringUtils.nI(schema.GetPath(table), "");
        string alias = valueAliases.L(path);
        return alias;
    }

    /// <summary>
    /// Builds the FOR chain that reaches the table's array. Example with root `t` and pathParts
    /// a:orders, a:lines with includeLast: FOR K0:V0 IN `t`, FOR K1:V1 IN V0.`orders`, and FOR
    /// K2:V2 IN V1.`lines`. These come back as " FOR K2:V2 IN V1.`lines` FOR K1:V1 IN V0.`orders`
    /// FOR K0:V0 IN `t`".
    /// </summary>
    private string BuildForClauses(bool includeLast)
    {
        PathBuilder path = new PathBuilder();
        PathBuilder source = new PathBuilder();
        ItemList<string> clauses = new ItemList<string>();

        source.Ml(valueAliases.L(""));
        for (int pos = 0; pos < pathParts.Length; pos += 2)
        {
            string kind = pathParts[pos];
            string name = pathParts[pos + 1];

            // An array segment opens a FOR over the source built so far, keyed under the path
            // before this segment's name is added.
            if (kind.Equals("a"))
            {
                string current = path.ToString();
                string keyAlias = CreateKeyAlias(current);
                string valueAlias = CreateValueAlias(current);
                clauses.Add("FOR " + keyAlias + ":" + valueAlias + " IN " + source.ToString());
                // Later segments are addressed through the new element alias rather than through
                // the earlier source text.
                source.J(0);
                source.Ml(valueAlias);
            }
            source.Ml(".`").Ml(name).Ml("`");

            if (path.N() > 0)
            {
                path.Ml(schema.GetIdentifierSeparator());
            }

            path.Ml(name);
        }

        // includeLast adds a loop over the final segment itself, so its element alias can be
        // assigned or filtered.
        if (includeLast)
        {
            string current = path.ToString();
            string keyAlias = CreateKeyAlias(current);
            string valueAlias = CreateValueAlias(current);
            clauses.Add("FOR " + keyAlias + ":" + valueAlias + " IN " + source.ToString());
        }

        PathBuilder result = new PathBuilder();
        // Clauses are written in reverse creation order, each with a leading space, so the deepest
        // array comes first.
        for (int pos = clauses.Rl() - 1; pos >= 0; pos--)
        {
            result.Ml(" ");
            result.Ml(clauses.TK(pos));
        }

        string text = result.ToString();
        return text;
    }

    /// <summary>
    /// Reassigns the document's current expiration to itself so the UPDATE keeps it; this is only
    /// written when includeExpiration is set.
    /// </summary>
    private string GetExpirationClause()
    {
        string clause;
        if (includeExpiration)
        {
            clause = ", META().expiration = META().expiration";
        }
        else
        {
            clause = "";
        }

        return clause;
    }

    /// <summary>
    /// Each operation setter records statementType and its inputs; statementType follows the last
    /// call, while fields set by earlier calls stay in place.
    /// </summary>
    public void SetInsertColumns(EvdeFen.Sql.ColumnInfo[] columns, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression[]> values)
    {
        statementType = EvdeFen.Sql.StatementType.INSERT;
        insertColumns = columns;
        insertValues = values;
    }

    /// <summary>
    /// Row-source insert: keys and values come from rowSource instead of literal expressions, so
    /// ResolveInsertKeys and WriteInsert take their row branch.
    /// </summary>
    public void SetInsertRows(ChildTableSpec spec, IRowSource rows)
    {
        statementType = EvdeFen.Sql.StatementType.INSERT;
        rowSource = rows;
        childSpec = spec;
    }

    /// <summary>
    /// keyMatch given here is used as-is, because BuildStatement only replaces it for inserts and
    /// for deletes with a row source.
    /// </summary>
    public void SetUpdate(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, EvdeFen.Sql.SqlConditionNode condition, IndexMatch match)
    {
        statementType = EvdeFen.Sql.StatementType.UPDATE;
        updateColumns = columns;
        updateCondition = condition;
        keyMatch = match;
    }

    public void SetDelete(EvdeFen.Sql.SqlConditionNode condition, IndexMatch match)
    {
        statementType = EvdeFen.Sql.StatementType.DELETE;
        deleteCondition = condition;
        keyMatch = match;
    }

    public void SetChildDelete(ChildTableSpec spec, IRowSource rows)
    {
        statementType = EvdeFen.Sql.StatementType.DELETE;
        rowSource = rows;
        childSpec = spec;
    }

    /// <summary>
    /// Derives keyMatch for an INSERT: an exact key when the key value is known now, otherwise a
    /// criteria comparing the key column to its expression.
    /// </summary>
    private void ResolveInsertKeys()
    {
        string keyColumn = null;
        EvdeFen.Sql.SqlExpression keyExpression = null;
        string keyValue = null;

        bool hasValue = true;
        // Only the first column that qualifies as the key is used. Its value stays null when
        // rowSource.Eu is false for its index, and hasValue stays true in this branch, so the
        // value always goes through the empty check.
        if (rowSource != null)
        {
            for (int pos = 0; pos < childSpec.y.Length; pos++)
            {
                ColumnInfo column = childSpec.u[pos];

                string value = null;
                if (rowSource.Eu(childSpec.t[pos]))
                {
                    value = rowSource.EG(childSpec.t[pos]);
                }

                if ((useKeyColumns && CouchbaseContext.IsParentRefColumn(column)) || (!useKeyColumns && CouchbaseContext.IsKeyColumn(column)))
                {
                    keyColumn = column.GetColumnName();
                    keyValue = value;
                    break;
                }
            }
        }
        else
        {
            // Only the first VALUES row is inspected, and columns that table.U rejects are
            // skipped. There is no break here, so if several columns qualify the last one wins.
            TableInfo2 table = tables.L(tableName.ToLower());
            EvdeFen.Sql.SqlExpression[] row = insertValues.Get(0);

            for (int pos = 0; pos < insertColumns.Length; pos++)
            {
                string name = insertColumns[pos].GetColumnName();
                if (!table.U(name))
                {
                    continue;
                }

                ColumnInfo column = table.m(name);
                if ((useKeyColumns && CouchbaseContext.IsParentRefColumn(column)) || (!useKeyColumns && CouchbaseContext.IsKeyColumn(column)))
                {
                    keyColumn = name;
                    keyExpression = row[pos];

                    SqlValue value = row[pos].Evaluate();

                    // A null evaluation result switches to the criteria path below instead of an
                    // exact key.
                    hasValue = value != null;
                    if (hasValue)
                    {
                        keyValue = value.GetValueAsString(null);
                    }
                }
            }
        }

        if (hasValue)
        {
            if (N1qlDmlWriter.IsEmptyValue(keyValue))
            {
                if (useKeyColumns)
                {
                    throw new CouchbaseException("Couchbase", "INSERT row must provide a non-empty value for Document.Parent");
                }
                else
                {
                    throw new CouchbaseException("Couchbase", "INSERT row must provide a non-empty value for Document.Id");
                }
            }
            else
            {
                // In child mode the match uses ForPreviousIndex with the table's column-group
                // count; otherwise it uses index 0. WriteInsert and BuildStatement later split the
                // key with keyMatch.index.
                if (useKeyColumns)
                {
                    keyMatch = IndexMatch.ForPreviousIndex(schema.CountColumnGroups(tableName));
                }
                else
                {
                    keyMatch = IndexMatch.ForIndex(0);
                }

                keyMatch.AddKey(keyValue);
            }
        }
        else
        {
            // The key is not known at build time, so it is kept as key column = expression.
            EvdeFen.Sql.SqlCriteria criteria = new EvdeFen.Sql.SqlCriteria(new SqlGeneralColumn(keyColumn), EvdeFen.Sql.ComparisonType.EQUAL, keyExpression);

            keyMatch = IndexMatch.Unmatched(criteria);
        }
    }

    /// <summary>
    /// Collects document keys for a bulk child DELETE and sets rowCount and parentKeys as rows are
    /// read.
    /// </summary>
    private void ResolveDeleteKeys()
    {
        // Exactly one column, the key column, is accepted; anything else is rejected before any
        // row is read.
        if (childSpec.u.Length != 1 || !CouchbaseContext.IsKeyColumn(childSpec.u[0]))
        {
            throw new CouchbaseException("Couchbase", "Bulk child DELETE can only use the primary key");
        }

        int keyIndex = childSpec.t[0];
        int groups = schema.CountColumnGroups(tableName);

        keyMatch = IndexMatch.ForIndex(groups);

        deleteKeys = new ItemList<string>();
        rowCount = 0;

        // A continue in a do-while jumps to the rowSource.xK() test, so a skipped row does not end
        // the loop. Skipped rows are not counted.
        do
        {
            string key = rowSource.EG(keyIndex);
            if (StringUtils.Oj(key) || !rowSource.Eu(keyIndex))
            {
                continue;
            }

            // Each kept key goes to three places: parentKeys for the caller, deleteKeys for
            // WriteDelete's IN list, and keyMatch for USE KEYS.
            parentKeys.Add(key);

            rowCount++;
            deleteKeys.Add(key);
            keyMatch.AddKey(key);
        } while (rowSource.xK());
    }

    /// <summary>
    /// Builds the text of one literal VALUES row as an array element, and checks that the row's key
    /// equals parentKey.
    /// </summary>
    private string BuildInsertValue(EvdeFen.Sql.ColumnInfo[] columns, EvdeFen.Sql.SqlExpression[] values, string parentKey)
    {
        string key = null;
        string document = null;
        BoundValues bound = writer.BuildRow(columns, values, null);

        int pos;
        if (IsKeyspaceMapped())
        {
            for (pos = 0; pos < columns.Length; pos++)
            {
                string name = columns[pos].GetColumnName();
                EvdeFen.Sql.ColumnInfo column = columns[pos];

                // A row shorter than the column list fails here, naming the first column without a
                // value.
                if (values.Length <= pos)
                {
                    throw new CouchbaseException("Couchbase", "Value for column [" + name + "] not provided in row");
                }

                string value = bound.Values[pos];

                // Empty key values are skipped rather than rejected, so a row whose only key value
                // is empty ends with key null and fails after the loop.
                if (CouchbaseContext.IsKeyColumn(column))
                {
                    if (useKeyColumns)
                    {
                        throw new CouchbaseException("Couchbase", "Cannot provide Document.Id value when inserting into child table");
                    }

                    if (N1qlDmlWriter.IsEmptyValue(value))
                    {
                        continue;
                    }
                    key = StringUtils.MM(value, true);
                }
                else if (CouchbaseContext.IsParentRefColumn(column) && useKeyColumns)
                {
                    if (N1qlDmlWriter.IsEmptyValue(value))
                    {
                        continue;
                    }
                    key = StringUtils.MM(value, true);
                }
                else if (includeExpiration && CouchbaseContext.IsTtlColumn(column))
                {
                    throw new CouchbaseException("Couchbase", "Cannot provide TTL value when inserting into child table");
                }
                else if (StringUtils.nY(column.GetColumnName(), "value"))
                {
                    // A null element leaves document null, and WriteInsert then appends nothing
                    // for this row.
                    if (!forceValueObject && N1qlDmlWriter.IsNullOrNullLiteral(value))
                    {
                        document = null;
                    }
                    else
                    {
                        document = N1qlDmlWriter.ToNullIfEmpty(value);
                    }
                }
            }
        }
        else
        {
            // Object elements: each ordinary column with a value becomes a field at its JSON path,
            // and bound.Lookup can replace the column path first.
            bool isEmpty = true;
            JsonBuilder json = new JsonBuilder();
            json.i(false);

            for (pos = 0; pos < columns.Length; pos++)
            {
                string name = columns[pos].GetColumnName();
                EvdeFen.Sql.ColumnInfo column = columns[pos];

                if (values.Length <= pos)
                {
                    throw new CouchbaseException("Couchbase", "Value for column [" + name + "] not provided in row");
                }

                string value = bound.Values[pos];
                if (CouchbaseContext.IsKeyColumn(column))
                {
                    if (useKeyColumns)
                    {
                        throw new CouchbaseException("Couchbase", "Cannot provide Document.Id value when inserting into child table");
                    }

                    if (N1qlDmlWriter.IsEmptyValue(value))
                    {
                        continue;
                    }
                    key = StringUtils.MM(value, true);
                }
                else if (CouchbaseContext.IsParentRefColumn(column) && useKeyColumns)
                {
                    if (N1qlDmlWriter.IsEmptyValue(value))
                    {
                        continue;
                    }
                    key = StringUtils.MM(value, true);
                }
                else if (includeExpiration && CouchbaseContext.IsTtlColumn(column))
                {
                    throw new CouchbaseException("Couchbase", "Cannot provide TTL value when inserting into child table");
                }
                else if (forceValueObject || !N1qlDmlWriter.IsNullOrNullLiteral(value))
                {
                    isEmpty = false;

                    string path = CouchbaseContext.GetColumnPath(column);
                    if (bound.Lookup != null && bound.Lookup.ContainsKey(path))
                    {
                        path = bound.Lookup.L(path);
                    }

                    string spec = StringUtils.nI(column.GetExtraInfo(CouchbaseContext.PathSpecKey), "");
                    string jsonPath = writer.BuildJsonPath(path, spec);
                    json.W(jsonPath, N1qlDmlWriter.ToNullIfEmpty(value), Constants<FieldKind>.ahg);
                }
            }

            // A row with no fields written gives an empty object rather than null, so the row is
            // still appended.
            if (isEmpty)
            {
                document = "{}";
            }
            else
            {
                document = json.ToString();
            }
        }

        // Every row must carry a key, and its trimmed form must equal the exact key resolved
        // earlier. This ties all rows of one INSERT to one parent document.
        if(key == null)
        {
            throw new CouchbaseException("Couchbase", "INSERT row must provide a value for the primary key");
        }
        else if(!key.Trim().Equals(parentKey))
        {
            throw new CouchbaseException("Couchbase", "Multiple-value inserts on child tables must share the same primary key");
        }

        string result = document;
        return result;
    }

    /// <summary>
    /// Row-source counterpart of BuildInsertValue, with values from writer.BuildRow using the names
    /// from ResolveKeyNames; the key rules and the final parentKey check are the same.
    /// </summary>
    private string BuildRowValue(string parentKey)
    {
        string key = null;
        string document = null;

        string[] names = N1qlDmlWriter.ResolveKeyNames(childSpec, rowSource);
        BoundValues bound = writer.BuildRow(childSpec.u, null, names);

        int pos;
        if (IsKeyspaceMapped())
        {
            for (pos = 0; pos < childSpec.y.Length; pos++)
            {
                EvdeFen.Sql.ColumnInfo column = childSpec.u[pos];
                string value = bound.Values[pos];

                if (CouchbaseContext.IsKeyColumn(column))
                {
                    if (useKeyColumns)
                    {
                        throw new CouchbaseException("Couchbase", "Cannot provide Document.Id value when inserting into child table");
                    }

                    if (N1qlDmlWriter.IsEmptyValue(value))
                    {
                        continue;
                    }
                    key = StringUtils.MM(value, true);
                }
                else if (CouchbaseContext.IsParentRefColumn(column) && useKeyColumns)
                {
                    if (N1qlDmlWriter.IsEmptyValue(value))
                    {
                        continue;
                    }
                    key = StringUtils.MM(value, true);
                }
                else if (includeExpiration && CouchbaseContext.IsTtlColumn(column))
                {
                    throw new CouchbaseException("Couchbase", "Cannot provide TTL value when inserting into child table");
                }
                else if (StringUtils.nY(column.GetColumnName(), "value"))
                {
                    if (!forceValueObject && N1qlDmlWriter.IsNullOrNullLiteral(value))
                    {
                        document = null;
                    }
                    else
                    {
                        document = N1qlDmlWriter.ToNullIfEmpty(value);
                    }
                }
            }
        }
        else
        {
            bool isEmpty = true;
            JsonBuilder json = new JsonBuilder();
            json.i(false);

            for (pos = 0; pos < childSpec.y.Length; pos++)
            {
                EvdeFen.Sql.ColumnInfo column = childSpec.u[pos];
                string value = bound.Values[pos];

                if (CouchbaseContext.IsKeyColumn(column))
                {
                    if (useKeyColumns)
                    {
                        throw new CouchbaseException("Couchbase", "Cannot provide Document.Id value when inserting into child table");
                    }

                    if (N1qlDmlWriter.IsEmptyValue(value))
                    {
                        continue;
                    }
                    key = StringUtils.MM(value, true);
                }
                else if (CouchbaseContext.IsParentRefColumn(column) && useKeyColumns)
                {
                    if (N1qlDmlWriter.IsEmptyValue(value))
                    {
                        continue;
                    }
                    key = StringUtils.MM(value, true);
                }
                else if (forceValueObject || !N1qlDmlWriter.IsNullOrNullLiteral(value))
                {
                    isEmpty = false;

                    string path = CouchbaseContext.GetColumnPath(column);
                    if (bound.Lookup != null && bound.Lookup.ContainsKey(path))
                    {
                        path = bound.Lookup.L(path);
                    }

                    string spec = StringUtils.nI(column.GetExtraInfo(CouchbaseContext.PathSpecKey), "");
                    string jsonPath = writer.BuildJsonPath(path, spec);
                    json.g(jsonPath, StringUtils.nI(value, null));
                }
            }

            if (isEmpty)
            {
                document = "{}";
            }
            else
            {
                document = json.ToString();
            }
        }

        if(key == null)
        {
            throw new CouchbaseException("Couchbase", "INSERT row must provide a value for the primary key");
        }
        else
        {
            if (!key.Equals(parentKey))
            {
                throw new CouchbaseException("Couchbase", "Multiple-value inserts on child tables must share the same primary key");
            }
        }

        string result = document;
        return result;
    }

    /// <summary>
    /// Writes the SET part of a child INSERT, which appends every row to the target array.
    /// </summary>
    private void WriteInsert(PathBuilder sql)
    {
        string keyedPath = null;
        EvdeFen.Sql.SqlConditionNode condition = null;
        string parentKey = null;

        // An exact key supplies parentKey for all rows. In child mode the key is split by
        // keyMatch.index to address the array directly; otherwise the match remainder becomes a
        // WHEN filter over the FOR chain.
        if (keyMatch.isExact)
        {
            parentKey = keyMatch.GetKeys()[0];

            if (useKeyColumns)
            {
                string[] keyParts = CouchbaseContext.SplitPath(parentKey, keyMatch.index);

                // A key that cannot be split at keyMatch.index is rejected, and the message
                // includes the table name.
                if (keyParts == null)
                {
                    throw new CouchbaseException("Couchbase", "Unable to parse [" + parentKey + "] as the parent key for " + tableName);
                }

                keyedPath = N1qlPathBuilder.BuildPathClause(pathParts, keyParts, CouchbaseContext.Quote(tableName), false);
            }
            else
            {
                condition = (EvdeFen.Sql.SqlConditionNode) keyMatch.remainder;
            }
        }

        string target;
        string forClauses = null;
        if (keyedPath != null)
        {
            target = keyedPath;
        }
        else
        {
            // Without a keyed path the target is the nested array path off the schema alias,
            // reached through the full FOR chain.
            forClauses = BuildForClauses(true);

            string schemaName = StringUtils.nI(schema.GetSchemaName(tableName), "");
            target = N1qlPathBuilder.BuildNestedPath(pathParts, valueAliases.L(schemaName));
        }

        // For target P this writes P = ARRAY_APPEND(IFMISSINGORNULL(P, []). Each row follows as a
        // further argument, and the closing parenthesis comes after the loop; IFMISSINGORNULL
        // starts from an empty array when the field is absent or null.
        sql.Ml(target).Ml(" = ARRAY_APPEND(IFMISSINGORNULL(").Ml(target).Ml(", [])");

        try
        {
            if (rowSource != null)
            {
                // parentKey is recorded once however many rows follow. The loop body runs before
                // rowSource.xK() is consulted, so at least one row is built.
                parentKeys.Add(parentKey);
                rowCount = 0;

                do
                {
                    rowCount++;
                    sql.Ml(", ").Ml(BuildRowValue(parentKey));
                } while (rowSource.xK());
            }
            else
            {
                for (int row = 0; row < insertValues.Size(); row++)
                {
                    string value = BuildInsertValue(insertColumns, insertValues.Get(row), parentKey);

                    // A null element from a keyspace-mapped row adds no argument.
                    if (value != null)
                    {
                        sql.Ml(", ").Ml(value);
                    }
                }
            }
        }
        catch (CouchbaseException)
        {
            // Errors already of this type pass through unchanged; any other exception is wrapped
            // with its message and cause.
            throw;
        }
        catch (System.Exception ex)
        {
            throw new CouchbaseException("Couchbase", "Could not build row for child INSERT: " + StringUtils.mp(ex), ex);
        }

        sql.Ml(")");
        // The FOR chain and WHEN filter are written only when there is a condition; the keyed path
        // case needs neither.
        if (condition != null)
        {
            sql.Ml(forClauses);
            try
            {
                sql.Ml(" WHEN ").Ml(writer.GetConditionText(condition));
            }
            catch (CouchbaseException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CouchbaseException("Couchbase", "Could not build condition for child INSERT: " + StringUtils.mp(ex), ex);
            }
            sql.Ml(" END");
        }

        sql.Ml(GetExpirationClause());
    }

    /// <summary>
    /// Writes the SET part of a child UPDATE, then the expiration clause and the WHERE clause.
    /// </summary>
    private void WriteUpdate(PathBuilder sql, string whereClause)
    {
        string forClauses, path, keyAlias, valueAlias, schemaName, arrayPath;
        EvdeFen.Sql.SqlExpression valueExpression = null;

        string valueText;

        string documentAlias;

        // Scalar array: the whole array is rebuilt with ARRAY ... FOR ... END, so only the value
        // column can be assigned, and the last assignment to it wins.
        if (IsKeyspaceMapped())
        {
            path = schema.GetPath(tableName);
            keyAlias = CreateKeyAlias(path);
            valueAlias = CreateValueAlias(path);
            schemaName = StringUtils.nI(schema.GetSchemaName(tableName), "");
            forClauses = BuildForClauses(false);
            arrayPath = N1qlPathBuilder.BuildNestedPath(pathParts, valueAliases.L(schemaName));

            foreach(EvdeFen.Sql.SqlColumn column in updateColumns)
            {
                if (StringUtils.nY(column.GetColumnName(), "value"))
                {
                    valueExpression = column.GetValueExpr();
                }
            }

            if (valueExpression == null)
            {
                throw new CouchbaseException("Couchbase", "UPDATE of array table must assign the value column");
            }

            try
            {
                valueText = writer.mq(valueExpression);
            }
            catch (CouchbaseException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CouchbaseException("Couchbase", "Could not build assignment for child array UPDATE: " + StringUtils.mp(ex), ex);
            }

            sql.Ml(arrayPath).Ml(" = ");
            // Without a condition, P = ARRAY expr FOR k:v IN P END replaces every element. With a
            // condition, CASE keeps the old element v wherever the condition fails.
            if (updateCondition == null)
            {
                sql.Ml("ARRAY ").Ml(valueText);
            }
            else
            {
                try
                {
                    sql.Ml("ARRAY CASE WHEN ").Ml(writer.GetConditionText(updateCondition)).Ml(" THEN ").Ml(valueText).Ml(" ELSE ").Ml(valueAlias).Ml(" END");
                }
                catch (CouchbaseException)
                {
                    throw;
                }
                catch (System.Exception ex)
                {
                    throw new CouchbaseException("Couchbase", "Could not build condition for child array UPDATE: " + StringUtils.mp(ex), ex);
                }
            }
            sql.Ml(" FOR ").Ml(keyAlias).Ml(":").Ml(valueAlias).Ml(" IN ").Ml(arrayPath);

            sql.Ml(" END");

            // The outer FOR chain reaches the array through the enclosing arrays. It has its own
            // END and is omitted when empty.
            if (!StringUtils.Oj(forClauses))
            {
                sql.Ml(forClauses);
                sql.Ml(" END");
            }
        }
        else
        {
            // Object elements: each assigned column becomes alias.field = value followed by its
            // own full FOR chain, an optional WHEN and END, and assignments are separated by
            // commas.
            forClauses = BuildForClauses(true);

            path = schema.GetPath(tableName);
            documentAlias = valueAliases.L(path);
            TableInfo2 table = tables.L(tableName.ToLower());
            bool first = true;

            foreach(EvdeFen.Sql.SqlColumn column in updateColumns)
            {
                if (!first)
                {
                    sql.Ml(", ");
                }
                first = false;

                ColumnInfo info = table.m(column.GetColumnName());

                // Key, parent-reference and TTL columns are rejected as read-only before anything
                // is written for them.
                if (CouchbaseContext.IsKeyColumn(info) || CouchbaseContext.IsParentRefColumn(info) || CouchbaseContext.IsTtlColumn(info))
                {
                    throw new CouchbaseException("Couchbase", "Could not build child UPDATE: query writes read-only field " + info.GetColumnName());
                }

                string columnPath = CouchbaseContext.GetColumnPath(info);
                string spec = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.PathSpecKey), "");

                sql.Ml(documentAlias).Ml(".").Ml(N1qlPathBuilder.BuildFieldPath(columnPath, spec, pathSeparator)).Ml(" = ");

                EvdeFen.Sql.SqlExpression expression = column.GetValueExpr();
                try
                {
                    sql.Ml(writer.FormatValue(info, expression));
                }
                catch (CouchbaseException)
                {
                    throw;
                }
                catch (System.Exception ex)
                {
                    throw new CouchbaseException("Couchbase", "Could not build value for child UPDATE: " + StringUtils.mp(ex), ex);
                }

                sql.Ml(forClauses);
                if (updateCondition != null)
                {
                    sql.Ml(" WHEN ");
                    try
                    {
                        sql.Ml(writer.GetConditionText(updateCondition));
                    }
                    catch (CouchbaseException)
                    {
                        throw;
                    }
                    catch (System.Exception ex)
                    {
                        throw new CouchbaseException("Couchbase", "Could not build filter for child UPDATE: " + StringUtils.mp(ex), ex);
                    }
                }
                sql.Ml(" END");
            }
        }

        sql.Ml(GetExpirationClause());

        // whereClause is the table's schema prefix passed in by BuildStatement; when it is empty,
        // no WHERE is written.
        if (!StringUtils.Oj(whereClause))
        {
            sql.Ml(" WHERE ").Ml(whereClause);
        }
    }

    /// <summary>
    /// Writes the SET part of a child DELETE by rebuilding the array without the matched elements.
    /// </summary>
    private void WriteDelete(PathBuilder sql, string whereClause)
    {
        string path = schema.GetPath(tableName);
        string keyAlias = CreateKeyAlias(path);
        string valueAlias = CreateValueAlias(path);

        string schemaName = StringUtils.nI(schema.GetSchemaName(tableName), "");
        string forClauses = BuildForClauses(false);
        string arrayPath = N1qlPathBuilder.BuildNestedPath(pathParts, valueAliases.L(schemaName));

        sql.Ml(arrayPath).Ml(" = ");
        EvdeFen.Sql.SqlConditionNode condition;
        // Bulk delete: builds document-id IN (...) from the keys that ResolveDeleteKeys collected,
        // each as a string value.
        if (deleteKeys != null)
        {
            ItemList<EvdeFen.Sql.SqlExpression> keyValues = new ItemList<EvdeFen.Sql.SqlExpression>();

            using(ListEnumerator<string> keys = deleteKeys.U())
            {
                while(keys.MoveNext())
                {
                    string key = keys.Current;

                    SqlValueExpression keyValue = new SqlValueExpression(EvdeFen.Sql.SqlValueType.STRING, key);
                    keyValues.Add(keyValue);
                }
            }

            SqlExpressionList keyList = new SqlExpressionList(keyValues.p());

            condition = new EvdeFen.Sql.SqlCriteria(new SqlGeneralColumn(CouchbaseContext.DocumentIdColumn(pathSeparator)), EvdeFen.Sql.ComparisonType.IN, keyList);
        }
        else
        {
            condition = deleteCondition;
        }

        // Deleting keeps the elements where the condition is false: P = ARRAY v FOR k:v IN P WHEN
        // NOT (cond) END. Without a condition the array becomes [], dropping every element.
        if (condition != null)
        {
            try
            {
                sql.Ml("ARRAY ").Ml(valueAlias).Ml(" FOR ").Ml(keyAlias).Ml(":").Ml(valueAlias).Ml(" IN ").Ml(arrayPath).Ml(" WHEN NOT (").Ml(writer.GetConditionText(condition)).Ml(")").Ml(" END");
            }
            catch (CouchbaseException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CouchbaseException("Couchbase", "Could not build condition for child DELETE: " + StringUtils.mp(ex), ex);
            }
        }
        else
        {
            sql.Ml("[]");
        }

        if (!StringUtils.Oj(forClauses))
        {
            sql.Ml(forClauses);
            sql.Ml(" END");
        }

        sql.Ml(GetExpirationClause());

        if (!StringUtils.Oj(whereClause))
        {
            sql.Ml(" WHERE ").Ml(whereClause);
        }
    }

    /// <summary>
    /// Entry point: the operation setters must be called first, and GetRowCount and GetParentKeys
    /// are meaningful only after this returns.
    /// </summary>
    public string BuildStatement()
    {
        // These two steps must run before anything else, because BuildForClauses and the writers
        // read pathParts and the root value alias.
        pathParts = schema.GetColumns(tableName);
        valueAliases.L("", CouchbaseContext.Quote(tableName));

        if (statementType == EvdeFen.Sql.StatementType.INSERT)
        {
            ResolveInsertKeys();
        }
        else if (statementType == EvdeFen.Sql.StatementType.DELETE && rowSource != null)
        {
            ResolveDeleteKeys();
        }

        // The schema prefix doubles as the WHERE text for UPDATE and DELETE; INSERT does not use
        // it.
        string whereClause = schema.GetPrefix(tableName);

        PathBuilder keys = new PathBuilder();
        // USE KEYS is written only for an exact match with at least one key. In child mode each
        // key is split at keyMatch.index and its first part used, and a single unsplittable key
        // drops USE KEYS altogether.
        if (keyMatch.isExact)
        {
            string[] matched = keyMatch.GetKeys();
            KeyedDictionary<string, string> keyMap = new KeyedDictionary<string, string>();

            if (matched.Length > 0)
            {
                bool resolved = true;

                if (useKeyColumns)
                {
                    for (int pos = 0; pos < matched.Length; pos++)
                    {
                        string[] keyParts = CouchbaseContext.SplitPath(matched[pos], keyMatch.index);

                        if (keyParts == null)
                        {
                            resolved = false;
                            break;
                        }

                        // keyMap is keyed by the text itself, so child keys that share a parent
                        // part share one entry.
                        keyMap.L(keyParts[0], keyParts[0]);
                    }
                }
                else
                {
                    foreach(string key in matched)
                    {
                        keyMap.L(key, key);
                    }
                }

                if (resolved)
                {
                    keys.Ml("[");

                    // The keys are written with StringUtils.Mn(..., true), separated by commas
                    // inside brackets, giving a N1QL array such as ["k1", "k2"].
                    string[] uniqueKeys = StringUtils.k<string, string>(keyMap, true);
                    for (int pos = 0; pos < uniqueKeys.Length; pos++)
                    {
                        if (pos > 0)
                        {
                            keys.Ml(", ");
                        }
                        keys.Ml(StringUtils.Mn(uniqueKeys[pos], true));
                    }

                    keys.Ml("]");
                }
            }
        }

        PathBuilder sql = new PathBuilder();

        string collection = schema.GetCollection(tableName);
        string scope = schema.GetScope(tableName);
        string dataverse = schema.GetDataverse(tableName);

        // Example: dataverse b, scope s, collection c and table t give UPDATE `b`.`s`.`c` AS `t`;
        // an empty scope or collection part is left out.
        sql.Ml("UPDATE `").Ml(dataverse).Ml("`");

        if (!StringUtils.Oj(scope))
        {
            sql.Ml(".`").Ml(scope).Ml("`");
        }

        if (!StringUtils.Oj(collection))
        {
            sql.Ml(".`").Ml(collection).Ml("`");
        }

        sql.Ml(" AS `").Ml(tableName).Ml("`");

        if (keys.N() != 0)
        {
            sql.Ml(" USE KEYS ").Ml(keys.ToString());
        }

        sql.Ml(" SET ");

        switch (statementType)
        {
            case EvdeFen.Sql.StatementType.INSERT:
                this.WriteInsert(sql);
                break;
            case EvdeFen.Sql.StatementType.UPDATE:
                WriteUpdate(sql, whereClause);
                break;
            case EvdeFen.Sql.StatementType.DELETE:
                WriteDelete(sql, whereClause);
                break;
        }

        // Each updated document returns its key under the quoted document-id column name built
        // from pathSeparator.
        sql.Ml(" RETURNING META().id AS ");

        sql.Ml(CouchbaseContext.Quote(CouchbaseContext.DocumentIdColumn(pathSeparator)));
        string statement = sql.ToString();
        return statement;
    }
}
}
