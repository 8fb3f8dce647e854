/*
 * Translates a parsed SQL statement into request filters and an output string. Dispatch picks a
 * builder by statement kind. SELECT visits columns, WHERE, limit, offset and ORDER BY. UPDATE and
 * DELETE translate WHERE, INSERT and UPDATE copy column values, and every builder ends in
 * BuildOutput, which a subclass has to override. Each WHERE comparison that can become a filter is
 * stored in Criteria under its lowercased column name, and everything else goes to
 * UnsupportedItems. The static BuildQueryString overloads turn such a dictionary into a path and
 * query string.
 */
namespace HubSpotConnector {
    using System;
    using System.Windows.Forms;
    using EvdeFen.Sql;

    /// <summary>
    /// Callers set the statement, kind and mapper through the setters before Dispatch; the Get
    /// methods below only return the stored fields.
    /// </summary>
    internal class QueryTranslator {
        /// <summary>
        /// Supplies, via t, the ColumnInfo for each SET column name, and is passed to ColumnLookup
        /// when WHERE operands are matched.
        /// </summary>
        protected internal PropertyGroup ColumnMapper;

        protected internal EvdeFen.Sql.SqlStatement Statement;

        protected internal EvdeFen.Sql.StatementType StatementKind;

        protected internal EvdeFen.Sql.TableInfo Table;

        protected internal string Alias;

        protected internal string Output;

        /// <summary>
        /// WHERE filters and INSERT/UPDATE column values share this dictionary; keys are lowercased
        /// column names, so "Email" and "email" land on the same key.
        /// </summary>
        protected internal LookupDictionary<string, FilterEntry> Criteria = new LookupDictionary<string, FilterEntry>();

        protected internal string Separator;

        protected internal int Priority;

        protected internal bool IsDirty = false;

        /// <summary>
        /// When true, CollectColumnValues keeps a column even if its resolved reference.C is null.
        /// </summary>
        private bool ignoreEmptyValues = false;

        /// <summary>
        /// Expressions that did not become filters, each tagged with OperationRank.Where;
        /// SafeQueryEvaluator reads them when it reports unsupported parts.
        /// </summary>
        protected internal ItemList<UnsupportedCondition> UnsupportedItems = new ItemList<UnsupportedCondition>();

        public QueryTranslator() { }

        /// <summary>
        /// Kinds other than these four fall through without building anything, so Output keeps its
        /// previous value.
        /// </summary>
        public virtual void Dispatch() {
            if (StatementKind == EvdeFen.Sql.StatementType.SELECT) {
                BuildSelect(Statement);
            }
            else if (StatementKind == EvdeFen.Sql.StatementType.INSERT) {
                BuildInsert();
            }
            else if (StatementKind == EvdeFen.Sql.StatementType.UPDATE) {
                BuildUpdate();
            }
            else if (StatementKind == EvdeFen.Sql.StatementType.DELETE) {
                BuildDelete();
            }
        }

        /// <summary>
        /// Translation results land in Criteria and UnsupportedItems, not in the local list.
        /// </summary>
        public virtual void BuildDelete() {
            if (Statement.GetCriteria() != null) {
                ItemList<FilterEntry> filters = new ItemList<FilterEntry>();

                TranslateCriteria(Statement.GetCriteria(), filters, false);
            }

            Output = BuildOutput();
        }

        /// <summary>
        /// WHERE is translated before the SET values, so filter entries are already in Criteria
        /// when CollectColumns adds value entries under the same lowercased keys.
        /// </summary>
        public virtual void BuildUpdate() {
            if (Statement.GetCriteria() != null) {
                ItemList<FilterEntry> filters = new ItemList<FilterEntry>();

                TranslateCriteria(Statement.GetCriteria(), filters, false);
            }

            CollectColumns();

            Output = BuildOutput();
        }

        public virtual void BuildInsert() {
            CollectColumns();

            Output = BuildOutput();
        }

