/*
 * Writes the token request form: 2.0 first, then either user, password and the PASSWORD grant, or
 * the CLIENT grant. The password-grant test is the same one SuiteCrmAuthConfig uses when it
 * declares user and password.
 */
using EvdeFen.Sql;
using System.Xml.XPath;
namespace SuiteCrmConnector {
internal class OAuthTokenRequest : TokenRequestBase {
    
    public override void WriteTokenRequest(ImportRequest a, FormWriter c) {
        string d = a.Kv("oauthgranttype");
        c.r("2.0");
        bool e = !StringUtil.lp(d, "PASSWORD") && !StringUtil.lp(a.Kv(""), "OAuthPassword");
        if (!e) {
            c.L(a.Kv("user"));
            c.n(a.Kv("password"));
            c.YP("PASSWORD");
        }
        else {
            c.YP("CLIENT");
            c.Yb(false);
        }
    }
    
}
}
