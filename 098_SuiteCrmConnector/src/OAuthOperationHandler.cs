/*
 * Execute first runs fR on the request. Only for GetOAuthAccessToken or RefreshOAuthAccessToken
 * operations does it then set AuthMode to WEB in cqg and run an OAuthTokenRequest with it. GetText
 * returns an empty string.
 */
using EvdeFen.Sql;
using System.Xml.XPath;
namespace SuiteCrmConnector {
internal class OAuthOperationHandler : OAuthOperationBase, IOperation {
    
    public void Execute(ImportRequest a) {
        fR(a);
        string d = a.Kv("operationName");
        bool l = !StringUtil.lp(d, "GetOAuthAccessToken") && !StringUtil.lp(d, "RefreshOAuthAccessToken");
        if (!l) {
            cqg.dK("AuthMode", "WEB");
            a.ie((IOperation)new OAuthTokenRequest(), cqg);
        }
    }
    public string GetText() {
        string a = "";
        return a;
    }
    
}
}
