/*
 * Prepares an authorization against the Graph oauth/access_token endpoint and records token
 * details on the request. Yh passes fixed values, the versioned token URL and any state to the
 * AuthContext from aJ. It then calls OAuthHelper.hX with 1 for AuthMode APP or 0 otherwise. A
 * short or missing expires can lead to a form POST exchange, whose response goes to an
 * AsyncRequest along with this instance. Context.fg runs last.
 */
using System;

namespace FacebookConnector
{
    internal class OAuthTokenExchanger : OperationBase, IQueryRequest, IResponseListener
    {
        public string YW()
        {
            return "";
        }

        public void Yh(SelectRequest request)
        {
            Context = request;
            AuthContext auth = AuthContext.aJ(request);
            bool flag = !auth.es().Equals("");
            if (!flag)
            {
                auth.EN("code");
            }
            auth.w("2.0");
            string version = request.fJ("version");
            auth.i(string.Format("https://graph.facebook.com/v{0}/oauth/access_token", version));
            auth.cN("Facebook Authorization Successful!");
            auth.cS("Facebook Authorization Failed!");
            // AuthMode defaults to Web and is upper-cased, so app, App and APP all take the APP
            // branch.
            string authMode = StringHelper.hm(request.fJ("AuthMode"), "Web").ToUpper();
            flag = StringHelper.qP(request.fJ("state"));
            if (!flag)
            {
                auth.ek().N("state", request.fJ("state"));
            }
            try
            {
                flag = !authMode.Equals("APP");
                if (!flag)
                {
                    OAuthDialogRequest.BuildAuthorizeUrl(auth, request);
                    // In APP mode a fixed local callback goes to auth.o only when qP holds for
                    // callback_url.
                    flag = !StringHelper.qP(request.fJ("callback_url"));
                    if (!flag)
                    {
                        auth.o("http://localhost:33333/");
                    }
                    OAuthHelper.hX(auth, request, true, 1);
                }
                else
                {
                    OAuthHelper.hX(auth, request, true, 0);
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try is rethrown as a QueryException. ErrorParser.f builds
                // its message from auth.eJ(), the exception text, and the Graph error message and
                // code paths.
                string errorMessage = ErrorParser.f(auth.eJ(), "json", "", StringHelper.ad(ex), StringHelper.aE(GraphResponsePaths.ErrorMessagePaths), StringHelper.aE(GraphResponsePaths.ErrorCodePaths), null);
                throw new QueryException(errorMessage);
            }
            int expiresIn = 0;
            bool exchanged = false;
            flag = !auth.ek().ContainsKey("expires");
            if (!flag)
            {
                // expiresIn stays 0 without an expires key, and a non-numeric expires value throws
                // here, outside the try.
                expiresIn = int.Parse((string)auth.ek().v("expires"));
            }
            bool extendToken = StringHelper.hk(request.fJ("Extend_Access_Token"), true);
            // The exchange runs when hk returns true for Extend_Access_Token and true, expiresIn
            // is under 86400 (0 included), and qP holds for neither client_id nor client_secret.
            // An expires of 5000 triggers it; 90000 does not.
            flag = !(extendToken && expiresIn < 86400);
            if (!flag)
            {
                flag = StringHelper.qP(request.fJ("client_id")) || StringHelper.qP(request.fJ("client_secret"));
                if (!flag)
                {
                    HttpRequest httpRequest = new HttpRequest(request.ff());
                    httpRequest.nP("application/x-www-form-urlencoded");
                    httpRequest.QX(string.Format("https://graph.facebook.com/v{0}/oauth/access_token", version));
                    HttpPost post = new HttpPost(httpRequest);
                    post.k(string.Format("fb_exchange_token={0}&grant_type=fb_exchange_token&client_id={1}&client_secret={2}&redirect_uri={3}", new object[]
                    {
                    StringHelper.qc(auth.eg()),
                    StringHelper.qc(auth.el()),
                    StringHelper.qc(auth.eO()),
                    StringHelper.qc(auth.eP())
                    }));
                    string response = new HttpClient().a(post);
                    // This instance, an IResponseListener, goes to asyncRequest.a before j
                    // receives the response with data path /json.
                    AsyncRequest asyncRequest = new AsyncRequest(request);
                    asyncRequest.a(this);
                    asyncRequest.j(response, new NameValueCollection(), "/json", true);
                    // After an exchange, Context.Bl gets ExpiresIn 2592000 (30 × 86400), and
                    // exchanged keeps the loop below from passing the old expires value to
                    // request.Bl.
                    Context.Bl("ExpiresIn", string.Concat(2592000));
                    exchanged = true;
                }
            }
            NameValueCollection parameters = auth.ek();
            flag = parameters == null || parameters.K() <= 0;
            if (!flag)
            {
                KeyIterator keys = parameters.L();
                while (keys.Rs())
                {
                    string key = (string)keys.Rt();
                    flag = exchanged || !key.Equals("expires");
                    if (!flag)
                    {
                        request.Bl("ExpiresIn", (string)parameters.v(key));
                    }
                }
            }
            Context.fg();
        }

        /// <summary>
        /// Passes the value result.fR().fg returns for access_token to Context.Bl under both
        /// OAuthAccessToken and oauthrefreshtoken.
        /// </summary>
        public void AddResult(SelectRequest result)
        {
            Context.Bl("OAuthAccessToken", result.fR().fg("access_token"));
            Context.Bl("oauthrefreshtoken", result.fR().fg("access_token"));
        }
    }
}
