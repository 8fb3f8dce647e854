using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using bao220o;
using EvdeFen.Sql;

namespace bao220o
{
	internal class RemoteConnectorSettings
	{
		public static void Y(OperationContext context, NamedValues request)
		{
			RemoteConnectorSettings.b(context, request, 0);
		}

		/// <summary>
		/// Shared builder behind Y; mode 0 is the only value that allows the local-connection
		/// shortcut, any other mode always writes url, user and password.
		/// </summary>
		public static void b(OperationContext context, NamedValues request, int mode)
		{
			QbConnection connection = (QbConnection)context.dB("connection");
			// A URL and a company file together are rejected before anything is written, so a
			// failed call leaves the request untouched.
			if (!TextHelpers.oG(connection.GetConnectionProperty("url")) && !TextHelpers.oG(connection.GetConnectionProperty(RemoteConnectorSettings.d)))
			{
				throw QbErrors.n("500", "You may specify only a URL or a company file. If you are using the RemoteConnector, the Company File parameter will be ignored. Set the company file in the Remote Connector.", new object[0]);
			}
			bool noUrl = TextHelpers.oG(connection.GetConnectionProperty("url"));
			bool connectDirectly = connection.Ha(RemoteConnectorSettings.j, false);
			// A direct connection must name an explicit QBXMLVersion; QBDEFAULT is refused only
			// when ConnectDirectly is true.
			if (connectDirectly && TextHelpers.dV(connection.GetConnectionProperty(RemoteConnectorSettings.g), "QBDEFAULT"))
			{
				throw QbErrors.n("500", "QBXMLVersion Property needs to be set to a value other than the default value (QBDEFAULT) when ConnectDirectly property is set to True.", new object[0]);
			}
			if (noUrl)
			{
				((QbConnection)context.dB("connection")).W(ln.bhj, "Connection");
			}
			TextBuilder settings = new TextBuilder();
			// With no URL, no direct connection and mode 0, credentials are replaced by
			// UseLocalConnection; otherwise url, user and password go out, each only if set.
			if (noUrl && !connectDirectly && mode == 0)
			{
				settings.yp("UseLocalConnection=\"true\" ");
			}
			else
			{
				RemoteConnectorSettings.AppendProperty(settings, connection, "url");
				RemoteConnectorSettings.AppendProperty(settings, connection, "user");
				RemoteConnectorSettings.AppendProperty(settings, connection, "password");
			}
			RemoteConnectorSettings.AppendProperty(settings, connection, RemoteConnectorSettings.F);
			RemoteConnectorSettings.AppendProperty(settings, connection, RemoteConnectorSettings.d);
			RemoteConnectorSettings.AppendProperty(settings, connection, RemoteConnectorSettings.t);
			// Timeout is always written: a value of "0" becomes "99999", and any other value,
			// empty included, is passed through as is.
			RemoteConnectorSettings.AppendPropertyWithDefault(settings, connection, "Timeout", "0", "99999");
			RemoteConnectorSettings.AppendProperty(settings, connection, RemoteConnectorSettings.m);
			RemoteConnectorSettings.AppendProperty(settings, connection, "FirewallServer");
			RemoteConnectorSettings.AppendProperty(settings, connection, "FirewallPassword");
			RemoteConnectorSettings.AppendProperty(settings, connection, "FirewallUser");
			RemoteConnectorSettings.AppendProperty(settings, connection, "FirewallPort");
			// Each firewall type name maps to a numeric code, compared case-insensitively after
			// ToUpper; an unrecognised name writes no FirewallType at all.
			if (!TextHelpers.oG(connection.GetConnectionProperty("FirewallType")))
			{
				string firewallType = connection.GetConnectionProperty("FirewallType").ToUpper();
				if (firewallType.Equals("TUNNEL"))
				{
					settings.yp(string.Concat(new object[]
					{
						"FirewallType=\"",
						1,
						"\" "
					}));
				}
				else if (firewallType.Equals("SOCKS4"))
				{
					settings.yp(string.Concat(new object[]
					{
						"FirewallType=\"",
						2,
						"\" "
					}));
				}
				else if (firewallType.Equals("SOCKS5"))
				{
					settings.yp(string.Concat(new object[]
					{
						"FirewallType=\"",
						3,
						"\" "
					}));
				}
			}
			// Proxy auth schemes map to codes 0 to 4 in the order BASIC, DIGEST, PROPRIETARY,
			// NONE, NTLM; unknown names are dropped.
			if (!TextHelpers.oG(connection.GetConnectionProperty("ProxyAuthScheme")))
			{
				string authScheme = connection.GetConnectionProperty("ProxyAuthScheme").ToUpper();
				if (authScheme.Equals("BASIC"))
				{
					settings.yp(string.Concat(new object[]
					{
						"ProxyAuthorization=\"",
						0,
						"\" "
					}));
				}
				else if (authScheme.Equals("DIGEST"))
				{
					settings.yp(string.Concat(new object[]
					{
						"ProxyAuthorization=\"",
						1,
						"\" "
					}));
				}
				else if (authScheme.Equals("PROPRIETARY"))
				{
					settings.yp(string.Concat(new object[]
					{
						"ProxyAuthorization=\"",
						2,
						"\" "
					}));
				}
				else if (authScheme.Equals("NONE"))
				{
					settings.yp(string.Concat(new object[]
					{
						"ProxyAuthorization=\"",
						3,
						"\" "
					}));
				}
				else if (authScheme.Equals("NTLM"))
				{
					settings.yp(string.Concat(new object[]
					{
						"ProxyAuthorization=\"",
						4,
						"\" "
					}));
				}
			}
			// ProxySSL codes run AUTO=0, ALWAYS=1, NEVER=2, TUNNEL=3; unknown names are dropped.
			if (!TextHelpers.oG(connection.GetConnectionProperty("ProxySSLType")))
			{
				string sslType = connection.GetConnectionProperty("ProxySSLType").ToUpper();
				if (sslType.Equals("AUTO"))
				{
					settings.yp(string.Concat(new object[]
					{
						"ProxySSL=\"",
						0,
						"\" "
					}));
				}
				else if (sslType.Equals("ALWAYS"))
				{
					settings.yp(string.Concat(new object[]
					{
						"ProxySSL=\"",
						1,
						"\" "
					}));
				}
				else if (sslType.Equals("NEVER"))
				{
					settings.yp(string.Concat(new object[]
					{
						"ProxySSL=\"",
						2,
						"\" "
					}));
				}
				else if (sslType.Equals("TUNNEL"))
				{
					settings.yp(string.Concat(new object[]
					{
						"ProxySSL=\"",
						3,
						"\" "
					}));
				}
			}
			RemoteConnectorSettings.AppendProperty(settings, connection, "ProxyServer");
			RemoteConnectorSettings.AppendProperty(settings, connection, "ProxyPort");
			RemoteConnectorSettings.AppendProperty(settings, connection, "ProxyUser");
			RemoteConnectorSettings.AppendProperty(settings, connection, "ProxyPassword");
			// All options appended above travel together as the single "conn" value, so anything
			// added after this line must go on the request directly.
			request.eV("conn", settings.ToString());
			SchemaHelpers.o(request, connection);
			if (!TextHelpers.oG(connection.GetConnectionProperty("SSLServerCert")))
			{
				request.eV("SSLServerCert", connection.GetConnectionProperty("SSLServerCert"));
			}
			// Paging defaults to 500 rows when PageSize is unset.
			string pageSize = "500";
			if (!TextHelpers.oG(connection.GetConnectionProperty("PageSize")))
			{
				pageSize = connection.GetConnectionProperty("PageSize");
			}
			request.eV("pagesize", pageSize);
			// The connection-level IncludeLineItems applies only when the request sets no value of
			// its own and targets no single id.
			if (!TextHelpers.oG(connection.GetConnectionProperty(RemoteConnectorSettings.I)) && TextHelpers.oG(request.dd(RemoteConnectorSettings.I)) && TextHelpers.oG(request.dd("id")))
			{
				request.eV("includelineitems", connection.GetConnectionProperty(RemoteConnectorSettings.I).ToLower());
			}
			// Same rule as line items: a request-level value or an id lookup takes precedence.
			if (!TextHelpers.oG(connection.GetConnectionProperty(RemoteConnectorSettings.H)) && TextHelpers.oG(request.dd(RemoteConnectorSettings.H)) && TextHelpers.oG(request.dd("id")))
			{
				request.eV("includelinkedtxns", connection.GetConnectionProperty(RemoteConnectorSettings.H).ToLower());
			}
			if (!TextHelpers.oG(connection.GetConnectionProperty(RemoteConnectorSettings.n)))
			{
				request.eV("writetofile", connection.GetConnectionProperty(RemoteConnectorSettings.n));
			}
			if (!TextHelpers.oG(connection.GetConnectionProperty(RemoteConnectorSettings.p)))
			{
				request.eV("delayafteropen", connection.GetConnectionProperty(RemoteConnectorSettings.p));
			}
			// Presence is checked through the q field, while the value is read by literal name;
			// both currently name UseDefaultAddress.
			if (!TextHelpers.oG(connection.GetConnectionProperty(RemoteConnectorSettings.q)))
			{
				request.eV("UseDefaultAddress", connection.GetConnectionProperty("UseDefaultAddress"));
			}
			if (!TextHelpers.oG(connection.GetConnectionProperty(RemoteConnectorSettings.L)))
			{
				request.eV("SimplifyAggregates", connection.GetConnectionProperty(RemoteConnectorSettings.L));
			}
			// An explicit culture is forwarded to the connector; without one, the current thread
			// culture is applied locally instead.
			if (!TextHelpers.oG(connection.GetConnectionProperty("culture")))
			{
				request.eV("rcculture", connection.GetConnectionProperty("culture"));
			}
			else
			{
				connection.rr().Sl(System.Globalization.CultureInfo.CurrentCulture);
			}
			if (!TextHelpers.oG(connection.GetConnectionProperty("Location")))
			{
				// The value sent comes from ri(), not from the raw Location property, which only
				// gates the call.
				request.eV("location", connection.ri());
			}
			if (!TextHelpers.oG(connection.GetConnectionProperty(RemoteConnectorSettings.A)))
			{
				request.eV("PreserveAggregateWhitespace", connection.GetConnectionProperty(RemoteConnectorSettings.A));
			}
			if (!TextHelpers.oG(connection.GetConnectionProperty("_userconnection")))
			{
				request.eV("connectionId", connection.GetConnectionProperty("_userconnection"));
			}
			if (!TextHelpers.oG(connection.GetConnectionProperty("httptestfile")))
			{
				request.eV("__httptestfile", connection.GetConnectionProperty("httptestfile"));
			}
		}

