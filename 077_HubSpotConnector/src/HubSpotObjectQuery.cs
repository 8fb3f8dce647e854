/*
 * Runs a paged SELECT against one object table and maps the JSON replies to rows. ConfigureRequest
 * decides whether ItemURL is wanted. Prepare configures the shared builder, dispatches a probe
 * builder to learn whether filters push down (canPage), and only then sizes pages.
 * ResolveRequestUrl either answers an aggregate at once, or chooses POST with a payload, URL
 * parameters or GET, and registers where the next-page cursor sits. ReadNextPage queues the
 * following page by cursor or by numeric offset, spacing requests through lastRequestTicks.
 * ProcessRecord and ProcessValues turn each reply row into output.
 */
using StatementType = EvdeFen.Sql.StatementType;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Transactions;
using EvdeFen.Sql;

namespace HubSpotConnector
{
    internal class HubSpotObjectQuery : PagedSelectBase
    {
        public HubSpotObjectQuery()
        {
            // Maps lower-case internal property names to the column names their values are
            // reported under. It starts with four built-in fields, and ProcessColumn rewrites an
            // entry when a static or custom table's column renames one of them.
            this.propertyNameMap = new LookupDictionary<string, string>();
            this.propertyNameMap.t("id", "Id");
            this.propertyNameMap.t("archived", "Archived");
            this.propertyNameMap.t("createdat", "CreatedAt");
            this.propertyNameMap.t("updatedat", "UpdatedAt");
        }

        private readonly LookupDictionary<string, string> propertyNameMap;

        private bool isCustomTableType;

        private bool hasRemappedProperties = false;

        /// <summary>
        /// Set from the probe's CanPushDown. It selects POST in ResolveRequestUrl, lifts the page
        /// cap to 200 and switches ReadNextPage to numeric offsets.
        /// </summary>
        protected internal bool canPage;

        protected internal bool isAssociationsTable;

        protected internal bool isPropertiesHistory;

        protected internal bool isPropertiesTable;

        /// <summary>
        /// The Clock.X reading of the last request sent. ReadNextPage compares it against a gap of
        /// 1000 before queuing another page.
        /// </summary>
        protected internal long lastRequestTicks = 0;

        protected internal bool hasIdFilter;

        /// <summary>
        /// The position of ItemURL in each row, fixed when the first row's names are built.
        /// </summary>
        private int itemUrlIndex;

        private bool includeItemUrl;

        internal bool isAggregateQuery;

        /// <summary>
        /// The first SELECT column once IsAggregateSelect accepts it. ExecuteAggregate names its
        /// output column after it.
        /// </summary>
        private SqlColumn aggregateColumn;

        public override void ConfigureRequest(ActionContext context)
        {
            base.ConfigureRequest(context);
            SqlCollection<SqlColumn> columns;
            bool found;
            int index;
            string tableType;
            // ItemURL is only looked for when dgv is dpb, Companies, Deals or Tickets. For any
            // other table it stays off even if selected.
            bool unsupported = !StringHelper.bY(new string[] { HubSpotQueries.dpb, "Companies", "Deals", "Tickets" }, this.dgv, true);
            if (!unsupported)
            {
                columns = this.B.GetStatement().GetColumns();
                found = false;
                for (index = 0; index < columns.Size(); index++)
                {
                    // The loop stops at the first column named ItemURL. Here `unsupported` is
                    // reused to mean "this column is not ItemURL".
                    unsupported = !StringHelper.oE("ItemURL", columns.Get(index).GetColumnName());
                    if (!unsupported)
                    {
                        found = true;
                        break;
                    }
                }

                this.includeItemUrl = found;
            }
            else
            {
                this.includeItemUrl = false;
            }

            tableType = this.dgw.GetExtraInfo("other:hubspottabletype");
            // Only static and custom table types enable the property renaming in ProcessColumn.
            this.isCustomTableType = StringHelper.bY(new string[] { "static", "custom" }, tableType, true);
        }

