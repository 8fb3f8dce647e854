/*
 * Static helpers shared by SqlJsonQueryBuilder and the evaluators. Paging state lives in the state
 * store: UpdatePaginationDepth records a token per depth and the current depth, and GetPageTokens
 * keeps one token map there. A builder created for the next page therefore sees the tokens saved
 * by the previous one. The other helpers merge clause lists keyed by OperationRank, give response
 * paths the "/json/data/" prefix, parse the table's path settings, configure the PaginationTracker
 * that reads responses, and load per-object pagination settings.
 */
namespace ShopifyConnector
{
    internal class QueryHelper
    {
        /// <summary>
        /// Places the query text under "/json/query", the same location SqlJsonQueryBuilder.ToJson
        /// uses.
        /// </summary>
        public static string WrapAsJsonQuery(string query)
        {
            JsonBuilder builder;
            builder = new JsonBuilder();
            builder.u("/json/query", query, JsonFormatter<JsonFormat>.Q);
            string result;
            result = builder.ToString();
            return result;
        }
        /// <summary>
        /// Nothing is recorded when some formula column resolves to an aggregate function and there
        /// is no GROUP BY. A formula whose function fails to resolve counts as non-aggregate,
        /// because that exception is swallowed.
        /// </summary>
        public static void UpdatePaginationDepth(QueryContext context, string pageToken, int depth)
        {
            if (StringUtil.wy(pageToken))
            {
                return;
            }
            bool canPage;
            canPage = true;
            EvdeFen.Sql.SqlStatement statement;
            statement = context.GetParser().GetStatement();
            EvdeFen.Sql.IFunctionResolver resolver;
            resolver = context.GetConnection().GetFunctionResolver(statement);
            bool hasGroupBy;
            // Only a SELECT statement is checked for GROUP BY; any other statement counts as
            // having none.
            hasGroupBy = statement is EvdeFen.Sql.SqlSelectStatement && ((EvdeFen.Sql.SqlSelectStatement)(statement)).GetGroupBy().Size() > 0;
            EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columns = statement.GetColumns().GetEnumerator();
            try
            {
                while (columns.MoveNext())
                {
                    EvdeFen.Sql.SqlColumn column;
                    column = columns.Current;
                    if (column is EvdeFen.Sql.SqlFormulaColumn)
                    {
                        try
                        {
                            if (resolver.ResolveFunction((EvdeFen.Sql.SqlFormulaColumn)(column)).IsAggregateFunction() && !hasGroupBy)
                            {
                                canPage = false;
                            }
                        }
                        catch (System.Exception)
                        {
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
            if (canPage)
            {
                ResultSet stateStore;
                stateStore = context.GetStateStore();
                Dictionary2<int, string> pageTokens;
                pageTokens = GetPageTokens(stateStore);
                pageTokens.h(depth, pageToken);
                int previousDepth;
                previousDepth = StringUtil.xq((string)(ColumnInfoHelper.eL(stateStore, "PaginationDepth")), -1);
                // When the saved depth is greater than depth, every key above depth is collected;
                // e.g. a saved depth of 3 and a depth of 1 collect 2 and 3. The keys go into a
                // separate list and reach pageTokens.c only after the cursor walk ends, so the map
                // is not changed while it is being walked.
                if (previousDepth > depth)
                {
                    ItemList<int> deeperLevels;
                    deeperLevels = new ItemList<int>();
                    MapCursor cursor;
                    cursor = pageTokens.R();
                    while (cursor.rl())
                    {
                        int level;
                        level = (int)(cursor.rN());
                        if (level > depth)
                        {
                            deeperLevels.Add(level);
                        }
                    }
                    Enumerator<int> levels = deeperLevels.L();
                    try
                    {
                        while (levels.MoveNext())
                        {
                            int level;
                            level = levels.get_Current();
                            pageTokens.c(level);
                        }
                    }
                    finally
                    {
                        if (levels != null)
                        {
                            ((System.IDisposable)(levels)).Dispose();
                        }
                    }
                }
                // Stored as text and read back as previousDepth on the next call.
                ColumnInfoHelper.L(stateStore, "PaginationDepth", "" + depth);
                PageLog log;
                log = context.GetPageProvider();
                // The page provider receives depth and token joined by a colon, e.g. "2:" followed
                // by the token, so the context must have a page provider here.
                log.gx("" + depth + ":" + pageToken);
            }
        }
        /// <summary>
        /// With no state store, a fresh map is returned that nothing else holds, so tokens put into
        /// it are lost after the call. Otherwise the first call puts a new map into the state store
        /// and later calls return that same instance, so callers' changes persist.
        /// </summary>
        public static Dictionary2<int, string> GetPageTokens(ResultSet stateStore)
        {
            Dictionary2<int, string> tokens;
            if (stateStore == null)
            {
                Dictionary2<int, string> empty = new Dictionary2<int, string>();
                return empty;
            }
            tokens = (Dictionary2<int, string>)(ColumnInfoHelper.eL(stateStore, "PaginationDepthToPageTokens"));
            if (tokens == null)
            {
                tokens = new Dictionary2<int, string>();
                ColumnInfoHelper.L(stateStore, "PaginationDepthToPageTokens", tokens);
            }
            Dictionary2<int, string> result;
            result = tokens;
            return result;
        }
        /// <summary>
        /// Null items are ignored. The list for a rank is created on first use and written back
        /// under that rank, so later items of the same rank join it.
        /// </summary>
        public static void AddClause(Dictionary2<EvdeFen.Sql.OperationRank, ItemList<object>> clauses, EvdeFen.Sql.OperationRank rank, object item)
        {
            if (item != null)
            {
                ItemList<object> items;
                items = clauses.I(rank);
                if (items == null)
                {
                    items = new ItemList<object>();
                }
                items.Add(item);
                clauses.h(rank, items);
            }
        }
        /// <summary>
        /// Same as AddClause for a whole list; newItems must not be null.
        /// </summary>
        public static void AddClauses(Dictionary2<EvdeFen.Sql.OperationRank, ItemList<object>> clauses, EvdeFen.Sql.OperationRank rank, ItemList<object> newItems)
        {
            if (newItems.vH() > 0)
            {
                ItemList<object> items;
                items = clauses.I(rank);
                if (items == null)
                {
                    items = new ItemList<object>();
                }
                items.G((System.Collections.Generic.ICollection<object>)newItems);
                clauses.h(rank, items);
            }
        }
        /// <summary>
        /// Only the keys change: prefix "/json/data/" and key "orders/edges/node/id" give
        /// "/json/data/orders/edges/node/id" with the same value.
        /// </summary>
        public static StringMap PrefixKeys(string prefix, Dictionary2<string, string> values)
        {
            StringMap map;
            map = new StringMap();
            MapCursor cursor;
            cursor = values.R();
            while (cursor.rl())
            {
                string key;
                key = (string)(cursor.rN());
                map.y(prefix + key, values.I(key));
            }
            StringMap result;
            result = map;
            return result;
        }
        /// <summary>
        /// Returns a new list in the same order and leaves values as it is.
        /// </summary>
        public static ItemList<string> PrefixEach(string prefix, ItemList<string> values)
        {
            ItemList<string> prefixed;
            prefixed = new ItemList<string>(values.vH());
            Enumerator<string> valueEnum = values.L();
            try
            {
                while (valueEnum.MoveNext())
                {
                    string value;
                    value = valueEnum.get_Current();
                    prefixed.Add(prefix + value);
                }
            }
            finally
            {
                if (valueEnum != null)
                {
                    ((System.IDisposable)(valueEnum)).Dispose();
                }
            }
            ItemList<string> result;
            result = prefixed;
            return result;
        }
        /// <summary>
        /// Both the other:possiblePaths and other:paginationObjects table settings are read through
        /// here. Callers then look up keys such as "path" or name + ".cursorName" in the returned
        /// record.
        /// </summary>
        public static DataRecord ParsePathInfo(string json)
        {
            json = StringUtil.Lo(json, "'", "\"");
            IRequestContext context;
            context = new ServiceFactory().A();
            JsonPathParser parser;
            parser = new JsonPathParser(context);
            parser.P(true);
            parser.I(false);
            parser.Ql(false);
            parser.QY('.');
            parser.F(null, "/json", true);
            parser.d(json);
            DataRecord record;
            record = parser.p().CW(0);
            return record;
        }
        /// <summary>
        /// The pattern targets segments of the form "/... on " followed by a type name. The result
        /// is used as the PathsByColumn key and as the last argument to EmitColumn.
        /// </summary>
        public static string StripOnClauses(string path)
        {
            string result;
            result = StringUtil.LM(path, "/\\.\\.\\. on [a-zA-z]+", "");
            return result;
        }
        public static PaginationTracker CreateResponse(IRequestContext context, ResponseWriter writer, SqlJsonQueryBuilder builder, QueryOptions options)
        {
            PaginationTracker tracker;
            tracker = CreateResponseWithFields(context, writer, builder, options, null);
            return tracker;
        }
        /// <summary>
        /// Without a builder, the tracker is rooted at "/json" with no pagination paths. With one,
        /// it is rooted at "/json/data/" plus the builder's current path, and its selected paths
        /// and column map get the same prefix so they match the response document. extraFields are
        /// added as given, without a prefix, and options are applied only when not null.
        /// </summary>
        public static PaginationTracker CreateResponseWithFields(IRequestContext context, ResponseWriter writer, SqlJsonQueryBuilder builder, QueryOptions options, string[] extraFields)
        {
            PaginationTracker response;
            if (builder == null)
            {
                PaginationTracker tracker;
                tracker = new PaginationTracker(context, null, "/json");
                tracker.y("/json");
                response = tracker;
            }
            else
            {
                PaginationTracker tracker;
                tracker = new PaginationTracker(context, builder.GetPaginationPaths(), "/json/data/" + builder.GetCurrentPath());
                ItemList<string> paths;
                paths = PrefixEach("/json/data/", builder.GetSelectedPaths());
                if (extraFields != null && extraFields.Length > 0)
                {
                    StringUtil.PM(paths, extraFields);
                }
                tracker.u(paths);
                tracker.gg(PrefixKeys("/json/data/", builder.GetPathsByColumn()));
                response = tracker;
            }
            response.I(JsonlRequestBuilder.r);
            response.e(writer);
            if (options != null)
            {
                response.d(options);
            }
            PaginationTracker result;
            result = response;
            return result;
        }
        /// <summary>
        /// Each setting is read from a key formed as name + "." + suffix, the same prefix
        /// HasPaginationObject tests when it picks name. The pageInfo entries are added in index
        /// order.
        /// </summary>
        public static PaginationInfo ReadPaginationInfo(DataRecord record, string name)
        {
            PaginationInfo info;
            info = new PaginationInfo();
            info.SetOffsetParamName(record.WJ(name + ".cursorName"));
            info.SetPageValue(record.WJ(name + ".offsetArgumentDefaultValue"));
            info.SetPageParamName(record.WJ(name + ".offsetArgumentName"));
            info.SetRowKey(record.WJ(name + ".pageSizeArgumentName"));
            info.SetSizeParamName(record.WJ(name + ".paginationType"));
            info.SetUseOffset(StringUtil.xf(record.WJ(name + ".isConnection"), true));
            string pageInfoKey;
            pageInfoKey = name + ".pageInfo";
            for (int i = 0; i < record.Wt(pageInfoKey); i++)
            {
                info.AddValue(record.vW(pageInfoKey, i));
            }
            PaginationInfo result;
            result = info;
            return result;
        }
    }
}
