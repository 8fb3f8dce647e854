/*
 * Decides which parts of a SQL query can be sent to the remote CRM API and which must be evaluated
 * locally, by overriding the base evaluator's hooks for CUD statements, columns, joins, WHERE,
 * ORDER BY and the step after evaluation. BuildRequest resolves the table and creates a
 * HubSpotQueryBuilder, which InitializeTranslator stores as Translator; the WHERE and ORDER hooks
 * then cast Translator to that builder and return false while it is null. Shared fields record
 * whether push-down is still possible, whether a join or a lone aggregate was seen, and a cached
 * answer to whether the remote record count passes a 10000 row paging threshold. Ih then turns
 * rejected sort columns, the builder's key map and URL-length budgets into limit results, and may
 * mark the result as partial.
 */
namespace HubSpotConnector
{
    using System;

    internal class HubSpotQueryRewriter : SafeQueryEvaluator
    {
        /// <summary>
        /// Set in BuildRequest from the table's other:isObjectsApiTable extra info; while it is
        /// false, EvaluateWhere never disables remote filtering.
        /// </summary>
        private bool isObjectsApi;
        /// <summary>
        /// Combines the Archived value from the criteria with the Archived connection property, and
        /// also requires a resolved table that HubSpotBatchConnector supports; when true it puts
        /// the builder in legacy mode and makes HasRemoteFilterOrSort return false.
        /// </summary>
        private bool includeArchived;
        /// <summary>
        /// ORDER BY columns the builder refused in TryPushOrder; Ih registers them with the builder
        /// when the query is not pushed down.
        /// </summary>
        private readonly ItemList<EvdeFen.Sql.SqlColumn> rejectedOrderColumns;
        /// <summary>
        /// Starts true. BuildRequest ANDs it with HasRemoteFilterOrSort, EvaluateWhere copies the
        /// builder's flag back into it, and EvaluateOrder clears it when the paging limit is
        /// passed.
        /// </summary>
        private bool canPushDown;
        /// <summary>
        /// Set by the join hook fT; it makes EvaluateWhere accept any WHERE clause and makes Ih
        /// treat the query as remote.
        /// </summary>
        private bool hasJoin;
        /// <summary>
        /// Set when EvaluateColumn accepts a lone count, min or max; ExceedsPagingLimit then
        /// returns false without requesting a record count.
        /// </summary>
        private bool isAggregate;
        private EvdeFen.Sql.TableInfo table;
        /// <summary>
        /// Null until ExceedsPagingLimit reaches its record-count branch, which is the only branch
        /// that caches; the other branches are recomputed on every call.
        /// </summary>
        private System.Nullable<bool> exceedsPagingLimit;
        /// <summary>
        /// Maps a lower-cased table name to the columns GG reports as required; the keys are lower
        /// case because GG lower-cases the table name before the lookup.
        /// </summary>
        private readonly LookupDictionary<string, string[]> requiredKeyColumns;
        /// <summary>
        /// Starts true and is only ever lowered: by CheckPagingEligibility because of the
        /// statement's shape, and by ExceedsPagingLimit when the builder rejected a sort or has
        /// unsupported items.
        /// </summary>
        private bool canPage;
        /// <summary>
        /// Cleared when the requested row window starts below 10000 but ends above it; IG then
        /// returns false.
        /// </summary>
        private bool offsetAllowed;
        /// <summary>
        /// Read in Ih from the MaxURLLength property, with 8000 as the default; it is the budget
        /// that GetMaxColumnCount and GetMaxPropertyCount measure against.
        /// </summary>
        private int maxUrlLength;

        public HubSpotQueryRewriter()  : 
                base()
        {
            this.rejectedOrderColumns = new ItemList<EvdeFen.Sql.SqlColumn>();
            this.canPushDown = true;
            this.exceedsPagingLimit = default(System.Nullable<bool>);
            this.canPage = true;
            this.offsetAllowed = true;
            this.requiredKeyColumns = new LookupDictionary<string, string[]>();
            // For example, a query on marketingemails that filters on campaign makes GG return a
            // Required limit for that column.
            this.requiredKeyColumns.t("threadmessages", new string[] { "threadid" });
            this.requiredKeyColumns.t("webanalytics", new string[] { "objectid" });
            this.requiredKeyColumns.t("performanceworkflows", new string[] { "workflowid" });
            this.requiredKeyColumns.t("marketingemails", new string[] { "id", "type", "campaign" });
        }

