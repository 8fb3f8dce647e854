/*
 * Prepares NetSuite connection settings. The Bqq constructor picks OAuth 1 or OAuth 2 and builds
 * the account-specific token and authorize endpoints. S copies connection properties into the qKl
 * settings under its own key names and fills in defaults. It then resolves the three service base
 * URLs and writes them back to the connection as _resturl, _systemurl and _webservicesurl, so a
 * later call can reuse them. The static helpers derive a session name (W), decide whether sessions
 * are used and how many (j, i), and check the authentication choice and OAuth scope (n, T, y).
 */
using System;
using System.Threading;
using System.Security.Cryptography;
using EvdeFen.Sql;

namespace dno220X
{
	/// <summary>
	/// Result read by i: E is taken as the count unless csw equals "BadRole"; the defaults -1 and
	/// "" end up clamped to 1 by i.
	/// </summary>
	internal class Bqf : uJ
	{
		public void ff()
		{
		}

		public int E = -1;

		public string csw = "";
	}

	internal class Bqq : qpw
	{
		public Bqq(GA connection)
		{
			string oauthVersion = Bqq.T(connection);
			string accountId = connection.GetConnectionProperty(Bnw.c);
			bool flag = xG.AI(accountId);
			if (!flag)
			{
				// The account id is lower-cased and underscores become hyphens to form the host
				// prefix, e.g. "123456_SB1" becomes "123456-sb1".
				accountId = accountId.ToLower().Replace('_', '-');
			}
			flag = xG.AI(accountId);
			if (!flag)
			{
				// When xG.RA matches T's version against "1.0", the OAuth 1 request, authorize and
				// access token endpoints are used; otherwise the OAuth 2 token and authorize
				// endpoints are used.
				flag = !xG.RA("1.0", oauthVersion);
				if (!flag)
				{
					this.w = "https://" + accountId + ".restlets.api.netsuite.com/rest/accesstoken";
					this.m = "https://" + accountId + ".app.netsuite.com/app/login/secure/authorizetoken.nl";
					base.y = "https://" + accountId + ".restlets.api.netsuite.com/rest/requesttoken";
					this.cpg = qpw.xQ.OAuth1;
				}
				else
				{
					this.G = "4vefWP6sdzCZrdDVnfpJLym3GYBiPeXXHzsAGKZPIRnBy/EzjEFbOFCjZVNxNDRAfmO44LVhSx9gUClPWkf1w6oxF9Wwb1fm26erS4+h+NQ=";
					this.H = "EpULEFK2jK76woaN6MtLDRJQTEU1qmqumDNJwAlkk6cRSo2/oWkocOVT5H0WsCzpxqTprbgCo51DJg8nQu2bjaoxF9Wwb1fm26erS4+h+NQ=";
					this.w = "https://" + accountId + ".suitetalk.api.netsuite.com/services/rest/auth/oauth2/v1/token";
					this.m = "https://" + accountId + ".app.netsuite.com/app/login/oauth2/authorize.nl";
					this.cpg = qpw.xQ.OAuth2;
				}
			}
			else
			{
				// With no account id there is no host to build, so only the OAuth 1 mode is set
				// and no endpoint is assigned.
				this.cpg = qpw.xQ.OAuth1;
			}
			// cpi is set only in OAuth 2 mode when xG.AI is false for oauthclientid.
			bool flag2 = this.cpg != qpw.xQ.OAuth2 || !xG.AI(connection.GetConnectionProperty("oauthclientid"));
			if (!flag2)
			{
				this.cpi = true;
			}
		}

