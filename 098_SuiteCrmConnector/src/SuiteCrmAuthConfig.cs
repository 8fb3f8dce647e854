/*
 * Sets up SuiteCRM OAuth connection settings. ConfigureConnection chooses the token endpoint
 * before delegating to the base class. DefineConnectionProperties declares which properties apply,
 * depending on initiateoauth and the grant type.
 */
using EvdeFen.Sql;
using System.Xml.XPath;
namespace SuiteCrmConnector {
internal class SuiteCrmAuthConfig : ConnectionBase {
    public override void ConfigureConnection(ImportRequest a, EvdeFen.Sql.IDataConnection c, ListRecord d) {
        // An explicit OAuthAccessTokenUrl wins; when StringUtil.sk holds for it, the endpoint
        // becomes P applied to url plus /Api/access_token. Either way it is set before
        // base.ConfigureConnection runs.
        bool e = StringUtil.sk(c.GetConnectionProperty("OAuthAccessTokenUrl"));
        if (!e) {
            this.C = c.GetConnectionProperty("OAuthAccessTokenUrl");
        }
        else {
            this.C = this.P(c.GetConnectionProperty("url"), true) + "/Api/access_token";
        }
        base.ConfigureConnection(a, c, d);
    }
    
    public override void DefineConnectionProperties() {
        I("schema", false, "suitecrmv4,suitecrmv8");
        q("url", true);
        this.r("PageSize");
        I("authscheme", false, "OAuthClient,OAuthPassword");
        // With initiateoauth at OFF only oauthaccesstoken is added. Otherwise the grant type,
        // client id and client secret are added, plus user and password for the password grant.
        bool a = !StringUtil.lp(B.GetConnectionProperty("initiateoauth"), "OFF");
        if (!a) {
            q("oauthaccesstoken", true);
        }
        else {
            I("oauthgranttype", false, "CLIENT,PASSWORD");
            a = !StringUtil.lp(cqc.KN("oauthgranttype"), "PASSWORD") && !StringUtil.lp(cqc.KN(""), "OAuthPassword");
            if (!a) {
                q("user", true);
                q("password", true);
            }
            q("oauthclientid", true);
            q("oauthclientsecret", true);
        }
    }
    
}
}