        /// <summary>
        /// An UPDATE whose criteria single out a row through a unique non-key column is reported as
        /// Complete; every other statement, including any other UPDATE, goes to the base evaluator.
        /// </summary>
        public override EvdeFen.Sql.IQueryEvaluationResult CanExecuteCUD(EvdeFen.Sql.SQLQuery c)
        {
            EvdeFen.Sql.SqlParser query = c.GetQuery();
            EvdeFen.Sql.SqlStatement statement = query.GetStatement();
            EvdeFen.Sql.StatementType type = query.GetStatementType();
            EvdeFen.Sql.IQueryEvaluationResult result;
            if (type == EvdeFen.Sql.StatementType.UPDATE)
            {
                bool isUniqueKeyUpdate = this.IsUniqueKeyUpdate(statement.GetCriteria(), statement.GetTableName());
                if (isUniqueKeyUpdate)
                {
                    result = new QueryResult(EvdeFen.Sql.ResultInfo.Complete);
                }
                else
                {
                    result = base.CanExecuteCUD(c);
                }
            }
            else
            {
                result = base.CanExecuteCUD(c);
            }

            return result;
        }

        /// <summary>
        /// Only a single SqlCriteria comparison is examined; any other expression returns false. As
        /// a side effect it assigns this.Mapper for the table, and later hooks read that mapper.
        /// </summary>
        private bool IsUniqueKeyUpdate(EvdeFen.Sql.SqlExpression expression, string tableName)
        {
            if (expression is EvdeFen.Sql.SqlCriteria)
            {
                EvdeFen.Sql.SqlCriteria criteria = ((EvdeFen.Sql.SqlCriteria)(expression));
                ColumnReference left = new ColumnReference();
                ColumnReference right = new ColumnReference();
                EvdeFen.Sql.ComparisonType comparison = criteria.GetOperator();
                this.Mapper = ColumnLookup.H(this.brd, tableName);
                bool isColumnComparison = ColumnLookup.p(criteria, left, right, this.Mapper, comparison, default(string));
                if (isColumnComparison)
                {
                    // All four conditions must hold: the left column is not a key, its
                    // other:hasUniqueValue extra info is set, it is not the contact Email column,
                    // and the operator is EQUAL.
                    return !left.Ub().GetIsKey() && StringHelper.ob(left.Ub().GetExtraInfo("other:hasUniqueValue"), false) && !this.IsContactEmail(left, tableName) && comparison == EvdeFen.Sql.ComparisonType.EQUAL;
                }
            }

            return false;
        }

        private bool IsContactEmail(ComparisonSide side, string tableName)
        {
            // The column name is checked against "Email" and the table name against
            // HubSpotQueries.dpb; both checks must pass.
            bool result = StringHelper.oE(side.Ub().GetColumnName(), "Email") && StringHelper.oE(tableName, HubSpotQueries.dpb);
            return result;
        }

        protected internal override EvdeFen.Sql.IQueryEvaluationResult EvaluateQuery(EvdeFen.Sql.SqlQueryStatement K)
        {
            EvdeFen.Sql.SqlTable statementTable = K.GetTable();
            EvdeFen.Sql.IQueryEvaluationResult result;
            // A nested query table whose name differs from the inner query's table name gets
            // ResultInfo.None, so nothing in it is pushed down.
            if (statementTable.IsNestedQueryTable() && !StringHelper.oE(statementTable.GetName(), statementTable.GetQuery().GetTableName()))
            {
                result = new QueryResult(EvdeFen.Sql.ResultInfo.None);
            }
            else
            {
                // Runs before base evaluation so that canPage already reflects the statement's
                // shape.
                this.CheckPagingEligibility(K);
                result = base.EvaluateQuery(K);
            }

            return result;
        }

        public override void InitializeTranslator()
        {
            // An ApiException is stored in LastError and rethrown, so the Translator assignment is
            // skipped.
            try
            {
                HubSpotQueryBuilder builder = this.BuildRequest();
                // Subquery mode is on only for association tables; associations are used when the
                // ExpandAssociations connection property is set, which defaults to false.
                builder.SetSubqueryMode(AssociationTable.IsAssociationTable(builder.GetTableInfo()));
                builder.SetUsingAssociations(((DataConnection)(this.brd)).GetBoolProperty("ExpandAssociations", false));
                this.Translator = builder;
            }
            catch (ApiException ex)
            {
                this.LastError = ex;
                throw;
            }
        }

