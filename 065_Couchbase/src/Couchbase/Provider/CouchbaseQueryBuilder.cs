/*
 * Translates parsed SQL statements into Couchbase N1QL text, and serves as the base for builders
 * that differ in how keys, values, array joins and document paths are written. Translate first
 * runs a SqlCacheAnalyzer over the statement. When that analysis marks the query cacheable,
 * BuildFromClause writes the source as a root keyspace followed by UNNEST or array joins taken
 * from the analyzer's alias map; otherwise the overridden table and join methods render and
 * validate the sources. The column, literal, formula and condition overrides add type-aware
 * conversion wrappers chosen from GetResultType codes, and GetSelectList enforces GROUP BY rules
 * while recording result columns in Columns. Problems go through ReportIssue, which either
 * collects them as warnings or keeps a pending exception that GetQueryText throws.
 */
using System;
using System.Collections;
using EvdeFen.Sql;
namespace Couchbase.Provider {
    internal abstract class CouchbaseQueryBuilder : BaseSqlBuilder
    {
        /// <summary>
        /// First problem found during translation. ReportIssue and the GetQueryText catch only set
        /// it when it is still null; Translate's analysis step and GetSelectClause's catch assign
        /// it directly. GetQueryText throws whatever is here.
        /// </summary>
        protected internal Exception PendingError;
        /// <summary>
        /// Set true by GetSelectList only while base.GetSelectList runs; GetColumnSelection reads
        /// it to decide whether to append an explicit AS alias.
        /// </summary>
        protected internal bool SuppressAliases;
        /// <summary>
        /// Result-column descriptions filled by GetSelectList, one ColumnEntry per kept aliased
        /// column and per DOCUMENT column; it is never cleared, so repeated calls append.
        /// </summary>
        protected internal ItemList<ColumnEntry> Columns;
        /// <summary>
        /// Alias of the most recent DOCUMENT column seen by GetSelectList; it stays null when none
        /// was seen.
        /// </summary>
        private string lastDocumentAlias;
        /// <summary>
        /// True when a select statement lists more than one table or the statement has any join;
        /// set in Translate before base translation and read by GetSelectList through
        /// IsMultiSourceQuery.
        /// </summary>
        private bool hasMultipleSources;
        /// <summary>
        /// When true, GetColumnReference builds a generic ColumnInfo for columns the table metadata
        /// does not know, instead of rethrowing the lookup exception.
        /// </summary>
        private bool enhancedSql;
        private FormulaTranslator formulaTranslator;

