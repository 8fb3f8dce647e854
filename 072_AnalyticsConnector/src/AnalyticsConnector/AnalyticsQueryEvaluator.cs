/*
 * Decides which parts of a SQL SELECT can be handed to the analytics service and which the base
 * evaluator must handle itself. EvaluateQuery builds a GaQueryBuilder for the statement, keeps it
 * and the statement in fields, and then defers to the base evaluation. IsUnsupportedTable and
 * CanPushDownCriteria read those fields, so they depend on EvaluateQuery having run first for the
 * same statement. Criteria the builder rejects end up in its unsupported-filter list, and
 * MarkRankedConditions passes the ones with a given rank on to l.
 */
using EvdeFen.Sql;
using System;
using System.Linq;

namespace AnalyticsConnector
{
    internal class AnalyticsQueryEvaluator : QueryEvaluatorBase
    {
        private GaQueryBuilder queryBuilder;
        private EvdeFen.Sql.SqlQueryStatement statement;
        protected internal override IQueryEvaluationResult EvaluateQuery(EvdeFen.Sql.SqlQueryStatement query)
        {

            queryBuilder = new GaQueryBuilder(query);
            statement = query;
            // An ApiException while setting up columns is swallowed, so the base evaluation below
            // still runs with whatever column state the builder reached.
            try
            {
                queryBuilder.SetColumnProvider(CriteriaConverter.j(u, query.GetTableName()));
                queryBuilder.ParseColumns();
            }
            catch (ApiException)
            {
            }
            IQueryEvaluationResult result = base.EvaluateQuery(query);
            return result;
        }
        protected internal override bool IsUnsupportedTable(SqlOrderSpec orderSpec)
        {
            try
            {
                // The accountsummaries table counts as supported without the column lookup below.
                if (ConnectionStringParser2.yi(statement.GetTableName(), "accountsummaries"))
                {
                    return false;
                }
                // The return value is discarded; the call is only a check, and any exception it
                // throws marks the table unsupported.
                CriteriaConverter.j(u, statement.GetTableName(), false);
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }
        protected internal override bool CanPushDownCriteria(SqlExpression expression)
        {
            // The base answer is the fallback for flagged or pseudo columns whose operator is
            // neither of the two special cases.
            bool supported = base.CanPushDownCriteria(expression);
            try
            {
                if (expression is SqlCriteria)
                {
                    SqlCriteria criteria = (SqlCriteria)expression;
                    EvdeFen.Sql.ColumnInfo column = queryBuilder.GetColumnProvider().y(criteria.GetResolvedLeftName());
                    // For flagged or pseudo columns, equality is always pushed down, and IN only
                    // for Traffic.dimensions. For example, Traffic.dimensions IN ('a','b') gives
                    // true, while a greater-than test on such a column returns the base answer.
                    if (ConnectionStringParser2.Z(column.GetExtraInfo(AnalyticsTableBase.Y), false) || queryBuilder.IsPseudoColumn(column))
                    {
                        if (criteria.GetOperator() == ComparisonType.EQUAL)
                        {
                            return true;
                        }
                        if (ConnectionStringParser2.yi(column.GetTableName(), "Traffic") && ConnectionStringParser2.yi(column.GetColumnName(), "dimensions") && criteria.GetOperator() == ComparisonType.IN)
                        {
                            return true;
                        }
                        return supported;
                    }
                    // The builder's result is negated. When ApplyCriteriaSimple returns true, the
                    // criterion is reported as not pushable and the WHERE-ranked unsupported
                    // filters are marked.
                    supported = !queryBuilder.ApplyCriteriaSimple(expression, new CriteriaTrace(), false, false, SqlLogicalOperator.Unknown);
                    if (!supported)
                    {
                        MarkRankedConditions(OperationRank.Where);
                    }
                }
            }
            catch (ApiException)
            {
                // Any ApiException keeps the criterion out of the pushdown.
                return false;
            }
            return supported;
        }
        /// <summary>
        /// Only filters whose Rank equals the argument are touched. An IN-with-subselect condition
        /// is replaced on the filter itself by its right side before being passed on, so the stored
        /// operand changes.
        /// </summary>
        protected internal void MarkRankedConditions(OperationRank rank)
        {
            ObjectList<RankedOperand> filters = queryBuilder.GetUnsupportedFilters();
            ListEnumerator<RankedOperand> enumerator = filters.t();
            try
            {
                while (enumerator.MoveNext())
                {
                    RankedOperand filter = enumerator.get_Current();
                    if (filter.Rank == rank)
                    {
                        if (filter.Operand is SqlConditionInSelect)
                        {
                            filter.Operand = ((SqlConditionInSelect)filter.Operand).GetRight();
                        }
                        l(filter.Operand, rank);
                    }
                }
            }
            finally
            {
                // The enumerator is disposed even when l throws.
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
        }
    }
} // namespace AnalyticsConnector
