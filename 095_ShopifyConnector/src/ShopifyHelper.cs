/*
 * Shared helpers for GraphQL calls. CreateGraphQlRequest builds a JSON request to the shop's
 * GraphQL endpoint with the access-token header. CreateErrorPolicy reads errors from
 * errors/message and errors/extensions/code. CheckThrottle rethrows any error the policy caught,
 * replacing throttle errors with a ThrottleException that carries a wait. BuildBulkQuery wraps a
 * selection in a bulkOperationRunQuery mutation.
 */
using System;
using EvdeFen.Sql;

namespace ShopifyConnector
{
  internal class ShopifyHelper
  {
    public static HttpRequest CreateGraphQlRequest(ConnectionInfo connection) {

      HttpRequest httpJector = ColumnInfoHelper.QO(connection);

      string shopUrl = connection.GetConnectionProperty("ShopUrl");
      string graphQL = shopUrl + (shopUrl.EndsWith("/") ? "" : "/") + "admin/api/2021-10/graphql.json";

      httpJector.YX(graphQL);

      ApplyAuthHeaders(connection, httpJector);

      httpJector.tj(true); // allow any response code - we need to extract errors from content
      httpJector.tg("application/json");
      httpJector.q("application/json");

      return httpJector;
    }

    public static void ApplyAuthHeaders(ConnectionInfo connection, HttpRequest request) {
      string authscheme = connection.GetConnectionProperty("authscheme");
      string oauthaccesstoken = connection.GetConnectionProperty("oauthaccesstoken");
      string accessToken = connection.GetConnectionProperty("AccessToken");

      // The header carries the OAuth token under the oauth scheme, or the AccessToken property
      // under accesstoken. Any other combination throws before a request is sent.
      if (StringUtil.xy(authscheme, "oauth") && !StringUtil.wy(oauthaccesstoken)) {
        request.L("X-Shopify-Access-Token", oauthaccesstoken);
      } else if (StringUtil.xy(authscheme, "accesstoken") && !StringUtil.wy(accessToken)) {
        request.L("X-Shopify-Access-Token", accessToken);
      } else {
        throw new ApiException("500", StringUtil.Pv("To connect to the Shopify API, you must specify the '{0}' property.", new string[] {"AccessToken or OAuthAccessToken"}));
      }
    }
    
    public static ErrorPolicy CreateErrorPolicy() {
      ErrorPolicy httpError = new ErrorPolicy(new string[] { "/json/errors/message" }, new string[] { "/json/errors/extensions/code" }, null, null, null, null, null, null);
      return httpError;
    }

    public static void CheckThrottle(ErrorPolicy errorPolicy, ResultSet results) {
      ThrottleInfo cost = (ThrottleInfo) StateStoreHelper.GetState(results, "QueryCostAndThrottleStatus");

      ApiException exception = errorPolicy.P();
      if (exception != null) {

        string errorMessage = StringUtil.NV(exception);
        // The check is case-sensitive. Without stored throttle figures, the original exception is
        // thrown.
        if (cost != null && errorMessage.Contains("Throttled")) {
          // For example, requestedCost 100, availablePoints 40 and restoreRate 50 give 60 / 50 *
          // 1000 = 1200. The cast truncates the double result.
          int secondsToWait = (int) ((cost.requestedCost - cost.availablePoints) / cost.restoreRate * 1000);
          exception = new ThrottleException("Throttle exceeded!");
          ((ThrottleException) exception).c(secondsToWait);
        }

        throw exception;
      }
    }


    public static string BuildBulkQuery(string query) {
      GraphQueryWriter writer = new GraphQueryWriter();
      writer.AddMutationField("/bulkOperationRunQuery/userErrors/message");
      writer.AddMutationField("/bulkOperationRunQuery/userErrors/field");
      writer.AddMutationField("/bulkOperationRunQuery/bulkOperation/status");
      writer.AddMutationField("/bulkOperationRunQuery/bulkOperation/id");
      // The selection is inserted between double quotes unchanged, so it must not contain a bare
      // double quote itself.
      writer.AddMutationFieldWithArgs("/bulkOperationRunQuery", "query", "\"" + query + "\"");
      string bulkQuery = writer.ToString();
      return bulkQuery;
    }
  }
}
