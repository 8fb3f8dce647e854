/*
 * Decides which parts of a SELECT can be handed to the remote API by asking a QueryTranslator
 * whether it can express each piece. ResolveStatement builds the translator for the current query
 * before it calls the base resolution, and the Is...Supported checks all use that translator.
 * CanExecute holds a lock on the instance for the whole evaluation, because translator and
 * pendingException are per-instance state.
 */
namespace App.Data {
    using System;
    using System.Threading;
    using EvdeFen.Sql;

    internal class PushdownEvaluator : QueryEvaluationBase {
        private QueryTranslator translator;
        protected internal Exception pendingException = null;

        public override IQueryEvaluationResult CanExecute(SQLQuery query)
        {
            IQueryEvaluationResult what;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                // pendingException is cleared before evaluation. If it is set during evaluation,
                // it is thrown after the base call returns, while the lock is still held.
                pendingException = null;
                what = base.CanExecute(query);
                IQueryEvaluationResult qeresult = what;
                if (pendingException != null)
                {
                    throw pendingException;
                }
                return qeresult;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }

        protected internal override IQueryEvaluationResult ResolveStatement(
                SqlQueryStatement stat)
        {
            IQueryEvaluationResult result;
            // Failures while building the translator or loading column mappings are swallowed;
            // when no translator exists, every Is...Supported check returns false.
            try
            {
                this.InitializeFilter();
                // Column mappings are loaded only for queries without joins.
                if (stat.GetJoins().Size() == 0)
                {
                    this.LoadSelectedColumns(stat);
                }
            }
            catch (Exception e)
            {
            }
            result = base.ResolveStatement(stat);
            // The limit is passed on with OperationRank.Limit only when the base resolution
            // produced result info and the query has a LIMIT.
            if (result.GetResultInfo() != default
                    && stat.GetLimitExpr() != null)
            {
                r(stat.GetLimitExpr(),
                        OperationRank.Limit);
            }
            IQueryEvaluationResult l = result;
            return l;
        }

        public void InitializeFilter()
        {
            translator = new QueryTranslator(bqh.GetQuery().GetSelect(), TypeMapper
                    .P(bqg, bqh.GetQuery().GetSelect().GetTableName()));
        }

        private void LoadSelectedColumns(SqlQueryStatement queryStat)
        {
            SqlCollection<SqlColumn> columns = queryStat.GetColumns();
            // A select list made up of exactly one wildcard needs no mappings; a wildcard mixed
            // with other columns still loads them.
            if (!(columns.Get(0) is SqlWildcardColumn && columns.Size() == 1))
            {
                this.translator
                        .LoadColumnMappings(columns);
            }
        }

        protected internal override bool IsExpressionSupported(SqlExpression expr)
        {
            try
            {
                if (this.translator != null)
                {
                    // Support is the inverse of AppendExpression's return value, and a
                    // MissingColumnException counts as unsupported.
                    return !this.translator.AppendExpression(expr, new QueryBuilder(), null, false);
                }
            }
            catch (MissingColumnException)
            {
            }
            return false;
        }

        protected internal override bool IsOrderSupported(
                SqlOrderSpec orderSpec)
        {
            try
            {
                if (this.translator != null)
                {
                    // orderSpec is not used here. The whole ORDER BY of the current select is
                    // checked, so every spec gets the same answer.
                    return this.translator
                            .AppendOrderBy(bqh.GetQuery().GetSelect(), new QueryBuilder());
                }
            }
            catch (MissingColumnException)
            {
            }
            return false;
        }

        protected internal override bool IsAggregateSupported(SqlExpression expr)
        {
            try
            {
                // An aggregate counts as supported only when the translator has statistic aliases
                // and CollectGroupBy accepts the select; any exception counts as unsupported.
                if (this.translator != null && this.translator.StatisticAliases.J() != 0)
                {
                    return this.translator.CollectGroupBy(bqh
                            .GetQuery().GetSelect());
                }
            }
            catch (Exception e)
            {
            }
            return false;
        }

        protected internal override bool IsConditionSupported(SqlConditionNode node)
        {
            if (this.translator != null)
            {
                // Unlike the other checks, this one does not catch exceptions from the cast to
                // SqlExpression or from AppendFilterExpression.
                return this.translator.AppendFilterExpression((SqlExpression)node, new QueryBuilder());
            }
            return false;
        }
    }
}
