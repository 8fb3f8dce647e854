/*
 * Turns a parsed SQL SELECT into the relative path of a request: the endpoint name followed by its
 * query parameters. c stores the statement and, for a SELECT, calls BuildRequestPath, whose result
 * o returns; the metadata set through M is read during that call. BuildRequestPath first clears
 * the state left by the previous statement. CollectFilters then turns the WHERE clause into
 * entries of V and dlc, and ValidateFilters checks the combination, adds defaults or switches to
 * the search endpoint. Finally a and GetOrderParameter are called before everything is joined. W()
 * reports whether the query was left as a search.
 */
using System;
using EvdeFen.Sql;

namespace cg190q
{
    internal partial class YouTubeRequestBuilder
    {
        /// <summary>
        /// Parameters in the order BuildRequestPath joins them after maxResults and order: filters
        /// from CollectFilters, then defaults from ValidateFilters, then part.
        /// </summary>
        public ASI<YouTubeRequestBuilder.iX> V = new ASI<YouTubeRequestBuilder.iX>();
        /// <summary>
        /// Filter values by name. ValidateFilters copies each column-backed entry of V here under
        /// its S name. CollectFilters puts the id and channelid lists for videos here under their
        /// lower-case names without any V entry. ValidateFilters tests these keys to decide which
        /// combinations pass.
        /// </summary>
        public AVV dlc = new AVV();
        private EvdeFen.Sql.SqlStatement statement = null;
        private TableColumns tableMetadata = null;
        /// <summary>
        /// Upper bound for maxResults; -1 means no maxResults is sent. It is reset in
        /// BuildRequestPath and set only by a.
        /// </summary>
        private int maxPageSize = -1;
        private string requestPath = "";
        private Re publishedDate;
        private string exclusiveParameters = "";
        /// <summary>
        /// Lower-cased by BuildRequestPath, possibly replaced by search in ValidateFilters, and
        /// then replaced by the endpoint spelling in a. Which spelling a check sees therefore
        /// depends on when it runs.
        /// </summary>
        private string tableName;
        /// <summary>
        /// Counts of Single and Conditional entries in V, and whether a SearchSpecific entry was
        /// seen; all three are filled by ValidateFilters.
        /// </summary>
        private int singleFilterCount = 0;
        private int conditionalFilterCount = 0;
        private bool hasSearchFilter = false;