        public virtual void CollectColumns() {
            CollectColumnValues(Criteria);
        }

        /// <summary>
        /// For each column, the value expression goes through ColumnLookup.L into a
        /// ColumnReference, and ColumnMapper supplies the ColumnInfo that names the entry.
        /// FormatValue then normalizes the value before the entry is stored under its lowercased
        /// name.
        /// </summary>
        public virtual void CollectColumnValues(LookupDictionary<string, FilterEntry> values) {
            EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columns = Statement.GetColumns().GetEnumerator();

            try {
                while (columns.MoveNext()) {
                    EvdeFen.Sql.SqlColumn column = columns.Current;

                    ColumnReference reference = new ColumnReference();

                    // Skips a column without a value expression; columns after it are still
                    // collected.
                    if (column.GetValueExpr() == null) {
                        continue;
                    }

                    ColumnLookup.L((EvdeFen.Sql.SqlValueExpression) column.GetValueExpr(), reference);

                    // Without ignoreEmptyValues, a column whose reference.C stays null is dropped.
                    if (reference.C != null || ignoreEmptyValues) {
                        FilterEntry entry = new FilterEntry();

                        EvdeFen.Sql.ColumnInfo info = ColumnMapper.t(column.GetColumnName());

                        entry.SetName(info.GetColumnName());
                        entry.SetColumn(info);

                        entry.SetValue(reference.C);

                        FormatValue(entry);

                        values.t(entry.GetName().ToLower(), entry);
                    }
                }
            }
            finally {
                // The enumerator is disposed even when mapping or formatting throws part way
                // through.
                if (columns != null)
                    columns.Dispose();
            }
        }

        /// <summary>
        /// Values of data type 5 or 6 are rewritten through DateValue into the
        /// yyyy-MM-dd'T'HH:mm:ssZ pattern, unless StringHelper.Qj holds for them. Other types pass
        /// through unchanged, and the result is written back into the same entry.
        /// </summary>
        public virtual void FormatValue(FilterEntry entry) {
            string value = entry.GetValue();

            int dataType = entry.GetColumn().GetDataType();

            if (!StringHelper.Qj(value) && (dataType == 5 || dataType == 6)) {
                value = DateValue.L(value, false, true).Ey("yyyy-MM-dd'T'HH:mm:ssZ");
            }

            entry.SetValue(value);
        }

        /// <summary>
        /// The statement must be an SqlQueryStatement, because limit, offset and ORDER BY are read
        /// through that cast. Steps run in the order columns, WHERE, limit, offset, ORDER BY, then
        /// output, so BuildOutput sees every filter.
        /// </summary>
        public virtual void BuildSelect(EvdeFen.Sql.SqlStatement statement) {
            VisitColumns(statement.GetColumns());

            if (statement.GetCriteria() != null) {
                ItemList<FilterEntry> filters = new ItemList<FilterEntry>();

                TranslateCriteria(statement.GetCriteria(), filters, false);
            }

            if (((EvdeFen.Sql.SqlQueryStatement) statement).GetLimitExpr() != null) {
                VisitLimit(((EvdeFen.Sql.SqlQueryStatement) statement).GetLimitExpr());
            }

            if (((EvdeFen.Sql.SqlQueryStatement) statement).GetOffsetExpr() != null) {
                VisitOffset(((EvdeFen.Sql.SqlQueryStatement) statement).GetOffsetExpr());
            }

            if (((EvdeFen.Sql.SqlQueryStatement) statement).GetOrderBy() != null) {
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlOrderSpec> orderSpecs = ((EvdeFen.Sql.SqlQueryStatement) statement).GetOrderBy().GetEnumerator();

                try {
                    while (orderSpecs.MoveNext()) {
                        EvdeFen.Sql.SqlOrderSpec orderSpec = orderSpecs.Current;

                        VisitOrderSpec(orderSpec);
                    }
                }
                finally {
                    if (orderSpecs != null)
                        orderSpecs.Dispose();
                }
            }

            Output = BuildOutput();
        }

