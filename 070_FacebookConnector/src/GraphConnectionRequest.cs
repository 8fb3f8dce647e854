/*
 * Turns a SelectRequest into a Graph API URL and a response layout for ExecuteRequest. Yh picks
 * the data and extra paths from RelationType, adds StaticXPath-to-StaticName mappings and
 * SubRepeatPath entries, then either takes the request's URL value or assembles one through
 * AppendQueryOptions. The access token and appsecret_proof are appended last, after every option,
 * and ExecuteRequest runs only once the paths and mappings are set.
 */
using System;

namespace FacebookConnector
{
    internal class GraphConnectionRequest : RequestOperationBase, IQueryRequest
    {
        public void Yh(SelectRequest request)
        {
            Context = request;
            // RelationType picks the layout. stats reads /json; conversions reads /json/values
            // plus /conversions and the two time mappings; leads reads /json/data plus
            // /field_data. Any other value reads the ItemXPath value, or /json/data when qP holds
            // for ItemXPath. Equals is case-sensitive, so Stats takes the ItemXPath branch.
            string relationType = StringHelper.hm(request.fJ("RelationType"), "");
            bool notStats = !relationType.Equals("stats");
            if (!notStats)
            {
                SetDataPath("/json");
            }
            else
            {
                bool notConversions = !relationType.Equals("conversions");
                if (!notConversions)
                {
                    SetDataPath("/json/values");
                    this.AddExtraPath("/conversions");
                    AddFieldMapping("/json/values/start_time", "start_time");
                    AddFieldMapping("/json/values/end_time", "end_time");
                }
                else
                {
                    bool notLeads = !relationType.Equals("leads");
                    if (!notLeads)
                    {
                        SetDataPath("/json/data");
                        this.AddExtraPath("/field_data");
                    }
                    else
                    {
                        bool hasItemXPath = !StringHelper.qP(request.fJ("ItemXPath"));
                        if (!hasItemXPath)
                        {
                            SetDataPath("/json/data");
                        }
                        else
                        {
                            SetDataPath(request.fJ("ItemXPath"));
                        }
                    }
                }
            }
            // BP(StaticXPath, i) is paired with BP(StaticName, i) by position, and fc for
            // StaticXPath alone bounds the loop.
            bool noStaticXPath = request.fc("StaticXPath") <= 0;
            if (!noStaticXPath)
            {
                for (int i = 0; i < request.fc("StaticXPath"); i++)
                {
                    AddFieldMapping(request.BP("StaticXPath", i), request.BP("StaticName", i));
                }
            }
            // SubRepeatPath entries become extra paths for every relation type except accounts,
            // where they are ignored even when present.
            bool flag = request.fc("SubRepeatPath") <= 0 || relationType.Equals("accounts");
            if (!flag)
            {
                int count = request.fc("SubRepeatPath");
                for (int j = 0; j < count; j++)
                {
                    this.AddExtraPath(request.BP("SubRepeatPath", j));
                }
            }
            // A URL value from the request is used as given, skipping AppendQueryOptions.
            // Otherwise the versioned base is followed by Target, or by me/ when qP holds for
            // Target. For Target 123 and RelationType posts with no Limit, the path ends
            // /123/posts?&limit=50.
            string url = request.fJ("URL");
            flag = !StringHelper.qP(url);
            if (!flag)
            {
                flag = StringHelper.qP(request.fJ("Target"));
                if (!flag)
                {
                    url = string.Format("https://graph.facebook.com/v{0}/", request.fJ("Version")) + request.fJ("Target") + "/";
                }
                else
                {
                    url = string.Format("https://graph.facebook.com/v{0}/me/", request.fJ("Version"));
                }
                url = AppendQueryOptions(request, url);
            }
            string accessToken = request.fJ("AccessToken");
            string clientSecret = request.fJ("client_secret");
            flag = url.IndexOf("access_token=") >= 0 || StringHelper.qP(accessToken);
            if (!flag)
            {
                // The URL built here always ends in "?" and then options, so "&" is appended;
                // a caller-supplied URL without "?" gets "?" instead.
                url = url + (url.IndexOf('?') >= 0 ? "&" : "?") + "access_token=" + StringHelper.qc(accessToken);
            }
            // The proof is added only when qP holds for neither the token nor client_secret and hk
            // returns true for UseAppsecretProof and true.
            flag = StringHelper.qP(accessToken) || StringHelper.qP(clientSecret) || !StringHelper.hk(request.fJ("UseAppsecretProof"), true);
            if (!flag)
            {
                try
                {
                    // The proof comes from the token and client secret through aW, Hmac.r,
                    // Hasher.D and EM; any exception there stops the call as a QueryException
                    // before ExecuteRequest.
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
        /// Appends the relation segment and a query string to url and returns it. Each option
        /// starts with &amp;, so the result reads ...?&amp;limit=... with an empty first pair.
        /// </summary>
        public string AppendQueryOptions(SelectRequest request, string url)
        {
            // videosuploaded is rewritten to the two-segment path videos/uploaded; any other
            // RelationType becomes the segment as it is.
            string relation = request.fJ("RelationType");
            bool flag = !relation.Equals("videosuploaded");
            if (!flag)
            {
                relation = "videos/uploaded";
            }
            url = url + relation + "?";
            // Limit defaults to 50, and a value int.Parse rejects (text, or a number out of int
            // range) is swallowed and leaves 50. Negatives become 50, while 0 and positive values
            // pass unchanged, so 200 gives &limit=200 and -5 gives &limit=50.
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
            flag = limit < 0;
            if (!flag)
            {
                url = url + "&limit=" + limit;
            }
            else
            {
                url += "&limit=50";
            }
            flag = StringHelper.qP(request.fJ("Fromdatetime"));
            if (!flag)
            {
                url = url + "&since=" + NormalizeValue(request.fJ("Fromdatetime"));
            }
            flag = StringHelper.qP(request.fJ("ToDateTime"));
            if (!flag)
            {
                // When the URL so far contains video_insights, ToDateTime is sent as from instead
                // of until, e.g. ToDateTime X yields &from=X.
                flag = !(url.IndexOf("video_insights") == -1);
                if (!flag)
                {
                    url = url + "&until=" + NormalizeValue(request.fJ("ToDateTime"));
                }
                else
                {
                    url = url + "&from=" + NormalizeValue(request.fJ("ToDateTime"));
                }
            }
            flag = StringHelper.qP(request.fJ("UpdatedSince"));
            if (!flag)
            {
                url = url + "&updated_since=" + NormalizeValue(request.fJ("UpdatedSince"));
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
            flag = StringHelper.qP(request.fJ("Summary"));
            if (!flag)
            {
                url = url + "&summary=" + StringHelper.qc(request.fJ("Summary"));
            }
            // ExtraUrlParameters is appended raw, with an & inserted only when it lacks a leading
            // one, so x=1 and &x=1 both end the URL with &x=1.
            flag = StringHelper.qP(request.fJ("ExtraUrlParameters"));
            if (!flag)
            {
                flag = request.fJ("ExtraUrlParameters").StartsWith("&");
                if (!flag)
                {
                    url += "&";
                }
                url += request.fJ("ExtraUrlParameters");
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
