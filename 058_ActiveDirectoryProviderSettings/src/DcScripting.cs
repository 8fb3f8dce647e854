/*
 * Builds the result set for a parsed query by testing several paths in a fixed order: a
 * schema-only path that produces column metadata without reading rows, a function-table path, a
 * parameter-metadata path, a no-table path, an auto-cache path that replicates each source table
 * and queries the cached copy, and finally a live fetch. PrepareQuery resolves CacheMode from 0 to
 * 1 or 2, and CreateResultSet takes the auto-cache path only when it is 2. CachedQuery supplies
 * the live fetch, adds table column metadata during preparation and rewrites the statement before
 * execution. Both classes read and write inherited fields such as j, d, dqp, dqs, dqq and v.
 */
using System;

namespace ActiveDirectoryProvider.Settings
{
    /// <summary>
    /// Holds the result-set selection logic, while subclasses supply the live query through
    /// FetchFromDatabase, which is also the fallback when no other path applies.
    /// </summary>
    internal abstract class CachedQueryBase : EvdeFenStatement
    {
        /// <summary>
        /// Specifies whether data should be returned for queries using cached data.
        /// </summary>
        protected internal int CacheMode;

        /// <summary>
        /// Execute a query against live data.
        /// </summary>
        protected internal abstract EvdeFen.Sql.IResultSet FetchFromDatabase();

        /// <summary>
        /// No range check is made here. A non-zero value set before PrepareQuery is kept as is, and
        /// any value other than 2 keeps CreateResultSet off the auto-cache path.
        /// </summary>
        public void SetCacheMode(int mode)
        {
            CacheMode = mode;
        }

        /// <summary>
        /// Runs its checks only when bit value 2 is set in iS(). For example, 3 &amp; 2 = 2 runs
        /// them and 1 &amp; 2 = 0 skips them. Error 240 is raised when dqp is null, and error 201
        /// when dqp.O() is false.
        /// </summary>
        protected internal override void ValidateOptions()
        {
            if ((iS() & 2) > 0) {
                if (dqp == null) {
                    throw ErrorFactory.R(240);
                }
                if (!dqp.O()) {
                    throw ErrorFactory.R(201);
                }
            }
        }

        /// <summary>
        /// Calls ev() only when dqp.OX() returns false, so nothing is released otherwise.
        /// </summary>
        protected internal override void ReleaseUnlessShared()
        {
            if (!dqp.OX()) {
                this.ev();
            }
        }

        protected internal override void PrepareQuery()
        {
            // The mode is resolved only while it is still 0, so a value given through SetCacheMode
            // wins.
            if (CacheMode == 0)
            {
                // Auto-cache is chosen only when the statement is not a GetDeleted query and the
                // "autocache" setting is true; the setting defaults to false. Every other case
                // gets live mode 1.
                if (j.GetGetDeleted() == null && d.tn("autocache", false))
                {
                    CacheMode = 2;
                }
                else
                {
                    CacheMode = 1;
                }
            }
            // SelectModifier runs only for a SELECT that has a column list, and it runs before the
            // base preparation.
            if (j.GetSelect() != null && j.GetSelect().GetColumns() != null)
            {
                new SelectModifier().Modify(j);
            }
            // When dqw.U() is true, the base preparation is skipped entirely.
            if (!dqw.U())
            {
                base.PrepareQuery();
            }
        }

