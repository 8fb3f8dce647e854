/*
 * Decides whether a WHERE expression filters only on the URI column of the AggregatedFiles table.
 * Yf passes the expression and the query's table name to IsUriFilter, which walks the expression
 * tree recursively.
 */
using EvdeFen.Sql;

namespace dwo220E
{
    class UriFilterCheck : FilterCheck
    {
        protected internal override bool Yf(SqlExpression expression)
        {
            return this.IsUriFilter(expression, false, bgl.GetQuery().GetStatement().GetTable().GetName());
        }
        private bool IsUriFilter(SqlExpression expression, bool negated, string tableName)
        {
            // An AND node is true only when both sides are. Any other logical operator, such as
            // OR, leaves left and right false and yields false.
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                SqlLogicalOperator logicOp = condition.GetLogicOp();
                bool left = false;
                bool right = false;
                if (logicOp == SqlLogicalOperator.And)
                {
                    left = this.IsUriFilter(condition.GetLeft(), negated, tableName);
                    right = this.IsUriFilter(condition.GetRight(), negated, tableName);
                }
                return right && left;
            }
            // A NOT marks everything beneath it as negated. For a URI column leaf, NOT URI = 'x'
            // therefore fails, while NOT URI IN ('a','b') still passes.
            if (expression is SqlConditionNot)
            {
                return this.IsUriFilter(((SqlConditionNot)expression).GetCondition(), true, tableName);
            }
            // A leaf must be a SqlCriteria whose left side is a SqlGeneralColumn, and Vn.OQ must
            // hold for the table name and "AggregatedFiles". It then passes either as IN with a
            // SqlExpressionList on the right, or as EQUAL outside any NOT.
            SqlCriteria criteria = (SqlCriteria)expression;
            if (Vn.OQ(tableName, "AggregatedFiles") && (criteria.GetLeft() is SqlGeneralColumn))
            {
                string columnName = criteria.GetResolvedLeftName();
                return Vn.OQ(columnName, "URI") && ((criteria.GetOperator() == ComparisonType.IN && (criteria.GetRight() is SqlExpressionList)) || (criteria.GetOperator() == ComparisonType.EQUAL && !negated));
            }
            else
            {
                return false;
            }
        }
    }
}
