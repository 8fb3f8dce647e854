using System;
using System.Collections.Generic;
using System.Resources;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Timers;

namespace fm220u {
	/// <summary>
	/// Constant information about the product is stored in this class.
	/// </summary>
	internal sealed class YSL {
		/// <summary> 
		/// The build number of the product. 
		/// </summary> 
		public static string n = "8370";
		/// <summary> 
		/// The name of the data source. 
		/// </summary> 
		public static string t = "SurveyMonkey";
		public static string ewz = "FMRHA";
		/// <summary> 
		/// The namespace of the ADO.NET provider. 
		/// </summary> 
		public static string B = "System.Data.CData.SurveyMonkey";
		/// <summary> 
		/// The edition of the product. 
		/// </summary> 
		public static string exa = "ADO.NET Provider .NET 4.0";
		/// <summary> 
		/// The version of the product. 
		/// </summary> 
		public static string W = "22.0.8370.0";
		/// <summary> 
		/// The full name of the product. 
		/// </summary> 
		public static string exb = "CData ADO.NET Provider for SurveyMonkey 2022";
		private static string[] passwordProperties = {"FirewallPassword",
			"OdaPassword",
			"Password",
			"ProxyPassword",
			"PWD" };
		private static string[] tokenProperties = {"AccessToken",
			"OAuthAccessToken",
			"OAuthClientSecret",
			"OAuthEncryptKey",
			"OAuthRefreshToken",
			"OAuthVerifier",
			"OEMKey",
			"PLI" };
		private static string[] oauthTokenProperties = {"AccessURL",
			"OAuthAccessToken",
			"OAuthExpiresIn",
			"OAuthRefreshToken",
			"OAuthTokenTimestamp" };
		private static string[] extraProperties = {};
		private static string[] reservedOperators;
		
		public static bool exd = true;

		private static object syncRoot = new object();
		/// <summary> 
		/// The known options as a comma separated string. 
		/// </summary> 
		private static string knownOptions = null;
		
		public static string P() {
			// The lock keeps the lazy initialisation from racing with another thread reading
			// knownOptions.
			lock (syncRoot) { 
				if (knownOptions == null) {
					// The trailing comma is part of the stored value; callers receive the string
					// exactly as written.
					knownOptions = "oauth,select,";
				}
				return knownOptions;
			}
		}
		
		/// <summary> 
		/// The list of reserved operator keywords 
		/// </summary> 
		public static string[] m() {
			// No lock here, unlike P(): two threads may both build the array, but each builds
			// identical contents, so either result is correct.
			if (reservedOperators == null) {
				List<string> operators = new List<string>();
				operators.Add("=");
				operators.Add("AND");
				operators.Add("IN");
				operators.Add(">");
				operators.Add("<");
				// Callers share this one array instance; modifying its elements alters the
				// operator list for every later caller.
				reservedOperators = operators.ToArray();
			}
			return reservedOperators;
		}
		
		/// <summary> 
		/// Get a Driver given a Platform 
		/// </summary> 
		public static fM k(string platform) {
			fM driver = YSQ.J(platform);
			return driver;
		}
		