        public ItemList<ColumnEntry> GetColumns2()
        {
            ItemList<ColumnEntry> columns = Columns;
            return columns;
        }
        public string GetLastAlias()
        {
            string alias = lastDocumentAlias;
            return alias;
        }
        /// <summary>
        /// Created fresh on each Translate call; null before the first call, which is why
        /// GetQueryText, GetTableReference, GetJoinedTables and GetColumnReference all check it for
        /// null.
        /// </summary>
        protected internal SqlCacheAnalyzer Analysis;
        /// <summary>
        /// Built only for cacheable analyses; BuildFromClause walks its orderedKeys and would fail
        /// on null, so it must run after this is set.
        /// </summary>
        protected internal CacheTableMap AliasMap;
        protected internal SchemaCache Metadata;
        /// <summary>
        /// Keyed by lower-cased table name; GetTableMeta lowers the name before looking it up.
        /// </summary>
        protected internal KeyedDictionary<string, TableInfo2> TableMetadata;
        protected internal string PathSeparator;
        protected internal string FieldSeparator;
        protected internal string DocumentMarker;
        protected internal bool ConvertBooleans;
        protected internal bool ConvertTimestamps;
        protected internal bool ConvertNumbers;
        protected internal bool ConvertStrings;
        protected internal bool UseCollectionPaths;
        /// <summary>
        /// Copied to nested builders by CopyOptionsTo; this class only stores it.
        /// </summary>
        protected internal bool IsNested;
        /// <summary>
        /// Set to 1 around every mq call and base rendering call that must not replace a bare
        /// column name with the select-list column it resolves to; at 0, GetColumnReference and
        /// GetResultType follow FindResolvedColumn. It is reset to 0, not to the previous value.
        /// </summary>
        protected internal int NameDepth;
        /// <summary>
        /// When true, ValidateJoin lets comma, natural and cross joins through without further
        /// checks, and BuildJoin writes ON 1=1 for a conditioned join type that has no condition.
        /// </summary>
        protected internal abstract bool AllowsUnconditionalJoin();
        /// <summary>
        /// Called by BuildFromClause instead of BuildUnnestClause when UseCollectionPaths is set;
        /// it receives StringUtils.Oj(entry.ParentPath) as isTopLevel and the entry's IsOptional
        /// flag.
        /// </summary>
        protected internal abstract string BuildArrayJoin(string alias, string path, string parentAlias, bool isTopLevel, bool isOptional);
        /// <summary>
        /// Used for document-id columns when in document scope with UseCollectionPaths set, and for
        /// parent-reference columns with the qualified table name.
        /// </summary>
        protected internal abstract string GetKeyExpression(string tableName);
        /// <summary>
        /// Used for the "value" column of a flexible table when UseCollectionPaths is set.
        /// </summary>
        protected internal abstract string GetValueExpression(string tableName);
        /// <summary>
        /// Receives the pieces of a formula name split on DocumentMarker and returns the function
        /// name used in its place.
        /// </summary>
        protected internal abstract string JoinDocumentPath(string[] parts);
        /// <summary>
        /// Defaults: "." separates path parts, "_" separates field names, DocumentMarker stays
        /// null, and all Convert flags start false, which makes GetConditionText add conversion
        /// wrappers for every type. Warnings is not created here, so SetCollectWarnings(true) must
        /// run before ReportIssue can collect.
        /// </summary>
        public CouchbaseQueryBuilder(SqlBuilder builder, KeyedDictionary<string, TableInfo2> tableMetadata, SchemaCache metadata) : base(builder)
        {
            RN(builder.GetBuildOptions());
            PendingError = null;
            SuppressAliases = false;
            Columns = new ItemList<ColumnEntry>();
            hasMultipleSources = false;
            formulaTranslator = new FormulaTranslator(this);
            enhancedSql = false;
            TableMetadata = tableMetadata;
            Metadata = metadata;
            PathSeparator = ".";
            FieldSeparator = "_";
            ConvertBooleans = false;
            ConvertTimestamps = false;
            ConvertNumbers = false;
            ConvertStrings = false;
            CollectWarnings = false;
            IsNested = false;
        }
        /// <summary>
        /// Each call with true replaces Warnings with a new empty list, discarding earlier entries.
        /// </summary>
        public void SetCollectWarnings(bool collect)
        {
            CollectWarnings = collect;
            if (CollectWarnings)
            {
                Warnings = new ItemList<object>();
            }
        }
        public void SetNested(bool nested)
        {
            IsNested = nested;
        }
        protected internal bool CollectWarnings;
        protected internal ItemList<object> Warnings;
        public ItemList<object> GetWarnings()
        {
            ItemList<object> warnings = Warnings;
            return warnings;
        }
        /// <summary>
        /// In collecting mode only the item is stored and the message is dropped; otherwise the
        /// message becomes a CouchbaseException that is kept only if nothing is pending, so the
        /// first reported problem wins.
        /// </summary>
        protected internal void ReportIssue(string message, object item)
        {
            if (CollectWarnings)
            {
                Warnings.Add(item);
            }
            else
            {
                if (PendingError == null)
                {
                    PendingError = new CouchbaseException("Couchbase", message);
                }
            }
        }
        public void SetEnhancedSql(bool enabled)
        {
            enhancedSql = enabled;
        }
        public void SetConvertBooleans(bool value)
        {
            ConvertBooleans = value;
        }
        public void SetConvertTimestamps(bool value)
        {
            ConvertTimestamps = value;
        }
        public void SetConvertNumbers(bool value)
        {
            ConvertNumbers = value;
        }
        public void SetConvertStrings(bool value)
        {
            ConvertStrings = value;
        }
        public void SetPathSeparator(string separator)
        {
            PathSeparator = separator;
        }
        public void SetFieldSeparator(string separator)
        {
            FieldSeparator = separator;
        }
        public void SetDocumentMarker(string marker)
        {
            DocumentMarker = marker;
        }
        public void SetUseCollectionPaths(bool value)
        {
            UseCollectionPaths = value;
        }
        /// <summary>
        /// A base failure is stored only if no earlier error is pending, so the thrown exception is
        /// the first one recorded. When the analysis found temp tables the result is an empty
        /// string, matching Translate, which skips base translation in that case.
        /// </summary>
        public override string GetQueryText()
        {
            string query = null;
            try
            {
                query = base.GetQueryText();
            }
            catch (Exception e)
            {
                if (PendingError == null)
                {
                    PendingError = e;
                }
            }
            if (PendingError != null)
            {
                throw PendingError;
            }
            if (Analysis != null && Analysis.HasTempTables())
            {
                query = "";
            }
            return query;
        }
        /// <summary>
        /// Order matters: analysis runs before anything else because AliasMap, the temp-table early
        /// return and the cacheable FROM rewrite all depend on it. A union skips Analyze and is
        /// instead checked for DOCUMENT columns on both sides.
        /// </summary>
        public override void Translate(SqlQueryStatement sqlStatement)
        {
            Analysis = new SqlCacheAnalyzer(TableMetadata, Metadata, sqlStatement);
            Analysis.SetEnhancedMode(UseCollectionPaths);
            if (!(sqlStatement is SqlSelectUnionStatement))
            {
                try
                {
                    // An exception here is stored rather than thrown, so translation carries on
                    // and GetQueryText reports it later.
                    Analysis.Analyze();
                }
                catch (Exception e)
                {
                    if (PendingError == null)
                    {
                        PendingError = e;
                    }
                }
                finally
                {
                    // For cacheable results, the analyzer's first error replaces any pending
                    // exception, including one just caught, and every analyzer message is passed
                    // on to ReportIssue with that error text.
                    if (Analysis.IsCacheable())
                    {
                        string error = Analysis.GetFirstError();
                        ItemList<object> messages = Analysis.GetMessages();
                        if (error != null)
                        {
                            PendingError = new CouchbaseException("Couchbase", "Failure during family join analysis: " + error);
                        }
                        if (messages != null && messages.Rl() > 0)
                        {
                            using (ListEnumerator<object> it = messages.U())
                            {
                                while (it.MoveNext())
                                {
                                    ReportIssue(error, it.Current);
                                }
                            }
                        }
                    }
                }
            }
            if (Analysis.IsCacheable())
            {
                AliasMap = new CacheTableMap(Analysis, Metadata, FieldSeparator);
            }
            if (sqlStatement is SqlSelectUnionStatement)
            {
                SqlSelectUnionStatement unionStatement = (SqlSelectUnionStatement)sqlStatement;
                foreach (SqlColumn col in unionStatement.GetLeft().GetColumns())
                {
                    if (IsDocumentColumn(col))
                    {
                        ReportIssue("Cannot execute UNION query containing DOCUMENT(*) without Support Enhanced SQL", col);
                    }
                }
                foreach (SqlColumn col in unionStatement.GetRight().GetColumns())
                {
                    if (IsDocumentColumn(col))
                    {
                        ReportIssue("Cannot execute UNION query containing DOCUMENT(*) without Support Enhanced SQL", col);
                    }
                }
            }
            // With temp tables present, base translation and the FROM rewrite are skipped;
            // GetQueryText then returns an empty string.
            if (Analysis.HasTempTables())
            {
                return;
            }
            if (sqlStatement is SqlSelectStatement)
            {
                // For example, "SELECT ... FROM a, b" sets the flag from the two tables, and "FROM
                // a JOIN b" sets it through the join count on the next line.
                hasMultipleSources = ((SqlSelectStatement)sqlStatement).GetTables().Size() > 1;
            }
            hasMultipleSources = hasMultipleSources || sqlStatement.GetJoins().Size() > 0;
            base.Translate(sqlStatement);
            // Runs only after base.Translate returns and only for cacheable analyses, for which
            // GetTableReference and GetJoinedTables produce "(ERROR)".
            if (Analysis.IsCacheable())
            {
                BuildFromClause();
            }
        }
        /// <summary>
        /// The path is appended as given, while both aliases go through CouchbaseContext.Quote. For
        /// example, parent "d", path p and alias "t" give " UNNEST " + Quote("d") + "." + p + " AS
        /// " + Quote("t").
        /// </summary>
        protected internal string BuildUnnestClause(string alias, string path, string parentAlias)
        {
            PathBuilder clause = new PathBuilder();
            clause.Ml(" UNNEST ");
            clause.Ml(CouchbaseContext.Quote(parentAlias));
            clause.Ml(".");
            clause.Ml(path);
            clause.Ml(" AS ");
            clause.Ml(CouchbaseContext.Quote(alias));
            string result = clause.ToString();
            return result;
        }
        /// <summary>
        /// Hook for subclasses; when it returns true, GetColumnReference treats document-id columns
        /// as document scope and uses GetKeyExpression if UseCollectionPaths is set.
        /// </summary>
        protected internal virtual bool IsDocumentScope()
        {
            bool result = false;
            return result;
        }
        /// <summary>
        /// Hook called by BuildFromClause after the root keyspace and alias are written and before
        /// any UNNEST or array join; it does nothing here.
        /// </summary>
        protected internal virtual void EmitPreamble()
        {
        }
        /// <summary>
        /// Calls J(0) on K, and on bqh when present, before writing. If several family tables are
        /// in the root family, the last one listed wins; if none is, the analyzer's root family
        /// name is used to look up the keyspace.
        /// </summary>
        protected internal virtual void BuildFromClause()
        {
            K.J(0);
            if (bqh != null)
            {
                bqh.J(0);
            }
            SqlTable rootTable = null;
            using (ListEnumerator<SqlTable> it = Analysis.GetFamilyTables().U())
            {
                while (it.MoveNext())
                {
                    SqlTable table = it.Current;
                    if (Analysis.IsInRootFamily(table))
                    {
                        rootTable = table;
                    }
                }
            }
            string rootKey = Analysis.GetRootKey();
            string rootName;
            if (rootTable != null)
            {
                rootName = rootTable.GetName();
            }
            else
            {
                rootName = Analysis.GetRootFamily();
            }
            K.Ml(GetQuotedKeyspace(rootName));
            K.Ml(" AS ");
            K.Ml(CouchbaseContext.Quote(rootKey));
            EmitPreamble();
            // Each alias-map entry becomes one join clause, written in orderedKeys order. A
            // top-level entry (empty ParentPath) hangs off the root key; a nested entry hangs off
            // its parent entry's alias, so that parent must also be in AliasMap.
            using (ListEnumerator<string> keys = AliasMap.orderedKeys.U())
            {
                while (keys.MoveNext())
                {
                    string key = keys.Current;
                    TableEntry entry = AliasMap.GetEntry(key);
                    string relativeKey;
                    if (entry.ParentPath.Equals(""))
                    {
                        relativeKey = key;
                    }
                    else
                    {
                        // The offset skips the parent path plus one separator. For example, parent
                        // "items" with separator "_" gives 5 + 1 = 6, so key "items_tags" is
                        // passed with offset 6.
                        relativeKey = FamilyHelpers.s(key, entry.ParentPath.Length + FieldSeparator.Length);
                    }
                    string markers = N1qlPathBuilder.BuildOpenMarkers(relativeKey, FieldSeparator, false);
                    string parentAlias;
                    if (entry.ParentPath.Equals(""))
                    {
                        parentAlias = rootKey;
                    }
                    else
                    {
                        parentAlias = AliasMap.GetEntry(entry.ParentPath).Alias;
                    }
                    string fieldPath = N1qlPathBuilder.BuildFieldPath(relativeKey, markers, FieldSeparator);
                    if (UseCollectionPaths)
                    {
                        K.Ml(BuildArrayJoin(entry.Alias, fieldPath, parentAlias, StringUtils.Oj(entry.ParentPath), entry.IsOptional));
                    }
                    else
                    {
                        K.Ml(BuildUnnestClause(entry.Alias, fieldPath, parentAlias));
                    }
                }
            }
        }
        /// <summary>
        /// Runs its check only when base.W.N() is positive and base.v.N() is zero. Every select
        /// column must then be a formula that contains an aggregate or is deterministic; otherwise
        /// an issue is reported and the clause is empty. When all columns pass, "1" is appended to
        /// base.v before the base clause is built.
        /// </summary>
        protected internal override string GetSelectClause()
        {
            if (base.W.N() > 0 && base.v.N() == 0)
            {
                SqlQueryStatement query = (SqlQueryStatement)bqf;
                foreach (SqlColumn col in query.GetColumns())
                {
                    // A plain column fails at once. For example, "SELECT name" fails here, while
                    // "SELECT COUNT(*)" or "SELECT UPPER('x')" passes.
                    if (!(col is SqlFormulaColumn))
                    {
                        ReportIssue("Implicit GROUP BY can only be used with aggregation columns", query.GetGroupBy());
                        return "";
                    }
                    if (QueryRewriter.ContainsAggregate(col, true))
                    {
                        continue;
                    }
                    try
                    {
                        if (IsDeterministic(col))
                        {
                            continue;
                        }
                    }
                    catch (Exception e)
                    {
                        // Assigned directly, so an exception from IsDeterministic replaces any
                        // pending error.
                        PendingError = e;
                        return "";
                    }
                    ReportIssue("Implicit GROUP BY can only be used with aggregation columns", query.GetGroupBy());
                    return "";
                }
                base.v.Ml("1");
            }
            return base.GetSelectClause();
        }
        /// <summary>
        /// With unconditional joins allowed, comma, natural and cross joins return early. Otherwise
        /// any type other than INNER or LEFT is reported, and a join without a condition is
        /// reported too, so one join can raise two issues; only the first becomes PendingError when
        /// warnings are not collected.
        /// </summary>
        private void ValidateJoin(SqlJoin join)
        {
            JoinType joinType = join.GetJoinType();
            if (AllowsUnconditionalJoin() && (joinType == JoinType.COMMA || joinType == JoinType.NATURAL || joinType == JoinType.CROSS))
            {
                return;
            }
            if (!(joinType == JoinType.INNER || joinType == JoinType.LEFT))
            {
                ReportIssue("Only LEFT and INNER joins are supported when querying without Support Enhanced SQL", join);
            }
            SqlConditionNode condition = join.GetCondition();
            if (condition == null && !AllowsUnconditionalJoin())
            {
                ReportIssue("Joins must have conditions when querying without Support Enhanced SQL", join);
            }
        }
        /// <summary>
        /// Builds the bucket reference, then adds "." plus the quoted scope and "." plus the quoted
        /// collection when StringUtils.Oj is false for each. For example, bucket b, scope s and
        /// collection c give Quote(b).Quote(s).Quote(c).
        /// </summary>
        public override string GetTableReference(SqlTable table)
        {
            if (Analysis != null && Analysis.IsCacheable())
            {
                // Cacheable queries get their source from BuildFromClause, so only the marker text
                // comes back here.
                return "(ERROR)";
            }
            string bucket = GetBucketName(table);
            string scope = GetScopeName(table);
            string collection = GetCollectionName(table);
            string reference = CouchbaseContext.Quote(bucket);
            if (StringUtils.Oj(scope) == false)
            {
                reference = reference + "." + CouchbaseContext.Quote(scope);
            }
            if (StringUtils.Oj(collection) == false)
            {
                reference = reference + "." + CouchbaseContext.Quote(collection);
            }
            return reference;
        }
        /// <summary>
        /// Table-valued functions are rejected with an empty result. Subqueries and nested joins
        /// get the base source plus AS and the quoted table name when they have no alias of their
        /// own.
        /// </summary>
        protected internal override string GetTableSource(SqlTable table)
        {
            PathBuilder source = new PathBuilder();
            if (table.GetTableValueFunction() != null)
            {
                ReportIssue("Server-side table-valued functions are not supported", table);
                return "";
            }
            if (table.GetQuery() != null || table.GetNestedJoin() != null)
            {
                source.Ml(base.GetTableSource(table));
                if (!table.HasAlias())
                {
                    source.Ml(" AS ").Ml(CouchbaseContext.Quote(table.GetName()));
                }
                return source.ToString();
            }
            source.Ml(base.GetTableSource(table));
            if (!table.HasAlias())
            {
                string bucket = GetBucketName(table);
                string collection = GetCollectionName(table);
                string name = table.GetName();
                // For an unaliased plain table, AS name is added only when the name differs from
                // the collection, or from the bucket when no collection is mapped. For example,
                // table "orders" stored in collection "orders" gets no alias, while "orders"
                // mapped only to bucket "shop" gets AS Quote("orders").
                if (StringUtils.Oj(collection) == false)
                {
                    if (!collection.Equals(name))
                    {
                        source.Ml(" AS ").Ml(CouchbaseContext.Quote(name));
                    }
                }
                else
                {
                    if (!bucket.Equals(name))
                    {
                        source.Ml(" AS ").Ml(CouchbaseContext.Quote(name));
                    }
                }
            }
            return source.ToString();
        }
        public override string GetJoinedTables(SqlTable table)
        {
            if (Analysis != null && Analysis.IsCacheable())
            {
                return "(ERROR)";
            }
            PathBuilder text = new PathBuilder();
            if (table != null)
            {
                text.Ml(GetTableSource(table));
                SqlCrossApply crossApply = table.GetCrossApply();
                if (crossApply != null)
                {
                    text.Ml(this.my(crossApply));
                }
                // The chain continues through each joined table's own join, so "a JOIN b JOIN c"
                // is visited as the join on a, then the join on b. Each join is validated before
                // it is rendered.
                for (SqlJoin join = table.GetJoin(); join != null; join = join.GetTable().GetJoin())
                {
                    ValidateJoin(join);
                    text.Ml(BuildJoin(join));
                }
            }
            return text.ToString();
        }
        /// <summary>
        /// Comma, cross and natural joins are all written as ", table" with no ON text, even if a
        /// condition exists. Other types use their keyword and ON with the condition. A missing
        /// condition becomes ON 1=1 only when unconditional joins are allowed; otherwise nothing is
        /// written, and ValidateJoin has already reported it.
        /// </summary>
        public virtual string BuildJoin(SqlJoin join)
        {
            PathBuilder text = new PathBuilder();
            SqlTable table = join.GetTable();
            string keyword = "";
            JoinType joinType = join.GetJoinType();
            bool hasCondition = true;
            if (joinType == JoinType.COMMA || joinType == JoinType.CROSS || joinType == JoinType.NATURAL)
            {
                hasCondition = false;
                keyword = ",";
            }
            else
            {
                keyword = join.GetJoinTypeAsString();
            }
            text.Ml(" ").Ml(keyword).Ml(" ");
            text.Ml(GetTableSource(table));
            if (hasCondition)
            {
                if (join.GetCondition() != null)
                {
                    text.Ml(" ON ").Ml(GetConditionText(join.GetCondition()));
                }
                else
                {
                    if (AllowsUnconditionalJoin())
                    {
                        text.Ml(" ON 1=1");
                    }
                }
            }
            return text.ToString();
        }
        /// <summary>
        /// Unaliased non-DOCUMENT columns go straight to the output. DOCUMENT columns are recorded
        /// in Columns with type 16 but left out of the output. Aliased columns are de-duplicated by
        /// lower-cased alias, recorded in Columns and kept. GROUP BY rules are then checked against
        /// the kept columns.
        /// </summary>
        public override string GetSelectList(SqlCollection<SqlColumn> columns)
        {
            SqlCollection<SqlColumn> selected = new SqlCollection<SqlColumn>();
            KeyedDictionary<string, string> seenAliases = new KeyedDictionary<string, string>();
            for (int i = 0; i < columns.Size(); i++)
            {
                SqlColumn column = columns.Get(i);
                string alias = column.GetAlias();
                if (alias != null)
                {
                    alias = alias.ToLower();
                }
                SqlTable table = ResolveTable(column.GetTable());
                string tableAlias = table == null ? null : table.GetAlias();
                if (alias == null && !IsDocumentColumn(column))
                {
                    selected.Add(column);
                    continue;
                }
                if (IsDocumentColumn(column))
                {
                    lastDocumentAlias = column.GetAlias();
                    Columns.Add(new ColumnEntry(false, null, column.GetAlias(), 16));
                    continue;
                }
                // Case-insensitive de-duplication: "Total" and "total" keep only the first column,
                // and the dropped one gets no Columns entry.
                if (seenAliases.ContainsKey(alias))
                {
                    continue;
                }
                seenAliases.L(alias, alias);
                string name;
                // In multi-source queries a table prefix is stripped from the recorded name. For
                // example, table alias "o" and column alias "o.total" give name "total" (2
                // characters removed).
                if (hasMultipleSources == true && column.GetAlias() != null && column.GetAlias().StartsWith(tableAlias + "."))
                {
                    name = column.GetAlias().Substring(tableAlias.Length + 1);
                }
                else
                {
                    name = column.GetAlias();
                }
                if (!IsMultiSourceQuery(column))
                {
                    Columns.Add(new ColumnEntry(false, tableAlias, name, GetResultType(column)));
                }
                else
                {
                    // The first ColumnEntry argument is true only for a SqlGeneralColumn in a
                    // multi-source query; other column kinds keep their full alias and no table
                    // alias.
                    if (!(column is SqlGeneralColumn))
                    {
                        Columns.Add(new ColumnEntry(false, null, column.GetAlias(), GetResultType(column)));
                    }
                    else
                    {
                        Columns.Add(new ColumnEntry(true, tableAlias, name, GetResultType(column)));
                    }
                }
                selected.Add(column);
            }
            if (bqf is SqlQueryStatement)
            {
                SqlQueryStatement query = (SqlQueryStatement)bqf;
                SqlCollection<SqlExpression> groupBy = query.GetGroupBy();
                KeyedDictionary<string, string> grouped = new KeyedDictionary<string, string>();
                // Explicit GROUP BY: every kept column must either match a GROUP BY key, both
                // rendered by mq at NameDepth 1, or pass IsGroupedExpression. The first column
                // that fails is reported and the whole list becomes empty.
                if (groupBy != null && groupBy.Size() > 0)
                {
                    for (int i = 0; i < groupBy.Size(); i++)
                    {
                        SqlExpression groupExpr = groupBy.Get(i);
                        SqlExpression resolved = groupExpr;
                        if (groupExpr is SqlGeneralColumn)
                        {
                            resolved = GetGroupByColumn((SqlGeneralColumn)groupExpr);
                        }
                        NameDepth = 1;
                        string key = mq(resolved);
                        NameDepth = 0;
                        grouped.L(key, key);
                    }
                    for (int i = 0; i < selected.Size(); i++)
                    {
                        SqlColumn column = GetUnaliasedColumn(selected.Get(i));
                        NameDepth = 1;
                        string key = mq(column);
                        NameDepth = 0;
                        if (!(grouped.ContainsKey(key) || this.IsGroupedExpression(column, grouped)))
                        {
                            ReportIssue("SELECT contains non-grouped, non-aggregated column [" + column.GetColumnName() + "]", column);
                            return "";
                        }
                    }
                }
                else
                {
                    // A non-null but empty GROUP BY collection triggers this branch. When
                    // aggregates and plain columns are mixed, each plain column is appended to the
                    // statement's own GROUP BY, which changes the statement. Aggregates are
                    // skipped because IsGroupedExpression accepts them; for example, "SELECT dept,
                    // COUNT(*)" gains "GROUP BY dept".
                    if (query.GetGroupBy() != null)
                    {
                        bool hasAggregate = false;
                        bool hasPlain = false;
                        foreach (SqlColumn column in selected)
                        {
                            if (QueryRewriter.ContainsAggregate(column, true))
                            {
                                hasAggregate = true;
                            }
                            else
                            {
                                hasPlain = true;
                            }
                        }
                        if (hasAggregate && hasPlain)
                        {
                            for (int i = 0; i < selected.Size(); i++)
                            {
                                SqlColumn column = GetUnaliasedColumn(selected.Get(i));
                                if (!this.IsGroupedExpression(column, grouped))
                                {
                                    query.GetGroupBy().Add(column);
                                    NameDepth = 1;
                                    string key = mq(column);
                                    NameDepth = 0;
                                    grouped.L(key, key);
                                }
                            }
                        }
                    }
                }
            }
            // When every column was a DOCUMENT column, or the input list was empty, a wildcard is
            // selected so the statement still has a select list.
            if (selected.Size() == 0)
            {
                selected.Add(new SqlWildcardColumn());
            }
            SuppressAliases = true;
            NameDepth = 1;
            string result = base.GetSelectList(selected);
            NameDepth = 0;
            SuppressAliases = false;
            return result;
        }
        /// <summary>
        /// Removes duplicates by the text mq gives at NameDepth 1, keeping the first occurrence.
        /// Bare column names that resolve to select columns are swapped for those columns (see
        /// GetGroupByColumn), and other columns lose their alias first.
        /// </summary>
        public override string GetGroupByList(SqlCollection<SqlExpression> groupBy)
        {
            if (groupBy == null || groupBy.Size() == 0)
            {
                return "";
            }
            SqlCollection<SqlExpression> unique = new SqlCollection<SqlExpression>();
            KeyedDictionary<string, string> seen = new KeyedDictionary<string, string>();
            foreach (SqlExpression expr in groupBy)
            {
                SqlExpression resolved = expr;
                if (expr is SqlGeneralColumn)
                {
                    resolved = GetGroupByColumn((SqlGeneralColumn)expr);
                }
                else
                {
                    if (expr is SqlColumn)
                    {
                        resolved = GetUnaliasedColumn((SqlColumn)expr);
                    }
                }
                NameDepth = 1;
                string key = mq(resolved);
                NameDepth = 0;
                if (!seen.ContainsKey(key))
                {
                    seen.L(key, key);
                    unique.Add(resolved);
                }
            }
            NameDepth = 1;
            string result = base.GetGroupByList(unique);
            NameDepth = 0;
            return result;
        }
        /// <summary>
        /// SuppressAliases is cleared while the base renders, so nested column references inside
        /// the column are not affected, and then restored.
        /// </summary>
        public override string GetColumnSelection(SqlColumn column)
        {
            bool suppress = SuppressAliases;
            SuppressAliases = false;
            PathBuilder text = new PathBuilder();
            text.Ml(base.GetColumnSelection(column));
            SuppressAliases = suppress;
            bool aliased = column.HasAlias() || column is SqlFormulaColumn;
            // A formula named by SqlUtilities.IsTimeValueFunction with no explicit alias counts as
            // unaliased, so it can receive an AS clause below.
            if (!column.HasAlias() && column is SqlFormulaColumn && SqlUtilities.IsTimeValueFunction(column.GetColumnName()))
            {
                aliased = false;
            }
            // Only while GetSelectList is running: an unaliased, non-wildcard column with a
            // non-null GetAlias() gets " AS " and the quoted alias appended.
            if (aliased == false && SuppressAliases == true && !(column is SqlWildcardColumn))
            {
                string alias = column.GetAlias();
                if (alias != null)
                {
                    text.Ml(" AS ");
                    text.Ml(CouchbaseContext.Quote(alias));
                }
            }
            return text.ToString();
        }
        /// <summary>
        /// Virtual hook; used before the field path in ordinary column references.
        /// </summary>
        protected internal virtual string QuoteTableAlias(SqlTable table)
        {
            string quoted = CouchbaseContext.Quote(table.GetAlias());
            return quoted;
        }
        /// <summary>
        /// Virtual hook; used for the whole-document "value" column of flexible tables when
        /// collection paths are off.
        /// </summary>
        protected internal virtual string GetQuotedAlias(SqlTable table)
        {
            string quoted = CouchbaseContext.Quote(table.GetAlias());
            return quoted;
        }
        /// <summary>
        /// Resolution order: wildcard, select-list alias substitution (at NameDepth 0 only), then
        /// metadata. Document-id columns come first, then parent references, TTL, the flexible
        /// "value" column, mapped paths, and finally the quoted column name.
        /// </summary>
        public override string GetColumnReference(SqlGeneralColumn column)
        {
            if (column is SqlWildcardColumn)
            {
                return "*";
            }
            if (NameDepth == 0)
            {
                SqlColumn resolved = FindResolvedColumn(column);
                if (resolved != null)
                {
                    if (resolved is SqlGeneralColumn)
                    {
                        column = (SqlGeneralColumn)GetUnaliasedColumn(resolved);
                    }
                    else
                    {
                        // The depth is raised while rendering the resolved column so that
                        // references inside it are not resolved again, which would otherwise allow
                        // unbounded recursion through aliases.
                        NameDepth++;
                        string text = base.mO(resolved);
                        NameDepth--;
                        return text;
                    }
                }
            }
            SqlTable table = ResolveTable(column.GetTable());
            TableInfo2 tableInfo = GetTableMeta(table);
            ColumnInfo info;
            try
            {
                // A column the metadata does not know throws CouchbaseException. Statements of
                // type SqlXsertStatement get synthetic document column info, enhancedSql gets
                // generic info, and anything else rethrows.
                info = tableInfo == null ? null : tableInfo.m(column.GetColumnName());
            }
            catch (CouchbaseException)
            {
                if (bqf is SqlXsertStatement)
                {
                    info = BuildDocumentColumnInfo(table, column.GetColumnName(), PathSeparator);
                }
                else if (enhancedSql)
                {
                    info = BuildColumnInfo(table, column);
                }
                else
                {
                    throw;
                }
            }
            bool isKey = info != null && CouchbaseContext.IsKeyColumn(info);
            bool isParentRef = info != null && CouchbaseContext.IsParentRefColumn(info);
            bool isTtl = info != null && CouchbaseContext.IsTtlColumn(info);
            string columnPath = info == null ? null : CouchbaseContext.GetColumnPath(info);
            string pathSpec = info != null ? StringUtils.nI(info.GetExtraInfo(CouchbaseContext.PathSpecKey), "") : "";
            bool isFlexible;
            // Subquery, nested-join and function tables are never flexible, so their "value"
            // column gets ordinary path handling.
            if (table.IsNestedQueryTable() || table.IsNestedJoinTable() || table.IsFunctionValueTable())
            {
                isFlexible = false;
            }
            else
            {
                isFlexible = Metadata.IsFlexible(table.GetName());
            }
            if (isKey)
            {
                // Cacheable queries read ids from the root key alias, not the table alias, because
                // all their tables share one root document source.
                bool documentScope = IsDocumentScope() || (Analysis != null && Analysis.IsCacheable());
                if (documentScope && UseCollectionPaths)
                {
                    return GetKeyExpression(table.GetName());
                }
                else if (Analysis != null && Analysis.IsCacheable())
                {
                    return "META(" + CouchbaseContext.Quote(Analysis.GetRootKey()) + ").id";
                }
                else
                {
                    return "META(" + CouchbaseContext.Quote(table.GetAlias()) + ").id";
                }
            }
            else if (isParentRef)
            {
                string qualifiedName = Metadata.GetQualifiedName(table.GetName());
                return GetKeyExpression(qualifiedName);
            }
            else if (isTtl)
            {
                if (Analysis != null && Analysis.IsCacheable())
                {
                    return "META(" + CouchbaseContext.Quote(Analysis.GetRootKey()) + ").expiration";
                }
                else
                {
                    return "META(" + CouchbaseContext.Quote(table.GetAlias()) + ").expiration";
                }
            }
            else if (isFlexible && StringUtils.nY(column.GetColumnName(), "value"))
            {
                if (UseCollectionPaths)
                {
                    return GetValueExpression(table.GetName());
                }
                else
                {
                    return GetQuotedAlias(table);
                }
            }
            else if (columnPath != null)
            {
                // For example, table alias "o" and a mapped path give Quote("o") + "." + the
                // result of N1qlPathBuilder.BuildFieldPath(path, pathSpec, PathSeparator).
                return QuoteTableAlias(table) + "." + N1qlPathBuilder.BuildFieldPath(columnPath, pathSpec, PathSeparator);
            }
            else
            {
                return QuoteTableAlias(table) + "." + CouchbaseContext.Quote(column.GetColumnName());
            }
        }
        /// <summary>
        /// Parameters go to the base untouched. Booleans are written as lower-case text; strings
        /// and datetimes become an empty pair of double quotes when StringUtils.Oj holds for the
        /// text, and StringUtils.Mn(text, true) otherwise. Other types use the base literal.
        /// </summary>
        public override string GetConstantLiteral(SqlConstantColumn constant)
        {
            if (ParameterExpressions.IsParameter(constant.GetExpr()))
            {
                return base.GetConstantLiteral(constant);
            }
            SqlValue value = constant.Evaluate();
            if (value.GetValueType() == SqlValueType.BOOLEAN)
            {
                return value.GetValueAsString("").ToLower();
            }
            else if (value.GetValueType() == SqlValueType.STRING || value.GetValueType() == SqlValueType.DATETIME)
            {
                string text = value.GetValueAsString("");
                if (StringUtils.Oj(text) == true)
                {
                    return "\"\"";
                }
                else
                {
                    return StringUtils.Mn(text, true);
                }
            }
            else
            {
                return base.GetConstantLiteral(constant);
            }
        }
        /// <summary>
        /// Only unqualified names are looked up. The result is the column bqf.GetResolvedColumn
        /// returns for the bare name, unless that column is the same general column with the same
        /// name and alias, which returns null so the caller does not resolve a column into itself.
        /// </summary>
        private SqlColumn FindResolvedColumn(SqlGeneralColumn column)
        {
            if (column.GetTable() != null)
            {
                return null;
            }
            SqlColumn resolved = bqf.GetResolvedColumn(null, column.GetColumnName());
            bool bothHaveTables = resolved != null && resolved.GetTable() != null && column.GetTable() != null;
            // Aliases are compared with string.Equals, so a resolved general column without an
            // alias is compared like any other.
            bool isSame = resolved is SqlGeneralColumn && resolved.GetColumnName().Equals(column.GetColumnName()) && resolved.HasAlias() == column.HasAlias() && string.Equals(resolved.GetAlias(), column.GetAlias()) && (!bothHaveTables || resolved.GetTable().GetAlias().Equals(column.GetTable().GetAlias()));
            if (resolved != null && isSame == false)
            {
                return resolved;
            }
            return null;
        }
        /// <summary>
        /// The codes accepted here, and by the three checks below, are disjoint; ConvertExpression
        /// and GetConditionText branch on them in that order.
        /// </summary>
        private bool IsStringType(int dataType)
        {
            switch (dataType)
            {
                case 16:
                case 1:
                case 9:
                    return true;
            }
            return false;
        }
        private bool IsIntegerType(int dataType)
        {
            if (dataType == 11)
            {
                return true;
            }
            else if (dataType == 12)
            {
                return true;
            }
            else if (dataType == 10)
            {
                return true;
            }
            else if (dataType == 2)
            {
                return true;
            }
            return false;
        }
        private bool IsDecimalType(int dataType)
        {
            if (dataType == 7)
            {
                return true;
            }
            else if (dataType == 8)
            {
                return true;
            }
            else if (dataType == 15)
            {
                return true;
            }
            return false;
        }
        private bool IsDateTimeType(int dataType)
        {
            if (dataType == 5)
            {
                return true;
            }
            else if (dataType == 17)
            {
                return true;
            }
            else if (dataType == 6)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns a type code, or -99 when none can be determined. Conditions give 3; general
        /// columns follow alias resolution and then metadata, where an unknown column gives -99;
        /// formulas, literals and constants each have their own rules below.
        /// </summary>
        public int GetResultType(SqlExpression expr)
        {
            if (expr is SqlConditionNode)
            {
                return 3;
            }
            else if (expr is SqlGeneralColumn)
            {
                SqlGeneralColumn column = (SqlGeneralColumn)expr;
                if (NameDepth == 0)
                {
                    SqlColumn resolved = FindResolvedColumn(column);
                    if (resolved != null)
                    {
                        NameDepth++;
                        // Depth is raised so the resolved column's own references are typed from
                        // metadata, not resolved again.
                        int resolvedType = GetResultType(resolved);
                        NameDepth--;
                        return resolvedType;
                    }
                }
                SqlTable table = ResolveTable(column.GetTable());
                TableInfo2 tableInfo = GetTableMeta(table);
                if (tableInfo != null)
                {
                    try
                    {
                        return tableInfo.e(column.GetColumnName());
                    }
                    catch (CouchbaseException)
                    {
                    }
                }
            }
            else if (expr is SqlFormulaColumn)
            {
                SqlFormulaColumn formula = (SqlFormulaColumn)expr;
                string functionName = formula.GetColumnName().ToUpper();
                SqlCollection<SqlExpression> parameters = formula.GetParameters();
                if (functionName.Equals("CAST") && parameters.Size() >= 2)
                {
                    string typeName = parameters.Get(1).Evaluate().GetValueAsString("string");
                    return TypeCodeMapper.X(typeName);
                }
                else if (functionName.Equals("CASE") && parameters.Size() >= 3)
                {
                    // Checks parameters 2, 4, 6 and so on and returns the first type that is not
                    // -99. For example, with six parameters it checks indexes 2 and 4; if both are
                    // -99, the even count sends it to index 5.
                    for (int i = 2; i < parameters.Size(); i += 2)
                    {
                        int branchType = GetResultType(parameters.Get(i));
                        if (branchType != -99)
                        {
                            return branchType;
                        }
                    }
                    if (parameters.Size() % 2 == 0)
                    {
                        return GetResultType(parameters.Get(parameters.Size() - 1));
                    }
                }
                else if (functionName.Equals("AVG") || functionName.Equals("SUM"))
                {
                    // AVG and SUM always report code 8, and both COUNT forms report 11, whatever
                    // their arguments are.
                    return 8;
                }
                else if (functionName.Equals("COUNT") || functionName.Equals("COUNT_DISTINCT"))
                {
                    return 11;
                }
                else if (FormulaTranslator.Functions.ContainsKey(functionName))
                {
                    return FormulaTranslator.Functions.L(functionName).e(parameters);
                }
            }
            else if (expr is SqlValueExpression)
            {
                SqlValueExpression valueExpr = (SqlValueExpression)expr;
                if (valueExpr.IsEvaluatable())
                {
                    SqlValue value = valueExpr.Evaluate();
                    if (value.GetValueType() == SqlValueType.NULL)
                    {
                        // A NULL literal has no type, so it leaves the choice to the other side of
                        // a comparison or to another CASE branch.
                        return -99;
                    }
                    else
                    {
                        return value.GetDataType();
                    }
                }
            }
            else if (expr is SqlConstantColumn)
            {
                SqlConstantColumn constant = (SqlConstantColumn)expr;
                return GetResultType(constant.GetExpr());
            }
            return -99;
        }
        /// <summary>
        /// Wraps an expression so that its value matches targetType, for example TONUMBER,
        /// TOSTRING, TRUNC or STR_TO_MILLIS. Type checks use the resolved select column when the
        /// name refers to one, but the output always renders the original expression. Pairs with no
        /// rule fall back to the plain rendering.
        /// </summary>
        private string ConvertExpression(SqlExpression expr, int targetType)
        {
            SqlExpression original = expr;
            int sourceType = GetResultType(expr);
            if (sourceType == -99 || targetType == -99)
            {
                return mq(expr);
            }
            if (expr is SqlGeneralColumn)
            {
                SqlColumn resolved = FindResolvedColumn((SqlGeneralColumn)expr);
                if (resolved != null)
                {
                    expr = resolved;
                }
            }
            // Same-type formulas, literals and constants need no wrapper. A same-type general
            // column goes on into the matrix, so an integer column typed as integer becomes
            // "TONUMBER(col)".
            if (sourceType == targetType)
            {
                if (expr is SqlFormulaColumn)
                {
                    return mq(original);
                }
                else if (expr is SqlValueExpression || expr is SqlConstantColumn)
                {
                    return mq(original);
                }
            }
            // Numeric literals and constants are left as written for any numeric target; numeric
            // columns still reach the conversion branches.
            if ((IsIntegerType(sourceType) || IsDecimalType(sourceType)) && (IsIntegerType(targetType) || IsDecimalType(targetType)))
            {
                if (expr is SqlValueExpression || expr is SqlConstantColumn)
                {
                    return mq(original);
                }
            }
            if (IsStringType(sourceType))
            {
                // For example, a value of a code IsStringType accepts, converted to an integer
                // type, becomes "TRUNC(TONUMBER(x),0)", which truncates the fractional part of the
                // parsed number.
                if (IsIntegerType(targetType))
                {
                    return "TRUNC(TONUMBER(" + mq(original) + "),0)";
                }
                else if (IsDecimalType(targetType))
                {
                    return "TONUMBER(" + mq(original) + ")";
                }
                else if (targetType == 3)
                {
                    // The string is lower-cased and compared with the four listed words; any other
                    // text yields false.
                    return "ARRAY_CONTAINS(['true', 't', 'yes', 'on'], LOWER(" + mq(original) + "))";
                }
                else if (targetType == 5)
                {
                    return "MILLIS_TO_STR(STR_TO_MILLIS(" + mq(original) + "),'1111-11-11')";
                }
                else if (targetType == 17)
                {
                    return "MILLIS_TO_STR(STR_TO_MILLIS(" + mq(original) + "),'11:11:11')";
                }
            }
            else if (IsIntegerType(sourceType))
            {
                if (IsStringType(targetType))
                {
                    return "TOSTRING(" + mq(original) + ")";
                }
                else if (targetType == 3)
                {
                    return "TOBOOLEAN(" + mq(original) + ")";
                }
                else if (targetType == 5)
                {
                    return "MILLIS_TO_STR(" + mq(original) + ",'1111-11-11')";
                }
                else if (targetType == 17)
                {
                    return "MILLIS_TO_STR(" + mq(original) + ",'11:11:11')";
                }
                else if (targetType == 6)
                {
                    return "MILLIS_TO_STR(" + mq(original) + ")";
                }
                else if (IsIntegerType(targetType) || IsDecimalType(targetType))
                {
                    return "TONUMBER(" + mq(original) + ")";
                }
            }
            else if (IsDecimalType(sourceType))
            {
                if (IsStringType(targetType))
                {
                    return "TOSTRING(" + mq(original) + ")";
                }
                else if (IsIntegerType(targetType))
                {
                    return "TRUNC(" + mq(original) + ",0)";
                }
                else if (targetType == 3)
                {
                    return "TOBOOLEAN(" + mq(original) + ")";
                }
                else if (targetType == 5)
                {
                    return "MILLIS_TO_STR(" + mq(original) + ",'1111-11-11')";
                }
                else if (targetType == 17)
                {
                    return "MILLIS_TO_STR(" + mq(original) + ",'11:11:11')";
                }
                else if (targetType == 6)
                {
                    return "MILLIS_TO_STR(" + mq(original) + ")";
                }
                else if (IsDecimalType(targetType))
                {
                    return "TONUMBER(" + mq(original) + ")";
                }
            }
            else if (sourceType == 3)
            {
                if (IsStringType(targetType))
                {
                    return "TOSTRING(" + mq(original) + ")";
                }
                else if (IsIntegerType(targetType) || IsDecimalType(targetType))
                {
                    return "TONUMBER(" + mq(original) + ")";
                }
            }
            else if (sourceType == 5)
            {
                if (IsIntegerType(targetType) || IsDecimalType(targetType))
                {
                    return "STR_TO_MILLIS(" + mq(original) + ")";
                }
                else if (targetType == 17)
                {
                    return "MILLIS_TO_STR(STR_TO_MILLIS(" + mq(original) + "),'11:11:11')";
                }
            }
            else if (sourceType == 17)
            {
                if (IsIntegerType(targetType) || IsDecimalType(targetType))
                {
                    return "STR_TO_MILLIS(" + mq(original) + ")";
                }
                else if (targetType == 5)
                {
                    return "MILLIS_TO_STR(STR_TO_MILLIS(" + mq(original) + "),'1111-11-11')";
                }
            }
            else if (sourceType == 6)
            {
                if (IsIntegerType(targetType) || IsDecimalType(targetType))
                {
                    return "STR_TO_MILLIS(" + mq(original) + ")";
                }
                else if (targetType == 5)
                {
                    return "MILLIS_TO_STR(STR_TO_MILLIS(" + mq(original) + "),'1111-11-11')";
                }
                else if (targetType == 17)
                {
                    return "MILLIS_TO_STR(STR_TO_MILLIS(" + mq(original) + "),'11:11:11')";
                }
            }
            return mq(original);
        }
        /// <summary>
        /// CAST becomes a ConvertExpression call for the type named by the second parameter.
        /// DOCUMENT formulas are reported and rendered empty here. Names containing DocumentMarker
        /// are rebuilt through JoinDocumentPath; other names first try formulaTranslator, whose
        /// empty result means fall back to the base text.
        /// </summary>
        public override string GetFormulaText(SqlFormulaColumn formula)
        {
            if (IsCastFormula(formula))
            {
                SqlExpression operand = formula.GetParameters().Get(0);
                string typeName = formula.GetParameters().Get(1).Evaluate().GetValueAsString("string");
                return ConvertExpression(operand, TypeCodeMapper.X(typeName));
            }
            if (IsDocumentColumn(formula))
            {
                ReportIssue("DOCUMENT(*) columns can only be used in SELECT clauses when Support Enhanced SQL is false", formula);
                return "";
            }
            string functionName = formula.GetColumnName();
            // DocumentMarker starts out null and must be set through SetDocumentMarker or
            // CopyOptionsTo before any formula reaches this line.
            if (functionName.Contains(DocumentMarker))
            {
                string[] parts = StringUtils.Mq(functionName, DocumentMarker);
                string path = JoinDocumentPath(parts);
                formula = new SqlFormulaColumn(path, formula.GetAlias(), formula.GetParameters(), formula.HasAlias(), formula.GetOverClause());
            }
            else
            {
                string translated = formulaTranslator.Translate(formula);
                if (!translated.Equals(""))
                {
                    return translated;
                }
            }
            // CASE output is wrapped in parentheses so that it stays one operand when embedded in
            // a larger expression.
            if (StringUtils.nY(formula.GetColumnName(), "case"))
            {
                return "(" + base.GetFormulaText(formula) + ")";
            }
            else
            {
                return base.GetFormulaText(formula);
            }
        }
        /// <summary>
        /// Items are joined with commas and no spaces. For example, a list of 1 and 2 gives "[" +
        /// mq(1) + "," + mq(2) + "]".
        /// </summary>
        public override string GetArrayLiteral(SqlExpressionList list)
        {
            SqlExpression[] items = list.GetExprList();
            PathBuilder text = new PathBuilder();
            text.Ml("[");
            for (int i = 0; i < items.Length; i++)
            {
                if (i > 0)
                {
                    text.Ml(",");
                }
                text.Ml(mq(items[i]));
            }
            text.Ml("]");
            return text.ToString();
        }
        /// <summary>
        /// Follows the same rules as GetConstantLiteral for strings and datetimes; a null
        /// evaluation result, and every other type, goes to the base.
        /// </summary>
        public override string GetValueLiteral(SqlValueExpression valueExpr)
        {
            SqlValue value = valueExpr.Evaluate();
            if (value == null)
            {
                return base.GetValueLiteral(valueExpr);
            }
            if (value.GetValueType() == SqlValueType.STRING || value.GetValueType() == SqlValueType.DATETIME)
            {
                string text = value.GetValueAsString("");
                if (StringUtils.Oj(text) == true)
                {
                    return "\"\"";
                }
                else
                {
                    return StringUtils.Mn(text, true);
                }
            }
            else
            {
                return base.GetValueLiteral(valueExpr);
            }
        }
        /// <summary>
        /// Non-criteria conditions go to the base. IN and NOT IN are written with a bracketed
        /// array, FALSE becomes "false", IS and IS NOT against a NULL literal become VALUED checks,
        /// and every other operator is written as left, operator, right with conversion.
        /// </summary>
        public override string GetConditionText(SqlConditionNode condition)
        {
            if (!(condition is SqlCriteria))
            {
                return base.GetConditionText(condition);
            }
            SqlCriteria criteria = (SqlCriteria)condition;
            PathBuilder text = new PathBuilder();
            if (criteria.GetOperator() == ComparisonType.IN || criteria.GetOperator() == ComparisonType.NOT_IN)
            {
                string op;
                if (criteria.GetOperator() == ComparisonType.IN)
                {
                    op = "IN";
                }
                else
                {
                    op = "NOT IN";
                }
                SqlExpression left = criteria.GetLeft();
                // The right side of IN must be a SqlExpressionList; any other node makes this cast
                // throw.
                SqlExpression[] values = ((SqlExpressionList)criteria.GetRight()).GetExprList();
                int leftType = GetResultType(left);
                bool convert;
                // A true Convert flag for the left operand's type turns conversion off. The
                // defaults are false, so by default every type is wrapped; unknown types are
                // always wrapped.
                if (IsIntegerType(leftType) || IsDecimalType(leftType))
                {
                    convert = !ConvertNumbers;
                }
                else if (leftType == 3)
                {
                    convert = !ConvertBooleans;
                }
                else if (IsStringType(leftType))
                {
                    convert = !ConvertStrings;
                }
                else if (IsDateTimeType(leftType))
                {
                    convert = !ConvertTimestamps;
                }
                else
                {
                    convert = true;
                }
                bool compareMillis = false;
                // Date and time codes are compared numerically: each side is converted to the left
                // type and then wrapped in STR_TO_MILLIS, so both sides are compared as
                // milliseconds.
                if (convert && IsDateTimeType(leftType))
                {
                    compareMillis = true;
                    text.Ml("STR_TO_MILLIS(").Ml(mq(left)).Ml(")");
                }
                else if (convert)
                {
                    text.Ml(ConvertExpression(left, leftType));
                }
                else
                {
                    text.Ml(mq(left));
                }
                text.Ml(" ").Ml(op).Ml(" [");
                for (int i = 0; i < values.Length; i++)
                {
                    if (i > 0)
                    {
                        text.Ml(",");
                    }
                    if (convert)
                    {
                        if (compareMillis)
                        {
                            text.Ml("STR_TO_MILLIS(");
                        }
                        text.Ml(ConvertExpression(values[i], leftType));
                        if (compareMillis)
                        {
                            text.Ml(")");
                        }
                    }
                    else
                    {
                        text.Ml(mq(values[i]));
                    }
                }
                text.Ml("]");
            }
            else if (criteria.GetOperator() == ComparisonType.FALSE)
            {
                return "false";
            }
            else
            {
                SqlExpression left = criteria.GetLeft();
                SqlExpression right = criteria.GetRight();
                string nullCheck = null;
                // The mapping is IS with NULL to " IS NOT VALUED" and IS NOT with NULL to " IS
                // VALUED". It applies only when one side is an evaluatable NULL literal; that side
                // is dropped and the other is rendered.
                if (criteria.GetOperator() == ComparisonType.IS)
                {
                    nullCheck = " IS NOT VALUED";
                }
                else if (criteria.GetOperator() == ComparisonType.IS_NOT)
                {
                    nullCheck = " IS VALUED";
                }
                SqlValue leftValue = left.Evaluate();
                SqlValue rightValue = right.Evaluate();
                if (nullCheck != null)
                {
                    if (left.IsEvaluatable() && leftValue.GetValueType() == SqlValueType.NULL)
                    {
                        text.Ml(mq(right)).Ml(nullCheck);
                        return text.ToString();
                    }
                    else if (right.IsEvaluatable() && rightValue.GetValueType() == SqlValueType.NULL)
                    {
                        text.Ml(mq(left)).Ml(nullCheck);
                        return text.ToString();
                    }
                }
                int leftType = GetResultType(left);
                bool convert;
                if (IsIntegerType(leftType) || IsDecimalType(leftType))
                {
                    convert = !ConvertNumbers;
                }
                else if (leftType == 3)
                {
                    convert = !ConvertBooleans;
                }
                else if (IsStringType(leftType))
                {
                    convert = !ConvertStrings;
                }
                else if (IsDateTimeType(leftType))
                {
                    convert = !ConvertTimestamps;
                }
                else
                {
                    convert = true;
                }
                string op;
                // IS and IS NOT against a non-NULL value become ordinary "=" and "!=" comparisons.
                if (criteria.GetOperator() == ComparisonType.IS)
                {
                    op = "=";
                }
                else if (criteria.GetOperator() == ComparisonType.IS_NOT)
                {
                    op = "!=";
                }
                else
                {
                    op = criteria.GetOperatorAsString();
                }
                bool compareMillis = false;
                if (convert && IsDateTimeType(leftType))
                {
                    compareMillis = true;
                    text.Ml("STR_TO_MILLIS(").Ml(mq(left)).Ml(")");
                }
                else if (convert)
                {
                    text.Ml(ConvertExpression(left, leftType));
                }
                else
                {
                    text.Ml(mq(left));
                }
                text.Ml(" ").Ml(op).Ml(" ");
                if (convert)
                {
                    if (compareMillis)
                    {
                        text.Ml("STR_TO_MILLIS(");
                    }
                    // The right side is converted to the left side's type, so the left operand
                    // decides how the pair is compared. For example, an integer column compared
                    // with a string literal gets TONUMBER on the left and TRUNC(TONUMBER(...),0)
                    // on the right.
                    text.Ml(ConvertExpression(right, leftType));
                    if (compareMillis)
                    {
                        text.Ml(")");
                    }
                }
                else
                {
                    text.Ml(mq(right));
                }
            }
            return text.ToString();
        }
        /// <summary>
        /// The keyspace comes from the table's dataverse entry in Metadata; scope and collection
        /// are not included here.
        /// </summary>
        protected internal virtual string GetQuotedKeyspace(string tableName)
        {
            string quoted = CouchbaseContext.Quote(Metadata.GetDataverse(tableName));
            return quoted;
        }
        protected internal bool IsCastFormula(SqlExpression expr)
        {
            return expr is SqlFormulaColumn && ((SqlFormulaColumn)expr).GetColumnName().ToLower().Equals("cast");
        }
        /// <summary>
        /// Collapses type codes into groups 1 to 5, with 0 for any other code.
        /// </summary>
        protected internal int GetTypeGroup(int dataType)
        {
            switch (dataType)
            {
                case 3:
                    return 1;
                case 5:
                case 6:
                case 17:
                    return 2;
                case 2:
                case 10:
                case 11:
                case 12:
                    return 4;
                case 7:
                case 8:
                case 15:
                    return 3;
                case 1:
                case 16:
                    return 5;
            }
            return 0;
        }
        protected internal SqlTable ResolveTable(SqlTable table)
        {
            return CouchbaseContext.ResolveTable(bqf, table);
        }
        /// <summary>
        /// The column argument is ignored; the answer is the query-wide flag set in Translate.
        /// </summary>
        protected internal bool IsMultiSourceQuery(SqlColumn column)
        {
            return hasMultipleSources;
        }
        protected internal string GetBucketName(SqlTable table)
        {
            return Metadata.GetDataverse(table.GetName());
        }
        protected internal string GetScopeName(SqlTable table)
        {
            return Metadata.GetScope(table.GetName());
        }
        protected internal string GetCollectionName(SqlTable table)
        {
            return Metadata.GetCollection(table.GetName());
        }
        protected internal string GetKeyspaceAlias(SqlTable table)
        {
            return Metadata.GetPrefix(table.GetName());
        }
        /// <summary>
        /// Nested query tables have no metadata and give null; other names are looked up in lower
        /// case.
        /// </summary>
        protected internal TableInfo2 GetTableMeta(SqlTable table)
        {
            if (table.IsNestedQueryTable())
            {
                return null;
            }
            return TableMetadata.L(table.GetName().ToLower());
        }
        /// <summary>
        /// True only for a formula whose name matches "DOCUMENT" under StringUtils.nY; this covers
        /// DOCUMENT(*) select items.
        /// </summary>
        protected internal bool IsDocumentColumn(SqlColumn column)
        {
            if (!(column is SqlFormulaColumn))
            {
                return false;
            }
            SqlFormulaColumn formula = (SqlFormulaColumn)column;
            return StringUtils.nY(formula.GetColumnName(), "DOCUMENT");
        }
        /// <summary>
        /// Copies every option to a nested builder. Warnings is assigned after SetCollectWarnings,
        /// so the target writes into this builder's list rather than the fresh one
        /// SetCollectWarnings made. PendingError and Columns are not copied, so the target's errors
        /// must be read from the target.
        /// </summary>
        protected internal void CopyOptionsTo(CouchbaseQueryBuilder target)
        {
            target.SetConvertBooleans(ConvertBooleans);
            target.SetConvertTimestamps(ConvertTimestamps);
            target.SetConvertNumbers(ConvertNumbers);
            target.SetConvertStrings(ConvertStrings);
            target.SetFieldSeparator(FieldSeparator);
            target.SetPathSeparator(PathSeparator);
            target.SetDocumentMarker(DocumentMarker);
            target.SetCollectWarnings(CollectWarnings);
            target.SetEnhancedSql(enhancedSql);
            target.SetUseCollectionPaths(UseCollectionPaths);
            target.SetNested(IsNested);
            target.Warnings = Warnings;
        }
        /// <summary>
        /// Builds metadata for a column that is unknown during statements of type
        /// SqlXsertStatement. The field and path-spec entries come from the column name and
        /// separator, the column is marked synthetic, and the type code is 16 with length 2000.
        /// Whether the name matches DocumentIdColumn(separator) sets three of the flags.
        /// </summary>
        public static ColumnInfo BuildDocumentColumnInfo(SqlTable table, string columnName, string separator)
        {
            bool isId = StringUtils.nY(columnName, CouchbaseContext.DocumentIdColumn(separator));
            ColumnInfoMap extraInfo = new ColumnInfoMap();
            extraInfo.B(CouchbaseContext.FieldKey, columnName);
            extraInfo.B(CouchbaseContext.PathSpecKey, N1qlPathBuilder.BuildOpenMarkers(columnName, separator, true));
            extraInfo.B(CouchbaseContext.IsSyntheticKey, "true");
            ColumnInfo info = new ColumnInfo(0, "EvdeFen", "Couchbase", table.GetName(), table.GetAlias(), columnName, columnName, 16, 2000, 0, 0, false, false, false, !isId, isId, isId, false, "", "", (Hashtable)extraInfo);
            return info;
        }
        /// <summary>
        /// Generic metadata for unknown columns when enhanced SQL is on: the type code is -99, and
        /// the path spec is built from the column name with PathSeparator.
        /// </summary>
        protected internal ColumnInfo BuildColumnInfo(SqlTable table, SqlColumn column)
        {
            ColumnInfoMap extraInfo = new ColumnInfoMap();
            extraInfo.B(CouchbaseContext.FieldKey, column.GetColumnName());
            extraInfo.B(CouchbaseContext.PathSpecKey, N1qlPathBuilder.BuildOpenMarkers(column.GetColumnName(), PathSeparator, true));
            ColumnInfo info = new ColumnInfo(0, "EvdeFen", "Couchbase", table.GetName(), table.GetAlias(), column.GetColumnName(), column.GetColumnName(), -99, 2000, 0, 0, false, false, false, true, false, false, false, "", "", (Hashtable)extraInfo);
            return info;
        }
        /// <summary>
        /// An aliased column, other than a wildcard, comes back unchanged. An unaliased one is
        /// copied with a null alias, sharing the same table, parameters or expression. Any kind not
        /// listed yields null, which IsGroupedExpression treats as grouped.
        /// </summary>
        protected internal SqlColumn GetUnaliasedColumn(SqlColumn column)
        {
            if (!(column is SqlWildcardColumn) && column.HasAlias())
            {
                return column;
            }
            if (column is SqlGeneralColumn)
            {
                var general = (SqlGeneralColumn)column;
                return new SqlGeneralColumn(general.GetTable(), general.GetColumnName(), (string)null, general.GetValueExpr(), false);
            }
            else if (column is SqlFormulaColumn)
            {
                var formula = (SqlFormulaColumn)column;
                return new SqlFormulaColumn(formula.GetColumnName(), (string)null, formula.GetParameters(), false, formula.GetOverClause());
            }
            else if (column is SqlConstantColumn)
            {
                var constant = (SqlConstantColumn)column;
                return new SqlConstantColumn((string)null, (SqlValueExpression)constant.GetExpr());
            }
            else if (column is SqlSubQueryColumn)
            {
                var subQuery = (SqlSubQueryColumn)column;
                return new SqlSubQueryColumn((string)null, (SqlSubQueryExpression)subQuery.GetExpr());
            }
            else if (column is SqlOperationColumn)
            {
                var operation = (SqlOperationColumn)column;
                return new SqlOperationColumn((string)null, (SqlOperationExpression)operation.GetExpr());
            }
            return null;
        }
        /// <summary>
        /// A bare name that refers to a select-list column is replaced by that column, so "GROUP BY
        /// total" groups by the expression aliased total. Anything else is kept as the original
        /// column.
        /// </summary>
        protected internal SqlColumn GetGroupByColumn(SqlGeneralColumn column)
        {
            SqlColumn resolved = FindResolvedColumn(column);
            bool wasResolved = false;
            if (resolved == null)
            {
                resolved = column;
            }
            else
            {
                wasResolved = true;
            }
            SqlColumn unaliased = GetUnaliasedColumn(resolved);
            if (unaliased != null)
            {
                resolved = unaliased;
            }
            if (!wasResolved && false == (resolved is SqlGeneralColumn))
            {
                ReportIssue("Unable to determine whether GROUP BY expression is safe", column);
            }
            SqlColumn result = resolved;
            return result;
        }
        /// <summary>
        /// Decides whether an expression can appear next to the given GROUP BY keys. Aggregates,
        /// literals and null are accepted; general columns must match a key rendered by mq at
        /// NameDepth 1; composite nodes need every part accepted. Subqueries, EXISTS and unknown
        /// node types are rejected. For example, UPPER(name) passes when name is grouped.
        /// </summary>
        protected internal bool IsGroupedExpression(SqlExpression expr, KeyedDictionary<string, string> grouped)
        {
            if (expr == null)
            {
                return true;
            }
            else if (expr is SqlFormulaColumn)
            {
                SqlFormulaColumn formula = (SqlFormulaColumn)expr;
                // Any aggregate inside the formula accepts the whole formula, even if it also uses
                // ungrouped columns.
                if (QueryRewriter.ContainsAggregate(expr, false))
                {
                    return true;
                }
                else
                {
                    foreach (SqlExpression parameter in formula.GetParameters())
                    {
                        if (!IsGroupedExpression(parameter, grouped))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            else if (expr is SqlGeneralColumn)
            {
                NameDepth = 1;
                string key = mq(expr);
                NameDepth = 0;
                return grouped.ContainsKey(key);
            }
            else if (expr is SqlOperationColumn)
            {
                SqlOperationColumn operation = (SqlOperationColumn)expr;
                return IsGroupedExpression(operation.GetExpr(), grouped);
            }
            else if (expr is SqlSubQueryColumn)
            {
                SqlSubQueryColumn subQuery = (SqlSubQueryColumn)expr;
                return IsGroupedExpression(subQuery.GetExpr(), grouped);
            }
            else if (expr is SqlConstantColumn || expr is SqlValueExpression)
            {
                return true;
            }
            else if (expr is SqlIntervalExpression)
            {
                SqlIntervalExpression interval = (SqlIntervalExpression)expr;
                return IsGroupedExpression(interval.GetIvValue(), grouped);
            }
            else if (expr is SqlOperationExpression)
            {
                SqlOperationExpression operation = (SqlOperationExpression)expr;
                return IsGroupedExpression(operation.GetLeft(), grouped) && IsGroupedExpression(operation.GetRight(), grouped);
            }
            else if (expr is SqlSubQueryExpression)
            {
                return false;
            }
            else if (expr is SqlConditionNot)
            {
                SqlConditionNot not = (SqlConditionNot)expr;
                return IsGroupedExpression(not.GetCondition(), grouped);
            }
            else if (expr is SqlConditionExists)
            {
                SqlConditionExists exists = (SqlConditionExists)expr;
                // EXISTS is wrapped as a subquery expression, which the branch above rejects, so
                // EXISTS is never accepted.
                return IsGroupedExpression(new SqlSubQueryExpression(exists.GetSubQuery()), grouped);
            }
            else if (expr is SqlCondition)
            {
                SqlCondition cond = (SqlCondition)expr;
                return IsGroupedExpression(cond.GetLeft(), grouped) && IsGroupedExpression(cond.GetRight(), grouped);
            }
            else if (expr is SqlCriteria)
            {
                SqlCriteria criteria = (SqlCriteria)expr;
                return IsGroupedExpression(criteria.GetEscape(), grouped) && IsGroupedExpression(criteria.GetLeft(), grouped) && IsGroupedExpression(criteria.GetRight(), grouped);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Decides whether an expression involves no column references: any general column makes it
        /// false, literals and constants make it true, and composite nodes need every part to pass.
        /// A subquery passes when each of its select columns does. For example, 1 + 2 passes and
        /// price * 2 does not.
        /// </summary>
        protected internal bool IsDeterministic(SqlExpression expr)
        {
            if (expr == null)
            {
                return true;
            }
            else if (expr is SqlFormulaColumn)
            {
                SqlFormulaColumn formula = (SqlFormulaColumn)expr;
                foreach (SqlExpression parameter in formula.GetParameters())
                {
                    if (!IsDeterministic(parameter))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (expr is SqlGeneralColumn)
            {
                return false;
            }
            else if (expr is SqlOperationColumn)
            {
                SqlOperationColumn operation = (SqlOperationColumn)expr;
                return IsDeterministic(operation.GetExpr());
            }
            else if (expr is SqlSubQueryColumn)
            {
                SqlSubQueryColumn subQuery = (SqlSubQueryColumn)expr;
                return IsDeterministic(subQuery.GetExpr());
            }
            else if (expr is SqlConstantColumn || expr is SqlValueExpression)
            {
                return true;
            }
            else if (expr is SqlIntervalExpression)
            {
                SqlIntervalExpression interval = (SqlIntervalExpression)expr;
                return IsDeterministic(interval.GetIvValue());
            }
            else if (expr is SqlOperationExpression)
            {
                SqlOperationExpression operation = (SqlOperationExpression)expr;
                return IsDeterministic(operation.GetLeft()) && IsDeterministic(operation.GetRight());
            }
            else if (expr is SqlSubQueryExpression)
            {
                SqlSubQueryExpression subQuery = (SqlSubQueryExpression)expr;
                foreach (SqlColumn column in subQuery.GetQuery().GetColumns())
                {
                    if (!IsDeterministic(column))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (expr is SqlConditionNot)
            {
                SqlConditionNot not = (SqlConditionNot)expr;
                return IsDeterministic(not.GetCondition());
            }
            else if (expr is SqlConditionExists)
            {
                SqlConditionExists exists = (SqlConditionExists)expr;
                return IsDeterministic(new SqlSubQueryExpression(exists.GetSubQuery()));
            }
            else if (expr is SqlCondition)
            {
                SqlCondition cond = (SqlCondition)expr;
                return IsDeterministic(cond.GetLeft()) && IsDeterministic(cond.GetRight());
            }
            else if (expr is SqlCriteria)
            {
                SqlCriteria criteria = (SqlCriteria)expr;
                return IsDeterministic(criteria.GetEscape()) && IsDeterministic(criteria.GetLeft()) && IsDeterministic(criteria.GetRight());
            }
            else
            {
                // Unknown node types count as not deterministic, so GetSelectClause reports them
                // as invalid in an implicit GROUP BY.
                return false;
            }
        }
    }
}
