/*
 * Turns a parsed SQL SELECT over an analytics table into the pieces a reporting service request
 * needs: dimension and metric lists, filter strings, a sort expression, a date range, and segment,
 * cohort and id values. Callers set the column catalog, report type, table type and an optional
 * filter expression, then call Build. Build classifies the catalog's columns in ParseColumns,
 * walks the filter expression and then the WHERE tree, fills in a default date range and builds
 * the sort. On the GA4 schema the WHERE tree is walked twice, once for dimension conditions and
 * once for metric conditions; other schemas take one ga:-prefixed pass through
 * ApplyCriteriaSimple. Conditions that cannot be sent so that the service keeps exactly the
 * matching rows are collected in unsupportedFilters, and the getters expose all of this state
 * after Build.
 */
namespace AnalyticsConnector {
    /// Query processing based on queryInfo
    internal class GaQueryBuilder : QueryBase {
        /// <summary>
        /// Compared with "Reporting". That value turns on the aggregate rejection in ParseColumns
        /// and the stricter per-kind rules in SentExactly and Ga4Filter; with any other value a
        /// report column is sent only on '='.
        /// </summary>
        private string reportType;
        /// <summary>
        /// Matched against AnalyticsBase.Ga4Schema in Build to choose the two-pass GA4 walk and
        /// BuildGa4Sort over the single-pass walk and BuildUniversalSort.
        /// </summary>
        private string tableType;
        /// <summary>
        /// The id fields are filled only while criteria are walked. profileId and propertyId come
        /// from '=' conditions on the internal columns of those names; accountId and webPropertyId
        /// come from conditions on ordinary columns in ApplyCriteriaSimple.
        /// </summary>
        private string profileId;
        private string propertyId;
        private string webPropertyId;
        private string accountId;
        /// <summary>
        /// Held between SetPendingSegment and TakePendingSegment; taking it clears it, so each
        /// value is handed out once.
        /// </summary>
        private string pendingSegment;
        /// <summary>
        /// Static, so every builder shares it, and each constructor registers the same six names
        /// again. ParseColumns reads only its keys, matched against a formula column's lowercased
        /// full name.
        /// </summary>
        private static JsonFieldMap aggregateFunctions = new JsonFieldMap();

        /// <summary>
        /// wildcard marks the "*" entry that ParseColumns adds for SELECT * or a leading COUNT.
        /// unknownType is what a catalog column gets when it is neither dimension nor metric; such
        /// columns are left out of both name lists, and ResolveOperator accepts only '=' for them.
        /// </summary>
        public enum ColumnKind {
            dimension = 0,
            metric = 1,
            wildcard = 2,
            unknownType = 3
        }

        /// <summary>
        /// One instance per catalog column lives in columnMap, and allColumns holds those same
        /// instances. Because of this, a column repeated in the SELECT list resolves to one object
        /// and the Contains check in ParseColumns keeps it once.
        /// </summary>
        public sealed class ColumnEntry {
            public string ColumnName = "";

            public ColumnEntry(string n, ColumnKind t) {
                this.ColumnName = n;
                this.Kind = t;
            }

            /// <summary>
            /// Field initializers run before the constructor body, so the kind passed to the
            /// constructor is the one that remains.
            /// </summary>
            public ColumnKind Kind = ColumnKind.unknownType;
        }

        /// <summary>
        /// startDate and endDate hold raw values from the filter expression. The relative and
        /// offset pairs come from the first and second startdate or enddate conditions of the WHERE
        /// clause, and NormalizeDateRange fills the relative pair when it is missing.
        /// </summary>
        public sealed class DateRangeSpec {
            private string startDate;
            private string endDate;
            private string startRelative;
            private string endRelative;
            private string startOffset;
            private string endOffset;

            public DateRangeSpec() {
            }

            /// <summary>
            /// Looks only at the relative and offset values, so a range set just from the filter
            /// expression still counts as empty. NormalizeDateRange relies on this to derive the
            /// relative pair from startDate and endDate.
            /// </summary>
            public bool IsEmpty() {
                return ConnectionStringParser2.fS(startRelative) && ConnectionStringParser2.fS(endRelative) && ConnectionStringParser2.fS(startOffset) && ConnectionStringParser2.fS(endOffset);
            }

            /// <summary>
            /// HasOnlyOffsets and HasAllValues both need the two relative values to fail the fS
            /// check. They differ only in the offsets: here both must pass fS, while HasAllValues
            /// needs both to fail it.
            /// </summary>
            public bool HasOnlyOffsets() {
                return !ConnectionStringParser2.fS(startRelative) && !ConnectionStringParser2.fS(endRelative) && ConnectionStringParser2.fS(startOffset) && ConnectionStringParser2.fS(endOffset);
            }

            public bool HasAllValues() {
                return !ConnectionStringParser2.fS(startRelative) && !ConnectionStringParser2.fS(endRelative) && !ConnectionStringParser2.fS(startOffset) && !ConnectionStringParser2.fS(endOffset);
            }

            public string GetStartDate() {
                return startDate;
            }

            /// <summary>
            /// Set by the criteria walks only for filter-expression conditions (fromSelect). Those
            /// walks also reset startDateCount, so a later WHERE startdate still lands in the
            /// relative slot.
            /// </summary>
            public void SetStartDate(string value) {
                startDate = value;
            }

            public string GetEndDate() {
                return endDate;
            }

            public void SetEndDate(string value) {
                endDate = value;
            }

            public string GetStartRelative() {
                return startRelative;
            }

            /// <summary>
            /// Written by the first startdate condition of the WHERE clause and by
            /// NormalizeDateRange, which stores yyyy-MM-dd text or the result of
            /// ResolveRelativeDate.
            /// </summary>
            public void SetStartRelative(string value) {
                startRelative = value;
            }

            public string GetEndRelative() {
                return endRelative;
            }

            public void SetEndRelative(string value) {
                endRelative = value;
            }

            public string GetStartOffset() {
                return startOffset;
            }

            /// <summary>
            /// Written by the second startdate condition of the WHERE clause; a third or later
            /// startdate condition is stored nowhere.
            /// </summary>
            public void SetStartOffset(string value) {
                startOffset = value;
            }

            public string GetEndOffset() {
                return endOffset;
            }

            public void SetEndOffset(string value) {
                endOffset = value;
            }
        }

        public bool hasDynamicFilter = false;
        /// <summary>
        /// The SELECT list in query order, as ColumnEntry values taken from columnMap, or a
        /// wildcard entry. GetDimensionNames and GetMetricNames read it after ParseColumns.
        /// </summary>
        public ItemList<ColumnEntry> allColumns = new ItemList<ColumnEntry>();
        /// <summary>
        /// Only Build assigns it, setting it to 0 on the GA4 schema; GetStartIndex hands it out
        /// through fP.
        /// </summary>
        private int startIndex = 0;
        /// <summary>
        /// Keyed by catalog column name, and every catalog column gets an entry in ParseColumns.
        /// The criteria walks read it back by c1.H, and Ga4Filter and GetMetricNames by the column
        /// name in the query.
        /// </summary>
        public JsonFieldMap columnMap = new JsonFieldMap();
        /// <summary>
        /// WHERE-clause filter text written by Build; extraFilterString holds the filter
        /// expression's text. GetCombinedFilter joins the two.
        /// </summary>
        private string filterString = "";
        private string extraFilterString = "";
        private string segments = "";
        private string sortExpression = "";
        /// <summary>
        /// Cohort and segment strings are taken whole from '=' conditions on the internal columns
        /// of the same names.
        /// </summary>
        private string cohortTypes = "";
        private string cohortStartDates = "";
        private string cohortEndDates = "";
        /// <summary>
        /// Condition text set through SetFilterExpression; ApplyFilterExpression parses it as a
        /// WHERE clause.
        /// </summary>
        private string filterExpression = "";
        /// <summary>
        /// GA4 only: primaryFilter is the dimension pass's text and secondaryFilter the metric
        /// pass's text.
        /// </summary>
        private string primaryFilter = "";
        private string secondaryFilter = "";