		public static string[] d() {
			// Returns the shared array itself, so a caller that writes into it changes the list
			// for everyone.
			string[] value = tokenProperties;
			return value;
		}
		public static string[] V() {
			string[] value = passwordProperties;
			return value;
		}
		public static string[] s() {
			string[] value = oauthTokenProperties;
			return value;
		}
		public static string[] l() {
			string[] value = extraProperties;
			return value;
		}
		public static void f() {
			new j().Q("UseFIPSCompliantAPI=true");
		}
		/// <summary> 
		/// Get a value for a dll specific thing 
		/// </summary> 
		public static string N(string key) {
			// Keys are tested in this order and the first match wins; an unknown key falls through
			// to null.
			if (MP.Bg("Product", key)) {
				return YSL.exb;
			}
			if (MP.Bg("Edition", key)) {
				return YSL.exa;
			}
			if (MP.Bg("Version", key)) {
				// Returned as a literal that must be kept equal to W by hand.
				return "22.0.8370.0";
			}
			if (MP.Bg("Datasource", key)) {
				return YSL.t;
			}
			if (MP.Bg("NodeId", key)) {
				return UzE.Rb();
			}
			if (MP.Bg("HelpURL", key)) {
				return "https://cdn.example/help/FMH/ado/default.htm";
			}
			if (MP.Bg("SKU", key)) {
				return "FMH";
			}
			if (MP.Bg("Lang", key)) {
				return "en";
			}
			if (MP.Bg("License", key)) {
				return YSz.d();
			}
			if (MP.Bg("Location", key)) {
				return System.Reflection.Assembly.GetExecutingAssembly().Location;
			}
			if (MP.Bg("Environment", key)) {
				return System.Environment.Version.ToString();
			}
			if (MP.Bg("DataSyncVersion", key)) {
				return "Starter";
			}
			if (MP.Bg("DataSyncCategory", key)) {
				return "Source";
			}
			if (MP.Bg("AppCfg", key)) {
				return "OAUTH_WEB";
			}
			if (MP.Bg("DefaultLocation", key)) {
				return GetDefaultLocation();
			}
			if (MP.Bg("RealDB", key)) {
				return "false";
			}
			if (MP.Bg("MarketingCategory", key)) {
				return "collaboration";
			}
			if (MP.Bg("WhiteLabel", key)) {
				return "false";
			}
			if (MP.Bg("SNO", key)) {
				try {
					// Any exception from YSz.E is swallowed and reported as null, the same result
					// as an unknown key.
					return YSz.E((bool[])null, (bool[])null, (int[])null);
				} catch (Exception ) {
					return null;
				}
			}
			return null;
		}
		
		public static kEY k() {
			return YSz.P();
		}
		
		private static string GetDefaultLocation() {
			// The environment variable is left unexpanded, giving "%APPDATA%\CData\SurveyMonkey
			// Data Provider\Schema".
			return "%" + "APPDATA" + "%" + "\\" + "CData" + "\\" + "SurveyMonkey" + " " + "Data" + " " + "Provider" + "\\" + "Schema";
		}
	}
	
	internal class YSQ {
		/// <summary> 
		/// Platforms for which a Driver is available. 
		/// </summary> 
		public static readonly string[] k = {
			"ado",
			"cloudhub",
			"apiserver",
			"sync",
			"arcesb",
			"xls",
			"rssis",
			"bt"
		};
		/// <summary> 
		/// Driver names for platforms for which there is a Driver available. 
		/// </summary> 
		private static readonly string[] driverNames = {
			"ado",
			"datahubh",
			"odatah",
			"synch",
			"connector",
			"xls",
			"rssis",
			"bt"
		};
		/// <summary> 
		/// We have a driver type so we look for a Driver 
		/// </summary> 
		public static fM J(string platform) {
			int platformIndex = -1;
			// The index found here also selects the entry in driverNames, so k and driverNames
			// must stay the same length and in matching order.
			for (int i = 0; i < k.Length; i++) {
				// Matching ignores case under the current culture, so "ADO" and "ado" both select
				// the first entry.
				if (k[i].Equals(platform, StringComparison.CurrentCultureIgnoreCase)) {
					platformIndex = i;
					break;
				}
			}
			// An unknown platform, or a null platform (Equals with null is false), yields null
			// rather than an exception.
			if (platformIndex == -1) {
				return null;
			}
			// Platform names and runtime names differ for some entries, e.g. "cloudhub" maps to
			// "datahubh" and "apiserver" to "odatah".
			fD runtime = CreateRuntime(driverNames[platformIndex]);
			if (runtime == null) {
				return null;
			}
			return new fM(runtime);
		}
		/// <summary> 
		/// Construct a runtime by name. 
		/// </summary> 
		private static fD CreateRuntime(string name) {
			if ("ado".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new YSP();
			}
			if ("datahubh".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new YSc();
			}
			if ("odatah".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new YSj();
			}
			if ("synch".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new YSf();
			}
			if ("connector".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new YSX();
			}
			if ("xls".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new YSW();
			}
			if ("rssis".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new YST();
			}
			if ("bt".Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
				return new YSb();
			}
			// Only reached if driverNames holds a name with no branch above; J then returns null
			// for that platform.
			return null;
		}
	}
}
