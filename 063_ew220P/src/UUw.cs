/*
 * Holds fixed identity strings and lists of connection-property names for one data provider, and
 * answers metadata lookups by key. v walks a chain of key comparisons through vm.RP and returns
 * the first match's value, calling NdB and UUt for the node, license and serial values. Reserved
 * words and filter operators are built on first request and cached in static fields, and k
 * forwards product lookups to UUY.Q.
 */
namespace ew220P
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	internal sealed class UUw
	{
		public static string t = "8257";

        public static string e = "Cloudant";

		public static string V = "EWRHA";

        public static string n = "System.Data.CData.Cloudant";

        public static string eon = "ADO.NET Provider .NET 4.0";

        public static string p = "22.0.8257.0";

        public static string J = "CData ADO.NET Provider for Cloudant 2022";

        private static string[] passwordProperties = new string[]
		{
			"FirewallPassword",
			"OdaPassword",
			"Password",
			"ProxyPassword",
			"PWD"
		};

        /// <summary>
        /// Returned by a(); OAuthAccessToken and OAuthRefreshToken also appear in
        /// oauthTokenProperties, so one name can belong to more than one list.
        /// </summary>
        private static string[] sensitiveProperties = new string[]
		{
			"ApiKey",
			"OAuthAccessToken",
			"OAuthEncryptKey",
			"OAuthRefreshToken",
			"OEMKey",
			"PLI"
		};

        private static string[] oauthTokenProperties = new string[]
		{
			"OAuthAccessToken",
			"OAuthExpiresIn",
			"OAuthRefreshToken",
			"OAuthTokenTimestamp"
		};

        /// <summary>
        /// Empty rather than null, so U() yields an array callers can iterate without a null check.
        /// </summary>
        private static string[] extraProperties = new string[0];

		private static string[] filterOperators;

		/// <summary>
		/// Guards only reservedWords; filterOperators in Q is filled without taking this lock.
		/// </summary>
		private static object reservedWordsLock = new object();

        private static string reservedWords;

		public static bool P = true;

		public static string w()
		{
			object obj = UUw.reservedWordsLock;
			lock (obj)
			{
				if (UUw.reservedWords == null)
				{
					// Comma-separated with a trailing comma, set once and then returned unchanged
					// on every later call.
					UUw.reservedWords = "oauth,orderby,offset,select,insert,update,delete,create,alter,drop,";
				}
				return UUw.reservedWords;
			}
		}

		/// <summary>
		/// Builds nine operators on first call and then returns the same cached array instance, so
		/// a caller that writes into it changes what later callers see.
		/// </summary>
		public static string[] Q()
		{
			if (UUw.filterOperators == null)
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
				list.Add("AND");
				UUw.filterOperators = list.ToArray();
			}
			return UUw.filterOperators;
		}

		public static Gr k(string productName)
		{
			return UUY.Q(productName);
		}

		public static string[] a()
		{
			return UUw.sensitiveProperties;
		}

		public static string[] I()
		{
			return UUw.passwordProperties;
		}

		public static string[] S()
		{
			return UUw.oauthTokenProperties;
		}

		public static string[] U()
		{
			return UUw.extraProperties;
		}

		public static void N()
		{
			new j().m("UseFIPSCompliantAPI=true");
		}

		/// <summary>
		/// Keys are tested in this order and the first one vm.RP accepts decides the result; an
		/// unrecognised key falls through to null.
		/// </summary>
		public static string v(string key)
		{
			if (vm.RP("Product", key))
			{
				return UUw.J;
			}
			if (vm.RP("Edition", key))
			{
				return UUw.eon;
			}
			if (vm.RP("Version", key))
			{
				return "22.0.8257.0";
			}
			if (vm.RP("Datasource", key))
			{
				return UUw.e;
			}
			if (vm.RP("NodeId", key))
			{
				return NdB.d();
			}
			if (vm.RP("HelpURL", key))
			{
				return "https://help.example/help/EWH/ado/default.htm";
			}
			if (vm.RP("SKU", key))
			{
				return "EWH";
			}
			if (vm.RP("Lang", key))
			{
				return "en";
			}
			if (vm.RP("License", key))
			{
				return UUt.Y();
			}
			if (vm.RP("Location", key))
			{
				return Assembly.GetExecutingAssembly().Location;
			}
			if (vm.RP("Environment", key))
			{
				return Environment.Version.ToString();
			}
			if (vm.RP("DataSyncVersion", key))
			{
				return "Standard";
			}
			if (vm.RP("DataSyncCategory", key))
			{
				return "Source";
			}
			if (vm.RP("AppCfg", key))
			{
				return "OAUTH_APP";
			}
			if (vm.RP("DefaultLocation", key))
			{
				return UUw.GetDefaultLocation();
			}
			if (vm.RP("RealDB", key))
			{
				return "false";
			}
			if (vm.RP("MarketingCategory", key))
			{
				return "database";
			}
			if (vm.RP("WhiteLabel", key))
			{
				return "false";
			}
			// SNO is the last key checked; any other key returns null here without calling UUt.
			if (!vm.RP("SNO", key))
			{
				return null;
			}
			string result;
			// Any exception from UUt.v is caught so an SNO lookup yields null instead of throwing.
			try
			{
				result = UUt.v(default(bool[]), default(bool[]), default(int[]));
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		public static fpZ l()
		{
			return UUt.H();
		}

		private static string GetDefaultLocation()
		{
			// Returned with the %APPDATA% token unexpanded.
			return "%APPDATA%\\CData\\Cloudant Data Provider\\Schema";
		}
	}
}