        protected internal virtual HubSpotQueryBuilder BuildRequest()
        {
            EvdeFen.Sql.SqlStatement statement = this.bre.GetQuery().GetStatement();
            string archived = ColumnLookup.n(statement.GetCriteria(), "Archived");
            // Sets the table field that most later helpers dereference. ExceedsPagingLimit calls
            // BuildRequest again, which reassigns this field and the archived and objects-API
            // flags.
            this.table = ColumnLookup.m(this.brd, this.brd.GetCatalogName(), this.brd.GetSchemaName(), statement.GetTableName(), true, true);
            this.includeArchived = StringHelper.ob(archived, StringHelper.ob(this.brd.GetConnectionProperty("Archived"), false)) && this.table != null && HubSpotBatchConnector.IsSupportedTable(this.table);
            this.isObjectsApi = StringHelper.ob(this.table.GetExtraInfo("other:isObjectsApiTable"), false);
            HubSpotQueryBuilder builder = this.CreateRequest();
            builder.SetTable(this.table);
            builder.SetMapper(this.Mapper);
            builder.SetLegacyMode(this.includeArchived);
            // Because this is an AND, a false value from an earlier BuildRequest call persists
            // through later calls.
            this.canPushDown = this.canPushDown && HubSpotQueryRewriter.HasRemoteFilterOrSort(this.isObjectsApi, this.includeArchived, this.bre.GetQuery(), builder);
            builder.SetCanPushDown(this.canPushDown);
            return builder;
        }

        protected internal virtual HubSpotQueryBuilder CreateRequest()
        {
            HubSpotQueryBuilder builder = new HubSpotQueryBuilder();
            return builder;
        }

