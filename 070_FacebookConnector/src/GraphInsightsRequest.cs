/*
 * Reads Graph API insights for a page, an app or a video. Yh uses a supplied URL as is. Otherwise
 * it builds one from ID, or from Target plus an insights edge chosen by IsApp and then IsVideo,
 * and adds metric, period, since and until through BuildQueryString. It then appends access_token
 * and appsecret_proof, sets the row path (adding /values for non-app requests) and calls
 * ExecuteRequest.
 */
using System;

namespace FacebookConnector
{
    internal class GraphInsightsRequest : RequestOperationBase, IQueryRequest
    {
        public string YW()
        {
            return "";
        }

        public void Yh(SelectRequest request)
        {
            Context = request;
            bool isApp = StringHelper.hk(request.fJ("IsApp"), false);
            bool isVideo = StringHelper.hk(request.fJ("IsVideo"), false);
            string url = request.fJ("URL");
            bool flag = !StringHelper.qP(url);
            if (!flag)
            {
                string target = request.fJ("ID");
                // A given ID is used directly as the path. Only when there is no ID must Target,
                // Period and InsightName all be present; otherwise GetInsightException is thrown.
                flag = !StringHelper.qP(target);
                if (!flag)
                {
                    flag = !StringHelper.qP(request.fJ("Target")) && !StringHelper.qP(request.fJ("Period")) && !StringHelper.qP(request.fJ("InsightName"));
                    if (!flag)
                    {
                        throw ErrorMessages.CreateException("GetInsightException", "To retrieve an insights, you must specify the target, insight name, and period.", new object[0]);
                    }
                    string insightPath = "/insights";
                    // IsApp wins over IsVideo: if both are true the edge is /app_insights, and if
                    // neither is true it is /insights.
                    flag = !isApp;
                    if (!flag)
                    {
                        insightPath = "/app_insights";
                    }
                    else
                    {
                        flag = !isVideo;
                        if (!flag)
                        {
                            insightPath = "/video_insights";
                        }
                    }
                    target = request.fJ("Target") + insightPath;
                }
                NameValueCollection parameters = new NameValueCollection();
                flag = StringHelper.qP(request.fJ("InsightName"));
                if (!flag)
                {
                    parameters.N("metric", request.fJ("InsightName"));
                }
                flag = StringHelper.qP(request.fJ("Period"));
                if (!flag)
                {
                    parameters.N("period", request.fJ("Period"));
                }
                flag = StringHelper.qP(request.fJ("Fromdatetime"));
                if (!flag)
                {
                    parameters.N("since", NormalizeValue(request.fJ("Fromdatetime")));
                }
                flag = StringHelper.qP(request.fJ("ToDateTime"));
                if (!flag)
                {
                    parameters.N("until", NormalizeValue(request.fJ("ToDateTime")));
                }
                // When no parameters were added, the URL ends at the target with no '?' at all.
                flag = parameters.K() <= 0;
                if (!flag)
                {
                    url = string.Format("https://graph.facebook.com/v{0}/", request.fJ("Version")) + target + "/?" + BuildQueryString(parameters);
                }
                else
                {
                    url = string.Format("https://graph.facebook.com/v{0}/", request.fJ("Version")) + target;
                }
            }
            string accessToken = request.fJ("AccessToken");
            string clientSecret = request.fJ("client_secret");
            flag = url.IndexOf("access_token=") >= 0 || StringHelper.qP(accessToken);
            if (!flag)
            {
                // Unlike the other Graph requests, this one chooses between '?' and '&' here,
                // because the URL built above may have no query string.
                url += ((url.IndexOf("?") == -1) ? "?" : "&");
                url = url + "access_token=" + StringHelper.qc(accessToken);
            }
            flag = StringHelper.qP(accessToken) || StringHelper.qP(clientSecret) || !StringHelper.hk(request.fJ("UseAppsecretProof"), true);
            if (!flag)
            {
                try
                {
                    string proof = StringHelper.EM(Hasher.D(Hmac.r(StringHelper.aW(accessToken), StringHelper.aW(clientSecret)), 8));
                    url = url + "&appsecret_proof=" + StringHelper.qc(proof);
                }
                catch (Exception ex)
                {
                    throw new QueryException(ex);
                }
            }
            // Both branches read rows from /json/data; only non-app responses also get the extra
            // /values path.
            flag = !isApp;
            if (!flag)
            {
                SetDataPath("/json/data");
            }
            else
            {
                this.AddExtraPath("/values");
                SetDataPath("/json/data");
            }
            ExecuteRequest(request, url);
        }

        /// <summary>
        /// Writes each key and its value as key=value&amp;, then trims the result to drop the
        /// trailing '&amp;'. For example, metric=x&amp;period=day&amp; becomes
        /// metric=x&amp;period=day.
        /// </summary>
        private string BuildQueryString(NameValueCollection parameters)
        {
            StringJoiner joiner = new StringJoiner();
            KeyIterator keys = parameters.L();
            while (keys.Rs())
            {
                string key = (string)keys.Rt();
                joiner.RO(key);
                joiner.RO("=");
                joiner.RO(parameters.v(key));
                joiner.RO("&");
            }
            string result = joiner.ToString().Substring(0, joiner.D() - 1);
            return result;
        }

        protected internal string BaseUrl = "";

        protected internal string ApiVersion = "";

        protected internal bool UseSecretProof = false;
    }
}