        protected internal override void Prepare()
        {
            base.IsAssociationTable = AssociationTable.IsAssociationTable(this.dgw);
            this.isAssociationsTable = StringHelper.oE(this.dgv, "AssociationsTypes");
            this.isPropertiesTable = StringHelper.oE(this.dgw.GetExtraInfo("other:hubspottabletype"), "properties");
            this.isPropertiesHistory = StringHelper.oE(this.dgw.GetExtraInfo("other:hubspottabletype"), "properties_history");
            this.isAggregateQuery = this.IsAggregateSelect(this.B);
            bool expandAssociations = ((ConnectorBase)this).n.GO("ExpandAssociations", false);
            bool archived;
            // Builder setup and probing use t, which is cast to HubSpotQueryBuilder. When t is
            // null, only the page size is set below.
            if (((ConnectorBase)this).t != null)
            {
                SqlQueryStatement select = this.B.GetSelect();
                int offset = select.GetOffset();
                // A SQL OFFSET seeds V as text; for example, OFFSET 50 gives "50". Numeric paging
                // later adds Y to that value.
                if (offset > 0)
                {
                    base.V = StringHelper.jm(offset);
                }

                HubSpotQueryBuilder builder = (HubSpotQueryBuilder)((ConnectorBase)this).t;
                string archivedValue = ColumnLookup.n(this.B.GetStatement().GetCriteria(), "Archived");
                // Archived comes from an Archived condition in the WHERE clause, else from the
                // Archived connection property (default false). It is kept only for tables that
                // IsSupportedTable accepts.
                archived = StringHelper.ob(archivedValue, ((ConnectorBase)this).n.GO("Archived", false)) && HubSpotBatchConnector.IsSupportedTable(this.dgw);
                bool isObjectsApiTable = StringHelper.ob(this.dgw.GetExtraInfo("other:isObjectsApiTable"), false);
                // Aggregates on non-list tables count as remote even without a pushable filter or
                // sort.
                bool remote = HubSpotQueryRewriter.HasRemoteFilterOrSort(isObjectsApiTable, archived, this.B, builder) || this.isAggregateQuery && !this.IsListTable;
                this.ConfigureBuilder(builder, archived, remote, expandAssociations);
                // The probe receives the same flags as the real builder, so its answer reflects
                // the configuration the request will use.
                this.ProbeCapabilities(archived, remote, expandAssociations);
            }

            if (this.includeItemUrl)
            {
                this.LoadPortalDetails(((ConnectorBase)this).n, this.dgu, base.e);
            }

            // Page sizing must follow the probe, because GetMaxPageSize reads canPage.
            this.InitializePageSize();
            base.Prepare();
        }

        private void ConfigureBuilder(HubSpotQueryBuilder builder, bool archived, bool remote, bool expandAssociations)
        {
            builder.SetLegacyMode(archived);
            builder.SetCanPushDown(remote);
            builder.SetSubqueryMode(base.IsAssociationTable);
            builder.SetUsingAssociations(expandAssociations);
        }

        private void ProbeCapabilities(bool archived, bool remote, bool expandAssociations)
        {
            // A separate builder is dispatched only to read its results, leaving t as
            // ConfigureBuilder set it. CreateOperation is virtual, so a subclass can supply the
            // probe.
            HubSpotQueryBuilder probe = (HubSpotQueryBuilder)this.CreateOperation();
            this.ConfigureBuilder(probe, archived, remote, expandAssociations);
            probe.SetStatementKind(StatementType.SELECT);
            ((QueryTranslator)probe).SetStatement(this.B.GetStatement());
            probe.SetAlias(this.dgv);
            probe.SetTable(this.dgw);
            probe.SetMapper(((ConnectorBase)this).b);
            ((QueryTranslator)probe).SetPriority(1);
            probe.SetSeparator("0");
            probe.Dispatch();
            this.canPage = probe.CanPushDown();
            this.hasIdFilter = probe.IsSortApplied();
            // An aggregate is asked of the service only where it takes the whole WHERE; else it, and
            // the OFFSET (the first page starts at the first row), are applied to the rows.
            this.isAggregateQuery &= probe.GetUnsupportedItems().Eh() == 0;
            if (probe.GetUnsupportedItems().Eh() > 0)
            {
                base.V = "0";
            }
        }

        /// <summary>
        /// Factory for the probe builder. It returns a new HubSpotQueryBuilder unless overridden.
        /// </summary>
        protected internal virtual QueryTranslator CreateOperation()
        {
            QueryTranslator operation = new HubSpotQueryBuilder();
            return operation;
        }