        /// <summary>
        /// Returns false when archived rows are included or the builder already has pushed filters.
        /// Otherwise it returns true for an objects-API table with a WHERE clause, or for any table
        /// with a non-empty ORDER BY, because &amp;&amp; binds tighter than ||. For example, a
        /// table that is not objects-API with only a WHERE clause gives false, while the same table
        /// with ORDER BY name gives true.
        /// </summary>
        protected internal static bool HasRemoteFilterOrSort(bool objectsApi, bool archived, EvdeFen.Sql.SqlParser parser, HubSpotQueryBuilder builder)
        {
            bool result;
            if (!archived && !builder.HasPushedFilters())
            {
                result = objectsApi && parser.GetStatement().GetCriteria() != default(EvdeFen.Sql.SqlCriteria) || (parser.GetSelect().GetOrderBy() != null && parser.GetSelect().GetOrderBy().Size() > 0);
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The column name of a formula column is its function name. A lone COUNT, MIN or MAX with
        /// one argument is accepted without the base evaluator when a total is available and the
        /// argument is supported. For example, SELECT COUNT(*) on a table with canPushDown true
        /// takes the wildcard path, sets isAggregate and returns true.
        /// </summary>
        protected internal override bool EvaluateColumn(EvdeFen.Sql.SqlColumn cv, EvdeFen.Sql.IFunctionResolver cx)
        {
            EvdeFen.Sql.SqlStatement statement = this.b.GetQuery().GetQuery().GetStatement();
            bool isMax = StringHelper.oE(cv.GetColumnName(), "max");
            bool isMin = StringHelper.oE(cv.GetColumnName(), "min");
            bool isCount = StringHelper.oE(cv.GetColumnName(), "count");
            bool isSingleAggregate = cv is EvdeFen.Sql.SqlFormulaColumn && statement.GetColumns().Size() == 1 && (isCount || isMin || isMax);
            if (isSingleAggregate)
            {
                EvdeFen.Sql.SqlFormulaColumn formulaColumn = ((EvdeFen.Sql.SqlFormulaColumn)(cv));
                bool hasSingleParameter = formulaColumn.GetParameters().Size() == 1;
                if (hasSingleParameter)
                {
                    object parameter = formulaColumn.GetParameters().Get(0);
                    // A parameter that is not a column gives an empty name. In that case the
                    // mapper lookup below can throw, which leaves columnSupported false.
                    string columnName = parameter is EvdeFen.Sql.SqlColumn ? ((EvdeFen.Sql.SqlColumn)(parameter)).GetColumnName() : "";
                    bool totalAvailable;
                    // Reads as canPushDown OR (objects-API table AND no WHERE clause); otherwise
                    // only COUNT on the Lists table has a total.
                    if (this.canPushDown || this.IsObjectsApiTable() && statement.GetCriteria() == default(EvdeFen.Sql.SqlCriteria))
                    {
                        totalAvailable = true;
                    }
                    else
                    {
                        totalAvailable = StringHelper.oE(this.table.GetTableName(), "Lists") && isCount;
                    }

                    bool columnSupported = false;
                    try
                    {
                        // Any exception from the mapper lookup leaves columnSupported false, so
                        // the column falls through to base.EvaluateColumn.
                        columnSupported = parameter is EvdeFen.Sql.SqlWildcardColumn || this.Mapper.t(columnName).GetIsKey() || this.IsCountableColumn(columnName, isMax);
                    }
                    catch (Exception)
                    {
                    }

                    if (totalAvailable && columnSupported)
                    {
                        this.isAggregate = true;
                        return true;
                    }
                }
            }

            return base.EvaluateColumn(cv, cx);
        }

        /// <summary>
        /// Data types 16 and 3 never qualify. For MAX (anyValue true) every other type qualifies;
        /// MIN and COUNT also require a key or non-nullable column, so COUNT(Phone) on a nullable
        /// column returns false.
        /// </summary>
        private bool IsCountableColumn(string columnName, bool anyValue)
        {
            EvdeFen.Sql.ColumnInfo columnInfo = this.Mapper.t(columnName);
            bool supportedType = columnInfo.GetDataType() != 16 && columnInfo.GetDataType() != 3;
            bool result;
            if (anyValue)
            {
                result = supportedType;
            }
            else
            {
                result = (columnInfo.GetIsKey() || !columnInfo.GetIsNullable()) && supportedType;
            }

            return result;
        }

        /// <summary>
        /// Gives callers the base column check without the aggregate shortcut in EvaluateColumn.
        /// </summary>
        protected internal bool CanFetchColumn(EvdeFen.Sql.SqlColumn cv, EvdeFen.Sql.IFunctionResolver cx)
        {
            bool result = base.EvaluateColumn(cv, cx);
            return result;
        }

        protected internal override bool fT(EvdeFen.Sql.SqlJoin dD, EvdeFen.Sql.IFunctionResolver cx)
        {
            // Recording the join before delegating lets EvaluateWhere and Ih see it.
            this.hasJoin = true;
            bool result = base.fT(dD, cx);
            return result;
        }

        protected internal override bool EvaluateWhere(EvdeFen.Sql.SqlExpression cq, EvdeFen.Sql.IFunctionResolver cx)
        {
            bool result;
            if (this.Translator == null)
            {
                result = false;
            }
            else
            {
                // The condition holds only for an objects-API table with no join and no archived
                // rows whose paging check fails. The possibly remote IsWithinPagingLimit call runs
                // last because of short-circuiting, so it is skipped whenever an earlier operand
                // already decides the result.
                if (!(this.hasJoin || !this.isObjectsApi || this.includeArchived || this.IsWithinPagingLimit()))
                {
                    ((HubSpotQueryBuilder)(this.Translator)).SetFilterEnabled(false);
                    ((HubSpotQueryBuilder)(this.Translator)).SetCanPushDown(false);
                }

                bool supported;
                if (this.hasJoin)
                {
                    // With a join, the WHERE clause is reported as supported without consulting
                    // the base evaluator.
                    supported = true;
                }
                else
                {
                    supported = base.EvaluateWhere(cq, cx);
                }

                // Picks up the builder's flag, which the block above may have cleared.
                this.canPushDown = ((HubSpotQueryBuilder)(this.Translator)).CanPushDown();
                result = supported;
            }

            return result;
        }

        /// <summary>
        /// Any exception, including one from the record-count request, counts as outside the limit,
        /// so callers choose the local path.
        /// </summary>
        private bool IsWithinPagingLimit()
        {
            bool result;
            try
            {
                result = !this.ExceedsPagingLimit();
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns false when the query would not be sent as a plain remote request without pushed
        /// filters, true for the HubSpotV4 schema without counting, and false for aggregates. Only
        /// the record-count branch stores its answer in exceedsPagingLimit.
        /// </summary>
        private bool ExceedsPagingLimit()
        {
            bool result;
            if (this.exceedsPagingLimit.HasValue)
            {
                result = this.exceedsPagingLimit.Value;
            }
            else
            {
                EvdeFen.Sql.SqlParser query = this.bre.GetQuery();
                EvdeFen.Sql.SqlSelectStatement selectStatement = ((EvdeFen.Sql.SqlSelectStatement)(query.GetStatement()));
                // Builds a separate request through BuildRequest, which also reassigns table,
                // includeArchived and isObjectsApi and may lower canPushDown.
                HubSpotQueryBuilder builder = this.BuildRequest();
                builder.SetStatementKind(EvdeFen.Sql.StatementType.SELECT);
                builder.SetAlias(selectStatement.GetTableName());
                ((QueryTranslator)(builder)).SetStatement(selectStatement);
                ((QueryTranslator)(builder)).SetPriority(1);
                builder.SetSeparator("0");
                builder.Dispatch();
                bool remoteQuery = builder.CanPushDown() && !builder.HasPushedFilters();
                if (!remoteQuery)
                {
                    result = false;
                }
                else
                {
                    bool isV4Schema = StringHelper.oE(this.brd.GetSchemaName(), "HubSpotV4");
                    if (isV4Schema)
                    {
                        result = true;
                    }
                    else
                    {
                        if (this.isAggregate)
                        {
                            result = false;
                        }
                        else
                        {
                            ActionContext context = new DefaultSettings().q();
                            context.Rb("connection", this.brd);
                            int rowCount = this.FetchRecordCount(context, builder);
                            // After the count request, Clock.X() is written as text into the
                            // _timeSentLastRequest connection property.
                            this.brd.SetConnectionProperty("_timeSentLastRequest", string.Concat(Clock.X()));
                            bool exceeds = rowCount > 10000;
                            // Paging also stays allowed only when the builder rejected no sort and
                            // reported no unsupported items.
                            this.canPage &= !builder.IsSortRejected() && (builder.GetUnsupportedItems() == null || builder.GetUnsupportedItems().Eh() == 0);
                            if (this.canPage)
                            {
                                // Negative offsets count as 0. For example, with 25000 rows,
                                // offset 9950 and limit 100 give lastRow 10050, so exceeds stays
                                // true, while offset 0 and limit 50 clear it. With 8000 rows,
                                // offset 9990 and limit 20 give lastRow 10010 with the offset
                                // below 10000, so offsetAllowed is cleared and exceeds stays
                                // false; an offset of 10000 or more sets exceeds.
                                int offset = Math.Max(selectStatement.GetOffset(), 0);
                                int limit = selectStatement.GetLimit();
                                int lastRow = offset + limit;
                                if (exceeds)
                                {
                                    exceeds = lastRow > 10000;
                                }
                                else
                                {
                                    if (lastRow > 10000)
                                    {
                                        if (offset >= 10000)
                                        {
                                            exceeds = true;
                                        }
                                        else
                                        {
                                            this.offsetAllowed = false;
                                        }
                                    }
                                }
                            }

                            this.exceedsPagingLimit = exceeds;
                            result = exceeds;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the payload in CountMode.Default, runs RecordCountReader with the given context,
        /// and converts its count with 0 as the fallback.
        /// </summary>
        private int FetchRecordCount(ActionContext context, HubSpotQueryBuilder builder)
        {
            string output = builder.GetOutput();
            string payload = builder.BuildPayload(this.bre.GetQuery(), CountMode.Default);
            RecordCountReader reader = new RecordCountReader(builder, CountMode.Default, output, payload);
            reader.ExecuteCountQuery(context);
            int count = StringHelper.ok(reader.GetCount(), 0);
            return count;
        }

        protected internal override bool EvaluateOrder(EvdeFen.Sql.SqlOrderSpec tM, EvdeFen.Sql.IFunctionResolver cx)
        {
            bool result;
            if (this.Translator == null)
            {
                result = false;
            }
            else
            {
                try
                {
                    bool pushed = this.TryPushOrder(tM);
                    // If a pushed sort would exceed the paging limit, push-down is switched off on
                    // both this evaluator and the builder, and the sort is offered again so the
                    // builder decides under the new mode. A second refusal adds the column to
                    // rejectedOrderColumns.
                    if (pushed && this.canPushDown && !this.IsWithinPagingLimit())
                    {
                        this.canPushDown = false;
                        ((HubSpotQueryBuilder)(this.Translator)).SetCanPushDown(false);
                        pushed = this.TryPushOrder(tM);
                    }

                    result = pushed;
                }
                catch (Exception)
                {
                    // Any exception leaves the sort to local evaluation.
                    result = false;
                }
            }

            return result;
        }

        private bool TryPushOrder(EvdeFen.Sql.SqlOrderSpec tM)
        {
            bool result;
            if (((HubSpotQueryBuilder)(this.Translator)).VisitOrderSpec(tM))
            {
                result = true;
            }
            else
            {
                // Only column expressions are recorded for later registration; other refused
                // expressions just return false.
                if (tM.GetExpr() is EvdeFen.Sql.SqlColumn)
                {
                    this.rejectedOrderColumns.Add(((EvdeFen.Sql.SqlColumn)(tM.GetExpr())));
                }

                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns true only when push-down is on, the paging check passes and offsetAllowed is
        /// set; an exception falls back to base.IG.
        /// </summary>
        protected internal override bool IG(EvdeFen.Sql.SqlExpression hg)
        {
            try
            {
                bool result = this.canPushDown && this.IsWithinPagingLimit() && this.offsetAllowed;
                return result;
            }
            catch (Exception)
            {
                bool result = base.IG(hg);
                return result;
            }
        }

        /// <summary>
        /// The same as IG, but without the offsetAllowed check.
        /// </summary>
        protected internal override bool If(EvdeFen.Sql.SqlExpression hg)
        {
            try
            {
                bool result = this.canPushDown && this.IsWithinPagingLimit();
                return result;
            }
            catch (Exception)
            {
                bool result = base.If(hg);
                return result;
            }
        }

        protected internal override void Ih(EvdeFen.Sql.SqlQueryStatement hj)
        {
            if (this.Translator != null)
            {
                // Read before the Limit helpers below, which measure URL lengths against this
                // value.
                this.maxUrlLength = ((DataConnection)(this.brd)).GetIntProperty("MaxURLLength", 8000);
                // A joined query counts as remote here even when canPushDown is false.
                bool remoteQuery = this.canPushDown || this.hasJoin;
                if (!remoteQuery)
                {
                    // The result is marked partial when a single-value filter exists and the
                    // builder's column map is non-empty.
                    bool partialFilter = ((HubSpotQueryBuilder)(this.Translator)).GetSingleValueFilter() != null && ((HubSpotQueryBuilder)(this.Translator)).GetColumnMap().e() > 0;
                    if (partialFilter)
                    {
                        this.X(EvdeFen.Sql.ResultInfo.Partial);
                    }

                    for (int i = 0; i < this.rejectedOrderColumns.Eh(); i++)
                    {
                        ((HubSpotQueryBuilder)(this.Translator)).RegisterColumn(this.rejectedOrderColumns.IQ(i));
                    }

                    if (this.Translator != null)
                    {
                        // Each entry of the builder's key map is passed on to base.m as a limit
                        // for its key.
                        LookupDictionary<object, LimitResult> limits = ((HubSpotQueryBuilder)(this.Translator)).BuildKeyMap();
                        MapEntryEnumerator keys = limits.C();
                        while (keys.SU())
                        {
                            object key = keys.Sf();
                            base.m(key, limits.C(key));
                        }
                    }

                    this.LimitProjectedColumns(hj.GetTable());
                    this.LimitHistoryProperties(hj);
                }
            }
        }

        /// <summary>
        /// Checks are made in order: required key columns for the lower-cased table name, then a
        /// PropertyName IN (SELECT …) on a properties-history table, then an Id IN (SELECT …) on an
        /// associations table. Everything else goes to the base evaluator.
        /// </summary>
        protected internal override object GG(EvdeFen.Sql.SqlCriteria iB, EvdeFen.Sql.SqlTable sqlTable, string columnName)
        {
            string tableName = sqlTable.GetName().ToLower();
            // This flag comes from the table field that BuildRequest resolved, not from sqlTable.
            bool isAssociations = StringHelper.oE(this.table.GetExtraInfo("other:hubspottabletype"), "associations");
            object result;
            if (this.requiredKeyColumns.ContainsKey((object)tableName) && StringHelper.op(this.requiredKeyColumns.C(tableName), columnName))
            {
                result = new LimitResult(LimitKind.Required, -1);
            }
            else
            {
                bool historyPropertySubquery = this.IsPropertiesHistoryTable() && StringHelper.oE("PropertyName", columnName) && iB is EvdeFen.Sql.SqlConditionInSelect;
                if (historyPropertySubquery)
                {
                    result = new LimitResult(LimitKind.Unsupported);
                }
                else
                {
                    bool associationIdSubquery = isAssociations && StringHelper.oE("Id", columnName) && iB is EvdeFen.Sql.SqlConditionInSelect;
                    if (associationIdSubquery)
                    {
                        result = new LimitResult(LimitKind.Unsupported);
                    }
                    else
                    {
                        result = base.GG(iB, sqlTable, columnName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Applies only to an objects-API table that is not pushed down. A positive count adds a
        /// MaxColumns limit and marks the result partial; 0 or -1 adds nothing.
        /// </summary>
        private void LimitProjectedColumns(EvdeFen.Sql.SqlTable sqlTable)
        {
            bool skip = !this.IsObjectsApiTable() || this.canPushDown;
            if (skip)
            {
                return;
            }

            int maxColumns = this.GetMaxColumnCount(sqlTable.GetName());
            if (maxColumns > 0)
            {
                base.m(sqlTable, new LimitResult(LimitKind.MaxColumns, maxColumns));
                this.X(EvdeFen.Sql.ResultInfo.Partial);
            }
        }

        /// <summary>
        /// Returns -1 when the builder has no columns for the table and 0 on an ApiException while
        /// measuring. Otherwise it returns how many property names fit within maxUrlLength.
        /// </summary>
        private int GetMaxColumnCount(string tableName)
        {
            int maxCount = 0;
            ItemList<string> columns = ((HubSpotQueryBuilder)(this.Translator)).GetTableColumns(tableName);
            if (columns == null)
            {
                return -1;
            }

            ItemList<string> propertyNames = new ItemList<string>();
            ItemList<string> keyNames = this.GetKeyColumnNames(tableName);
            for (int i = 0; i < columns.Eh(); i++)
            {
                string name = columns.IQ(i);
                bool include = true;
                try
                {
                    EvdeFen.Sql.ColumnInfo columnInfo = HubSpotQueries.o(this.Mapper, tableName, name);
                    // The name is passed through StringHelper.ov with the column's
                    // other:internalname extra info. If the lookup throws an ApiException, the
                    // column keeps its name and stays included.
                    name = StringHelper.ov(columnInfo.GetExtraInfo("other:internalname"), name);
                    include = !columnInfo.GetIsKey();
                }
                catch (ApiException)
                {
                }

                if (include)
                {
                    propertyNames.Add(name);
                }
            }

            if (propertyNames.Eh() > 0)
            {
                // Sorted with LengthComparer before the budget is spent, so the count depends on
                // that order.
                propertyNames.Th(new LengthComparer());
            }

            try
            {
                int keyLength = StringHelper.mu(",", StringHelper.kg(keyNames)).Length;
                // The base URL and the comma-joined key names are counted before any property is
                // added.
                int urlLength = this.GetBaseUrlLength() + keyLength;
                for (int i = 0; i < propertyNames.Eh(); i++)
                {
                    string name = propertyNames.IQ(i);
                    urlLength += ("," + name).Length;
                    // For example, with urlLength 7980 and a budget of 8000, ",email" gives 7986,
                    // ",firstname" gives 7996 and ",lastname" gives 8005 at i = 2, so maxCount is
                    // 1. If the loop ends without reaching the budget, maxCount stays 0 and no
                    // limit is applied; crossing at i = 0 gives -1, which is also ignored.
                    if (urlLength >= this.maxUrlLength)
                    {
                        maxCount = i - 1;
                        break;
                    }
                }
            }
            catch (ApiException)
            {
                return 0;
            }

            return maxCount;
        }

        /// <summary>
        /// Builds the request URL for a page of 100 rows with an empty filter map, using a
        /// ten-character cursor when no filters were pushed and an empty one otherwise. It then
        /// appends "&amp;properties=" and returns the length; any exception gives -1.
        /// </summary>
        private int GetBaseUrlLength()
        {
            try
            {
                int pageSize = 100;
                bool hasPushedFilters = ((HubSpotQueryBuilder)(this.Translator)).HasPushedFilters();
                bool useCustomBaseUrl = StringHelper.oh(this.table.GetExtraInfo("other:useCustomBaseURL"), false);
                string cursor = hasPushedFilters ? "" : "XXXXXXXXXX";
                string url = HubSpotQueries.E(((HubSpotQueryBuilder)(this.Translator)), this.table, new LookupDictionary<string, FilterEntry>(), false, useCustomBaseUrl, pageSize, cursor, this.includeArchived, default(EvdeFen.Sql.SqlStatement), this.Mapper, ((HubSpotQueryBuilder)(this.Translator)).IsRawMode()) + "&properties=";
                return url.Length;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        private void LimitHistoryProperties(EvdeFen.Sql.SqlQueryStatement hj)
        {
            // Applies only to a properties-history table when base.s() returns null and brh has
            // entries.
            bool applies = this.IsPropertiesHistoryTable() && base.s() == null && this.brh.Eh() > 0;
            if (applies)
            {
                ItemEnumerator<EvdeFen.Sql.SqlCriteria> enumerator = this.brh.Y();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        EvdeFen.Sql.SqlCriteria criteria = enumerator.Current;
                        bool isPropertyName = StringHelper.oE(((EvdeFen.Sql.SqlGeneralColumn)(criteria.GetLeft())).GetColumnName(), "PropertyName");
                        if (isPropertyName)
                        {
                            int maxValues = this.GetMaxPropertyCount(hj, criteria);
                            if (maxValues > 0)
                            {
                                base.m(criteria, new LimitResult(LimitKind.MaxValues, maxValues));
                                this.X(EvdeFen.Sql.ResultInfo.Partial);
                            }

                            // Only the first PropertyName criterion is handled; the loop stops
                            // after it whether or not a limit was added.
                            break;
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        ((System.IDisposable)(enumerator)).Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// The right side of the criterion is read as an expression list of values, and the values
        /// are sorted with LengthComparer. The first value carries no leading comma. As in
        /// GetMaxColumnCount, maxCount is the index one before the value that reaches the budget,
        /// so a URL of 7990 plus "email" (7995) and ",phone" (8001) gives 0, and no limit is
        /// applied.
        /// </summary>
        private int GetMaxPropertyCount(EvdeFen.Sql.SqlQueryStatement yy, EvdeFen.Sql.SqlCriteria iB)
        {
            int maxCount = 0;
            ItemList<string> values = this.ToStringList(((EvdeFen.Sql.SqlExpressionList)(iB.GetRight())).GetExprList());
            if (values.Eh() != 0)
            {
                values.Th(new LengthComparer());
            }

            try
            {
                bool first = true;
                int urlLength = this.BuildHistoryUrl(yy).Length;
                for (int i = 0; i < values.Eh(); i++)
                {
                    string value = values.IQ(i);
                    if (first)
                    {
                        urlLength += value.Length;
                        first = false;
                    }
                    else
                    {
                        urlLength += ("," + value).Length;
                    }

                    if (urlLength >= this.maxUrlLength)
                    {
                        maxCount = i - 1;
                        break;
                    }
                }
            }
            catch (ApiException)
            {
                return 0;
            }

            return maxCount;
        }

        /// <summary>
        /// The version segment is v4 for the hubspotv4 schema and v3 otherwise, and the object
        /// comes from the table's other:parent extra info. The query carries limit 50, archived
        /// false and the projected property names, and ends with "&amp;propertiesWithHistory=" so
        /// that only the values remain to be measured.
        /// </summary>
        private string BuildHistoryUrl(EvdeFen.Sql.SqlQueryStatement yy)
        {
            string url = "https://api.hubapi.com";
            string version = StringHelper.oE(this.table.GetSchemaName(), "hubspotv4") ? "v4" : "v3";
            url = url + StringHelper.ST("/crm/{0}/objects/{1}?", version, this.table.GetExtraInfo("other:parent"));
            UrlBuilder builder = new UrlBuilder(url);
            builder.X("limit", "50");
            builder.X("archived", "false");
            string properties = HubSpotQueries.g(this.Mapper, yy.GetColumnNames(), "other:projectionName");
            builder.X("properties", properties);
            string result = builder + "&propertiesWithHistory=";
            return result;
        }

        /// <summary>
        /// Each expression is cast to SqlValueExpression and its parameter value is turned into a
        /// string with ToString, in the original order.
        /// </summary>
        private ItemList<string> ToStringList(EvdeFen.Sql.SqlExpression[] expressions)
        {
            ItemList<string> values = new ItemList<string>();
            for (int i = 0; i < expressions.Length; i++)
            {
                values.Add(((EvdeFen.Sql.SqlValueExpression)(expressions[i])).GetParameterValue().ToString());
            }

            return values;
        }

        private bool IsObjectsApiTable()
        {
            // Reads the flag from whatever table BuildRequest last resolved.
            bool result = StringHelper.oh(this.table.GetExtraInfo("other:isObjectsApiTable"), false);
            return result;
        }

        private bool IsPropertiesHistoryTable()
        {
            bool result;
            try
            {
                result = StringHelper.oE(this.table.GetExtraInfo("other:hubspottabletype"), "properties_history");
            }
            catch (Exception)
            {
                // Any exception, such as a null table, gives false.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Collects the lower-cased names of the mapper's key columns whose table name matches; any
        /// exception returns null.
        /// </summary>
        private ItemList<string> GetKeyColumnNames(string tableName)
        {
            ItemList<string> result;
            try
            {
                ItemList<string> keyNames = new ItemList<string>();
                EvdeFen.Sql.ColumnInfo[] columnInfos = this.Mapper.j();
                for (int i = 0; i < columnInfos.Length; i++)
                {
                    EvdeFen.Sql.ColumnInfo columnInfo = columnInfos[i];
                    bool isTableKey = columnInfo.GetIsKey() && StringHelper.oE(tableName, columnInfo.GetTableName());
                    if (isTableKey)
                    {
                        keyNames.Add(columnInfo.GetColumnName().ToLower());
                    }
                }

                result = keyNames;
            }
            catch (Exception)
            {
                result = default(ItemList<string>);
            }

            return result;
        }

        /// <summary>
        /// Only ever clears canPage: for UNION or SELECT INTO statements, joins, GROUP BY, a
        /// statement with neither a WHERE clause nor an ORDER BY, or a limit that is not positive.
        /// </summary>
        private void CheckPagingEligibility(EvdeFen.Sql.SqlQueryStatement hj)
        {
            bool isCompound = hj is EvdeFen.Sql.SqlSelectUnionStatement || hj is EvdeFen.Sql.SqlSelectIntoStatement;
            if (isCompound)
            {
                this.canPage = false;
            }
            else
            {
                EvdeFen.Sql.SqlSelectStatement selectStatement = ((EvdeFen.Sql.SqlSelectStatement)(hj));
                bool hasJoins = selectStatement.GetJoins() != null && selectStatement.GetJoins().Size() > 0;
                if (hasJoins)
                {
                    this.canPage = false;
                }
                else
                {
                    bool hasGroupBy = selectStatement.GetGroupBy() != null && selectStatement.GetGroupBy().Size() > 0;
                    if (hasGroupBy)
                    {
                        this.canPage = false;
                    }
                    else
                    {
                        bool hasFilterOrSort = selectStatement.GetCriteria() != default(EvdeFen.Sql.SqlCriteria) || selectStatement.GetOrderBy() != null && selectStatement.GetOrderBy().Size() != 0;
                        if (!hasFilterOrSort)
                        {
                            this.canPage = false;
                        }
                        else
                        {
                            bool hasLimit = selectStatement.GetLimit() > 0;
                            if (!hasLimit)
                            {
                                this.canPage = false;
                            }
                        }
                    }
                }
            }
        }
    }

}
