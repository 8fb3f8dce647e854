/*
 * Turns a parsed SQL SELECT on one table into a GraphQL-style query and JSON request, driven by
 * "other:" extra info on the table and its columns. The constructor captures the statement,
 * connection, table and schema, and ties the page-size and pagination-object maps to the state
 * store so they carry over between pages. Prepare runs BuildQuery only for SELECT: it resolves the
 * path, records pagination levels, and adds a field per selected column. It also records ORDER BY
 * and WHERE parts it cannot send in ClauseItems for the evaluator, and calls EmitColumn once per
 * pagination level. Subclasses supply GetPageLimit and EmitColumn, and ToJson belongs after
 * Prepare.
 */
using System;
namespace ShopifyConnector
{
    internal abstract class SqlJsonQueryBuilder
    {
        protected ConnectionInfo Connection;
        protected ResultSet StateStore;
        protected EvdeFen.Sql.SqlStatement Statement;
        protected EvdeFen.Sql.StatementType StatementKind;
        protected EvdeFen.Sql.TableInfo Table;
        protected ColumnSetInfo Schema;
        /// <summary>
        /// Page size per pagination depth, where 1 is the first paginated object on the path. With
        /// a state store this is the instance kept there, so sizes computed once are reused.
        /// </summary>
        protected Dictionary2<int, int> PageSizesByDepth;
        protected ItemList<Polynomial> PageSizeWeights;
        protected Dictionary2<int, PaginationInfo> PaginationObjects;
        protected GraphQueryWriter QueryBuilder = new GraphQueryWriter();
        /// <summary>
        /// Maps each path level to the path down to that level, including the "/edges/node" step;
        /// AddColumnPath builds column paths from it.
        /// </summary>
        protected Dictionary2<int, string> PathsByDepth = new Dictionary2<int, string>();
        /// <summary>
        /// Maps each path level to the path ending at that level's object name, before any
        /// "/edges/node" step; this map is handed to the condition compiler.
        /// </summary>
        protected Dictionary2<int, string> PathsByIndex = new Dictionary2<int, string>();
        /// <summary>
        /// Maps each pagination depth to the path of its paginated object; only parts named in the
        /// pagination settings get an entry.
        /// </summary>
        protected Dictionary2<int, string> PaginationPaths = new Dictionary2<int, string>();
        protected Dictionary2<string, string> PathsByColumn = new Dictionary2<string, string>();
        /// <summary>
        /// Clauses the remote query cannot apply, grouped by rank; PagingQueryEvaluator reads them
        /// through GetClauses.
        /// </summary>
        protected Dictionary2<EvdeFen.Sql.OperationRank, ItemList<object>> ClauseItems = new Dictionary2<EvdeFen.Sql.OperationRank, ItemList<object>>();
        private string currentPath;
        private readonly ItemList<string> selectedPaths = new ItemList<string>();
        private readonly ItemList<string> paginationPathList = new ItemList<string>();
        protected readonly JsonBuilder Json;
        /// <summary>
        /// The connection must be a ConnectionInfo or the cast throws. With a state store, any map
        /// missing there is created and stored, so builders for later pages get the same instances.
        /// Without one, fresh maps last only for this builder.
        /// </summary>
        public SqlJsonQueryBuilder(QueryContext context)
        {
            Statement = context.GetParser().GetStatement();
            StatementKind = context.GetParser().GetStatementType();
            Connection = (ConnectionInfo)(context.GetConnection());
            StateStore = context.GetStateStore();
            Json = new JsonBuilder();
            Json.e(false);
            string tableName = Statement.GetTableName();
            Table = ColumnInfoHelper.X(context.GetConnection(), null, null, tableName, true, false);
            Schema = ColumnInfoHelper.eO(context.GetConnection(), tableName);
            if (context.GetStateStore() != null)
            {
                PageSizesByDepth = (Dictionary2<int, int>)(ColumnInfoHelper.eL(context.GetStateStore(), "PaginationDepthToPageSizesMap"));
                if (PageSizesByDepth == null)
                {
                    PageSizesByDepth = new Dictionary2<int, int>();
                    ColumnInfoHelper.L(context.GetStateStore(), "PaginationDepthToPageSizesMap", PageSizesByDepth);
                }
                PaginationObjects = (Dictionary2<int, PaginationInfo>)(ColumnInfoHelper.eL(context.GetStateStore(), "PaginationDepthToPaginationObjectInfoMap"));
                if (PaginationObjects == null)
                {
                    PaginationObjects = new Dictionary2<int, PaginationInfo>();
                    ColumnInfoHelper.L(context.GetStateStore(), "PaginationDepthToPaginationObjectInfoMap", PaginationObjects);
                }
            }
            else
            {
                PageSizesByDepth = new Dictionary2<int, int>();
                PaginationObjects = new Dictionary2<int, PaginationInfo>();
            }
        }
        public abstract int GetPageLimit();
        /// <summary>
        /// For any other statement type nothing is built, so GetClauses returns an empty map and
        /// the query tree stays empty.
        /// </summary>
        public void Prepare()
        {
            if (StatementKind == EvdeFen.Sql.StatementType.SELECT)
            {
                this.BuildQuery();
            }
        }
        /// <summary>
        /// Receives the pagination path, its depth, the saved page token for that depth, and the
        /// same path with "... on" segments stripped.
        /// </summary>
        public abstract void EmitColumn(string p0, int p1, string p2, string p3);
        /// <summary>
        /// Order matters. BuildPaths fills PathsByDepth and PathsByIndex, which AddSelectedColumns
        /// and the condition compiler read. It also fills PaginationPaths, whose size decides how
        /// many page sizes are needed. Page sizes are filled only while PageSizesByDepth is empty,
        /// so the first page fixes them.
        /// </summary>
        public virtual void BuildQuery()
        {
            this.BuildPaths();
            AddSelectedColumns();
            if (((EvdeFen.Sql.SqlQueryStatement)(Statement)).GetOrderBy() != null)
            {
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlOrderSpec> orderSpecs = ((EvdeFen.Sql.SqlQueryStatement)(Statement)).GetOrderBy().GetEnumerator();
                try
                {
                    while (orderSpecs.MoveNext())
                    {
                        EvdeFen.Sql.SqlOrderSpec orderSpec;
                        orderSpec = orderSpecs.Current;
                        // Sort items the schema cannot sort on are recorded as OrderBy leftovers
                        // for the evaluator.
                        if (!CanOrderBy(orderSpec))
                        {
                            QueryHelper.AddClause(ClauseItems, EvdeFen.Sql.OperationRank.OrderBy, orderSpec);
                        }
                    }
                }
                finally
                {
                    if (orderSpecs != null)
                    {
                        ((System.IDisposable)(orderSpecs)).Dispose();
                    }
                }
            }
            if (Statement.GetCriteria() != null)
            {
                // The compiler gets the same PathsByIndex, QueryBuilder and Json as this builder,
                // and the operands it returns are recorded as Where leftovers.
                ConditionCompiler compiler = CreateCriteriaBuilder();
                compiler.SetIndexMap(PathsByIndex);
                compiler.SetPathWriter(QueryBuilder);
                compiler.SetVariableWriter(Json);
                compiler.Visit(Statement.GetCriteria(), false);
                QueryHelper.AddClauses(ClauseItems, EvdeFen.Sql.OperationRank.Where, compiler.GetOperands());
            }
            if (PaginationPaths.u() > 0)
            {
                if (PageSizesByDepth.u() == 0)
                {
                    string pageSizes = StringUtil.xo(Connection.GetConnectionProperty("PageSize"), Table.GetExtraInfo("other:pageSizes"));
                    if (!StringUtil.wy(pageSizes))
                    {
                        string[] sizes = StringUtil.Pq(pageSizes, ",");
                        for (int i = 0; i < sizes.Length; i++)
                        {
                            // Entry i goes to depth i + 1, so the first size listed belongs to the
                            // outermost paginated object; a non-numeric entry makes int.Parse
                            // throw FormatException.
                            PageSizesByDepth.h(i + 1, int.Parse(sizes[i]));
                        }
                    }
                    else
                    {
                        PageSizeWeights = CreatePageSizeWeights(PaginationPaths.u());
                        int limit;
                        limit = GetPageLimit();
                        for (int i = 0; i < PageSizeWeights.vH(); i++)
                        {
                            int size;
                            // Each weight is evaluated at the page limit and cast to int, and
                            // results below 1 are raised to 1 so no level asks for zero rows.
                            size = (int)(PageSizeWeights.CW(i).Evaluate(limit));
                            if (size < 1)
                            {
                                size = 1;
                            }
                            PageSizesByDepth.h(i + 1, size);
                        }
                    }
                }
                Dictionary2<int, string> pageTokens;
                pageTokens = QueryHelper.GetPageTokens(StateStore);
                MapCursor cursor;
                cursor = PaginationPaths.R();
                while (cursor.rl())
                {
                    int index;
                    index = (int)(cursor.rN());
                    var path = PaginationPaths.I(index);
                    EmitColumn(path, index, pageTokens.I(index), QueryHelper.StripOnClauses(path));
                }
            }
        }
        /// <summary>
        /// Adds a field for each plain selected column at the level its other:depth names. Other
        /// columns, such as wildcards and formulas, are recorded as SelectListItem leftovers unless
        /// IsColumnIncluded accepts them. Then each level from the shallowest selected one up to
        /// the PathsByDepth.u() bound that has no selected column gets the first schema column at
        /// that level, so no such level is left without a field. With no plain column selected,
        /// minDepth stays Int32.MaxValue and the second loop does not run.
        /// </summary>
        private void AddSelectedColumns()
        {
            Dictionary2<int, bool> selectedDepths = new Dictionary2<int, bool>();
            int minDepth = Int32.MaxValue;
            EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columns = Statement.GetColumns().GetEnumerator();
            try
            {
                while (columns.MoveNext())
                {
                    EvdeFen.Sql.SqlColumn column;
                    column = columns.Current;
                    if (column is EvdeFen.Sql.SqlGeneralColumn && !(column is EvdeFen.Sql.SqlWildcardColumn))
                    {
                        EvdeFen.Sql.ColumnInfo info;
                        info = ColumnInfoHelper.ee(column.GetColumnName(), Schema);
                        int depth;
                        depth = StringUtil.xq(info.GetExtraInfo("other:depth"), PathsByDepth.u());
                        minDepth = System.Math.Min(depth, minDepth);
                        selectedDepths.h(depth, true);
                        AddColumnPath(info);
                    }
                    else
                    {
                        if (!this.IsColumnIncluded(column))
                        {
                            QueryHelper.AddClause(ClauseItems, EvdeFen.Sql.OperationRank.SelectListItem, column);
                        }
                    }
                }
            }
            finally
            {
                if (columns != null)
                {
                    ((System.IDisposable)(columns)).Dispose();
                }
            }
            for (int level = minDepth; level <= PathsByDepth.u(); level++)
            {
                if (!selectedDepths.ContainsKey(level))
                {
                    EvdeFen.Sql.ColumnInfo[] allColumns;
                    allColumns = Schema.c();
                    for (int i = 0; i < allColumns.Length; i++)
                    {
                        EvdeFen.Sql.ColumnInfo candidate;
                        candidate = allColumns[i];
                        int candidateDepth;
                        candidateDepth = StringUtil.xq(candidate.GetExtraInfo("other:depth"), PathsByDepth.u());
                        if (candidateDepth == level)
                        {
                            AddColumnPath(candidate);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Accepts every column by default, so no SelectListItem leftovers are recorded unless a
        /// subclass overrides it.
        /// </summary>
        public virtual bool IsColumnIncluded(EvdeFen.Sql.SqlColumn column)
        {
            bool included = true;
            return included;
        }
        public virtual bool CanOrderBy(EvdeFen.Sql.SqlOrderSpec orderSpec)
        {
            // A sort column not in the schema (an alias, a position) is not sent: the row filter applies it.
            EvdeFen.Sql.ColumnInfo column = Schema.f(orderSpec.GetResolvedColumnName());
            bool supported = column != null && !StringUtil.wy(column.GetExtraInfo("other:orderBy"));
            return supported;
        }
        /// <summary>
        /// Called in ResolvePath and again in BuildQuery whenever there is a WHERE clause; each
        /// call returns a new compiler over Schema by default.
        /// </summary>
        protected virtual ConditionCompiler CreateCriteriaBuilder()
        {
            ConditionCompiler compiler = new ConditionCompiler(Schema);
            return compiler;
        }
        public Dictionary2<EvdeFen.Sql.OperationRank, ItemList<object>> GetClauses()
        {
            Dictionary2<EvdeFen.Sql.OperationRank, ItemList<object>> clauses = this.ClauseItems;
            return clauses;
        }
        /// <summary>
        /// Meant to follow Prepare; each call writes the current query text under "/json/query"
        /// again.
        /// </summary>
        public string ToJson()
        {
            Json.u("/json/query", QueryBuilder.ToString(), JsonFormatter<JsonFormat>.Q);
            string json = Json.ToString();
            return json;
        }
        public ItemList<string> GetSelectedPaths()
        {
            ItemList<string> paths = this.selectedPaths;
            return paths;
        }
        public Dictionary2<string, string> GetPathsByColumn()
        {
            Dictionary2<string, string> paths = this.PathsByColumn;
            return paths;
        }
        public EvdeFen.Sql.TableInfo GetTableInfo()
        {
            EvdeFen.Sql.TableInfo table = Table;
            return table;
        }
        /// <summary>
        /// Throws ApiWrapperException when other:possiblePaths is missing. With a WHERE clause,
        /// ResolveFilter on the parsed settings is weighed against the "path" entry through
        /// StringUtil.xo. Without one, the "path" entry is used directly.
        /// </summary>
        private string ResolvePath()
        {
            string possiblePaths = Table.GetExtraInfo("other:possiblePaths");
            if (StringUtil.wy(possiblePaths))
            {
                throw new ApiWrapperException("The 'other:possiblePaths' table info is not specified.");
            }
            DataRecord pathInfo = QueryHelper.ParsePathInfo(possiblePaths);
            string defaultPath = StringUtil.xo(pathInfo.WJ("path"), "");
            string path;
            if (Statement.GetCriteria() != null)
            {
                path = StringUtil.xo(CreateCriteriaBuilder().ResolveFilter(Statement.GetCriteria(), pathInfo), defaultPath);
            }
            else
            {
                path = defaultPath;
            }
            return path;
        }
        private void BuildPaths()
        {
            string path = this.ResolvePath();
            string[] parts = StringUtil.LG(path, true, "/");
            int paginationDepth = 1;
            int depth = 1;
            TextBuilder current = new TextBuilder();
            DataRecord paginationObjects;
            string paginationInfo = Table.GetExtraInfo("other:paginationObjects");
            if (!StringUtil.wy(paginationInfo))
            {
                paginationObjects = QueryHelper.ParsePathInfo(paginationInfo);
            }
            else
            {
                paginationObjects = PathInfoFactory.w();
            }
            // Each pass handles one object level. When the part after the name is "edges", the two
            // parts after the name are skipped and "/edges/node" is written in their place. For
            // parts orders, edges, node, lineItems, edges, node, the loop runs only at i = 0 and i
            // = 3, giving levels 1 and 2 in PathsByIndex and PathsByDepth.
            for (int i = 0; i < parts.Length; )
            {
                current.rW(parts[i]);
                PathsByIndex.h(depth, current.ToString());
                // Pagination depth counts only paginated parts, so it can lag behind depth: if
                // only lineItems is paginated, it gets pagination depth 1 at level 2.
                if (HasPaginationObject(paginationObjects, parts[i]))
                {
                    PaginationPaths.h(paginationDepth, current.ToString());
                    this.paginationPathList.Add(current.ToString());
                    PaginationObjects.h(paginationDepth, QueryHelper.ReadPaginationInfo(paginationObjects, parts[i]));
                    paginationDepth++;
                }
                if (i + 1 < parts.Length && parts[i + 1].Equals("edges"))
                {
                    current.rW("/edges/node");
                    i += 3;
                }
                else
                {
                    i++;
                }
                PathsByDepth.h(depth, current.ToString());
                current.rW("/");
                depth++;
            }
            TextBuilder selected;
            selected = new TextBuilder();
            // selectedPaths gets one entry per kept part, each running up to that part, "edges"
            // and "node" included. "... on" type conditions are left out so the paths match the
            // response document.
            foreach (string part in parts)
            {
                if (StringUtil.wy(part) || part.StartsWith("... on"))
                {
                    continue;
                }
                selected.rW(part);
                this.selectedPaths.Add(selected.ToString());
                selected.rW("/");
            }
            // currentPath is the selected path without its trailing separator;
            // CreateResponseWithFields roots the tracker at "/json/data/" plus this value.
            if (selected.S(selected.h() - 1) == '/')
            {
                this.currentPath = ResourceMatcher.T(selected, 0, selected.h() - 1);
            }
            else
            {
                this.currentPath = selected.ToString();
            }
        }
        /// <summary>
        /// The other:pageSizeWeights setting is used only when it is present and there are at least
        /// two pagination levels; each entry goes through int.Parse. Otherwise count weights are
        /// built: the first is Polynomial(1, 1), and each later one is the previous minus
        /// Polynomial(1, 0).
        /// </summary>
        private ItemList<Polynomial> CreatePageSizeWeights(int count)
        {
            ItemList<Polynomial> weights = new ItemList<Polynomial>();
            string configured = this.Table.GetExtraInfo("other:pageSizeWeights");
            if (!StringUtil.wy(configured) && count > 1)
            {
                string[] values = StringUtil.Pq(configured, ":");
                foreach (string value in values)
                {
                    weights.Add(new Polynomial(int.Parse(value), 1));
                }
            }
            else
            {
                weights.Add(new Polynomial(1, 1));
                for (int i = 1; i < count; i++)
                {
                    Polynomial previous;
                    previous = weights.CW(i - 1);
                    weights.Add(previous.Subtract(new Polynomial(1, 0)));
                }
            }
            ItemList<Polynomial> result;
            result = weights;
            return result;
        }
        protected virtual void AddColumnPath(EvdeFen.Sql.ColumnInfo column)
        {
            // Mirror columns add neither a field nor a response mapping.
            bool mirror = StringUtil.xf(column.GetExtraInfo("other:mirror"), false);
            if (!mirror)
            {
                string columnName = column.GetColumnName();
                // The field path is the path of the column's level, then "/", then either
                // other:relativePath or the column name, as picked by StringUtil.xo.
                string path = PathsByDepth.I(StringUtil.xq(column.GetExtraInfo("other:depth"), PathsByDepth.u())) + "/" + StringUtil.xo(column.GetExtraInfo("other:relativePath"), columnName);
                if (!StringUtil.wy(column.GetExtraInfo("other:fragment")))
                {
                    string fragment = column.GetExtraInfo("other:fragment");
                    // The fragment name is element [1] of the pieces StringUtil.Pq makes from the
                    // fragment text. The spread goes under the field path, and the text is kept as
                    // the body. Any exception here, including a missing element, becomes an
                    // ApiException quoting the fragment text.
                    try
                    {
                        string fragmentName = StringUtil.Pq(fragment, " ")[1];
                        QueryBuilder.AddFragment(path + "/" + fragmentName);
                        QueryBuilder.AddFragmentBody(fragmentName, fragment);
                    }
                    catch (System.Exception)
                    {
                        throw new ApiException("", "The fragment other:other:fragment\"" + fragment + "\" is not correct.");
                    }
                }
                else
                {
                    QueryBuilder.AddQueryField(path);
                }
                this.PathsByColumn.h(QueryHelper.StripOnClauses(path), columnName);
            }
        }
        public string GetCurrentPath()
        {
            string path = this.currentPath;
            return path;
        }
        public ItemList<string> GetPaginationPaths()
        {
            ItemList<string> paths = this.paginationPathList;
            return paths;
        }
        /// <summary>
        /// A part counts as paginated when some key of the record starts with the part's name plus
        /// "."; "orders" matches "orders.cursorName" but not "ordersCount.cursorName".
        /// </summary>
        private static bool HasPaginationObject(DataRecord record, string name)
        {
            string[] keys = record.WU();
            foreach (string key in keys)
            {
                if (key.StartsWith(name + "."))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