        public override void ResolveRequestUrl()
        {
            HubSpotQueryBuilder builder = (HubSpotQueryBuilder)((ConnectorBase)this).t;
            this.dgx = ((ConnectorBase)this).t.GetOutput();
            this.D = null;
            bool usePost;
            ConnectionProperties historyMap;
            // An aggregate is answered entirely inside ExecuteAggregate, so none of the method,
            // paging or throttle setup below runs for it.
            if (this.isAggregateQuery)
            {
                this.ExecuteAggregate();
            }
            else
            {
                // Properties tables read their options from the table's selectXPaths plus
                // /options. History tables map each child under propertiesWithHistory to a
                // PropertyName column and register both result levels.
                if (this.isPropertiesTable)
                {
                    ((ConnectorBase)this).F.o("options", this.dgw.GetExtraInfo("other:selectXPaths") + "/options");
                }
                else if (this.isPropertiesHistory)
                {
                    historyMap = new ConnectionProperties();
                    historyMap.o("/json/results/propertiesWithHistory/*/", "PropertyName");
                    this.dgu.Rb("repeatNameElementMap", historyMap);
                    ((ConnectorBase)this).F.V("/json/results/");
                    ((ConnectorBase)this).F.V("/json/results/propertiesWithHistory/*/");
                }

                this.AddAssociationPaths(builder);
                // POST with the builder's JSON body is used when the filter pushes down or the
                // table is a list table. Tables flagged supportsUrlParameters get the criteria as
                // query parameters instead, and all others use GET.
                usePost = this.canPage || this.IsListTable;
                if (usePost)
                {
                    ((ConnectorBase)this).K = "post";
                    string body = builder.BuildPayload(this.B, CountMode.ResolvePropertiesOnly);
                    ((ConnectorBase)this).F.B(body);
                }
                else if (StringHelper.ob(this.dgw.GetExtraInfo("other:supportsUrlParameters"), false))
                {
                    this.BuildFilterClause();
                }
                else
                {
                    ((ConnectorBase)this).K = "get";
                }

                ((ConnectorBase)this).F.L("NextOffset", "/json/paging/next/after");
                // List tables register NextOffset a second time, with /json/offset, after the
                // default /json/paging/next/after. They also expose /json/hasMore as HasMore,
                // which ReadNextPage reads.
                if (this.IsListTable)
                {
                    ((ConnectorBase)this).F.L("NextOffset", "/json/offset");
                    ((ConnectorBase)this).F.L("HasMore", "/json/hasMore");
                }

                // The throttle wait happens before lastRequestTicks is stamped, so the stamp
                // records when this request goes out.
                this.ThrottleRequests();
                this.lastRequestTicks = Clock.X();
            }
        }

        /// <summary>
        /// Sends one count request and writes a single row. "count" maps to Total (the search's
        /// total), "max" to Update, and anything else, such as "min", to Upsert.
        /// </summary>
        private void ExecuteAggregate()
        {
            bool isMax;
            CountMode mode = StringHelper.oE(this.B.GetStatement().GetColumns().Get(0).GetColumnName(), "count") ? CountMode.Total : ((isMax = StringHelper.oE(this.B.GetStatement().GetColumns().Get(0).GetColumnName(), "max")) ? CountMode.Update : CountMode.Upsert);
            string payload = ((HubSpotQueryBuilder)((ConnectorBase)this).t).BuildPayload(this.B, mode);
            RecordCountReader reader = new RecordCountReader((HubSpotQueryBuilder)((ConnectorBase)this).t, mode, this.dgx, payload);
            reader.ExecuteCountQuery(this.dgu);
            // The output column takes the alias when Qj does not hold for it, else the function
            // name. So SELECT COUNT(*) AS total writes total, and a bare COUNT(*) writes count.
            string columnName = StringHelper.Qj(this.aggregateColumn.GetAlias()) ? this.aggregateColumn.GetColumnName() : this.aggregateColumn.GetAlias();
            this.dgu.RJ(columnName, StringHelper.jz(reader.GetCount()));
            this.dgu.WI();
            this.W = false;
        }

