/*
 * Records which parts of a SQL statement the data source reported it cannot run, and answers, rank
 * by rank, whether each part is run by the source. X loads an evaluation result, sorts each
 * reported element into a rank through GetRank and the recursive search Q, and lowers minimumRank
 * to the lowest rank present. The queries b, V, a and G then compare a rank with minimumRank
 * through GetPushdown, reading state that only X fills in. Q with a data statement tries a fixed
 * row of executor factories and, when unsupported operations were reported, falls back to an
 * ExecutionPlan chosen from minimumRank.
 */
using System;
using System.Collections.Generic;

namespace bj220w {

    // Tracks which operations of a statement cannot be executed by the data source.
    internal partial class UnsupportedOperationTracker
    {
        private EvdeFen.Sql.SqlStatement statement;
        /// <summary>
        /// True only when the result passed to X carried a non-null operation map; entries that X
        /// forces or adds afterwards do not change it.
        /// </summary>
        private bool hasUnsupported;
        private NjI<object, object> executionTips;
        private NOI bsy;
        private PlanningCapabilities bsz;
        private Xp connection;
        /// <summary>
        /// Starts at Full and is only ever lowered, by UpdateMinimumRank; ExecutionPlan.V picks the
        /// plan from this value.
        /// </summary>
        private EvdeFen.Sql.OperationRank minimumRank = EvdeFen.Sql.OperationRank.Full;
        /// <summary>
        /// Maps each rank to the elements the source cannot run; X replaces this map with the
        /// result's own map or with a fresh one.
        /// </summary>
        private NjI<EvdeFen.Sql.OperationRank, VBA<object>> unsupportedOperations = new NjI<EvdeFen.Sql.OperationRank, VBA<object>>();
        private EvdeFen.Sql.ResultInfo resultInfo = EvdeFen.Sql.ResultInfo.None;

        public UnsupportedOperationTracker(EvdeFen.Sql.SqlStatement statement, Xp connection, PlanningCapabilities model)
        {
            this.statement = statement;
            bsy = new NOI(connection);
            bsz = model;
            this.connection = connection;
        }

        // Takes over the result of evaluating the statement against the data source.
        internal void X(EvdeFen.Sql.IQueryEvaluationResult result, bool forceWhere)
        {
            // The result's operation map, element list and tips are each taken through gp.Of; a
            // null operation map is what marks the source as having reported nothing unsupported.
            unsupportedOperations = gp.Of(result.GetUnsupportedOperations());
            VBA<object> elements = gp.Of(result.GetUnsupportedElements());
            resultInfo = result.GetResultInfo();
            executionTips = gp.Of(result.GetExecutionTips());
            hasUnsupported = unsupportedOperations != null;
            bool check = hasUnsupported;
            if(!check)
            {
                unsupportedOperations = new NjI<EvdeFen.Sql.OperationRank, VBA<object>>();
                // With no reported map, a result info of None, or Partial without an element list,
                // forces a Where entry below; any other result info gets an empty list handed to
                // eZ under Offset instead. Example: Partial with elements null makes check false,
                // so forceWhere becomes true.
                check = resultInfo != EvdeFen.Sql.ResultInfo.None && (resultInfo != EvdeFen.Sql.ResultInfo.Partial || elements != null);
                if(!check)
                {
                    forceWhere = true;
                } else
                {
                    unsupportedOperations.eZ(EvdeFen.Sql.OperationRank.Offset, new VBA<object>());
                }
            }
            // The marker f stands in for the whole filter; it is added only when a Where entry is
            // forced and none exists yet, so an existing Where list is never replaced.
            check = !forceWhere || unsupportedOperations.ContainsKey(EvdeFen.Sql.OperationRank.Where);
            if(!check)
            {
                VBA<object> whereElements = new VBA<object>();
                whereElements.Add(ConditionMarkers.f);
                unsupportedOperations.eZ(EvdeFen.Sql.OperationRank.Where, whereElements);
            }

            // Reported elements are sorted in after the forced entries, so an element that GetRank
            // maps to Where joins the list that may already hold the marker.
            this.AddElements(elements);

            // Only results that carried their own map have their SelectListItem and Having lists
            // re-examined, in that order, so elements belonging to a lower rank are listed there
            // as well.
            if(hasUnsupported)
            {
                ReassignElements(EvdeFen.Sql.OperationRank.SelectListItem);
                ReassignElements(EvdeFen.Sql.OperationRank.Having);
            }

            // Runs last so that the lowest rank takes in forced, added and reassigned entries
            // alike.
            this.UpdateMinimumRank();
        }