        /// <summary>
        /// Each branch returns as soon as it matches, so the order of the tests decides which path
        /// a query takes, and FetchFromDatabase is the last resort.
        /// </summary>
        protected internal override EvdeFen.Sql.IResultSet CreateResultSet()
        {
            // The flag is computed once from v and used again in the auto-cache test further down,
            // so a schema-only query never triggers replication.
            bool isSchemaOnly = CacheRules.j(v);
            if (isSchemaOnly)
            {
                // HasFunctionTable also looks through nested subqueries. The stored procedure path
                // applies only when the top-level table is named ExecSp, and a null result falls
                // through to the later tests.
                if (HasFunctionTable(j.GetSelect()))
                {
                    if (j.GetSelect() != null && j.GetSelect().GetTable() != null && StringUtilities.UX("ExecSp", j.GetSelect().GetTable().GetName()))
                    {
                        EvdeFen.Sql.IResultSet procedureResult = ExecuteStoredProcedure();
                        if (procedureResult != null)
                        {
                            return procedureResult;
                        }
                    }
                }
                else if (!d.tZ(EvdeFen.Sql.DbOptions.SupportSchemaOnlyQuery, false))
                {
                    // A query without a table is accepted only when every column is a constant.
                    // The first column that is not a constant raises the error below.
                    if (j.GetSelect() != null && j.GetSelect().GetTableName().Equals(""))
                    {
                        //Select 1=1, NULL A, NOW() Dt
                        foreach (EvdeFen.Sql.SqlColumn column in j.GetSelect().GetColumns())
                        {
                            if (!EvdeFen.Sql.SqlUtilities.IsConstantColumn(column))
                            {
                                throw ErrorMessages.g("Core", ErrorMessages.k("The table name is not specified.", new object[0]), new object[0]);
                            }
                        }
                        // A result with no columns and no rows serves as the metadata source for
                        // the executor that is built below.
                        EvdeFen.Sql.IResultSet emptyResult = new ResultSetFactory(d, null).H(new EvdeFen.Sql.ColumnInfo[0], new global::ItemList<ScratchBuffer>()).X();
                        QueryOptions options = new QueryOptions(d, null, new EvdeFen.Sql.ColumnInfo[0]);
                        options.d(EvdeFen.Sql.DbOptions.SourceResolvesFunctions, "Disable");

                        // The executor is configured through U, P and q(false) before O() is
                        // called, and the executor itself is returned as the result set.
                        SqlStatementExecutor executor = new SqlStatementExecutor(d, j.GetStatement(), emptyResult);
                        executor.U(new MetadataAdapter(emptyResult.GetMetadata()));
                        executor.P(options);
                        executor.q(false);
                        executor.O();

                        return executor;
                    }
                    else
                    {
                        EvdeFen.Sql.SqlParser parser = j;
                        {
                            // The column list is configured with the FlexibleSchema option
                            // (default false), whether the statement is a join, and the
                            // PseudoColumns connection property before any column is resolved.
                            ColumnListBuilder columnList = new ColumnListBuilder(d.tZ(EvdeFen.Sql.DbOptions.FlexibleSchema, false));
                            columnList.X(parser.GetStatement().IsJoinQuery());
                            columnList.H(d.GetConnectionProperty("PseudoColumns"));
                            {
                                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = parser.GetStatement().GetColumns();
                                {
                                    ColumnResolver resolver = P(d, parser.GetStatement());
                                    // Each column is resolved into columnList in turn. A stored
                                    // error is thrown right after the column that caused it, so
                                    // resolution stops at the first failure.
                                    for (int index = 0; index < columns.Size(); index++)
                                    {
                                        resolver.b(columns.Get(index), columnList);
                                        if (columnList.H() != null)
                                        {
                                            throw columnList.H();
                                        }
                                    }
                                    // With no dqs, an empty result is built from the resolved
                                    // column list through dqp. Otherwise the parser, the list and
                                    // dqs are handed to the factory.
                                    if (dqs == null)
                                    {
                                        return new ResultSetFactory(dqp, null).H(columnList.X().U(), new global::ItemList<ScratchBuffer>()).X();
                                    }
                                    else
                                    {
                                        return new ResultSetFactory(d, null).H(j, columnList.X(), null, dqs);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // This test looks only at the top-level FROM table, unlike HasFunctionTable. The
            // created statement is kept in dqq.
            if (!dqw.U() && IsFunctionTableQuery(j))
            {
                EvdeFen.Sql.IDataAccess dataAccess = new DataAccessFactory(dqp, d.LQ());
                dqq = dataAccess.CreateStatement(new EvdeFen.Sql.SQLQuery(j, s(), null, null));
                return dataAccess.ExecuteQuery(dqq, x, P());
            }
            // The parser used here has its asterisk already expanded through GetParser, and K is
            // applied to the parameterized statement before the metadata result is built.
            if (H)
            {
                EvdeFen.Sql.SqlParser expandedParser = GetParser();
                ParameterizedStatement statement = new ParameterizedStatement(d, expandedParser.GetStatement(), new ItemList<PropertyBag>());
                statement.Bw(K);
                return new ResultSetFactory(d, statement).X(new ParameterMetadataSource(), expandedParser.GetStatement(), true).X();
            }
            string userViewsSchema = dqp.GetConnectionProperty("UserViewsSchemaName");
            // When StringUtilities.og is true for the connection property value, the schema name
            // "UserViews" is used instead.
            if (StringUtilities.og(userViewsSchema))
            {
                userViewsSchema = "UserViews";
            }
            UserViewTableVisitor userViewVisitor = new UserViewTableVisitor(userViewsSchema);
            // The visitor walks every table in j, and its found flag is read later to keep queries
            // over user views off the auto-cache path.
            userViewVisitor.Modify(j);
            // This is the same no-table test as in IsCacheable. A UNION goes to the live fetch,
            // and any other no-table SELECT is answered by DataAccessWrapper.
            if (!dqw.U() && !d.tZ(EvdeFen.Sql.DbOptions.SupportNoTableQuery, false) && j.GetSelect() != null)
            {
                if (j.GetSelect().GetTable() == null || EvdeFen.Sql.SqlUtilities.IsNoTable(j.GetSelect().GetTable().GetName()))
                {
                    if (j.GetStatement() is EvdeFen.Sql.SqlSelectUnionStatement)
                    {
                        return FetchFromDatabase();
                    }
                    else
                    {
                        return new DataAccessWrapper(d, null).V(j);
                    }
                }
            }
            // The auto-cache path needs all three conditions: the query is not schema-only, no
            // user-view table was found, and CacheMode was resolved to 2.
            if (!isSchemaOnly && !userViewVisitor.IsUserViewFound() && CacheMode == 2)
            {
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlTable> sourceTables = EvdeFen.Sql.SqlUtilities.GetSourceTables(j.GetStatement());
                // Every source table is replicated before the cached query runs. Any exception is
                // wrapped in a message that tells the user to delete the cache or disable
                // AutoCache, and it keeps the original exception and its text.
                try
                {
                    for (int replicateIndex = 0; replicateIndex < sourceTables.Size(); replicateIndex++)
                    {
                        ReplicateTable(sourceTables.Get(replicateIndex));
                    }
                }
                catch (Exception ex)
                {
                    throw ErrorMessages.O("QueryStatement", "AutoCache execution failed. Please delete the cache data or disable AutoCache and try again. Error:{0}", ex, new object[] { StringUtilities.eL(ex) });
                }
                CacheQueryBuilder cacheQuery = new CacheQueryBuilder();
                // A clone is rewritten for the cache so that j keeps the original column names and
                // aliases, which are needed for the labels below.
                EvdeFen.Sql.SqlParser cacheParser = (EvdeFen.Sql.SqlParser)j.Clone();
                CacheConnectionInfo cacheInfo = CacheConnectionInfo.b(d.LD(), null, null);
                int tableCount = sourceTables.Size();

                KeyValueMap<string, string> aliases = new KeyValueMap<string, string>();
                KeyValueMap<string, EvdeFen.Sql.ColumnInfo> columnsByAlias = new KeyValueMap<string, EvdeFen.Sql.ColumnInfo>();
                ColumnCacheIndex cacheIndex = new ColumnCacheIndex();
                // For every column of every source table, a generated alias is stored twice: under
                // the key built from "FullName[Column]" and as the lookup for the column's
                // metadata. cacheIndex records the same table-column-alias mapping so it can
                // rewrite the clone.
                for (int tableIndex = 0; tableIndex < tableCount; tableIndex++)
                {
                    EvdeFen.Sql.SqlTable table = sourceTables.Get(tableIndex);
                    TableMetadata tableMetadata = ConnectionHelper.C(d, table.GetCatalog(), table.GetSchema(), table.GetName());
                    for (int columnCount = tableMetadata.j(), columnIndex = 0; columnIndex < columnCount; columnIndex++)
                    {
                        EvdeFen.Sql.ColumnInfo columnInfo = tableMetadata.N(columnIndex);
                        string alias = AliasGenerator.q(aliases, table, columnInfo.GetColumnName(), cacheInfo.ehh, !cacheInfo.D);
                        string key = StringUtilities.oP(table.GetFullName() + "[" + columnInfo.GetColumnName() + "]");
                        aliases.A(key, alias);
                        columnsByAlias.A(alias, columnInfo);
                        cacheIndex.U(table.GetCatalog(), table.GetSchema(), table.GetName(), columnInfo.GetColumnName());
                        cacheIndex.q(table.GetCatalog(), table.GetSchema(), table.GetName(), columnInfo.GetColumnName(), alias);
                    }
                }
                // The alias mapping is applied to the clone before CacheOptions(1) and before the
                // clone is passed to cacheQuery.
                cacheIndex.Modify(cacheParser);
                CacheOptions cacheOptions = new CacheOptions();
                cacheOptions.C(1);
                cacheOptions.Modify(cacheParser);
                // The cache query is configured with dqp, the rewritten clone, F(1), iK() and
                // d.QS(false) before Mf runs it with x.
                cacheQuery.k(dqp);
                cacheQuery.ML(cacheParser);
                cacheQuery.F(1);
                cacheQuery.iK();
                cacheQuery.A(d.QS(false));
                EvdeFen.Sql.IResultSet cachedResult = cacheQuery.Mf(x);
                EvdeFen.Sql.ColumnInfo[] cachedColumns = cachedResult.GetMetadata(), resultColumns;
                int cachedColumnCount = cachedColumns.Length, columnPosition = 0;
                resultColumns = new EvdeFen.Sql.ColumnInfo[cachedColumnCount];
                EvdeFen.Sql.SqlParser selectParser = j;
                // Expanding the asterisk makes the select list line up with the cached columns by
                // position. For example, SELECT * over a three-column table yields three select
                // columns for three cached columns.
                if (j.GetSelect() != null && j.GetSelect().IsAsteriskQuery())
                {
                    selectParser = AsteriskExpander.F(j, this);
                }
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns = selectParser.GetStatement().GetColumns();
                // Columns are paired by position, with the cached result's column count as the
                // loop bound.
                for (; columnPosition < cachedColumnCount; columnPosition++)
                {
                    EvdeFen.Sql.SqlColumn selectColumn = selectColumns.Get(columnPosition);
                    EvdeFen.Sql.ColumnInfo cachedColumn = cachedColumns[columnPosition];
                    EvdeFen.Sql.ColumnInfo sourceColumn = columnsByAlias.I(cachedColumn.GetColumnName());
                    // When the cached column name is not one of the generated aliases, such as a
                    // computed expression, its metadata comes from the cached column with no
                    // table. Otherwise the source column supplies the table name, and the table
                    // alias comes from the select column's table when it has one.
                    if (sourceColumn == null)
                    {
                        string label = selectColumn.HasAlias() ? selectColumn.GetAlias() : selectColumn.GetColumnName();
                        resultColumns[columnPosition] = EvdeFen.Sql.MetaInfo.CreateFrom(columnPosition, null, null, selectColumn.GetColumnName(), label, cachedColumn);
                    }
                    else
                    {
                        string label = selectColumn.HasAlias() ? selectColumn.GetAlias() : selectColumn.GetColumnName();
                        string tableAlias = selectColumn.GetTable() == null ? sourceColumn.GetTableName() : selectColumn.GetTable().GetAlias();
                        resultColumns[columnPosition] = EvdeFen.Sql.MetaInfo.CreateFrom(columnPosition, sourceColumn.GetTableName(), tableAlias, selectColumn.GetColumnName(), label, sourceColumn);
                    }
                }
                // The cached rows are returned under the rebuilt metadata, so callers see the
                // original names and labels and not the generated aliases.
                return new CachedResultSet(d, cachedResult, resultColumns);
            }
            return FetchFromDatabase();
        }

        public override void ApplyStatement(EvdeFen.Sql.SqlParser parser)
        {
            // Only delegates to the base class; CachedQuery.RewriteQuery calls this as its first
            // rewrite step.
            base.ApplyStatement(parser);
        }

        /// <summary>
        /// Builds a REPLICATE statement for one table and runs it through a CacheReplicator bound
        /// to dqp. The result of Mf is discarded, so only an exception reports a failure.
        /// </summary>
        private void ReplicateTable(EvdeFen.Sql.SqlTable table)
        {
            EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
            EvdeFen.Sql.SqlReplicateStatement replicate = new EvdeFen.Sql.SqlReplicateStatement(null);
            replicate.SetTable(table);
            builder.SetStatement(replicate);
            CacheReplicator replicator = new CacheReplicator(false);
            replicator.k(dqp);
            replicator.ML(EvdeFen.Sql.SqlParser.Parse(builder.Build()));
            replicator.F(1);
            replicator.iK();
            //存在しなければ生成
            if (dqp.P(table.GetCatalog(), table.GetSchema(), table.GetName()).Length == 0 && replicator.a != null)
            {
                replicator.a.u = true;
            }
            //連携元接続情報から取得
            replicator.F = d.tD("CacheTolerance", 600);
            // The two replication settings are filled from d.Lw() only when they are empty, so
            // values that are already set stay as they are.
            if (replicator.a != null && StringUtilities.og(replicator.a.ehf))
            {
                replicator.a.ehf = d.Lw().W();
            }
            if (replicator.a != null && StringUtilities.og(replicator.a.R))
            {
                replicator.a.R = d.Lw().X();
            }
            replicator.Mf(new EvdeFen.Sql.QueryParameterCollection()); //パラメータはレプリケート用ストアドプロシージャのため、空
        }

        protected internal EvdeFen.Sql.SqlParser GetParser()
        {
            return PrepareParser(null);
        }

        /// <summary>
        /// ix() runs first. The returned parser is j itself unless the SELECT uses an asterisk, in
        /// which case it is an expanded parser from AsteriskExpander.
        /// </summary>
        protected internal EvdeFen.Sql.SqlParser PrepareParser(string option)
        {
            ix();
            EvdeFen.Sql.SqlParser parser = j;
            if (j.GetSelect() != null && j.GetSelect().IsAsteriskQuery())
            {
                parser = AsteriskExpander.F(j, this);
            }
            return parser;
        }

        /// <summary>
        /// Only an ExecSp function table sets dqs, from the function's first argument, and an
        /// ExecSp without arguments raises an error. In every case the call ends with
        /// StoredProcedureSource.q using whatever dqs holds.
        /// </summary>
        private EvdeFen.Sql.IResultSet ExecuteStoredProcedure()
        {
            if (j.GetSelect() != null)
            {
                EvdeFen.Sql.SqlTable table = j.GetSelect().GetTable();
                if (table != null && table.IsFunctionValueTable() && StringUtilities.UX("ExecSp", table.GetName()))
                {
                    EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> values = table.GetTableValueFunction().GetValues();
                    if (values != null && values.Size() > 0)
                    {
                        dqs = StoredProcedureSource.e(values.Get(0));
                    }
                    else
                    {
                        throw ErrorMessages.g("ExecSP", "There are no parameters specified in the ExecSP TableValueFunction.", new object[0]);
                    }
                }
            }
            return StoredProcedureSource.q(dqp, j, dqs);
        }

        /// <summary>
        /// Follows only the FROM table at each level. For example, SELECT * FROM (SELECT * FROM
        /// (SELECT * FROM f(1))) returns true after two recursive steps, and a query without a
        /// table returns false.
        /// </summary>
        private static bool HasFunctionTable(EvdeFen.Sql.SqlQueryStatement query)
        {
            if (query != null)
            {
                EvdeFen.Sql.SqlTable table = query.GetTable();
                if (table != null)
                {
                    if (table.IsNestedQueryTable())
                    {
                        return HasFunctionTable(table.GetQuery());
                    }
                    if (table.IsFunctionValueTable())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the top-level FROM table only, so a function table inside a subquery returns
        /// false here.
        /// </summary>
        private static bool IsFunctionTableQuery(EvdeFen.Sql.SqlParser parser)
        {
            if (parser.GetSelect() != null)
            {
                EvdeFen.Sql.SqlTable table = parser.GetSelect().GetTable();
                if (table != null && table.IsFunctionValueTable())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Records whether any table visited by Modify is in the user-views schema, and leaves the
        /// tables unchanged.
        /// </summary>
        internal sealed class UserViewTableVisitor : EvdeFen.Sql.SqlModifier
        {
            private bool found;
            private string schemaName;
            public UserViewTableVisitor(string userViewsSchema)
            {
                schemaName = userViewsSchema;
                found = false;
            }

            public bool IsUserViewFound()
            {
                return found;
            }

            /// <summary>
            /// Once set, found stays true, and the base visit keeps the traversal going over every
            /// table.
            /// </summary>
            protected override EvdeFen.Sql.SqlTable Visit(EvdeFen.Sql.SqlTable table)
            {
                if (StringUtilities.UX(table.GetSchema(), schemaName))
                {
                    found = true;
                }
                return base.Visit(table);
            }
        }
    }

    /// <summary>
    /// Adds the live fetch, statement rewriting and table column metadata on top of the result-set
    /// selection in CachedQueryBase.
    /// </summary>
    internal class CachedQuery : CachedQueryBase
    {
        protected internal override void PrepareQuery()
        {
            // The base preparation runs first, so the cache mode and the SelectModifier change are
            // in place before the schema work here.
            base.PrepareQuery();
            if (!dqw.U())
            {
                // Applies only to SELECT, INSERT, UPDATE, DELETE, UPSERT and GetDeleted
                // statements, and nothing runs when dqw.U() is true.
                if (j.GetSelect() != null || j.GetInsert() != null || j.GetUpdate() != null || j.GetDelete() != null || j.GetUpsert() != null || j.GetGetDeleted() != null)
                {
                    new SchemaModifier(d).Modify(j);
                    EvdeFen.Sql.IDataAccess dataAccess = T();
                    KeyValueMap<string, TableMetadata> tableColumns = new KeyValueMap<string, TableMetadata>();
                    // Walks the chain from T() through GetNext(). Column metadata is read only
                    // once a MetadataReader is found, and the break stops the walk after the first
                    // one.
                    for (; dataAccess != null; dataAccess = dataAccess.GetNext())
                    {
                        if (dataAccess is MetadataReader)
                        {
                            try
                            {
                                MetadataReader reader = new MetadataReader(d, null);
                                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlTable> sourceTables = EvdeFen.Sql.SqlUtilities.GetSourceTables(j.GetStatement());
                                if (sourceTables != null)
                                {
                                    foreach (EvdeFen.Sql.SqlTable table in sourceTables)
                                    {
                                        EvdeFen.Sql.ColumnInfo[] columns = reader.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName(), null);
                                        if (columns != null)
                                        {
                                            // Entries are keyed by the table name alone, without
                                            // catalog or schema, and tables that return null
                                            // columns are left out.
                                            tableColumns.A(table.GetName(), new TableMetadata(columns));
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            break;
                        }
                    }
                    // Runs even when no MetadataReader was found, in which case it gets an empty
                    // map.
                    new TableColumnsModifier(d, tableColumns).Modify(j);
                }
            }
        }

        protected internal override EvdeFen.Sql.IResultSet ProcessResult(EvdeFen.Sql.IResultSet result)
        {
            // The base processing runs first, then dqs, j and the processed result are passed to
            // d.Lv().R before the result is returned.
            result = base.ProcessResult(result);
            d.Lv().R(dqs, j, result);
            return result;
        }

        protected internal override EvdeFen.Sql.IResultSet FetchFromDatabase()
        {
            // The prepared statement in dqq is reused only when a is set and dqq's original query
            // text matches j's per StringUtilities.UX. Otherwise a new one is built.
            int limit = P();
            EvdeFen.Sql.IDataAccess dataAccess = T();
            if (dqq != null && a != null && StringUtilities.UX(dqq.GetQuery().GetQuery().GetOriginal(), j.GetOriginal()))
            {
                return dataAccess.ExecuteQuery(dqq, x, limit);
            }
            EvdeFen.Sql.SQLQuery query = new EvdeFen.Sql.SQLQuery(j, s(), null, null);
            // With EnableCachedQueryMetadata (default false), the value of z() is attached under
            // "DataMetadata" before the statement is created.
            if (dqp.tZ(EvdeFen.Sql.DbOptions.EnableCachedQueryMetadata, false))
            {
                KeyValueMap<string, object> settings = new KeyValueMap<string, object>();
                settings.A("DataMetadata", z());
                query.SetSettings(settings);
            }
            // The new statement is stored in dqq so that a later call with the same query text can
            // reuse it.
            dqq = wK(dataAccess, query);
            return dataAccess.ExecuteQuery(dqq, x, limit);
        }

        /// <summary>
        /// Returns true when any step changed the statement. Steps run in order: semantic check,
        /// ApplyStatement, asterisk expansion, constant-criteria folding, the zero-limit check,
        /// then the base rewrite.
        /// </summary>
        public override bool RewriteQuery()
        {
            bool changed = false;
            if (j.GetSelect() != null)
            {
                EvdeFen.Sql.SqlUtilities.CheckQuerySemantic(j.GetSelect());
            }
            // Keeps the statement reference so that a later replacement can be detected by
            // identity.
            EvdeFen.Sql.SqlStatement originalStatement = j.GetStatement();
            ApplyStatement(j);
            // Expansion needs a named dqs that is not a function table, the ExpandAsteriskColumn
            // option (default false) and dqw.U() being false, and the result is applied only when
            // it differs from j.
            if (dqs != null && !StringUtilities.og(dqs.GetName()) && !dqs.IsFunctionValueTable() && d.tZ(EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, false) && !dqw.U())
            {
                EvdeFen.Sql.SqlParser expanded = AsteriskExpander.F(j, this);
                if (!expanded.Equals(j))
                {
                    changed = true;
                    O(expanded);
                }
            }
            // A constant WHERE is folded. For example, WHERE 1=0 evaluates to false and sets v to
            // 2, while WHERE 1=1 evaluates to true and removes the criteria.
            if (CanEvaluateCriteria())
            {
                EvdeFen.Sql.SqlValue criteriaValue = j.GetSelect().GetCriteria().Evaluate();
                if (criteriaValue.GetValueType() == EvdeFen.Sql.SqlValueType.BOOLEAN)
                {
                    if (!criteriaValue.GetValueAsBool(true))
                    {
                        v = 2;
                    }
                    else
                    {
                        j.GetSelect().SetCriteria(null);
                        O(j);
                        changed = true;
                    }
                }
            }
            if (j.GetSelect() != null && j.GetSelect().GetLimit() == 0)
            {
                // LIMIT 0 sets v to the same value that a false constant WHERE sets.
                v = 2;
            }
            // This compares references, so ee() runs only when the statement object itself was
            // replaced, not when it was changed in place.
            if (originalStatement != j.GetStatement())
            {
                changed = true;
                ee();
            }
            // The base rewrite always runs, and its result is combined with OR so that an earlier
            // change is not lost.
            changed |= base.RewriteQuery();
            return changed;
        }

        /// <summary>
        /// Mirrors the no-table test in CreateResultSet: a SELECT without a real table is reported
        /// as not cacheable when the source lacks SupportNoTableQuery and dqw.U() is false.
        /// </summary>
        public override bool IsCacheable()
        {
            bool supportsNoTable = d.tZ(EvdeFen.Sql.DbOptions.SupportNoTableQuery, false);
            if (!dqw.U() && !supportsNoTable && j.GetSelect() != null)
            {
                if (j.GetSelect().GetTable() == null || EvdeFen.Sql.SqlUtilities.IsNoTable(j.GetSelect().GetTable().GetName()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Folding is allowed only when AllowEvaluateCriteria is on (default true), a WHERE exists,
        /// the resolved FROM table is not a function table, and the criteria report themselves as
        /// evaluatable.
        /// </summary>
        private bool CanEvaluateCriteria()
        {
            if (!d.tZ(EvdeFen.Sql.DbOptions.AllowEvaluateCriteria, true))
            {
                return false;
            }
            EvdeFen.Sql.SqlQueryStatement select = j.GetSelect();
            if (select == null || select.GetCriteria() == null)
            {
                return false;
            }
            if (select.GetTable() != null && select.GetTable().Resolve() != null && select.GetTable().Resolve().IsFunctionValueTable())
            {
                return false;
            }
            if (select.GetCriteria().IsEvaluatable())
            {
                return true;
            }
            return false;
        }
    }
}