        /// <summary>
        /// Only the first SELECT column is examined, and it must be a formula column named count,
        /// max or min. So SELECT Name, COUNT(*) is not an aggregate, because Name comes first.
        /// </summary>
        private bool IsAggregateSelect(EvdeFen.Sql.SqlParser parser)
        {
            SqlColumn column = parser.GetStatement().GetColumns().Get(0);
            bool isAggregate = column is SqlFormulaColumn && (StringHelper.oE(column.GetColumnName(), "count") || StringHelper.oE(column.GetColumnName(), "max") || StringHelper.oE(column.GetColumnName(), "min"));
            if (isAggregate)
            {
                this.aggregateColumn = column;
            }

            return isAggregate;
        }

        protected internal void AddAssociationPaths(HubSpotQueryBuilder builder)
        {
            string[] associatedTable;
            // When the builder reports IsSortApplied, the request reads one record's associations.
            // The flags and the builder's base path go into e, and rows are read from
            // /json/results.
            if (builder.IsSortApplied())
            {
                base.e.KK("specificAssociationsSelect", "true");
                base.e.KK("specificAssociationsSelectID", builder.GetBasePath());
                associatedTable = StringHelper.ml(this.dgw.GetExtraInfo("other:associatedTable"), "|");
                // The type is the second part of associatedTable split on '|'; for example,
                // 'Contacts|Companies' gives 'Companies'. Any other shape falls back to the
                // builder's single-value filter.
                base.e.KK("specificAssociationsSelectType", associatedTable.Length == 2 ? associatedTable[1] : builder.GetSingleValueFilter());
                ((ConnectorBase)this).F.V("/json/results");
            }
            else
            {
                string[] xpaths = builder.GetSelectXPaths();
                if (xpaths != null)
                {
                    foreach (string xpath in xpaths)
                    {
                        ((ConnectorBase)this).F.V(xpath);
                    }
                }

                // With pushed filters, /json and /json/properties are registered in addition to
                // the builder's select XPaths.
                if (builder.HasPushedFilters())
                {
                    ((ConnectorBase)this).F.V("/json");
                    ((ConnectorBase)this).F.V("/json/properties");
                }
            }
        }

        /// <summary>
        /// Adds each collected criterion to dgx as a query parameter, then replaces dgx with the
        /// resulting URL.
        /// </summary>
        protected internal void BuildFilterClause()
        {
            LookupDictionary<string, FilterEntry> criteria = ((ConnectorBase)this).t.GetCriteria();
            UrlBuilder url = new UrlBuilder(this.dgx);
            url.q(false);
            url.L(false);
            MapEntryEnumerator keys = criteria.C();
            while (keys.SU())
            {
                FilterEntry filter = criteria.C((string)keys.Sf());
                EvdeFen.Sql.ColumnInfo column = filter.GetColumn();
                string internalName = column.GetExtraInfo("other:internalname");
                // The parameter name is ResolveFilterName's pick for this operator, passed through
                // ov together with the column's internal name.
                string filterName = HubSpotObjectQuery.ResolveFilterName(column, filter);
                filterName = StringHelper.ov(filterName, internalName);
                string value = filter.GetValue();
                ItemList<string> values = filter.GetValues();
                // ObjectProperty values must split on '=' into exactly two parts. For example,
                // 'city=Boston' becomes parameter ObjectProperty.city with value Boston, and any
                // other shape throws.
                if (StringHelper.oE(internalName, "ObjectProperty"))
                {
                    string[] parts = StringHelper.ml(value, "=");
                    if (parts.Length != 2)
                    {
                        throw ErrorFactory2.CreateDataSourceError("Please specify the value of ObjectProperty column in the correct format : 'propertyName=propertyValue'");
                    }

                    url.X(StringHelper.QR(internalName + "." + parts[0]), StringHelper.QR(parts[1]));
                }
                else if (filter.GetOperator() == ComparisonType.IN && StringHelper.Qj(value) && values != null && values.Eh() != 0)
                {
                    // allowedCount is the number of comma-separated entries in the column's
                    // info:value, or 0 when Qj holds for that value.
                    string allowedValues = column.GetExtraInfo("info:value");
                    int allowedCount = StringHelper.Qj(allowedValues) ? (0) : (StringHelper.ml(allowedValues, ",").Length);
                    this.AddInFilterValues(url, values, filterName, allowedCount);
                }
                else
                {
                    // Every other operator sends its single value under the resolved name.
                    url.X(StringHelper.QR(filterName), StringHelper.QR(value));
                }
            }

            this.dgx = url.ToString();
        }