		/// <summary>
		/// Writes name="value" with a trailing space, and only when the property is non-empty, e.g.
		/// user="bob" .
		/// </summary>
		private static void AppendProperty(TextBuilder builder, QbConnection connection, string name)
		{
			if (!TextHelpers.oG(connection.GetConnectionProperty(name)))
			{
				builder.yp(name).yp("=\"").yp(connection.GetConnectionProperty(name)).yp("\" ");
			}
		}

		/// <summary>
		/// Unlike AppendProperty, this always writes the name, even when the value is empty.
		/// </summary>
		private static void AppendPropertyWithDefault(TextBuilder builder, QbConnection connection, string name, string defaultValue, string replacement)
		{
			if (TextHelpers.dV(connection.GetConnectionProperty(name), defaultValue))
			{
				builder.yp(name).yp("=\"").yp(replacement).yp("\" ");
			}
			else
			{
				builder.yp(name).yp("=\"").yp(connection.GetConnectionProperty(name)).yp("\" ");
			}
		}

		public static string F = "ApplicationName";

		public static string d = "CompanyFile";

		public static string j = "ConnectDirectly";

		public static string v = "CustomFieldMode";

		public static string m = "DelayAfterClose";

		public static string p = "DelayAfterOpen";

		public static string I = "IncludeLineItems";

		public static string H = "IncludeLinkedTxns";

		public static string A = "PreserveAggregateWhitespace";

		public static string g = "QBXMLVersion";

		public static string L = "SimplifyAggregates";

		public static string q = "UseDefaultAddress";

		public static string t = "UseRDS";

		public static string n = "WriteToFile";

		public static string c = "XML";
	}
}