        /// <summary>
        /// One ColumnFilter per key, where the key is derived from the column name by fa. Sent
        /// conditions and AddFilter both store entries here under that key.
        /// </summary>
        private KeyValueMap<string, ColumnFilter> filterMap = new KeyValueMap<string, ColumnFilter>();
        /// <summary>
        /// Catalog dimensions and metrics as listed by ParseColumns. The GA4 walk writes a
        /// condition only when its column is in the list for the pass it is in.
        /// </summary>
        private ObjectList<string> dimensionNames = new ObjectList<string>();
        private ObjectList<string> metricNames = new ObjectList<string>();
        /// <summary>
        /// The parsed SELECT this builder works from. Its columns, WHERE tree and ORDER BY list are
        /// all read during Build, and the WHERE and ORDER BY are read again by GetMetricNames.
        /// </summary>
        private EvdeFen.Sql.SqlQueryStatement statement = null;
        private ObjectList<DateRangeSpec> dateRanges = new ObjectList<DateRangeSpec>();
        /// <summary>
        /// Starts non-null and nothing assigns it again, so Build's null check on it always holds
        /// and NormalizeDateRange runs even without a WHERE clause.
        /// </summary>
        private DateRangeSpec dateRange = new DateRangeSpec();
        /// <summary>
        /// Columns named as values of an internal "dimensions" or "metrics" condition.
        /// GetFilterDimensionNames and GetMetricNames add them, and a filter-expression condition
        /// on one of them is left out.
        /// </summary>
        private ItemList<ColumnEntry> filterColumns = new ItemList<ColumnEntry>();
        /// <summary>
        /// Must be replaced through SetColumnProvider before Build, because ParseColumns, the sort
        /// builders, the criteria mapping and Ga4Filter all look columns up here.
        /// </summary>
        private ColumnCatalog columnProvider = new ColumnCatalog();
        /// <summary>
        /// Conditions left for evaluation on the rows read, each ranked OperationRank.Where. A
        /// condition can be queued whole or only in its parts.
        /// </summary>
        private ObjectList<RankedOperand> unsupportedFilters = new ObjectList<RankedOperand>();
        /// <summary>
        /// Column name to raw value for conditions on columns flagged "other:mirror". The entry is
        /// recorded before the operator is resolved, so it is kept even when the condition is then
        /// dropped.
        /// </summary>
        private JsonFieldMap mirroredFilters = new JsonFieldMap();
        /// <summary>The conditions sent whole as the service's dimension filter (Ga4Filter).</summary>
        private System.Collections.Generic.List<EvdeFen.Sql.SqlExpression> sentFilters = new System.Collections.Generic.List<EvdeFen.Sql.SqlExpression>();
        /// <summary>
        /// Set by the most recent "dimensions" or "metrics" condition. It decides the kind given to
        /// filterColumns entries whose names are not in columnMap.
        /// </summary>
        private bool isDimensionList = false;
        /// <summary>
        /// Set by an IN on a column flagged AnalyticsTableBase.F and never set back to false. Once
        /// set, it turns off the value escaping of every later condition in either walk.
        /// </summary>
        private bool isMultiValueIn = false;
        /// <summary>
        /// Counts startdate conditions in the WHERE clause: the first goes to the relative slot and
        /// the second to the offset slot. A filter-expression condition resets it to 0, and
        /// endDateCount works the same way for enddate.
        /// </summary>
        private int startDateCount = 0;
        private int endDateCount = 0;
        /// <summary>The number of conditions written into a filter string (GA4), so an AND group knows what it holds.</summary>
        private int sentCount = 0;

        /// <summary>
        /// Only stores the statement. The catalog, report type, table type and filter expression
        /// setters must run before Build.
        /// </summary>
        public GaQueryBuilder(EvdeFen.Sql.SqlQueryStatement stmt) {
            statement = stmt;
            RegisterAggregateFunctions();
        }

        /// <summary>
        /// A COUNT that is the first SELECT column becomes a wildcard before this map is consulted.
        /// A COUNT in any later position on a Reporting table is rejected like the other five
        /// names.
        /// </summary>
        private static void RegisterAggregateFunctions() {
            aggregateFunctions.a("count", "");
            aggregateFunctions.a("count_big", "");
            aggregateFunctions.a("sum", "");
            aggregateFunctions.a("min", "");
            aggregateFunctions.a("max", "");
            aggregateFunctions.a("avg", "");
        }

        /// <summary>
        /// A trailing ';' or ',' on either part is passed through StringSlicer.d with bounds 0 and
        /// Length - 1, and the field is stored back. The parts are joined with ';' only when
        /// filterString is not "": "a==1" and "b==2" give "a==1;b==2", while "" and "b==2" give
        /// "b==2".
        /// </summary>
        public string GetCombinedFilter() {
            if (filterString.Length > 0 && (filterString.EndsWith(";") ||
                                   filterString.EndsWith(","))) {
                filterString = StringSlicer.d(filterString, 0, filterString.Length - 1);
            }
            if (extraFilterString.Length > 0 && (extraFilterString.EndsWith(";") ||
                                   extraFilterString.EndsWith(","))) {
                extraFilterString = StringSlicer.d(extraFilterString, 0, extraFilterString.Length - 1);
            }
            return filterString + (filterString.Equals("") ? "" : ";") + extraFilterString;
        }

        /// <summary>
        /// Like GetCombinedFilter, this changes the stored field, so a later call sees the
        /// shortened text; each call handles only one trailing separator.
        /// </summary>
        public string GetPrimaryFilter() {
            if (primaryFilter.Length > 0 && (primaryFilter.EndsWith(";") ||
                                   primaryFilter.EndsWith(","))) {
                primaryFilter = StringSlicer.d(primaryFilter, 0, primaryFilter.Length - 1);
            }
            return primaryFilter;
        }

        public string GetSecondaryFilter() {
            if (secondaryFilter.Length > 0 && (secondaryFilter.EndsWith(";") ||
                                   secondaryFilter.EndsWith(","))) {
                secondaryFilter = StringSlicer.d(secondaryFilter, 0, secondaryFilter.Length - 1);
            }
            return secondaryFilter;
        }

        public KeyValueMap<string, ColumnFilter> GetFilterMap() {
            return filterMap;
        }

        public void SetPendingSegment(string strID) {
            pendingSegment = strID;
        }

        /// <summary>
        /// A second call returns null until SetPendingSegment runs again.
        /// </summary>
        public string TakePendingSegment() {
            string str = pendingSegment;
            pendingSegment = null;
            return str;
        }

        /// <summary>
        /// With append set and the key already present, the new value is added after a ',': "A" and
        /// then "B" yield the comparison value "A,B". Otherwise, or when the key is new, a fresh
        /// EQUAL ColumnFilter with an empty ColumnInfo is stored under the key.
        /// </summary>
        public void AddFilter(string columnName, string value, bool append) {
            string key = ConnectionStringParser2.fa(columnName);
            if (filterMap.ContainsKey(key) && append) {
                string existing = filterMap.n(key).GetComparisonValue();
                existing = existing + "," + value;
                filterMap.n(key).SetComparisonValue(existing);
            } else {
                filterMap.t(key, new ColumnFilter(columnName, value, EvdeFen.Sql.ComparisonType.EQUAL, new EvdeFen.Sql.ColumnInfo("", "")));
            }
        }

        /// <summary>
        /// Builds a new list on each call, in SELECT order. The wildcard entry is not a dimension,
        /// so SELECT * yields no names here.
        /// </summary>
        public ItemList<string> GetDimensionNames() {
            ItemList<string> vect = new ItemList<string>();
            foreach (ColumnEntry o in allColumns)
                if (o.Kind == ColumnKind.dimension)
                    vect.n(o.ColumnName);
            return vect;
        }

        /// <summary>
        /// Reads filterColumns, which Build clears between the GA4 passes, so after Build it
        /// reflects the "dimensions" and "metrics" conditions seen in the metric pass.
        /// </summary>
        public ItemList<string> GetFilterDimensionNames() {
            ItemList<string> vect = new ItemList<string>();
            foreach (ColumnEntry o in filterColumns)
                if (o.Kind == ColumnKind.dimension)
                    vect.n(o.ColumnName);
            return vect;
        }

        /// <summary>
        /// Names come in three steps: SELECT metrics, then metrics from filterColumns, then metrics
        /// named only in the WHERE clause or ORDER BY. Each step after the first skips names
        /// already in vect, so a metric appears once.
        /// </summary>
        public ItemList<string> GetMetricNames() {
            ItemList<string> vect = new ItemList<string>();
            foreach (ColumnEntry o in allColumns)
                if (o.Kind == ColumnKind.metric)
                    vect.n(o.ColumnName);
            foreach (ColumnEntry o in filterColumns)
                if (o.Kind == ColumnKind.metric && vect.Contains(o.ColumnName) == false)
                    vect.n(o.ColumnName);
            // Metrics that only the WHERE or ORDER BY name are read too (a metric does not split the
            // rows), so the rows read can be filtered and sorted by them.
            if (allColumns.l() > 0 && allColumns.W(0).Kind != ColumnKind.wildcard) {
                foreach (string name in NamedColumns(statement.GetCriteria(), statement.GetOrderBy()))
                    if (columnMap.ContainsKey(name) && ((ColumnEntry)columnMap.p(name)).Kind == ColumnKind.metric && !ConnectionStringParser2.Z(columnProvider.y(name).GetExtraInfo(AnalyticsTableBase.Y), false) && vect.Contains(((ColumnEntry)columnMap.p(name)).ColumnName) == false)
                        vect.n(((ColumnEntry)columnMap.p(name)).ColumnName);
            }
            return vect;
        }

