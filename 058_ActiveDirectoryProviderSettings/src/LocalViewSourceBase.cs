/*
 * Base for view sources that hold local views as a list of names with their SQL queries and answer
 * query-planning lookups against them. Subclasses fill ColumnNames and ViewQueries in EnsureLoaded
 * and persist changes in ApplyChange; each public lookup here calls EnsureLoaded first.
 * GetColumnMetadata works out a view's columns by running its query for one row, then caches them.
 * ExpandNestedQuery replaces a reference to a view with the view's parsed query as a nested
 * select. Create, alter and drop all go through ApplyChange with one of the three action codes.
 */
using System;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings
{
    internal abstract class LocalViewSourceBase : ViewSourceBase
    {
        /// <summary>
        /// View names, index-aligned with ViewQueries and ColumnInfoCache, and null until loaded.
        /// </summary>
        protected internal String[] ColumnNames = null;
        protected internal String[] ViewQueries = null;
        /// <summary>
        /// Per-view column metadata. The array gets one slot per view on first use, and each slot
        /// is filled only when that view is first asked for.
        /// </summary>
        protected internal ColumnInfo[][] ColumnInfoCache = null;
        protected internal CapabilityConnection Context = null;
        protected internal String CurrentSchema;
        protected internal bool HasSource = false;

        /// <summary>
        /// Action codes that CreateView, AlterView and DropView pass to ApplyChange.
        /// </summary>
        protected internal static readonly int ActionCreate = 0;
        protected internal static readonly int ActionAlter = 1;
        protected internal static readonly int ActionDrop = 2;

        protected internal abstract void EnsureLoaded();
        protected internal abstract bool ApplyChange(int action, String viewName, SqlQueryStatement statement);

        public LocalViewSourceBase(CapabilityConnection datasource)
        {
            this.Context = datasource;
        }

        public override void SetSchema(String schema)
        {
            this.CurrentSchema = schema;
        }

        public override string[] GetViewNames(String viewName)
        {
            this.EnsureLoaded();
            return this.ColumnNames;
        }

        /// <summary>
        /// Returns null in three cases: the table name is empty, the schema differs (ignoring case)
        /// from the one set by SetSchema, or no view has that name.
        /// </summary>
        public override ColumnInfo[] GetColumnMetadata(String catalog, String schema, String table)
        {
            this.EnsureLoaded();
            if (StringUtilities.IsNullOrEmpty(table))
            {
                return null;
            }
            if (!StringUtilities.EqualsIgnoreCase(schema, CurrentSchema))
            {
                return null;
            }
            int index = StringUtilities.IndexOfIgnoreCase(ColumnNames, table);
            if (index < 0)
            {
                return null;
            }
            // The cache is sized to the view count when it is created. JsonViewSource.ClearCache
            // resets it to null together with the names, so the sizes stay matched after a reload.
            if (ColumnInfoCache == null)
            {
                ColumnInfoCache = new ColumnInfo[ColumnNames.Length][];
            }
            ColumnInfo[] columns = ColumnInfoCache[index];
            if (columns == null)
            {
                // The first request for a view runs its query. Later requests return the cached
                // array, which is labelled with the catalog, schema and table of that first
                // request.
                ColumnInfo[] cols = this.GetViewColumns(ViewQueries[index]);
                columns = new ColumnInfo[cols.Length];
                // When identifiers are case-insensitive, catalog, schema, table and each column
                // alias pass through NormalizeIdentifier before being copied into the result.
                bool bCaseInsensitiveIdentifier = Context.Settings.CaseInsensitiveIdentifiers;
                if (bCaseInsensitiveIdentifier)
                {
                    catalog = StringUtilities.NormalizeIdentifier(catalog);
                    schema = StringUtilities.NormalizeIdentifier(schema);
                    table = StringUtilities.NormalizeIdentifier(table);
                }
                for (int i = 0; i < cols.Length; i++)
                {
                    ColumnInfo target = cols[i];
                    String columnName = target.GetColumnAlias();
                    if (bCaseInsensitiveIdentifier)
                    {
                        columnName = StringUtilities.NormalizeIdentifier(columnName);
                    }
                    // Each column keeps its type, size and flags from the query result, but gets
                    // the view's table name, and its alias becomes both its name and its label.
                    columns[i] = ColumnInfo.CreateFrom(target, target.GetOrdinal(), catalog, schema, table, table, columnName, columnName, target.GetDataType(), target.GetBinaryDataType(), target.GetColumnSize(), target.GetPrecision(), target.GetScale(), target.GetIsDbGenerated(), target.GetIsOwnedByDB(), target.GetIsHidden(), target.GetIsNullable(), target.GetIsReadonly(), target.GetIsKey(), target.GetIsAutoIncrement(), target.GetDescription(), target.GetReference());
                }
                ColumnInfoCache[index] = columns;
            }
            return columns;
        }

        public override SqlTable ExpandNestedQuery(SqlTable table, bool forceParse)
        {
            this.EnsureLoaded();
            // Without forceParse, a table in another schema is returned untouched. With forceParse
            // the schema check is skipped and only the name must match.
            if ((!forceParse ? !StringUtilities.EqualsIgnoreCase(table.GetSchema(), CurrentSchema) : false))
            {
                return table;
            }
            int index = StringUtilities.IndexOfIgnoreCase(ColumnNames, table.GetName());
            if (index < 0)
            {
                return table;
            }
            String query = ViewQueries[index];
            SqlParser sqlParser = this.ParseViewQuery(query);
            // The replacement keeps the table's catalog, schema, alias and join settings, carries
            // the view's select as a nested query, and takes a name prefixed with NESTED_QUERY, so
            // view "Users" becomes "NESTED_QUERYUsers".
            return new SqlTable(table.GetCatalog(), table.GetSchema(), "NESTED_QUERY" + table.GetName(), table.GetAlias(), table.GetJoin(), table.GetNestedJoin(), sqlParser.GetSelect(), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
        }

        public override bool IsDefined()
        {
            return HasSource;
        }

        public override bool CreateView(String viewName, SqlQueryStatement statement)
        {
            return ApplyChange(LocalViewSourceBase.ActionCreate, viewName, statement);
        }

        public override bool AlterView(String viewName, SqlQueryStatement statement)
        {
            return ApplyChange(LocalViewSourceBase.ActionAlter, viewName, statement);
        }

        public override bool DropView(String viewName)
        {
            return ApplyChange(LocalViewSourceBase.ActionDrop, viewName, null);
        }

        public void ResetState()
        {
        }

        private ColumnInfo[] GetViewColumns(String query)
        {
            IResultSet resultSet = null;
            CachedQuery cachedQuery = null;
            SqlParser sqlParser = this.ParseViewQuery(query);
            ItemList<ViewSourceBase> sources = new ItemList<ViewSourceBase>();
            sources.Add(this);
            // The rewriter runs in detection mode over this source alone. If the view's query
            // refers to any view of this source, the view is rejected instead of expanded.
            ViewRewriter rewriter = new ViewRewriter(true, false);
            rewriter.Rewrite(sources, sqlParser);
            if (rewriter.WasNestedModified())
            {
                throw ErrorMessages.Create("CustomizedSchemaDataContext", "The query \"{0}\" is an invalid user defined view's query. The query contains other user defined views.", new Object[] { query });
            }
            try
            {
                cachedQuery = new CachedQuery();
                cachedQuery.SetConnection(Context);
                cachedQuery.SetParser(sqlParser);
                // Only metadata is needed, so the query is limited to one row. The result set and
                // the query are closed in the finally block on success and on failure.
                cachedQuery.SetMaxRows(1);
                cachedQuery.Prepare();
                cachedQuery.SetQueryMode(2);
                resultSet = cachedQuery.Execute(new QueryParameterCollection());
                return resultSet.GetMetadata();
            }
            catch (ConnectorException ee)
            {
                throw ErrorMessages.CreateWithCause("CustomizedSchemaDataContext", "Retrieving view columns failed.", ee, new object[0]);
            }
            finally
            {
                if (resultSet != null)
                {
                    resultSet.Close();
                }
                if (cachedQuery != null)
                {
                    cachedQuery.Close();
                }
            }
        }

        private SqlParser ParseViewQuery(String query)
        {
            // A null query, a query that fails to parse and a non-SELECT query each raise a
            // ViewDefinition error that names the query.
            if (query == null)
            {
                throw ErrorMessages.Create("ViewDefinition", "The defined query is null.", new Object[0]);
            }
            SqlParser sqlParser = SqlParser.Parse(query);
            if (sqlParser.failedParseException != null)
            {
                throw ErrorMessages.Create("ViewDefinition", "Invalid view query. Query:{0}, Error:{1}", new Object[] { sqlParser.GetOriginal(), StringUtilities.GetExceptionMessage(sqlParser.failedParseException) });
            }
            if (sqlParser.GetSelect() == null)
            {
                throw ErrorMessages.Create("ViewDefinition", "The view query must be a select query. Query:{0}.", new Object[] { sqlParser.GetOriginal() });
            }
            return sqlParser;
        }
    }
}