		public static void S(qAx client, qKl settings, GA connection)
		{
			uA.g(settings, connection);
			settings.sX("cookiename");
			settings.sX("cookievalue");
			string user = connection.GetConnectionProperty("user");
			string accountId = connection.GetConnectionProperty(Bnw.c);
			// text is the normalized id and is used only for default URLs; the accountid setting
			// keeps the value as entered.
			string text = accountId;
			bool flag = xG.AI(text);
			if (!flag)
			{
				text = text.ToLower().Replace('_', '-');
			}
			settings.HD(Bnw.Lg, connection.GetConnectionProperty(Bnw.Lg));
			flag = xG.AI(user);
			if (!flag)
			{
				settings.HD("user", user);
			}
			flag = xG.AI(connection.GetConnectionProperty("password"));
			if (!flag)
			{
				settings.HD("password", connection.GetConnectionProperty("password"));
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.Lp));
			if (!flag)
			{
				settings.HD("triggerworkflows", connection.GetConnectionProperty(Bnw.Lp));
			}
			flag = xG.AI(accountId);
			if (!flag)
			{
				settings.HD("accountid", accountId);
			}
			flag = xG.AI(connection.GetConnectionProperty("WriteMetadataFiles"));
			if (!flag)
			{
				settings.HD("WriteMetadataFiles", connection.GetConnectionProperty("WriteMetadataFiles"));
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.Lm));
			if (!flag)
			{
				settings.HD("netsuitemetadatafolder", connection.GetConnectionProperty(Bnw.Lm));
			}
			else
			{
				settings.HD("netsuitemetadatafolder", connection.dH());
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.Lc));
			if (!flag)
			{
				settings.HD("roleid", connection.GetConnectionProperty(Bnw.Lc));
			}
			flag = xG.AI(connection.GetConnectionProperty("oauthaccesstoken"));
			if (!flag)
			{
				settings.HD("tokenid", connection.GetConnectionProperty("oauthaccesstoken"));
			}
			flag = xG.AI(connection.GetConnectionProperty("oauthaccesstokensecret"));
			if (!flag)
			{
				settings.HD("tokensecret", connection.GetConnectionProperty("oauthaccesstokensecret"));
			}
			flag = xG.AI(connection.GetConnectionProperty("oauthclientid"));
			if (!flag)
			{
				settings.HD("consumerkey", connection.GetConnectionProperty("oauthclientid"));
			}
			flag = xG.AI(connection.GetConnectionProperty("oauthclientsecret"));
			if (!flag)
			{
				settings.HD("consumersecret", connection.GetConnectionProperty("oauthclientsecret"));
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.Ly));
			if (!flag)
			{
				string text2 = connection.GetConnectionProperty(Bnw.Ly);
				// Dots in the version become underscores, e.g. "2020.2" becomes "2020_2"; without
				// a version, "2021_2" is used.
				flag = (text2.IndexOf('.') > 0);
				if (flag)
				{
					text2 = text2.Replace('.', '_');
				}
				settings.HD("nsversion", text2);
			}
			else
			{
				settings.HD("nsversion", "2021_2");
			}
			// aH is called after nsversion is stored, so the version it reads from settings
			// reflects the values set above; num drives the 2020 test below.
			double num = OperationBase.aH(settings);
			flag = xG.AI(connection.GetConnectionProperty(Bnw.m));
			if (!flag)
			{
				settings.HD("applicationid", connection.GetConnectionProperty(Bnw.m));
			}
			flag = !xG.AI(connection.GetConnectionProperty("Timeout"));
			// The timeout is set to 300 only when xG.AI holds for the Timeout property.
			if (!flag)
			{
				settings.HD("timeout", 300.ToString());
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.S));
			if (!flag)
			{
				settings.HD("logoutunknownsessions", connection.GetConnectionProperty(Bnw.S));
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.t));
			if (!flag)
			{
				settings.HD("warningAsError", connection.GetConnectionProperty(Bnw.t));
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.LX));
			if (!flag)
			{
				settings.HD("warningAsError", connection.GetConnectionProperty(Bnw.LX));
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.f));
			if (!flag)
			{
				settings.HD("disableMandatoryCustomFieldValidation", connection.GetConnectionProperty(Bnw.f));
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.p));
			if (!flag)
			{
				settings.HD("ignoreReadOnlyFields", connection.GetConnectionProperty(Bnw.p));
			}
			flag = xG.AI(connection.GetConnectionProperty(Bnw.n));
			if (!flag)
			{
				settings.HD("useaggregatepostfix", connection.GetConnectionProperty(Bnw.n));
			}
			string text3 = "";
			string text4 = "";
			string text5 = "";
			string schema = connection.GetConnectionProperty("schema");
			// URLs are resolved only when the schema does not match "SuiteQL"; for SuiteQL all
			// three stay "" and are still written out below.
			flag = !xG.RA(schema, "SuiteQL");
			if (flag)
			{
				flag = (xG.AI(connection.GetConnectionProperty("HTTPTestFile")) || num >= 2020.0);
				// The fixed na1 hosts apply when an HTTPTestFile is given and the version is below
				// 2020.
				if (!flag)
				{
					text3 = "https://na1.webservices.netsuite.com";
					text4 = "https://na1.rest.netsuite.com";
					text5 = "https://na1.system.netsuite.com";
				}
				else
				{
					flag = xG.AI(connection.GetConnectionProperty(Bnw.LS));
					if (!flag)
					{
						text3 = connection.GetConnectionProperty(Bnw.LS);
						flag = (!text3.ToLower().StartsWith("http://") && !text3.ToLower().StartsWith("https://"));
						if (flag)
						{
							text3 = "https://" + text3;
						}
						flag = (qGJ.Ha(text3, 8).IndexOf('/') > -1);
						if (flag)
						{
							text3 = qGJ.x(text3, 0, qGJ.Ha(text3, 8).IndexOf('/') + 8);
						}
					}
					else
					{
						// URLs saved on the connection by an earlier call are reused; if any of
						// the three fails the check, all three are replaced by the defaults.
						flag = xG.AI(connection.GetConnectionProperty("_webservicesurl"));
						if (!flag)
						{
							text3 = connection.GetConnectionProperty("_webservicesurl");
							text4 = connection.GetConnectionProperty("_resturl");
							text5 = connection.GetConnectionProperty("_systemurl");
						}
						flag = (!xG.AI(text3) && !xG.AI(text4) && !xG.AI(text5));
						if (!flag)
						{
							BqB urls = Bqq.GetDefaultUrls(client, settings, text);
							text3 = urls.J;
							text4 = urls.t;
							text5 = urls.c;
						}
					}
				}
			}
			// Storing the URLs back on the connection lets the next call to S take the cached
			// branch above.
			settings.HD("resturl", text4);
			connection.SetConnectionProperty("_resturl", text4);
			settings.HD("systemurl", text5);
			connection.SetConnectionProperty("_systemurl", text5);
			settings.HD("webservicesurl", text3);
			connection.SetConnectionProperty("_webservicesurl", text3);
		}

		/// <summary>
		/// The Bnw.LR property wins; otherwise the name comes from the user and account, or else
		/// from the access token and account. It gets a "netsuitesession_" prefix, is cut to 50
		/// characters and is lower-cased. If xG.up throws, the name stays "".
		/// </summary>
		public static string W(GA connection)
		{
			string result = "";
			bool flag = xG.AI(connection.GetConnectionProperty(Bnw.LR));
			string result2;
			if (!flag)
			{
				result = connection.GetConnectionProperty(Bnw.LR);
			}
			else
			{
				flag = (xG.AI(connection.GetConnectionProperty("user")) || xG.AI(connection.GetConnectionProperty(Bnw.c)));
				if (!flag)
				{
					try
					{
						result = "netsuitesession_" + xG.up(connection.GetConnectionProperty("user") + "|" + connection.GetConnectionProperty(Bnw.c));
						result = result.Replace("[\\/\\?<>|]", "");
						flag = (result.Length > 50);
						if (flag)
						{
							result = qGJ.x(result, 0, 50);
						}
					}
					catch (Exception)
					{
					}
				}
				else
				{
					flag = (xG.AI(connection.GetConnectionProperty("oauthaccesstoken")) || xG.AI(connection.GetConnectionProperty(Bnw.c)));
					if (!flag)
					{
						try
						{
							result = "netsuitesession_" + xG.up(connection.GetConnectionProperty("oauthaccesstoken") + "|" + connection.GetConnectionProperty(Bnw.c));
							result = result.Replace("[\\/\\?<>|]", "");
							flag = (result.Length > 50);
							if (flag)
							{
								result = qGJ.x(result, 0, 50);
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
			result2 = result.ToLower();
			return result2;
		}

		/// <summary>
		/// Sessions are used only if usesessions (default true) is on, a password is given without
		/// an access token (per xG.AI), and the version is below 2020. The version comes from
		/// settings when given, else from the connection. E.g. 2019.2 with a password gives true,
		/// and 2020.2 gives false.
		/// </summary>
		public static bool j(GA connection, qKl settings)
		{
			bool flag = connection.tI("usesessions", true);
			bool flag2 = !flag || (!xG.AI(connection.GetConnectionProperty("password")) && xG.AI(connection.GetConnectionProperty("oauthaccesstoken")));
			if (!flag2)
			{
				flag = false;
			}
			flag2 = !flag;
			if (!flag2)
			{
				double num = 0.0;
				flag2 = (settings != null);
				if (flag2)
				{
					num = OperationBase.aH(settings);
				}
				else
				{
					num = OperationBase.Z(OperationBase.aR(connection));
				}
				flag2 = !(num >= 2020.0);
				if (!flag2)
				{
					flag = false;
				}
			}
			bool result = flag;
			return result;
		}

		public static int i(qAx client, GA connection, qKl settings)
		{
			// The count comes from Bnw.LH (default 0). It is looked up through BBi only when it is
			// 0, the schema is not SuiteQL, the auth is not password-only and the version is at
			// least 2020.
			int num = connection.tw(Bnw.LH, 0);
			bool flag = num == 0 && !xG.RA("SuiteQL", connection.GetConnectionProperty("schema"));
			if (flag)
			{
				flag = (!xG.AI(connection.GetConnectionProperty("password")) && xG.AI(connection.GetConnectionProperty("oauthaccesstoken")));
				if (!flag)
				{
					double num2 = OperationBase.aH(settings);
					flag = (num2 >= 2020.0);
					if (flag)
					{
						BBi BBi = new BBi();
						try
						{
							Bqf Bqf = BBi.x(client, settings);
							flag = !Bqf.csw.Equals("BadRole");
							if (flag)
							{
								num = Bqf.E;
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
			// The result is never below 1, so a Bqf.E of -1 becomes 1.
			flag = (num < 1);
			if (flag)
			{
				num = 1;
			}
			return num;
		}

		/// <summary>
		/// Builds the suitetalk, restlets and app hosts from the normalized account id passed in by
		/// S.
		/// </summary>
		private static BqB GetDefaultUrls(qAx client, qKl settings, string accountId)
		{
			BqB BqB = new BqB();
			BqB.J = "https://" + accountId + ".suitetalk.api.netsuite.com";
			BqB.t = "https://" + accountId + ".restlets.api.netsuite.com";
			BqB.c = "https://" + accountId + ".app.netsuite.com";
			BqB result = BqB;
			return result;
		}

		public static void n(GA connection)
		{
			double num = OperationBase.Z(OperationBase.aR(connection));
			// Throws only when the version is at least 2020.2 and a password is given with no
			// access token.
			bool flag2 = !(num >= 2020.2) || !xG.AI(connection.GetConnectionProperty("oauthaccesstoken")) || xG.AI(connection.GetConnectionProperty("password"));
			if (!flag2)
			{
				throw BnT.O("Authentication", "User/password authentication has been discontinued by NetSuite as of the 2020.2 version. Either change the version connection property to a lower value, or switch to OAuth / Token Based Authentication.", new object[0]);
			}
		}

		public static string T(IDataConnection connection)
		{
			// Without an OAuthVersion, the SuiteTalk schema defaults to "1.0" and any other schema
			// to "2.0". SuiteTalk with "2.0" throws, and this check runs before the override
			// below.
			string text = connection.GetConnectionProperty("OAuthVersion");
			string schema = connection.GetConnectionProperty("Schema");
			bool flag = !xG.AI(text);
			if (!flag)
			{
				flag = !xG.RA(schema, "SuiteTalk");
				if (!flag)
				{
					text = "1.0";
				}
				else
				{
					text = "2.0";
				}
			}
			flag = (!xG.RA(schema, "SuiteTalk") || !xG.RA(text, "2.0"));
			if (!flag)
			{
				throw new Ew("OAuth", "OAuth 2.0 is not available for the SuiteTalk schema");
			}
			// When both the access token and its secret are present, the result is forced to "1.0"
			// whatever was requested.
			flag = (xG.AI(connection.GetConnectionProperty("oauthaccesstokensecret")) || xG.AI(connection.GetConnectionProperty("oauthaccesstoken")));
			if (!flag)
			{
				text = "1.0";
			}
			return text;
		}

		public static string y(string scope)
		{
			bool flag = xG.AI(scope);
			if (!flag)
			{
				// The scope is split on spaces and each part must be "restlets" or
				// "rest_webservices". The scope is returned unchanged when valid.
				string[] array = xG.XX(scope, " ");
				for (int i = 0; i < array.Length; i++)
				{
					flag = (!xG.RA("restlets", array[i]) && !xG.RA("rest_webservices", array[i]));
					if (flag)
					{
						throw new Ew("OAuth", "Incorrect value for scope: " + array[i] + " . The available values are 'restlets', 'rest_webservices'");
					}
				}
			}
			return scope;
		}
	}
}
