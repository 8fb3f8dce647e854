/*
 * Before a SELECT runs, the parsed query is rewritten so that per-table filters, supplied by
 * subclasses that override LookupFilters or an earlier overload in its chain, are added as extra
 * WHERE conditions, and the wrapped data access then runs it. ExecuteQuery decides whether to
 * rewrite. ApplyRowFilters gathers every query statement and either adds filters to a single-table
 * statement through FilterApplier or, for a join, replaces each filtered table with a filtered
 * nested SELECT through NestedQueryRewriter. Before filters are chosen, RegisterCriteria records
 * the equality and IN conditions the query already has in ColumnConditions; SelectFilters and
 * GetApplicableFilters read that record to skip filters on columns the query already constrains.
 * ColumnConditions is rebuilt for each statement, and both dictionaries are emptied when
 * ApplyRowFilters finishes.
 */
using System;
using EvdeFen.Sql;

namespace HubSpotConnector
{
    /// <summary>
    /// An IDataAccess for pushing WHERE logic down to the queried tables.
    /// </summary>
    internal partial class RowFilterDataAccess : ProxyIDataAccess
    {
        /// <summary>
        /// The connection supplied to this data access.
        /// </summary>
        protected internal DataConnection Connection;

        /// <summary>The conditions found in the query, keyed by column.</summary>
        protected internal LookupDictionary<string, ColumnCondition> ColumnConditions = new LookupDictionary<string, ColumnCondition>();

        /// <summary>
        /// The maximum number of filters applied to a table, keyed by the lowercase table name.
        /// </summary>
        protected internal LookupDictionary<string, int> AliasCounts = new LookupDictionary<string, int>();

        /// <summary>When true, only conditions combined with AND are collected.</summary>
        public bool AndOnlyMode = false;

        /// <summary>The constructor that must be called by subclasses.</summary>
        /// <param name="connection">The connection for the access being passed to this wrapper access.</param>
        /// <param name="access">The wrapped access.</param>
        public RowFilterDataAccess(IDataConnection connection, IDataAccess access) : base(connection, access)
        {
            // The cast requires the supplied connection to be a DataConnection; any other
            // IDataConnection throws InvalidCastException here, at construction time.
            Connection = (DataConnection)connection;
        }

        /// <summary>
        /// ApplyRowFilters works on the query objects reached from this statement, and the same
        /// statement is then handed to the wrapped access, so the filters must be in place before
        /// the base call.
        /// </summary>
        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int maxRows)
        {
            SQLQuery query = statement.GetQuery();
            // The table stays null when the parsed query has no statement, and a null table does
            // not block filtering in the test below.
            SqlTable table = null;
            if (query.GetQuery().GetStatement() != null)
            {
                table = query.GetQuery().GetStatement().GetTable();
            }
            // Filtering runs only when ColumnLookup.k returns false for this statement, and then
            // either there is no table, or the table is not both a function-value table whose name
            // compares as "NativeQuery" under StringHelper.oE, and also is not a dummy table.
            bool applyFilters = !ColumnLookup.k(Connection, statement) && (table == null || (!table.IsFunctionValueTable() || !StringHelper.oE(table.GetName(), "NativeQuery")) && !SqlUtilities.IsDummyTable(table.GetName()));
            if (applyFilters)
            {
                ApplyRowFilters(query);
            }
            return base.ExecuteQuery(statement, parameters, maxRows);
        }