        /// <summary>
        /// Recurses through AND/OR groups and NOT nodes, collecting the left column of each
        /// comparison; a comparison whose left side is not a column adds nothing. Recursive calls
        /// pass null for orderBy, so ORDER BY names are added once, after all WHERE names. A name
        /// can appear more than once.
        /// </summary>
        internal static System.Collections.Generic.List<string> NamedColumns(EvdeFen.Sql.SqlConditionNode node, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec> orderBy) {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            if (node is EvdeFen.Sql.SqlCondition) {
                names.AddRange(NamedColumns((EvdeFen.Sql.SqlConditionNode)((EvdeFen.Sql.SqlCondition)node).GetLeft(), null));
                names.AddRange(NamedColumns((EvdeFen.Sql.SqlConditionNode)((EvdeFen.Sql.SqlCondition)node).GetRight(), null));
            } else if (node is EvdeFen.Sql.SqlConditionNot) {
                names.AddRange(NamedColumns(((EvdeFen.Sql.SqlConditionNot)node).GetCondition(), null));
            } else if (node is EvdeFen.Sql.SqlCriteria && ((EvdeFen.Sql.SqlCriteria)node).GetLeft() is EvdeFen.Sql.SqlColumn) {
                names.Add(((EvdeFen.Sql.SqlColumn)((EvdeFen.Sql.SqlCriteria)node).GetLeft()).GetColumnName());
            }
            // A null orderBy is treated as an empty collection, which the recursive calls rely on.
            foreach (EvdeFen.Sql.SqlOrderSpec spec in orderBy ?? new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec>())
                if (spec.GetExpr() is EvdeFen.Sql.SqlGeneralColumn)
                    names.Add(((EvdeFen.Sql.SqlGeneralColumn)spec.GetExpr()).GetColumnName());
            return names;
        }

        /// <summary>
        /// After Build both relative values have been filled in by NormalizeDateRange, except when
        /// both were missing and an offset was set.
        /// </summary>
        public DateRangeSpec GetDateRange() {
            return dateRange;
        }

        public string GetSegments() {
            return segments;
        }

        public string GetSortExpression() {
            return sortExpression;
        }

        public string GetStartIndex() {
            return ConnectionStringParser2.fP(startIndex);
        }

        public string GetCohortTypes() {
            return cohortTypes;
        }

        public string GetCohortStartDates() {
            return cohortStartDates;
        }

        public string GetCohortEndDates() {
            return cohortEndDates;
        }

        /// <summary>
        /// The text is put after "WHERE " in ApplyFilterExpression, so it must parse as a condition
        /// on this table's columns.
        /// </summary>
        public void SetFilterExpression(string userName) {
            filterExpression = userName;
        }

        /// <summary>
        /// Must run before Build; the default catalog is the one created with the field.
        /// </summary>
        public void SetColumnProvider(ColumnCatalog ah) {
            columnProvider = ah;
        }

        /// <summary>
        /// Order matters. ParseColumns fills columnMap and the name lists that the criteria walks
        /// look up. The filter expression is walked before the WHERE clause, so its dates are in
        /// place for NormalizeDateRange and a WHERE segment can replace its segment.
        /// </summary>
        public void Build() {
            ParseColumns();
            ApplyFilterExpression();
            if (statement.GetCriteria() != null || dateRange != null) {
                CriteriaTrace optionStr = new CriteriaTrace();
                CriteriaTrace notOptionStr = new CriteriaTrace();
                // The GA4 schema walks the WHERE tree twice into the same unsupportedFilters:
                // justOption true gathers dimension conditions and dates, justOption false gathers
                // metric conditions. filterColumns is cleared in between because both passes add
                // the values of a "dimensions" or "metrics" condition to it.
                if (ConnectionStringParser2.yi(tableType, AnalyticsBase.Ga4Schema)) {
                    // A missing WHERE clause is passed as null; every type test fails on null, so
                    // the walk returns false without touching the text.
                    ApplyCriteria((EvdeFen.Sql.SqlExpression)statement.GetCriteria(), optionStr, false, false, true, EvdeFen.Sql.SqlLogicalOperator.Unknown);
                    filterColumns.Clear();
                    ApplyCriteria((EvdeFen.Sql.SqlExpression)statement.GetCriteria(), notOptionStr, false, false, false, EvdeFen.Sql.SqlLogicalOperator.Unknown);
                    // filterString below also receives the dimension pass's text on this schema.
                    primaryFilter = optionStr.ToString();
                    secondaryFilter = notOptionStr.ToString();
                } else {
                    ApplyCriteriaSimple((EvdeFen.Sql.SqlExpression)statement.GetCriteria(), optionStr, false, false, EvdeFen.Sql.SqlLogicalOperator.Unknown);
                }
                // Runs after both passes, so it sees every startdate and enddate value; on the GA4
                // schema only the dimension pass stores them.
                NormalizeDateRange();
                filterString = optionStr.ToString();
            }

            if (ConnectionStringParser2.yi(tableType, AnalyticsBase.Ga4Schema)) {
                sortExpression = BuildGa4Sort(statement);
                // OFFSET is applied to the rows read (the engine's row filter), so the service's pages start at 0.
                startIndex = 0;
            } else {
                sortExpression = BuildUniversalSort(statement);
            }
        }

        /// <summary>
        /// Fills the relative pair so that both ends are set. With no relative or offset values,
        /// both ends are derived from the raw startDate and endDate. With only one relative end,
        /// the other end is derived from its raw value or from the given end. When both relative
        /// values are missing but an offset is set, no branch runs.
        /// </summary>
        private void NormalizeDateRange() {
            if (dateRange.IsEmpty()) {
                // A null end date and "Today" both take the DateTimeValue.T() path; any other end
                // value goes through ResolveRelativeDate and DateTimeValue.F.
                bool endsToday = dateRange.GetEndDate() == null || ConnectionStringParser2.yi(dateRange.GetEndDate(), "Today");
                DateTimeValue start = endsToday ? DateTimeValue.T() : DateTimeValue.F(ResolveRelativeDate(dateRange.GetEndDate()));
                // When no start is given, start was built from the end, so the l(-1) step is taken
                // from the end date and not from DateTimeValue.T().
                if (dateRange.GetStartDate() != null) {
                    start = DateTimeValue.F(ResolveRelativeDate(dateRange.GetStartDate()));
                } else {
                    start.l(-1);
                }
                // Both ends are stored in the relative slots as LU text in yyyy-MM-dd form; the
                // offset slots keep their values.
                string startText = start.LU("yyyy-MM-dd");
                DateTimeValue end = endsToday ? DateTimeValue.T() : DateTimeValue.F(ResolveRelativeDate(dateRange.GetEndDate()));
                string endText = end.LU("yyyy-MM-dd");
                dateRange.SetStartRelative(startText);
                dateRange.SetEndRelative(endText);
            } else if (ConnectionStringParser2.fS(dateRange.GetStartRelative()) && !ConnectionStringParser2.fS(dateRange.GetEndRelative())) {
                if (!ConnectionStringParser2.fS(dateRange.GetStartDate())) {
                    dateRange.SetStartRelative(ResolveRelativeDate(dateRange.GetStartDate()));
                } else {
                    // Without a raw start date, the start is taken from the end's relative value
                    // and stepped with l(-1), matching the empty-range default.
                    DateTimeValue start = DateTimeValue.F(dateRange.GetEndRelative());
                    start.l(-1);
                    dateRange.SetStartRelative(start.LU("yyyy-MM-dd"));
                }
            } else if (!ConnectionStringParser2.fS(dateRange.GetStartRelative()) && ConnectionStringParser2.fS(dateRange.GetEndRelative())) {
                // The mirror case: the end comes from the raw endDate when it is set, otherwise
                // from DateTimeValue.T().
                if (!ConnectionStringParser2.fS(dateRange.GetEndDate())) {
                    dateRange.SetEndRelative(ResolveRelativeDate(dateRange.GetEndDate()));
                } else {
                    DateTimeValue end = DateTimeValue.T();
                    dateRange.SetEndRelative(end.LU("yyyy-MM-dd"));
                }
            }
        }

