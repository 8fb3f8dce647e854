/*
 * Requests an insights report from the Graph API for a Target or a report run and hands the URL to
 * ExecuteRequest. Yh requires Target and RelationType. It uses /json for a POST Method; otherwise
 * it uses /json/data, with ExtraXPaths base paths and SubRepeatPath extra paths. It then takes the
 * request's URL value or builds one from Version, the report ID and AppendInsightsOptions. Token
 * and appsecret_proof handling matches GraphConnectionRequest and comes last, before
 * ExecuteRequest.
 */
using System;

namespace FacebookConnector
{
    internal class GraphReportRequest : RequestOperationBase, IQueryRequest
    {
        public void Yh(SelectRequest request)
        {
            Context = request;
            // Both RequireField calls run before any path is set, with GetReport as the third
            // argument.
            RequireField("Target", request, "GetReport");
            RequireField("RelationType", request, "GetReport");
            string method = request.fJ("Method");
            // Only a Method of exactly POST, compared case-sensitively, selects /json and skips
            // the ExtraXPaths and SubRepeatPath steps. A Method for which qP holds, or any other
            // value such as post, takes the /json/data branch.
            bool flag = StringHelper.qP(method) || !method.Equals("POST");
            if (!flag)
            {
                SetDataPath("/json");
            }
            else
            {
                SetDataPath("/json/data");
                flag = StringHelper.qP(request.fJ("ExtraXPaths"));
                if (!flag)
                {
                    // Each element yA returns for ExtraXPaths, called with true and a comma,
                    // becomes a base path in order.
                    string[] extraPaths = StringHelper.yA(request.fJ("ExtraXPaths"), true, ",");
                    for (int index = 0; index < extraPaths.Length; index++)
                    {
                        string extraPath = extraPaths[index];
                        AddBasePath(extraPath);
                    }
                }
                // SubRepeatPath entries are skipped for the accounts relation type, as in
                // GraphConnectionRequest.
                flag = request.fc("SubRepeatPath") <= 0 || request.fJ("RelationType").Equals("accounts");
                if (!flag)
                {
                    int count = request.fc("SubRepeatPath");
                    for (int i = 0; i < count; i++)
                    {
                        this.AddExtraPath(request.BP("SubRepeatPath", i));
                    }
                }
            }
            // The path ID is ReportRunId, or Target when qP holds for ReportRunId;
            // AppendInsightsOptions repeats that test to decide whether options are added.
            string reportId = request.fJ("ReportRunId");
            flag = !StringHelper.qP(reportId);
            if (!flag)
            {
                reportId = request.fJ("Target");
            }
            // A URL value from the request is used unchanged, and no insights segment or option is
            // appended to it.
            string url = request.fJ("URL");
            flag = !StringHelper.qP(url);
            if (!flag)
            {
                url = string.Format("https://graph.facebook.com/v{0}/", request.fJ("Version")) + reportId + "/";
                url = AppendInsightsOptions(request, url);
            }
            string accessToken = request.fJ("AccessToken");
            string clientSecret = request.fJ("client_secret");
            flag = url.IndexOf("access_token=") >= 0 || StringHelper.qP(accessToken);
            if (!flag)
            {
                url = url + (url.IndexOf('?') >= 0 ? "&" : "?") + "access_token=" + StringHelper.qc(accessToken);
            }
            flag = StringHelper.qP(accessToken) || StringHelper.qP(clientSecret) || !StringHelper.hk(request.fJ("UseAppsecretProof"), true);
            if (!flag)
            {
                try
                {
                    // Any exception from the proof chain is rethrown wrapped in QueryException, so
                    // ExecuteRequest is not reached once the flag calls for a proof that cannot be
                    // built.
                    string proof = StringHelper.EM(Hasher.D(Hmac.r(StringHelper.aW(accessToken), StringHelper.aW(clientSecret)), 8));
                    url = url + "&appsecret_proof=" + StringHelper.qc(proof);
                }
                catch (Exception ex)
                {
                    throw new QueryException(ex);
                }
            }
            ExecuteRequest(request, url);
        }