        /// <summary>
        /// Picks a parameter name by operator from other:filtername. The separators split entries
        /// on ';', the name from its operators on ':', and operators on ','. For example,
        /// 'after:&gt;,&gt;=;before:&lt;' with &gt; gives 'after'. Entries that are not name:list
        /// pairs are skipped, and with no match the raw text is returned, so a plain 'email' comes
        /// back unchanged.
        /// </summary>
        private static string ResolveFilterName(EvdeFen.Sql.ColumnInfo column, FilterEntry filter)
        {
            string filterName = column.GetExtraInfo("other:filtername");
            string[] entries = StringHelper.B(filterName, true, ";", true);
            if (entries != null)
            {
                foreach (string entry in entries)
                {
                    string[] parts = StringHelper.B(entry, true, ":", true);
                    if (parts.Length != 2)
                    {
                        continue;
                    }

                    string[] operators = StringHelper.B(parts[1], true, ",", true);
                    foreach (string op in operators)
                    {
                        if (ColumnLookup.tG(op) == filter.GetOperator())
                        {
                            string name = parts[0];
                            return name;
                        }
                    }
                }
            }

            return filterName;
        }

        /// <summary>
        /// Sends an IN list as one parameter per value. For formTypes, when the count after
        /// QueryExecutor.t equals allowedCount, a single value 'all' is sent instead; for example,
        /// allowed 'a,b,c' with IN ('a','b','c') sends all.
        /// </summary>
        private void AddInFilterValues(UrlBuilder url, ItemList<string> values, string name, int allowedCount)
        {
            values = QueryExecutor.t<string>(values);
            bool allSelected = StringHelper.oE(name, "formTypes") && values.Eh() == allowedCount;
            if (!allSelected)
            {
                using (ItemEnumerator<string> items = values.Y())
                {
                    while (items.MoveNext())
                    {
                        url.X(StringHelper.QR(name), StringHelper.QR(items.Current));
                    }
                }
            }
            else
            {
                url.X(StringHelper.QR(name), StringHelper.QR("all"));
            }
        }

