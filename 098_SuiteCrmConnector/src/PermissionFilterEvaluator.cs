/*
 * Decides how much of a SELECT can be handed down to the source. EvaluateSelectStatement builds a
 * StatementBuilder from the statement and the table's column info, and EvaluateWhere asks it
 * whether the WHERE expression can be pushed down. EvaluateHaving and EvaluateOrderBy simply
 * repeat that answer. The calls depend on this order, because EvaluateWhere needs statementBuilder
 * and the other two read canPushDown, which starts false.
 */
using EvdeFen.Sql;
using System.Linq;

namespace SuiteCrmConnector
{
    internal class PermissionFilterEvaluator : fu
    {
        private StatementBuilder statementBuilder;
        private bool canPushDown;
        protected internal override IQueryEvaluationResult EvaluateSelectStatement(SqlQueryStatement d)
        {
            ColumnInfoList e = null;
            try
            {
                // A ConnectorException from the column lookup is swallowed, and the
                // StatementBuilder is then built with null column info.
                e = ConnectionHelper.I(this.bjm, d.GetTableName());
            }
            catch (ConnectorException)
            {
            }
            this.statementBuilder = new StatementBuilder(d, e, StatementType.SELECT);
            return base.EvaluateSelectStatement(d);
        }

        protected internal override bool EvaluateWhere(SqlExpression d)
        {
            bool result;
            try
            {
                this.canPushDown = this.statementBuilder.CanPushDown(d);
                if (!this.canPushDown)
                {
                    this.FlattenCriteria(OperationRank.Where);
                }
            }
            catch (ConnectorException)
            {
                // Any ConnectorException, from either the check or the flattening, counts as not
                // pushable.
                this.canPushDown = false;
            }
            result = this.canPushDown;
            return result;
        }

        protected internal override bool EvaluateHaving(SqlExpression d)
        {
            return this.canPushDown;
        }

        protected internal override bool EvaluateOrderBy(SqlExpression d)
        {
            return this.canPushDown;
        }

        protected internal void FlattenCriteria(OperationRank d)
        {
            using (StringEnumerator<qfy> qvo = this.statementBuilder.GetUnsupportedExpressions().w())
            {
                while (qvo.MoveNext())
                {
                    qfy qfy = qvo.Current;
                    bool flag = qfy.b != d;
                    if (!flag)
                    {
                        bool flag2 = qfy.m is SqlCriteria;
                        if (flag2)
                        {
                            SqlCriteria sqlCriteria = (SqlCriteria)qfy.m;
                            // For a plain criterion whose right side is a single expression, the
                            // entry is replaced by that right side before k is called.
                            // IN-subselect criteria and right sides that are expression lists pass
                            // through unchanged.
                            bool flag3 = !(sqlCriteria is SqlConditionInSelect) && !(sqlCriteria.GetRight() is SqlExpressionList);
                            if (flag3)
                            {
                                qfy.m = sqlCriteria.GetRight();
                            }
                        }
                        this.k(qfy.m, d);
                    }
                }
            }
        }
    }
}