        /// <summary>
        /// Works in two phases. First every catalog column gets a ColumnEntry in columnMap and its
        /// name in colArr; then each SELECT column is matched against them. Throws for a column the
        /// catalog does not know and, on Reporting tables, for aggregates other than a leading
        /// COUNT.
        /// </summary>
        public void ParseColumns() {
            string propertyID = "";
            string[] colArr = new string[columnProvider.u().Length];
            int colLen = 0;
            foreach (EvdeFen.Sql.ColumnInfo ci in columnProvider.u()) {
                propertyID = ci.GetColumnName();

                // A column flagged with AnalyticsTableBase.h is a dimension. The metric test also
                // excludes pseudo columns and those passing the Y check, and reads "other:metric"
                // with true as Z's second argument while the other flags get false.
                bool isDimenSion = ConnectionStringParser2.Z(ci.GetExtraInfo(AnalyticsTableBase.h), false);
                bool hasMetric = !IsPseudoColumn(ci) && !isDimenSion && !ConnectionStringParser2.Z(ci.GetExtraInfo(AnalyticsTableBase.Y), false) && ConnectionStringParser2.Z(ci.GetExtraInfo("other:metric"), true);

                ColumnKind vt = ColumnKind.unknownType;
                if (isDimenSion) {
                    vt = ColumnKind.dimension;
                } else if (hasMetric) {
                    vt = ColumnKind.metric;
                }

                columnMap.a(propertyID, new ColumnEntry(ci.GetColumnName(), vt));
                colArr[colLen] = propertyID;
                colLen++;
                if (vt == ColumnKind.dimension)
                    dimensionNames.Add(ci.GetColumnName());
                if (vt == ColumnKind.metric)
                    metricNames.Add(ci.GetColumnName());
            }
            foreach (EvdeFen.Sql.SqlColumn col in statement.GetColumns()) {
                // The wildcard entry ends the loop: columns listed after "*" are neither checked
                // nor added.
                if (col is EvdeFen.Sql.SqlWildcardColumn) {
                    allColumns.Add(new ColumnEntry("*", ColumnKind.wildcard));
                    break;
                }
                else if (col is EvdeFen.Sql.SqlFormulaColumn) {
                    // Aggregates are rejected when the report type is "Reporting", but COUNT, which
                    // the engine's row filter counts on the rows of "*". Other formula columns are
                    // skipped.
                    if (ConnectionStringParser2.yi(col.GetColumnName(), "count") && allColumns.l() == 0) {
                        allColumns.Add(new ColumnEntry("*", ColumnKind.wildcard));
                    }
                    else if (aggregateFunctions.ContainsKey(col.GetFullName().ToLower()) && ConnectionStringParser2.yi(reportType, "Reporting")) {
                        throw new ApiException("500", "Aggregate functions are not supported in reporting tables.");
                    }
                }
                else if (col is EvdeFen.Sql.SqlGeneralColumn) {
                    // colArr and the SELECT name are passed to yT; when it gives an index above
                    // -1, the catalog name at that index becomes the key, otherwise the name as
                    // written in the query.
                    propertyID = ConnectionStringParser2.yT(colArr, col.GetColumnName()) > -1 ? colArr[ConnectionStringParser2.yT(colArr, col.GetColumnName())] : col.GetColumnName();

                    // A name absent from columnMap raises GetAnalyticsDataException carrying the
                    // name as written in the query.
                    if (columnMap.ContainsKey(propertyID)) {
                        ColumnEntry t = (ColumnEntry)columnMap.p(propertyID);
                        if (allColumns.Contains(t) == false)
                            allColumns.Add(t);
                    } else {
                        throw LocalizedMessages.CreateException("GetAnalyticsDataException", "Unrecognized column {0}.", new object[] { col.GetColumnName() });
                    }
                }
            }
        }

        /// <summary>
        /// Maps the statement's -1 to 0; any other offset is returned unchanged.
        /// </summary>
        private int GetOffset(EvdeFen.Sql.SqlQueryStatement stmt) {
            return stmt.GetOffset() == -1 ? 0 : stmt.GetOffset();
        }

        /// <summary>
        /// Every resolvable ORDER BY column must share the dimension flag of the item at index 0,
        /// and a mismatch throws, since the result can start with only one of "dimensions," or
        /// "metrics,". For example, two dimensions city (order 0) and region (any other order) give
        /// "dimensions," followed by city and -region. Returns null, not "", when no item resolves.
        /// </summary>
        private string BuildGa4Sort(EvdeFen.Sql.SqlQueryStatement SqlQueryStatement) {
            CriteriaTrace orderstr = new CriteriaTrace();
            bool isdimension = false;
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec> orderlist = SqlQueryStatement.GetOrderBy();
            for (int i = 0; i < orderlist.Size(); i++) {
                if (orderlist.Get(i).GetExpr() is EvdeFen.Sql.SqlGeneralColumn) {
                    EvdeFen.Sql.SqlGeneralColumn generalcl = (EvdeFen.Sql.SqlGeneralColumn)orderlist.Get(i).GetExpr();
                    EvdeFen.Sql.ColumnInfo propertycl = null;
                    // A name the catalog rejects with ApiException is left out of the sort instead
                    // of failing the query; expressions that are not plain columns are left out
                    // too.
                    try {
                        propertycl = columnProvider.y(generalcl.GetColumnName());
                    } catch (ApiException) {

                    }
                    if (propertycl != null) {
                        bool flag = ConnectionStringParser2.Z(propertycl.GetExtraInfo(AnalyticsTableBase.h), false);
                        // isdimension is only assigned at index 0. If that item is skipped, the
                        // flag stays false and a later dimension column counts as a mismatch.
                        if (i == 0) {
                            isdimension = flag;
                        }
                        if (flag != isdimension) {
                            throw LocalizedMessages.CreateException("500", "ORDER BY both Dimension(s) and Metric(s) is not supported by Google Analytics. Please specify either all Metric(s) or all Dimension(s).", new object[0]);
                        }
                        string name = propertycl.GetColumnName();
                        if (orderstr.B() > 0) {
                            orderstr.sY(",");
                        }
                        orderstr.sY(orderlist.Get(i).GetOrder() == 0 ? name : "-" + name);
                    }
                }
            }
            if (ConnectionStringParser2.fS(orderstr.ToString()) == false) {
                return isdimension ? "dimensions," + orderstr.ToString() : "metrics," + orderstr.ToString();
            } else {
                return null;
            }
        }

        /// <summary>
        /// The same walk without the dimension/metric check: each name gets a "ga:" prefix, or
        /// "-ga:" when its order is not 0. Returns "" rather than null when nothing resolves.
        /// </summary>
        private string BuildUniversalSort(EvdeFen.Sql.SqlQueryStatement SqlQueryStatement) {
            CriteriaTrace orderstr = new CriteriaTrace();
            foreach (EvdeFen.Sql.SqlOrderSpec orderspec in SqlQueryStatement.GetOrderBy()) {
                if (orderspec.GetExpr() is EvdeFen.Sql.SqlGeneralColumn) {
                    EvdeFen.Sql.SqlGeneralColumn generalcl = (EvdeFen.Sql.SqlGeneralColumn)orderspec.GetExpr();

                    EvdeFen.Sql.ColumnInfo propertycl = null;
                    try {
                        propertycl = columnProvider.y(generalcl.GetColumnName());
                    } catch (ApiException) {
                    }
                    if (propertycl != null) {
                        string name = propertycl.GetColumnName();
                        if (orderstr.B() > 0) {
                            orderstr.sY(",");
                        }

                        orderstr.sY(orderspec.GetOrder() == 0 ? "ga:" + name : "-ga:" + name);
                    }
                }
            }
            return orderstr.ToString();
        }

        /// <summary>
        /// Parses the text as the WHERE clause of a stand-alone SELECT so that SqlParser yields a
        /// criteria tree. The tree is walked with fromSelect true, on the GA4 schema too, and
        /// always through ApplyCriteriaSimple. An ApiException from CriteriaConverter does not stop
        /// the walk, dates go to startDate and endDate, and the text ends up in extraFilterString.
        /// </summary>
        private void ApplyFilterExpression() {
            if (ConnectionStringParser2.fS(filterExpression) == false) {
                EvdeFen.Sql.SqlParser p = EvdeFen.Sql.SqlParser.Parse("SELECT * FROM Foo WHERE " + filterExpression);
                CriteriaTrace optionStr = new CriteriaTrace();
                ApplyCriteriaSimple((EvdeFen.Sql.SqlExpression)p.GetSelect().GetCriteria(), optionStr, true, false, EvdeFen.Sql.SqlLogicalOperator.Unknown);
                extraFilterString = optionStr.ToString();
            }
        }