        private void AddElements(VBA<object> elements)
        {
            // A null list adds nothing; every element gets its rank from GetRank, which may be
            // None, and is added under that rank.
            if(elements == null) return;
            SnapshotEnumerator<object> items = elements.X();
            try
            {
                while(items.MoveNext())
                {
                    object element = items.get_Current();
                    EvdeFen.Sql.OperationRank rank = GetRank(element);
                    this.U(element, rank);
                }
            } finally
            {
                if(items != null) ((System.IDisposable)items).Dispose();
            }
        }

        protected void U(object element, EvdeFen.Sql.OperationRank rank)
        {
            // y returns null for a missing rank, so the first element of a rank creates its list;
            // later elements are added to the same list, and duplicates are not filtered out.
            VBA<object> list = y(rank);
            if(list == null)
            {
                list = new VBA<object>();
                unsupportedOperations.eZ(rank, list);
            }
            list.Add(element);
        }

        private void UpdateMinimumRank()
        {
            // Starting from Full, keeps whichever rank compares lowest among those enumerated from
            // b(); with no ranks the result stays Full.
            EvdeFen.Sql.OperationRank lowest = EvdeFen.Sql.OperationRank.Full;
            EvdeFen.Sql.OperationRank rank;
            System.Collections.Generic.IEnumerator<EvdeFen.Sql.OperationRank> ranks = unsupportedOperations.b().GetEnumerator();
            try
            {
                while(ranks.MoveNext())
                {
                    rank = ranks.Current;
                    if(lowest.CompareTo(rank) > 0)
                    {
                        lowest = rank;
                    }
                }
            } finally
            {
                if(ranks != null) ranks.Dispose();
            }

            // minimumRank only moves downward: if it is already lower than the lowest rank now
            // present it keeps its value, so a later call to X can never raise it.
            if(minimumRank.CompareTo(lowest) > 0)
            {
                minimumRank = lowest;
            }
        }

