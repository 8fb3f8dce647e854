using System;

namespace bj220w {
    /// <summary>
    /// Works out which parts of a query the service can run. The result begins as Partial, and the
    /// unsupported elements are grouped by operation rank.
    /// </summary>
    internal sealed partial class QueryEvaluationResult : EvdeFen.Sql.IQueryEvaluationResult {
        private EvdeFen.Sql.ResultInfo resultInfo = EvdeFen.Sql.ResultInfo.Partial;
        internal NjI<EvdeFen.Sql.OperationRank, VBA<object>> K = new NjI<EvdeFen.Sql.OperationRank, VBA<object>>();
        public QueryEvaluationResult(EvdeFen.Sql.SQLQuery query) {
            Evaluate(query);
        }
        public EvdeFen.Sql.ResultInfo GetResultInfo() {
            return resultInfo;
        }
        /// <summary>
        /// No rewritten query is ever offered; callers get null.
        /// </summary>
        public EvdeFen.Sql.SQLQuery GetExecutableQuery() {
            return null;
        }
        public VBA<object> GetUnsupportedElements() {
            return null;
        }
        public NjI<object, object> GetExecutionTips() {
            return null;
        }
        public NjI<EvdeFen.Sql.OperationRank, VBA<object>> GetUnsupportedOperations() {
            return K;
        }
        private void Evaluate(EvdeFen.Sql.SQLQuery query) {
            // A null query leaves the result Partial with no unsupported operations recorded.
            EvdeFen.Sql.SqlParser parser = query != null ? query.GetQuery() : null;
            if (query != null && parser.GetSelect() != null) {
                EvdeFen.Sql.SqlQueryStatement statement = parser.GetSelect();
                if (statement is EvdeFen.Sql.SqlSelectStatement) {
                    EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)statement;
                    foreach (EvdeFen.Sql.SqlTable table in select.GetTables()) {
                        // Subqueries and table-valued functions cannot be handed over at all, so
                        // these force None.
                        if (!IsPlainTable(table)) {
                            UpdateResultInfo(EvdeFen.Sql.ResultInfo.None);
                            AddUnsupported(table, EvdeFen.Sql.OperationRank.SubSelect);
                        }
                    }
                }
                else {
                    if (!IsPlainTable(statement.GetTable())) {
                        UpdateResultInfo(EvdeFen.Sql.ResultInfo.None);
                        AddUnsupported(statement.GetTable(), EvdeFen.Sql.OperationRank.SubSelect);
                    }
                }

                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlJoin> joins = statement.GetJoins();
                // Any join forces None.
                foreach (EvdeFen.Sql.SqlJoin join in joins) {
                    UpdateResultInfo(EvdeFen.Sql.ResultInfo.None);
                    AddUnsupported(join, EvdeFen.Sql.OperationRank.Join);
                }

                if (statement.GetCriteria() != null) {
                    // WHERE clauses made only of AND, "=", LIKE or PREDICT TRUE go to the service;
                    // anything else is filtered locally, so the result is at most Partial.
                    if (!IsSupportedCondition(statement.GetCriteria())) {
                        UpdateResultInfo(EvdeFen.Sql.ResultInfo.Partial);
                        AddUnsupported(null, EvdeFen.Sql.OperationRank.Where);
                    }
                }

                if (statement.GetGroupBy() != null) {
                    foreach (EvdeFen.Sql.SqlExpression expression in statement.GetGroupBy()) {
                        UpdateResultInfo(EvdeFen.Sql.ResultInfo.Partial);
                        AddUnsupported(expression, EvdeFen.Sql.OperationRank.Grouping);
                    }
                }

                if (statement is EvdeFen.Sql.SqlSelectStatement && ((EvdeFen.Sql.SqlSelectStatement)statement).GetHavingClause() != null) {
                    UpdateResultInfo(EvdeFen.Sql.ResultInfo.Partial);
                    AddUnsupported(null, EvdeFen.Sql.OperationRank.Having);
                }

                if (statement.GetOrderBy() != null) {
                    foreach (EvdeFen.Sql.SqlOrderSpec orderSpec in statement.GetOrderBy()) {
                        UpdateResultInfo(EvdeFen.Sql.ResultInfo.Partial);
                        AddUnsupported(orderSpec, EvdeFen.Sql.OperationRank.OrderBy);
                    }
                }

                if (statement.GetLimitExpr() != null) {
                    UpdateResultInfo(EvdeFen.Sql.ResultInfo.Partial);
                    AddUnsupported(statement.GetLimitExpr(), EvdeFen.Sql.OperationRank.Limit);
                }

                if (statement.GetOffsetExpr() != null) {
                    UpdateResultInfo(EvdeFen.Sql.ResultInfo.Partial);
                    AddUnsupported(statement.GetOffsetExpr(), EvdeFen.Sql.OperationRank.Offset);
                }
            }
        }
        private bool IsPlainTable(EvdeFen.Sql.SqlTable table) {
            bool plain;
            if (table.IsNestedQueryTable()) {
                plain = false;
            }
            else if (table.IsFunctionValueTable()) {
                plain = false;
            }
            else {
                plain = true;
            }

            return plain;
        }
        private bool IsSupportedCondition(EvdeFen.Sql.SqlConditionNode node) {
            if (node is EvdeFen.Sql.SqlCondition) {
                EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)node;
                // Any OR at any level makes the whole condition unsupported.
                if (EvdeFen.Sql.SqlLogicalOperator.And != condition.GetLogicOp()) {
                    return false;
                }

                bool leftSupported = true;
                bool rightSupported = true;
                EvdeFen.Sql.SqlExpression left = condition.GetLeft();
                if (left is EvdeFen.Sql.SqlConditionNode) {
                    leftSupported = IsSupportedCondition((EvdeFen.Sql.SqlConditionNode)left);
                }

                EvdeFen.Sql.SqlExpression right = condition.GetRight();
                if (right is EvdeFen.Sql.SqlConditionNode) {
                    rightSupported = IsSupportedCondition((EvdeFen.Sql.SqlConditionNode)right);
                }

                // When both sides are unsupported the whole node is rejected; when only one side
                // is, that side alone is recorded so the supported side can still be sent.
                if (!(leftSupported || rightSupported)) {
                    return false;
                }
                if (!leftSupported) {
                    AddUnsupported(left, EvdeFen.Sql.OperationRank.Where);
                    UpdateResultInfo(EvdeFen.Sql.ResultInfo.Partial);
                }
                else if (!rightSupported) {
                    AddUnsupported(right, EvdeFen.Sql.OperationRank.Where);
                    UpdateResultInfo(EvdeFen.Sql.ResultInfo.Partial);
                }
            }
            else if (node is EvdeFen.Sql.SqlCriteria) {
                EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)node;
                if (EvdeFen.Sql.ComparisonType.EQUAL != criteria.GetOperator() && EvdeFen.Sql.ComparisonType.LIKE != criteria.GetOperator() && !"PREDICT TRUE".Equals(criteria.GetCustomOp())) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The state only moves toward less support: None is never raised to Partial or Complete,
        /// and Partial is never raised to Complete. Any other value, including None, overwrites it.
        /// </summary>
        private void UpdateResultInfo(EvdeFen.Sql.ResultInfo info) {
            if (info == EvdeFen.Sql.ResultInfo.Partial) {
                if (resultInfo != EvdeFen.Sql.ResultInfo.None) {
                    resultInfo = info;
                }
            }
            else if (info == EvdeFen.Sql.ResultInfo.Complete) {
                if (resultInfo != EvdeFen.Sql.ResultInfo.None && resultInfo != EvdeFen.Sql.ResultInfo.Partial) {
                    resultInfo = info;
                }
            }
            else {
                resultInfo = info;
            }
        }
        private void AddUnsupported(object element, EvdeFen.Sql.OperationRank rank) {
            VBA<object> elements;
            // The rank key is added even when the element is null, so WHERE and HAVING appear as
            // unsupported without a specific element.
            if (!K.ContainsKey(rank)) {
                elements = new VBA<object>();
                K.eZ(rank, elements);
            }
            else {
                elements = K.F(rank);
            }

            if (element != null) {
                elements.Add(element);
            }
        }
    }
}
