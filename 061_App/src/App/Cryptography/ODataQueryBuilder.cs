/*
 * Builds an outgoing request for a SQL select against an OData-style feed, then turns its
 * responses into rows and continuation links. BuildFeedRequest reads the parsed query from the
 * context and resolves the table and its columns. It configures Options, then chooses the URL kind
 * (id, navigation, direct or entity href), the paging scheme (top/skip, client offsets or cursor
 * tokens) and the select, filter, orderby, apply and count values before calling context.ka.
 * Responses are handled one step late: each SetCurrentResponse call processes the response held
 * before and keeps the new one, and BuildFeedRequest processes the last one after context.ka
 * returns. Paging state in the private fields is shared by all these calls. Tables flagged
 * executeAsSP skip all of this and run an EXECUTE statement instead.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Cryptography
{
    //
    // Summary:
    //     Handles retrieving results from a select query.
    internal class ODataQueryBuilder : FeedQueryBase, ICommand, IColumnSink
    {
        /// <summary>
        /// Created in BuildFeedRequest when still null, so a value set beforehand is kept. Its
        /// results feed the filter, orderby, select, apply, expand and count values written during
        /// the build.
        /// </summary>
        protected internal QueryOptionsBuilder Options = null;

        /// <summary>
        /// Must pass FeatureFlags.lp for a direct URL to be used. When TableLink is set and no URL
        /// was resolved, this value is written as "url".
        /// </summary>
        protected internal string TableHref = "";

        /// <summary>
        /// Written as "urltype" together with TableHref, only in the TableLink case.
        /// </summary>
        protected internal string UrlType = "";

        /// <summary>
        /// When set and no URL has been resolved, TableLink, TableHref and UrlType replace the
        /// computed tablehref, url and urltype.
        /// </summary>
        protected internal string TableLink = "";

        /// <summary>
        /// Overrides the table name as the "entityset" value when it does not pass FeatureFlags.lp.
        /// </summary>
        protected internal string EntitySetName = "";

        protected internal string ParentType = "";

        /// <summary>
        /// UseOrderBy, UseTop and UseSkip are cleared for id URLs, for count-only queries and for
        /// single-entity targets, because paging or ordering one resource has no meaning.
        /// </summary>
        protected internal bool UseOrderBy = true;

        protected internal bool UseTop = true;

        protected internal bool UseSkip = true;

        /// <summary>
        /// Cleared when an apply value is present or a direct URL is used, and the filter is then
        /// written as empty.
        /// </summary>
        protected internal bool UseFilter = true;

        /// <summary>
        /// When true, switching to a direct URL without "$expand=" removes the navigation keys from
        /// the request.
        /// </summary>
        protected internal bool CanPushNavigation = true;

        /// <summary>
        /// Caps the top value only when positive and smaller than the row limit. Example: rowLimit
        /// 500 with PageLimit 200 gives top 200; with PageLimit 0, top is 500.
        /// </summary>
        protected internal int PageLimit = 0;

        /// <summary>
        /// When true, the next link comes from FeedQueryBase.W instead of the "meta:nextpage"
        /// value.
        /// </summary>
        protected internal bool UseServerPaging = false;

        /// <summary>
        /// When on, the PageSize setting and SkipOffset drive top/skip, and every page token
        /// becomes "cdataoffset=N".
        /// </summary>
        protected internal bool ClientPagingEnabled = false;

        /// <summary>
        /// Set only when TryResolveNavigationByKey builds a URL from the key criteria.
        /// </summary>
        protected internal bool NavigationFound = false;

        /// <summary>
        /// Maps column names to values taken from the query criteria (reflectvalue columns and
        /// parent key columns). Passed to M with every processed response.
        /// </summary>
        protected internal NamedDictionary<string, string> ReflectedValues = new NamedDictionary<string, string>();

        /// <summary>
        /// Filled by CollectDateTimeColumns with lower-cased names, then passed to M with every
        /// response.
        /// </summary>
        protected internal ItemList<string> DateTimeColumnNames = new ItemList<string>();

        /// <summary>
        /// Set from the last path segment of a navigation table href and passed to M. SetDirectUrl
        /// clears it when navigation is not pushed.
        /// </summary>
        protected internal string NavigationSegment = "";

        /// <summary>
        /// Holds one response back, so that each response is processed only once the next one
        /// arrives or the build ends.
        /// </summary>
        private ResponseParameters currentResponse = null;

        protected internal bool SupportsLikeOps = true;

        protected internal bool SupportsFormulas = false;

        /// <summary>
        /// -1 means no client offset. It becomes 0 when client paging starts, or takes the offset
        /// read from a "rows@next" value.
        /// </summary>
        protected internal int SkipOffset = -1;

        /// <summary>
        /// Only the first processed response gets the count copy, the keeppaging check and the
        /// column flag for M.
        /// </summary>
        private bool isFirstResponse = true;

        /// <summary>
        /// Set when client paging runs on a CursorPageProvider. While it is set, page links are not
        /// sent to the sink and M receives false for its paging flag.
        /// </summary>
        private bool usesCursorPaging = false;

        /// <summary>
        /// Set when the first response carries "meta:keeppaging". BuildFeedRequest then hands
        /// nextLink to the page provider.
        /// </summary>
        private bool keepPaging = false;

        private string nextLink = "";

        /// <summary>
        /// Remembers the previous next link, so the same link is not added to pageLinks twice in a
        /// row.
        /// </summary>
        private string lastLink = "";

        /// <summary>
        /// Token passed to M and possibly to the page provider. It is the next link, or
        /// "cdataoffset=N" under client paging.
        /// </summary>
        private string currentPageToken = "";

        /// <summary>
        /// Holds the rest of a "rabbithole=" chain after its first URL, prefixed again with
        /// "rabbithole=". Left empty when no chain is pending.
        /// </summary>
        private string continuationLink = "";

        /// <summary>
        /// Rebuilt by K just before the request, using the hasExpand result of the build.
        /// </summary>
        private NamedDictionary<string, string> columnMappings = new NamedDictionary<string, string>();

        private SqlParser parser = null;

        /// <summary>
        /// Distinct next links collected while responses are processed, later sent to the link sink
        /// by AddPageLink.
        /// </summary>
        private ItemList<string> pageLinks = new ItemList<string>();

        private int responseCount;

        /// <summary>
        /// The statement LIMIT when top is allowed and the target is not navigation; otherwise 0,
        /// which AddPageLink treats as no limit.
        /// </summary>
        private int rowLimit;

        /// <summary>
        /// Starts at SkipOffset + 1 and grows by one each time a "cdataoffset=" token is made.
        /// </summary>
        private int nextOffset;

        //
        // Summary:
        //     Returns the default text, which is empty.
        public string DefaultText()
        {
            string z = "";
            return z;
        }

        //
        // Summary:
        //     Runs the query.
        //
        // Parameters:
        //   context:
        //     The context of the query
        public void Execute(IRequestContext context)
        {
            // q runs with the same context before the request is built.
            q(context);
            BuildFeedRequest(context);
        }

        //
        // Summary:
        //     Builds the feed request for the query.
        //
        // Parameters:
        //   context:
        //     The context of the query.
        public void BuildFeedRequest(IRequestContext context)
        {
            // Kept in a field because ProcessResponse later reads the statement columns for the
            // first response. The cast throws InvalidCastException if "query" holds another type.
            parser = (SqlParser)context.Qe("query");
            SqlQueryStatement statement = parser.GetSelect();
            string tableName = statement.GetTableName();
            TableInfo table = FeedQueryBase.K(base.e, context, a, statement.GetTable().GetSchema(), tableName, true);
            ColumnInfo[] columnsForTable = SqlHelper.u(context, statement.GetTable().GetCatalog(), FeatureFlags.lp(statement.GetTable().GetSchema()) ? table.GetSchemaName() : statement.GetTable().GetSchema(), tableName);
            // Tables marked executeAsSP are answered from a stored procedure and return at once.
            // No Options, URL or paging setup happens for them.
            if (FeatureFlags.vY(table.GetExtraInfo("other:executeAsSP"), false))
            {
                ExecuteStoredProcedureView(statement, tableName, columnsForTable);
                return;
            }

            if (Options == null)
            {
                Options = new QueryOptionsBuilder();
            }

            // FeedURL takes precedence. The url value is read only when csb still passes
            // FeatureFlags.lp afterwards.
            if (!FeatureFlags.lp(a.QS("FeedURL")))
            {
                csb = a.QS("FeedURL");
            }

            if (FeatureFlags.lp(csb))
            {
                csb = a.QS("url");
            }

            bool supportsExpand = FeatureFlags.vY(base.e.GetConnectionProperty("SupportsExpand"), true);
            SupportsFormulas = base.e.Nz("SupportsFormulas", SupportsFormulas);
            SupportsLikeOps = base.e.Nz("SupportsLike", SupportsLikeOps);
            Options.bb(base.e.Nz("UseGMT", false));
            // convertdatetimetogmt is checked first, and ConvertToGMT decides only when it is
            // false. Example: convertdatetimetogmt false and ConvertToGMT true gives true.
            Options.q(base.e.Nz("convertdatetimetogmt", false) ? base.e.Nz("convertdatetimetogmt", false) : base.e.Nz("ConvertToGMT", false));
            Options.g(b());
            Options.V(H());
            Options.C(J());
            Options.Z(csg);
            Options.bJ(SupportsFormulas);
            Options.bT(SupportsLikeOps);
            Options.bU(base.U);
            Options.bk(base.e.Nz("SupportsGetOnPKFilter", true));
            // A value already set to true by a subclass or caller stays on. Only a false value
            // asks ShouldUseClientSidePaging.
            if (!ClientPagingEnabled)
            {
                ClientPagingEnabled = ShouldUseClientSidePaging();
            }

            bool isNavigation = false;
            string entitySet = null;
            if (FeatureFlags.lp(EntitySetName))
            {
                a.FP("entityset", entitySet = table.GetTableName());
            }
            else
            {
                a.FP("entityset", entitySet = EntitySetName);
            }

            // Navigation tables never look up an "id" criterion, because csc is forced false
            // before that lookup.
            if (FeatureFlags.vw(table.GetExtraInfo("other:TableKind"), "navigation_set") || FeatureFlags.vw(table.GetExtraInfo("other:TableKind"), "navigation_single"))
            {
                isNavigation = true;
                csc = false;
            }

            Options.bM(table.GetExtraInfo("other:TableKind"));
            Options.p(base.e.GetConnectionProperty("CollectionFilterMode"));
            Options.J(SqlHelper.s(context, statement.GetTable().GetCatalog(), FeedQueryBase.W(base.e, a, statement.GetTable()), tableName));
            Options.b("" + s());
            Options.L(ConnectionUrlHelper.n(base.e, csb));
            Options.s(ConnectionUrlHelper.A(base.e, csb));
            a.FP("useidurl", "" + csc);
            string kind = "Collection";
            bool parentIsSingle = false;
            // For plain tables, an empty TableKind becomes EntitySet and any value other than the
            // four known kinds becomes Singleton. Example: "Report" becomes Singleton.
            if (!isNavigation)
            {
                kind = table.GetExtraInfo("other:TableKind");
                if (FeatureFlags.lp(kind))
                {
                    kind = "EntitySet";
                }

                if (!"EntitySet".Equals(kind) && !"Collection".Equals(kind) && !"Singleton".Equals(kind) && !"Entity".Equals(kind))
                {
                    kind = "Singleton";
                }

                a.FP("parentType", kind);
            }

            bool hasUrl = false;
            bool navigationResolved = false;
            // The "search" value is the default. Later branches replace it with id, direct or
            // entityhref, and the entity href step runs only while it is still "search".
            a.FP("urltype", "search");
            string idUrl = "";
            if (csc)
            {
                idUrl = SqlHelper.rB(parser.GetStatement().GetCriteria(), "id");
            }

            // An "id" criterion addresses one resource directly, so ordering, top, skip and client
            // paging are all switched off.
            if (!FeatureFlags.lp(idUrl))
            {
                a.FP("url", idUrl);
                a.FP("urltype", "id");
                hasUrl = true;
                ClientPagingEnabled = false;
                UseOrderBy = false;
                UseTop = false;
                UseSkip = false;
            }
            else if (isNavigation)
            {
                Options.bH(true);
                Options.bo(table.GetExtraInfo("other:TableKind"));
                // A navigation_set table is treated as a Collection; any other navigation kind is
                // treated as an Entity.
                kind = (("navigation_set".Equals(table.GetExtraInfo("other:TableKind")) ? "Collection" : "Entity"));
                a.FP("navigationType", kind);
                parentIsSingle = FeatureFlags.vY(table.GetExtraInfo("other:ParentIsSingle"), false);
                // With a non-single parent the parent is always an EntitySet. Otherwise it follows
                // the navigation kind.
                if (!parentIsSingle)
                {
                    a.FP("parentType", "EntitySet");
                }
                else
                {
                    a.FP("parentType", (kind.Equals("Collection") ? "EntitySet" : "Singleton"));
                }

                // When the key criteria give no URL and the parent is not single, the navigation
                // segment goes to Options.bX and the parent id columns are published instead.
                hasUrl = (navigationResolved = TryResolveNavigationByKey(context, a, table, columnsForTable, statement));
                if (!navigationResolved && !parentIsSingle)
                {
                    string extraInfo = table.GetExtraInfo("other:TableHref");
                    Options.bX(StringHelper.J(extraInfo, extraInfo.LastIndexOf('/') + 1));
                    SetParentIds(columnsForTable, a);
                }
            }

            // Paging and ordering are turned off in three cases: a plain Entity or Singleton
            // table, an unresolved navigation whose parent is single, and a key-resolved
            // navigation of kind Entity.
            if (!((navigationResolved || isNavigation || !(kind.Equals("Entity") || kind.Equals("Singleton")))
                && (navigationResolved || !isNavigation || !FeatureFlags.vY(table.GetExtraInfo("other:ParentIsSingle"), false))
                && (!navigationResolved || !(kind.Equals("Entity") || kind.Equals("Singleton")))))
            {
                UseOrderBy = false;
                UseTop = false;
                UseSkip = false;
                ClientPagingEnabled = false;
            }

            Options.H(statement);
            SetCollectionColumns(a, columnsForTable, isNavigation);
            string directUrl = Options.H(csb, entitySet, table.GetExtraInfo("other:TableHref"));
            string countMode = Options.L();
            // A count-only query drops select (base.c) and all paging, and a direct URL found by
            // Options.H is discarded.
            if (FeatureFlags.vw(countMode, "CountOnly"))
            {
                base.c = false;
                UseOrderBy = false;
                UseSkip = false;
                UseTop = false;
                ClientPagingEnabled = false;
                if (!FeatureFlags.lp(directUrl))
                {
                    directUrl = "";
                }
            }

            IPageProvider pageProvider = (IPageProvider)context.Qe("pageprovider");
            responseCount = 0;
            // Example: LIMIT 50 with top allowed and Options.m() true gives 50. The same query on
            // a navigation table gives 0.
            rowLimit = ((UseTop && Options.m() && !isNavigation && statement.GetLimit() > -1) ? statement.GetLimit() : 0);
            int pageSize = -1;
            string apply = Options.K();
            bool resetCursor = false;
            // A direct URL is used only when there is no apply value, filtering is on, directUrl
            // is set, TableHref is not set, and urltype is still "search".
            bool useDirectUrl = FeatureFlags.lp(apply) && UseFilter && !FeatureFlags.lp(directUrl) && FeatureFlags.lp(TableHref) && "search".Equals(a.QS("urltype"));
            if (ClientPagingEnabled && !useDirectUrl)
            {
                // Defaults to 1000 rows per page when the PageSize setting is absent.
                pageSize = base.e.il("PageSize", 1000);
                SkipOffset = 0;
                if (pageProvider is CursorPageProvider)
                {
                    usesCursorPaging = true;
                    // First cursor page: the page size shrinks to a smaller LIMIT (LIMIT 200 with
                    // PageSize 1000 gives 200). The provider is configured and the method returns
                    // without sending a request.
                    if (FeatureFlags.lp(context.QG("rows@next")))
                    {
                        if (resetCursor)
                        {
                            ((CursorPageProvider)pageProvider).A(true);
                        }
                        else
                        {
                            int limit = ((UseTop && Options.m() && !isNavigation && statement.GetLimit() > -1) ? statement.GetLimit() : 0);
                            if (limit > 0 && limit < pageSize)
                            {
                                pageSize = limit;
                            }

                            ((CursorPageProvider)pageProvider).A(false);
                            ((CursorPageProvider)pageProvider).K(pageSize);
                            ((CursorPageProvider)pageProvider).NY("foo");
                            return;
                        }
                    }
                    else if (!resetCursor)
                    {
                        // Later cursor page: CursorPageProvider.H reads "rows@next" into
                        // SkipOffset and fills the page size through the one-element array.
                        int[] pageSizes = new int[1];
                        SkipOffset = CursorPageProvider.H(context.QG("rows@next"), pageSizes);
                        pageSize = pageSizes[0];
                        int limit = ((UseTop && Options.m() && !isNavigation && statement.GetLimit() > -1) ? statement.GetLimit() : 0);
                        // Returns without a request when past the first page and LIMIT equals the
                        // page size. Example: LIMIT 100, page size 100, offset 100.
                        if (SkipOffset > 0 && limit > 0 && limit == pageSize)
                        {
                            return;
                        }
                    }
                }
            }
            else if (pageProvider is CursorPageProvider && resetCursor)
            {
                ((CursorPageProvider)pageProvider).A(true);
            }

            // Runs only when "rows@next" does not pass FeatureFlags.lp and the provider is not a
            // CursorPageProvider.
            if (!(FeatureFlags.lp(context.QG("rows@next")) || (pageProvider is CursorPageProvider && !resetCursor)))
            {
                string nextRows = context.QG("rows@next");
                responseCount = 0;
                if (rowLimit > 0)
                {
                    base.l = true;
                }

                if (!(nextRows.StartsWith("rabbithole=") || nextRows.StartsWith("cdataoffset=")) && nextRows.IndexOf('|') > -1)
                {
                    responseCount = FeatureFlags.lw(StringHelper.A(nextRows, 0, nextRows.IndexOf('|')));
                    nextRows = StringHelper.J(nextRows, nextRows.IndexOf('|') + 1);
                }

                // 12 is the length of the "cdataoffset=" prefix. The offset is read after it, with
                // 0 as the default. Any other value is used as a direct URL.
                if (nextRows.IndexOf("cdataoffset=") > -1)
                {
                    SkipOffset = FeatureFlags.vd(StringHelper.J(nextRows, 12), 0);
                }
                else
                {
                    SetDirectUrl(nextRows);
                    hasUrl = true;
                }
            }

            nextOffset = SkipOffset + 1;
            string relativeUrl = "";
            ItemList<ColumnInfo> keyColumns = new ItemList<ColumnInfo>();
            // Publishes comma-separated key names and types, leaving out the synthetic column.
            // Example: keys OrderID and LineNo give "OrderID,LineNo". The key columns are also
            // collected so they can be added to an explicit select.
            if (!csc)
            {
                TextBuilder keyNames = new TextBuilder();
                TextBuilder keyTypes = new TextBuilder();
                foreach (ColumnInfo columnInfo in columnsForTable)
                {
                    string columnName = qo(columnInfo);
                    // Key names and types are published so that rows can be addressed by key. The
                    // synthetic "EvdeFen.Id" column is left out.
                    if (columnInfo.GetIsKey() && !columnName.Equals("EvdeFen.Id"))
                    {
                        if (keyNames.x() > 0)
                        {
                            keyNames.PB(",");
                            keyTypes.PB(",");
                        }

                        keyNames.PB(columnName);
                        keyTypes.PB(m(columnInfo.GetDataType()));
                        keyColumns.Add(columnInfo);
                    }
                }

                a.FP("useidurl", "false");
                a.FP("keynames", "" + keyNames);
                a.FP("keytypes", "" + keyTypes);
            }

            bool hasExpand = false;
            // Query options are built only while no direct URL is set. After SetDirectUrl writes
            // "directurl", continuation requests keep their own query string.
            if (FeatureFlags.lp(a.QS("directurl")))
            {
                string select = Options.u();
                if (rowLimit > 0)
                {
                    if (UseTop)
                    {
                        a.FP("top", "" + ((rowLimit <= PageLimit || PageLimit <= 0) ? rowLimit : PageLimit));
                        base.l = true;
                    }
                }

                // A client page size replaces any top value taken from the row limit.
                if (pageSize > -1 && UseTop)
                {
                    a.FP("top", "" + pageSize);
                }

                // A client offset wins. Otherwise the statement OFFSET is used, or an empty skip
                // when there is none.
                if (SkipOffset > -1 && UseSkip)
                {
                    a.FP("skip", "" + SkipOffset);
                }
                else if (UseSkip)
                {
                    a.FP("skip", (statement.GetOffset() > -1) ? ("" + statement.GetOffset()) : "");
                }

                select = AppendSelectColumns(select, keyColumns, isNavigation, navigationResolved);
                // An apply value drops select and filter and counts as an expand for the column
                // mappings.
                if (!FeatureFlags.lp(apply))
                {
                    base.c = false;
                    UseFilter = false;
                    hasExpand = true;
                }

                // The direct URL already carries its own query, so urltype becomes "id" and any
                // client top/skip is removed.
                if (useDirectUrl)
                {
                    a.FP("urltype", "id");
                    a.FP("url", directUrl);
                    UseFilter = false;
                    if (ClientPagingEnabled)
                    {
                        a.Pl("top");
                        a.Pl("skip");
                        ClientPagingEnabled = false;
                    }
                }

                a.FP("select", base.c ? select : "");
                a.FP("filter", UseFilter ? Options.g() : "");
                a.FP("apply", apply);
                // Ordering is also sent whenever an apply value is present, even if UseOrderBy was
                // cleared.
                a.FP("orderby", (UseOrderBy || !FeatureFlags.lp(apply)) ? Options.n() : "");
                if (countMode.Equals("CountOnly"))
                {
                    ClientPagingEnabled = false;
                }

                a.FP("count", countMode);
            }

            // A preset TableLink applies only while no id, navigation or continuation URL has been
            // set.
            if (!hasUrl && !FeatureFlags.lp(TableLink))
            {
                a.FP("tablehref", TableLink);
                a.FP("url", TableHref);
                a.FP("urltype", UrlType);
            }
            else
            {
                string tableHref = table.GetExtraInfo("other:TableHref");
                if (isNavigation)
                {
                    // Navigation without apply: kind comes from TableKind. For an unresolved
                    // navigation under a non-single parent, expand and the pushed navigation
                    // segment are set, and the href is cut back to its parent path.
                    if (FeatureFlags.lp(a.QS("apply")))
                    {
                        if (FeatureFlags.vw(table.GetExtraInfo("other:TableKind"), "navigation_set"))
                        {
                            a.FP("kind", "EntitySet");
                        }
                        else
                        {
                            a.FP("kind", "Singleton");
                        }

                        if (!parentIsSingle)
                        {
                            if (!navigationResolved)
                            {
                                hasExpand = !FeatureFlags.lp(Options.C());
                                a.FP("expand", Options.C());
                                // The segment is pushed only when no URL was set yet or the
                                // existing URL already expands.
                                if (!hasUrl || a.QS("url").Contains("$expand="))
                                {
                                    NavigationSegment = StringHelper.J(tableHref, tableHref.LastIndexOf('/') + 1);
                                    a.FP("pushonnavigation", NavigationSegment);
                                }
                            }
                            else
                            {
                                a.FP("parentType", ("navigation_set".Equals(table.GetExtraInfo("other:TableKind")) ? "EntitySet" : "Singleton"));
                            }

                            tableHref = StringHelper.A(tableHref, 0, tableHref.LastIndexOf('/'));
                        }
                    }
                    else if (!FeatureFlags.lp(tableHref))
                    {
                        NavigationSegment = StringHelper.J(tableHref, tableHref.LastIndexOf('/') + 1);
                        tableHref = StringHelper.A(tableHref, 0, tableHref.LastIndexOf("/"));
                    }
                }
                else
                {
                    a.FP("kind", table.GetExtraInfo("other:TableKind"));
                    // Without SupportsExpand no expand value is written, and the column mappings
                    // are built as if nothing were expanded.
                    if (supportsExpand)
                    {
                        hasExpand = !FeatureFlags.lp(Options.C());
                        a.FP("expand", Options.C());
                    }
                    else
                    {
                        hasExpand = false;
                    }
                }

                // A table with no href falls back to the feed base URL followed by FeatureFlags.lG
                // of the table name.
                if (FeatureFlags.lp(tableHref))
                {
                    tableHref = csb + FeatureFlags.lG(tableName);
                }

                // A key-resolved navigation keeps the URL TryResolveNavigationByKey wrote. Only
                // the "search" case is switched to "entityhref".
                if (!navigationResolved)
                {
                    if (a.QS("urltype").Equals("search"))
                    {
                        a.FP("url", tableHref);
                        a.FP("urltype", "entityhref");
                        a.FP("tablename", tableName);
                        if (!FeatureFlags.lp(relativeUrl))
                        {
                            if (!relativeUrl.ToLower().StartsWith("http://") && !relativeUrl.ToLower().StartsWith("https://"))
                            {
                                int slash = tableHref.LastIndexOf("/");
                                if (slash == tableHref.Length + 1)
                                {
                                    tableHref = StringHelper.A(tableHref, 0, tableHref.Length - 1);
                                    slash = tableHref.LastIndexOf("/");
                                }

                                relativeUrl = StringHelper.A(tableHref, 0, slash) + "/" + relativeUrl;
                            }

                            a.FP("url", relativeUrl);
                        }
                    }

                    a.FP("tablehref", tableHref);
                }
            }

            CollectDateTimeColumns(table);
            if (!FeatureFlags.lp(ParentType))
            {
                a.FP("parenttype", ParentType);
            }

            J(a);
            f(a, table);
            CollectFlaggedValues(columnsForTable, "other:reflectvalue", statement.GetCriteria(), ReflectedValues);
            columnMappings = K(columnsForTable, isNavigation, hasExpand);
            // Writes csc again, replacing the "false" written with the key names.
            a.FP("useidurl", "" + csc);
            OnComplete();
            context.ka(new PipelineStage(), a, this);
            // Processes the response still held after context.ka returns. includeColumns is true
            // so that this last response also gets columns.
            ProcessResponse(currentResponse, true);
            // A keeppaging link is normalised: each part of a "rabbithole=" chain is resolved,
            // other relative links are resolved against csb, and the bare word "cdataoffset"
            // becomes a client offset. Example: page size 1000 at SkipOffset 0 gives
            // "1000|cdataoffset=1000".
            if (keepPaging)
            {
                if (!(FeatureFlags.lp(nextLink) || nextLink.StartsWith("http")))
                {
                    if (nextLink.StartsWith("rabbithole="))
                    {
                        nextLink = ResolveRabbitHoleLinks(csb, nextLink);
                    }
                    else if (nextLink.Equals("cdataoffset"))
                    {
                        nextLink = "" + pageSize + "|cdataoffset=" + (SkipOffset + pageSize);
                    }
                    else
                    {
                        nextLink = ResolveLink(csb, nextLink);
                    }
                }

                // A cursor provider first follows any pending "rabbithole=" chain, then receives
                // "cdataoffset=" with the next offset. Example: nextOffset 1 sends "cdataoffset=1"
                // and leaves 2.
                if (pageProvider is CursorPageProvider)
                {
                    if (!(resetCursor || FeatureFlags.lp(nextLink) || !nextLink.StartsWith("rabbithole=")))
                    {
                        FollowContinuationLinks();
                    }

                    CursorPageProvider cursorProvider = (CursorPageProvider)pageProvider;
                    string offsetPrefix = "cdataoffset=";
                    int offset = nextOffset;
                    nextOffset = offset + 1;
                    cursorProvider.NY(offsetPrefix + offset);
                }
                else
                {
                    ((ILinkProvider)pageProvider).NY(nextLink);
                }
            }
            else if (!(FeatureFlags.lp(currentPageToken) || !usesCursorPaging))
            {
                if (pageProvider is CursorPageProvider)
                {
                    if (!(resetCursor || FeatureFlags.lp(nextLink) || !nextLink.StartsWith("rabbithole=")))
                    {
                        FollowContinuationLinks();
                    }

                    ((CursorPageProvider)pageProvider).NY(currentPageToken);
                }
                else
                {
                    ((ILinkProvider)pageProvider).NY(currentPageToken);
                }
            }

            // The cast throws InvalidCastException if the provider does not implement ILinkSink.
            // AddPageLink skips every link while cursor paging is used.
            ILinkSink linkSink = (ILinkSink)context.Qe("pageprovider");
            for (int j = 0; j < pageLinks.Fr(); j++)
            {
                AddPageLink(responseCount, rowLimit, csa, pageLinks.Mj(j), !usesCursorPaging, linkSink);
            }
        }

        //
        // Summary:
        //     Specifies additional processing for the query.
        //
        // Parameters:
        //   statement:
        //     The query statement.
        //
        //   properties:
        //     The properties for the query.
        protected internal virtual void OnRequestBuilt(ColumnSet statement, ResponseParameters properties)
        {
        }

        //
        // Summary:
        //     Specifies post query processing.
        public virtual void OnComplete()
        {
        }

        //
        // Summary:
        //     Determines whether or not to page on the client.
        protected internal virtual bool ShouldUseClientSidePaging()
        {
            bool z = base.e.Nz("UseClientSidePaging", false);
            return z;
        }

        //
        // Summary:
        //     Gets the select columns.
        //
        // Parameters:
        //   select:
        //     The query select.
        //
        //   exceptColumns:
        //     The except columns.
        //
        //   isMultiRequestOrNotSelectAll:
        //     The boolean indicating if its a multirequest.
        //
        //   tableParentIsSingletonOrNotSelectAll:
        //     The boolean indicating if its parent is a singleton.
        protected internal virtual string AppendSelectColumns(string select, ItemList<ColumnInfo> exceptColumns, bool isMultiRequestOrNotSelectAll, bool tableParentIsSingletonOrNotSelectAll)
        {
            // An empty select or one containing '*' already returns every column, so nothing is
            // appended.
            if (FeatureFlags.lp(select) || select.IndexOf('*') != -1)
            {
                return select;
            }

            ItemEnumerator<ColumnInfo> enumerator = exceptColumns.n();
            try
            {
                while (enumerator.MoveNext())
                {
                    ColumnInfo current = enumerator.Current;
                    string text = qo(current);
                    // The presence test is a plain substring search, so a key named ID counts as
                    // present when select already contains OrderID. Columns whose qq result equals
                    // the second flag are skipped when the first flag is true.
                    if (select.IndexOf(text) == -1 && !(isMultiRequestOrNotSelectAll && tableParentIsSingletonOrNotSelectAll == qq(current)))
                    {
                        // Example: select "Name" with key column ID gives "Name,ID".
                        select += "," + text;
                    }
                }

                return select;
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
        }

        //
        // Summary:
        //     Proceses the partial / rebased query.
        private void FollowContinuationLinks()
        {
            // Requests each URL of a "rabbithole=" chain in turn. The loop ends when no link is
            // left, or when a URL contains "$expand", which is not requested here.
            while (true)
            {
                if (FeatureFlags.lp(nextLink))
                {
                    break;
                }

                // The last link of a chain clears the continuation but is still requested.
                bool chained = !FeatureFlags.lp(continuationLink);
                string url = SetDirectUrl(nextLink);
                nextLink = "";
                if ((!chained && FeatureFlags.lp(continuationLink)) || url.Contains("$expand"))
                {
                    break;
                }

                // A response processed during this call may set nextLink. If it does not, the rest
                // of the chain is used next.
                csa.ka(new PipelineStage(), a, this);
                if (FeatureFlags.lp(nextLink))
                {
                    nextLink = continuationLink;
                }
            }
        }

        private string SetDirectUrl(string url)
        {
            // 11 is the length of "rabbithole=". With a '|', the first URL is requested and the
            // rest is kept as continuationLink with the prefix restored. Example:
            // "rabbithole=u1|u2|u3" requests u1 and keeps "rabbithole=u2|u3". Without a '|', the
            // chain ends.
            if (url.StartsWith("rabbithole="))
            {
                if (url.IndexOf("|") > -1)
                {
                    url = StringHelper.J(url, 11);
                    continuationLink = "rabbithole=" + StringHelper.J(url, url.IndexOf('|') + 1);
                    url = StringHelper.A(url, 0, url.IndexOf('|'));
                }
                else
                {
                    url = StringHelper.J(url, 11);
                    continuationLink = "";
                }
            }

            // A URL without "$expand=" no longer targets the navigation property, so the
            // navigation keys and segment are dropped.
            if (!url.Contains("$expand=") && CanPushNavigation)
            {
                a.Pl("pushonnavigation");
                a.Pl("parentType");
                a.Pl("navigationType");
                NavigationSegment = "";
            }

            a.FP("url", url);
            a.FP("directurl", url);
            a.FP("urltype", "direct");
            return url;
        }

        //
        // Summary:
        //     Builds a stored procedure call for tables that are created as views.
        //
        // Parameters:
        //   statement:
        //     The query.
        //
        //   name:
        //     The name of the RDB table.
        //
        //   view:
        //     The view on RDB.
        private void ExecuteStoredProcedureView(SqlQueryStatement statement, string name, ColumnInfo[] view)
        {
            // Only columns flagged reflectvalue that have an equality value in the criteria become
            // procedure arguments.
            ItemList<string> columnNames = new ItemList<string>();
            ItemList<string> values = new ItemList<string>();
            foreach (ColumnInfo columnInfo in view)
            {
                if (!FeatureFlags.vY(columnInfo.GetExtraInfo("other:reflectvalue"), false))
                {
                    continue;
                }

                string text = FindCriteriaValue(statement.GetCriteria(), columnInfo.GetColumnName());
                if (text != null)
                {
                    columnNames.Add(columnInfo.GetColumnName());
                    values.Add(text);
                }
            }

            TextBuilder arguments = new TextBuilder();
            for (int j = 0; j < columnNames.Fr(); j++)
            {
                if (j > 0)
                {
                    arguments.PB(",");
                }

                // Single quotes are doubled inside the quoted value. Example: Region = it's gives
                // Region='it''s'.
                arguments.PB(columnNames.Mj(j)).PB("='").PB(values.Mj(j).Replace("'", "''"))
                    .PB("'");
            }

            SqlParser sqlParser = SqlParser.Parse("EXECUTE " + name + " " + arguments.ToString());
            try
            {
                // Each result row passes the argument columns first and then every result column
                // to csa.Me, and csa.QX runs after each row.
                IResultSet resultSet = base.e.iS().ExecuteQuery(new ConnectionCommand(base.e, new SQLQuery(sqlParser, 1)), new QueryParameterCollection(), 0);
                while (resultSet.Next())
                {
                    for (int k = 0; k < columnNames.Fr(); k++)
                    {
                        csa.Me(columnNames.Mj(k), values.Mj(k));
                    }

                    foreach (ColumnInfo columnInfo2 in resultSet.GetMetadata())
                    {
                        object value = resultSet.GetValue(columnInfo2.GetOrdinal());
                        csa.Me(columnInfo2.GetColumnName(), (value == null) ? null : value.ToString());
                    }

                    csa.QX();
                }
            }
            catch (Exception ex)
            {
                // Errors raised while executing or reading the procedure are wrapped in
                // DataAccessException. A parse error of the EXECUTE text happens before the try
                // block and is not wrapped.
                throw new DataAccessException(ex);
            }
        }

        private static void SetCollectionColumns(ResponseParameters parameters, ColumnInfo[] columns, bool skipKeys)
        {
            TextBuilder collections = new TextBuilder();
            parameters.Qw("elementmap:path");
            foreach (ColumnInfo columnInfo in columns)
            {
                // Key columns are left out of the collection list only when skipKeys is set; the
                // rename check below runs for every column.
                if (!(skipKeys && columnInfo.GetIsKey()))
                {
                    if (FeatureFlags.vY(columnInfo.GetExtraInfo("other:iscollection"), false))
                    {
                        string text = columnInfo.GetColumnName();
                        // The internal column name, when present, replaces the column name in the
                        // collection list.
                        if (!FeatureFlags.lp(columnInfo.GetExtraInfo("other:internalcolumnname")))
                        {
                            text = columnInfo.GetExtraInfo("other:internalcolumnname");
                        }

                        collections.PB(((collections.x() > 0) ? "," : "") + text);
                    }
                }

                // A '[' or ']' anywhere in a column name adds it to renamepath, and its lower-case
                // form to rename.
                if (columnInfo.GetColumnName().IndexOf('[') > -1 || columnInfo.GetColumnName().IndexOf(']') > -1)
                {
                    parameters.Fj("renamepath", columnInfo.GetColumnName());
                    parameters.Fj("rename", columnInfo.GetColumnName().ToLower());
                }
            }

            parameters.FP("collections", collections.ToString());
        }

        private bool TryResolveNavigationByKey(IRequestContext context, ResponseParameters parameters, TableInfo table, ColumnInfo[] columns, SqlQueryStatement statement)
        {
            string extraInfo = table.GetExtraInfo("other:TableHref");
            string text = StringHelper.J(extraInfo, extraInfo.LastIndexOf('/') + 1);
            // A URL is built from the criteria only when FeedQueryBase.s returns false. csc is
            // held false while E runs, and it gets its earlier value back only when a URL is
            // found.
            if (!FeedQueryBase.s(columns, base.e, statement, FeatureFlags.vY(table.GetExtraInfo("other:ParentIsSingle"), false)))
            {
                bool useIdUrl = csc;
                csc = false;
                string url = E(statement.GetCriteria(), table, s());
                if (!FeatureFlags.lp(url))
                {
                    // The parent key values from the criteria are kept, so ReflectedValues can
                    // supply them for each row.
                    CollectKeyValues(columns, ReflectedValues, statement.GetCriteria());
                    csc = useIdUrl;
                    a.FP("url", url);
                    a.FP("tablehref", url);
                    a.FP("entityset", text);
                    a.FP("urltype", "search");
                    NavigationFound = true;
                    return true;
                }
            }

            return false;
        }

        private static void SetParentIds(ColumnInfo[] columns, ResponseParameters parameters)
        {
            foreach (ColumnInfo columnInfo in columns)
            {
                // Publishes "parentid:<internal column name>" mapped to the column name for each
                // column where qq holds.
                if (qq(columnInfo))
                {
                    parameters.FP("parentid:" + columnInfo.GetExtraInfo("other:internalcolumnname"), columnInfo.GetColumnName());
                }
            }
        }

        private static void CollectKeyValues(ColumnInfo[] columns, NamedDictionary<string, string> values, SqlConditionNode criteria)
        {
            foreach (ColumnInfo columnInfo in columns)
            {
                // Only key columns for which qq holds and that have a non-empty criteria value are
                // recorded.
                if (columnInfo.GetIsKey() && qq(columnInfo))
                {
                    string text = SqlHelper.rB(criteria, columnInfo.GetColumnName());
                    if (!FeatureFlags.lp(text))
                    {
                        values.R(columnInfo.GetColumnName(), text);
                    }
                }
            }
        }

        private static void CollectFlaggedValues(ColumnInfo[] columns, string flag, SqlConditionNode criteria, NamedDictionary<string, string> values)
        {
            foreach (ColumnInfo columnInfo in columns)
            {
                // The flag must hold on the column, and a null criteria tree records nothing.
                if (!FeatureFlags.lp(columnInfo.GetExtraInfo(flag)) && FeatureFlags.vY(columnInfo.GetExtraInfo(flag), false) && criteria != null)
                {
                    string text = SqlHelper.rB(criteria, columnInfo.GetColumnName());
                    if (!FeatureFlags.lp(text))
                    {
                        values.R(columnInfo.GetColumnName(), text);
                    }
                }
            }
        }

        //
        // Summary:
        //     Caches the DateTime columns for schema sensitive queries.
        //
        // Parameters:
        //   viewTable:
        //     The table of the query.
        protected internal virtual void CollectDateTimeColumns(TableInfo viewTable)
        {
            // Runs only when csg does not pass FeatureFlags.lp. Names are compared later in their
            // lower-case form.
            if (!FeatureFlags.lp(csg))
            {
                ColumnSet columns = SqlHelper.s(csa, viewTable.GetCatalogName(), viewTable.GetSchemaName(), viewTable.GetTableName());
                for (int i = 0; i < columns.s(); i++)
                {
                    ColumnInfo columnInfo = columns.t(i);
                    // Only columns of data type 6 whose internal data type is "Edm.DateTime" are
                    // collected.
                    if (columnInfo.GetDataType() == 6 && "Edm.DateTime".Equals(columnInfo.GetExtraInfo("other:internaldatatype")))
                    {
                        DateTimeColumnNames.Add(columnInfo.GetColumnName().ToLower(CultureInfo.CurrentCulture));
                    }
                }
            }
        }

        //
        // Summary:
        //     Processes the pending response and keeps the given one.
        //
        // Parameters:
        //   properties:
        //     The properties of the response
        public virtual void SetCurrentResponse(ResponseParameters properties)
        {
            // The hook runs first, then the previously held response is processed without the
            // column flag, and the new one waits for the next call or for the end of
            // BuildFeedRequest.
            OnRequestBuilt(Options.B, properties);
            ProcessResponse(currentResponse, false);
            currentResponse = properties;
        }

        private void ProcessResponse(ResponseParameters response, bool includeColumns)
        {
            if (response == null)
            {
                return;
            }

            // On the first response with a payload, "odata:count" is copied into "count" only when
            // "count" is absent, and the statement columns are applied.
            if (isFirstResponse && parser != null && response.Pi())
            {
                JsonDictionary values = (JsonDictionary)response.Pk();
                if (values.ContainsKey("odata:count") && !values.ContainsKey("count"))
                {
                    values.t("count", values.H("odata:count"));
                }

                SqlHelper.rv(response, parser.GetStatement().GetColumns());
            }

            responseCount++;
            currentPageToken = nextLink;
            // A keeppaging value on the first response becomes the next link and ends processing
            // early. M is not called for that response, but responseCount is still incremented.
            if (isFirstResponse && !FeatureFlags.lp(response.QS("meta:keeppaging")))
            {
                keepPaging = true;
                nextLink = response.QS("meta:keeppaging");
                return;
            }

            // A new next link is derived only when none is pending or a chain continuation is
            // waiting.
            if ((FeatureFlags.lp(nextLink) || !FeatureFlags.lp(continuationLink)) && response.Pi())
            {
                if (UseServerPaging)
                {
                    nextLink = FeedQueryBase.W(response, a);
                }
                else if (response.Pk().ContainsKey("meta:nextpage"))
                {
                    string nextPage = response.QS("meta:nextpage");
                    // A next page found while a chain is pending is put in front of the chain.
                    // Example: next page "p2" with continuation "rabbithole=c1" gives
                    // "rabbithole=p2|c1".
                    if (!FeatureFlags.lp(continuationLink) && !FeatureFlags.lp(nextPage))
                    {
                        nextLink = "rabbithole=" + (nextPage.StartsWith("rabbithole=") ? StringHelper.J(nextPage, 11) : nextPage) + "|" + StringHelper.J(continuationLink, 11);
                    }
                    else if (!FeatureFlags.lp(nextPage))
                    {
                        nextLink = nextPage;
                    }
                    else if (!FeatureFlags.lp(continuationLink))
                    {
                        nextLink = continuationLink;
                    }
                }
                else if (!FeatureFlags.lp(continuationLink))
                {
                    nextLink = continuationLink;
                }

                if (!FeatureFlags.lp(nextLink) && !nextLink.StartsWith("http"))
                {
                    if (nextLink.StartsWith("rabbithole="))
                    {
                        nextLink = ResolveRabbitHoleLinks(csb, nextLink);
                    }
                    else
                    {
                        nextLink = ResolveLink(csb, nextLink);
                    }
                }

                currentPageToken = nextLink;
            }

            // Under client paging the token handed on is always an offset, whatever link the
            // response gave. Example: nextOffset 3 gives "cdataoffset=3".
            if (ClientPagingEnabled)
            {
                string offsetPrefix = "cdataoffset=";
                int offset = nextOffset;
                nextOffset = offset + 1;
                currentPageToken = offsetPrefix + offset;
            }

            if (!FeatureFlags.lp(nextLink) && !nextLink.Equals(lastLink))
            {
                pageLinks.Add(nextLink);
            }

            lastLink = nextLink;
            // Columns are included for the first response, or when the caller asks for them.
            M(response, isFirstResponse || includeColumns, columnMappings, NavigationSegment, currentPageToken, responseCount, !usesCursorPaging, rowLimit, ReflectedValues, DateTimeColumnNames);
            isFirstResponse = false;
        }

        private string ResolveRabbitHoleLinks(string baseUrl, string links)
        {
            string[] parts = FeatureFlags.vo(links, true, '|');
            // Drops the 11-character "rabbithole=" prefix. Substring throws
            // ArgumentOutOfRangeException if the first part is shorter than that.
            parts[0] = parts[0].Substring(11);
            TextBuilder builder = new TextBuilder();
            foreach (string part in parts)
            {
                // Each part is resolved against the base URL. The first part gets the prefix back
                // and later parts follow a '|'.
                builder.PB((builder.x() > 0) ? "|" : "rabbithole=").PB(ResolveLink(baseUrl, part));
            }

            if (builder.E("|") == -1)
            {
                builder.g(0, 11, "");
            }

            return builder.ToString();
        }

        private static string ResolveLink(string baseUrl, string link)
        {
            // Absolute links, tested case-insensitively by their "http" start, and a null base are
            // returned unchanged.
            if (link.ToLower().StartsWith("http") || baseUrl == null)
            {
                return link;
            }

            if (link.IndexOf('/') == 0)
            {
                link = StringHelper.J(link, 1);
            }

            string text = StringHelper.J(baseUrl, baseUrl.LastIndexOf("/") + 1);
            if (link.StartsWith(text))
            {
                baseUrl = StringHelper.A(baseUrl, 0, baseUrl.LastIndexOf('/') + 1);
            }

            string text2 = (baseUrl.EndsWith("/") ? baseUrl : (baseUrl + "/")) + link;
            string path = null;
            if (baseUrl.StartsWith("https"))
            {
                path = StringHelper.J(baseUrl, 8);
            }
            else
            {
                path = StringHelper.J(baseUrl, 7);
            }

            if (path.IndexOf('/') > -1 && path.IndexOf('/') < path.Length - 1)
            {
                path = StringHelper.J(path, path.IndexOf('/') + 1);
                if (link.StartsWith(path))
                {
                    text2 = ((baseUrl.EndsWith("/") ? baseUrl : (baseUrl + "/")) + StringHelper.J(link, path.Length));
                }
            }

            return text2;
        }

        private static string FindCriteriaValue(SqlExpression expression, string columnName)
        {
            if (expression == null)
            {
                return null;
            }

            string text = null;
            if (expression is SqlCondition)
            {
                SqlCondition sqlCondition = (SqlCondition)expression;
                // AND branches are searched left first, and the right side is tried only when the
                // left gives nothing.
                if (sqlCondition.GetLogicOp() == SqlLogicalOperator.And)
                {
                    text = FindCriteriaValue(sqlCondition.GetLeft(), columnName);
                    if (text == null)
                    {
                        text = FindCriteriaValue(sqlCondition.GetRight(), columnName);
                    }
                }
                else if (sqlCondition.GetLogicOp() == SqlLogicalOperator.Or)
                {
                    // An OR would make the procedure argument ambiguous, so it is rejected
                    // outright.
                    throw OperationErrorFactory.u("", "The 'OR' logical operator is not allowed in queries from stored procedures listed as views.");
                }
            }
            else if (expression is SqlCriteria)
            {
                SqlCriteria sqlCriteria = (SqlCriteria)expression;
                if ((sqlCriteria.GetLeft() is SqlGeneralColumn && FeatureFlags.vw(((SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName(), columnName)) || (sqlCriteria.GetRight() is SqlGeneralColumn && FeatureFlags.vw(((SqlGeneralColumn)sqlCriteria.GetRight()).GetColumnName(), columnName)))
                {
                    ComparisonType @operator = sqlCriteria.GetOperator();
                    // Any comparison other than '=' on the wanted column throws.
                    if (@operator != ComparisonType.EQUAL)
                    {
                        throw OperationErrorFactory.u("", "The '{0}' operator is not supported. Only the '=' operator is supported for the view columns which are inputs of a stored procedure.", SqlCriteria.GetOperatorAsString(@operator));
                    }

                    // The value is taken from whichever side is a literal. A comparison with no
                    // literal side returns null, and the column is then left out of the arguments.
                    if (sqlCriteria.GetRight() is SqlValueExpression)
                    {
                        text = sqlCriteria.GetRight().Evaluate().GetValueAsString(null);
                    }
                    else if (sqlCriteria.GetLeft() is SqlValueExpression)
                    {
                        text = sqlCriteria.GetLeft().Evaluate().GetValueAsString(null);
                    }
                }
            }

            return text;
        }

        private static void AddPageLink(int count, int limit, IRequestContext context, string link, bool addLink, ILinkSink sink)
        {
            // A link is sent only while the count is below the limit, or when there is no limit.
            // Example: limit 3 with count 2 sends "2|link", while count 3 sends nothing.
            if (count <= limit || limit <= 0)
            {
                if ((count < limit || limit <= 0) && !FeatureFlags.lp(link) && addLink)
                {
                    sink.NY(count + "|" + link);
                }
            }
        }
    }
}
