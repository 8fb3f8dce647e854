/*
 * Drives an OAuth exchange for a connection and passes the resulting tokens and parameters back to
 * the context. hV takes the connection from context.dS, merges settings into it through oCm.Rl and
 * Ega.i, checks enumerated settings and fills defaults, then builds a doo from it. The
 * connection's OAuthParam:* entries are combined with the doo's vn table, and the flow runs
 * through dEm.P or dEm.O depending on dEm.D, AuthMode and grant type. Tokens and every vn entry
 * are written back with context.TI before the final context.dq call.
 */
using EvdeFen.Sql;
using System;
using System.Reflection;
using System.Text;
namespace ft220W
{
	internal class Egz : ENJ
	{
		public string Mg()
		{
			return "";
		}

		public void hV(ENQ context)
		{
			ENI connection = context.dS();
			oCm.Rl(context.dh(), connection, false);
			// Ega.i runs before every check below, so values taken from the language-service
			// connection are validated and defaulted like the caller's own.
			Ega.i(context, connection);
			// Each enumerated setting follows one pattern: when Ah does not hold, the value must
			// match a listed option under oCm.VU or oCR is thrown. Several keys also get a default
			// when Ah holds, such as SignMethod HMAC-SHA1, timeout 60, proxy_auto FALSE,
			// proxy_ssltype AUTO and firewall_type NONE.
			if (!oCm.Ah(connection.hr("OAuthVersion")) && !oCm.VU(connection.hr("OAuthVersion"), "1.0") && !oCm.VU(connection.hr("OAuthVersion"), "2.0"))
			{
				throw new oCR("OAuthVersion should be set to one of these values: 1.0,2.0");
			}
			if (oCm.Ah(connection.hr("SignMethod")))
			{
				connection.Tf("SignMethod", "HMAC-SHA1");
			}
			else if (!oCm.Ah(connection.hr("SignMethod")) && !oCm.VU(connection.hr("SignMethod"), "HMAC-SHA1") && !oCm.VU(connection.hr("SignMethod"), "HMAC-SHA256") && !oCm.VU(connection.hr("SignMethod"), "RSA-SHA1") && !oCm.VU(connection.hr("SignMethod"), "PLAINTEXT"))
			{
				throw new oCR("SignMethod should be set to one of these values: HMAC-SHA1,PLAINTEXT");
			}
			if (!oCm.Ah(connection.hr("GrantType")) && !oCm.VU(connection.hr("GrantType"), "CODE") && !oCm.VU(connection.hr("GrantType"), "PASSWORD") && !oCm.VU(connection.hr("GrantType"), "CLIENT") && !oCm.VU(connection.hr("GrantType"), "REFRESH") && !oCm.VU(connection.hr("GrantType"), "SAML_1"))
			{
				throw new oCR("GrantType should be set to one of these values: CODE,PASSWORD,CLIENT,REFRESH, SAML_1");
			}
			if (oCm.Ah(connection.hr("timeout")))
			{
				connection.Tf("timeout", "60");
			}
			if (oCm.Ah(connection.hr("proxy_auto")))
			{
				connection.Tf("proxy_auto", "FALSE");
			}
			else if (!oCm.Ah(connection.hr("proxy_auto")) && !oCm.VU(connection.hr("proxy_auto"), "TRUE") && !oCm.VU(connection.hr("proxy_auto"), "FALSE"))
			{
				throw new oCR("proxy_auto should be set to one of these values: TRUE,FALSE");
			}
			if (oCm.Ah(connection.hr("")))
			{
				connection.Tf("proxy_authscheme", "BASIC");
			}
			else if (!oCm.Ah(connection.hr("")) && !oCm.VU(connection.hr(""), "BASIC") && !oCm.VU(connection.hr(""), "DIGEST") && !oCm.VU(connection.hr(""), "PROPRIETARY") && !oCm.VU(connection.hr(""), "NONE") && !oCm.VU(connection.hr(""), "NTLM") && !oCm.VU(connection.hr(""), "NEGOTIATE"))
			{
				throw new oCR("proxy_authscheme should be set to one of these values: BASIC,DIGEST,PROPRIETARY,NONE,NTLM,NEGOTIATE");
			}
			if (oCm.Ah(connection.hr("proxy_ssltype")))
			{
				connection.Tf("proxy_ssltype", "AUTO");
			}
			else if (!oCm.Ah(connection.hr("proxy_ssltype")) && !oCm.VU(connection.hr("proxy_ssltype"), "AUTO") && !oCm.VU(connection.hr("proxy_ssltype"), "ALWAYS") && !oCm.VU(connection.hr("proxy_ssltype"), "NEVER") && !oCm.VU(connection.hr("proxy_ssltype"), "TUNNEL"))
			{
				throw new oCR("proxy_ssltype should be set to one of these values: AUTO, ALWAYS, NEVER, TUNNEL");
			}
			if (oCm.Ah(connection.hr("firewall_type")))
			{
				connection.Tf("firewall_type", "NONE");
			}
			else if (!oCm.Ah(connection.hr("firewall_type")) && !oCm.VU(connection.hr("firewall_type"), "NONE") && !oCm.VU(connection.hr("firewall_type"), "TUNNEL") && !oCm.VU(connection.hr("firewall_type"), "SOCKS4") && !oCm.VU(connection.hr("firewall_type"), "SOCKS5"))
			{
				throw new oCR("firewall_type should be set to one of these values: NONE,TUNNEL,SOCKS4,SOCKS5");
			}
			if (oCm.Ah(connection.hr("granttype")))
			{
				connection.Tf("granttype", "CODE");
			}
			dEm.R(connection);
			bool authURL = dEm.D(connection);
			// OAuthAccessTokenUrl is checked after dEm.R and dEm.D have had the connection, and
			// oCR stops the call here before any doo is built.
			if (oCm.Ah(connection.hr("OAuthAccessTokenUrl")))
			{
				throw new oCR("The attribute OAuthAccessTokenUrl is required by GetAccessToken.");
			}
			doo oauth = doo.UO(connection);
			// The doo's vg, vp and n results are supplemented from the context's authtoken,
			// authkey and oauthverifier entries, each only when Ah holds for the doo's own value.
			if (oCm.Ah(oauth.vg()) && !oCm.Ah(context.aq("authtoken")))
			{
				oauth.L(context.aq("authtoken"));
			}
			if (oCm.Ah(oauth.vp()) && !oCm.Ah(context.aq("authkey")))
			{
				oauth.PY(context.aq("authkey"));
			}
			if (oCm.Ah(oauth.n()) && !oCm.Ah(context.aq("oauthverifier")))
			{
				oauth.L(context.aq("oauthverifier"));
			}
			oauth.UA(context);
			dQh responseParams = oauth.vn();
			// oauthParams starts from the connection's OAuthParam:* entries and can be null, so it
			// is created on the first vn key. A key already present keeps its value, and only keys
			// it lacks are added from vn.
			dQh oauthParams = oCm.IE(connection, "OAuthParam:*");
			dQw keys = responseParams.v();
			while (keys.VI())
			{
				if (oauthParams == null)
				{
					oauthParams = new dQh();
				}
				object key = keys.eZ();
				if (!oauthParams.ContainsKey(key))
				{
					oauthParams.i(key, responseParams.Q(key));
				}
			}
			oauth.PF(oauthParams);
			string grantType = oauth.vK();
			// For the client grant, when Ah holds for both oauth.i() and oauth.SH(), the doo's JB
			// receives "useBasicAuthToGetToken".
			if (dEU.R(grantType, "client") && oCm.Ah(oauth.i()) && oCm.Ah(oauth.SH()))
			{
				oauth.JB("useBasicAuthToGetToken");
			}
			// The flow is chosen in order: dEm.P when dEm.D returned true. Otherwise dEm.O with
			// mode 1 when the upper-cased AuthMode (with "APP" passed to oCm.bj alongside it)
			// equals APP and the grant is not client, and mode 0 in all other cases, so a client
			// grant never takes mode 1. Mode 1 is refused with ENT while an HttpContext is
			// current.
			if (authURL)
			{
				dEm.P(oauth, context, true);
			}
			else if (oCm.bj(context.aq("AuthMode"), "APP").ToUpper().Equals("APP") && !dEU.R(grantType, "client"))
			{
				if (this.IsHttpContextAvailable())
				{
					throw new ENT("OAuth", "HTTP context should be null when App mode is set.");
				}
				dEm.O(oauth, context, true, 1);
			}
			else
			{
				dEm.O(oauth, context, true, 0);
			}
			if (!oCm.Ah(oauth.vg()))
			{
				context.TI("OAuthAccessToken", oauth.vg());
			}
			if (!oCm.Ah(oauth.vp()))
			{
				context.TI("OAuthAccessTokenSecret", oauth.vp());
			}
			// Every vn entry goes back to the context by name, matched with dEU.R: expires_in to
			// ExpiresIn, refresh_token to OAuthRefreshToken, and any other name to
			// OAuthParam:name.
			keys = oauth.vn().v();
			while (keys.VI())
			{
				string name = (string)keys.eZ();
				if (dEU.R(name, "expires_in"))
				{
					context.TI("ExpiresIn", (string)oauth.vn().Q(name));
				}
				else if (dEU.R(name, "refresh_token"))
				{
					context.TI("OAuthRefreshToken", (string)oauth.vn().Q(name));
				}
				else
				{
					context.TI("OAuthParam:" + name, (string)oauth.vn().Q(name));
				}
			}
			context.dq();
		}

		private bool IsHttpContextAvailable()
		{
			try
			{
				byte[] tokenBytes = Assembly.LoadWithPartialName("System.Web").GetName().GetPublicKeyToken();
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < tokenBytes.Length; i++)
				{
					stringBuilder.Append(tokenBytes[i].ToString("x2"));
				}
				string typeName = "System.Web.HttpContext, System.Web, Version=" + System.Environment.Version.Major + "." + System.Environment.Version.Minor + ".0.0, Culture=neutral, PublicKeyToken=" + stringBuilder.ToString();
				return Type.GetType(typeName).GetProperty("Current").GetValue(null, null) != null;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
	}
}
