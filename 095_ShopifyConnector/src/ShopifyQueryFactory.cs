/*
 * Makes paged query evaluation use PagedBulkQuery as its JSON query builder.
 */
using EvdeFen.Sql;

namespace ShopifyConnector
{
  internal class ShopifyQueryFactory : PagingQueryEvaluator
  {


    public override SqlJsonQueryBuilder CreateBuilder(QueryContext context) {
      SqlJsonQueryBuilder builder = new PagedBulkQuery(context);
      return builder;
    }
  }
}