        /// <summary>
        /// Returns false when the condition was placed in this pass's text and true otherwise:
        /// queued, internal, or left for the other pass. Each pass writes only its own kind:
        /// justOption true takes dimensions and dates, false takes metrics. Internal columns set
        /// dates, segments, cohorts and ids instead of producing text.
        /// </summary>
        public bool ApplyCriteria(EvdeFen.Sql.SqlExpression exp, CriteriaTrace sb, bool fromSelect, bool not, bool justOption, EvdeFen.Sql.SqlLogicalOperator parentLogicOp) {
            bool ignore = false;
            string optionStr = null;
            // A condition on the report's dimensions that the service's filter keeps exactly is sent whole in the
            // dimension pass (an OR, a NOT, <>, IN and LIKE too), so the rows read need not hold its columns.
            string exact = not || exp is EvdeFen.Sql.SqlCondition && ((EvdeFen.Sql.SqlCondition)exp).GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And ? null : Ga4Filter(exp, false);
            if (exact != null) {
                // Exact conditions are written only in the dimension pass and recorded in
                // sentFilters. The metric pass reports them as handled (true) without queuing them
                // again.
                if (justOption) {
                    sb.sY(exact);
                    sentCount++;
                    sentFilters.Add(exp);
                }
                return !justOption;
            }

            if (exp is EvdeFen.Sql.SqlCondition) {
                if (not) {
                    return true;
                }
                EvdeFen.Sql.SqlCondition retCond = (EvdeFen.Sql.SqlCondition)exp;
                EvdeFen.Sql.SqlLogicalOperator op = retCond.GetLogicOp();
                // Another OR is not sent (the dimension and metric filters are ANDed by the service): it is
                // applied to the rows read.
                if (op == EvdeFen.Sql.SqlLogicalOperator.Or) {
                    unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                    return true;
                }
                if (op == EvdeFen.Sql.SqlLogicalOperator.And) {
                    // beforeAppendPos and sentBefore mark where this group starts, so the
                    // separator and the group prefix can be placed once both sides are known.
                    int beforeAppendPos = sb.B();
                    int sentBefore = sentCount;
                    optionStr = "andGroup ";

                    // Each side gets this AND as its parent, so nested ANDs of one chain share a
                    // single prefix, added by the outermost one.
                    ApplyCriteria(retCond.GetLeft(), sb, fromSelect, false, justOption, op);
                    int afterLeft = sb.B();
                    bool leftSent = sentCount > sentBefore;
                    if (leftSent) {
                        sb.sY(";");
                    }

                    int sentLeft = sentCount;
                    ApplyCriteria(retCond.GetRight(), sb, fromSelect, false, justOption, op);
                    if (leftSent && sentCount == sentLeft) {
                        // A dropped right side takes the separator back.
                        sb.y(afterLeft, sb.B() - afterLeft);
                    }
                    if (parentLogicOp != EvdeFen.Sql.SqlLogicalOperator.And && sentCount - sentBefore > 1) {
                        // The outermost AND of a chain gets the one group prefix, in front of all
                        // its operands ("andGroup a;b;c").
                        sb.EP(beforeAppendPos, optionStr);
                    }
                    // Reports the group as dropped only when nothing of it was written.
                    return sentCount == sentBefore;
                }
            }
            else if (exp is EvdeFen.Sql.SqlConditionNot) {
                ignore = ApplyCriteria(((EvdeFen.Sql.SqlConditionNot)exp).GetCondition(), sb, fromSelect, true, justOption, EvdeFen.Sql.SqlLogicalOperator.Unknown);
            }
            else if (exp is EvdeFen.Sql.SqlCriteria) {
                EvdeFen.Sql.SqlCriteria retCriteria = (EvdeFen.Sql.SqlCriteria)exp;
                EvdeFen.Sql.ComparisonType op = retCriteria.GetOperator();

                // Another negated comparison and LIKE (on a metric, a number) are queued for local
                // evaluation.
                if (not || op == EvdeFen.Sql.ComparisonType.LIKE) {
                    unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                    return true;
                }

                // After the call, c1.bds is read as the column's ColumnInfo, c1.H as its columnMap
                // key and c2.H as the value text. A false result queues the condition for the rows
                // read.
                CriteriaTarget c1 = new CriteriaTarget();
                CriteriaTarget c2 = new CriteriaTarget();
                bool mappable = false;
                try {
                    mappable = CriteriaConverter.c(retCriteria, c1, c2, columnProvider, op, null);

                    if (!mappable) {
                        unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                        return true;
                    }
                } catch (ApiException exce) {
                    // WHERE-clause conditions rethrow. For the filter expression the exception is
                    // swallowed, and the checks below run on whatever c1 and c2 hold.
                    if (!fromSelect) {
                        throw exce;
                    }
                }

                // Only for a column flagged AnalyticsTableBase.F are the IN values joined into
                // c2.H and isMultiValueIn set; that flag later lets ResolveOperator map IN to
                // "==".
                if (op == EvdeFen.Sql.ComparisonType.IN && ConnectionStringParser2.Z(c1.bds.GetExtraInfo(AnalyticsTableBase.F), false)) {
                    c2.H = JoinValues(c2.m);
                    isMultiValueIn = true;
                }
                // A value failing the fS check cannot be sent, so the condition is left to the
                // rows read.
                if (ConnectionStringParser2.fS(c2.H)) {
                    unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                    return true;
                }
                if (c1.bds != null && !ConnectionStringParser2.fS(c2.H)) {
                    ColumnEntry oldColumn = (ColumnEntry)columnMap.p(c1.H);
                    CriteriaTrace checkStrTmp = new CriteriaTrace();
                    checkStrTmp.sY(c2.H);
                    // Called with ga4 true, so NOT_EQUAL no longer counts as equality and a
                    // dimension value passing fg is refused.
                    if (!SentExactly(op, oldColumn, c1.bds, c2.H, true)) {
                        unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                        return true;
                    }
                    // Recorded before the operator check, so a condition later dropped in this
                    // pass is still in mirroredFilters.
                    if (ConnectionStringParser2.Z(c1.bds.GetExtraInfo("other:mirror"), false)) {
                        mirroredFilters.a(c1.bds.GetColumnName(), c2.H);
                    }
                    // A null operator (anything but '=' on an unknownType column) drops the
                    // condition in this pass without queuing it; ApplyCriteriaSimple throws for
                    // the same case.
                    string gaOp = ResolveOperator(op, oldColumn, checkStrTmp, not);
                    if (gaOp == null) {
                        ignore = true;
                    } else {
                        string gaVal = checkStrTmp.ToString();

                        // When the "other:filterable" check fails, the condition is marked
                        // ignored, but the steps below still run for it.
                        if (ConnectionStringParser2.Z(c1.bds.GetExtraInfo("other:filterable"), true) == false) {
                            ignore = true;
                        }
                        // Internal (Y) and pseudo columns accept only '=' and set builder state;
                        // they end with ignore set, so they add nothing to the filter text or
                        // filterMap.
                        if (ConnectionStringParser2.Z(c1.bds.GetExtraInfo(AnalyticsTableBase.Y), false) || IsPseudoColumn(c1.bds)) {
                            if (gaOp.Equals("==") == false) {
                                throw LocalizedMessages.CreateException("GetAnalyticsDataException", "Invalid filter operator [{0}] for internal column [{1}].  Only '=' is supported for this field.", new object[] { gaOp, oldColumn.ColumnName });
                            }
                            if (ConnectionStringParser2.yi(oldColumn.ColumnName, "dimensions") || ConnectionStringParser2.yi(oldColumn.ColumnName, "metrics")) {
                                // Each item that Rf gives from the ',' list becomes a
                                // filterColumns entry: the columnMap entry when the name is known,
                                // otherwise a new one whose kind follows whether the column is
                                // "dimensions" or "metrics". For example, dimensions =
                                // 'city,country' adds two dimension entries.
                                isDimensionList = ConnectionStringParser2.yi(oldColumn.ColumnName, "dimensions");
                                string[] vals = ConnectionStringParser2.Rf(gaVal, true, ",");
                                foreach (string df in vals) {
                                    ColumnEntry t = (ColumnEntry)columnMap.p(df);
                                    if (t == null)
                                        t = new ColumnEntry(df, isDimensionList ? ColumnKind.dimension : ColumnKind.metric);
                                    if (filterColumns.Contains(t) == false)
                                        filterColumns.n(t);
                                }
                            }
                            else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "startdate") && justOption) {
                                startDateCount++;
                                if (fromSelect) {
                                    dateRange.SetStartDate(gaVal);
                                    startDateCount = 0;
                                } else {
                                    if (startDateCount == 1) {
                                        dateRange.SetStartRelative(gaVal);
                                    } else if (startDateCount == 2) {
                                        dateRange.SetStartOffset(gaVal);
                                    }
                                }
                            } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "enddate") && justOption) {
                                endDateCount++;
                                if (fromSelect) {
                                    dateRange.SetEndDate(gaVal);
                                    this.endDateCount = 0;
                                } else {
                                    if (endDateCount == 1) {
                                        dateRange.SetEndRelative(gaVal);
                                    } else if (endDateCount == 2) {
                                        dateRange.SetEndOffset(gaVal);
                                    }
                                }
                            } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "segments")) {
                                // A filter-expression segment does not replace one already held
                                // (per fS), but WHERE values always do. Because the filter
                                // expression is walked first, the WHERE value wins.
                                if (!(fromSelect && ConnectionStringParser2.fS(segments) == false)) {
                                    segments = gaVal;
                                }
                            } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "cohortStartDates")) {
                                cohortStartDates = gaVal;
                            } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "cohortEndDates")) {
                                cohortEndDates = gaVal;
                            } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "cohortTypes")) {
                                cohortTypes = gaVal;
                            } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "profile")) {
                                profileId = gaVal;
                            } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "propertyid")) {
                                propertyId = gaVal;
                            }
                            ignore = true;
                        }
                        else {
                            // Backslash is handled first so the '\' added before ',' and ';' is
                            // not doubled: the value a,b becomes a\,b. Once isMultiValueIn is set,
                            // no value is escaped.
                            if (isMultiValueIn == false) {
                                gaVal = gaVal.Replace("\\", "\\\\").Replace(",", "\\,").Replace(";", "\\;");
                            }

                            if (fromSelect && filterColumns.Contains(oldColumn)) {
                                ignore = true;
                            } else {
                                if (ConnectionStringParser2.W(gaVal, "filter:", true)) {
                                    gaVal = ConnectionStringParser2.Ri(gaVal, "filter:", "");
                                }
                                // The dimension pass writes only catalog dimensions and the metric
                                // pass only catalog metrics, as name, GetOperatorSymbol and value
                                // (sessions > 10 gives sessions>10). Each is counted in sentCount,
                                // and a condition of the other kind is marked ignored so the other
                                // pass takes it.
                                if (justOption && dimensionNames.Contains(oldColumn.ColumnName)) {
                                    sb.sY(oldColumn.ColumnName + GetOperatorSymbol(op) + gaVal);
                                    sentCount++;
                                }
                                else if (justOption && !dimensionNames.Contains(oldColumn.ColumnName)) {
                                    ignore = true;
                                }
                                else if (!justOption && metricNames.Contains(oldColumn.ColumnName)) {
                                    sb.sY(oldColumn.ColumnName + GetOperatorSymbol(op) + gaVal);
                                    sentCount++;
                                }
                                else if (!justOption && !metricNames.Contains(oldColumn.ColumnName)) {
                                    ignore = true;
                                }

                                // Only conditions written in this pass reach filterMap, keyed by
                                // fa on the column name; a later condition on the same key is
                                // stored through the same t call.
                                if (ignore == false) {
                                    filterMap.t(ConnectionStringParser2.fa(oldColumn.ColumnName), new ColumnFilter(oldColumn.ColumnName, gaVal, op, new EvdeFen.Sql.ColumnInfo("", "")));
                                }
                            }
                        }
                    }
                }
            }
            return ignore;
        }

        /// <summary>
        /// Equality becomes a single '=', unlike the '==' of ResolveOperator and Ga4Filter. Every
        /// operator without its own case, NOT_EQUAL and IN included, also maps to "=".
        /// </summary>
        private string GetOperatorSymbol(EvdeFen.Sql.ComparisonType c) {
            switch (c) {
                case EvdeFen.Sql.ComparisonType.EQUAL:
                    return "=";
                case EvdeFen.Sql.ComparisonType.BIGGER_EQUAL:
                    return ">=";
                case EvdeFen.Sql.ComparisonType.SMALLER_EQUAL:
                    return "<=";
                case EvdeFen.Sql.ComparisonType.SMALLER:
                    return "<";
                case EvdeFen.Sql.ComparisonType.BIGGER:
                    return ">";
                default:
                    return "=";
            }
        }

        /// <summary>
        /// The single-pass walk for non-GA4 schemas and the filter expression. Each sendable
        /// condition on a report column becomes ga:name, operator and value, with ';' between ANDed
        /// parts and ',' between the pieces of a multi-value value. Unlike ApplyCriteria, any
        /// comparison or NOT whose walk ends with ignore set is queued at the end.
        /// </summary>
        public bool ApplyCriteriaSimple(EvdeFen.Sql.SqlExpression exp, CriteriaTrace sb, bool fromSelect, bool not, EvdeFen.Sql.SqlLogicalOperator parentLogicOp) {
            bool ignore = false;

            if (exp is EvdeFen.Sql.SqlCondition) {
                if (not) {
                    return true;
                }
                EvdeFen.Sql.SqlCondition retCond = (EvdeFen.Sql.SqlCondition)exp;
                EvdeFen.Sql.SqlLogicalOperator op = retCond.GetLogicOp();
                // An OR is not sent (within an AND, "," binds first in the service's filters): it is
                // applied to the rows read.
                if (op == EvdeFen.Sql.SqlLogicalOperator.Or) {
                    unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                    return true;
                }
                // Only AND gets past the OR check above, so separator is ';'.
                if (op == EvdeFen.Sql.SqlLogicalOperator.And || op == EvdeFen.Sql.SqlLogicalOperator.Or) {
                    string separator = op == EvdeFen.Sql.SqlLogicalOperator.And ? ";" : ",";
                    CriteriaTrace groupStr = new CriteriaTrace();
                    // Both sides go into groupStr first, so a dropped side can be cut out before
                    // anything reaches sb.
                    bool leftIgnore = ApplyCriteriaSimple(retCond.GetLeft(), groupStr, fromSelect, false, op);
                    groupStr.sY(separator);
                    bool rightIgnore = ApplyCriteriaSimple(retCond.GetRight(), groupStr, fromSelect, false, op);
                    // An AND keeps whatever side survived. An OR does not come here (it is
                    // applied to the rows read, above).
                    if (!(leftIgnore || rightIgnore) || op == EvdeFen.Sql.SqlLogicalOperator.And) {
                        // When both sides are kept, the whole group text goes to sb. When one is
                        // kept, groupStr is cut with StringSlicer.e at bounds that leave out the
                        // first or last position, where the separator sits. When neither is kept
                        // and groupStr has content, the AND itself is queued and true returned.
                        if (!leftIgnore && !rightIgnore) {
                            sb.sY(groupStr);
                        } else if (groupStr.B() > 0) {
                            if (!leftIgnore && rightIgnore) {
                                sb.sY(StringSlicer.e(groupStr, 0, groupStr.B() - 1));
                            } else if (leftIgnore && !rightIgnore) {
                                sb.sY(StringSlicer.e(groupStr, 1, groupStr.B()));
                            } else {
                                unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                                return true;
                            }
                        }
                    }
                }
            }
            else if (exp is EvdeFen.Sql.SqlConditionNot) {
                ignore = ApplyCriteriaSimple(((EvdeFen.Sql.SqlConditionNot)exp).GetCondition(), sb, fromSelect, true, EvdeFen.Sql.SqlLogicalOperator.Unknown);
            }
            else if (exp is EvdeFen.Sql.SqlCriteria) {
                EvdeFen.Sql.SqlCriteria retCriteria = (EvdeFen.Sql.SqlCriteria)exp;
                EvdeFen.Sql.ComparisonType op = retCriteria.GetOperator();

                if (not || op == EvdeFen.Sql.ComparisonType.LIKE) {
                    unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                    return true;
                }

                CriteriaTarget c1 = new CriteriaTarget();
                CriteriaTarget c2 = new CriteriaTarget();
                bool mappable = false;
                try {
                    mappable = CriteriaConverter.c(retCriteria, c1, c2, columnProvider, op, null);

                    if (!mappable) {
                        unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                        return true;
                    }
                } catch (ApiException exce) {
                    if (!fromSelect) {
                        throw exce;
                    }
                }

                // Every IN here has its values joined by JoinValues into c2.H, whatever the
                // column; only an F column sets isMultiValueIn. The ',' pieces are later written
                // as separate ga: comparisons.
                if (op == EvdeFen.Sql.ComparisonType.IN) {
                    c2.H = JoinValues(c2.m);
                    if (ConnectionStringParser2.Z(c1.bds.GetExtraInfo(AnalyticsTableBase.F), false)) {
                        isMultiValueIn = true;
                    }
                }
                if (ConnectionStringParser2.fS(c2.H)) {
                    unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                    return true;
                }
                if (c1.bds != null && !ConnectionStringParser2.fS(c2.H)) {
                    ColumnEntry oldColumn = (ColumnEntry)columnMap.p(c1.H);
                    CriteriaTrace checkStrTmp = new CriteriaTrace();
                    checkStrTmp.sY(c2.H);
                    // Called with ga4 false, so on a Reporting table NOT_EQUAL counts as equality
                    // and a dimension value passing fg is not refused.
                    if (!SentExactly(op, oldColumn, c1.bds, c2.H, false)) {
                        unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
                        return true;
                    }
                    if (ConnectionStringParser2.Z(c1.bds.GetExtraInfo("other:mirror"), false)) {
                        mirroredFilters.a(c1.bds.GetColumnName(), c2.H);
                    }
                    // Here a null operator raises GetAnalyticsDataException naming the SQL
                    // operator, not a service one.
                    string gaOp = ResolveOperator(op, oldColumn, checkStrTmp, not);
                    if (gaOp == null) {
                        throw LocalizedMessages.CreateException("GetAnalyticsDataException", "Invalid filter operator [{0}] for internal column [{1}].  Only '=' is supported for this field.", new object[] { op.ToString(), oldColumn.ColumnName });
                    }
                    string gaVal = checkStrTmp.ToString();

                    if (ConnectionStringParser2.Z(c1.bds.GetExtraInfo("other:filterable"), true) == false) {
                        ignore = true;
                    }
                    // Same handling of internal and pseudo columns as in ApplyCriteria, except
                    // that dates are taken on every call, since there is one pass, and
                    // "propertyid" is not read.
                    if (ConnectionStringParser2.Z(c1.bds.GetExtraInfo(AnalyticsTableBase.Y), false) || IsPseudoColumn(c1.bds)) {
                        if (gaOp.Equals("==") == false) {
                            throw LocalizedMessages.CreateException("GetAnalyticsDataException", "Invalid filter operator [{0}] for internal column [{1}].  Only '=' is supported for this field.", new object[] { gaOp, oldColumn.ColumnName });
                        }
                        if (ConnectionStringParser2.yi(oldColumn.ColumnName, "dimensions") || ConnectionStringParser2.yi(oldColumn.ColumnName, "metrics")) {
                            isDimensionList = ConnectionStringParser2.yi(oldColumn.ColumnName, "dimensions");
                            string[] vals = ConnectionStringParser2.Rf(gaVal, true, ",");
                            foreach (string df in vals) {
                                ColumnEntry t = (ColumnEntry)columnMap.p(df);
                                if (t == null)
                                    t = new ColumnEntry(df, isDimensionList ? ColumnKind.dimension : ColumnKind.metric);
                                if (filterColumns.Contains(t) == false)
                                    filterColumns.n(t);
                            }
                        }
                        else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "startdate")) {
                            startDateCount++;
                            if (fromSelect) {
                                dateRange.SetStartDate(gaVal);
                                startDateCount = 0;
                            } else {
                                if (startDateCount == 1) {
                                    dateRange.SetStartRelative(gaVal);
                                } else if (startDateCount == 2) {
                                    dateRange.SetStartOffset(gaVal);
                                }
                            }
                        } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "enddate")) {
                            endDateCount++;
                            if (fromSelect) {
                                dateRange.SetEndDate(gaVal);
                                this.endDateCount = 0;
                            } else {
                                if (endDateCount == 1) {
                                    dateRange.SetEndRelative(gaVal);
                                } else if (endDateCount == 2) {
                                    dateRange.SetEndOffset(gaVal);
                                }
                            }
                        } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "segments")) {
                            if (!(fromSelect && ConnectionStringParser2.fS(segments) == false)) {
                                segments = gaVal;
                            }
                        } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "cohortStartDates")) {
                            cohortStartDates = gaVal;
                        } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "cohortEndDates")) {
                            cohortEndDates = gaVal;
                        } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "cohortTypes")) {
                            cohortTypes = gaVal;
                        } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "profile")) {
                            profileId = gaVal;
                        }
                        ignore = true;
                    }
                    else {
                        if (isMultiValueIn == false) {
                            // Only '\' and ';' are escaped. ',' is left as it is because the value
                            // is cut into ',' pieces below, each becoming its own comparison.
                            gaVal = gaVal.Replace("\\", "\\\\").Replace(";", "\\;");
                        }
                        // accountid and webpropertyid are ordinary columns here: their escaped
                        // value is kept for GetAccountId and GetWebPropertyId and is also written
                        // to the filter text.
                        if (ConnectionStringParser2.yi(oldColumn.ColumnName, "accountid")) {
                            accountId = gaVal;
                        } else if (ConnectionStringParser2.yi(oldColumn.ColumnName, "webpropertyid")) {
                            webPropertyId = gaVal;
                        }

                        if (fromSelect && filterColumns.Contains(oldColumn)) {
                            ignore = true;
                        } else {
                            if (ConnectionStringParser2.W(gaVal, "ga:", true)) {
                                gaVal = ConnectionStringParser2.Ri(gaVal, "ga:", "");
                            }
                            // parts comes from StringSlicer.K with ','. Each part is prefixed with
                            // "ga:", the column name and gaOp, and every part after the first is
                            // preceded by ','.
                            string[] parts = StringSlicer.K(gaVal, ",");
                            for (int i = 0; i < parts.Length; i++) {
                                if (i > 0) {
                                    sb.sY(",");
                                }
                                sb.sY("ga:" + oldColumn.ColumnName + gaOp + parts[i]);
                            }

                            if (ignore == false) {
                                filterMap.t(ConnectionStringParser2.fa(oldColumn.ColumnName), new ColumnFilter(oldColumn.ColumnName, gaVal, op, new EvdeFen.Sql.ColumnInfo("", "")));
                            }
                        }
                    }
                }
            }
            // Queues any node whose walk ended ignored, including a NOT whose inner condition was
            // already queued by its own call.
            if (ignore) {
                unsupportedFilters.Add(new RankedOperand(exp, EvdeFen.Sql.OperationRank.Where));
            }
            return ignore;
        }

        /// <summary>
        /// A ',' goes before each value except when B() reports 0, which is at the start; values A,
        /// B and C give "A,B,C", and an empty list gives "".
        /// </summary>
        public static string JoinValues(ObjectList<string> s) {
            CriteriaTrace valStr = new CriteriaTrace();
            ListEnumerator<string> it = s.t();
            while (it.MoveNext()) {
                string p = it.get_Current();
                valStr.sY(valStr.B() == 0 ? "" : ",");
                valStr.sY(p);
            }
            return valStr.ToString();
        }

        /// <summary>
        /// Maps the SQL operator to the service form by column kind and, for LIKE, reshapes the
        /// value: %x% gives "=@" and x, %x gives "=~" and x$, x% gives "=~" and ^x, and no % gives
        /// "==". Under not the same cases give "!@", "!~" and "!=". Any other operator on a
        /// dimension or metric throws; an unknownType column gets "==" for '=' and null otherwise.
        /// </summary>
        private string ResolveOperator(EvdeFen.Sql.ComparisonType op, ColumnEntry c, CriteriaTrace checkStr, bool not) {
            string vals = checkStr.ToString();
            string gaOp = null;
            if (c.Kind == ColumnKind.dimension) {
                // An IN whose values are joined into one list (isMultiValueIn) maps to "==" too. The
                // flag is not cleared during a build, so only an IN reads it: a later "<>" stays
                // "!=".
                if (op == EvdeFen.Sql.ComparisonType.EQUAL || isMultiValueIn && op == EvdeFen.Sql.ComparisonType.IN) {
                    gaOp = "==";
                } else if (op == EvdeFen.Sql.ComparisonType.NOT_EQUAL) {
                    gaOp = "!=";
                } else if (op == EvdeFen.Sql.ComparisonType.LIKE) {
                    if (!not) {
                        if (vals.StartsWith("%") && vals.EndsWith("%")) {
                            gaOp = "=@";
                        } else if (vals.StartsWith("%")) {
                            gaOp = "=~";
                            vals += "$";
                        } else if (vals.EndsWith("%")) {
                            gaOp = "=~";
                            vals = "^" + vals;
                        } else {
                            gaOp = "==";
                        }
                        vals = vals.Replace("%", "");
                    } else {
                        if (vals.StartsWith("%") && vals.EndsWith("%")) {
                            gaOp = "!@";
                        } else if (vals.StartsWith("%")) {
                            gaOp = "!~";
                            vals += "$";
                        } else if (vals.EndsWith("%")) {
                            gaOp = "!~";
                            vals = "^" + vals;
                        } else {
                            gaOp = "!=";
                        }
                        vals = vals.Replace("%", "");
                    }
                } else {
                    throw LocalizedMessages.CreateException("GetAnalyticsDataException", "Invalid filter operator for dimension column [{0}].", new object[] { c.ColumnName });
                }
            }
            else if (c.Kind == ColumnKind.metric) {
                if (op == EvdeFen.Sql.ComparisonType.EQUAL || op == EvdeFen.Sql.ComparisonType.IN) {
                    gaOp = "==";
                } else if (op == EvdeFen.Sql.ComparisonType.NOT_EQUAL) {
                    gaOp = "!=";
                } else if (op == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL) {
                    gaOp = ">=";
                } else if (op == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL) {
                    gaOp = "<=";
                } else if (op == EvdeFen.Sql.ComparisonType.SMALLER) {
                    gaOp = "<";
                } else if (op == EvdeFen.Sql.ComparisonType.BIGGER) {
                    gaOp = ">";
                } else {
                    throw LocalizedMessages.CreateException("GetAnalyticsDataException", "Invalid filter operator for metric column [{0}].", new object[] { c.ColumnName });
                }
            }
            else {
                if (op == EvdeFen.Sql.ComparisonType.EQUAL) {
                    gaOp = "==";
                }
            }
            // checkStr is rewritten with vals so that the gaVal the caller reads from it carries
            // the LIKE reshaping; for other operators vals is the text read at the start.
            checkStr.y(0, checkStr.B());
            checkStr.sY(vals);
            return gaOp;
        }

        /// <summary>
        /// Whether a condition on a report's column is sent: only where the service's filter keeps exactly the
        /// rows that meet it (the rows read pass the whole WHERE again). A date's rows read yyyy-MM-dd, not the
        /// service's yyyyMMdd; a GA4 number text would go as a numeric filter. Internal and pseudo columns are inputs.
        /// A management table's column (an account, property or link id in the path) is taken only from an "=".
        /// </summary>
        private bool SentExactly(EvdeFen.Sql.ComparisonType op, ColumnEntry c, EvdeFen.Sql.ColumnInfo info, string value, bool ga4) {
            // Internal and pseudo columns pass here, so their '=' check and state handling happen
            // in the caller.
            if (ConnectionStringParser2.Z(info.GetExtraInfo(AnalyticsTableBase.Y), false) || IsPseudoColumn(info)) {
                return true;
            }
            // Outside Reporting tables only '=' is sent, whatever the column kind.
            if (!ConnectionStringParser2.yi(reportType, "Reporting")) {
                return op == EvdeFen.Sql.ComparisonType.EQUAL;
            }
            // NOT_EQUAL counts as equality only in the single-pass walk (ga4 false).
            bool equal = op == EvdeFen.Sql.ComparisonType.EQUAL || (!ga4 && op == EvdeFen.Sql.ComparisonType.NOT_EQUAL);
            if (c.Kind == ColumnKind.dimension) {
                // On a Reporting table, country = 'a;b' is refused because of the ';', and any
                // condition on date is refused; both go to the rows read.
                return equal && !ConnectionStringParser2.yi(c.ColumnName, "date") && value.IndexOfAny(new[] { ',', ';', '\\' }) < 0 && !(ga4 && ConnectionStringParser2.fg(value));
            }
            // A metric needs a value passing fg and one of =, >, >=, < or <=, plus <> when ga4 is
            // false. unknownType columns are refused.
            return c.Kind == ColumnKind.metric && ConnectionStringParser2.fg(value) && (equal || op == EvdeFen.Sql.ComparisonType.BIGGER || op == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL
                || op == EvdeFen.Sql.ComparisonType.SMALLER || op == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL);
        }

        /// <summary>
        /// A condition on the report's text dimensions in the service's filter form (field==value, a list field==a,b,
        /// field=~regular expression, andGroup(...;...), orGroup(...;...), notExpression(...); "\", ";", ",", "(" and ")" of a
        /// value escaped by "\"), or null where the service's filter would not keep exactly the rows that meet it: a
        /// range, IS NULL, a number, a date not in yyyy-MM-dd or under a NOT (its "(other)" rows read as NULL).
        /// </summary>
        private string Ga4Filter(EvdeFen.Sql.SqlExpression node, bool negated) {
            if (node is EvdeFen.Sql.SqlCondition) {
                EvdeFen.Sql.SqlCondition group = (EvdeFen.Sql.SqlCondition)node;
                // Both sides are built first, and a null side makes the whole group null. An OR
                // with one refused side is therefore queued whole by ApplyCriteria. For example,
                // a='x' OR b='y' on two text dimensions gives orGroup(a==x;b==y).
                string left = Ga4Filter(group.GetLeft(), negated), right = Ga4Filter(group.GetRight(), negated);
                return left == null || right == null ? null : (group.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.Or ? "orGroup(" : "andGroup(") + left + ";" + right + ")";
            }
            if (node is EvdeFen.Sql.SqlConditionNot) {
                // negated flips at each NOT, and the date check below compares against it.
                string inner = Ga4Filter(((EvdeFen.Sql.SqlConditionNot)node).GetCondition(), !negated);
                return inner == null ? null : "notExpression(" + inner + ")";
            }
            EvdeFen.Sql.SqlCriteria criteria = node as EvdeFen.Sql.SqlCriteria;
            EvdeFen.Sql.SqlGeneralColumn column = criteria == null ? null : criteria.GetLeft() as EvdeFen.Sql.SqlGeneralColumn;
            ColumnEntry entry = column == null ? null : (ColumnEntry)columnMap.p(column.GetColumnName());
            // Only catalog dimensions whose data type is DbType.String qualify, and only on
            // Reporting tables. Anything else, including a comparison whose left side is not a
            // plain column, returns null.
            if (entry == null || entry.Kind != ColumnKind.dimension || !ConnectionStringParser2.yi(reportType, "Reporting") || columnProvider.y(entry.ColumnName).GetDataType() != (int)System.Data.DbType.String) {
                return null;
            }
            EvdeFen.Sql.ComparisonType op = criteria.GetOperator();
            bool date = ConnectionStringParser2.yi(entry.ColumnName, "date");
            bool not = op == EvdeFen.Sql.ComparisonType.NOT_EQUAL || op == EvdeFen.Sql.ComparisonType.NOT_IN;
            // On date, a condition is refused when negated XOR not holds, that is when NOT nesting
            // and <> or NOT IN leave it excluding values. Allowed operators are =, <>, IN, NOT IN
            // and, except on date, LIKE. For example, NOT (date <> 'x') sets both negated and not,
            // so it passes this check.
            if (date && (negated ^ not) || !(not || op == EvdeFen.Sql.ComparisonType.EQUAL || op == EvdeFen.Sql.ComparisonType.IN || op == EvdeFen.Sql.ComparisonType.LIKE && !date)) {
                return null;
            }
            System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
            EvdeFen.Sql.SqlExpressionList list = criteria.GetRight() as EvdeFen.Sql.SqlExpressionList;
            // A single right side is treated as a one-item list, so =, <>, LIKE and IN share one
            // path. Each item must evaluate to a constant string, so a number gives null through
            // the 'as string' cast; a date item must match yyyy-MM-dd and loses its hyphens.
            foreach (EvdeFen.Sql.SqlExpression item in list == null ? new[] { criteria.GetRight() } : System.Linq.Enumerable.ToArray(list.GetExprList())) {
                string value = item is EvdeFen.Sql.SqlValueExpression && item.IsEvaluatable() ? EvdeFen.Sql.RowFilter.Evaluate(item, null) as string : null;
                if (value == null || date && !System.Text.RegularExpressions.Regex.IsMatch(value, "^[0-9]{4}-[0-9]{2}-[0-9]{2}$")) {
                    return null;
                }
                values.Add(date ? value.Replace("-", "") : value);
            }
            // Only values[0] becomes a regular expression for LIKE. An ESCAPE clause that does not
            // evaluate to a constant string refuses the condition.
            if (op == EvdeFen.Sql.ComparisonType.LIKE) {
                EvdeFen.Sql.SqlExpression escape = criteria.GetEscape();
                string escapeText = escape is EvdeFen.Sql.SqlValueExpression && escape.IsEvaluatable() ? EvdeFen.Sql.RowFilter.Evaluate(escape, null) as string : null;
                if (escape != null && escapeText == null) {
                    return null;
                }
                values[0] = LikeExpression(values[0], escapeText);
            }
            // Each value has '\', ';', ',', '(' and ')' prefixed with '\', then the values are
            // joined by ','. For example, country IN ('a,b', 'c') gives country==a\,b,c, and <> or
            // NOT IN is wrapped in notExpression(...).
            string filter = entry.ColumnName + (op == EvdeFen.Sql.ComparisonType.LIKE ? "=~" : "==") + string.Join(",", values.ConvertAll(v => System.Text.RegularExpressions.Regex.Replace(v, "[\\\\;,()]", "\\$0")));
            return not ? "notExpression(" + filter + ")" : filter;
        }

        /// <summary>A LIKE pattern as the service's full regular expression (RE2): % any text, _ one character.</summary>
        private static string LikeExpression(string pattern, string escape) {
            // "(?s)" lets '.' match line breaks, so % spans any text. For example, a%b_c gives
            // (?s)a.*b.c, and with escape '!' the pattern 50!% gives (?s)50% with the escaped %
            // taken literally.
            System.Text.StringBuilder regex = new System.Text.StringBuilder("(?s)");
            for (int i = 0; i < pattern.Length; i++) {
                char c = pattern[i];
                // An escape character as the last character of the pattern has nothing after it to
                // escape, so it is treated as an ordinary character.
                if (!string.IsNullOrEmpty(escape) && c == escape[0] && i + 1 < pattern.Length) {
                    c = pattern[++i];
                } else if (c == '%' || c == '_') {
                    regex.Append(c == '%' ? ".*" : ".");
                    continue;
                }
                // Characters from the listed regex set are prefixed with '\': a.b gives (?s)a\.b.
                regex.Append("\\.+*?()|[]{}^$".IndexOf(c) >= 0 ? "\\" + c : c.ToString());
            }
            return regex.ToString();
        }

        /// <summary>
        /// Pseudo columns are handled like internal (Y) columns: they are never metrics in
        /// ParseColumns, accept only '=' and always pass SentExactly.
        /// </summary>
        public bool IsPseudoColumn(EvdeFen.Sql.ColumnInfo qi) {
            return ConnectionStringParser2.Z(qi.GetExtraInfo("IsPseudoColumn"), false);
        }

        public string GetProfileId() {
            return profileId;
        }

        public string GetPropertyId() {
            return propertyId;
        }

        public string GetAccountId() {
            return accountId;
        }

        public string GetWebPropertyId() {
            return webPropertyId;
        }

        /// <summary>
        /// Returns "" unless the catalog, cast to CollectionWrapper, passes the W check for
        /// "profile"; the value then comes from Dk with "profile" and "info:default".
        /// </summary>
        public string GetProfileInfo() {
            string profilestr = "";
            if (((CollectionWrapper<EvdeFen.Sql.ColumnInfo>)columnProvider).W("profile")) {
                profilestr = columnProvider.Dk("profile", "info:default");
            }
            return profilestr;
        }

        public ObjectList<RankedOperand> GetUnsupportedFilters() {
            return unsupportedFilters;
        }

        public System.Collections.Generic.List<EvdeFen.Sql.SqlExpression> GetSentFilters() {
            return sentFilters;
        }

        public JsonFieldMap GetMirroredFilters() {
            return mirroredFilters;
        }

        public ColumnCatalog GetColumnProvider() {
            return columnProvider;
        }

        public void SetReportType(string s) {
            reportType = s;
        }

        public void SetTableType(string s) {
            tableType = s;
        }

        public void NoOp() {
        }

        /// <summary>
        /// The value is lowercased first, so "Yesterday" also matches, and any other value is
        /// returned lowercased. A value containing "daysago" has the first piece from yc parsed as
        /// an int (int.Parse throws FormatException otherwise), and -1 times it goes to a on a
        /// DateTimeValue.T() value. The result is that value's ToString text, not LU yyyy-MM-dd
        /// text.
        /// </summary>
        private string ResolveRelativeDate(string value) {
            value = value.ToLower();
            string retTime = "";
            if (value.Contains("daysago")) {
                string[] strArr = ConnectionStringParser2.yc(value, "daysago");
                int AddDays = int.Parse(strArr[0]);
                DateTimeValue cur = DateTimeValue.T();
                cur.a(-1 * AddDays);
                retTime = cur.ToString();
            }
            else if (ConnectionStringParser2.yi(value, "yesterday")) {
                DateTimeValue cur = DateTimeValue.T();
                cur.a(-1);
                retTime = cur.ToString();
            } else {
                retTime = value;
            }
            return retTime;
        }
    }
}