        /// <summary>
        /// Appends insights? and, only when qP holds for ReportRunId, the query options. With a
        /// report run ID the result stops at insights?, e.g. 555/insights? with no limit.
        /// </summary>
        public string AppendInsightsOptions(SelectRequest request, string url)
        {
            url += "insights?";
            bool flag = !StringHelper.qP(request.fJ("ReportRunId"));
            if (!flag)
            {
                int limit = 50;
                flag = StringHelper.qP(request.fJ("Limit"));
                if (!flag)
                {
                    try
                    {
                        limit = int.Parse(request.fJ("Limit"));
                    }
                    catch (Exception)
                    {
                    }
                }
                // Limit defaults to 50, and an unparsable value leaves 50. A value of 50 or more
                // is capped at 50, and smaller values, negatives included, pass as given: 20 gives
                // &limit=20 and 500 gives &limit=50, whereas AppendQueryOptions lets 500 through.
                flag = limit >= 50;
                if (!flag)
                {
                    url = url + "&limit=" + limit;
                }
                else
                {
                    url += "&limit=50";
                }
                // Breakdowns, ActionBreakdowns, Level and ActionAttributionWindows are appended as
                // given, without qc, unlike Fields, Filter, TimeInterval, TimeIncrement and
                // DatePreset.
                flag = StringHelper.qP(request.fJ("Breakdowns"));
                if (!flag)
                {
                    url = url + "&breakdowns=" + request.fJ("Breakdowns");
                }
                flag = StringHelper.qP(request.fJ("ActionBreakdowns"));
                if (!flag)
                {
                    url = url + "&action_breakdowns=" + request.fJ("ActionBreakdowns");
                }
                flag = StringHelper.qP(request.fJ("Level"));
                if (!flag)
                {
                    url = url + "&level=" + request.fJ("Level");
                }
                flag = StringHelper.qP(request.fJ("ActionAttributionWindows"));
                if (!flag)
                {
                    url = url + "&action_attribution_windows=" + request.fJ("ActionAttributionWindows");
                }
                flag = StringHelper.qP(request.fJ("Fromdatetime"));
                if (!flag)
                {
                    url = url + "&since=" + NormalizeValue(request.fJ("Fromdatetime"));
                }
                // ToDateTime is always sent as until here; there is no video_insights switch to
                // from.
                flag = StringHelper.qP(request.fJ("ToDateTime"));
                if (!flag)
                {
                    url = url + "&until=" + NormalizeValue(request.fJ("ToDateTime"));
                }
                flag = StringHelper.qP(request.fJ("Offset"));
                if (!flag)
                {
                    url = url + "&offset=" + NormalizeValue(request.fJ("Offset"));
                }
                flag = StringHelper.qP(request.fJ("Fields"));
                if (!flag)
                {
                    url = url + "&fields=" + StringHelper.qc(request.fJ("Fields"));
                }
                flag = StringHelper.qP(request.fJ("Filter"));
                if (!flag)
                {
                    url = url + "&filtering=" + StringHelper.qc(request.fJ("Filter"));
                }
                flag = StringHelper.qP(request.fJ("TimeInterval"));
                if (!flag)
                {
                    url = url + "&time_range=" + StringHelper.qc(request.fJ("TimeInterval"));
                }
                flag = StringHelper.qP(request.fJ("TimeIncrement"));
                if (!flag)
                {
                    url = url + "&time_increment=" + StringHelper.qc(request.fJ("TimeIncrement"));
                }
                flag = StringHelper.qP(request.fJ("DatePreset"));
                if (!flag)
                {
                    url = url + "&date_preset=" + StringHelper.qc(request.fJ("DatePreset"));
                }
                flag = StringHelper.qP(request.fJ("ExtraUrlParameters"));
                if (!flag)
                {
                    // ExtraUrlParameters gets a leading & only if it lacks one, so x=1 and &x=1
                    // both end the URL with &x=1.
                    flag = request.fJ("ExtraUrlParameters").StartsWith("&");
                    if (!flag)
                    {
                        url += "&";
                    }
                    url += request.fJ("ExtraUrlParameters");
                }
            }
            string result = url;
            return result;
        }

        public string YW()
        {
            return "";
        }
    }
}