        public override void ReadNextPage(ResultRow row)
        {
            // Paging applies when a full page came back, or a cursor-paged table's answer names a
            // next page (the service may give fewer rows than asked), and this is not an
            // association subquery.
            bool isPaged = (base.F == this.O || !this.canPage && !StringHelper.Qj(row.Oc("NextOffset"))) && !base.IsAssociationTable;
            // Cursor paging applies to non-pushable paged queries and always to properties
            // history. V takes the reply's NextOffset; list tables pass it to C.EZ only when
            // HasMore is true, and other tables pass it as is.
            if ((isPaged && !this.canPage) || this.isPropertiesHistory)
            {
                base.V = row.Oc("NextOffset");
                if (this.IsListTable)
                {
                    if (StringHelper.oh(row.Oc("HasMore"), false))
                    {
                        base.C.EZ(base.V);
                    }
                }
                else
                {
                    base.C.EZ(base.V);
                }
            }
            else if (isPaged)
            {
                // This branch is reached only with canPage set. The next start is V plus Y, and a
                // request within 1000 of the last one first waits out the remainder.
                long now = Clock.X();
                if (now - this.lastRequestTicks > 1000)
                {
                    // Paging stops once V plus Y reaches 10000. For example, V "9800" with Y 200
                    // gives 10000, so nothing further is queued.
                    if (this.canPage && int.Parse(base.V) + this.Y >= 10000)
                    {
                        return;
                    }

                    base.C.EZ((int.Parse(base.V) + this.Y) + "");
                    this.lastRequestTicks = Clock.X();
                }
                else
                {
                    try
                    {
                        // For example, 400 since the last request gives a 650 ms sleep and then a
                        // retry of ReadNextPage. Exceptions from the sleep or the retry go to
                        // StringHelper.ku and are not rethrown.
                        System.Threading.Thread.Sleep((int)(1000 - (now - this.lastRequestTicks) + 50));
                        this.ReadNextPage(row);
                    }
                    catch (Exception ex)
                    {
                        StringHelper.ku(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sleeps until more than 1000 has passed since the time stored in the _timeSentLastRequest
        /// connection property. For example, a send 300 earlier gives a 750 ms sleep.
        /// </summary>
        protected internal void ThrottleRequests()
        {
            string lastSent = ((ConnectorBase)this).n.GetConnectionProperty("_timeSentLastRequest");
            if (!StringHelper.Qj(lastSent))
            {
                long now = Clock.X();
                long sentAt = StringHelper.ox(lastSent, now - 1000);
                if (now - sentAt <= 1000)
                {
                    try
                    {
                        System.Threading.Thread.Sleep((int)(1000 - (now - sentAt) + 50));
                    }
                    catch (Exception ex)
                    {
                        StringHelper.ku(ex);
                    }
                }
            }
        }

        public override void ProcessColumn(EvdeFen.Sql.ColumnInfo column)
        {
            string columnName = column.GetColumnName();
            string xpath = column.GetExtraInfo("other:internalname");
            // Only columns without other:delimitedxpath are registered here. With pushed filters,
            // the relative specific XPath is preferred over the internal name.
            if (StringHelper.Qj(column.GetExtraInfo("other:delimitedxpath")))
            {
                if (((HubSpotQueryBuilder)((ConnectorBase)this).t).HasPushedFilters())
                {
                    xpath = StringHelper.ov(column.GetExtraInfo("other:relativespecificxpath"), xpath);
                }

                if (!StringHelper.Qj(xpath))
                {
                    ((ConnectorBase)this).F.L(columnName, xpath);
                }
            }

            if (this.isCustomTableType)
            {
                string internalName = StringHelper.js(column.GetExtraInfo("other:internalname"));
                // Handles a renamed built-in property, for example internal name createdat on a
                // column called Created. The map entry is pointed at the new name, the old and new
                // names are passed to F.o().t, and hasRemappedProperties is set so ProcessValues
                // rewrites the keys.
                if (!StringHelper.Qj(internalName) && this.propertyNameMap.ContainsKey(internalName) && !StringHelper.oI(columnName, this.propertyNameMap.C(columnName)))
                {
                    string previousName = this.propertyNameMap.C(internalName);
                    this.propertyNameMap.t(internalName, StringHelper.js(columnName));
                    ((ConnectorBase)this).F.o().t(previousName);
                    ((ConnectorBase)this).F.o().t(columnName);
                    this.hasRemappedProperties = true;
                }
            }
        }

        public override void ProcessRecord(ResultRow row)
        {
            // List and list-membership rows for which Qj holds on id or objectid produce no output
            // row.
            if (this.IsListTable && StringHelper.Qj(row.Oc("id")))
            {
                return;
            }
            else if (this.IsListMembershipTable && StringHelper.Qj(row.Oc("objectid")))
            {
                return;
            }
            else if (this.isPropertiesHistory)
            {
                // Properties-history rows are flattened. When a row has a Value, its columns are
                // copied by lower-cased name into a fresh row from dgu.WM(), and NextOffset is
                // carried along in either case.
                this.dgu.WM().OW("*");
                ResultRow nextRow = this.dgu.WM();
                nextRow.ON(true);
                bool hasValue = row.Oc("Value") != null;
                if (hasValue)
                {
                    foreach (EvdeFen.Sql.ColumnInfo column in ((ConnectorBase)this).b.j())
                    {
                        string name = column.GetColumnName().ToLower();
                        nextRow.KK(name, row.Oc(name));
                    }
                }

                string nextOffset = row.Oc("NextOffset");
                if (!StringHelper.Qj(nextOffset))
                {
                    nextRow.KK("NextOffset", nextOffset);
                }

                if (hasValue)
                {
                    this.ProcessValues(row);
                }
                else
                {
                    // A row without a Value yields no data, but its NextOffset still drives
                    // ReadNextPage so the history keeps paging.
                    this.ReadNextPage(nextRow);
                }
            }
            else
            {
                this.ProcessValues(row);
            }
        }

        private void ProcessValues(ResultRow row)
        {
            ConnectionProperties names = (ConnectionProperties)row.Wb();
            ValueList values = (ValueList)row.WD();
            // Name positions are built once, while L is still null. ItemURL gets the slot from
            // names.e(), and remapping is applied at the same time.
            if (base.L == null)
            {
                ColumnLookup.X(names, ((ConnectorBase)this).b, this.B.GetStatement(), base.o);
                if (this.includeItemUrl)
                {
                    this.itemUrlIndex = names.e();
                    names.o("ItemURL", this.itemUrlIndex);
                }

                if (this.hasRemappedProperties)
                {
                    this.RemapPropertyKeys(names);
                }
            }

            ColumnLookup.F(names, values, base.o);
            if (this.includeItemUrl)
            {
                // Rows too short for the ItemURL slot are extended first. For example, if ItemURL
                // got index 5, a five-value row grows to six before BuildRecordUrl's result is
                // set.
                if (values.C() <= this.itemUrlIndex)
                {
                    values.L(this.itemUrlIndex + 1);
                }

                values.B(this.itemUrlIndex, this.BuildRecordUrl(row));
            }

            base.ProcessRecord(row);
        }

        /// <summary>
        /// For each map key, the first of properties.key, results.key and json.key that exists is
        /// renamed. The properties form takes the mapped column name, for example
        /// properties.createdat becomes CreatedAt; the other two take the bare key.
        /// </summary>
        private void RemapPropertyKeys(ConnectionProperties names)
        {
            MapEntryEnumerator keys = EnumeratorFactory.yt<string, string>(this.propertyNameMap);
            while (keys.SU())
            {
                string key = (string)keys.Sf();
                string mappedName = this.propertyNameMap.C(key);
                string propertiesKey = "properties." + key;
                string resultsKey = "results." + key;
                string jsonKey = "json." + key;
                object index;
                if ((index = names.k(propertiesKey)) != null)
                {
                    names.o(mappedName, index);
                    names.Remove(propertiesKey);
                }
                else if ((index = names.k(resultsKey)) != null)
                {
                    names.o(key, index);
                    names.Remove(resultsKey);
                }
                else if ((index = names.k(jsonKey)) != null)
                {
                    names.o(key, index);
                    names.Remove(jsonKey);
                }
            }
        }

        public override void ProcessTypeRecord(ResultRow row)
        {
            // Rows from the AssociationsTypes table report the target object name derived from
            // their name as type.
            if (this.isAssociationsTable)
            {
                this.dgu.RJ("type", AssociationTable.GetToObjectName(row.Oc("name")));
            }

            this.dgu.WI();
        }

        protected internal override void AttachCompletionHandler()
        {
            base.AttachCompletionHandler();
            // Only list tables, and only when a request handler exists, get a BatchCache attached.
            if (this.dgz != null && this.IsListTable)
            {
                BatchCache cache = new BatchCache();
                cache.q(true);
                this.dgz.V(cache);
            }
        }

        /// <summary>
        /// Aggregates use a page size of 1. Otherwise PageSize is used when above 0, else
        /// GetDefaultPageSize, and the result is capped by GetMaxPageSize. For example, PageSize
        /// 1000 gives 500 on a list table and 200 on a pushable query. O and Y both receive the
        /// result.
        /// </summary>
        private void InitializePageSize()
        {
            int pageSize;
            if (this.isAggregateQuery)
            {
                pageSize = 1;
            }
            else
            {
                int requested = StringHelper.ok(base.e.Oc("PageSize"), -1);
                if (requested <= 0)
                {
                    pageSize = this.GetDefaultPageSize();
                }
                else
                {
                    pageSize = requested;
                }

                int maxPageSize = this.GetMaxPageSize();
                if (pageSize > maxPageSize)
                {
                    pageSize = maxPageSize;
                }
            }

            this.O = (this.Y = pageSize);
        }

        protected internal virtual int GetDefaultPageSize()
        {
            int pageSize;
            if (this.isPropertiesHistory)
            {
                pageSize = 50;
            }
            else
            {
                pageSize = 100;
            }

            return pageSize;
        }

        /// <summary>
        /// The first matching case wins. So properties history stays at 50 even when canPage holds,
        /// and canPage's 200 takes precedence over the list-table limits.
        /// </summary>
        protected internal virtual int GetMaxPageSize()
        {
            int pageSize;
            if (this.isPropertiesHistory)
            {
                pageSize = 50;
            }
            else if (this.canPage)
            {
                pageSize = 200;
            }
            else if (this.IsListMembershipTable)
            {
                pageSize = 250;
            }
            else if (this.IsListTable)
            {
                pageSize = 500;
            }
            else
            {
                pageSize = 100;
            }

            return pageSize;
        }
    }
}