        // Determines the operation a node of the statement belongs to.
        private EvdeFen.Sql.OperationRank GetRank(object node)
        {
            UnsupportedOperationTracker.CJ match;
            EvdeFen.Sql.SqlTable table;
            EvdeFen.Sql.SqlJoin join;
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> groupBy;

            // The two marker objects are compared by reference and checked first, so they never
            // fall through to the search of the statement.
            if(node == ConditionMarkers.f)
            {
                return EvdeFen.Sql.OperationRank.Where;
            }

            if(node == ConditionMarkers.K)
            {
                return EvdeFen.Sql.OperationRank.Grouping;
            }
            // The checks run in a fixed order and the first hit wins: a node found in the filter
            // is ranked Where, even inside an aggregate, before the having clause, select list or
            // sort order are looked at.
            if(Q((EvdeFen.Sql.SqlExpression)statement.GetCriteria(), node) != UnsupportedOperationTracker.CJ.NotFound)
            {
                return EvdeFen.Sql.OperationRank.Where;
            }
            if(statement is EvdeFen.Sql.SqlSelectStatement)
            {
                match = Q((EvdeFen.Sql.SqlExpression)((EvdeFen.Sql.SqlSelectStatement)statement).GetHavingClause(), node);
                if(match != UnsupportedOperationTracker.CJ.NotFound)
                {
                    // Found means the node sits directly in the having clause; InAggregate means
                    // it sits inside an aggregate there, which is ranked with the grouping step.
                    return match == UnsupportedOperationTracker.CJ.Found ? EvdeFen.Sql.OperationRank.Having : EvdeFen.Sql.OperationRank.Grouping;
                }
            }
            if(node is EvdeFen.Sql.SqlSubQueryExpression || node is EvdeFen.Sql.SqlConditionExists || node is EvdeFen.Sql.SqlConditionInSelect)
            {
                return EvdeFen.Sql.OperationRank.SubSelect;
            }
            if(node is EvdeFen.Sql.SqlJoin)
            {
                return EvdeFen.Sql.OperationRank.Join;
            }
            table = statement.GetTable();
            join = table.GetJoin();
            // Follows the chain of joins from the main table, each joined table supplying the next
            // join, and returns Join when the node occurs in any join condition.
            while(join != null)
            {
                table = join.GetTable();
                if(Q((EvdeFen.Sql.SqlExpression)join.GetCondition(), node) != UnsupportedOperationTracker.CJ.NotFound)
                {
                    return EvdeFen.Sql.OperationRank.Join;
                }
                join = table.GetJoin();
            }
            // An operation expression that matched nothing above is left unranked and never
            // reaches the select-list search below.
            if(node is EvdeFen.Sql.SqlOperationExpression)
            {
                return EvdeFen.Sql.OperationRank.None;
            }
            if(node is EvdeFen.Sql.SqlExpression)
            {
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columns = statement.GetColumns().GetEnumerator();
                try
                {
                    while(columns.MoveNext())
                    {
                        match = Q(columns.Current, node);
                        if(match != UnsupportedOperationTracker.CJ.NotFound)
                        {
                            // Example: a node that is a whole select-list column gives Found and
                            // so SelectListItem; the same node inside a formula whose name
                            // SelectBinder.L accepts gives InAggregate and so Grouping.
                            return match == UnsupportedOperationTracker.CJ.Found ? EvdeFen.Sql.OperationRank.SelectListItem : EvdeFen.Sql.OperationRank.Grouping;
                        }
                    }
                } finally
                {
                    if(columns != null) ((System.IDisposable)columns).Dispose();
                }
            }
            if(node is EvdeFen.Sql.SqlOrderSpec)
            {
                return EvdeFen.Sql.OperationRank.OrderBy;
            }
            if(statement is EvdeFen.Sql.SqlSelectStatement)
            {
                EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)statement;
                // Limit and offset are matched only by reference to the whole expression; their
                // insides are not searched.
                if(select.GetLimitExpr() == node)
                {
                    return EvdeFen.Sql.OperationRank.Limit;
                }
                if(select.GetOffsetExpr() == node)
                {
                    return EvdeFen.Sql.OperationRank.Offset;
                }
                match = FindInOrderBy(select.GetOrderBy(), node);
                if(match != UnsupportedOperationTracker.CJ.NotFound)
                {
                    return match == UnsupportedOperationTracker.CJ.Found ? EvdeFen.Sql.OperationRank.OrderBy : EvdeFen.Sql.OperationRank.Grouping;
                }
                groupBy = select.GetGroupBy();
                if(groupBy != null)
                {
                    EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlExpression> groups = groupBy.GetEnumerator();
                    try
                    {
                        while(groups.MoveNext())
                        {
                            // Any match in a group-by expression, aggregate or not, is ranked
                            // Grouping.
                            if(Q(groups.Current, node) != UnsupportedOperationTracker.CJ.NotFound)
                            {
                                return EvdeFen.Sql.OperationRank.Grouping;
                            }
                        }
                    } finally
                    {
                        if(groups != null) ((System.IDisposable)groups).Dispose();
                    }
                }
            }
            if(statement is EvdeFen.Sql.SqlSelectUnionStatement)
            {
                EvdeFen.Sql.SqlSelectUnionStatement union = (EvdeFen.Sql.SqlSelectUnionStatement)statement;
                if(union.GetLimitExpr() == node)
                {
                    return EvdeFen.Sql.OperationRank.Limit;
                }
                if(union.GetOffsetExpr() == node)
                {
                    return EvdeFen.Sql.OperationRank.Offset;
                }
                match = FindInOrderBy(union.GetOrderBy(), node);
                if(match != UnsupportedOperationTracker.CJ.NotFound)
                {
                    return match == UnsupportedOperationTracker.CJ.Found ? EvdeFen.Sql.OperationRank.OrderBy : EvdeFen.Sql.OperationRank.Grouping;
                }
            }
            // Nodes found nowhere, including every node of a statement that is neither of the two
            // select forms, get None.
            return EvdeFen.Sql.OperationRank.None;
        }