        /// <summary>
        /// Every Build method ends here, so on a subclass that does not override this, Dispatch
        /// throws.
        /// </summary>
        public virtual string BuildOutput() {
            throw ErrorFactoryBase.F(0, "You must override this method.", new object[0]);
        }

        public virtual void VisitColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
            EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columns.GetEnumerator();

            try {
                while (enumerator.MoveNext()) {
                    EvdeFen.Sql.SqlColumn column = enumerator.Current;

                    IncludeColumn(column);
                }
            }
            finally {
                if (enumerator != null)
                    enumerator.Dispose();
            }
        }

        /// <summary>
        /// Hook that accepts every column; SafeQueryEvaluator.EvaluateColumn returns this value, so
        /// an override returning false refuses a column.
        /// </summary>
        public virtual bool IncludeColumn(EvdeFen.Sql.SqlColumn column) {
            bool included = true;

            return included;
        }

        /// <summary>
        /// Recurses over the WHERE tree and returns true only when every part became a filter in
        /// Criteria. Only AND is split; OR and other logic operators send the whole condition to
        /// UnsupportedItems. Both sides of an AND are translated even when the left fails, so each
        /// leaf is recorded separately. Example: for a = 1 AND b &gt; 2 with only a filterable,
        /// Criteria gets a, b &gt; 2 goes to UnsupportedItems, and the result is false.
        /// </summary>
        public virtual bool TranslateCriteria(EvdeFen.Sql.SqlExpression expression, ItemList<FilterEntry> filters, bool negated) {
            if (expression is EvdeFen.Sql.SqlCondition) {
                EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition) expression;

                EvdeFen.Sql.SqlLogicalOperator logicOp = condition.GetLogicOp();

                ItemList<FilterEntry> leftFilters = new ItemList<FilterEntry>();

                bool leftHandled = false;

                bool rightHandled = false;

                if (logicOp == EvdeFen.Sql.SqlLogicalOperator.And) {
                    leftHandled = TranslateCriteria(condition.GetLeft(), leftFilters, negated);

                    rightHandled = TranslateCriteria(condition.GetRight(), filters, negated);
                }
                else {
                    UnsupportedItems.Add(new UnsupportedCondition(expression, EvdeFen.Sql.OperationRank.Where));
                }

                return rightHandled && leftHandled;
            }

            if (expression is EvdeFen.Sql.SqlConditionNot) {
                // A NOT expression is reported whole for local evaluation, so its negation is
                // kept.
                UnsupportedItems.Add(new UnsupportedCondition(expression, EvdeFen.Sql.OperationRank.Where));

                return false;
            }

            if (expression is EvdeFen.Sql.SqlConditionInSelect) {
                return HandleInSelect((EvdeFen.Sql.SqlConditionInSelect) expression, negated);
            }

