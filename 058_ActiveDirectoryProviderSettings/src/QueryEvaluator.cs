/*
 * Decides whether a parsed SQL query can be pushed down to a data connection in full, in part or
 * not at all, by matching each clause against capability flags read from that connection.
 * SetConnection loads the flags once; each CanExecute then resets per-query fields and walks the
 * statement through EvaluateStatement, which calls the Is...Supported predicates and records
 * failures through AddUnsupported into shared lists and a rank-keyed map. While walking WHERE
 * clauses it may run probe queries back through the connection to attach execution tips. The
 * per-query state lives in instance fields, so evaluations on one instance are serialized by a
 * lock.
 */
using System;
using EvdeFen.Sql;


namespace ActiveDirectoryProvider.Settings
{
    internal class QueryEvaluator : IQueryEvaluation
    {
        /// <summary>
        /// Criteria-mode names that CriteriaMode is checked against: Partial is also the default
        /// when no option is configured, and NoFormula switches on formula checks inside criteria.
        /// </summary>
        public static string FullCriteria = "Full";
        public static string PartialCriteria = "Partial";
        public static string NoFormulaCriteria = "NoFormula";
        /// <summary>
        /// Sentinel element stored under the Where rank in Partial criteria mode when nothing else
        /// is there yet; being a fresh object, it matches only by reference.
        /// </summary>
        public static object WhereKey = new object();
        public static object ReservedKey = new object();

        /// <summary>
        /// Capability flags set only by LoadCapabilities; until SetConnection runs they keep the
        /// bool default false, so every such check fails.
        /// </summary>
        protected bool CountSupported;
        protected bool AvgSupported;
        protected bool MaxSupported;
        protected bool MinSupported;
        protected bool SumSupported;
        protected bool CountDistinctSupported;
        protected bool StdevSupported;
        protected bool StdevpSupported;
        protected bool VarSupported;
        protected bool VarpSupported;
        protected bool LeftJoinsSupported;
        protected bool RightJoinsSupported;
        protected bool FullJoinsSupported;
        protected bool InnerJoinsSupported;
        protected bool CrossJoinsSupported;
        protected bool NaturalJoinsSupported;
        protected bool CommaJoinsSupported;
        protected bool SubqueriesSupported;
        protected bool HavingSupported;
        protected bool OrderBySupported;
        protected bool GroupBySupported;
        protected bool LimitSupported;
        protected bool OffsetSupported;
        protected bool NestedTablesSupported;
        protected bool UnionSupported;
        /// <summary>
        /// Read by IsConditionSupported and IsExpressionSupported, and by EvaluateStatement to
        /// choose how the WHERE clause is scored.
        /// </summary>
        protected string CriteriaMode;
        protected IDataConnection Connection;
        /// <summary>
        /// Set by Evaluate; the function-resolver lookups and the fallback table in
        /// CollectExecutionTips read it, so they only work during an evaluation.
        /// </summary>
        protected SQLQuery CurrentQuery;
        /// <summary>
        /// Per-query accumulators, rebuilt or nulled by Evaluate before each walk; union sides add
        /// to the same instances.
        /// </summary>
        private QueryEvaluationResult result;
        private ItemList<object> unsupportedElements;
        private KeyValueMap<OperationRank, ItemList<object>> unsupportedOperations = new KeyValueMap<OperationRank, ItemList<object>>();
        private KeyValueMap<object, object> executionTips;

        public virtual IQueryEvaluationResult CanExecute(SQLQuery query)
        {
            // Locking the instance keeps two threads from clobbering the shared per-query fields
            // during one evaluation.
            lock (this)
            {
                IQueryEvaluationResult evaluation;
                if (this.Connection is CapabilityConnection)
                {
                    CapabilityConnection connection = (CapabilityConnection)this.Connection;
                    // For a CapabilityConnection, the query is first passed to ConnectionHelper.j
                    // together with connection.Hg(), and the query it returns is the one
                    // evaluated.
                    evaluation = Evaluate(ConnectionHelper.j(query, connection.Hg()));
                }
                else
                {
                    evaluation = Evaluate(query);
                }
                return evaluation;
            }
        }

        /// <summary>
        /// Insert, update and delete statements are never judged executable here: the answer is
        /// always None.
        /// </summary>
        public virtual IQueryEvaluationResult CanExecuteCUD(SQLQuery query)
        {
            return new QueryEvaluationResult(ResultInfo.None);
        }

