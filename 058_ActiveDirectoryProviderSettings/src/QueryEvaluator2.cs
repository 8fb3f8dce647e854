/*
 * Decides how much of a parsed SQL query a data connection can run itself, returning Complete,
 * Partial or None. SetConnection stores the connection, and LoadCapabilities turns the
 * connection's capability names into Allow flags and a criteria mode. CanExecute serialises calls
 * to EvaluateQuery, which resets the per-query state and hands the select statement to
 * EvaluateStatement. EvaluateStatement walks the columns, tables, joins, criteria, grouping,
 * having, ordering, limit and offset, asks the Is...Supported predicates about each, and reports
 * Partial for each part they reject. The predicates read the flags, the connection's function
 * resolver and the current query, and may record rejected nodes, which are attached to the result
 * when it ends Partial.
 */
namespace ActiveDirectoryProvider.Settings
{
    using EvdeFen.Sql;
    using System;

    /// <summary>
    /// Instances keep per-query state in fields, so one instance evaluates one query at a time.
    /// </summary>
    internal class QueryEvaluator2 : IQueryEvaluation
    {
        /// <summary>
        /// Works on the shared result created by EvaluateQuery and returns that same object. A
        /// rejected check reports Partial through UpdateInfo but does not return early, so later
        /// checks still run.
        /// </summary>
        protected internal virtual IQueryEvaluationResult EvaluateStatement(SqlQueryStatement f)
        {
            if (f is SqlSelectUnionStatement)
            {
                // A union is reported as None before its sides are walked. Both recursive calls
                // share and return the same result object, so findings from either side land in
                // it. The outer walk then continues over the union statement's own parts.
                this.result.UpdateInfo(ResultInfo.None);
                SqlSelectUnionStatement m = (SqlSelectUnionStatement) f;
                this.EvaluateStatement(m.GetLeft());
                this.EvaluateStatement(m.GetRight());
            }
            else if (f is SqlSelectIntoStatement)
            {
                // SELECT INTO is also reported as None, and its parts are still walked like those
                // of any other statement.
                this.result.UpdateInfo(ResultInfo.None);
            }
            foreach (SqlColumn column in f.GetColumns())
            {
                if (!this.IsColumnSupported(column))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                }
            }
            if (f is SqlSelectStatement)
            {
                // A select statement can list several tables. Other statements are checked through
                // their single table, where a null table counts as supported.
                foreach (SqlTable table in ((SqlSelectStatement) f).GetTables())
                {
                    if (!this.IsTableSupported(table))
                    {
                        this.result.UpdateInfo(ResultInfo.Partial);
                    }
                }
            }
            else if (!this.IsTableSupported(f.GetTable()))
            {
                this.result.UpdateInfo(ResultInfo.Partial);
            }
            SqlCollection<SqlJoin> joins = f.GetJoins();
            if (joins != null)
            {
                foreach (SqlJoin join in joins)
                {
                    if (!this.IsJoinSupported(join))
                    {
                        this.result.UpdateInfo(ResultInfo.Partial);
                        // One rejected join is enough, so the loop stops at the first.
                        break;
                    }
                }
            }
            if (f is SqlSelectStatement)
            {
                SqlCollection<SqlTable> tables = ((SqlSelectStatement) f).GetTables();
                // Several tables in the FROM list form a comma join. For example, FROM a, b has
                // Size() 2. This is reported only when comma joins are not allowed, whatever the
                // explicit joins checked above.
                if ((tables != null) && ((tables.Size() > 1) && !this.AllowCommaJoins))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                }
            }
            if (f.GetCriteria() != null)
            {
                // In the Partial criteria mode any WHERE clause is reported Partial outright. The
                // expression is still walked, which can record rejected subquery operands through
                // AddUnsupportedNode. In other modes the walk's answer decides.
                if (StringUtilities.UX(PartialCapabilityValue, this.CriteriaCapability))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                    this.IsExpressionSupported(f.GetCriteria());
                }
                else if (!this.IsExpressionSupported(f.GetCriteria()))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                }
            }
            if (f.GetGroupBy() != null)
            {
                foreach (SqlExpression expression in f.GetGroupBy())
                {
                    if (!this.IsGroupExpressionSupported(expression))
                    {
                        this.result.UpdateInfo(ResultInfo.Partial);
                    }
                }
            }
            // A missing HAVING clause passes IsHavingSupported, so only a present one can report
            // Partial.
            if ((f is SqlSelectStatement) && !this.IsHavingSupported(((SqlSelectStatement) f).GetHavingClause()))
            {
                this.result.UpdateInfo(ResultInfo.Partial);
            }
            if (f.GetOrderBy() != null)
            {
                foreach (SqlOrderSpec spec in f.GetOrderBy())
                {
                    if (!this.IsOrderSpecSupported(spec))
                    {
                        this.result.UpdateInfo(ResultInfo.Partial);
                    }
                }
            }
            if ((f.GetLimitExpr() != null) && !this.IsLimitSupported(f.GetLimitExpr()))
            {
                this.result.UpdateInfo(ResultInfo.Partial);
            }
            if (f.GetOffsetExpr() != null)
            {
                SqlExpression offsetExpr = f.GetOffsetExpr();
                // The offset stays 0 when the expression cannot be evaluated or its conversion
                // throws, and such offsets are never checked. For example, OFFSET 10 evaluates to
                // 10, and 10 > 0, so AllowOffset decides, while OFFSET 0 is skipped. A returned -1
                // also fails the > 0 test.
                int offset = 0;
                if (offsetExpr.IsEvaluatable())
                {
                    SqlValue value = offsetExpr.Evaluate();
                    try
                    {
                        offset = value.GetValueAsInt(-1);
                    }
                    catch (Exception)
                    {
                    }
                }
                if ((offset > 0) && !this.IsOffsetSupported(offsetExpr))
                {
                    this.result.UpdateInfo(ResultInfo.Partial);
                }
            }
            // Rejected nodes are attached only when the final outcome is Partial. unsupportedNodes
            // may still be null if no predicate recorded any.
            if (this.result.GetResultInfo() == ResultInfo.Partial)
            {
                this.result.SetUnsupportedElements(this.unsupportedNodes);
            }
            this.result.SetExecutionTips(this.executionTips);
            return this.result;
        }

        /// <summary>
        /// Locks on the instance because EvaluateQuery overwrites currentQuery, result and
        /// unsupportedNodes, which concurrent calls would otherwise share. For a
        /// CapabilityConnection, the query is first passed through ConnectionHelper.j with nk.Hg(),
        /// and the returned query is what gets evaluated.
        /// </summary>
        public virtual IQueryEvaluationResult CanExecute(SQLQuery f)
        {
            lock (this)
            {
                if (this.connection is CapabilityConnection)
                {
                    CapabilityConnection nk = (CapabilityConnection) this.connection;
                    return this.EvaluateQuery(ConnectionHelper.j(f, nk.Hg()));
                }
                return this.EvaluateQuery(f);
            }
        }

        /// <summary>
        /// Insert, update and delete statements are not inspected; every call reports None.
        /// </summary>
        public virtual IQueryEvaluationResult CanExecuteCUD(SQLQuery f)
        {
            return new QueryEvaluationResult(ResultInfo.None);
        }

        /// <summary>
        /// Resets the per-query state before any predicate reads it. The function-resolver lookups
        /// need currentQuery, and result starts at Complete before any check reports Partial. Only
        /// command type 1 with a parsed select is walked. A null statement gives None, and other
        /// command types or a statement without a select give Complete without inspection.
        /// </summary>
        private IQueryEvaluationResult EvaluateQuery(SQLQuery f)
        {
            this.currentQuery = f;
            this.result = new QueryEvaluationResult(ResultInfo.Complete);
            this.unsupportedNodes = null;
            if (f.GetCommandType() == 1)
            {
                SqlParser query = f.GetQuery();
                if (query.GetStatement() == null)
                {
                    return new QueryEvaluationResult(ResultInfo.None);
                }
                if (query.GetSelect() != null)
                {
                    return this.EvaluateStatement(query.GetSelect());
                }
            }
            return new QueryEvaluationResult(ResultInfo.Complete);
        }

        public IDataConnection GetConnection()
        {
            return this.connection;
        }

        /// <summary>
        /// A formula column passes only if its aggregate name is allowed, the function resolver
        /// finds a real function for it, and every nested formula parameter passes recursively.
        /// Parameters that are not formula columns are not inspected here.
        /// </summary>
        protected internal virtual bool IsColumnSupported(SqlColumn f)
        {
            string name;
            if (f is SqlFormulaColumn)
            {
                name = f.GetColumnName();
                f.GetTableName();
                // Each aggregate name is compared with the column name through UX, and a match
                // whose Allow flag is false rejects the column. For example, SUM(x) with AllowSum
                // false returns false before any resolver lookup. Names not listed fall through to
                // the resolver.
                if ((!this.AllowCount && (StringUtilities.UX("COUNT", name) || StringUtilities.UX("COUNT_BIG", name)))
                    || (!this.AllowAvg && StringUtilities.UX("AVG", name))
                    || (!this.AllowMax && StringUtilities.UX("MAX", name))
                    || (!this.AllowMin && StringUtilities.UX("MIN", name))
                    || (!this.AllowSum && StringUtilities.UX("SUM", name))
                    || (!this.AllowCountDistinct && StringUtilities.UX("COUNT_DISTINCT", name))
                    || (!this.AllowStdev && StringUtilities.UX("STDEV", name))
                    || (!this.AllowStdevp && StringUtilities.UX("STDEVP", name))
                    || (!this.AllowVar && StringUtilities.UX("VAR", name))
                    || (!this.AllowVarp && StringUtilities.UX("VARP", name)))
                {
                    return false;
                }
                if (this.connection != null)
                {
                    // currentQuery must already have been set by EvaluateQuery, because the
                    // resolver is requested for its statement. With no connection or no resolver
                    // the lookup is skipped, and the column is not rejected here.
                    IFunctionResolver resolver = this.connection.GetFunctionResolver(this.currentQuery.GetQuery().GetStatement());
                    if (resolver != null)
                    {
                        IFunction function;
                        try
                        {
                            // A lookup that throws is treated like a missing function, and a
                            // PlaceholderFunction also counts as missing.
                            function = resolver.Lookup(f.GetColumnName(), 2, null);
                        }
                        catch (Exception)
                        {
                            function = null;
                        }
                        if ((function == null) || (function is PlaceholderFunction))
                        {
                            return false;
                        }
                    }
                }
                foreach (SqlExpression expression in ((SqlFormulaColumn) f).GetParameters())
                {
                    if ((expression is SqlFormulaColumn) && !this.IsColumnSupported((SqlFormulaColumn) expression))
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Subquery columns follow AllowSubqueries, and general columns always pass.
                // Constant columns pass only when the connection is a CapabilityConnection whose
                // tZ for SourceResolvesConstantColumns, with default false, is true. Any other
                // column type is rejected.
                if (f is SqlSubQueryColumn)
                {
                    return this.AllowSubqueries;
                }
                if (f is SqlGeneralColumn)
                {
                    return true;
                }
                if (f is SqlConstantColumn)
                {
                    return (this.connection is CapabilityConnection) && ((CapabilityConnection) this.connection).tZ(DbOptions.SourceResolvesConstantColumns, false);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Capability flags are recomputed from the new connection here, before any evaluation. A
        /// connection that is not a CapabilityConnection, including null, leaves every Allow flag
        /// false.
        /// </summary>
        public virtual void SetConnection(IDataConnection f)
        {
            this.connection = f;
            this.LoadCapabilities();
        }

        /// <summary>
        /// A null table passes, which lets statements without a table through. Nested-query tables,
        /// function-valued tables and tables with cross apply are rejected. Any other table passes
        /// unless SqlUtilities.IsNoTable flags its name.
        /// </summary>
        protected internal virtual bool IsTableSupported(SqlTable f)
        {
            if (f == null)
            {
                return true;
            }
            if (f.IsNestedQueryTable())
            {
                return false;
            }
            if (f.IsFunctionValueTable())
            {
                return false;
            }
            if (f.HasCrossApply())
            {
                return false;
            }
            return !SqlUtilities.IsNoTable(f.GetName());
        }

        /// <summary>
        /// Both sides of a SqlCondition are evaluated into separate variables before they are
        /// combined. The right side is therefore still walked, and can still record unsupported
        /// nodes, even when the left side fails.
        /// </summary>
        protected internal virtual bool IsExpressionSupported(SqlExpression f)
        {
            if (f is SqlCondition)
            {
                SqlCondition condition = (SqlCondition) f;
                bool flag = this.IsExpressionSupported(condition.GetLeft());
                bool flag4 = this.IsExpressionSupported(condition.GetRight());
                return (flag && flag4);
            }
            if (f is SqlConditionNot)
            {
                return this.IsExpressionSupported(((SqlConditionNot) f).GetCondition());
            }
            if (f is SqlConditionExists)
            {
                return this.AllowSubqueries;
            }
            // IN (SELECT ...) is rejected outright when the subquery's own table is a nested
            // query. Otherwise it follows AllowSubqueries, like EXISTS.
            if (f is SqlConditionInSelect)
            {
                if (((SqlConditionInSelect) f).GetRightQuery().GetTable().IsNestedQueryTable())
                {
                    return false;
                }
                return this.AllowSubqueries;
            }
            // The operands of a criteria are inspected only in NoFormula mode or when subqueries
            // are disallowed. In every other case the criteria passes unchecked.
            if ((f is SqlCriteria) && (StringUtilities.UX(NoFormulaCapabilityValue, this.CriteriaCapability) || !this.AllowSubqueries))
            {
                SqlCriteria criteria = (SqlCriteria) f;
                bool flag5 = this.IsOperandSupported(criteria.GetLeft());
                bool flag2 = this.IsOperandSupported(criteria.GetRight());
                return (flag5 && flag2);
            }
            return true;
        }

        /// <summary>
        /// In NoFormula mode a formula operand needs a resolvable, non-placeholder function and
        /// parameters that pass IsExpressionSupported. The resolver lookup follows the same failure
        /// rules as in IsColumnSupported.
        /// </summary>
        protected internal virtual bool IsOperandSupported(SqlExpression f)
        {
            if ((f is SqlFormulaColumn) && StringUtilities.UX(NoFormulaCapabilityValue, this.CriteriaCapability))
            {
                SqlFormulaColumn column = (SqlFormulaColumn) f;
                if (this.connection != null)
                {
                    IFunctionResolver resolver = this.connection.GetFunctionResolver(this.currentQuery.GetQuery().GetStatement());
                    if (resolver != null)
                    {
                        IFunction function = null;
                        try
                        {
                            function = resolver.Lookup(column.GetColumnName(), 2, null);
                        }
                        catch (Exception)
                        {
                            function = null;
                        }
                        if ((function == null) || (function is PlaceholderFunction))
                        {
                            return false;
                        }
                    }
                }
                foreach (SqlExpression expression in column.GetParameters())
                {
                    if ((f is SqlFormulaColumn) && !this.IsExpressionSupported(expression))
                    {
                        return false;
                    }
                }
                return true;
            }
            // A subquery operand is recorded as an unsupported node when subqueries are
            // disallowed. This is the only call to AddUnsupportedNode in this class.
            if (f is SqlSubQueryExpression)
            {
                if (!this.AllowSubqueries)
                {
                    this.AddUnsupportedNode(f);
                }
                return this.AllowSubqueries;
            }
            return true;
        }

        /// <summary>
        /// A null HAVING clause passes. A present one needs both AllowHaving and a supported
        /// expression tree.
        /// </summary>
        protected internal virtual bool IsHavingSupported(SqlConditionNode f)
        {
            if (f != null)
            {
                return (this.AllowHaving && this.IsExpressionSupported(f));
            }
            return true;
        }

        /// <summary>
        /// The order, group, limit and offset predicates ignore their argument and depend only on
        /// the matching flag. Being virtual, they can be overridden with finer checks.
        /// </summary>
        protected internal virtual bool IsOrderSpecSupported(SqlOrderSpec f)
        {
            return this.AllowOrderBy;
        }

        protected internal virtual bool IsGroupExpressionSupported(SqlExpression f)
        {
            return this.AllowGroupBy;
        }

        protected internal virtual bool IsLimitSupported(SqlExpression f)
        {
            return this.AllowLimit;
        }

        protected internal virtual bool IsOffsetSupported(SqlExpression f)
        {
            return this.AllowOffset;
        }

        /// <summary>
        /// Maps each join type to its flag. Any type outside the listed cases is rejected.
        /// </summary>
        protected internal virtual bool IsJoinSupported(SqlJoin f)
        {
            switch (f.GetJoinType())
            {
                case JoinType.LEFT:
                    return this.AllowLeftJoins;

                case JoinType.RIGHT:
                    return this.AllowRightJoins;

                case JoinType.FULL:
                    return this.AllowFullJoins;

                case JoinType.INNER:
                    return this.AllowInnerJoins;

                case JoinType.CROSS:
                    return this.AllowCrossJoins;

                case JoinType.NATURAL:
                    return this.AllowNaturalJoins;

                case JoinType.COMMA:
                    return this.AllowCommaJoins;
            }
            return false;
        }

        /// <summary>
        /// Returns false for any connection that is not a CapabilityConnection, including null.
        /// Otherwise its wt answer for the capability name decides.
        /// </summary>
        protected internal virtual bool HasCapability(string f)
        {
            return ((this.connection is CapabilityConnection) && ((CapabilityConnection) this.connection).wt(f));
        }

        protected internal virtual string[] GetSupportedFeatures()
        {
            return ProviderInfo.GetOperators();
        }

        /// <summary>
        /// The list is created lazily and reset to null by EvaluateQuery, so it holds only nodes
        /// from the current query.
        /// </summary>
        protected internal void AddUnsupportedNode(object f)
        {
            if (this.unsupportedNodes == null)
            {
                this.unsupportedNodes = new ItemList<object>();
            }
            this.unsupportedNodes.Add(f);
        }

        private void LoadCapabilities()
        {
            // aggs grants every aggregate flag except AllowCountDistinct, which needs
            // countdistinct itself.
            bool allAggregates = this.HasCapability("aggs");
            this.AllowCount = allAggregates || this.HasCapability("count");
            this.AllowAvg = allAggregates || this.HasCapability("avg");
            this.AllowMax = allAggregates || this.HasCapability("max");
            this.AllowMin = allAggregates || this.HasCapability("min");
            this.AllowSum = allAggregates || this.HasCapability("sum");
            this.AllowCountDistinct = this.HasCapability("countdistinct");
            this.AllowStdev = allAggregates || this.HasCapability("stdev");
            this.AllowStdevp = allAggregates || this.HasCapability("stdevp");
            this.AllowVar = allAggregates || this.HasCapability("var");
            this.AllowVarp = allAggregates || this.HasCapability("varp");
            // joins grants every join kind, but outerjoins grants only left and right joins. For
            // example, a connection with outerjoins but not joins still has AllowFullJoins false
            // unless fulljoins is present.
            bool allJoins = this.HasCapability("joins");
            bool outerJoins = this.HasCapability("outerjoins");
            this.AllowLeftJoins = allJoins || outerJoins || this.HasCapability("leftjoins");
            this.AllowRightJoins = allJoins || outerJoins || this.HasCapability("rightjoins");
            this.AllowFullJoins = allJoins || this.HasCapability("fulljoins");
            this.AllowInnerJoins = allJoins || this.HasCapability("innerjoins");
            this.AllowCrossJoins = allJoins || this.HasCapability("crossjoins");
            this.AllowNaturalJoins = allJoins || this.HasCapability("natualjoins");
            this.AllowCommaJoins = allJoins || this.HasCapability("commajoins");
            // These features have no umbrella capability, so each needs its own name.
            this.AllowSubqueries = this.HasCapability("subqueries");
            this.AllowHaving = this.HasCapability("having");
            this.AllowOrderBy = this.HasCapability("orderby");
            this.AllowGroupBy = this.HasCapability("groupby");
            this.AllowLimit = this.HasCapability("limit");
            this.AllowOffset = this.HasCapability("offset");
            // The criteria mode defaults to Partial. It comes from the CapabilityConnection's tS
            // option when one is available, and otherwise from the provider configuration.
            if (this.connection is CapabilityConnection)
            {
                this.CriteriaCapability = ((CapabilityConnection) this.connection).tS(DbOptions.SQLCapabilityCriteria, PartialCapabilityValue);
                return;
            }
            this.CriteriaCapability = ProviderConfiguration.OptionBuilder.GetConfigAsString(DbOptions.SQLCapabilityCriteria, PartialCapabilityValue);
        }

        /// <summary>
        /// These are the criteria mode strings compared with CriteriaCapability. Partial reports
        /// any WHERE clause as Partial, NoFormula makes operands get checked, and other values
        /// leave IsExpressionSupported to decide alone.
        /// </summary>
        public static string FullCapabilityValue = "Full";
        public static string PartialCapabilityValue = "Partial";
        public static string NoFormulaCapabilityValue = "NoFormula";
        /// <summary>
        /// Every Allow flag stays false until SetConnection runs LoadCapabilities.
        /// </summary>
        protected bool AllowCount;
        protected bool AllowAvg;
        protected bool AllowMax;
        protected bool AllowMin;
        protected bool AllowSum;
        protected bool AllowCountDistinct;
        protected bool AllowStdev;
        protected bool AllowStdevp;
        protected bool AllowVar;
        protected bool AllowVarp;
        protected bool AllowLeftJoins;
        protected bool AllowRightJoins;
        protected bool AllowFullJoins;
        protected bool AllowInnerJoins;
        protected bool AllowCrossJoins;
        protected bool AllowNaturalJoins;
        protected bool AllowCommaJoins;
        protected bool AllowSubqueries;
        protected bool AllowHaving;
        protected bool AllowOrderBy;
        protected bool AllowGroupBy;
        protected bool AllowLimit;
        protected bool AllowOffset;
        /// <summary>
        /// Holds whatever the option source returned, and stays null until LoadCapabilities runs.
        /// </summary>
        protected string CriteriaCapability;
        protected IDataConnection connection;
        /// <summary>
        /// Set for each evaluation, and read by the function-resolver lookups.
        /// </summary>
        protected SQLQuery currentQuery;
        /// <summary>
        /// Replaced by EvaluateQuery for each query and returned by EvaluateStatement.
        /// </summary>
        private QueryEvaluationResult result;
        private ItemList<object> unsupportedNodes;
        private KeyValueMap<object, object> executionTips;
    }
}