            // Any expression that is not a condition, a NOT or an IN-select is treated as a single
            // comparison; the cast throws for any other type.
            EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria) expression;

            // A function on the left side is kept only for CONTAINS; every other function is
            // recorded as unsupported.
            if (criteria.GetLeft() is EvdeFen.Sql.SqlFormulaColumn) {
                string functionName = criteria.GetResolvedLeftName().ToUpper();

                if (functionName.Equals("CONTAINS")) {
                    return HandleContains(criteria);
                }

                return AddUnsupported(criteria);
            }

            EvdeFen.Sql.ComparisonType comparison = criteria.GetOperator();

            ColumnReference left = new ColumnReference();

            ColumnReference right = new ColumnReference();

            // CUSTOM operators go to TryMapCustomOperator, which in this class returns false
            // without recording the criterion.
            if (comparison == EvdeFen.Sql.ComparisonType.CUSTOM) {
                return TryMapCustomOperator(criteria, left, right, ColumnMapper, comparison, "other:internalname", criteria.GetCustomOp());
            }

            // When ColumnLookup.p accepts the criterion with these references, HandleComparison
            // decides whether it becomes a filter; otherwise it is recorded whole.
            if (ColumnLookup.p(criteria, left, right, ColumnMapper, comparison, "other:internalname")) {
                return HandleComparison(comparison, left, right, negated, expression);
            }

            UnsupportedItems.Add(new UnsupportedCondition(expression, EvdeFen.Sql.OperationRank.Where));

            return false;
        }

        /// <summary>
        /// Left and right sides of nested conditions, and the inner condition of a NOT, are added
        /// to pending; every other term is recorded as unsupported. An AND/OR tree is thus reported
        /// leaf by leaf, not as one expression.
        /// </summary>
        public virtual void CollectUnsupportedTerms(EvdeFen.Sql.SqlCondition condition) {
            BID<EvdeFen.Sql.SqlExpression> pending = new BID<EvdeFen.Sql.SqlExpression>();

            pending.F(condition.GetLeft());

            pending.F(condition.GetRight());

            while (pending.m() > 0) {
                EvdeFen.Sql.SqlExpression term = pending.k();

                if (term is EvdeFen.Sql.SqlCondition) {
                    pending.F(((EvdeFen.Sql.SqlCondition) term).GetLeft());

                    pending.F(((EvdeFen.Sql.SqlCondition) term).GetRight());
                }
                else if (term is EvdeFen.Sql.SqlConditionNot) {
                    pending.F(((EvdeFen.Sql.SqlConditionNot) term).GetCondition());
                }
                else {
                    UnsupportedItems.Add(new UnsupportedCondition(term, EvdeFen.Sql.OperationRank.Where));
                }
            }
        }

        /// <summary>
        /// Hook for CUSTOM operators; returning false here leaves the criterion untranslated.
        /// </summary>
        public virtual bool TryMapCustomOperator(EvdeFen.Sql.SqlCriteria criteria, ColumnReference left, ColumnReference right, PropertyGroup mapper, EvdeFen.Sql.ComparisonType comparison, string nameKey, string customOperator) {
            return false;
        }

        public virtual bool TryAddFilter(EvdeFen.Sql.ComparisonType comparison, ColumnReference left, ColumnReference right, bool negated) {
            bool added = true;

            // A filter is added only when it is not negated and the column metadata marks it
            // filterable and lists this operator among the supported ones. A second filter on the
            // same column is not added and is left for local evaluation.
            if (negated || !StringHelper.ob(left.t.GetExtraInfo("other:filterable"), false) || !ColumnLookup.rt(left.t.GetExtraInfo("other:supportedoperators"), comparison) || Criteria.ContainsKey(left.t.GetColumnName().ToLower())) {
                added = false;
            }
            else {
                Criteria.t(left.t.GetColumnName().ToLower(), new FilterEntry(left.C, right.C, comparison, left.t));
            }

            return added;
        }

        /// <summary>
        /// When TryAddFilter refuses, the original expression is recorded as one unsupported item,
        /// and the caller gets false.
        /// </summary>
        public virtual bool HandleComparison(EvdeFen.Sql.ComparisonType comparison, ColumnReference left, ColumnReference right, bool negated, EvdeFen.Sql.SqlExpression expression) {
            bool added = TryAddFilter(comparison, left, right, negated);

            if (!added) {
                UnsupportedItems.Add(new UnsupportedCondition(expression, EvdeFen.Sql.OperationRank.Where));
            }

            return added;
        }

        public virtual bool AddUnsupported(EvdeFen.Sql.SqlCriteria criteria) {
            UnsupportedItems.Add(new UnsupportedCondition(criteria, EvdeFen.Sql.OperationRank.Where));

            return false;
        }

        /// <summary>
        /// Parameter 0 is matched to a column through its other:filtername metadata, and parameter
        /// 1 supplies the value. The right-hand value passed through StringHelper.ob with true
        /// gives expected. When expected is false the call counts as negated, so TryAddFilter
        /// refuses it and the criterion stays unsupported.
        /// </summary>
        public virtual bool HandleContains(EvdeFen.Sql.SqlCriteria criteria) {
            ColumnReference left = new ColumnReference();

            ColumnReference right = new ColumnReference();

            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = ((EvdeFen.Sql.SqlFormulaColumn) criteria.GetLeft()).GetParameters();

            ColumnLookup.e((EvdeFen.Sql.SqlGeneralColumn) parameters.Get(0), left, ColumnMapper, "other:filtername");

            ColumnLookup.L((EvdeFen.Sql.SqlValueExpression) parameters.Get(1), right);

            bool expected = StringHelper.ob((string) ((EvdeFen.Sql.SqlValueExpression) criteria.GetRight()).GetParameterValue(), true);

            return HandleComparison(EvdeFen.Sql.ComparisonType.CONTAINS, left, right, !expected, criteria);
        }

        /// <summary>
        /// IN with a subquery never becomes a filter here; ReportUnsupported later swaps the
        /// criterion for its subquery.
        /// </summary>
        protected internal virtual bool HandleInSelect(EvdeFen.Sql.SqlConditionInSelect condition, bool negated) {
            UnsupportedItems.Add(new UnsupportedCondition(condition, EvdeFen.Sql.OperationRank.Where));

            return false;
        }

        /// <summary>
        /// Hook that accepts every order spec; SafeQueryEvaluator.EvaluateOrder passes this result
        /// on after its base check.
        /// </summary>
        public virtual bool VisitOrderSpec(EvdeFen.Sql.SqlOrderSpec orderSpec) {
            bool handled = true;

            return handled;
        }

        /// <summary>
        /// Hooks for LIMIT and OFFSET; BuildSelect ignores the returned value.
        /// </summary>
        public virtual bool VisitLimit(EvdeFen.Sql.SqlExpression limit) {
            bool handled = true;

            return handled;
        }

        public virtual bool VisitOffset(EvdeFen.Sql.SqlExpression offset) {
            bool handled = true;

            return handled;
        }

        public void SetStatement(EvdeFen.Sql.SqlStatement statement) {
            Statement = statement;
        }

        public virtual void SetMapper(PropertyGroup mapper) {
            ColumnMapper = mapper;
        }

        public virtual void SetTable(EvdeFen.Sql.TableInfo table) {
            Table = table;
        }

        public void SetAlias(string alias) {
            Alias = alias;
        }

        public void SetStatementKind(EvdeFen.Sql.StatementType kind) {
            StatementKind = kind;
        }

        public void SetIgnoreEmptyValues(bool value) {
            ignoreEmptyValues = value;
        }

        public virtual void SetSeparator(string separator) {
            Separator = separator;
        }

        public virtual void SetPriority(int priority) {
            Priority = priority;
        }

        public string GetOutput() {
            string output = Output;

            return output;
        }

        public LookupDictionary<string, FilterEntry> GetCriteria() {
            LookupDictionary<string, FilterEntry> criteria = Criteria;

            return criteria;
        }

        public string GetAlias() {
            string alias = Alias;

            return alias;
        }

        public PropertyGroup GetMapper() {
            PropertyGroup mapper = ColumnMapper;

            return mapper;
        }

        public ItemList<UnsupportedCondition> GetUnsupportedItems() {
            ItemList<UnsupportedCondition> items = UnsupportedItems;

            return items;
        }

        /// <summary>
        /// Each shorter overload forwards to a longer one with defaults. From this form,
        /// useInternalNames, appendQuery, removeUnused, sortKeys and skipEmpty end up false and
        /// encodeQuery ends up true.
        /// </summary>
        public static string BuildQueryString(LookupDictionary<string, FilterEntry> entries, string[] segments, bool escapeValues) {
            string query = BuildQueryString(entries, segments, escapeValues, false, false);

            return query;
        }

        public static string BuildQueryString(LookupDictionary<string, FilterEntry> entries, string[] segments, bool escapeValues, bool appendQuery) {
            string query = BuildQueryString(entries, segments, escapeValues, false, appendQuery);

            return query;
        }

        public static string BuildQueryString(LookupDictionary<string, FilterEntry> entries, string[] segments, bool escapeValues, bool useInternalNames, bool appendQuery) {
            string query = BuildQueryString(entries, segments, escapeValues, useInternalNames, appendQuery, false);

            return query;
        }

        public static string BuildQueryString(LookupDictionary<string, FilterEntry> entries, string[] segments, bool escapeValues, bool useInternalNames, bool appendQuery, bool removeUnused) {
            string query = BuildQueryString(entries, segments, escapeValues, useInternalNames, appendQuery, removeUnused, false);

            return query;
        }

        /// <summary>
        /// useInternalNames is reused as useInternalNamesInPath, so only the longer overloads can
        /// set the two apart.
        /// </summary>
        public static string BuildQueryString(LookupDictionary<string, FilterEntry> entries, string[] segments, bool escapeValues, bool useInternalNames, bool appendQuery, bool removeUnused, bool sortKeys) {
            string query = BuildQueryString(entries, segments, escapeValues, useInternalNames, useInternalNames, appendQuery, removeUnused, sortKeys);

            return query;
        }

        public static string BuildQueryString(LookupDictionary<string, FilterEntry> entries, string[] segments, bool escapeValues, bool useInternalNames, bool useInternalNamesInPath, bool appendQuery, bool removeUnused, bool sortKeys) {
            string query = BuildQueryString(entries, segments, escapeValues, useInternalNames, useInternalNamesInPath, appendQuery, removeUnused, sortKeys, true);

            return query;
        }

        public static string BuildQueryString(LookupDictionary<string, FilterEntry> entries, string[] segments, bool escapeValues, bool useInternalNames, bool useInternalNamesInPath, bool appendQuery, bool removeUnused, bool sortKeys, bool encodeQuery) {
            string query = BuildQueryString(entries, segments, escapeValues, useInternalNames, useInternalNamesInPath, appendQuery, removeUnused, sortKeys, encodeQuery, false);

            return query;
        }

        /// <summary>
        /// Turns entries into RequestParameter items and hands them with segments to ColumnLookup.n
        /// for the base string. It can then append the parameters as a query and prune entries.
        /// </summary>
        public static string BuildQueryString(LookupDictionary<string, FilterEntry> entries, string[] segments, bool escapeValues, bool useInternalNames, bool useInternalNamesInPath, bool appendQuery, bool removeUnused, bool sortKeys, bool encodeQuery, bool skipEmpty) {
            ItemList<RequestParameter> parameters = new ItemList<RequestParameter>();

            // Keys are copied into an array, passed through StringHelper.kt, and parameters are
            // added in the order of the returned array; otherwise they follow the enumeration
            // order of entries.
            if (sortKeys) {
                string[] keys = new string[entries.j()];

                MapEntryEnumerator keyEnumerator = entries.C();

                int index = 0;

                while (keyEnumerator.SU()) {
                    keys[index] = (string) keyEnumerator.Sf();

                    index++;
                }

                keys = StringHelper.kt(keys);

                foreach (string key in keys) {
                    AddParameter(parameters, useInternalNames, entries.C(key));
                }
            }
            else {
                MapEntryEnumerator keyEnumerator = entries.C();

                while (keyEnumerator.SU()) {
                    FilterEntry entry = entries.C((string) keyEnumerator.Sf());

                    AddParameter(parameters, useInternalNames, entry);
                }
            }

            string query = ColumnLookup.n(parameters, segments, useInternalNamesInPath, escapeValues, encodeQuery, skipEmpty);

            // An "&" is inserted only when StringHelper.bt finds the "?" check true, parameters
            // exist, and neither bq check on "&" or "?" holds. The parameters are then appended by
            // ColumnLookup.e with !hasQuery.
            if (appendQuery) {
                bool hasQuery = StringHelper.bt(query, "?", true);

                if (hasQuery && parameters.Eh() > 0 && !StringHelper.bq(query, "&", true) && !StringHelper.bq(query, "?", true)) {
                    query += "&";
                }

                query += ColumnLookup.e(parameters, encodeQuery, !hasQuery);

                // After appending, the list is emptied, so a later removeUnused pass finds no
                // parameter to match and treats every key as unused.
                parameters = new ItemList<RequestParameter>();
            }

            // A key counts as used when StringHelper.oE matches it with the T of a remaining
            // parameter. Keys are gathered first and passed to entries.t only after the loop, so
            // entries is not touched while its enumerator is active.
            if (removeUnused) {
                ItemList<string> unused = new ItemList<string>();

                MapEntryEnumerator keyEnumerator = entries.C();

                while (keyEnumerator.SU()) {
                    bool isUnused = true;

                    string key = (string) keyEnumerator.Sf();

                    ItemEnumerator<RequestParameter> parameterEnumerator = parameters.Y();

                    try {
                        while (parameterEnumerator.MoveNext()) {
                            if (StringHelper.oE(key, parameterEnumerator.Current.T)) {
                                isUnused = false;

                                break;
                            }
                        }
                    }
                    finally {
                        if (parameterEnumerator != null)
                            parameterEnumerator.Dispose();
                    }

                    if (isUnused) {
                        unused.Add(key);
                    }
                }

                ItemEnumerator<string> unusedEnumerator = unused.Y();

                try {
                    while (unusedEnumerator.MoveNext()) {
                        entries.t(unusedEnumerator.Current);
                    }
                }
                finally {
                    if (unusedEnumerator != null)
                        unusedEnumerator.Dispose();
                }
            }

            string result = query;

            return result;
        }

        /// <summary>
        /// With no ColumnInfo, the entry name fills both name slots. Otherwise, when
        /// useInternalNames is set and StringHelper.Qj does not hold, the other:internalname
        /// metadata replaces the name. The third argument always keeps the real column name.
        /// </summary>
        private static void AddParameter(ItemList<RequestParameter> parameters, bool useInternalNames, FilterEntry entry) {
            if (entry.GetColumn() == null) {
                parameters.Add(new RequestParameter(entry.GetName(), entry.GetValue(), entry.GetName(), ""));
            }
            else {
                string name = entry.GetName();

                if (useInternalNames) {
                    string internalName = entry.GetColumn().GetExtraInfo("other:internalname");

                    if (!StringHelper.Qj(internalName)) {
                        name = internalName;
                    }
                }

                parameters.Add(new RequestParameter(name, entry.GetValue(), entry.GetColumn().GetColumnName(), ""));
            }
        }

        /// <summary>
        /// Example: filters named a and b give "?a=" + Qk(first value) + "&amp;b=" + Qk(second
        /// value); an empty list appends nothing. Names are used as stored, with no internal-name
        /// lookup.
        /// </summary>
        public virtual string BuildQueryParams(ItemList<FilterEntry> filters) {
            JoinBuilder builder = new JoinBuilder();

            int count = filters.Eh();

            if (count > 0) {
                builder.Tf("?");
            }

            for (int index = 0; index < count; index++) {
                string pair = filters.IQ(index).GetName() + "=" + StringHelper.Qk(filters.IQ(index).GetValue());

                builder.Tf(index == count - 1 ? pair : pair + "&");
            }

            string result = builder.ToString();

            return result;
        }
    }
}
