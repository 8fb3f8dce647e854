/*
 * Produces the OAuth dialog URL. Yh passes "code" to EN when es() returns an empty string, stores
 * the result of BuildAuthorizeUrl under url on the request and then calls fg. BuildAuthorizeUrl is
 * also called by OAuthTokenExchanger. It applies version 2.0 and the versioned dialog endpoint,
 * adds Scope and Auth_Type as extra parameters, and leaves final assembly to OAuthHelper.Jd.
 */
using System;

namespace FacebookConnector
{
    internal class OAuthDialogRequest : IQueryRequest
    {
        public string YW()
        {
            return "";
        }

        public void Yh(SelectRequest request)
        {
            AuthContext auth = AuthContext.aJ(request);
            bool flag = !auth.es().Equals("");
            if (!flag)
            {
                auth.EN("code");
            }
            request.Bl("url", OAuthDialogRequest.BuildAuthorizeUrl(auth, request));
            request.fg();
        }

        public static string BuildAuthorizeUrl(AuthContext auth, SelectRequest request)
        {
            auth.w("2.0");
            // This reads the lowercase key version, not the Version key that the Graph requests
            // use.
            string version = request.fJ("version");
            auth.N("https://www.facebook.com/v" + version + "/dialog/oauth");
            bool flag = StringHelper.qP(request.fJ("Scope"));
            if (!flag)
            {
                auth.ek().N("scope", request.fJ("Scope"));
            }
            flag = StringHelper.qP(request.fJ("Auth_Type"));
            if (!flag)
            {
                auth.ek().N("auth_type", request.fJ("Auth_Type"));
            }
            string result = OAuthHelper.Jd(auth, request, true);
            return result;
        }
    }
}