        // Moves the elements of an operation to a lower operation where they belong.
        private void ReassignElements(EvdeFen.Sql.OperationRank rank)
        {
            VBA<object> elements = unsupportedOperations.F(rank);
            object element;
            EvdeFen.Sql.OperationRank elementRank;

            if(elements == null) return;
            SnapshotEnumerator<object> items = elements.X();
            try
            {
                while(items.MoveNext())
                {
                    element = items.get_Current();
                    elementRank = GetRank(element);
                    // An element is added under its own rank only when that rank compares lower
                    // than the rank being re-examined; it is not removed from the original list,
                    // so it then appears under both ranks.
                    if(rank.CompareTo(elementRank) > 0)
                    {
                        this.U(element, elementRank);
                    }
                }
            } finally
            {
                if(items != null) ((System.IDisposable)items).Dispose();
            }
        }

        // Finds a node in a sort order collection.
        private UnsupportedOperationTracker.CJ FindInOrderBy(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec> orderBy, object node)
        {
            UnsupportedOperationTracker.CJ match;

            // A null sort list gives NotFound; otherwise the first spec whose expression contains
            // the node decides, and Q's Found or InAggregate is passed on unchanged.
            if(orderBy != null)
            {
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlOrderSpec> specs = orderBy.GetEnumerator();
                try
                {
                    while(specs.MoveNext())
                    {
                        match = Q(specs.Current.GetExpr(), node);
                        if(match != UnsupportedOperationTracker.CJ.NotFound)
                        {
                            return match;
                        }
                    }
                } finally
                {
                    if(specs != null) ((System.IDisposable)specs).Dispose();
                }
            }
            return UnsupportedOperationTracker.CJ.NotFound;
        }

        private PlanExecutor CreateExecutor(NuZ factory, NNO options)
        {
            return factory.b(options);
        }

        private void ReleaseExecutor(PlanExecutor executor)
        {
        }

        /// <summary>
        /// Ranks below minimumRank are Pushed and ranks above it are NotPushed. At minimumRank
        /// itself, a list whose cR() is above zero gives PartiallyPushed, except for Limit and
        /// Offset, which stay NotPushed; a missing list, or one with a cR() of zero, is NotPushed.
        /// Example: if X forced the Where marker and Where is the minimum, Where gives
        /// PartiallyPushed.
        /// </summary>
        private UnsupportedOperationTracker.CS GetPushdown(EvdeFen.Sql.OperationRank rank)
        {
            VBA<object> elements;
            if(minimumRank.CompareTo(rank) == 0)
            {
                elements = y(rank);
                if(elements == null)
                {
                    return UnsupportedOperationTracker.CS.NotPushed;
                }
                if(elements.cR() > 0 && rank != EvdeFen.Sql.OperationRank.Limit && rank != EvdeFen.Sql.OperationRank.Offset)
                {
                    return UnsupportedOperationTracker.CS.PartiallyPushed;
                }
                return UnsupportedOperationTracker.CS.NotPushed;
            }
            return minimumRank.CompareTo(rank) > 0 ? UnsupportedOperationTracker.CS.Pushed : UnsupportedOperationTracker.CS.NotPushed;
        }

