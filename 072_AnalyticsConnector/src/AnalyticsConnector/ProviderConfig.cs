/*
 * Holds fixed identity strings and lists of connection setting names for this provider, and
 * answers lookups about it. GetDefaultSetting maps a setting name to a value through a chain of
 * comparisons, taking some values from the fields and others from license helpers, the assembly
 * location or the runtime. Clause keywords are filled in once under a lock, the operator list is
 * built on first request and then cached, and the key-list getters return the static arrays
 * themselves. FindProviderHandle passes the lookup to ProviderRegistry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using AnalyticsConnector;

namespace AnalyticsConnector
{
	internal sealed class ProviderConfig
	{
		public static string BuildNumber = "8257";

		public static string DataSourceName = "Google Analytics";

		public static string ProductCode = "DARHA";

		public static string ProviderInvariantName = "System.Data.CData.GoogleAnalytics";

		public static string EditionName = "ADO.NET Provider .NET 4.0";

		public static string VersionString = "22.0.8257.0";

		public static string ProductName = "CData ADO.NET Provider for Google Analytics 2022";

		/// <summary>
		/// Setting names treated as passwords; GetSensitivePasswordKeys returns this array itself,
		/// so a caller that changes an element changes what every later caller sees.
		/// </summary>
		private static string[] passwordKeys = new string[]
		{
			"FirewallPassword",
			"OAuthJWTCertPassword",
			"OdaPassword",
			"Password",
			"ProxyPassword",
			"PWD"
		};

		/// <summary>
		/// Setting names for tokens, keys and other secrets; OAuthAccessToken and OAuthRefreshToken
		/// are also in oauthTokenKeys, so one name can belong to both lists.
		/// </summary>
		private static string[] secretKeys = new string[]
		{
			"OAuthAccessToken",
			"OAuthClientSecret",
			"OAuthEncryptKey",
			"OAuthJWTCert",
			"OAuthRefreshToken",
			"OAuthVerifier",
			"OEMKey",
			"PLI"
		};

		private static string[] oauthTokenKeys = new string[]
		{
			"OAuthAccessToken",
			"OAuthExpiresIn",
			"OAuthRefreshToken",
			"OAuthTokenTimestamp"
		};

		/// <summary>
		/// Empty rather than null, so GetReservedKeys gives an array that enumerates to nothing.
		/// </summary>
		private static string[] reservedKeys = new string[0];

		private static string[] sqlOperators;

		/// <summary>
		/// Lock object used by GetClauseKeywords for the one-time fill of clauseKeywords.
		/// </summary>
		private static object syncRoot = new object();

		private static string clauseKeywords;

		public static bool IsInitialized = true;

		public static string GetClauseKeywords()
		{
			bool lockTaken = false;
			object obj = null;
			string result;
			try
			{
				// The ref overload sets lockTaken only once the lock is held, so the finally block
				// exits the monitor only when it was entered.
				Monitor.Enter(obj = ProviderConfig.syncRoot, ref lockTaken);
				if (ProviderConfig.clauseKeywords == null)
				{
					ProviderConfig.clauseKeywords = "oauth,assignedid,orderby,limit,like,select,";
				}
				result = ProviderConfig.clauseKeywords;
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(obj);
				}
			}
			return result;
		}

		public static string[] GetSqlOperators()
		{
			// Built on the first call and cached; later calls return the same array of 12
			// operators, with multi-word ones such as NOT LIKE kept as single entries.
			bool flag = ProviderConfig.sqlOperators == null;
			if (flag)
			{
				List<string> list = new List<string>();
				list.Add("=");
				list.Add(">");
				list.Add("<");
				list.Add(">=");
				list.Add("<=");
				list.Add("<>");
				list.Add("!=");
				list.Add("LIKE");
				list.Add("NOT LIKE");
				list.Add("AND");
				list.Add("OR");
				list.Add("IN");
				ProviderConfig.sqlOperators = list.ToArray();
			}
			return ProviderConfig.sqlOperators;
		}

		public static ProviderHandle FindProviderHandle(string o)
		{
			return ProviderRegistry.FindProvider(o);
		}

		public static string[] GetSensitiveSecretKeys()
		{
			return ProviderConfig.secretKeys;
		}

		public static string[] GetSensitivePasswordKeys()
		{
			return ProviderConfig.passwordKeys;
		}

		public static string[] GetOAuthTokenKeys()
		{
			return ProviderConfig.oauthTokenKeys;
		}

		public static string[] GetReservedKeys()
		{
			return ProviderConfig.reservedKeys;
		}

		public static void EnableFipsCompliance()
		{
			new ConnectionSettings().g("UseFIPSCompliantAPI=true");
		}

		/// <summary>
		/// Tests o against each known name in turn with yi and returns the value of the first
		/// matching branch; unknown names give null. For example "Edition" gives EditionName, and
		/// "DefaultLocation" gives the path from GetDefaultLocation with %APPDATA% still in it.
		/// </summary>
		public static string GetDefaultSetting(string o)
		{
			string result;
			if (ConnectionStringParser2.yi("Product", o))
			{
				result = ProviderConfig.ProductName;
			}
			else if (ConnectionStringParser2.yi("Edition", o))
			{
				result = ProviderConfig.EditionName;
			}
			else if (ConnectionStringParser2.yi("Version", o))
			{
				result = "22.0.8257.0";
			}
			else if (ConnectionStringParser2.yi("Datasource", o))
			{
				result = ProviderConfig.DataSourceName;
			}
			else if (ConnectionStringParser2.yi("NodeId", o))
			{
				result = LicenseHelper.M();
			}
			else if (ConnectionStringParser2.yi("HelpURL", o))
			{
				result = "https://docs.example/help/DAH/ado/default.htm";
			}
			else if (ConnectionStringParser2.yi("SKU", o))
			{
				result = "DAH";
			}
			else if (ConnectionStringParser2.yi("Lang", o))
			{
				result = "en";
			}
			else if (ConnectionStringParser2.yi("License", o))
			{
				result = LicenseValidator.K();
			}
			else if (ConnectionStringParser2.yi("Location", o))
			{
				// Path of the assembly that holds this code, read at call time.
				result = Assembly.GetExecutingAssembly().Location;
			}
			else if (ConnectionStringParser2.yi("Environment", o))
			{
				// Version of the running runtime, not of the provider.
				result = Environment.Version.ToString();
			}
			else if (ConnectionStringParser2.yi("DataSyncVersion", o))
			{
				result = "Standard";
			}
			else if (ConnectionStringParser2.yi("DataSyncCategory", o))
			{
				result = "Source";
			}
			else if (ConnectionStringParser2.yi("AppCfg", o))
			{
				result = "OAUTH_WEB";
			}
			else if (ConnectionStringParser2.yi("DefaultLocation", o))
			{
				result = ProviderConfig.GetDefaultLocation();
			}
			else if (ConnectionStringParser2.yi("RealDB", o))
			{
				result = "false";
			}
			else if (ConnectionStringParser2.yi("MarketingCategory", o))
			{
				result = "marketing";
			}
			else if (ConnectionStringParser2.yi("WhiteLabel", o))
			{
				result = "false";
			}
			else if (ConnectionStringParser2.yi("SNO", o))
			{
				// Any exception from the license lookup is caught and the setting comes back as
				// null, the same as for an unknown name.
				try
				{
					result = LicenseValidator.g(null, null, null);
				}
				catch (Exception)
				{
					result = null;
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		public static License2 GetLicense()
		{
			return LicenseValidator.c();
		}

		/// <summary>
		/// Returned as a literal; nothing here expands the environment variable.
		/// </summary>
		private static string GetDefaultLocation()
		{
			return "%APPDATA%\\CData\\GoogleAnalytics Data Provider\\Schema";
		}
	}
}
