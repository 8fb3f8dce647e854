/*
 * Checks OAuth settings read straight from the context and runs the token flow on a doo built from
 * that context. hV requires access_token_url and throws oCR on any version, sign_method,
 * grant_type, proxy or firewall value outside its list. It then builds the doo with doo.Ut, fills
 * its defaults and hands it to dEm.O with false and a mode of 1 or 0. Unlike Egz, nothing is
 * written back to the context afterwards.
 */
using EvdeFen.Sql;
using System.Reflection;
using System;
using System.Text;
namespace ft220W
{
	internal class EmQ : ENJ
	{
		public string Mg()
		{
			return "";
		}

		public void hV(ENQ a)
		{
			// access_token_url is the only value that must be present; each later check passes
			// when Ah holds for the value and throws only on a value matching none of its options
			// under oCm.VU.
			if (oCm.Ah(a.aq("access_token_url")))
			{
				throw new oCR("access_token_url is required");
			}
			if (!oCm.Ah(a.aq("version")) && !oCm.VU(a.aq("version"), "1.0") && !oCm.VU(a.aq("version"), "2.0"))
			{
				throw new oCR("version should be set to one of these values: 1.0,2.0");
			}
			if (!oCm.Ah(a.aq("sign_method")) && !oCm.VU(a.aq("sign_method"), "HMAC-SHA1") && !oCm.VU(a.aq("sign_method"), "PLAINTEXT"))
			{
				throw new oCR("sign_method should be set to one of these values: HMAC-SHA1,PLAINTEXT");
			}
			if (!oCm.Ah(a.aq("grant_type")) && !oCm.VU(a.aq("grant_type"), "CODE") && !oCm.VU(a.aq("grant_type"), "PASSWORD") && !oCm.VU(a.aq("grant_type"), "CLIENT") && !oCm.VU(a.aq("grant_type"), "REFRESH"))
			{
				throw new oCR("grant_type should be set to one of these values: CODE,PASSWORD,CLIENT,REFRESH");
			}
			if (!oCm.Ah(a.aq("proxy_auto")) && !oCm.VU(a.aq("proxy_auto"), "TRUE") && !oCm.VU(a.aq("proxy_auto"), "FALSE"))
			{
				throw new oCR("proxy_auto should be set to one of these values: TRUE,FALSE");
			}
			if (!oCm.Ah(a.aq("")) && !oCm.VU(a.aq(""), "BASIC") && !oCm.VU(a.aq(""), "DIGEST") && !oCm.VU(a.aq(""), "PROPRIETARY") && !oCm.VU(a.aq(""), "NONE") && !oCm.VU(a.aq(""), "NTLM") && !oCm.VU(a.aq(""), "NEGOTIATE"))
			{
				throw new oCR("proxy_authscheme should be set to one of these values: BASIC,DIGEST,PROPRIETARY,NONE,NTLM,NEGOTIATE");
			}
			if (!oCm.Ah(a.aq("proxy_ssltype")) && !oCm.VU(a.aq("proxy_ssltype"), "AUTO") && !oCm.VU(a.aq("proxy_ssltype"), "ALWAYS") && !oCm.VU(a.aq("proxy_ssltype"), "NEVER") && !oCm.VU(a.aq("proxy_ssltype"), "TUNNEL"))
			{
				throw new oCR("proxy_ssltype should be set to one of these values: AUTO, ALWAYS, NEVER, TUNNEL");
			}
			if (!oCm.Ah(a.aq("firewall_type")) && !oCm.VU(a.aq("firewall_type"), "NONE") && !oCm.VU(a.aq("firewall_type"), "TUNNEL") && !oCm.VU(a.aq("firewall_type"), "SOCKS4") && !oCm.VU(a.aq("firewall_type"), "SOCKS5"))
			{
				throw new oCR("firewall_type should be set to one of these values: NONE,TUNNEL,SOCKS4,SOCKS5");
			}
			// Defaults go onto the doo built by Ut, each only when Ah holds for the matching
			// getter: version 1.0, grant CODE, then FALSE, BASIC, AUTO and NONE through UP, UB, UF
			// and JA.
			doo oauth = doo.Ut(a);
			if (oCm.Ah(oauth.B()))
			{
				oauth.G("1.0");
			}
			if (oCm.Ah(oauth.vK()))
			{
				oauth.PU("CODE");
			}
			if (oCm.Ah(oauth.gz()))
			{
				oauth.UP("FALSE");
			}
			if (oCm.Ah(oauth.pv()))
			{
				oauth.UB("BASIC");
			}
			if (oCm.Ah(oauth.py()))
			{
				oauth.UF("AUTO");
			}
			if (oCm.Ah(oauth.gB()))
			{
				oauth.JA("NONE");
			}
			// Here app mode applies to every grant type, unlike Egz, where client grants always
			// take mode 0; "app" upper-cases to APP and matches, and mode 1 is refused with ENT
			// while an HttpContext is current.
			if (oCm.bj(a.aq("authmode"), "APP").ToUpper().Equals("APP"))
			{
				if (this.IsHttpContextAvailable())
				{
					throw new ENT("OAuth", "HTTP context should be null when App mode is set.");
				}
				dEm.O(oauth, a, false, 1);
			}
			else
			{
				dEm.O(oauth, a, false, 0);
			}
		}

		/// <summary>
		/// This is the same reflection probe as in Egz: a non-null HttpContext.Current gives true,
		/// and any failure to load or resolve the type gives false.
		/// </summary>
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