        // Determines whether a node occurs in an expression and whether it is inside an aggregate.
        public static UnsupportedOperationTracker.CJ Q(EvdeFen.Sql.SqlExpression expression, object node)
        {
            UnsupportedOperationTracker.CJ match;
            bool aggregate;

            // A null subtree gives NotFound, which ends each recursive branch.
            if(expression == null)
            {
                return UnsupportedOperationTracker.CJ.NotFound;
            }
            // Because node is typed as object, this compares references: the node must be this
            // very object, not an equal one.
            if(node == expression)
            {
                // A match on the whole expression counts as in-aggregate when the expression
                // itself is a formula whose name SelectBinder.L accepts.
                aggregate = expression is EvdeFen.Sql.SqlFormulaColumn && SelectBinder.L(((EvdeFen.Sql.SqlFormulaColumn)expression).GetColumnName());
                return aggregate ? UnsupportedOperationTracker.CJ.InAggregate : UnsupportedOperationTracker.CJ.Found;
            }
            if(expression is EvdeFen.Sql.SqlCondition)
            {
                EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)expression;
                // The left side is searched before the right and the first hit is returned
                // unchanged, so an InAggregate from deep inside survives the walk back up.
                match = Q(condition.GetLeft(), node);
                if(match != UnsupportedOperationTracker.CJ.NotFound)
                {
                    return match;
                }
                return Q(condition.GetRight(), node);
            }
            if(expression is EvdeFen.Sql.SqlCriteria)
            {
                EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)expression;
                match = Q(criteria.GetLeft(), node);
                if(match != UnsupportedOperationTracker.CJ.NotFound)
                {
                    return match;
                }
                return Q(criteria.GetRight(), node);
            }
            if(expression is EvdeFen.Sql.SqlConditionNot)
            {
                return Q(((EvdeFen.Sql.SqlConditionNot)expression).GetCondition(), node);
            }
            if(expression is EvdeFen.Sql.SqlFormulaColumn)
            {
                EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)expression;
                // Inside a formula that SelectBinder.L accepts, any hit becomes InAggregate;
                // otherwise the inner result passes through, so an aggregate deeper down still
                // reports InAggregate.
                aggregate = SelectBinder.L(formula.GetColumnName());
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlExpression> parameters = formula.GetParameters().GetEnumerator();
                try
                {
                    while(parameters.MoveNext())
                    {
                        match = Q(parameters.Current, node);
                        if(match != UnsupportedOperationTracker.CJ.NotFound)
                        {
                            return aggregate ? UnsupportedOperationTracker.CJ.InAggregate : match;
                        }
                    }
                } finally
                {
                    if(parameters != null) ((System.IDisposable)parameters).Dispose();
                }
            } else if(expression is EvdeFen.Sql.SqlOperationExpression)
            {
                EvdeFen.Sql.SqlOperationExpression operation = (EvdeFen.Sql.SqlOperationExpression)expression;
                match = Q(operation.GetLeft(), node);
                if(match != UnsupportedOperationTracker.CJ.NotFound)
                {
                    return match;
                }
                match = Q(operation.GetRight(), node);
                if(match != UnsupportedOperationTracker.CJ.NotFound)
                {
                    return match;
                }
            }
            // Expression types not handled above are not searched into, so nodes below them are
            // never found.
            return UnsupportedOperationTracker.CJ.NotFound;
        }

        // Determines whether the data source reported unsupported operations.
        public bool X()
        {
            return hasUnsupported;
        }

        // Determines whether the limit is executed by the data source.
        public bool b(int limit)
        {
            VBA<object> elements;
            bool empty, result;
            // With no reported map, the limit counts as pushed only when the Limit list is missing
            // or has a cR() of zero, the result info is Partial, and limit is zero or less.
            // Example: Partial with no Limit list and a limit of 0 gives true; the same with a
            // limit of 10 gives false.
            if(!hasUnsupported)
            {
                elements = y(EvdeFen.Sql.OperationRank.Limit);
                empty = elements == null || elements.cR() == 0;
                result = empty && resultInfo == EvdeFen.Sql.ResultInfo.Partial && !(limit > 0);
            }
            else
            {
                // With a reported map the answer comes from GetPushdown, so only a Limit rank
                // below minimumRank counts.
                result = GetPushdown(EvdeFen.Sql.OperationRank.Limit) == UnsupportedOperationTracker.CS.Pushed;
            }
            return result;
        }

        // Determines whether the offset is executed by the data source.
        public bool V()
        {
            // Only Pushed counts, so an Offset at minimumRank is never reported as pushed,
            // whatever its list holds.
            return GetPushdown(EvdeFen.Sql.OperationRank.Offset) == UnsupportedOperationTracker.CS.Pushed;
        }

        // Determines whether the sort order is executed by the data source.
        public bool a()
        {
            VBA<object> v;
            EvdeFen.Sql.SqlSelectStatement w;
            EvdeFen.Sql.SqlConditionNode d;
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> x;
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec> h;
            EvdeFen.Sql.SqlExpression b, c;
            bool a;
            // Ordering counts as pushed at once when OrderBy lies below minimumRank; otherwise a
            // result info of None, a filter that is not pushed, or any OrderBy, Grouping, Having
            // or Join list with a cR() above zero rules it out.
            if(GetPushdown(EvdeFen.Sql.OperationRank.OrderBy) == UnsupportedOperationTracker.CS.Pushed)
            {
                a = true;
            } else if(resultInfo == EvdeFen.Sql.ResultInfo.None)
            {
                a = false;
            } else if(GetPushdown(EvdeFen.Sql.OperationRank.Where) == UnsupportedOperationTracker.CS.NotPushed)
            {
                a = false;
            } else if((v = y(EvdeFen.Sql.OperationRank.OrderBy)) != null && v.cR() > 0)
            {
                a = false;
            } else if((v = y(EvdeFen.Sql.OperationRank.Grouping)) != null && v.cR() > 0)
            {
                a = false;
            } else if((v = y(EvdeFen.Sql.OperationRank.Having)) != null && v.cR() > 0)
            {
                a = false;
            } else if((v = y(EvdeFen.Sql.OperationRank.Join)) != null && v.cR() > 0)
            {
                a = false;
            } else if(hasUnsupported)
            {
                a = true;
            } else if(!(statement is EvdeFen.Sql.SqlSelectStatement))
            {
                a = false;
            } else
            {
                w = (EvdeFen.Sql.SqlSelectStatement)statement;
                if(w.IsJoinQuery())
                {
                    a = false;
                } else
                {
                    d = w.GetHavingClause();
                    if(d != null)
                    {
                        a = false;
                    } else
                    {
                        x = w.GetGroupBy();
                        if(x != null && x.Size() > 0)
                        {
                            a = false;
                        } else
                        {
                            h = w.GetOrderBy();
                            if(h == null || h.Size() == 0)
                            {
                                a = false;
                            } else
                            {
                                // Even then the sort counts as pushed only when the statement has
                                // a limit with Limit elements listed, or an offset with Offset
                                // elements listed; a sort with neither gives false.
                                b = w.GetLimitExpr();
                                if(b != null && (v = y(EvdeFen.Sql.OperationRank.Limit)) != null && v.cR() > 0)
                                {
                                    a = true;
                                } else
                                {
                                    c = w.GetOffsetExpr();
                                    if(c != null && (v = y(EvdeFen.Sql.OperationRank.Offset)) != null && v.cR() > 0)
                                    {
                                        a = true;
                                    } else
                                    {
                                        a = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return a;
        }

        // Determines whether the filter is at least partly executed by the data source.
        public bool G()
        {
            // PartiallyPushed counts as true here, unlike in V and b, so a filter the source runs
            // only in part still reports as executed.
            return !(GetPushdown(EvdeFen.Sql.OperationRank.Where) == UnsupportedOperationTracker.CS.NotPushed);
        }

        // Returns the unsupported nodes of an operation.
        public VBA<object> y(EvdeFen.Sql.OperationRank rank)
        {
            // Gives null rather than an empty list when the rank has no entry, so callers test for
            // null and for cR() separately.
            return unsupportedOperations.ContainsKey(rank) ? unsupportedOperations.F(rank) : null;
        }

        // Returns the result type.
        public EvdeFen.Sql.ResultInfo p()
        {
            return resultInfo;
        }

        // Returns the statement being processed.
        public EvdeFen.Sql.SqlStatement K()
        {
            return statement;
        }

        // Returns the lowest operation the data source cannot execute.
        public EvdeFen.Sql.OperationRank h()
        {
            return minimumRank;
        }

        // Returns a result set for the specified statement.
        public EvdeFen.Sql.IResultSet Q(EvdeFen.Sql.IDataStatement dataStatement, EvdeFen.Sql.QueryParameterCollection parameters, int rowLimit, NNO options, Xp context)
        {
            PlanExecutor executor = null;
            EvdeFen.Sql.SqlQueryStatement query;
            EvdeFen.Sql.IFunctionResolver resolver;
            NuZ factory;
            ExecutionPlan plan;

            try
            {
                // The four factories are tried in this fixed order, and the first one that yields
                // an executor supplies the result set; once an earlier factory applies, the later
                // ones are never reached.
                query = dataStatement.GetQuery().GetQuery().GetSelect();
                resolver = context.GetFunctionResolver(query);
                factory = new NRV(dataStatement, resolver);
                executor = CreateExecutor(factory, options);
                if(executor != null)
                {
                    return executor.y(parameters, rowLimit);
                }
                factory = new NRN(dataStatement, resolver);
                executor = CreateExecutor(factory, options);
                if(executor != null)
                {
                    return executor.y(parameters, rowLimit);
                }
                factory = new NRy(dataStatement, resolver);
                executor = CreateExecutor(factory, options);
                if(executor != null)
                {
                    return executor.y(parameters, rowLimit);
                }
                factory = new NRu(dataStatement, resolver);
                executor = CreateExecutor(factory, options);
                if(executor != null)
                {
                    return executor.y(parameters, rowLimit);
                }
                // Without reported unsupported operations, no plan-based executor is tried and the
                // method returns null.
                if(!hasUnsupported)
                {
                    return null;
                }
                // The NRq factory, which is handed this tracker, is tried only when the statement
                // is of type NuT.
                if(dataStatement.GetQuery().GetQuery().GetStatement() is NuT)
                {
                    factory = new NRq(dataStatement, resolver, this);
                    executor = CreateExecutor(factory, options);
                    if(executor != null)
                    {
                        return executor.y(parameters, rowLimit);
                    }
                }

                // As the last resort a plan is chosen from minimumRank and passed to NRO; if that
                // also yields no executor, the result is null.
                plan = ExecutionPlan.V(this);
                factory = new NRO(plan, dataStatement, resolver);
                executor = CreateExecutor(factory, options);
                if(executor != null)
                {
                    return executor.y(parameters, rowLimit);
                }
                return null;
            } finally
            {
                // Runs on every return path, including exceptions; executor is still null here
                // when no factory produced one.
                ReleaseExecutor(executor);
            }
        }

        // Returns the execution tip reported for a node, if any.
        public object S(EvdeFen.Sql.ISqlCloneable node)
        {
            object tip;
            // A missing tip map and a key absent from it both give null.
            bool missing = executionTips == null || !executionTips.ContainsKey(node);
            if(!missing)
            {
                tip = executionTips.F(node);
            }
            else
            {
                tip = null;
            }
            return tip;
        }

        public NOI y()
        {
            // Returns the NOI built from the connection given to the constructor.
            return bsy;
        }

        public PlanningCapabilities d()
        {
            // Returns the capabilities model given to the constructor.
            return bsz;
        }

        // Returns the connection that configured the optimizer.
        public Xp U()
        {
            return connection;
        }
    }
}