        /// <summary>
        /// Only SELECT queries are handled. Each collected statement is judged on its own: a
        /// single, non-nested, non-dummy table that SystemTableChecker.C does not flag gets its
        /// filters added directly, and a join is rewritten table by table. A statement that is a
        /// nested query table without a join gets neither treatment.
        /// </summary>
        public virtual void ApplyRowFilters(SQLQuery query)
        {
            if (query.GetQuery().GetStatementType() != StatementType.SELECT)
            {
                return;
            }
            // Every SqlQueryStatement the QueryCollector traversal reaches is gathered, so
            // subqueries are filtered as separate statements as well as the outer one.
            ItemList<SqlQueryStatement> statements = new QueryCollector(query.GetQuery()).CollectQueries();
            ItemEnumerator<SqlQueryStatement> enumerator = statements.Y();
            try
            {
                while (enumerator.MoveNext())
                {
                    SqlQueryStatement statement = enumerator.Current;
                    // A fresh dictionary per statement keeps conditions found in one statement
                    // from suppressing filters in another.
                    ColumnConditions = new LookupDictionary<string, ColumnCondition>();
                    SqlTable table;
                    // Because of short-circuit evaluation, the table is assigned only when the
                    // statement is not a union, so the code below always has a non-null table.
                    if (statement is SqlSelectUnionStatement || (table = statement.GetTable()) == null)
                    {
                        continue;
                    }
                    // A join query never takes this branch; its tables are handled by
                    // RewriteJoinedQuery below.
                    if (!table.IsNestedQueryTable() && !statement.IsJoinQuery() && !SqlUtilities.IsDummyTable(table.GetName()) && !SystemTableChecker.C(table))
                    {
                        ApplyFilterModifiers(statement, table);
                    }
                    if (statement.IsJoinQuery())
                    {
                        RewriteJoinedQuery(statement);
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            // Both dictionaries are emptied, so their contents last only for one call; with
            // AliasCounts empty, SelectFilters falls back to a limit of one filter per table.
            ColumnConditions = new LookupDictionary<string, ColumnCondition>();
            AliasCounts = new LookupDictionary<string, int>();
        }

        /// <summary>
        /// This copies the outer statement's conditions on target.MatchColumns into the filter's
        /// own condition, so the subquery built for the filter is narrowed the same way. It changes
        /// the FilterTarget object itself.
        /// </summary>
        public void AddCriteria(SqlQueryStatement statement, SqlTable table, FilterTarget target)
        {
            // A target without match columns has nothing to copy.
            if (target.MatchColumns == null || target.MatchColumns.Length <= 0)
            {
                return;
            }
            // The result is null when none of the outer conditions can be moved onto the target
            // table.
            SqlConditionNode condition = BuildPushedCondition(statement.GetCriteria(), table, target);
            if (condition == null)
            {
                return;
            }
            // An existing Criteria tree is joined with AND. A text WhereClause gets the condition
            // appended as SQL text. When the target has neither, the condition becomes its
            // Criteria.
            if (target.Criteria != null)
            {
                target.Criteria = new SqlCondition(target.Criteria, SqlLogicalOperator.And, condition);
            }
            else if (target.WhereClause != null)
            {
                try
                {
                    // The WhereClause is placed after the FROM text elsewhere, so it carries its
                    // own WHERE keyword; for example "WHERE Status = 'open'" becomes "WHERE Status
                    // = 'open' AND (Owner = 5)". Any exception from the builder is passed to
                    // ErrorHelper.Y, and what that returns is thrown.
                    target.WhereClause = target.WhereClause + " AND (" + SqlBuilder.CreateBuilder().BuildCriteria(condition) + ")";
                }
                catch (Exception ex)
                {
                    throw ErrorHelper.Y(ex);
                }
            }
            else
            {
                target.Criteria = condition;
            }
        }

        /// <summary>
        /// Each applicable filter gets its own FilterApplier pass over the statement, in list
        /// order, so every pass sees the conditions added by the earlier ones.
        /// </summary>
        public virtual void ApplyFilterModifiers(SqlQueryStatement statement, SqlTable table)
        {
            ItemEnumerator<FilterTarget> enumerator = GetApplicableFilters(statement, table).Y();
            try
            {
                while (enumerator.MoveNext())
                {
                    FilterTarget target = enumerator.Current;
                    new FilterApplier(Connection, table, target).Apply(statement);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
        }

        /// <summary>
        /// The query's own conditions are registered before candidate filters are read, because
        /// SelectFilters and the ColumnMatch check below both look them up in ColumnConditions. For
        /// a join, this is called once per table without clearing ColumnConditions, so conditions
        /// registered for earlier tables remain.
        /// </summary>
        private ItemList<FilterTarget> GetApplicableFilters(SqlQueryStatement statement, SqlTable table)
        {
            if (statement.GetCriteria() != null)
            {
                RegisterCriteria(statement.GetCriteria(), table);
            }
            // The candidate list may be null, which the base LookupFilters returns; the result is
            // then an empty list.
            ItemList<FilterTarget> filters = GetFiltersForTable(statement, table);
            ItemList<FilterTarget> result = new ItemList<FilterTarget>();
            if (filters != null && filters.Eh() > 0)
            {
                filters = SelectFilters(table, filters);
                // Only the first InValues or Subquery filter is used; later ones of those kinds
                // are counted but dropped.
                int valueFilterCount = 0;
                ItemEnumerator<FilterTarget> enumerator = filters.Y();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        FilterTarget target = enumerator.Current;
                        // Kind is stored on the target before AddCriteria runs, because
                        // BuildPushedCondition and FilterApplier both branch on it.
                        FilterKind kind = DetermineKind(target, Connection);
                        target.Kind = kind;
                        if (kind == FilterKind.InValues || kind == FilterKind.Subquery)
                        {
                            if (valueFilterCount == 0)
                            {
                                AddCriteria(statement, table, target);
                                result.Add(target);
                            }
                            valueFilterCount++;
                        }
                        else if (kind == FilterKind.ColumnMatch)
                        {
                            // A column counts as constrained when a condition was registered under
                            // its lowercased bare name or under its key qualified by the table
                            // alias. For example, with Columns {"a","b"} and a query condition
                            // only on a, found is 1 and the filter still applies.
                            int found = 0;
                            foreach (string column in target.Columns)
                            {
                                if (ColumnConditions.ContainsKey(column.ToLower()) || ColumnConditions.ContainsKey(BuildKey(table.GetAlias(), column)))
                                {
                                    found++;
                                }
                            }
                            // When every filter column is already constrained, the filter is
                            // skipped entirely.
                            if (found < target.Columns.Length)
                            {
                                AddCriteria(statement, table, target);
                                // When the checker rejects the statement, it has already swapped
                                // the table for a filtered nested SELECT itself, so the target is
                                // not returned and FilterApplier does not add the condition a
                                // second time.
                                EligibilityChecker checker = new EligibilityChecker(Connection, table, target, target.MatchColumns);
                                if (checker.CheckEligibility(statement))
                                {
                                    result.Add(target);
                                }
                            }
                        }
                        else if (kind != FilterKind.None)
                        {
                            // Criteria and ConnectionProperty filters are always kept; a None
                            // filter is dropped.
                            AddCriteria(statement, table, target);
                            result.Add(target);
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                }
            }
            // The list contains only the targets whose conditions FilterApplier or
            // NestedQueryRewriter still has to add.
            return result;
        }

        /// <summary>
        /// Filters for a join cannot simply be ANDed into the shared WHERE clause, so filters are
        /// collected per table alias and each filtered table is replaced by a nested SELECT that
        /// carries its own filters.
        /// </summary>
        public virtual void RewriteJoinedQuery(SqlQueryStatement statement)
        {
            LookupDictionary<string, ItemList<FilterTarget>> filtersByAlias = new LookupDictionary<string, ItemList<FilterTarget>>();
            CollectTableFilters(statement, statement.GetTable(), filtersByAlias);
            foreach (SqlJoin join in statement.GetJoins())
            {
                CollectTableFilters(statement, join.GetTable(), filtersByAlias);
            }
            // The filters are keyed by alias, so the rewriter finds a table's filters again by
            // comparing GetAlias of each visited table.
            new NestedQueryRewriter(Connection, filtersByAlias).Apply(statement);
        }

        private void CollectTableFilters(SqlQueryStatement statement, SqlTable table, LookupDictionary<string, ItemList<FilterTarget>> filtersByAlias)
        {
            // Nested query tables are skipped, as in ApplyRowFilters.
            if (table.IsNestedQueryTable())
            {
                return;
            }
            string alias = table.GetAlias();
            // GetApplicableFilters can rewrite the statement through EligibilityChecker as a side
            // effect, and it adds to ColumnConditions.
            ItemList<FilterTarget> filters = GetApplicableFilters(statement, table);
            if (filters.Eh() > 0)
            {
                // Only aliases with at least one filter are stored, so the rewriter leaves
                // unfiltered tables untouched.
                filtersByAlias.t(alias, filters);
            }
        }

        /// <summary>
        /// Only AND nodes are descended into. A leaf is moved only if one side is a matching column
        /// and the other side is a value or a value list. The rebuilt criteria names the column on
        /// target.Table under its mapped name and keeps the operator, custom operator and escape.
        /// For example, with MatchColumns {"OwnerId"}, a mapping from "ownerid" to "owner_ref" and
        /// target table Users, "t.OwnerId &gt; 5" becomes "Users.owner_ref &gt; 5".
        /// </summary>
        private SqlConditionNode BuildPushedCondition(SqlExpression expression, SqlTable table, FilterTarget target)
        {
            if (expression is SqlCondition && ((SqlCondition)expression).GetLogicOp() == SqlLogicalOperator.And)
            {
                SqlCondition condition = (SqlCondition)expression;
                SqlConditionNode leftCondition = BuildPushedCondition(condition.GetLeft(), table, target);
                SqlConditionNode rightCondition = BuildPushedCondition(condition.GetRight(), table, target);
                // When both sides can be moved, they are rejoined with AND. When only one can, it
                // is returned alone, so "a = 1 AND x = y" yields just "a = 1". When neither can,
                // the result is null.
                if (leftCondition != null && rightCondition != null)
                {
                    return new SqlCondition(leftCondition, condition.GetLogicOp(), rightCondition);
                }
                return leftCondition != null ? leftCondition : rightCondition;
            }
            // IN-subquery conditions are moved only for ColumnMatch filters.
            if (expression is SqlConditionInSelect && target.Kind == FilterKind.ColumnMatch)
            {
                return RewriteInSelect(expression, table, target);
            }
            if (expression is SqlCriteria)
            {
                SqlCriteria criteria = (SqlCriteria)expression;
                // The first match column that the column side matches decides the result; the loop
                // returns as soon as it rebuilds the condition.
                foreach (string columnName in target.MatchColumns)
                {
                    SqlExpression left = criteria.GetLeft();
                    SqlExpression right = criteria.GetRight();
                    if (left is SqlGeneralColumn && ColumnMatches((SqlGeneralColumn)left, table, columnName))
                    {
                        // Any comparison operator is moved here, not only equality, because the
                        // operator is copied as it stands.
                        if (right is SqlValueExpression || right is SqlExpressionList)
                        {
                            string mappedName = MapColumnName(((SqlGeneralColumn)left).GetColumnName(), target.GetMapping());
                            SqlGeneralColumn column = new SqlGeneralColumn(target.Table, mappedName);
                            return new SqlCriteria((SqlExpression)column, criteria.GetOperator(), criteria.GetCustomOp(), right, criteria.GetEscape());
                        }
                    }
                    else if (right is SqlGeneralColumn && ColumnMatches((SqlGeneralColumn)right, table, columnName))
                    {
                        // The mirrored form, such as "5 = t.OwnerId", keeps the value on the left.
                        if (left is SqlValueExpression || left is SqlExpressionList)
                        {
                            string mappedName = MapColumnName(((SqlGeneralColumn)right).GetColumnName(), target.GetMapping());
                            SqlGeneralColumn column = new SqlGeneralColumn(target.Table, mappedName);
                            return new SqlCriteria(left, criteria.GetOperator(), criteria.GetCustomOp(), (SqlExpression)column, criteria.GetEscape());
                        }
                    }
                }
            }
            // Null signals to the AND branch and to AddCriteria that nothing applies to the
            // target.
            return null;
        }

        /// <summary>Converts a <code>SqlConditionInSelect</code> object to a new
        /// <code>SqlConditionInSelect</code> whose left side column refers to the target table.
        /// </summary>
        /// <param name="expression">The source <code>SqlConditionInSelect</code> object.</param>
        /// <param name="table">The context table.</param>
        /// <param name="target">The target information.</param>
        /// <returns>The newly created condition, or <code>null</code>
        /// if this condition in this context won't be pushed.
        /// </returns>
        public virtual SqlConditionNode RewriteInSelect(SqlExpression expression, SqlTable table, FilterTarget target)
        {
            SqlConditionInSelect inSelect = (SqlConditionInSelect)expression;
            // Only a single column compared against a subquery is handled; a column list on the
            // left returns null.
            if (!(inSelect.GetLeft() is SqlGeneralColumn) || !(inSelect.GetRight() is SqlSubQueryExpression))
            {
                return null;
            }
            foreach (string columnName in target.MatchColumns)
            {
                if (ColumnMatches((SqlGeneralColumn)inSelect.GetLeft(), table, columnName))
                {
                    string mappedName = MapColumnName(((SqlGeneralColumn)inSelect.GetLeft()).GetColumnName(), target.GetMapping());
                    // The subquery, the ALL flag and the operator are carried over; only the left
                    // column is renamed onto the target table.
                    return new SqlConditionInSelect(new SqlGeneralColumn(target.Table, mappedName), inSelect.GetRightQuery(), inSelect.IsAll(), inSelect.GetOperator());
                }
            }
            return null;
        }

        /// <summary>
        /// A single column is wrapped in a one-element array and rendered by BuildColumnsText.
        /// </summary>
        public static string BuildColumnText(SqlTable table, string column)
        {
            return BuildColumnsText(table, new string[] { column });
        }

        /// <summary>
        /// Columns are rendered as the builder's SQL column-list text, each qualified by the given
        /// table. Any exception is passed to ErrorHelper.Y, and what that returns is thrown.
        /// </summary>
        public static string BuildColumnsText(SqlTable table, string[] columns)
        {
            try
            {
                SqlCollection<SqlColumn> collection = CreateColumnCollection(table, columns);
                return SqlBuilder.CreateBuilder().BuildColumns(collection);
            }
            catch (Exception ex)
            {
                throw ErrorHelper.Y(ex);
            }
        }

        /// <summary>
        /// A null or empty array yields null rather than an empty list.
        /// </summary>
        public static SqlExpressionList CreateColumnExpressions(SqlTable table, string[] columns)
        {
            if (columns == null || columns.Length == 0)
            {
                return null;
            }
            SqlGeneralColumn[] expressions = new SqlGeneralColumn[columns.Length];
            for (int index = 0; index < columns.Length; index++)
            {
                expressions[index] = new SqlGeneralColumn(table, columns[index]);
            }
            return new SqlExpressionList(expressions);
        }

        /// <summary>
        /// A single column is wrapped in a one-element array and passed to CreateColumnCollection.
        /// </summary>
        public static SqlCollection<SqlColumn> CreateSingleColumnCollection(SqlTable table, string column)
        {
            return CreateColumnCollection(table, new string[] { column });
        }

        /// <summary>
        /// Creates a column collection from the table and columns supplied.
        /// </summary>
        /// <param name="table">The table</param>
        /// <param name="columns">The columns for the column list.</param>
        /// <returns>The column collection.</returns>
        public static SqlCollection<SqlColumn> CreateColumnCollection(SqlTable table, string[] columns)
        {
            // columns must not be null, because foreach over a null array throws
            // NullReferenceException.
            SqlCollection<SqlColumn> collection = new SqlCollection<SqlColumn>();
            foreach (string column in columns)
            {
                collection.Add(new SqlGeneralColumn(table, column));
            }
            return collection;
        }

        /// <summary>
        /// Generate a SQL string from the table supplied.
        /// </summary>
        /// <param name="table">The table</param>
        /// <returns>The table as a SQL string.</returns>
        public static string BuildTableText(SqlTable table)
        {
            // Any exception from the builder is passed to ErrorHelper.Y, and what that returns is
            // thrown.
            try
            {
                return SqlBuilder.CreateBuilder().BuildTable(table);
            }
            catch (Exception ex)
            {
                throw ErrorHelper.Y(ex);
            }
        }

        /// <summary>
        /// Create a generic SELECT statement.
        /// </summary>
        /// <param name="table">The table to select from.</param>
        /// <param name="columns">The columns to include in the select list; all columns when null.</param>
        private static SqlSelectStatement CreateSelect(SqlTable table, SqlCollection<SqlColumn> columns)
        {
            // The statement is created with no dialect. A null column list becomes a single
            // wildcard column, which gives SELECT * FROM table.
            SqlSelectStatement select = new SqlSelectStatement((Dialect)null);
            if (columns == null)
            {
                columns = new SqlCollection<SqlColumn>();
                columns.Add(new SqlWildcardColumn(table));
            }
            select.SetColumns(columns);
            select.SetTable(table);
            return select;
        }

        /// <summary>
        /// This builds "SELECT * FROM table WHERE (table.Columns) IN (SELECT SelectColumns FROM
        /// target table ...)". Columns and SelectColumns are paired by position, so both arrays
        /// need the same length. target.Table is dereferenced and must be set. Criteria is
        /// preferred; otherwise WhereClause text is parsed after the FROM clause.
        /// </summary>
        private static SqlSelectStatement CreateInSelect(FilterTarget target, SqlTable table)
        {
            SqlExpressionList columns = CreateColumnExpressions(table, target.Columns);
            SqlQueryStatement subquery;
            // The catalog and schema come from StringHelper.ov applied to the target table's value
            // and the context table's value.
            string catalog = StringHelper.ov(target.Table.GetCatalog(), table.GetCatalog());
            string schema = StringHelper.ov(target.Table.GetSchema(), table.GetSchema());
            SqlTable sourceTable = SqlTable.CreateBuilder(catalog, schema, target.Table.GetName()).Build();
            if (target.Criteria != null)
            {
                subquery = CreateSelect(sourceTable, CreateColumnCollection(sourceTable, target.SelectColumns));
                subquery.SetCriteria(target.Criteria);
            }
            else
            {
                // The WhereClause, including its WHERE keyword, is appended as raw text. A parse
                // failure is passed to ErrorHelper.Y, and what that returns is thrown.
                SqlParser parser = SqlParser.Parse("SELECT " + BuildColumnsText(sourceTable, target.SelectColumns) + " FROM " + BuildTableText(sourceTable) + " " + StringHelper.ov(target.WhereClause, ""));
                if (parser.GetFailedParseException() != null)
                {
                    throw ErrorHelper.Y(parser.GetFailedParseException());
                }
                subquery = parser.GetSelect();
            }
            SqlConditionInSelect condition = new SqlConditionInSelect(columns, subquery, false, ComparisonType.IN);
            SqlSelectStatement select = CreateSelect(table, null);
            select.SetCriteria(condition);
            return select;
        }

        /// <summary>Returns the connector column name for a column name.</summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="mapping">Key = user supplied column name (lowercase),
        /// Value = connector column name
        /// </param>
        /// <returns>The actual column name (based on the map), else the input value.
        /// </returns>
        private string MapColumnName(string columnName, LookupDictionary<string, string> mapping)
        {
            // The mapping keys are lowercase, as SetMapping stores them, so the lookup lowercases
            // the query column. For example, after SetMapping("OwnerId", "owner_ref"), both
            // "OWNERID" and "ownerid" map to "owner_ref". Unmapped names are returned unchanged.
            if (mapping == null || mapping.j() == 0)
            {
                return columnName;
            }
            return mapping.ContainsKey(columnName.ToLower()) ? mapping.C(columnName.ToLower()) : columnName;
        }

        /// <summary>
        /// This records the query's equality and IN conditions in ColumnConditions. It descends
        /// both sides of a logical node, but when AndOnlyMode is set, an OR node and everything
        /// under it are skipped. Nothing inside a NOT is recorded. It returns false on every path,
        /// and the callers here ignore the value.
        /// </summary>
        public virtual bool RegisterCriteria(SqlExpression expression, SqlTable table)
        {
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                if (!AndOnlyMode || condition.GetLogicOp() == SqlLogicalOperator.And)
                {
                    RegisterCriteria(condition.GetLeft(), table);
                    RegisterCriteria(condition.GetRight(), table);
                }
            }
            else if (expression is SqlConditionNot)
            {
                return false;
            }
            else if (expression is SqlConditionInSelect)
            {
                // The IN-subquery branch is placed before the general SqlCriteria branch. Each
                // column of a column list on the left is recorded separately under the same
                // condition.
                SqlConditionInSelect inSelect = (SqlConditionInSelect)expression;
                ComparisonType comparison = inSelect.GetOperator();
                if (IsSupportedCriteria(inSelect, table))
                {
                    if (inSelect.GetLeft() is SqlGeneralColumn)
                    {
                        RegisterCondition(inSelect, comparison, (SqlGeneralColumn)inSelect.GetLeft(), inSelect.GetRight(), table);
                    }
                    else if (inSelect.GetLeft() is SqlExpressionList)
                    {
                        foreach (SqlExpression item in ((SqlExpressionList)inSelect.GetLeft()).GetExprList())
                        {
                            if (item is SqlGeneralColumn)
                            {
                                RegisterCondition(inSelect, comparison, (SqlGeneralColumn)item, inSelect.GetRight(), table);
                            }
                        }
                    }
                }
            }
            else if (expression is SqlCriteria)
            {
                // The column may be on either side; when neither side is a column, the column
                // stays null and RegisterCondition ignores the entry.
                SqlCriteria criteria = (SqlCriteria)expression;
                if (IsSupportedCriteria(criteria, table))
                {
                    SqlGeneralColumn column = null;
                    SqlExpression value = null;
                    if (criteria.GetLeft() is SqlGeneralColumn)
                    {
                        column = (SqlGeneralColumn)criteria.GetLeft();
                        value = criteria.GetRight();
                    }
                    else if (criteria.GetRight() is SqlGeneralColumn)
                    {
                        column = (SqlGeneralColumn)criteria.GetRight();
                        value = criteria.GetLeft();
                    }
                    RegisterCondition(criteria, criteria.GetOperator(), column, value, table);
                }
            }
            return false;
        }

        /// <summary>
        /// A missing column or value, or a value whose Evaluate returns null, records nothing. For
        /// IN with a literal list, the distinct string forms of its values are passed to the
        /// condition, so IN ('a','a') gives one entry. When the right side is not a value list, no
        /// values are passed, yet the condition is still recorded, so the column counts as
        /// constrained.
        /// </summary>
        private void RegisterCondition(SqlCriteria criteria, ComparisonType comparison, SqlGeneralColumn column, SqlExpression value, SqlTable table)
        {
            if (column == null || value == null || value.Evaluate() == null)
            {
                return;
            }
            SqlTable columnTable = column.GetTable();
            ColumnCondition condition = new ColumnCondition();
            condition.B(column.GetColumnName());
            if (comparison == ComparisonType.IN)
            {
                if (criteria.GetRight() is SqlExpressionList)
                {
                    ItemList<string> values = new ItemList<string>();
                    foreach (SqlExpression item in ((SqlExpressionList)criteria.GetRight()).GetExprList())
                    {
                        if (item is SqlValueExpression)
                        {
                            string text = ((SqlValueExpression)item).Evaluate().GetValueAsString((string)null);
                            if (!values.Contains(text))
                            {
                                values.Add(text);
                            }
                        }
                    }
                    condition.t(values);
                }
            }
            else
            {
                condition.u(value.Evaluate().GetValueAsString((string)null));
            }
            condition.s(columnTable);
            condition.V(comparison);
            if (columnTable != null)
            {
                // The key is built by BuildKey from a table reference chosen by StringHelper.ov
                // among the column table's alias, its name and the context table's alias. A column
                // with no table is keyed by its lowercased name instead.
                string alias = StringHelper.ov(StringHelper.ov(columnTable.GetAlias(), columnTable.GetName()), table.GetAlias());
                ColumnConditions.t(BuildKey(alias, condition.H()), condition);
            }
            else
            {
                ColumnConditions.t(condition.H().ToLower(), condition);
            }
        }

        protected internal virtual bool IsSupportedCriteria(SqlCriteria criteria, SqlTable table)
        {
            // Only EQUAL and IN count by default; the table is not consulted here, but subclasses
            // overriding this method may use it.
            return IsEqualityOperator(criteria.GetOperator());
        }

        public virtual bool IsEqualityOperator(ComparisonType comparison)
        {
            return comparison == ComparisonType.EQUAL || comparison == ComparisonType.IN;
        }

        /// <summary>
        /// Get a standard column key.
        /// </summary>
        /// <param name="tableAlias">The table the column belongs to.</param>
        /// <param name="columnName">The column name.</param>
        /// <returns>The standardized column key.</returns>
        protected internal virtual string BuildKey(string tableAlias, string columnName)
        {
            // RegisterCondition stores conditions, and GetApplicableFilters and
            // HasMatchingCondition look them up, through this same method, so all of them depend
            // on one key form.
            columnName = StringHelper.ov(columnName, "");
            return StringHelper.js(StringHelper.Qj(tableAlias) ? columnName : tableAlias + "." + columnName);
        }

        /// <summary>Whether or not a condition on the column was found for the table.</summary>
        /// <param name="tableAlias">The table alias that the column is found in.</param>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="comparisons">The comparisons to match; any comparison when empty.</param>
        protected internal bool HasMatchingCondition(string tableAlias, string columnName, params ComparisonType[] comparisons)
        {
            // The lookup tries the alias-qualified key first and then the bare lowercased name.
            columnName = StringHelper.ov(columnName, "").ToLower();
            ColumnCondition condition = ColumnConditions.C(BuildKey(tableAlias, columnName));
            if (condition == null)
            {
                condition = ColumnConditions.C(columnName);
            }
            if (condition == null)
            {
                return false;
            }
            // A condition tied to a table, via condition.d(), matches only when that table's alias
            // compares equal to tableAlias under StringHelper.oE.
            if (condition.d() != null && !StringHelper.oE(condition.d().GetAlias(), tableAlias))
            {
                return false;
            }
            // SelectFilters passes no comparisons, so any recorded comparison counts there.
            if (comparisons == null || comparisons.Length == 0)
            {
                return true;
            }
            ComparisonType found = condition.m();
            foreach (ComparisonType comparison in comparisons)
            {
                if (comparison == found)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The overloads form a chain in which each one drops some context and calls the next,
        /// ending at LookupFilters. A subclass overrides whichever level needs the statement,
        /// catalog, schema or alias.
        /// </summary>
        public virtual ItemList<FilterTarget> GetFiltersForTable(SqlQueryStatement statement, SqlTable table)
        {
            return GetFiltersByQualifiedName(statement, table.GetCatalog(), table.GetSchema(), table.GetName(), table.GetAlias());
        }

        public virtual ItemList<FilterTarget> GetFiltersByQualifiedName(SqlQueryStatement statement, string catalog, string schema, string tableName, string alias)
        {
            return GetFiltersByLocation(catalog, schema, tableName, alias);
        }

        public virtual ItemList<FilterTarget> GetFiltersByLocation(string catalog, string schema, string tableName, string alias)
        {
            return GetFiltersByTableName(tableName, alias);
        }

        public virtual ItemList<FilterTarget> GetFiltersByTableName(string tableName, string alias)
        {
            return LookupFilters(tableName);
        }

        /// <summary>
        /// Subclasses can override this method to supply the filters for a table.
        /// </summary>
        /// <param name="tableName">The name of the table being filtered.</param>
        /// <returns>
        /// A list of <see cref="FilterTarget" />, or null when the table has no filters.
        /// </returns>
        public virtual ItemList<FilterTarget> LookupFilters(string tableName)
        {
            // With the base implementation, no table has filters, so the rewrite changes nothing.
            return null;
        }

        /// <summary>
        /// Determines how the filter is applied.
        /// </summary>
        private static FilterKind DetermineKind(FilterTarget target, DataConnection connection)
        {
            // The tests run in a fixed order and the first that holds wins. A target with Columns
            // is always ColumnMatch, even if it also has InValues or a SubqueryColumn. A target
            // that matches no test becomes None, and GetApplicableFilters drops it.
            if (target.Columns != null && target.Columns.Length > 0)
            {
                return FilterKind.ColumnMatch;
            }
            if (!((StringHelper.Qj(target.WhereClause) && target.Criteria == null) || (target.Table != null && !StringHelper.Qj(target.Table.GetName()))))
            {
                return FilterKind.Criteria;
            }
            if (!(target.ConnectionPropertyName == null || StringHelper.Qj(connection.GetConnectionProperty(target.ConnectionPropertyName))))
            {
                return FilterKind.ConnectionProperty;
            }
            if (target.InValues != null && target.InValues.Length > 0)
            {
                return FilterKind.InValues;
            }
            if (!StringHelper.Qj(target.SubqueryColumn))
            {
                return FilterKind.Subquery;
            }
            return FilterKind.None;
        }

        /// <summary>
        /// Produces the set of filters to apply to a table.
        /// </summary>
        /// <param name="table">The table being filtered.</param>
        /// <param name="filters">The candidate filters.</param>
        /// <returns>
        /// The filters whose column is not already constrained by the query, up to the limit for the table.
        /// </returns>
        private ItemList<FilterTarget> SelectFilters(SqlTable table, ItemList<FilterTarget> filters)
        {
            // The selection uses two passes. The first counts filters whose ColumnName already has
            // a condition. The second adds unconstrained filters that the resolver allows, while
            // the count stays below the limit. For example, with the default limit of 1 and
            // filters A, B and C: if the query already constrains B, the count starts at 1 and
            // nothing is added; with no existing conditions, only A is added.
            string tableName = table.GetName();
            string alias = table.GetAlias();
            ItemList<FilterTarget> result = new ItemList<FilterTarget>();
            int count = 0;
            string key = tableName.ToLower();
            // The limit comes from AliasCounts under the lowercased table name and defaults to 1
            // when no entry exists.
            int limit = AliasCounts.ContainsKey(key) ? AliasCounts.C(key) : 1;
            ItemEnumerator<FilterTarget> enumerator = filters.Y();
            try
            {
                while (enumerator.MoveNext())
                {
                    FilterTarget target = enumerator.Current;
                    if (HasMatchingCondition(alias, target.ColumnName))
                    {
                        count++;
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            enumerator = filters.Y();
            try
            {
                while (enumerator.MoveNext())
                {
                    FilterTarget target = enumerator.Current;
                    ResolutionMode mode = target.Resolver.GetResolutionMode(Connection);
                    // A filter whose resolver returns any mode other than Default is dropped and
                    // does not add to the count.
                    if (!HasMatchingCondition(alias, target.ColumnName) && count < limit && mode == ResolutionMode.Default)
                    {
                        result.Add(target);
                        count++;
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// The names must compare equal under StringHelper.oE. For alias, schema and catalog, only
        /// the value on table decides whether a blank part passes: each part must pass
        /// StringHelper.Qj or compare equal to the reference's part. The reference must not be
        /// null.
        /// </summary>
        private static bool TableMatches(SqlTable table, SqlTable reference)
        {
            if (table == null)
            {
                return false;
            }
            if (!StringHelper.oE(table.GetName(), reference.GetName()))
            {
                return false;
            }
            if (!(StringHelper.Qj(table.GetAlias()) || StringHelper.oE(table.GetAlias(), reference.GetAlias())))
            {
                return false;
            }
            if (!(StringHelper.Qj(table.GetSchema()) || StringHelper.oE(table.GetSchema(), reference.GetSchema())))
            {
                return false;
            }
            return StringHelper.Qj(table.GetCatalog()) || StringHelper.oE(table.GetCatalog(), reference.GetCatalog());
        }

        private static bool ColumnMatches(SqlColumn column, SqlTable table, string columnName)
        {
            if (column == null)
            {
                return false;
            }
            if (!StringHelper.oE(column.GetColumnName(), columnName))
            {
                return false;
            }
            // A column with no table qualifier matches a column of that name in any table.
            return column.GetTable() == null || TableMatches(column.GetTable(), table);
        }

        /// <summary>
        /// The filter structure used to push down values.
        /// <para>A filter is given as a criteria or WHERE clause, a connection property,
        /// a list of values, a subquery column, or a list of columns matched against another table.</para>
        /// </summary>
        public sealed class FilterTarget
        {
            /// <summary>
            /// ColumnName is the filtered table's column for ConnectionProperty, InValues and
            /// Subquery filters, and it is also what SelectFilters checks against the query's own
            /// conditions.
            /// </summary>
            public string ColumnName;
            /// <summary>
            /// Columns are the filtered table's columns for a ColumnMatch filter; they are paired
            /// by position with SelectColumns.
            /// </summary>
            public string[] Columns;
            /// <summary>
            /// Table is the table the subquery selects from.
            /// </summary>
            public SqlTable Table;
            /// <summary>
            /// SubqueryColumn is the single column the Subquery filter selects from Table.
            /// </summary>
            public string SubqueryColumn;
            public string[] SelectColumns;
            /// <summary>
            /// ConnectionPropertyName names the connection property whose value the filtered column
            /// must equal.
            /// </summary>
            public string ConnectionPropertyName;
            /// <summary>
            /// When set, Criteria is used instead of WhereClause.
            /// </summary>
            public SqlConditionNode Criteria;
            /// <summary>
            /// WhereClause is raw SQL placed after the FROM text, so it includes its own WHERE
            /// keyword.
            /// </summary>
            public string WhereClause;
            public string[] InValues;
            /// <summary>
            /// Kind is set by GetApplicableFilters, not by the constructors.
            /// </summary>
            public FilterKind Kind;
            /// <summary>
            /// MatchColumns are the outer query's columns whose conditions AddCriteria copies into
            /// the subquery and that EligibilityChecker looks for.
            /// </summary>
            public string[] MatchColumns;

            /// <summary>
            /// This builds a Subquery filter with no condition of its own.
            /// </summary>
            public FilterTarget(string columnName, string tableName, string subqueryColumn)
                : this(columnName, (string[])null, tableName, subqueryColumn, (string[])null, (string[])null, (string)null, (SqlConditionNode)null, (string)null)
            {
            }

            /// <summary>
            /// This builds a Subquery filter narrowed by a parsed condition.
            /// </summary>
            public FilterTarget(string columnName, string tableName, string subqueryColumn, SqlConditionNode criteria)
                : this(columnName, (string[])null, tableName, subqueryColumn, (string[])null, (string[])null, (string)null, criteria, (string)null)
            {
            }

            /// <param name="whereClause">The SQL string of the WHERE clause applied to the subquery.</param>
            public FilterTarget(string columnName, string tableName, string subqueryColumn, string whereClause)
                : this(columnName, (string[])null, tableName, subqueryColumn, (string[])null, (string[])null, (string)null, (SqlConditionNode)null, whereClause)
            {
            }

            /// <summary>
            /// This builds a ColumnMatch filter comparing Columns of the filtered table with
            /// SelectColumns of the named table.
            /// </summary>
            public FilterTarget(string[] columns, string tableName, string[] selectColumns, string[] matchColumns)
                : this((string)null, columns, tableName, (string)null, selectColumns, matchColumns, (string)null, (SqlConditionNode)null, (string)null)
            {
            }

            /// <summary>
            /// The table name is turned into an SqlTable here, or null when StringHelper.Qj holds
            /// for it.
            /// </summary>
            private FilterTarget(string columnName, string[] columns, string tableName, string subqueryColumn, string[] selectColumns, string[] matchColumns, string connectionPropertyName, SqlConditionNode criteria, string whereClause)
                : this(columnName, columns, StringHelper.Qj(tableName) ? null : SqlTable.CreateBuilder(tableName).Build(), subqueryColumn, selectColumns, matchColumns, connectionPropertyName, criteria, whereClause)
            {
            }

            /// <summary>
            /// The field initializers run before the body of the constructor below, so each
            /// instance starts with its own empty mapping and the shared default resolver.
            /// </summary>
            private LookupDictionary<string, string> columnMapping = new LookupDictionary<string, string>();
            public IColumnResolver Resolver = DefaultResolver.Instance;

            private FilterTarget(string columnName, string[] columns, SqlTable table, string subqueryColumn, string[] selectColumns, string[] matchColumns, string connectionPropertyName, SqlConditionNode criteria, string whereClause)
            {
                ColumnName = columnName;
                Columns = columns;
                Table = table;
                SubqueryColumn = subqueryColumn;
                SelectColumns = selectColumns;
                MatchColumns = matchColumns;
                ConnectionPropertyName = connectionPropertyName;
                WhereClause = whereClause;
                Criteria = criteria;
            }

            /// <summary>
            /// The query column is stored lowercased to match the lookup in MapColumnName.
            /// </summary>
            public void SetMapping(string queryColumn, string tableColumn)
            {
                columnMapping.t(queryColumn.ToLower(), tableColumn);
            }

            public LookupDictionary<string, string> GetMapping()
            {
                return columnMapping;
            }
        }

        /// <summary>
        /// The resolver used by default; it always applies the filter.
        /// </summary>
        public sealed class DefaultResolver : IColumnResolver
        {
            /// <summary>
            /// The private constructor limits the class to the single Instance.
            /// </summary>
            private DefaultResolver()
            {
            }

            /// <summary>
            /// The connection is ignored, so SelectFilters never drops a filter that uses this
            /// resolver.
            /// </summary>
            public ResolutionMode GetResolutionMode(IDataConnection connection)
            {
                return ResolutionMode.Default;
            }

            public static IColumnResolver Instance = new DefaultResolver();
        }

        /// <summary>
        /// For join queries, every visited table whose alias has filters is replaced with a nested
        /// SELECT over the same table that carries those filters.
        /// </summary>
        private sealed class NestedQueryRewriter : SqlModifier
        {
            private readonly DataConnection connection;
            private readonly LookupDictionary<string, ItemList<FilterTarget>> filtersByAlias;

            public NestedQueryRewriter(DataConnection connection, LookupDictionary<string, ItemList<FilterTarget>> filtersByAlias)
            {
                this.connection = connection;
                this.filtersByAlias = filtersByAlias;
            }

            /// <summary>
            /// Any exception from the traversal is passed to ErrorHelper.Y, and what that returns
            /// is thrown.
            /// </summary>
            public void Apply(SqlStatement statement)
            {
                try
                {
                    base.Modify(statement);
                }
                catch (Exception ex)
                {
                    throw ErrorHelper.Y(ex);
                }
            }

            protected override SqlTable Visit(SqlTable table)
            {
                if (table == null)
                {
                    return table;
                }
                // Tables that contain other tables are visited first, so filtered tables nested
                // inside them are replaced too; the result may be a rebuilt table.
                if (table.IsNestedQueryTable() || table.IsNestedJoinTable() || table.HasJoin() || table.GetTableValueFunction() != null)
                {
                    table = base.Visit(table);
                }
                if (!filtersByAlias.ContainsKey(table.GetAlias()))
                {
                    return table;
                }
                ItemList<FilterTarget> filters = filtersByAlias.C(table.GetAlias());
                // The inner SELECT * uses the same catalog, schema, name and alias, so the filter
                // conditions, which are built against that alias, resolve inside it.
                SqlSelectStatement select = CreateSelect(SqlTable.CreateBuilder(table.GetCatalog(), table.GetSchema(), table.GetName())
                    .SetAlias(table.GetAlias()).Build(), null);
                SqlParser parser = new SqlParser((SqlStatement)select);
                // The asterisk is expanded only when connection.GQ, given
                // DbOptions.ExpandAsteriskColumn with a default of false, returns true.
                if (connection.GQ(DbOptions.ExpandAsteriskColumn, false))
                {
                    parser = AsteriskExpander.o(parser, new ColumnMetadataProvider().UR(connection, parser));
                }
                ColumnLookup.rw(connection, parser);
                SqlQueryStatement query = parser.GetSelect();
                ItemEnumerator<FilterTarget> enumerator = filters.Y();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        FilterTarget target = enumerator.Current;
                        // Each filter gets its own FilterApplier pass over the inner query, in
                        // list order.
                        new FilterApplier(connection, table, target).Apply(query);
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                }
                // The replacement keeps the alias, join, nested join, table-valued function, cross
                // apply and pivot of the original table, so the outer query's references through
                // the alias still resolve.
                return SqlTable.CreateBuilder(table.GetCatalog(), table.GetSchema(), "NESTED_QUERY")
                    .SetAlias(table.GetAlias()).SetJoin(table.GetJoin()).SetNestedJoin(table.GetNestedJoin())
                    .SetQuery(query).SetTableValueFunction(table.GetTableValueFunction()).SetCrossApply(table.GetCrossApply()).SetPivot(table.GetPivot()).Build();
            }
        }

        /// <summary>
        /// This ANDs one filter's condition into the WHERE clause of each statement it visits whose
        /// FROM tables include the filtered table, matched by name and alias.
        /// </summary>
        private sealed class FilterApplier : SqlModifier
        {
            /// <summary>
            /// The applied flag limits the filter to once per statement.
            /// </summary>
            private bool applied;
            private readonly DataConnection connection;
            private readonly SqlTable table;
            private readonly FilterTarget target;
            /// <summary>
            /// The nestedQuery flag records that the last table visited was a nested query table.
            /// </summary>
            private bool nestedQuery = false;
            /// <summary>
            /// This list holds the non-nested tables visited in the current statement.
            /// </summary>
            private ItemList<SqlTable> tables = new ItemList<SqlTable>();
            /// <summary>
            /// This list holds the subqueries this applier inserted itself, so it never filters its
            /// own IN subquery.
            /// </summary>
            private readonly ItemList<SqlStatement> addedQueries = new ItemList<SqlStatement>();

            public FilterApplier(DataConnection connection, SqlTable table, FilterTarget target)
            {
                this.connection = connection;
                this.table = table;
                this.target = target;
            }

            public void Apply(SqlStatement statement)
            {
                try
                {
                    Modify(statement);
                }
                catch (Exception ex)
                {
                    throw ErrorHelper.Y(ex);
                }
            }

            protected override bool Modify(SqlStatement statement)
            {
                // After a nested query table, the next statement handed to Modify is skipped once,
                // and the flag is cleared.
                if (nestedQuery)
                {
                    nestedQuery = false;
                    return false;
                }
                // The per-statement state resets here, before the statement's tables and
                // conditions are visited.
                applied = false;
                tables = new ItemList<SqlTable>();
                if (addedQueries.Contains(statement))
                {
                    return false;
                }
                return base.Modify(statement);
            }

            protected override SqlTable Visit(SqlTable current)
            {
                // The flag is set or cleared on every table, so only the most recent table decides
                // the skip in Modify.
                nestedQuery = current.IsNestedQueryTable();
                if (!nestedQuery)
                {
                    tables.Add(current);
                }
                return base.Visit(current);
            }

            protected override SqlConditionNode Visit(SqlConditionNode condition)
            {
                // ContainsTargetTable sees only the tables already visited for this statement.
                if (_clause == CLAUSE_TYPE.CRITERIA && !applied && ContainsTargetTable())
                {
                    applied = true;
                    SqlConditionNode filter = BuildCondition();
                    if (filter is SqlConditionInSelect)
                    {
                        addedQueries.Add(((SqlConditionInSelect)filter).GetRightQuery());
                    }
                    // A statement without WHERE gets the filter as its whole condition; otherwise
                    // the existing condition AND the filter.
                    condition = condition == null ? filter : new SqlCondition(condition, SqlLogicalOperator.And, filter);
                }
                return base.Visit(condition);
            }

            private bool ContainsTargetTable()
            {
                bool found = false;
                ItemEnumerator<SqlTable> enumerator = tables.Y();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        SqlTable current = enumerator.Current;
                        // Both the name and the alias must compare equal under StringHelper.oE;
                        // the loop checks every table without stopping early.
                        found |= StringHelper.oE(current.GetName(), table.GetName()) && StringHelper.oE(current.GetAlias(), table.GetAlias());
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                }
                return found;
            }

            private SqlConditionNode BuildCondition()
            {
                // The filter is built as a SELECT over a copy of the filtered table with the same
                // alias. After normalization, AliasResolver and ColumnLookup.rw, its WHERE clause
                // is taken, so the condition already refers to the outer table's alias.
                SqlParser parser = BuildFilterQuery();
                if (parser == null)
                {
                    return null;
                }
                parser.Normalize(NormalizationOption.BuildNormalizationOption(new string[] { "ResolveTableAlias" }), (IDataConnection)connection);
                new AliasResolver(connection).Modify(parser);
                ColumnLookup.rw(connection, parser);
                // A null result from BuildFilterQuery, for kind None, ends the method earlier with
                // null.
                return parser.GetSelect().GetCriteria();
            }

            private SqlParser BuildFilterQuery()
            {
                // This copy of the table keeps catalog, schema, name and alias but drops joins and
                // other attachments.
                SqlTable source = SqlTable.CreateBuilder(table.GetCatalog(), table.GetSchema(), table.GetName()).SetAlias(table.GetAlias()).Build();
                SqlSelectStatement select;
                // A Criteria filter applies its own condition or WHERE text directly to the
                // filtered table.
                if (target.Kind == FilterKind.Criteria)
                {
                    if (target.Criteria != null)
                    {
                        select = CreateSelect(source, null);
                        select.SetCriteria(target.Criteria);
                        return new SqlParser((SqlStatement)select);
                    }
                    // A parse failure of the WhereClause text is passed to ErrorHelper.Y, and what
                    // that returns is thrown.
                    SqlParser parser = SqlParser.Parse("SELECT * FROM " + BuildTableText(source) + " " + StringHelper.ov(target.WhereClause, ""));
                    if (parser.GetFailedParseException() != null)
                    {
                        throw ErrorHelper.Y(parser.GetFailedParseException());
                    }
                    return parser;
                }
                if (target.Kind == FilterKind.ConnectionProperty)
                {
                    SqlGeneralColumn column = new SqlGeneralColumn(source, target.ColumnName);
                    // The property value is compared as a string literal: column = 'value'.
                    SqlValueExpression value = new SqlValueExpression(new SqlValue(SqlValueType.STRING, connection.GetConnectionProperty(target.ConnectionPropertyName)));
                    select = CreateSelect(source, null);
                    select.AddCondition(new SqlCriteria((SqlExpression)column, ComparisonType.EQUAL, (SqlExpression)value));
                    return new SqlParser((SqlStatement)select);
                }
                // Every value is a string literal; for example, ColumnName "Stage" with InValues
                // {"won","lost"} gives Stage IN ('won','lost').
                if (target.Kind == FilterKind.InValues)
                {
                    SqlExpression[] values = new SqlExpression[target.InValues.Length];
                    for (int index = 0; index < target.InValues.Length; index++)
                    {
                        values[index] = new SqlValueExpression(SqlValueType.STRING, target.InValues[index]);
                    }
                    SqlGeneralColumn column = new SqlGeneralColumn(source, target.ColumnName);
                    SqlExpressionList list = new SqlExpressionList(values);
                    select = CreateSelect(source, null);
                    select.AddCondition(new SqlCriteria((SqlExpression)column, ComparisonType.IN, (SqlExpression)list));
                    return new SqlParser((SqlStatement)select);
                }
                // This gives "column IN (SELECT SubqueryColumn FROM Table ...)". The subquery
                // table is aliased by its own name and carries metadata with isMaster set.
                if (target.Kind == FilterKind.Subquery)
                {
                    SqlGeneralColumn column = new SqlGeneralColumn(source, target.ColumnName);
                    SqlTableMeta meta = new SqlTableMeta();
                    meta.isMaster = true;
                    string catalog = StringHelper.ov(target.Table.GetCatalog(), table.GetCatalog());
                    string schema = StringHelper.ov(target.Table.GetSchema(), table.GetSchema());
                    string name = target.Table.GetName();
                    SqlTable subqueryTable = SqlTable.CreateBuilder(catalog, schema, name).SetAlias(name).SetMetaData(meta).Build();
                    SqlQueryStatement subquery;
                    if (target.Criteria != null)
                    {
                        subquery = CreateSelect(subqueryTable, CreateSingleColumnCollection(subqueryTable, target.SubqueryColumn));
                        subquery.SetCriteria(target.Criteria);
                    }
                    else
                    {
                        SqlParser parser = SqlParser.Parse("SELECT " + BuildColumnText(subqueryTable, target.SubqueryColumn) + " FROM " + BuildTableText(subqueryTable) + " " + StringHelper.ov(target.WhereClause, ""));
                        if (parser.GetFailedParseException() != null)
                        {
                            throw ErrorHelper.Y(parser.GetFailedParseException());
                        }
                        subquery = parser.GetSelect();
                        // The parser builds its own table, so the table is rebuilt with the same
                        // metadata the Criteria branch uses.
                        subquery.SetTable(SqlTable.CreateBuilder(subquery.GetTable(), meta).Build());
                    }
                    SqlConditionInSelect condition = new SqlConditionInSelect(column, subquery, false, ComparisonType.IN);
                    select = CreateSelect(source, null);
                    select.SetCriteria(condition);
                    return new SqlParser((SqlStatement)select);
                }
                if (target.Kind == FilterKind.ColumnMatch)
                {
                    // ColumnMatch shares CreateInSelect with EligibilityChecker.
                    return new SqlParser((SqlStatement)CreateInSelect(target, source));
                }
                // Kind None yields null, and BuildCondition then returns null.
                return null;
            }
        }

        /// <summary>
        /// This gathers every SqlQueryStatement reached while traversing the parsed query, in the
        /// order the traversal reaches them.
        /// </summary>
        private sealed class QueryCollector : SqlModifier
        {
            private readonly SqlParser parser;
            private readonly ItemList<SqlQueryStatement> queries = new ItemList<SqlQueryStatement>();

            public QueryCollector(SqlParser parser)
            {
                this.parser = parser;
            }

            protected override bool Modify(SqlStatement statement)
            {
                if (statement is SqlQueryStatement)
                {
                    // A statement is recorded before its children are visited.
                    queries.Add((SqlQueryStatement)statement);
                }
                return base.Modify(statement);
            }

            public ItemList<SqlQueryStatement> CollectQueries()
            {
                try
                {
                    Modify(parser);
                }
                catch (Exception ex)
                {
                    throw ErrorHelper.Y(ex);
                }
                return queries;
            }
        }

        /// <summary>
        /// This decides whether a ColumnMatch filter can be added to the outer WHERE clause. OR,
        /// NOT, or an IN-subquery with a column list on the left makes the statement ineligible.
        /// Conditions on the match columns, already copied into the filter by AddCriteria, are
        /// replaced with null during the visit.
        /// </summary>
        public sealed class EligibilityChecker : SqlModifier
        {
            private readonly string[] columns;
            private readonly SqlTable table;
            private readonly FilterTarget target;
            private readonly DataConnection connection;
            /// <summary>
            /// The statement stays eligible until a condition proves otherwise.
            /// </summary>
            private bool eligible = true;

            public EligibilityChecker(DataConnection connection, SqlTable table, FilterTarget target, string[] columns)
            {
                this.columns = columns;
                this.table = table;
                this.target = target;
                this.connection = connection;
            }

            public bool CheckEligibility(SqlQueryStatement statement)
            {
                try
                {
                    Modify((SqlStatement)statement);
                    // When the statement is ineligible, the filtered table is replaced by a nested
                    // "SELECT * FROM table WHERE (Columns) IN (...)", so the filter no longer
                    // depends on the outer WHERE logic.
                    if (!eligible)
                    {
                        SqlTable source = SqlTable.CreateBuilder(table.GetCatalog(), table.GetSchema(), table.GetName()).SetAlias(table.GetAlias()).Build();
                        SqlSelectStatement select = CreateInSelect(target, source);
                        if (connection.GQ(DbOptions.ExpandAsteriskColumn, false))
                        {
                            SqlParser expanded = new SqlParser((SqlStatement)select);
                            select = (SqlSelectStatement)AsteriskExpander.o(expanded, new ColumnMetadataProvider().UR(connection, expanded)).GetStatement();
                        }
                        new TableReplacer(select, table).Replace(statement);
                        SqlParser parser = new SqlParser((SqlStatement)statement);
                        parser.Normalize(NormalizationOption.BuildNormalizationOption(new string[] { "ResolveTableAlias" }), (IDataConnection)connection);
                        ColumnLookup.rw(connection, parser);
                        // Returning false tells GetApplicableFilters that the filter is already in
                        // place, so FilterApplier must not add it again.
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    throw ErrorHelper.Y(ex);
                }
                // An eligible statement is left for FilterApplier, which adds the IN condition to
                // the outer WHERE clause.
                return true;
            }

            protected override SqlConditionNode Visit(SqlConditionNode condition)
            {
                if (_clause == CLAUSE_TYPE.CRITERIA)
                {
                    // Any logical operator other than AND makes the statement ineligible.
                    if (condition is SqlCondition)
                    {
                        if (((SqlCondition)condition).GetLogicOp() != SqlLogicalOperator.And)
                        {
                            eligible = false;
                        }
                    }
                    else if (condition is SqlConditionNot || (condition is SqlConditionInSelect && ((SqlConditionInSelect)condition).GetLeft() is SqlExpressionList))
                    {
                        eligible = false;
                    }
                    else if (eligible && condition is SqlCriteria)
                    {
                        // Once the statement is ineligible, later criteria are left as they are.
                        SqlCriteria criteria = (SqlCriteria)condition;
                        SqlGeneralColumn column = null;
                        if (criteria.GetLeft() is SqlGeneralColumn)
                        {
                            column = (SqlGeneralColumn)criteria.GetLeft();
                        }
                        else if (criteria.GetRight() is SqlGeneralColumn)
                        {
                            column = (SqlGeneralColumn)criteria.GetRight();
                        }
                        if (column != null && columns != null)
                        {
                            foreach (string columnName in columns)
                            {
                                if (ColumnMatches(column, table, columnName))
                                {
                                    // A criteria on any match column is replaced with null before
                                    // the call to base.Visit.
                                    condition = null;
                                    break;
                                }
                            }
                        }
                    }
                }
                return base.Visit(condition);
            }
        }

        /// <summary>
        /// Every table matching the given one under TableMatches is replaced with a copy of itself
        /// that carries the nested query.
        /// </summary>
        public sealed class TableReplacer : SqlModifier
        {
            private readonly SqlTable table;
            private readonly SqlSelectStatement query;

            public TableReplacer(SqlSelectStatement query, SqlTable table)
            {
                this.table = table;
                this.query = query;
            }

            public void Replace(SqlStatement statement)
            {
                Modify(statement);
            }

            protected override SqlTable Visit(SqlTable current)
            {
                if (TableMatches(current, table))
                {
                    // The copy keeps the current table's other properties, adding only the query.
                    return SqlTable.CreateBuilder(current).SetQuery(query).Build();
                }
                return base.Visit(current);
            }
        }

        /// <summary>
        /// Decides whether a filter is applied for a connection.
        /// </summary>
        public interface IColumnResolver
        {
            /// <summary>
            /// SelectFilters keeps a filter only when this method returns ResolutionMode.Default.
            /// </summary>
            ResolutionMode GetResolutionMode(IDataConnection connection);
        }
    }
}
