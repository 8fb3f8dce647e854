/*
 * Sends a prepared Graph URL and parses the JSON response through AsyncRequest, passing itself to
 * AsyncRequest.a. Callers set the data root and add base paths, extra paths and field mappings
 * before ExecuteRequest; these lists live on the instance. While reading the response, it looks
 * for a usage throttle header and keeps the larger of the app and account percentages. AddResult
 * then passes that header name and value to request.Bl.
 */
using System;
using System.Xml.XPath;

using EvdeFen.Sql;

namespace FacebookConnector {
  internal abstract class RequestOperationBase : OperationBase, IResponseListener {
    public void SetDataPath(string path) {
      //RootDataPath
      dataPath = path;
    }

    public void AddBasePath(string path) {
      basePaths.Add(path);
    }

    public void AddExtraPath(string path) {
      extraPaths.Add(path);
    }

    public void AddFieldMapping(string path, string name) {
      fieldMappings.N(path, name);
    }

    /// <summary>
    /// Static, so it can prepare any HttpRequest. Only URLs that contain /accounts? get the two
    /// extra settings ny(true) and Qn("access_token").
    /// </summary>
    public static void ConfigureRequest(HttpRequest httpRequest, string url) {
      httpRequest.bk(true);
      httpRequest.QX(url);
      httpRequest.a("application/json");

      bool isAccounts = url.IndexOf("/accounts?") > -1;
      if (isAccounts) {
        httpRequest.ny(true);
        httpRequest.Qn("access_token");
      }
    }

    public void ExecuteRequest(SelectRequest request, string url) {
      Context = request;
      HttpRequest httpRequest = new HttpRequest(request.ff());
      ConfigureRequest(httpRequest, url);
      HttpPost post = new HttpPost(httpRequest);
      // A Method input overrides the default GET unless StringHelper.qP holds for it.
      string method = "GET";

      bool flag = StringHelper.qP(request.fJ("Method"));
      if (!flag) {
        method = request.fJ("Method");
      }

      try {
        string response = new HttpClient().K(post, method);

        // x-fb-ads-insights-throttle is checked first, so if both headers come back, the insights
        // header is the one read. throttleHeader is a field, so a name found on an earlier call
        // stays set.
        flag = post.t().Contains("x-fb-ads-insights-throttle");
        if (flag) {
          throttleHeader = "x-fb-ads-insights-throttle";
        } else {
          flag = post.t().Contains("x-ad-account-usage");
          if (flag) {
            throttleHeader = "x-ad-account-usage";
          }
        }
        flag = StringHelper.qP(throttleHeader);
        if (!flag) {
          string usage = (string) post.t().v(throttleHeader);
          flag = usage != null;
          if (flag) {
            //try parsing our percentage
            var appIndex = usage.IndexOf("\"app_id_util_pct\": ");
            var accountIndex = usage.IndexOf("\"acc_id_util_pct\": ");
            var appPercent = 0.0;
            var accountPercent = 0.0;

            flag = appIndex > -1;
            if (flag) {
              string text = TextHelper.p(usage, appIndex+19, appIndex+19+4);
              try {
                appPercent = StringHelper.C(text, 0.0, StringHelper.aqf);
              } catch (Exception) {
              }
            }
            flag = accountIndex > -1;
            if (flag) {
              string text = TextHelper.p(usage, accountIndex+19, accountIndex+19+4);
              try {
                accountPercent = StringHelper.C(text, 0.0, StringHelper.aqf);
              } catch (Exception) {
              }
            }
            // The larger percentage is kept as text, and a tie takes the account value. For
            // example, app 12.5 and account 40 give "40".
            throttleValue = appPercent > accountPercent ? "" + appPercent : "" + accountPercent;
          }
        }

        AsyncRequest asyncRequest = new AsyncRequest(request);
        asyncRequest.a(this);

        // The error message path and both paging paths are added on every call. The two paging
        // entries pair a next link found under data, or at the top level, with the name Nextpage.
        fieldMappings.N("/json/error/message", "errormessage");
        fieldMappings.N("/json/data/paging/next", "Nextpage");
        fieldMappings.N("/json/paging/next", "Nextpage"); //these two lines cover when and if facebook will change the header return on the next page
        asyncRequest.j(AsyncRequest.adw);

        flag = StringHelper.qP(request.fJ("AggregateFormat"));
        if (!flag) {
          asyncRequest.e(request.fJ("AggregateFormat"));
        }

        NameValueCollection aggregatePaths = new NameValueCollection();
        // Aggregate paths are built as in PostOperationBase, but relative to dataPath. With the
        // default data root, an entry id gives /json/data/id.
        for (int index = 0; index < request.fc("RelativeAggregateXPaths"); index++) {
          aggregatePaths.N(dataPath + "/" + request.BP("RelativeAggregateXPaths", index),
             request.BP("RelativeAggregateXPathName", index));
        }
        asyncRequest.u(aggregatePaths);

        asyncRequest.w(secondaryMappings);

        flag = extraPaths.Vl() > 0;
        if (flag) {
          // Each extra path is rebuilt with dataPath in front of it before the list goes to
          // AsyncRequest.F.
          for (int index = 0; index < extraPaths.Vl(); index++) {
            extraPaths.y(index, dataPath + extraPaths.BO(index));
          }
          asyncRequest.F(extraPaths);
        }

        // The data root goes to the front of basePaths only if it is not already there, so
        // repeated calls do not add it twice.
        flag = !basePaths.Contains(dataPath);
        if (flag) {
          basePaths.Insert(0, dataPath);
        }
        asyncRequest.v(false);

        asyncRequest.a(response, fieldMappings, basePaths, true);
      } finally {
        post.O();
      }
    }

    /// <summary>
    /// The class lists IResponseListener again, so calls made through that interface reach this
    /// method rather than OperationBase.AddResult.
    /// </summary>
    public void AddResult(SelectRequest request) {
      bool flag = StringHelper.qP(throttleHeader);
      if (!flag) {
        request.Bl(throttleHeader, throttleValue);
      }
      request.fg();
    }

    /// <summary>
    /// Both stay "" until a throttle header is seen. AddResult passes them on only when
    /// StringHelper.qP does not hold for throttleHeader.
    /// </summary>
    private string throttleValue = "";
    private string throttleHeader = "";

    // Root path of the response data
    private string dataPath = "/json/data";

    /// <summary>
    /// ExecuteRequest places dataPath first in this list before the response is parsed.
    /// </summary>
    private StringList<string> basePaths = new StringList<string>();

    private StringList<string> extraPaths = new StringList<string>();

    private NameValueCollection fieldMappings = new NameValueCollection();

    private NameValueCollection secondaryMappings = new NameValueCollection();
  }
}