        public void SetConnection(IDataConnection connection)
        {
            // The cast throws InvalidCastException for any non-null connection of another type;
            // capabilities are reloaded on every call.
            this.Connection = (CapabilityConnection)connection;
            this.LoadCapabilities();
        }

        public IDataConnection GetConnection()
        {
            return this.Connection;
        }

        /// <summary>
        /// Scores one statement, lowering the shared result for each unsupported part. Column,
        /// WHERE, grouping, HAVING, ordering, limit and offset failures pass Partial; union, SELECT
        /// INTO, table and join failures pass None. Each failure is also recorded under its
        /// OperationRank.
        /// </summary>
        protected internal virtual IQueryEvaluationResult EvaluateStatement(SqlQueryStatement statement)
        {
            SqlCollection<SqlJoin> joins;
            // A union evaluates both sides into the same result and maps before judging the union
            // itself. For example, an unsupported column on the left side leaves a SelectListItem
            // entry that is still present when the right side is checked.
            if (statement is SqlSelectUnionStatement)
            {
                SqlSelectUnionStatement union = (SqlSelectUnionStatement)statement;
                this.EvaluateStatement(union.GetLeft());
                this.EvaluateStatement(union.GetRight());
                if (!this.IsUnionSupported(union))
                {
                    this.result.UpdateInfo(ResultInfo.None);
                    this.AddUnsupported(null, OperationRank.Union);
                }
            }
            else if (statement is SqlSelectIntoStatement)
            {
                this.result.UpdateInfo(ResultInfo.None);
                // SELECT INTO is recorded with a null element, so only the None rank key is added.
                this.AddUnsupported(null, OperationRank.None);
            }
            foreach (SqlColumn column in statement.GetColumns())
            {
                if (!this.IsColumnSupported(column))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                    this.AddUnsupported(column, OperationRank.SelectListItem);
                }
            }
            if (statement is SqlSelectStatement)
            {
                foreach (SqlTable table in ((SqlSelectStatement)statement).GetTables())
                {
                    if (!this.IsTableSupported(table))
                    {
                        this.result.UpdateInfo(ResultInfo.None);
                        this.AddUnsupported(table, OperationRank.SubSelect);
                    }
                }
            }
            else if (!this.IsTableSupported(statement.GetTable()))
            {
                this.result.UpdateInfo(ResultInfo.None);
                this.AddUnsupported(statement.GetTable(), OperationRank.SubSelect);
            }
            joins = statement.GetJoins();
            if (joins != null)
            {
                foreach (SqlJoin join in joins)
                {
                    if (!this.IsJoinSupported(join))
                    {
                        this.result.UpdateInfo(ResultInfo.None);
                        this.AddUnsupported(join, OperationRank.Join);
                    }
                }
            }
            if (statement is SqlSelectStatement)
            {
                SqlCollection<SqlTable> tables = ((SqlSelectStatement)statement).GetTables();
                // More than one FROM table is marked None only when comma joins are not flagged as
                // supported; with the flag on this branch records nothing.
                if (tables != null && tables.Size() > 1 && !this.CommaJoinsSupported)
                {
                    this.result.UpdateInfo(ResultInfo.None);
                    this.AddUnsupported(tables, OperationRank.Join);
                }
            }
            if (statement.GetCriteria() != null)
            {
                // Tips are gathered before support is judged, so they are collected in both
                // criteria modes.
                this.CollectExecutionTips(statement.GetCriteria());
                // When UX(PartialCriteria, CriteriaMode) holds, any WHERE clause makes the result
                // Partial. IsConditionSupported still runs for the subquery elements it records,
                // and its return value is ignored.
                if (StringUtilities.UX(QueryEvaluator.PartialCriteria, this.CriteriaMode))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                    this.IsConditionSupported(statement.GetCriteria());
                    // A Where entry may already exist from a union side or from this branch
                    // earlier; the sentinel is added only when there is none.
                    if (!this.unsupportedOperations.ContainsKey(OperationRank.Where))
                    {
                        this.AddUnsupported((object)WhereKey, OperationRank.Where);
                    }
                }
                else if (!this.IsConditionSupported(statement.GetCriteria()))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                    this.AddUnsupported(null, OperationRank.Where);
                }
            }
            if (statement.GetGroupBy() != null)
            {
                foreach (SqlExpression expression in statement.GetGroupBy())
                {
                    if (!this.IsGroupBySupported(expression))
                    {
                        this.result.UpdateInfo(ResultInfo.Partial);
                        this.AddUnsupported(expression, OperationRank.Grouping);
                    }
                }
            }
            if (statement is SqlSelectStatement && ((SqlSelectStatement)statement).GetHavingClause() != null && !this.IsHavingSupported(((SqlSelectStatement)statement).GetHavingClause()))
            {
                this.result.UpdateInfo(ResultInfo.Partial);
                this.AddUnsupported(null, OperationRank.Having);
            }
            if (statement.GetOrderBy() != null)
            {
                foreach (SqlOrderSpec orderSpec in statement.GetOrderBy())
                {
                    if (!this.IsOrderSupported(orderSpec))
                    {
                        this.result.UpdateInfo(ResultInfo.Partial);
                        this.AddUnsupported(orderSpec, OperationRank.OrderBy);
                    }
                }
            }
            if (statement.GetLimitExpr() != null)
            {
                if (!this.IsLimitSupported(statement.GetLimitExpr()))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                    this.AddUnsupported(statement.GetLimitExpr(), OperationRank.Limit);
                }
            }
            if (statement.GetOffsetExpr() != null)
            {
                SqlExpression offset = statement.GetOffsetExpr();
                // Offset stays 0 unless the expression can be evaluated and GetValueAsInt returns
                // a positive number; any exception during conversion is swallowed. So OFFSET 10 is
                // checked against IsOffsetSupported, while OFFSET 0 or a non-evaluatable offset
                // never is.
                int offsetValue = 0;
                if (offset.IsEvaluatable())
                {
                    SqlValue value = offset.Evaluate();
                    try
                    {
                        offsetValue = value.GetValueAsInt(-1);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (offsetValue > 0 && !this.IsOffsetSupported(offset))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                    this.AddUnsupported(statement.GetOffsetExpr(), OperationRank.Offset);
                }
            }
            // Hook for subclasses, called after every check and before the lists are attached to
            // the result.
            this.OnStatementEvaluated(statement);
            // Unsupported lists are attached only when the result is below Complete. Tips are
            // always attached, and may be null when none were found.
            if (this.result.GetResultInfo() == ResultInfo.Partial || this.result.GetResultInfo() == ResultInfo.None)
            {
                this.result.SetUnsupportedElements(unsupportedElements);
                this.result.SetUnsupportedOperations(this.unsupportedOperations);
            }
            this.result.SetExecutionTips(executionTips);
            return this.result;
        }

        /// <summary>
        /// Maps each join type to its flag; any other type counts as unsupported.
        /// </summary>
        protected internal virtual bool IsJoinSupported(SqlJoin join)
        {
            switch (join.GetJoinType())
            {
                case JoinType.LEFT:
                    {
                        return this.LeftJoinsSupported;
                    }
                case JoinType.RIGHT:
                    {
                        return this.RightJoinsSupported;
                    }
                case JoinType.FULL:
                    {
                        return this.FullJoinsSupported;
                    }
                case JoinType.INNER:
                    {
                        return this.InnerJoinsSupported;
                    }
                case JoinType.CROSS:
                    {
                        return this.CrossJoinsSupported;
                    }
                case JoinType.NATURAL:
                    {
                        return this.NaturalJoinsSupported;
                    }
                case JoinType.COMMA:
                    {
                        return this.CommaJoinsSupported;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// A formula column must pass the aggregate flags, resolve to a real function through the
        /// connection's resolver, and have every nested formula parameter pass the same test.
        /// Subquery columns follow SubqueriesSupported, plain columns always pass, and constant
        /// columns depend on the connection option; any other column kind fails.
        /// </summary>
        protected internal virtual bool IsColumnSupported(SqlColumn column)
        {
            if (column is SqlFormulaColumn)
            {
                string functionName = column.GetColumnName();
                column.GetTableName();
                if (!this.CountSupported)
                {
                    // COUNT and COUNT_BIG share the single CountSupported flag.
                    if (StringUtilities.UX("COUNT", functionName) || StringUtilities.UX("COUNT_BIG", functionName))
                    {
                        return false;
                    }
                }
                if (!this.AvgSupported && StringUtilities.UX("AVG", functionName))
                {
                    return false;
                }
                if (!this.MaxSupported && StringUtilities.UX("MAX", functionName))
                {
                    return false;
                }
                if (!this.MinSupported && StringUtilities.UX("MIN", functionName))
                {
                    return false;
                }
                if (!this.SumSupported && StringUtilities.UX("SUM", functionName))
                {
                    return false;
                }
                if (!this.CountDistinctSupported && StringUtilities.UX("COUNT_DISTINCT", functionName))
                {
                    return false;
                }
                if (!this.StdevSupported && StringUtilities.UX("STDEV", functionName))
                {
                    return false;
                }
                if (!this.StdevpSupported && StringUtilities.UX("STDEVP", functionName))
                {
                    return false;
                }
                if (!this.VarSupported && StringUtilities.UX("VAR", functionName))
                {
                    return false;
                }
                if (!this.VarpSupported && StringUtilities.UX("VARP", functionName))
                {
                    return false;
                }
                if (this.Connection != null)
                {
                    // CurrentQuery must already be set by Evaluate; the resolver is asked for the
                    // current query's statement.
                    IFunctionResolver resolver = this.Connection.GetFunctionResolver(this.CurrentQuery.GetQuery().GetStatement());
                    if (resolver != null)
                    {
                        IFunction function;
                        try
                        {
                            // A lookup that throws is treated like a missing function, and a
                            // PlaceholderFunction result also counts as unsupported.
                            function = resolver.Lookup(column.GetColumnName(), 2, (string)null);
                        }
                        catch (Exception)
                        {
                            function = null;
                        }
                        if (function == null || function is PlaceholderFunction)
                        {
                            return false;
                        }
                    }
                }
                // Only parameters that are themselves formula columns are checked, recursively;
                // other parameter kinds are accepted.
                foreach (SqlExpression parameter in ((SqlFormulaColumn)column).GetParameters())
                {
                    if (parameter is SqlFormulaColumn && !this.IsColumnSupported((SqlColumn)parameter))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (column is SqlSubQueryColumn)
            {
                return this.SubqueriesSupported;
            }
            else if (column is SqlGeneralColumn)
            {
                return true;
            }
            else if (column is SqlConstantColumn)
            {
                // The connection is cast unchecked here, and tZ is called for
                // SourceResolvesConstantColumns with false as the second argument.
                return ((CapabilityConnection)this.Connection).tZ(DbOptions.SourceResolvesConstantColumns, false);
            }
            return false;
        }

        /// <summary>
        /// Nested-query tables fail only when NestedTablesSupported is off. Function-value tables,
        /// tables with CROSS APPLY and names that SqlUtilities.IsNoTable accepts always fail.
        /// </summary>
        protected internal virtual bool IsTableSupported(SqlTable table)
        {
            if (!this.NestedTablesSupported && table.IsNestedQueryTable())
            {
                return false;
            }
            if (table.IsFunctionValueTable())
            {
                return false;
            }
            if (table.HasCrossApply())
            {
                return false;
            }
            if (SqlUtilities.IsNoTable(table.GetName()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks a condition tree and returns false if any leaf is unsupported; expression kinds
        /// not listed here pass.
        /// </summary>
        protected internal virtual bool IsConditionSupported(SqlExpression expression)
        {
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                // Both sides are evaluated before combining, so subquery elements on the right
                // side are still recorded even when the left side fails.
                bool leftSupported = this.IsConditionSupported(condition.GetLeft());
                bool rightSupported = this.IsConditionSupported(condition.GetRight());
                if (leftSupported && rightSupported)
                {
                    return true;
                }
                return false;
            }
            else if (expression is SqlConditionNot)
            {
                return this.IsConditionSupported(((SqlConditionNot)expression).GetCondition());
            }
            else if (expression is SqlConditionExists)
            {
                return this.SubqueriesSupported;
            }
            else if (expression is SqlConditionInSelect)
            {
                if (!this.NestedTablesSupported && ((SqlConditionInSelect)expression).GetRightQuery().GetTable().IsNestedQueryTable())
                {
                    return false;
                }
                return this.SubqueriesSupported;
            }
            else if (expression is SqlCriteria)
            {
                // Plain comparisons are inspected only in NoFormula mode or when subqueries are
                // off; otherwise any SqlCriteria passes without looking at its operands.
                if (StringUtilities.UX(QueryEvaluator.NoFormulaCriteria, this.CriteriaMode) || !this.SubqueriesSupported)
                {
                    SqlCriteria criteria = (SqlCriteria)expression;
                    bool leftSupported = this.IsExpressionSupported(criteria.GetLeft());
                    bool rightSupported = this.IsExpressionSupported(criteria.GetRight());
                    if (leftSupported && rightSupported)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// In NoFormula mode a formula operand must resolve to a real function and its parameters
        /// must pass IsConditionSupported. A subquery operand follows SubqueriesSupported; other
        /// operands pass.
        /// </summary>
        protected internal virtual bool IsExpressionSupported(SqlExpression expression)
        {
            if (expression is SqlFormulaColumn && StringUtilities.UX(QueryEvaluator.NoFormulaCriteria, this.CriteriaMode))
            {
                SqlFormulaColumn formula = (SqlFormulaColumn)expression;
                if (this.Connection != null)
                {
                    IFunctionResolver resolver = this.Connection.GetFunctionResolver(this.CurrentQuery.GetQuery().GetStatement());
                    if (resolver != null)
                    {
                        IFunction function = null;
                        try
                        {
                            function = resolver.Lookup(formula.GetColumnName(), 2, (string)null);
                        }
                        catch (Exception)
                        {
                            function = null;
                        }
                        if (function == null || function is PlaceholderFunction)
                        {
                            return false;
                        }
                    }
                }
                foreach (SqlExpression parameter in formula.GetParameters())
                {
                    if (expression is SqlFormulaColumn && !this.IsConditionSupported(parameter))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (expression is SqlSubQueryExpression)
            {
                if (!this.SubqueriesSupported)
                {
                    // The subquery is recorded only in the flat element list, with no rank entry,
                    // so it appears under no OperationRank.
                    this.AddUnsupportedElement(expression);
                }
                return this.SubqueriesSupported;
            }
            return true;
        }

        /// <summary>
        /// Walks AND/OR and NOT nodes down to comparison leaves, looking for list-membership tests
        /// that may need an execution tip.
        /// </summary>
        private void CollectExecutionTips(SqlExpression expression)
        {
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                this.CollectExecutionTips(condition.GetLeft());
                this.CollectExecutionTips(condition.GetRight());
                return;
            }
            else if (expression is SqlConditionNot)
            {
                SqlConditionNot negation = (SqlConditionNot)expression;
                this.CollectExecutionTips(negation.GetCondition());
                return;
            }
            else if (expression is SqlCriteria)
            {
                SqlCriteria criteria = (SqlCriteria)expression;
                // Probing happens only when the left side is a plain column and the leaf is either
                // an IN with a literal value list or an IN-select condition.
                if ((criteria.GetOperator() != ComparisonType.IN || !(criteria.GetRight() is SqlExpressionList)) && !(expression is SqlConditionInSelect) ? false : criteria.GetLeft() is SqlGeneralColumn)
                {
                    SqlTable table = ((SqlGeneralColumn)criteria.GetLeft()).GetTable();
                    if (table == null)
                    {
                        // A column with no table of its own is taken to belong to the table of the
                        // query's main SELECT.
                        table = this.CurrentQuery.GetQuery().GetSelect().GetTable();
                    }
                    object tip = this.ProbeColumnValue(table, ((SqlCriteria)expression).GetResolvedLeftName());
                    if (tip != null)
                    {
                        this.AddExecutionTip(expression, tip);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a tip only when the source cannot run a three-value IN test on the column but
        /// can run a single equality test on it. In that case the IN list can be split, giving
        /// ExecutionTip(SplitInList, -1). Any exception, including missing metadata, ends in null.
        /// </summary>
        protected internal virtual object ProbeColumnValue(SqlTable table, string columnName)
        {
            try
            {
                // The probe below evaluates a query through the connection; while that runs,
                // EvaluateProbe sets this property, and this check can stop nested probing.
                if (StringUtilities.Uo(this.Connection.GetConnectionProperty("__SkipExecutionTip"), false))
                {
                    return null;
                }
                SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
                SqlGeneralColumn column = new SqlGeneralColumn(table, columnName);
                columns.Add((SqlColumn)column);
                // The probe is a one-column select: the column IN three string literals, against
                // the same table.
                SqlCriteria inCriteria = new SqlCriteria((SqlExpression)column, ComparisonType.IN, new SqlExpressionList(new SqlExpression[]
				{
					new SqlValueExpression(SqlValueType.STRING, "X"),
					new SqlValueExpression(SqlValueType.STRING, "Y"),
					new SqlValueExpression(SqlValueType.STRING, "Z")
				}));
                SqlSelectStatement inStatement = new SqlSelectStatement(columns, null, inCriteria, null, null, false, table, null, false, null, null, false, null);
                // If the source already accepts the IN form, no tip is needed.
                if (this.EvaluateProbe(inStatement).GetResultInfo() == ResultInfo.Complete)
                {
                    return null;
                }
                SqlCriteria equalCriteria = new SqlCriteria((SqlExpression)column, ComparisonType.EQUAL, (SqlExpression)new SqlValueExpression(SqlValueType.STRING, "X"));
                TableMetadata metadata = ConnectionHelper.C(this.Connection, table.GetCatalog(), table.GetSchema(), table.GetName());
                // The equality probe runs only if d(columnName) holds on the table metadata and
                // the column's H entry is a key, or its reference fails the og check.
                if (metadata.d(columnName))
                {
                    if (metadata.H(columnName).GetIsKey() || !StringUtilities.og(metadata.H(columnName).GetReference()))
                    {
                        SqlSelectStatement equalStatement = new SqlSelectStatement(columns, null, equalCriteria, null, null, false, table, null, false, null, null, false, null);
                        if (this.EvaluateProbe(equalStatement).GetResultInfo() == ResultInfo.Complete)
                        {
                            return new ExecutionTip(ExecutionTip.TipKind.SplitInList, -1);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Marks the connection so tip collection is skipped, asks the evaluator returned by LG()
        /// about the probe, and always resets the property in finally, even if CanExecute throws.
        /// </summary>
        private IQueryEvaluationResult EvaluateProbe(SqlSelectStatement statement)
        {
            try
            {
                this.Connection.SetConnectionProperty("__SkipExecutionTip", "true");
                return ((ProviderConnection)this.Connection).LG().CanExecute(new SQLQuery(new SqlParser(statement), 1));
            }
            finally
            {
                this.Connection.SetConnectionProperty("__SkipExecutionTip", "false");
            }
        }

        /// <summary>
        /// A null HAVING clause passes. Otherwise the HavingSupported flag must be on and the
        /// clause must pass the same checks as WHERE conditions.
        /// </summary>
        protected internal virtual bool IsHavingSupported(SqlConditionNode having)
        {
            if (having != null)
            {
                if (!this.HavingSupported)
                {
                    return false;
                }
                return this.IsConditionSupported(having);
            }
            return true;
        }

        /// <summary>
        /// The per-item ordering, grouping, limit, offset and union checks ignore their argument
        /// and return only the loaded flag; subclasses can override them to look deeper.
        /// </summary>
        protected internal virtual bool IsOrderSupported(SqlOrderSpec orderSpec)
        {
            return this.OrderBySupported;
        }

        protected internal virtual bool IsGroupBySupported(SqlExpression expression)
        {
            return this.GroupBySupported;
        }

        protected internal virtual bool IsLimitSupported(SqlExpression expression)
        {
            return this.LimitSupported;
        }

        protected internal virtual bool IsOffsetSupported(SqlExpression expression)
        {
            return this.OffsetSupported;
        }

        protected internal virtual bool IsUnionSupported(SqlSelectUnionStatement union)
        {
            return this.UnionSupported;
        }

        protected internal virtual bool HasCapability(string capability)
        {
            // False for any connection that is not a CapabilityConnection, which leaves every
            // capability flag off.
            return this.Connection is CapabilityConnection && ((CapabilityConnection)this.Connection).wt(capability);
        }

        protected internal virtual string[] GetSupportedOptionNames()
        {
            return ProviderInfo.GetOperators();
        }

        /// <summary>
        /// The rank key is created even for a null element, which is how clause-level failures such
        /// as Having or None are recorded with an empty list. Non-null elements go into both the
        /// rank list and the flat element list.
        /// </summary>
        protected internal void AddUnsupported(object element, OperationRank rank)
        {
            ItemList<object> elements;
            if (!this.unsupportedOperations.ContainsKey(rank))
            {
                elements = new ItemList<object>();
                this.unsupportedOperations.A(rank, elements);
            }
            else
            {
                elements = this.unsupportedOperations.I(rank);
            }
            if (element != null)
            {
                elements.Add(element);
                this.AddUnsupportedElement(element);
            }
        }

        protected internal void AddUnsupportedElement(object element)
        {
            if (this.unsupportedElements == null)
            {
                this.unsupportedElements = new ItemList<object>();
            }
            this.unsupportedElements.Add(element);
        }

        /// <summary>
        /// Tips are keyed by the criteria expression they belong to; the map is created on first
        /// use.
        /// </summary>
        protected internal void AddExecutionTip(object element, object tip)
        {
            if (this.executionTips == null)
            {
                this.executionTips = new KeyValueMap<object, object>();
            }
            this.executionTips.A(element, tip);
        }

        /// <summary>
        /// Resets the per-query state, including the operations map and execution tips, so
        /// entries from earlier queries on this instance do not remain.
        /// </summary>
        private IQueryEvaluationResult Evaluate(SQLQuery query)
        {
            // The result starts at Complete and only checks in EvaluateStatement lower it.
            this.CurrentQuery = query;
            this.result = new QueryEvaluationResult(ResultInfo.Complete);
            this.unsupportedElements = null;
            this.unsupportedOperations = new KeyValueMap<OperationRank, ItemList<object>>();
            this.executionTips = null;
            // Only command type 1 is inspected. A missing statement gives None, and a type-1 query
            // without a SELECT, or any other command type, returns Complete without any checks.
            if (query.GetCommandType() == 1)
            {
                SqlParser parser = query.GetQuery();
                if (parser.GetStatement() == null)
                {
                    return new QueryEvaluationResult(ResultInfo.None);
                }
                else if (parser.GetSelect() != null)
                {
                    return this.EvaluateStatement(parser.GetSelect());
                }
            }
            return new QueryEvaluationResult(ResultInfo.Complete);
        }

        private void LoadCapabilities()
        {
            // The aggregate flag "aggs" turns on every aggregate except COUNT_DISTINCT, which
            // needs its own capability.
            bool allAggregates = this.HasCapability("aggs");
            this.CountSupported = allAggregates || this.HasCapability("count");
            this.AvgSupported = allAggregates || this.HasCapability("avg");
            this.MaxSupported = allAggregates || this.HasCapability("max");
            this.MinSupported = allAggregates || this.HasCapability("min");
            this.SumSupported = allAggregates || this.HasCapability("sum");
            this.CountDistinctSupported = this.HasCapability("countdistinct");
            this.StdevSupported = allAggregates || this.HasCapability("stdev");
            this.StdevpSupported = allAggregates || this.HasCapability("stdevp");
            this.VarSupported = allAggregates || this.HasCapability("var");
            this.VarpSupported = allAggregates || this.HasCapability("varp");
            bool allJoins = this.HasCapability("joins");
            // "outerjoins" enables left and right joins only. For example, a connection with just
            // that capability gets Left and Right true but Full false, while "joins" enables every
            // join type.
            bool outerJoins = this.HasCapability("outerjoins");
            this.LeftJoinsSupported = allJoins | outerJoins || this.HasCapability("leftjoins");
            this.RightJoinsSupported = allJoins | outerJoins || this.HasCapability("rightjoins");
            this.FullJoinsSupported = allJoins || this.HasCapability("fulljoins");
            this.InnerJoinsSupported = allJoins || this.HasCapability("innerjoins");
            this.CrossJoinsSupported = allJoins || this.HasCapability("crossjoins");
            this.NaturalJoinsSupported = allJoins || this.HasCapability("natualjoins");
            this.CommaJoinsSupported = allJoins || this.HasCapability("commajoins");
            this.SubqueriesSupported = this.HasCapability("subqueries");
            this.UnionSupported = this.HasCapability("union");
            this.HavingSupported = this.HasCapability("having");
            this.OrderBySupported = this.HasCapability("orderby");
            this.GroupBySupported = this.HasCapability("groupby");
            this.LimitSupported = this.HasCapability("limit");
            this.OffsetSupported = this.HasCapability("offset");
            this.NestedTablesSupported = this.HasCapability("nestedtables");
            // A CapabilityConnection supplies the criteria mode through tS, with Partial as the
            // second argument; otherwise the global configuration is read with the same default.
            if (this.Connection is CapabilityConnection)
            {
                this.CriteriaMode = ((CapabilityConnection)this.Connection).tS(DbOptions.SQLCapabilityCriteria, QueryEvaluator.PartialCriteria);
                return;
            }
            this.CriteriaMode = ProviderConfiguration.OptionBuilder.GetConfigAsString(DbOptions.SQLCapabilityCriteria, QueryEvaluator.PartialCriteria);
        }

        protected internal virtual void OnStatementEvaluated(SqlQueryStatement statement)
        {
        }
    }
}
