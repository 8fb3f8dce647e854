namespace bj220w
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Binds the column references of one SELECT statement to their tables and builds the
    /// expression trees used to check and run it. Bound columns are kept in columnMap, keyed by
    /// table and column name. That map is merged with the parent binder's map and validated in xH.
    /// </summary>
    internal class SelectBinder : NuX<NOV>
    {
        private NNO queryContext;

        private SelectBinder.CM columnMap = new SelectBinder.CM();

        /// <summary>
        /// Set by BindGroupByOrderBy. It is true when ORDER BY cannot be folded into GROUP BY and
        /// has to be applied as a separate step. It is passed to the collector together with the
        /// column map.
        /// </summary>
        private bool orderingSeparate = false;

        internal SelectBinder(NOV owner, NNO context, EvdeFen.Sql.SqlStatement statement, NuX<NOV> parent) : base(owner, statement, parent)
        {
            // G() runs before queryContext is assigned, so nothing it triggers can rely on
            // queryContext being set yet.
            G();
            queryContext = context;
        }

        /// <summary>
        /// Matches the name against the known aggregate names and the internal pivot-aggregation
        /// marker. BuildColumnNode uppercases the name before calling this.
        /// </summary>
        public static bool L(string name)
        {
            return NameHelper.X(name, NVh.n) || NameHelper.X(name, NVh.x) || NameHelper.X(name, NVh.U) || NameHelper.X(name, NVh.o) || NameHelper.X(name, NVh.k) || NameHelper.X(name, NVh.L) || NameHelper.X(name, NVh.t) || NameHelper.X(name, NVh.c) || NameHelper.X(name, NVh.W) || NameHelper.X(name, NVh.v) || NameHelper.X(name, NVh.A) || NameHelper.X(name, "_@@@PIVOT_AGGREGATION@@@_");
        }

        public static bool w(string name)
        {
            return NameHelper.X(name, "TumblingWindow") || NameHelper.X(name, "HoppingWindow") || NameHelper.X(name, "_ROW_NUMBER_");
        }

        /// <summary>
        /// Holds only for a function-valued table whose name matches "NativeQuery".
        /// </summary>
        public static bool r(EvdeFen.Sql.SqlTable table)
        {
            return table.IsFunctionValueTable() && NameHelper.X(table.GetName(), "NativeQuery");
        }

        /// <summary>
        /// Always throws. The " for '...'" suffix is added only when the table and its full name
        /// are both non-null.
        /// </summary>
        public static void X(string columnName, EvdeFen.Sql.SqlTable table)
        {
            throw new System.Exception("Ambiguous column name '" + columnName + "' " + (table == null || table.GetFullName() == null ? "" : " for '" + table.GetFullName() + "'"));
        }

        /// <summary>
        /// Walks up to the outermost node so the message names the whole clause rather than the
        /// inner sub-expression. A null node, or a node with no parent, leaves clause null, which
        /// throws a NullReferenceException on Mo().
        /// </summary>
        private static void ThrowWildcardNotAllowed(QueryColumnNode node)
        {
            IExpressionNode clause = node == null ? null : node.Mv();
            if (clause != null)
            {
                while (clause.Mv() != null)
                {
                    clause = clause.Mv();
                }
            }

            throw new System.Exception("* cannot be put into clause " + clause.Mo());
        }

        /// <summary>
        /// Like the wildcard error, this reports the outermost enclosing clause. With no parent,
        /// the message carries only the column name, and ".." stands in when the node is null.
        /// </summary>
        private static void ThrowUnknownColumn(QueryColumnNode node, System.Exception inner)
        {
            string columnName = node == null ? ".." : node.qP();
            IExpressionNode clause = node == null ? null : node.Mv();
            if (clause != null)
            {
                while (clause.Mv() != null)
                {
                    clause = clause.Mv();
                }

                throw new System.Exception("Unknown column name '" + columnName + "'in " + clause.Mo(), inner);
            }
            else
            {
                throw new System.Exception("Unknown column name '" + columnName + "'", inner);
            }
        }

        /// <summary>
        /// An empty expressionText means the offending node is itself the top-level expression, so
        /// only the column text is reported. Otherwise the enclosing expression is named.
        /// </summary>
        private static void ThrowNotInGroupBy(string columnText, string expressionText, string clauseName)
        {
            TextBuilder message = new TextBuilder();
            if (expressionText.Length == 0)
            {
                message.WH("Column or expression '").WH(columnText);
            }
            else
            {
                message.WH("Expression '").WH(expressionText);
            }

            message.WH("' is invalid in the ").WH(clauseName).WH(" clause because it is not contained in either an aggregate function or the GROUP BY clause.");
            throw new System.Exception(message.ToString());
        }

        /// <summary>
        /// Folds this binder's columns (source) into the parent binder's map (target). Parent
        /// references of the form table.column are linked to the matching child columns. A parent
        /// "*" is replaced by one entry per child column group. The child's Me() columns are then
        /// copied into the parent. A top-level binder has no parent map and skips all of this.
        /// </summary>
        private void MergeParentColumns(SelectBinder.CM target, SelectBinder.CM source, int depth)
        {
            if (target == null)
            {
                return;
            }

            // The target's nodes are copied into a separate list first, because the loop below
            // adds to and removes from target.
            VBA<QueryColumnNode> pending = new VBA<QueryColumnNode>();
            foreach (SelectBinder.CM.CF entry in target.Values)
            {
                using (SnapshotEnumerator<QueryColumnNode> entryNodes = entry.O().X())
                {
                    while (entryNodes.MoveNext())
                    {
                        QueryColumnNode node = entryNodes.get_Current();
                        pending.Add(node);
                    }
                }
            }

            using (SnapshotEnumerator<QueryColumnNode> pendingNodes = pending.X())
            {
                while (pendingNodes.MoveNext())
                {
                    QueryColumnNode node = pendingNodes.get_Current();
                    string columnName = node.qP();
                    string tableName = node.qs().GetName();
                    // Wildcard expansion: for each child column group, the first non-Me candidate
                    // is inserted where the "*" sat. Positions count upward from the wildcard's
                    // own position, so a "*" at 9999 followed by three groups gives 9999, 10000
                    // and 10001.
                    if (columnName.Equals("*"))
                    {
                        int position = node.Mf();
                        foreach (SelectBinder.CM.CF sourceEntry in source.Values)
                        {
                            // If more than one non-Me node shares a key, the child column cannot
                            // be picked unambiguously, and this throws.
                            if (sourceEntry.y())
                            {
                                X(node.qP(), node.qs());
                            }

                            // The wildcard node is removed before its replacements are added. Its
                            // position was read once before the loop, before the removal.
                            target.Q(node);
                            using (SnapshotEnumerator<QueryColumnNode> candidates = sourceEntry.O().X())
                            {
                                while (candidates.MoveNext())
                                {
                                    QueryColumnNode candidate = candidates.get_Current();
                                    if (candidate.Me())
                                    {
                                        continue;
                                    }

                                    target.p(candidate.qT(), position++, candidate);
                                    break;
                                }
                            }
                        }

                        continue;
                    }

                    // The key has the same "table.column" shape that CM.MakeKey builds, so lookups
                    // hit the entries created by CM.p.
                    string key = tableName + "." + columnName;
                    if (source.ContainsKey(key))
                    {
                        SelectBinder.CM.CF sourceEntry = source.MT(key);
                        if (sourceEntry.y())
                        {
                            X(node.qP(), node.qs());
                        }

                        using (SnapshotEnumerator<QueryColumnNode> candidates = sourceEntry.O().X())
                        {
                            while (candidates.MoveNext())
                            {
                                QueryColumnNode candidate = candidates.get_Current();
                                if (candidate.Me())
                                {
                                    continue;
                                }

                                // Links every non-Me child candidate to the parent reference. This
                                // runs only after the ambiguity check has passed.
                                node.Mk(candidate);
                            }
                        }
                    }
                }
            }

            // Every Me() column of the child is carried into the parent with position -1, so CM
            // assigns it a position through ResolvePosition.
            foreach (SelectBinder.CM.CF sourceEntry in source.Values)
            {
                using (SnapshotEnumerator<QueryColumnNode> candidates = sourceEntry.O().X())
                {
                    while (candidates.MoveNext())
                    {
                        QueryColumnNode candidate = candidates.get_Current();
                        if (!candidate.Me())
                        {
                            continue;
                        }

                        target.p(candidate.qT(), -1, candidate);
                    }
                }
            }
        }

        /// <summary>
        /// Only nodes that already have a table may enter the map. The key depends on the table
        /// name.
        /// </summary>
        private void RegisterColumn(QueryColumnNode node)
        {
            NVV.y(node.qs() != null);
            columnMap.p(this.X(), -1, node);
        }

        /// <summary>
        /// Binds one column reference to a table from tables and registers it. An unqualified
        /// column gets the only table when there is one. When there are several, a "*" is expanded
        /// per table, and any other column is resolved through d().AM(). An empty table list always
        /// throws as an unknown column.
        /// </summary>
        protected void r(QueryColumnNode node, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            NVV.y(node != null);
            // A node must either report MB() or carry a non-empty column name.
            NVV.y(node.MB() || !NameHelper.V(node.qP()));
            EvdeFen.Sql.SqlTable table = node.qs();
            if (table == null)
            {
                string columnName = node.qP();
                if (tables.cR() == 0)
                {
                    ThrowUnknownColumn(node, null);
                }

                // The cast to VZR assumes every QueryColumnNode reaching this point is also a VZR. MP() on it
                // exempts the node from multi-table resolution.
                if (tables.cR() > 1 && !((VZR)node).MP())
                {
                    // An unqualified "*" over several tables is copied once for each underlying
                    // table, nested joins included (see N). The original node is never registered
                    // itself.
                    if (TextHelper.Q(columnName, "*"))
                    {
                        using (SnapshotEnumerator<EvdeFen.Sql.SqlTable> sources = tables.X())
                        {
                            while (sources.MoveNext())
                            {
                                EvdeFen.Sql.SqlTable source = sources.get_Current();
                                VBA<EvdeFen.Sql.SqlTable> expanded = N(source);
                                using (SnapshotEnumerator<EvdeFen.Sql.SqlTable> expandedTables = expanded.X())
                                {
                                    while (expandedTables.MoveNext())
                                    {
                                        EvdeFen.Sql.SqlTable expandedTable = expandedTables.get_Current();
                                        QueryColumnNode copy = node.qI();
                                        copy.MP(expandedTable);
                                        RegisterColumn(copy);
                                    }
                                }
                            }
                        }

                        return;
                    }

                    // Nothing resolved among several tables means the column is ambiguous. X
                    // always throws, so the line after it runs only when the table was found.
                    table = this.d().AM();
                    if (table == null)
                    {
                        X(columnName, null);
                    }

                    node.MP(table);
                }
                else
                {
                    table = tables.uH(0);
                    node.MP(table);
                }
            }

            RegisterColumn(node);
        }

        /// <summary>
        /// Flattens a join chain depth-first. Tables joined later are added before the current one.
        /// A nested join is recursed into, and a derived table (one with a query) is added as a
        /// single entry.
        /// </summary>
        private static void CollectJoinedTables(VBA<EvdeFen.Sql.SqlTable> tables, EvdeFen.Sql.SqlTable table)
        {
            if (table.HasJoin())
            {
                CollectJoinedTables(tables, table.GetJoin().GetTable());
            }

            EvdeFen.Sql.SqlTable nested = table.GetNestedJoin();
            EvdeFen.Sql.SqlQueryStatement query = table.GetQuery();
            if (nested == null && query == null)
            {
                tables.Add(table);
            }
            else if (nested != null)
            {
                CollectJoinedTables(tables, nested);
            }
            else
            {
                tables.Add(table);
            }
        }

        /// <summary>
        /// Returns the base tables behind one FROM entry: the flattened nested join, or the table
        /// itself. Cross-apply pseudo tables follow, in chain order.
        /// </summary>
        public static VBA<EvdeFen.Sql.SqlTable> N(EvdeFen.Sql.SqlTable table)
        {
            VBA<EvdeFen.Sql.SqlTable> tables = new VBA<EvdeFen.Sql.SqlTable>();
            if (table.GetNestedJoin() != null)
            {
                CollectJoinedTables(tables, table.GetNestedJoin());
            }
            else
            {
                tables.Add(table);
            }

            EvdeFen.Sql.SqlCrossApply crossApply = table.GetCrossApply();
            while (crossApply != null)
            {
                tables.Add(crossApply.GetPseudoTable());
                crossApply = crossApply.GetCrossApply();
            }

            return tables;
        }

        /// <summary>
        /// Turns a select-list column or function call into a node. Aggregates, pivot/unpivot
        /// markers, DISTINCT, the special VZT/NjZ names, server-side functions, window functions
        /// and local functions each get their own node type. Parameters are built at the end,
        /// except on the early NuD returns.
        /// </summary>
        private VZR BuildColumnNode(EvdeFen.Sql.SqlColumn column, IExpressionNode parent, bool inHaving, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            if (column is EvdeFen.Sql.SqlFormulaColumn)
            {
                EvdeFen.Sql.SqlFormulaColumn formulaColumn = (EvdeFen.Sql.SqlFormulaColumn)column;
                VZR node = null;
                string functionName = formulaColumn.GetColumnName();
                if (functionName != null)
                {
                    functionName = functionName.ToUpper();
                }

                bool detachParameters = false;
                if (L(functionName))
                {
                    // An aggregate directly under another aggregate is rejected, for example
                    // SUM(COUNT(x)).
                    if (parent != null && parent.Mc())
                    {
                        throw new System.Exception("Cannot perform an aggregate function on an expression containing an aggregate");
                    }

                    if (functionName.StartsWith("_@@@PIVOT_AGGREGATION@@@_"))
                    {
                        node = new NyN(formulaColumn, parent);
                    }
                    else
                    {
                        node = new VZB(formulaColumn, parent);
                    }
                }
                else
                {
                    if (NameHelper.X(functionName, "_@@@UNPIVOT@@@_"))
                    {
                        node = new NRW(formulaColumn, parent, tables);
                    }
                    else if (NameHelper.X(functionName, "_@@@PIVOT@@@_"))
                    {
                        node = new NyV(formulaColumn, parent, tables);
                    }
                    else if (NameHelper.X(functionName, "DISTINCT"))
                    {
                        node = new NVX(formulaColumn, parent);
                    }
                    else if (NameHelper.X(functionName, VZT.K))
                    {
                        node = new VZT(functionName, parent);
                    }
                    else if (NameHelper.X(functionName, NjZ.H))
                    {
                        node = new NjZ(functionName, parent, this.d());
                    }
                    else
                    {
                        Xp provider = this.d().AB();
                        EvdeFen.Sql.IFunctionResolver resolver = provider.GetFunctionResolver(i());
                        EvdeFen.Sql.IFunction function = resolver.ResolveFunction(formulaColumn);
                        NVV.y(function != null);
                        bool evaluateLocally = false;
                        // A server-side function can be sent to the server only if all of its
                        // column parameters come from one table. Parameter nodes are built here
                        // only to collect their tables. They are discarded afterwards, and the NuD
                        // return skips the parameter loop below.
                        if (function != null && function.IsServerSideFunction())
                        {
                            NjI<string, EvdeFen.Sql.SqlTable> referencedTables = new NjI<string, EvdeFen.Sql.SqlTable>();
                            foreach (EvdeFen.Sql.SqlExpression parameter in formulaColumn.GetParameters())
                            {
                                VZR parameterNode = BuildExpressionNode(parameter, formulaColumn.GetAlias(), null, null, inHaving, tables);
                                CollectReferencedTables(parameterNode, referencedTables);
                            }

                            if (referencedTables.N() == 1)
                            {
                                EvdeFen.Sql.SqlTable targetTable = null;
                                foreach (EvdeFen.Sql.SqlTable referencedTable in referencedTables.p())
                                {
                                    targetTable = referencedTable;
                                    break;
                                }

                                return new NuD(formulaColumn, parent, targetTable);
                            }

                            // A parameter list with no table references is also sent to the
                            // server, but only when the query reads from exactly one table.
                            if (referencedTables.N() == 0 && tables.cR() == 1)
                            {
                                EvdeFen.Sql.SqlTable targetTable = tables.uH(0);
                                return new NuD(formulaColumn, parent, targetTable);
                            }

                            // Otherwise the call falls back to a local function of the same name.
                            // Any error from Lookup counts as not found. The local function must
                            // accept the actual argument count; for example, min 1 and max 2
                            // accept 1 or 2 parameters. If it does not, the statement is refused.
                            EvdeFen.Sql.IFunction localFunction = null;
                            try
                            {
                                localFunction = resolver.Lookup(functionName, 1, null);
                            }
                            catch (System.Exception)
                            {
                            }

                            int parameterCount = formulaColumn.GetParameters().Size();
                            if (!(localFunction != null && localFunction.GetMinArgs() <= parameterCount && !(localFunction.GetMaxArgs() < parameterCount)))
                            {
                                throw new System.Exception("Statement clause with server-side function is not supported: " + EvdeFen.Sql.SqlBuilder.CreateBuilder().BuildExpr(formulaColumn));
                            }

                            evaluateLocally = true;
                        }
                        else if (w(functionName))
                        {
                            node = NRm.F(formulaColumn, parent);
                            formulaColumn = ((NRm)node).y();
                        }

                        if (!evaluateLocally)
                        {
                            // Inside an aggregate, a VZT node, or a Me, GROUP BY, ORDER BY or Mq
                            // context, the function is always evaluated locally.
                            evaluateLocally = parent != null && (parent is VZT || parent.Mc() || parent.Me() || parent.MM() || parent.Mq());
                        }

                        if (evaluateLocally)
                        {
                            if (w(functionName))
                            {
                                node = NRm.F(formulaColumn, parent);
                                formulaColumn = ((NRm)node).y();
                            }
                            else
                            {
                                EvdeFen.Sql.IFormula formula = DB.y.Build(formulaColumn);
                                EvdeFen.Sql.FormulaEvaluationContext evaluationContext = provider.Bu();
                                node = new Nyu(formulaColumn, formula, functionName, parent, evaluationContext);
                            }
                        }
                        else
                        {
                            // A server-evaluated function keeps its parameters as children but
                            // gives them no parent (detachParameters), so they are not treated as
                            // context for local evaluation.
                            node = new VZA(functionName, parent);
                            detachParameters = true;
                        }
                    }
                }

                foreach (EvdeFen.Sql.SqlExpression parameter in formulaColumn.GetParameters())
                {
                    IExpressionNode parameterNode = BuildExpressionNode(parameter, formulaColumn.GetAlias(), detachParameters ? null : (IExpressionNode)node, null, inHaving, tables);
                    node.eM(null, parameterNode);
                }

                return node;
            }
            else
            {
                EvdeFen.Sql.SqlExpression expression = column.GetExpr();
                if (expression != null)
                {
                    return BuildExpressionNode(expression, column.GetAlias(), parent, null, inHaving, tables);
                }
                else if (column is EvdeFen.Sql.SqlGeneralColumn)
                {
                    // A wildcard over a table whose alias starts with the internal "mq1234567890"
                    // prefix becomes a CL placeholder at position 0 instead of a normal column
                    // node.
                    if (column is EvdeFen.Sql.SqlWildcardColumn && column.GetTable() != null && column.GetTable().GetAlias() != null && column.GetTable().GetAlias().StartsWith("mq1234567890"))
                    {
                        return new SelectBinder.CL(0, column.GetColumnName(), column.GetTable());
                    }
                    else
                    {
                        return new NjB(column, parent, column.GetTable());
                    }
                }
                else
                {
                    throw new System.Exception("Not supported clause: " + column.GetColumnName());
                }
            }
        }

        /// <summary>
        /// Gathers, by uppercased alias, the tables referenced anywhere under node. Aliases
        /// differing only in case count as one table. Tables without an alias, or with the Njg.Q
        /// alias, are ignored, so they never count toward a single-table match.
        /// </summary>
        private void CollectReferencedTables(IExpressionNode node, NjI<string, EvdeFen.Sql.SqlTable> referencedTables)
        {
            if (node.Mg() != null)
            {
                using (SnapshotEnumerator<VZR> children = node.Mg().X())
                {
                    while (children.MoveNext())
                    {
                        VZR child = children.get_Current();
                        CollectReferencedTables(child, referencedTables);
                    }
                }
            }

            if (node is QueryColumnNode)
            {
                EvdeFen.Sql.SqlTable table = ((QueryColumnNode)node).qs();
                if (table != null)
                {
                    string alias = table.GetAlias();
                    if (alias == null || TextHelper.Q(alias, Njg.Q))
                    {
                        return;
                    }

                    referencedTables.eZ(alias.ToUpper(), table);
                }
            }
        }

        private VZR BuildConditionNode(EvdeFen.Sql.SqlConditionNode condition, string alias, IExpressionNode parent, EvdeFen.Sql.SqlJoin join, bool inHaving, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            if (condition is EvdeFen.Sql.SqlCondition)
            {
                Njy conditionNode = new Njy((EvdeFen.Sql.SqlCondition)condition, parent, join, inHaving);
                conditionNode.i(BuildExpressionNode(((EvdeFen.Sql.SqlCondition)condition).GetLeft(), null, conditionNode, null, inHaving, tables));
                conditionNode.G(BuildExpressionNode(((EvdeFen.Sql.SqlCondition)condition).GetRight(), null, conditionNode, null, inHaving, tables));
                return conditionNode;
            }
            else if (condition is EvdeFen.Sql.SqlCriteria)
            {
                NjD criteriaNode = new NjD((EvdeFen.Sql.SqlCriteria)condition, parent, join, inHaving);
                EvdeFen.Sql.SqlExpression left = ((EvdeFen.Sql.SqlCriteria)condition).GetLeft();
                EvdeFen.Sql.SqlExpression right = ((EvdeFen.Sql.SqlCriteria)condition).GetRight();
                // A criteria node with one side missing gets a boolean true in its place, so both
                // children always exist. When both sides are missing, both stay null and
                // BuildExpressionNode turns each into a NULL value.
                if (left == null && right != null)
                {
                    left = new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.BOOLEAN, "true");
                }

                if (right == null && left != null)
                {
                    right = new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.BOOLEAN, "true");
                }

                VZR leftNode = BuildExpressionNode(left, null, criteriaNode, null, inHaving, tables);
                VZR rightNode = BuildExpressionNode(right, null, criteriaNode, null, inHaving, tables);
                criteriaNode.i(leftNode);
                criteriaNode.G(rightNode);
                return criteriaNode;
            }
            else if (condition is EvdeFen.Sql.SqlConditionNot)
            {
                NOL notNode = new NOL((EvdeFen.Sql.SqlConditionNot)condition, parent, join, inHaving);
                notNode.eM(null, BuildExpressionNode(((EvdeFen.Sql.SqlConditionNot)condition).GetCondition(), null, notNode, join, inHaving, tables));
                return notNode;
            }
            else if (condition is EvdeFen.Sql.SqlConditionExists)
            {
                EvdeFen.Sql.SqlQueryStatement subQuery = ((EvdeFen.Sql.SqlConditionExists)condition).GetSubQuery();
                VBA<OuterColumnReference> outerReferences = ResolveOuterReferences(subQuery, tables);
                EvdeFen.Sql.SqlSubQueryExpression subQueryExpression = new EvdeFen.Sql.SqlSubQueryExpression(subQuery);
                VZR existsNode = new NNL(outerReferences, subQueryExpression, alias, parent, inHaving, queryContext, this.d());
                return existsNode;
            }
            else
            {
                throw new System.Exception("Expression is not supported by condition clause: " + condition.ToString());
            }
        }

        /// <summary>
        /// Binds the subquery in its own binder, with no parent, and collects its column
        /// references. It then returns the references that point at outer tables. An outer table is
        /// skipped when the subquery has its own table with the same alias (case-insensitive) and
        /// the same name, because that inner table shadows the outer one.
        /// </summary>
        private VBA<OuterColumnReference> ResolveOuterReferences(EvdeFen.Sql.SqlQueryStatement subQuery, VBA<EvdeFen.Sql.SqlTable> outerTables)
        {
            SelectBinder subQueryBinder = new SelectBinder(this.d(), queryContext, subQuery, null);
            Njj collector = new ExpressionAnalyzer(this.d());
            subQueryBinder.i(collector);
            NjI<string, EvdeFen.Sql.SqlTable> innerTables = new NjI<string, EvdeFen.Sql.SqlTable>();
            EvdeFen.Sql.SqlTable table = subQuery.GetTable();
            // Only the subquery's top-level join chain is scanned for aliases. Nested joins inside
            // it are not.
            while (table != null)
            {
                string alias = table.GetAlias();
                if (!NameHelper.V(alias))
                {
                    innerTables.eZ(table.GetAlias().ToLower(), table);
                }

                table = table.GetJoin() == null ? null : table.GetJoin().GetTable();
            }

            VBA<OuterColumnReference> outerReferences = new VBA<OuterColumnReference>();
            using (SnapshotEnumerator<EvdeFen.Sql.SqlTable> outer = outerTables.X())
            {
                while (outer.MoveNext())
                {
                    EvdeFen.Sql.SqlTable outerTable = outer.get_Current();
                    string alias = outerTable.GetAlias();
                    if (!NameHelper.V(alias))
                    {
                        alias = alias.ToLower();
                    }

                    if (innerTables.ContainsKey(alias))
                    {
                        table = innerTables.F(alias);
                        if (NameHelper.X(outerTable.GetName(), table.GetName()))
                        {
                            continue;
                        }
                    }

                    // The original outer alias, not the lowercased one, is passed to the
                    // collector.
                    VBA<QueryColumnNode> references = collector.MM(outerTable.GetAlias());
                    using (SnapshotEnumerator<QueryColumnNode> referenceNodes = references.X())
                    {
                        while (referenceNodes.MoveNext())
                        {
                            QueryColumnNode reference = referenceNodes.get_Current();
                            outerReferences.Add(new OuterColumnReference(reference));
                        }
                    }
                }
            }

            return outerReferences;
        }

        /// <summary>
        /// A null expression is treated as a SQL NULL literal, so callers may pass sides that are
        /// absent.
        /// </summary>
        private VZR BuildExpressionNode(EvdeFen.Sql.SqlExpression expression, string alias, IExpressionNode parent, EvdeFen.Sql.SqlJoin join, bool inHaving, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            if (expression == null)
            {
                expression = new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValue.GetNullValueInstance());
            }

            if (expression is EvdeFen.Sql.SqlColumn)
            {
                return BuildColumnNode((EvdeFen.Sql.SqlColumn)expression, parent, inHaving, tables);
            }

            if (expression is EvdeFen.Sql.SqlConditionNode)
            {
                return BuildConditionNode((EvdeFen.Sql.SqlConditionNode)expression, alias, parent, join, inHaving, tables);
            }

            if (expression is EvdeFen.Sql.SqlValueExpression)
            {
                return new NNI((EvdeFen.Sql.SqlValueExpression)expression, parent, alias);
            }

            if (expression is EvdeFen.Sql.SqlSubQueryExpression)
            {
                EvdeFen.Sql.SqlQueryStatement query = ((EvdeFen.Sql.SqlSubQueryExpression)expression).GetQuery();
                if (query is EvdeFen.Sql.SqlSelectStatement)
                {
                    // A subquery compared as a row value (NjD reporting J()) becomes a
                    // single-column node when it has one column, and a multi-column node
                    // otherwise. It is not checked for outer references.
                    bool rowValueComparison = parent != null && (parent is NjD) && ((NjD)parent).J();
                    if (rowValueComparison)
                    {
                        int columnCount = ((EvdeFen.Sql.SqlSelectStatement)query).GetColumns().Size();
                        if (columnCount == 1)
                        {
                            return new Nuu((EvdeFen.Sql.SqlSubQueryExpression)expression, alias, parent, inHaving, queryContext, this.d());
                        }

                        return new NuR((EvdeFen.Sql.SqlSubQueryExpression)expression, alias, parent, inHaving, queryContext, this.d(), columnCount);
                    }

                    VBA<OuterColumnReference> outerReferences = ResolveOuterReferences(query, tables);
                    // Uncorrelated subqueries get UncorrelatedSubquery. Correlated ones get CorrelatedSubquery, whose first flag
                    // is true unless the subquery is the top-level expression.
                    if (outerReferences == null || outerReferences.cR() == 0)
                    {
                        return new UncorrelatedSubquery((EvdeFen.Sql.SqlSubQueryExpression)expression, alias, parent, inHaving, queryContext, this.d());
                    }

                    bool isTopLevel = parent == null;
                    VZR subQueryNode = new CorrelatedSubquery(!isTopLevel, outerReferences, (EvdeFen.Sql.SqlSubQueryExpression)expression, alias, parent, inHaving, queryContext, this.d());
                    return subQueryNode;
                }
            }

            if (expression is EvdeFen.Sql.SqlExpressionList)
            {
                return BuildExpressionListNode((EvdeFen.Sql.SqlExpressionList)expression, alias, parent, join, inHaving, tables);
            }

            // A subquery that is not a SELECT falls through to here and is rejected.
            throw new System.Exception("Expression is not supported: " + expression.ToString());
        }

        private VZR BuildExpressionListNode(EvdeFen.Sql.SqlExpressionList list, string alias, IExpressionNode parent, EvdeFen.Sql.SqlJoin join, bool inHaving, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            EvdeFen.Sql.SqlExpression[] expressions = list.GetExprList();
            Nug listNode = new Nug(parent);
            foreach (EvdeFen.Sql.SqlExpression item in expressions)
            {
                listNode.eM(null, BuildExpressionNode(item, alias, listNode, join, inHaving, tables));
            }

            listNode.K();
            return listNode;
        }

        /// <summary>
        /// Returns the column references under node, depth-first with children first. EXISTS nodes
        /// are not descended into as columns. When selectColumns is given, ORDER BY positions and
        /// names that match select-list aliases are replaced by the select-list expression. The
        /// replacement is then rescanned with no select list, so an alias cannot resolve again.
        /// </summary>
        protected VBA<QueryColumnNode> F(IExpressionNode node, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns, EvdeFen.Sql.SqlJoin join, bool inHaving, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            VBA<QueryColumnNode> result = new VBA<QueryColumnNode>();
            if (node == null)
            {
                return result;
            }

            VBA<VZR> childNodes = node.Mg();
            if (childNodes != null)
            {
                VZR[] children = childNodes.G(typeof(VZR));
                foreach (VZR child in children)
                {
                    result.Q(F(child, selectColumns, join, inHaving, tables));
                }
            }

            if (!(node is QueryColumnNode) || node is NNL)
            {
                return result;
            }

            QueryColumnNode columnNode = (QueryColumnNode)node;
            int position = -1;
            if (columnNode.Mq())
            {
                // ORDER BY positions are 1-based. "2" selects select-list index 1. "0", or a
                // number above the select-list size, throws.
                position = ParsePosition(columnNode.MA());
                if (position >= 0)
                {
                    if (position == 0 || position > selectColumns.Size())
                    {
                        throw new System.Exception("The ORDER BY position number " + position + " is out of range of the number of items in the select list.");
                    }

                    position--;
                }
            }

            // Alias lookup applies only in ORDER BY, GROUP BY and Mx (HAVING) contexts. It runs
            // only when no numeric position was found.
            if (position < 0 && (columnNode.Mq() || columnNode.MM() || columnNode.Mx()))
            {
                position = FindSelectColumnIndex(columnNode, selectColumns);
            }

            if (position >= 0)
            {
                EvdeFen.Sql.SqlColumn selectColumn = selectColumns.Get(position);
                IExpressionNode parent = node.Mv();
                VZR replacement = BuildExpressionNode((EvdeFen.Sql.SqlExpression)selectColumn, selectColumn.GetAlias(), parent, join, inHaving, tables);
                if (parent != null)
                {
                    // The replacement takes the reference's place in the tree. A reference with no
                    // parent is only rescanned, never attached.
                    parent.eM(columnNode, replacement);
                }

                return F(replacement, null, join, inHaving, tables);
            }
            else
            {
                result.Add(columnNode);
            }

            return result;
        }

        private EvdeFen.Sql.SqlTable ResolveImplicitJoins(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.SqlTable table)
        {
            return xj(statement, table);
        }

        private void BindGroupAndOrder(EvdeFen.Sql.SqlStatement statement, VBA<EvdeFen.Sql.SqlTable> tables, Njj collector)
        {
            orderingSeparate = BindGroupByOrderBy(GetGroupBy(statement), GetOrderBy(statement), tables, GetSelectColumns(statement), collector);
        }

        private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> GetGroupBy(EvdeFen.Sql.SqlStatement statement)
        {
            return Dl(statement);
        }

        private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec> GetOrderBy(EvdeFen.Sql.SqlStatement statement)
        {
            return Dn(statement);
        }

        private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> GetSelectColumns(EvdeFen.Sql.SqlStatement statement)
        {
            return Dk(statement);
        }

        private void BindHaving(EvdeFen.Sql.SqlStatement statement, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            xf(statement, tables);
        }

        private void ApplyPaging(EvdeFen.Sql.SqlStatement statement, Njj collector)
        {
            xR(statement, collector);
        }

        private void BindJoins(VBA<EvdeFen.Sql.SqlTable> tables)
        {
            if (tables.cR() > 0)
            {
                DY(tables);
            }
        }

        private void BindDerivedTables(Njj collector, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            z(collector, tables);
        }

        private void BindSelectColumns(EvdeFen.Sql.SqlStatement statement, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            xW(statement.GetColumns(), tables);
        }

        /// <summary>
        /// Finds the select-list item whose alias equals the reference name. For a qualified
        /// reference, an item whose own table alias is the same wins at once, and an item under
        /// another alias is skipped. Two other matches make the reference ambiguous. Returns -1
        /// when nothing matches.
        /// </summary>
        private int FindSelectColumnIndex(QueryColumnNode node, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns)
        {
            if (selectColumns == null)
            {
                return -1;
            }

            string name = node.MA();
            EvdeFen.Sql.SqlTable table = node.qs();
            string tableAlias = table == null ? null : table.GetAlias();
            int index = -1;
            int match = -1;
            foreach (EvdeFen.Sql.SqlColumn selectColumn in selectColumns)
            {
                index++;
                if (NameHelper.X(name, selectColumn.GetAlias()))
                {
                    if (tableAlias != null)
                    {
                        EvdeFen.Sql.SqlTable columnTable = selectColumn.GetTable();
                        if (columnTable != null)
                        {
                            string columnTableAlias = columnTable.GetAlias();
                            if (!NameHelper.V(columnTableAlias))
                            {
                                if (NameHelper.X(columnTableAlias, tableAlias))
                                {
                                    return index;
                                }

                                continue;
                            }
                        }
                    }

                    if (match >= 0)
                    {
                        X(name, table);
                    }

                    match = index;
                }
            }

            return match;
        }

        /// <summary>
        /// Builds the ORDER BY and GROUP BY trees and binds their columns. Returns true when ORDER
        /// BY has to run as its own step: either it contains an aggregate, or some ORDER BY item
        /// has no equal GROUP BY item. Otherwise the ORDER BY items are folded into the GROUP BY
        /// node and removed from ORDER BY.
        /// </summary>
        private bool BindGroupByOrderBy(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> groupBy, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec> orderBy, VBA<EvdeFen.Sql.SqlTable> tables, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns, Njj collector)
        {
            if ((groupBy == null || groupBy.Size() == 0) && (orderBy == null || orderBy.Size() == 0))
            {
                return false;
            }

            VBA<QueryColumnNode> orderColumns = null;
            OrderGroupNode orderNode = null;
            NjI<IExpressionNode, EvdeFen.Sql.SqlOrderSpec> orderSpecs = null;
            bool separateOrdering = false;
            if (orderBy != null && orderBy.Size() > 0)
            {
                orderSpecs = new NjI<IExpressionNode, EvdeFen.Sql.SqlOrderSpec>();
                orderNode = new OrderGroupNode(null, orderBy);
                orderNode.E(orderSpecs);
                foreach (EvdeFen.Sql.SqlOrderSpec spec in orderBy)
                {
                    VZR specNode = BuildExpressionNode(spec.GetExpr(), null, orderNode, null, false, tables);
                    orderNode.eM(null, specNode);
                    orderSpecs.eZ(specNode, spec);
                }

                // The first pass with selectColumns replaces alias and position references. The
                // second pass, without them, collects the final column list from the rewritten
                // tree.
                orderColumns = F(orderNode, selectColumns, null, false, tables);
                using (SnapshotEnumerator<QueryColumnNode> columns = orderColumns.X())
                {
                    while (columns.MoveNext())
                    {
                        QueryColumnNode column = columns.get_Current();
                        this.r(column, tables);
                    }
                }

                orderColumns = F(orderNode, null, null, false, tables);
                using (SnapshotEnumerator<QueryColumnNode> columns = orderColumns.X())
                {
                    while (columns.MoveNext())
                    {
                        QueryColumnNode column = columns.get_Current();
                        if (column.Mc())
                        {
                            separateOrdering = true;
                            break;
                        }
                    }
                }
            }

            VBA<QueryColumnNode> groupColumns = null;
            OrderGroupNode groupNode = null;
            if (groupBy != null && groupBy.Size() > 0)
            {
                // The GROUP BY node carries the ORDER BY specs only while ordering can still be
                // merged into grouping.
                groupNode = new OrderGroupNode(groupBy, separateOrdering ? null : orderBy);
                foreach (EvdeFen.Sql.SqlExpression expression in groupBy)
                {
                    VZR expressionNode = BuildExpressionNode(expression, null, groupNode, null, false, tables);
                    groupNode.eM(null, expressionNode);
                }

                groupColumns = F(groupNode, selectColumns, null, false, tables);
                using (SnapshotEnumerator<QueryColumnNode> columns = groupColumns.X())
                {
                    while (columns.MoveNext())
                    {
                        QueryColumnNode column = columns.get_Current();
                        this.r(column, tables);
                    }
                }

                groupColumns = F(groupNode, null, null, false, tables);
            }

            if (!separateOrdering && orderColumns != null && groupColumns != null)
            {
                VBA<VZR> orderChildren = orderNode.Mg();
                VBA<VZR> groupChildren = groupNode.Mg();
                // ORDER BY items are walked from last to first, so removing an item does not shift
                // the indices still to visit. The first item with no GROUP BY match ends the walk
                // and switches to separate ordering. Items already merged before that point stay
                // merged.
                int orderIndex = orderChildren.cR() - 1;
                while (orderIndex >= 0)
                {
                    VZR orderChild = orderChildren.uH(orderIndex);
                    bool matched = false;
                    for (int groupIndex = 0; groupIndex < groupChildren.cR(); groupIndex++)
                    {
                        VZR groupChild = groupChildren.uH(groupIndex);
                        if (orderChild.eD(groupChild, collector))
                        {
                            // The matched GROUP BY child goes through groupNode.V, and the ORDER
                            // BY child's column references leave the column map, so each column
                            // stays registered only once.
                            groupNode.V(groupChild);
                            using (SnapshotEnumerator<QueryColumnNode> removed = F(orderChild, null, null, false, tables).X())
                            {
                                while (removed.MoveNext())
                                {
                                    QueryColumnNode removedColumn = removed.get_Current();
                                    columnMap.Q(removedColumn);
                                }
                            }

                            orderNode.p(orderChild);
                            matched = true;
                            break;
                        }
                    }

                    if (!matched)
                    {
                        separateOrdering = true;
                        break;
                    }

                    orderIndex--;
                }
            }

            return separateOrdering;
        }

        /// <summary>
        /// Accepts only all-digit text. Digits that overflow int make TryParse yield 0, which F
        /// then rejects as out of range.
        /// </summary>
        private int ParsePosition(string text)
        {
            if (text != null && Regex.IsMatch(text, "^\\d+$"))
            {
                int position = -1;
                int.TryParse(text, out position);
                return position;
            }

            return -1;
        }

        /// <summary>
        /// Builds the condition tree, binds every column in it, and registers them. In HAVING,
        /// selectColumns is passed so that select-list aliases resolve. A null condition is a
        /// no-op.
        /// </summary>
        private void BindCondition(EvdeFen.Sql.SqlConditionNode condition, VBA<EvdeFen.Sql.SqlTable> tables, EvdeFen.Sql.SqlJoin join, bool inHaving, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns)
        {
            if (condition == null)
            {
                return;
            }

            VZR conditionNode = BuildExpressionNode((EvdeFen.Sql.SqlExpression)condition, null, null, join, inHaving, tables);
            VBA<QueryColumnNode> columns = F(conditionNode, selectColumns, join, inHaving, tables);
            using (SnapshotEnumerator<QueryColumnNode> columnNodes = columns.X())
            {
                while (columnNodes.MoveNext())
                {
                    QueryColumnNode column = columnNodes.get_Current();
                    this.r(column, tables);
                }
            }
        }

        /// <summary>
        /// Checks aggregate rules over every bound column. "*" is rejected in a Me or GROUP BY
        /// context, and inside an aggregate unless the root aggregate node allows it (Mk).
        /// Aggregates are rejected in GROUP BY. ORDER BY expressions must be grouped or aggregated
        /// whenever the query aggregates or groups. HAVING expressions must always be grouped or
        /// aggregated.
        /// </summary>
        private static void ValidateAggregation(NjK<string, NOO> columnsByTable, Njj collector)
        {
            bool hasAggregate = false;
            System.Collections.Generic.HashSet<VZR> groupByNodes = new System.Collections.Generic.HashSet<VZR>();
            System.Collections.Generic.HashSet<VZR> orderByNodes = new System.Collections.Generic.HashSet<VZR>();
            System.Collections.Generic.HashSet<VZR> havingNodes = new System.Collections.Generic.HashSet<VZR>();
            foreach (NOO group in columnsByTable.Values)
            {
                using (SnapshotEnumerator<QueryColumnNode> columns = group.As().X())
                {
                    while (columns.MoveNext())
                    {
                        QueryColumnNode column = columns.get_Current();
                        if (column.Mc())
                        {
                            hasAggregate = true;
                        }

                        if (NameHelper.X(column.qP(), "*"))
                        {
                            if (column.Me() || column.MM())
                            {
                                ThrowWildcardNotAllowed(column);
                            }

                            if (column.Mc())
                            {
                                IExpressionNode root = column;
                                while (root.Mv() != null)
                                {
                                    root = root.Mv();
                                }

                                if (root.Mc() && !((VZg)root).Mk())
                                {
                                    ThrowWildcardNotAllowed(column);
                                }
                            }
                        }

                        if (column.MM())
                        {
                            if (column.Mc())
                            {
                                throw new System.Exception("Cannot use an aggregate in GROUP BY clause");
                            }

                            AddTopmostNode(column, groupByNodes);
                        }
                        else if (column.Mq())
                        {
                            AddTopmostNode(column, orderByNodes);
                        }
                        else if (!column.Mc() && !column.MB() && column.Mx())
                        {
                            AddTopmostNode(column, havingNodes);
                        }
                    }
                }
            }

            if (hasAggregate || groupByNodes.Count > 0)
            {
                CheckGroupedExpressions(orderByNodes, groupByNodes, "ORDER BY", collector);
            }

            CheckGroupedExpressions(havingNodes, groupByNodes, "HAVING", collector);
        }

        /// <summary>
        /// Adds the highest ancestor that is still a VZR below the clause root. The check then
        /// compares whole expressions, such as a+b, against GROUP BY rather than single columns.
        /// </summary>
        private static void AddTopmostNode(QueryColumnNode column, System.Collections.Generic.HashSet<VZR> nodes)
        {
            VZR topmost = column;
            IExpressionNode current = topmost;
            while (current is VZR && current.Mv() != null)
            {
                topmost = (VZR)current;
                current = current.Mv();
            }

            nodes.Add(topmost);
        }

        private static void CheckGroupedExpressions(System.Collections.Generic.HashSet<VZR> nodes, System.Collections.Generic.HashSet<VZR> groupByNodes, string clauseName, Njj collector)
        {
            foreach (VZR node in nodes)
            {
                if (node.Mc())
                {
                    continue;
                }

                IExpressionNode ungrouped = a((IExpressionNode)node, groupByNodes, collector);
                if (ungrouped != null)
                {
                    ThrowNotInGroupBy(ungrouped.Mo(), object.ReferenceEquals(node, ungrouped) ? "" : node.Mo(), clauseName);
                }
            }
        }

        /// <summary>
        /// Returns the first sub-expression not covered by GROUP BY, or null when node is covered.
        /// A node is covered when it equals a GROUP BY node, or when its parent is an SubqueryNode.
        /// Otherwise every child must be covered, skipping MB() children and aggregated children. A
        /// leaf that matches nothing is returned itself.
        /// </summary>
        internal static IExpressionNode a(IExpressionNode node, System.Collections.Generic.HashSet<VZR> groupByNodes, Njj collector)
        {
            foreach (VZR groupByNode in groupByNodes)
            {
                if (node.eD(groupByNode, collector))
                {
                    return null;
                }
            }

            if (node.Mv() != null && node.Mv() is SubqueryNode)
            {
                return null;
            }

            VBA<VZR> children = node.Mg();
            if (children != null)
            {
                using (SnapshotEnumerator<VZR> childNodes = children.X())
                {
                    while (childNodes.MoveNext())
                    {
                        VZR child = childNodes.get_Current();
                        if (child.MB())
                        {
                            continue;
                        }

                        if (child.Mc())
                        {
                            continue;
                        }

                        IExpressionNode ungrouped = a(child, groupByNodes, collector);
                        if (ungrouped != null)
                        {
                            return ungrouped;
                        }
                    }
                }

                return null;
            }

            return node;
        }

        private NjK<string, NOO> GetColumnsByTable()
        {
            return columnMap.Q();
        }

        /// <summary>
        /// The order matters. Joins add their tables before the select list and WHERE are bound.
        /// GROUP BY and ORDER BY must run before HAVING, because the merge removes columns from the
        /// map. Derived tables run last so that they see all tables.
        /// </summary>
        protected override VBA<EvdeFen.Sql.SqlTable> xA(Njj collector, EvdeFen.Sql.SqlStatement statement)
        {
            VBA<EvdeFen.Sql.SqlTable> tables = base.xA(collector, statement);
            BindJoins(tables);
            BindSelectColumns(statement, tables);
            BindCondition(statement.GetCriteria(), tables, null, false, null);
            BindGroupAndOrder(statement, tables, collector);
            BindHaving(statement, tables);
            ApplyPaging(statement, collector);
            BindDerivedTables(collector, tables);
            return tables;
        }

        /// <summary>
        /// The column map is reset after the base class has finished with the child binders.
        /// </summary>
        protected override void Ds(VBA<QueryTreeNode<NOV>> binders)
        {
            base.Ds(binders);
            columnMap.Clear();
        }

        /// <summary>
        /// Must merge into the parent before validating, so the map already holds the expanded
        /// wildcards and linked references when they are checked and then passed on.
        /// </summary>
        protected override void xH(int depth, Njj collector)
        {
            MergeParentColumns(DH() == null ? null : ((SelectBinder)DH()).columnMap, columnMap, depth);
            ValidateAggregation(GetColumnsByTable(), collector);
            collector.en(GetColumnsByTable(), orderingSeparate);
        }

        /// <summary>
        /// Comma-separated FROM tables are rewritten into an inner-join chain before binding.
        /// </summary>
        protected override EvdeFen.Sql.SqlTable DP(EvdeFen.Sql.SqlStatement statement)
        {
            EvdeFen.Sql.SqlTable table = base.DP(statement);
            return ResolveImplicitJoins(statement, table);
        }

        protected virtual void xW(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            foreach (EvdeFen.Sql.SqlColumn column in selectColumns)
            {
                VZR columnNode = BuildExpressionNode(column, column.GetAlias(), null, null, false, tables);
                VBA<QueryColumnNode> columns = F(columnNode, null, null, false, tables);
                using (SnapshotEnumerator<QueryColumnNode> columnNodes = columns.X())
                {
                    while (columnNodes.MoveNext())
                    {
                        QueryColumnNode referencedColumn = columnNodes.get_Current();
                        this.r(referencedColumn, tables);
                    }
                }
            }
        }

        /// <summary>
        /// The casts to SqlSelectStatement in these overridables assume a SELECT. Subclasses
        /// override them for other statement types.
        /// </summary>
        protected virtual EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> Dl(EvdeFen.Sql.SqlStatement statement)
        {
            EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)statement;
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> groupBy = select.GetGroupBy();
            return groupBy;
        }

        protected virtual EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec> Dn(EvdeFen.Sql.SqlStatement statement)
        {
            EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)statement;
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec> orderBy = select.GetOrderBy();
            return orderBy;
        }

        protected virtual EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> Dk(EvdeFen.Sql.SqlStatement statement)
        {
            return statement.GetColumns();
        }

        protected virtual void xf(EvdeFen.Sql.SqlStatement statement, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)statement;
            BindCondition(select.GetHavingClause(), tables, null, true, statement.GetColumns());
        }

        protected virtual void xR(EvdeFen.Sql.SqlStatement statement, Njj collector)
        {
            EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)statement;
            collector.MA(select.GetLimit());
            collector.MH(select.GetOffset());
        }

        /// <summary>
        /// Expects exactly the one FROM table. Each joined table is appended before its ON
        /// condition is bound, so the condition can see the tables joined so far, this one
        /// included.
        /// </summary>
        protected virtual void DY(VBA<EvdeFen.Sql.SqlTable> tables)
        {
            NVV.y(tables.cR() == 1);
            EvdeFen.Sql.SqlTable table = tables.uH(0);
            EvdeFen.Sql.SqlJoin join = table.GetJoin();
            while (join != null)
            {
                table = join.GetTable();
                tables.Add(table);
                BindCondition(join.GetCondition(), tables, join, false, null);
                join = table.GetJoin();
            }
        }

        /// <summary>
        /// Index 0 is the base table and is skipped. Each later derived table has its outer
        /// references bound against the whole table list and handed to the collector with its
        /// query.
        /// </summary>
        protected virtual void z(Njj collector, VBA<EvdeFen.Sql.SqlTable> tables)
        {
            for (int index = 1; index < tables.cR(); index++)
            {
                EvdeFen.Sql.SqlTable table = tables.uH(index);
                if (!NRu.t(table))
                {
                    continue;
                }

                VBA<OuterColumnReference> outerReferences = ResolveOuterReferences(table.GetQuery(), tables);
                using (SnapshotEnumerator<OuterColumnReference> references = outerReferences.X())
                {
                    while (references.MoveNext())
                    {
                        OuterColumnReference reference = references.get_Current();
                        QueryColumnNode column = reference.L();
                        // The reference is detached before the column is bound into this binder.
                        reference.Mn(null);
                        this.r(column, tables);
                    }
                }

                collector.ek(table.GetQuery(), new Nju(outerReferences));
            }
        }

        /// <summary>
        /// FROM a, b, c becomes a JOIN b JOIN c, built from the last table backward. The WHERE
        /// criteria go only on the innermost join (b to c), and the outer joins get a null
        /// condition. A table that already has a join, or a single FROM table, is returned
        /// unchanged.
        /// </summary>
        protected virtual EvdeFen.Sql.SqlTable xj(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.SqlTable table)
        {
            EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)statement;
            EvdeFen.Sql.SqlConditionNode criteria = statement.GetCriteria();
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlTable> fromTables = select.GetTables();
            if (table.GetJoin() == null && fromTables.Size() > 1)
            {
                EvdeFen.Sql.SqlTable joined = fromTables.Get(fromTables.Size() - 1);
                int index = fromTables.Size() - 2;
                while (index >= 0)
                {
                    EvdeFen.Sql.SqlJoin join = new EvdeFen.Sql.SqlJoin(EvdeFen.Sql.JoinType.INNER, joined, criteria);
                    EvdeFen.Sql.SqlTable current = fromTables.Get(index);
                    current = new EvdeFen.Sql.SqlTable(current.GetCatalog(), current.GetSchema(), current.GetName(), current.GetAlias(), join, null, current.GetQuery(), null, current.GetCrossApply(), current.GetPivot());
                    joined = current;
                    criteria = null;
                    index--;
                }

                table = joined;
            }

            return table;
        }

        /// <summary>
        /// Map from "table.column" to the nodes bound under that key. Also caches a view grouped by
        /// table full name, which is cleared by removals.
        /// </summary>
        public sealed class CM : NjK<string, SelectBinder.CM.CF>
        {
            private NjK<string, NOO> columnsByTable = null;

            private int nextPosition = -1;

            public CM() : base(new NOj())
            {
            }

            /// <summary>
            /// Columns in ORDER BY, GROUP BY or Me contexts sort last, at int.MaxValue. Other
            /// columns keep an explicit position when it is &gt;= 0. Without one they take
            /// automatic positions stepping by 10000 from -1: 9999, 19999, and so on. The gaps
            /// leave room for wildcard expansion to number columns in between.
            /// </summary>
            private int ResolvePosition(int position, VZR node)
            {
                if (node == null || !node.Me() && !node.MM() && !node.Mq())
                {
                    if (position >= 0)
                    {
                        return position;
                    }

                    nextPosition += 10000;
                    return nextPosition;
                }
                else
                {
                    return int.MaxValue;
                }
            }

            private string MakeKey(string columnName, string tableName)
            {
                return tableName + "." + columnName;
            }

            /// <summary>
            /// The stored node is a copy, made by CF.Q, that replaces the original in its parent.
            /// Callers must work through the map's node and not the one they passed in. The grouped
            /// cache is not cleared here.
            /// </summary>
            public void p(int index, int position, QueryColumnNode node)
            {
                SelectBinder.CM.CF entry;
                string key = MakeKey(node.MA(), node.MH());
                if (ContainsKey(key))
                {
                    entry = MT(key);
                }
                else
                {
                    entry = new SelectBinder.CM.CF();
                    xg(key, entry);
                }

                entry.Q(index, ResolvePosition(position, node), node);
            }

            /// <summary>
            /// Removes the node from the entry it was copied into and drops the key once that entry
            /// is empty. It asserts that the node belongs to an entry.
            /// </summary>
            public void Q(QueryColumnNode node)
            {
                SelectBinder.CM.CF entry = node.qZ();
                string key = MakeKey(node.MA(), node.MH());
                NVV.Q(entry != null, "Associated node is not assigned");
                entry.O().Remove(node);
                if (entry.O().cR() == 0)
                {
                    Remove(key);
                }

                columnsByTable = null;
            }

            /// <summary>
            /// The grouped view is cached until the next Q(node). Every node must have a table by
            /// now, because it is grouped by the table's full name.
            /// </summary>
            public NjK<string, NOO> Q()
            {
                if (columnsByTable != null)
                {
                    return columnsByTable;
                }

                NjK<string, NOO> result = new NjK<string, NOO>(new NOj());
                foreach (SelectBinder.CM.CF entry in Values)
                {
                    using (SnapshotEnumerator<QueryColumnNode> nodes = entry.O().X())
                    {
                        while (nodes.MoveNext())
                        {
                            QueryColumnNode node = nodes.get_Current();
                            string tableName = node.qs().GetFullName();
                            NOO group;
                            if (result.ContainsKey(tableName))
                            {
                                group = result.MT(tableName);
                            }
                            else
                            {
                                group = new SelectBinder.CC();
                                result.xg(tableName, group);
                            }

                            group.DM(node);
                        }
                    }
                }

                columnsByTable = result;
                return result;
            }

            public sealed class CF
            {
                private VBA<QueryColumnNode> nodes = new VBA<QueryColumnNode>();

                public CF()
                {
                }

                /// <summary>
                /// Replaces node with its copy in the parent, so the tree and the map hold the same
                /// instance.
                /// </summary>
                public void Q(int index, int position, QueryColumnNode node)
                {
                    NVV.y(node != null);
                    IExpressionNode parent = node.Mv();
                    QueryColumnNode copy = node.eT(index, this);
                    copy.cR(position);
                    if (parent != null)
                    {
                        parent.eM(node, copy);
                    }

                    this.nodes.Add(copy);
                }

                /// <summary>
                /// Me() nodes do not count. Two or more other nodes under one key make the column
                /// ambiguous.
                /// </summary>
                public bool y()
                {
                    int count = 0;
                    using (SnapshotEnumerator<QueryColumnNode> items = this.nodes.X())
                    {
                        while (items.MoveNext())
                        {
                            QueryColumnNode item = items.get_Current();
                            if (!item.Me())
                            {
                                count++;
                            }
                        }
                    }

                    bool isAmbiguous = count > 1;
                    return isAmbiguous;
                }

                public VBA<QueryColumnNode> O()
                {
                    return this.nodes;
                }
            }
        }

        public sealed class CC : VBA<QueryColumnNode>, NOO
        {
            private int index;

            public CC()
            {
                index = -1;
            }

            public int Aj()
            {
                return index;
            }

            public void Dc(int value)
            {
                index = value;
            }

            public VBA<QueryColumnNode> As()
            {
                return this;
            }

            public void DM(QueryColumnNode node)
            {
                this.Add(node);
            }
        }

        /// <summary>
        /// Placeholder value node for an internal wildcard, carrying its position and table. It
        /// skips the cj step. It reports MB() as true except while it is being evaluated, so
        /// aggregation checks pass over it.
        /// </summary>
        internal sealed class CL : NNI
        {
            private bool evaluating = false;

            public CL(int position, string name, EvdeFen.Sql.SqlTable table) : base(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.UNKNOWN, name)), null, name, name)
            {
                cf(position);
                Ml(position);
                MP(table);
            }

            public override void cj(Njj collector)
            {
            }

            public override IEvaluatorValue cs(VZI context)
            {
                try
                {
                    evaluating = true;
                    return base.cs(context);
                }
                finally
                {
                    evaluating = false;
                }
            }

            public override bool MB()
            {
                return !evaluating;
            }

            protected override Njg Do()
            {
                return new SelectBinder.CL(MW(), qP(), this.qs());
            }
        }
    }
}
