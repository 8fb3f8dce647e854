/*
 * Runs one paged GraphQL select. It builds a PagedBulkQuery from the request and posts its JSON to
 * the shop's GraphQL endpoint. The response goes through a stage chain whose outer
 * ThrottleStatusTracker stores cost figures before handing rows inward. After the post the chain
 * is reset, and CheckThrottle turns any error caught by the policy into an exception.
 */
using EvdeFen.Sql;

namespace ShopifyConnector
{
  internal class BulkJobRunner : IActionHandler {
    public void Qg(IRequestContext a) {
      RunBulkJob(a);
    }

    public string Qt() {
      return GetDisplayName();
    }

    public void RunBulkJob(IRequestContext a) {
      QueryContext queryContext = new QueryContext(a);

      BulkQueryOperation.ThrottleRequests(queryContext.GetConnection(), queryContext.GetStateStore());
      SqlJsonQueryBuilder builder = new PagedBulkQuery(queryContext);

      builder.Prepare();

      QueryStage stage = new ThrottleStatusTracker(new PaginationDecorator(new EmptyRowHandler()));

      ErrorPolicy errorPolicy = ShopifyHelper.CreateErrorPolicy();
      var request = ShopifyHelper.CreateGraphQlRequest((ConnectionInfo) queryContext.GetConnection());

      WebRequestHandler handler = new WebRequestHandler(request, QueryHelper.CreateResponseWithFields(a, stage, builder, errorPolicy, new[]{"/json"}));
      handler.SetUrl(builder.ToJson());
      handler.SendPost();

      // Ev on the tracker forwards the context to the inner stages after the post has delivered
      // all rows.
      stage.Ev(queryContext);

      // This must follow the post, because the throttle figures it reads were stored by the
      // tracker while the response was handled.
      ShopifyHelper.CheckThrottle(errorPolicy, queryContext.GetStateStore());
    }

    public string GetDisplayName() {
      string ret = null;
      return ret;
    }
  }
}
