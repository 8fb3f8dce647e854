/*
 * Evaluates SQL queries that a remote query can only partly answer. Before the base evaluation, a
 * subclass-supplied SqlJsonQueryBuilder prepares the remote query and reports, per OperationRank,
 * the clauses it could not express. After base.EvaluateQuery, each of those items is passed to R
 * with its rank and the result is marked Partial. The Rejects overrides read the same clauses map,
 * so EvaluateQuery must run first on each instance.
 */
using System;
namespace ShopifyConnector
{
    internal abstract class PagingQueryEvaluator : SqlEvaluator
    {
        private Dictionary2<EvdeFen.Sql.OperationRank, ItemList<object>> clauses;
        protected Dictionary2<string, string[]> ColumnAliases = new Dictionary2<string, string[]>();
        protected PagingQueryEvaluator()
        {
        }
        /// <summary>
        /// The context passed in has only a parser and a connection. Its state store and page
        /// provider stay null, so the builder's page maps live only as long as the builder.
        /// </summary>
        public abstract SqlJsonQueryBuilder CreateBuilder(QueryContext p0);
        protected internal override EvdeFen.Sql.IQueryEvaluationResult EvaluateQuery(EvdeFen.Sql.SqlQueryStatement statement)
        {
            try
            {
                QueryContext context = new QueryContext();
                context.SetParser(bhz.GetQuery());
                context.SetConnection(bhy);
                SqlJsonQueryBuilder builder;
                builder = this.CreateBuilder(context);
                builder.Prepare();
                this.clauses = builder.GetClauses();
            }
            catch (System.Exception)
            {
                return new PartialResult(EvdeFen.Sql.ResultInfo.Partial);
            }
            EvdeFen.Sql.IQueryEvaluationResult result;
            result = base.EvaluateQuery(statement);
            // This block ends by casting result to PartialResult, so base.EvaluateQuery must
            // return that type whenever there are leftover clauses.
            if (this.clauses.u() > 0)
            {
                MapCursor cursor;
                cursor = this.clauses.R();
                while (cursor.rl())
                {
                    EvdeFen.Sql.OperationRank rank;
                    rank = (EvdeFen.Sql.OperationRank)(cursor.rN());
                    ItemList<object> items;
                    items = this.clauses.I(rank);
                    Enumerator<object> itemEnum = items.L();
                    try
                    {
                        while (itemEnum.MoveNext())
                        {
                            object item;
                            item = itemEnum.get_Current();
                            // An IN criterion is passed on by its right side alone only when kb
                            // returns non-null for its left column and the right side is a
                            // subquery condition or an expression list. Every other item,
                            // criterion or not, is passed whole.
                            if (item is EvdeFen.Sql.SqlCriteria)
                            {
                                bool useRight = false;
                                EvdeFen.Sql.ComparisonType comparison = ((EvdeFen.Sql.SqlCriteria)(item)).GetOperator();
                                if (comparison == EvdeFen.Sql.ComparisonType.IN)
                                {
                                    string tableName = statement.GetTableName();
                                    if (((EvdeFen.Sql.SqlCriteria)(item)).GetLeft() is EvdeFen.Sql.SqlGeneralColumn)
                                    {
                                        tableName = StringUtil.xo(((EvdeFen.Sql.SqlGeneralColumn)(((EvdeFen.Sql.SqlCriteria)(item)).GetLeft())).GetTableName(), tableName);
                                    }
                                    object columnInfo;
                                    columnInfo = kb(tableName, ((EvdeFen.Sql.SqlCriteria)(item)).GetResolvedLeftName());
                                    if (columnInfo != null && (item is EvdeFen.Sql.SqlConditionInSelect || ((EvdeFen.Sql.SqlCriteria)(item)).GetRight() is EvdeFen.Sql.SqlExpressionList))
                                    {
                                        useRight = true;
                                    }
                                }
                                if (useRight)
                                {
                                    this.R(((EvdeFen.Sql.SqlCriteria)(item)).GetRight(), rank);
                                }
                                else
                                {
                                    this.R(item, rank);
                                }
                            }
                            else
                            {
                                this.R(item, rank);
                            }
                        }
                    }
                    finally
                    {
                        if (itemEnum != null)
                        {
                            ((System.IDisposable)(itemEnum)).Dispose();
                        }
                    }
                }
                ((PartialResult)(result)).u(EvdeFen.Sql.ResultInfo.Partial);
            }
            return result;
        }
        /// <summary>
        /// The expression itself is not inspected: every expression is rejected exactly when the
        /// builder recorded no Where leftovers. clauses must already be set, since no exception is
        /// caught here.
        /// </summary>
        protected internal override bool RejectsExpression(EvdeFen.Sql.SqlExpression expression)
        {
            bool rejected = !clauses.ContainsKey((object)EvdeFen.Sql.OperationRank.Where);
            return rejected;
        }
        /// <summary>
        /// Only an order spec the base class rejects is examined further. It stays rejected unless
        /// the builder recorded that same spec under OrderBy. Any exception, such as clauses still
        /// being null, yields false.
        /// </summary>
        protected internal override bool RejectsOrderSpec(EvdeFen.Sql.SqlOrderSpec orderSpec)
        {
            try
            {
                if (base.RejectsOrderSpec(orderSpec))
                {
                    return !clauses.ContainsKey((object)EvdeFen.Sql.OperationRank.OrderBy) || !clauses.I(EvdeFen.Sql.OperationRank.OrderBy).Contains(orderSpec);
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Same rule as RejectsOrderSpec, with columns checked against the SelectListItem
        /// leftovers.
        /// </summary>
        protected internal override bool RejectsColumn(EvdeFen.Sql.SqlColumn column)
        {
            try
            {
                if (base.RejectsColumn(column))
                {
                    return !clauses.ContainsKey((object)EvdeFen.Sql.OperationRank.SelectListItem) || !clauses.I(EvdeFen.Sql.OperationRank.SelectListItem).Contains(column);
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }
    }
}