        /// <summary>
        /// CollectFilters passes this metadata to OperationHelpers.B, so it has to be set before c
        /// is called with a statement that has a WHERE clause.
        /// </summary>
        public void M(TableColumns metadata)
        {
            tableMetadata = metadata;
        }
        /// <summary>
        /// Read only in ValidateFilters. Its TextHelpers.tk result is part of the test that raises
        /// the missing-exclusive-parameter error, and the text itself fills the {0} of that
        /// message.
        /// </summary>
        public void W(string parameters)
        {
            exclusiveParameters = parameters;
        }
        /// <summary>
        /// The path from the last SELECT given to c. Calling c with another statement type leaves
        /// it unchanged.
        /// </summary>
        public string o()
        {
            string path = requestPath;
            return path;
        }
        /// <summary>
        /// True when ValidateFilters kept a SearchSpecific filter and redirected the table to
        /// search. False when there was none, or when a videos query with id or channelid cleared
        /// it.
        /// </summary>
        public bool W()
        {
            bool result = hasSearchFilter;
            return result;
        }
        public void c(EvdeFen.Sql.SqlStatement sqlStatement, EvdeFen.Sql.StatementType statementType)
        {
            statement = sqlStatement;
            bool notSelect = !(statementType == EvdeFen.Sql.StatementType.SELECT);
            if (!notSelect)
            {
                requestPath = BuildRequestPath();
            }
        }
        private string BuildRequestPath()
        {
            // Every table comparison in ValidateFilters and CollectFilters, and the first lookup
            // in a, expect this lower-case form.
            tableName = statement.GetTableName().ToLower();
            // Everything a previous statement left behind is cleared, so one builder can handle
            // several statements in turn.
            V = new ASI<YouTubeRequestBuilder.iX>();
            dlc = new AVV();
            singleFilterCount = 0;
            conditionalFilterCount = 0;
            hasSearchFilter = false;
            maxPageSize = -1;
            // Without a WHERE clause no filter is collected, but ValidateFilters still runs and
            // can add mine or regionCode, or raise the exclusive-parameter error.
            bool noCriteria = statement.GetCriteria() == null;
            if (!noCriteria)
            {
                this.CollectFilters((EvdeFen.Sql.SqlExpression)statement.GetCriteria());
            }
            // ValidateFilters has to run before a, because it may switch tableName to search; a
            // then picks the part list and page size for the endpoint actually called.
            this.ValidateFilters();
            // a also sets maxPageSize and rewrites tableName, so both the page-size check and
            // GetOrderParameter below rely on this call coming first.
            V.Add(new YouTubeRequestBuilder.iX("part", (ColumnInfo)null, a(tableName), YouTubeRequestBuilder.iu.Optional));

            ASI<RequestParameter> parameters = new ASI<RequestParameter>();
            // Once a page size is known, a LIMIT from 1 to maxPageSize is sent as is and any other
            // value sends the page size. On videos, LIMIT 20 gives maxResults 20, while LIMIT 0 or
            // LIMIT 500 gives 50.
            bool K = maxPageSize <= -1;
            if (!K)
            {
                int limit = ((EvdeFen.Sql.SqlQueryStatement)statement).GetLimit();
                parameters.Add(new RequestParameter("maxResults", limit > 0 && limit <= maxPageSize ? "" + limit : "" + maxPageSize));
            }
            // GetOrderParameter compares tableName with commentThreads in camel case, a spelling
            // only a produces, so it must run after a.
            string order = GetOrderParameter();
            K = TextHelpers.tk(order);
            if (!K)
            {
                parameters.Add(new RequestParameter("order", order));
            }
            // Parameters end up in the order maxResults, order, then every V entry in turn,
            // finishing with part.
            AVz<YouTubeRequestBuilder.iX> filters = V.P();
            try
            {
                while (filters.MoveNext())
                {
                    YouTubeRequestBuilder.iX filter = filters.get_Current();
                    parameters.Add(new RequestParameter(filter.S, filter.H));
                }
            }
            finally
            {
                K = filters == null;
                if (!K)
                {
                    ((System.IDisposable)filters).Dispose();
                }
            }

            // The path is the endpoint name followed by whatever OperationHelpers.jj makes of the
            // parameter list.
            string path = tableName + OperationHelpers.jj(parameters, false);
            return path;
        }
        /// <summary>
        /// Counts the kinds of the collected filters and copies them into dlc. It then either
        /// refuses the combination, adds the default parameter a table needs, or handles a search
        /// filter. The checks run in that order, and every error thrown uses code 500.
        /// </summary>
        private void ValidateFilters()
        {
            AVz<YouTubeRequestBuilder.iX> filters = V.P();
            try
            {
                while (filters.MoveNext())
                {
                    YouTubeRequestBuilder.iX filter = filters.get_Current();
                    // Entries without a column are left out of both the counts and dlc. Optional
                    // entries are counted nowhere but still reach dlc.
                    bool K = filter.G == null;
                    if (!K)
                    {
                        K = filter.w == YouTubeRequestBuilder.iu.Single;
                        if (K)
                        {
                            singleFilterCount++;
                        }
                        else
                        {
                            K = filter.w == YouTubeRequestBuilder.iu.SearchSpecific;
                            if (K)
                            {
                                hasSearchFilter = true;
                            }
                            else
                            {
                                K = filter.w == YouTubeRequestBuilder.iu.Conditional;
                                if (K)
                                {
                                    conditionalFilterCount++;
                                }
                            }
                        }
                        dlc.u(filter.S, filter.H);
                    }
                }
            }
            finally
            {
                bool K = filters == null;
                if (!K)
                {
                    ((System.IDisposable)filters).Dispose();
                }
            }
            // At most one Single filter is allowed, and a Single filter excludes every Conditional
            // one. Single 1 with Conditional 0 passes; Single 1 with Conditional 2, or Single 2,
            // fails. A search filter does not exempt a query from this rule.
            bool R = this.singleFilterCount <= 1 && (this.singleFilterCount != 1 || conditionalFilterCount <= 0);
            if (!R)
            {
                throw ErrorMessages.b("500", "An invalid filters combination is specified in query. Please check "
                    + "the documentation for more detailed information.",
                    new object[0]);
            }
            // Without a search filter, a query with no Single or Conditional filter gets the
            // defaults further down; otherwise only the channels rule can still refuse it.
            R = hasSearchFilter;
            if (!R)
            {
                R = this.singleFilterCount == 0 && conditionalFilterCount == 0;
                if (!R)
                {
                    // A Single filter passes here as it is. Conditional filters with no Single one
                    // pass on every table except channels, which needs both managedByMe and
                    // onBehalfOfContentOwner among the dlc keys.
                    R = conditionalFilterCount <= 0 || this.singleFilterCount != 0;
                    if (!R)
                    {
                        R = !tableName.Equals("channels");
                        if (!R)
                        {
                            R = dlc.ContainsKey("managedByMe") && dlc.ContainsKey("onBehalfOfContentOwner");
                            if (!R)
                            {
                                throw ErrorMessages.b("500", "An invalid filters combination is specified in query. Please check "
                                    + "the documentation for more detailed information.",
                                    new object[0]);
                            }
                        }
                    }
                }
                else
                {
                    // With no Single or Conditional filter, the two category tables get a default
                    // region and five other tables get mine=true. Every remaining table falls
                    // through to the exclusive-parameter check.
                    R = !tableName.Equals("guidecategories") && !tableName.Equals("videocategories");
                    if (!R)
                    {
                        V.Add(new YouTubeRequestBuilder.iX("regionCode", null, "US", YouTubeRequestBuilder.iu.Optional));
                    }
                    else
                    {
                        R = !tableName.Equals("activities") && !tableName.Equals("channels")
                        && !tableName.Equals("subscriptions") && !tableName.Equals("playlists")
                        && !tableName.Equals("channelsections");
                        if (!R)
                        {
                            V.Add(new YouTubeRequestBuilder.iX("mine", null, "true", YouTubeRequestBuilder.iu.Optional));
                        }
                        else
                        {
                            // The other tables need one of their exclusive parameters, which the
                            // error message names. videos is let through where its id or
                            // channelid filter is kept in dlc instead.
                            R = !TextHelpers.tk(exclusiveParameters) && !(tableName.Equals("videos") && (dlc.ContainsKey("id") || dlc.ContainsKey("channelid")));
                            if (R)
                            {
                                throw ErrorMessages.b("500", "Only one of those parameters '{0}' must be specified.", exclusiveParameters);
                            }
                        }
                    }
                }
            }
            else
            {
                // A search-specific filter on videos combined with id or channelid stays on the videos
                // endpoint and is no longer treated as a search: PublishedAt is not sent (the rows are
                // filtered by it), any other search filter is refused.
                R = !tableName.Equals("videos") || !dlc.ContainsKey("channelid") && !dlc.ContainsKey("id");
                if (!R)
                {
                    // Clearing the flag makes W() return false, so a videos query with id or
                    // channelid is not run as a search even though a search filter was given.
                    hasSearchFilter = false;
                    foreach (YouTubeRequestBuilder.iX filter in V.u())
                    {
                        R = filter.w != YouTubeRequestBuilder.iu.SearchSpecific || ((System.Collections.Generic.IList<YouTubeRequestBuilder.iX>)V).Remove(filter) && TextHelpers.ED(filter.G.GetColumnName(), "PublishedAt");
                        if (!R)
                        {
                            throw ErrorMessages.b("500", "The search filter {0} can't be used with Id or ChannelId on Videos.", filter.G.GetColumnName());
                        }
                    }
                }
                else
                {
                    // Otherwise, including videos without id or channelid, the query goes to the
                    // search endpoint. The type parameter comes from ADw.R over tableName up to
                    // its last character, and tableName becomes search so that a later picks the
                    // search part list and a page size of 50.
                    V.Add(new YouTubeRequestBuilder.iX("type", null, ADw.R(tableName, 0, tableName.Length - 1), YouTubeRequestBuilder.iu.Optional));
                    tableName = "search";
                }
            }
        }
        /// <summary>
        /// Returns the value for the order parameter, taken from the first ORDER BY column in lower
        /// case, after checking that the table and the column allow it.
        /// </summary>
        private string GetOrderParameter()
        {
            EvdeFen.Sql.SqlQueryStatement query = (EvdeFen.Sql.SqlQueryStatement)statement;
            string column = "";
            bool K;
            // Without ORDER BY the method returns before any table or column check, so tables that
            // refuse ordering still pass.
            K = !(query.GetOrderBy().Size() == 0);
            if (!K)
            {
                return "";
            }
            SqlOrderSpec orderSpec = query.GetOrderBy().Get(0);
            K = !(orderSpec.GetExpr() is EvdeFen.Sql.SqlGeneralColumn);
            if (!K)
            {
                EvdeFen.Sql.SqlGeneralColumn orderColumn = (EvdeFen.Sql.SqlGeneralColumn)orderSpec.GetExpr();
                column = orderColumn.GetColumnName().ToLower();
            }
            // Only commentThreads, search and subscriptions can be ordered. Because tableName is
            // read after a and ValidateFilters, commentThreads is the camel-case spelling, and
            // search also covers tables redirected there by a search filter.
            K = !tableName.Equals("commentThreads") && !tableName.Equals("search") && !tableName.Equals("subscriptions");
            if (K)
            {
                throw ErrorMessages.b("500", "{0} table does not support ordering or ordering is not "
                    + "supported for use in conjunction with the filter parameters.",
                    tableName.ToUpper());
            }
            // The table is checked before the column count, so two ORDER BY columns on a table
            // that cannot be ordered report the table error.
            K = query.GetOrderBy().Size() <= 1;
            if (!K)
            {
                throw ErrorMessages.b("500", "You can order only using one column");
            }
            bool supported = false;
            // Allowed values per table: time and relevance for commentThreads; alphabetical,
            // relevance and unread for subscriptions; date, rating, relevance, title, videocount
            // and viewcount for search.
            K = !tableName.Equals("commentThreads");
            if (!K)
            {
                K = !column.Equals("time") && !column.Equals("relevance");
                if (!K)
                {
                    supported = true;
                }
            }
            else
            {
                K = !tableName.Equals("subscriptions");
                if (!K)
                {
                    K = !column.Equals("alphabetical") && !column.Equals("relevance") && !column.Equals("unread");
                    if (!K)
                    {
                        supported = true;
                    }
                }
                else
                {
                    K = !tableName.Equals("search");
                    if (!K)
                    {
                        K = !column.Equals("date") && !column.Equals("rating") && !column.Equals("relevance")
                        && !column.Equals("title") && !column.Equals("videocount") && !column.Equals("viewcount");
                        if (!K)
                        {
                            supported = true;
                        }
                        // Lower-casing dropped the inner capitals, so videocount and viewcount get
                        // their camel-case spelling back before being returned.
                        K = !column.Equals("videocount");
                        if (!K)
                        {
                            column = "videoCount";
                        }
                        else
                        {
                            K = !column.Equals("viewcount");
                            if (!K)
                            {
                                column = "viewCount";
                            }
                        }
                    }
                }
            }
            K = !supported;
            if (!K)
            {
                EvdeFen.Sql.SortOrder direction = orderSpec.GetOrder();
                if (direction != EvdeFen.Sql.SortOrder.Asc)
                {
                    return column;
                }
            }
            else
            {
                throw ErrorMessages.b("500", "Column {0} is not supported in ORDER BY clause", column);
            }
            return column;
        }
        /// <summary>
        /// Walks the WHERE tree. Only AND branches are followed, so OR conditions and criteria the
        /// column mapping rejects add no filter (the data-access layer sends each side of an OR over
        /// a filter column as a query of its own).
        /// </summary>
        private void CollectFilters(EvdeFen.Sql.SqlExpression expression)
        {
            bool K = !(expression is EvdeFen.Sql.SqlCondition);
            if (!K)
            {
                EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)expression;
                // Nested AND conditions are followed to any depth, left side first, so filters
                // enter V in the order they appear in the WHERE clause.
                K = !(condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And);
                if (!K)
                {
                    this.CollectFilters(condition.GetLeft());
                    this.CollectFilters(condition.GetRight());
                }
            }
            else
            {
                K = !(expression is EvdeFen.Sql.SqlCriteria);
                if (!K)
                {
                    EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)expression;
                    EvdeFen.Sql.ComparisonType comparison = criteria.GetOperator();
                    FilterSide column = new FilterSide();
                    FilterSide value = new FilterSide();
                    // column and value are passed in new and read afterwards. When
                    // OperationHelpers.B returns false, the criterion adds nothing.
                    K = OperationHelpers.B(criteria, column, value, tableMetadata, comparison, JAV.n);
                    if (!K)
                    {
                        return;
                    }
                    K = TextHelpers.tk(value.a) && value.SK().q() <= 0;
                    if (!K)
                    {
                        // The filter kind comes from the column's extra info in the table
                        // metadata; columns that carry no known kind are dropped, and so is
                        // PublishedAt where it is a Single filter (playlists take no date bound).
                        YouTubeRequestBuilder.iu kind = GetFilterKind(column.w.GetExtraInfo(JAV.p));
                        K = kind == YouTubeRequestBuilder.iu.Ignored || kind == YouTubeRequestBuilder.iu.Single && TextHelpers.ED(column.Sm(), "PublishedAt");
                        if (K)
                        {
                            return;
                        }
                        K = comparison != EvdeFen.Sql.ComparisonType.IN;
                        if (!K)
                        {
                            string name = column.a.ToLower();
                            // IN on the videos id or channelid is kept in dlc as a list, not sent
                            // as a parameter, and only the first one for each name is kept. IN on
                            // videocategories id is joined into one value; IN on any other column
                            // adds nothing (the data-access layer reads its values one at a time).
                            K = tableName.Equals("videos") && (name.Equals("id")
                            || name.Equals("channelid")) && !dlc.ContainsKey(name);
                            if (K)
                            {
                                dlc.u(name, value.SK());
                            }
                            else
                            {
                                K = tableName.Equals("videocategories") && column.a.ToLower().Equals("id");
                                if (K)
                                {
                                    // Each IN item is passed with values to JAV.o, and the text of
                                    // values after the loop becomes the single parameter value for
                                    // id.
                                    ADp values = new ADp();
                                    AVz<string> items = value.SK().P();
                                    try
                                    {
                                        while (items.MoveNext())
                                        {
                                            JAV.o(values, items.get_Current());
                                        }
                                    }
                                    finally
                                    {
                                        K = items == null;
                                        if (!K)
                                        {
                                            ((System.IDisposable)items).Dispose();
                                        }
                                    }
                                    V.Add(new YouTubeRequestBuilder.iX(column.a, column.w, values.ToString(), kind));
                                }
                            }
                        }
                        else
                        {
                            // PublishedAt becomes publishedAfter and publishedBefore bounds
                            // formatted with CI(JAV.E). EQUAL sends both: the lower bound from the
                            // value after a(-1), and the upper bound from a second parse after
                            // a(1). SMALLER sends publishedBefore after a(-1), and SMALLER_EQUAL
                            // sends it without a call to a. BIGGER sends publishedAfter after
                            // a(1), and BIGGER_EQUAL sends it without a call to a. Any other
                            // operator sends no bound.
                            K = !TextHelpers.ED(column.Sm(), "PublishedAt");
                            if (!K)
                            {
                                // The parsed value is kept in the field publishedDate, which every
                                // PublishedAt criterion overwrites.
                                this.publishedDate = Re.l(value.Sm(), false, true);
                                K = !comparison.Equals(EvdeFen.Sql.ComparisonType.EQUAL);
                                if (!K)
                                {
                                    this.publishedDate.a(-1);
                                    V.Add(new YouTubeRequestBuilder.iX("publishedAfter", column.w,
                                    this.publishedDate.CI(JAV.E), kind));
                                    this.publishedDate = Re.l(value.Sm(), false, true);
                                    this.publishedDate.a(1);
                                    V.Add(new YouTubeRequestBuilder.iX("publishedBefore", column.w,
                                    this.publishedDate.CI(JAV.E), kind));
                                }
                                else
                                {
                                    K = !comparison.Equals(EvdeFen.Sql.ComparisonType.SMALLER);
                                    if (!K)
                                    {
                                        this.publishedDate.a(-1);
                                        V.Add(new YouTubeRequestBuilder.iX("publishedBefore", column.w,
                                        this.publishedDate.CI(JAV.E), kind));
                                    }
                                    else
                                    {
                                        K = !comparison.Equals(EvdeFen.Sql.ComparisonType.SMALLER_EQUAL);
                                        if (!K)
                                        {
                                            V.Add(new YouTubeRequestBuilder.iX("publishedBefore", column.w,
                                            this.publishedDate.CI(JAV.E), kind));
                                        }
                                        else
                                        {
                                            K = !comparison.Equals(EvdeFen.Sql.ComparisonType.BIGGER);
                                            if (!K)
                                            {
                                                this.publishedDate.a(1);
                                                V.Add(new YouTubeRequestBuilder.iX("publishedAfter", column.w,
                                                this.publishedDate.CI(JAV.E), kind));
                                            }
                                            else
                                            {
                                                K = !comparison.Equals(EvdeFen.Sql.ComparisonType.BIGGER_EQUAL);
                                                if (!K)
                                                {
                                                    V.Add(new YouTubeRequestBuilder.iX("publishedAfter", column.w,
                                                    this.publishedDate.CI(JAV.E), kind));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Apart from PublishedAt, only equality turns into a parameter;
                                // any other operator sends nothing (the rows are filtered by it,
                                // or the statement is refused where it is on an input column).
                                K = !comparison.Equals(EvdeFen.Sql.ComparisonType.EQUAL);
                                if (!K)
                                {
                                    // On videos, id and channelid equal to a value go to dlc as a
                                    // one-item list under the lower-case name, as in the IN case.
                                    // No V entry is made, so ValidateFilters does not count them
                                    // and sees them only through its dlc key tests.
                                    string name = column.Sm().ToLower();
                                    K = tableName.Equals("videos") && (name.Equals("id")
                                    || name.Equals("channelid"));
                                    if (K)
                                    {
                                        ASI<string> values = new ASI<string>();
                                        values.Add(value.Sm());
                                        dlc.u(name, values);
                                    }
                                    else
                                    {
                                        // Any other column becomes a parameter named after the
                                        // column, with its value passed through TextHelpers.tl and
                                        // its kind taken from the metadata.
                                        V.Add(new YouTubeRequestBuilder.iX(column.Sm(), column.w,
                                        TextHelpers.tl(value.Sm()), kind));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The match on the info text is made through TextHelpers.ED; anything that is not recognised is
        /// Ignored.
        /// </summary>
        private YouTubeRequestBuilder.iu GetFilterKind(string info)
        {
            // The names are tried in the order searchspecific, single, optional, conditional, and
            // the first one TextHelpers.ED accepts decides the kind.
            bool K = !TextHelpers.ED(info, "searchspecific");
            if (!K)
            {
                return YouTubeRequestBuilder.iu.SearchSpecific;
            }
            K = !TextHelpers.ED(info, "single");
            if (!K)
            {
                return YouTubeRequestBuilder.iu.Single;
            }
            K = !TextHelpers.ED(info, "optional");
            if (!K)
            {
                return YouTubeRequestBuilder.iu.Optional;
            }
            K = !TextHelpers.ED(info, "conditional");
            if (!K)
            {
                return YouTubeRequestBuilder.iu.Conditional;
            }
            return YouTubeRequestBuilder.iu.Ignored;
        }

        /// <summary>
        /// Maps a lower-case table name to the comma-separated part list of its endpoint. As side
        /// effects, it stores the endpoint spelling in tableName and raises maxPageSize for
        /// pageable tables. For example, commentthreads gives id,replies,snippet, tableName
        /// commentThreads and a page size of 100, while languages gives snippet and i18nLanguages
        /// with no page size. An unknown name returns null. Because it writes tableName and
        /// maxPageSize, calling it outside BuildRequestPath changes the state the later steps there
        /// read.
        /// </summary>
        public string a(string d)
        {
            string parts = null;
            // The page size is 50 for activities, channels, search, playlistitems, playlists,
            // subscriptions and videos, and 100 for comments and commentthreads; every other table
            // leaves it at -1.
            bool K = !d.Equals("activities");
            if (!K)
            {
                parts = "contentDetails,id,snippet";
                maxPageSize = 50;
            }
            else
            {
                K = !d.Equals("captions");
                if (!K)
                {
                    parts = "id,snippet";
                }
                else
                {
                    K = !d.Equals("comments");
                    if (!K)
                    {
                        parts = "id,snippet";
                        maxPageSize = 100;
                    }
                    else
                    {
                        K = !d.Equals("videoabusereportreasons");
                        if (!K)
                        {
                            parts = "id,snippet";
                            d = "videoAbuseReportReasons";
                        }
                        else
                        {
                            K = !d.Equals("channels");
                            if (!K)
                            {
                                parts = "brandingSettings,contentDetails,id,snippet,statistics,status";
                                maxPageSize = 50;
                            }
                            else
                            {
                                K = !d.Equals("channelsections");
                                if (!K)
                                {
                                    parts = "contentDetails,id,snippet";
                                    d = "channelSections";
                                }
                                else
                                {
                                    K = !d.Equals("commentthreads");
                                    if (!K)
                                    {
                                        parts = "id,replies,snippet";
                                        d = "commentThreads";
                                        maxPageSize = 100;
                                    }
                                    else
                                    {
                                        K = !d.Equals("guidecategories");
                                        if (!K)
                                        {
                                            parts = "snippet";
                                            d = "guideCategories";
                                        }
                                        else
                                        {
                                            K = !d.Equals("languages");
                                            if (!K)
                                            {
                                                parts = "snippet";
                                                d = "i18nLanguages";
                                            }
                                            else
                                            {
                                                K = !d.Equals("regions");
                                                if (!K)
                                                {
                                                    parts = "snippet";
                                                    d = "i18nRegions";
                                                }
                                                else
                                                {
                                                    K = !d.Equals("videocategories");
                                                    if (!K)
                                                    {
                                                        parts = "snippet";
                                                        d = "videoCategories";
                                                    }
                                                    else
                                                    {
                                                        K = !d.Equals("search");
                                                        if (!K)
                                                        {
                                                            this.maxPageSize = 50;
                                                            parts = "snippet";
                                                        }
                                                        else
                                                        {
                                                            K = !d.Equals("playlistitems");
                                                            if (!K)
                                                            {
                                                                this.maxPageSize = 50;
                                                                parts = "contentDetails,id,snippet,status";
                                                                d = "playlistItems";
                                                            }
                                                            else
                                                            {
                                                                K = !d.Equals("playlists");
                                                                if (!K)
                                                                {
                                                                    this.maxPageSize = 50;
                                                                    parts = "contentDetails,id,player,snippet,status";
                                                                }
                                                                else
                                                                {
                                                                    K = !d.Equals("subscriptions");
                                                                    if (!K)
                                                                    {
                                                                        this.maxPageSize = 50;
                                                                        parts = "contentDetails,id,snippet,subscriberSnippet";
                                                                    }
                                                                    else
                                                                    {
                                                                        K = !d.Equals("videos");
                                                                        if (!K)
                                                                        {
                                                                            this.maxPageSize = 50;
                                                                            parts = "contentDetails,id,player,recordingDetails,snippet,statistics,status";
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Written for every input, so a name not matched above keeps the spelling it came in
            // with.
            tableName = d;
            string result = parts;
            return result;
        }

        /// <summary>
        /// One request parameter: S is the name, G is the column it came from (null for defaults
        /// this class adds), H is the value, and w is the kind that ValidateFilters counts.
        /// </summary>
        public sealed class iX
        {
            public string S;
            public EvdeFen.Sql.ColumnInfo G;
            public string H;
            public YouTubeRequestBuilder.iu w;
            public iX(string name, EvdeFen.Sql.ColumnInfo column, string value, YouTubeRequestBuilder.iu kind)
            {
                S = name;
                G = column;
                H = value;
                w = kind;
            }
        }
    }
}
