/*
 * Supplies fixed descriptive data about the data provider and builds configuration profiles by
 * name. ProductInfo holds version strings, lists of connection-property names grouped as password
 * or key properties, the supported comparison operators and a capability list, and answers named
 * queries in GetInfo. GetProfile hands a public profile name to ProfileFactory, which finds its
 * index in Names, reads the internal name at the same index in Profiles, creates the matching
 * catalog object and wraps it in a tP.
 */
using System.Data.Common;
using System;
using System.Collections.Generic;

namespace ixmerio 
{	
	internal sealed class ProductInfo
	{
		
		
		/// <summary>
		/// GetInfo returns its own literal for "Version" rather than reading the Version field, so
		/// editing the version fields alone does not change what GetInfo reports.
		/// </summary>
		public static string BuildNumber = "8257";
		
		public static string DataSourceName = "Authorize.Net";

		
		
		public static string ProductCode = "CWRHA";
		
		public static string ProviderNamespace = "System.Data.CData.AuthorizeNet";
		
		
		public static string Edition = "ADO.NET Provider .NET 4.0";
		
		public static string Version = "22.0.8257.0";
		
		public static string ProductName = "CData ADO.NET Provider for Authorize.Net 2022";
		
		/// <summary>
		/// The getters below return these arrays themselves, not copies, so every caller sees the
		/// same instance.
		/// </summary>
		private static string[] PasswordProperties = {"FirewallPassword", "OdaPassword", "Password", "ProxyPassword", "PWD"};
		
		private static string[] KeyProperties = {"OAuthEncryptKey", "OEMKey", "PLI", "TransactionKey"};
		
		/// <summary>
		/// These are zero-length, so their getters return an empty array rather than null.
		/// </summary>
		private static string[] AdditionalProperties = {};
		private static string[] ReservedProperties = {};
		
		/// <summary>
		/// Filled on the first GetOperators call; syncRoot does not guard it.
		/// </summary>
		private static string[] supportedOperators;
		private static object syncRoot = new object();
		
		/// <summary>
		/// Comma-separated with a trailing comma; set once, under syncRoot, on the first
		/// GetCapabilities call.
		/// </summary>
		private static string capabilities = null;
		public static bool Enabled = true;

		// Methods
		public static string GetCapabilities() {
			// The lock means only one thread assigns the value; every later call returns that same
			// string.
			lock (syncRoot) {
				if (capabilities == null) {
					capabilities = "limit,select,replicate,";
				}
				return capabilities;
			}
		}
		
		
		
		/// <summary>
		/// Returns six operators in the order =, &lt;, &gt;, !=, &gt;=, &lt;=, reusing one array
		/// after the first call.
		/// </summary>
		public static string[] GetOperators() {
			if (supportedOperators == null) {
				List<string> list = new List<string>();
				list.Add("=");
				list.Add("<");
				list.Add(">");
				list.Add("!=");
				list.Add(">=");
				list.Add("<=");
				supportedOperators = list.ToArray();
			}
			return supportedOperators;
		}
		/// <summary>
		/// Returns null when the name is not in ProfileFactory.Names.
		/// </summary>
		public static tP GetProfile(string name) {
			tP profile = ProfileFactory.Create(name);
			return profile;
		}
		
		public static string[] GetKeyProperties() {
			string[] result = KeyProperties;
			return result;
		}
		public static string[] GetPasswordProperties() {
			string[] result = PasswordProperties;
			return result;
		}
		public static string[] GetAdditionalProperties() {
			string[] result = AdditionalProperties;
			return result;
		}
		public static string[] GetReservedProperties() {
			string[] result = ReservedProperties;
			return result;
		}
		
		public static void EnableFips() {
			new E().X("UseFIPSCompliantAPI=true");
		}
		
		
		
		
		
		/// <summary>
		/// Each known key is tested with ValueHelpers.ai in the order written, and the first that
		/// passes decides the answer; a key that passes none gets null.
		/// </summary>
		public static string GetInfo(string key) {
			if (ValueHelpers.ai("Product", key)) {
				return ProductName;
			}
			if (ValueHelpers.ai("Edition", key)) {
				return Edition;
			}
			if (ValueHelpers.ai("Version", key)) {
				return "22.0.8257.0";
			}
			if (ValueHelpers.ai("Datasource", key)) {
				return DataSourceName;
			}
			if (ValueHelpers.ai("NodeId", key)) {
				return rqm.T();
			}
			if (ValueHelpers.ai("HelpURL", key)) {
				return "https://docs.vendor.example/help/CWH/ado/default.htm";
			}
			if (ValueHelpers.ai("SKU", key)) {
				return "CWH";
			}
			if (ValueHelpers.ai("Lang", key)) {
				return "en";
			}
			if (ValueHelpers.ai("License", key)) {
				return wIr.I();
			}
			if (ValueHelpers.ai("Location", key)) {
				// This is the file path of the assembly that contains this class.
				return System.Reflection.Assembly.GetExecutingAssembly().Location;
			}
			if (ValueHelpers.ai("Environment", key)) {
				// This is the runtime version, not the product version.
				return System.Environment.Version.ToString();
			}
			if (ValueHelpers.ai("DataSyncVersion", key)) {
				return "Starter";
			}
			if (ValueHelpers.ai("DataSyncCategory", key)) {
				return "Source";
			}
			if (ValueHelpers.ai("AppCfg", key)) {
				return "";
			}
			if (ValueHelpers.ai("DefaultLocation", key)) {
				return GetDefaultLocation();
			}
			if (ValueHelpers.ai("RealDB", key)) {
				return "false";
			}
			if (ValueHelpers.ai("MarketingCategory", key)) {
				return "ecommerce";
			}
			if (ValueHelpers.ai("WhiteLabel", key)) {
				return "false";
			}
			// Any exception thrown by wIr.q becomes null, the same result an unknown key gives.
			if (ValueHelpers.ai("SNO", key)) {
				try {
					return wIr.q((bool[])null, (bool[])null, (int[])null);
				}
				catch (System.Exception) {
					return null;
				}
			}
			return null;
		}
		
		
		
		public static nBE GetLicenseInfo() {
			nBE info = wIr.G();
			return info;
		}
		
		
		// Helpers
		private static string GetDefaultLocation() {
			// The %APPDATA% token is returned as written, without being expanded.
			return "%APPDATA%\\CData\\AuthorizeNet Data Provider\\Schema";
		}
	}
}

namespace ixmerio 
{
	internal class ProfileFactory
	{
		/// <summary>
		/// Names and Profiles are parallel arrays, so index i in Names selects Profiles[i]; for
		/// example "sync" is at index 3 and maps to "synch".
		/// </summary>
		public static readonly string[] Names;

		private static readonly string[] Profiles;

		public static tP Create(string name)
		{
			int num = -1;
			// Matching ignores case under the current culture, and the first match wins.
			for (int i = 0; i < ProfileFactory.Names.Length; i++)
			{
				if (ProfileFactory.Names[i].Equals(name, StringComparison.CurrentCultureIgnoreCase))
				{
					num = i;
					break;
				}
			}
			if (num == -1)
			{
				return null;
			}
			// Example: Create("APIServer") matches index 2, reads "odatah", builds a wfX and wraps
			// it in a new tP.
			tE val = ProfileFactory.CreateProfile(ProfileFactory.Profiles[num]);
			// Each current Profiles entry has a branch in CreateProfile, so this is reached only
			// if the two tables stop matching.
			if (val == null)
			{
				return null;
			}
			return new tP(val);
		}

		private static tE CreateProfile(string name)
		{
			if ("ado".Equals(name, StringComparison.CurrentCultureIgnoreCase))
			{
				return new wff();
			}
			if ("datahubh".Equals(name, StringComparison.CurrentCultureIgnoreCase))
			{
				return new wfI();
			}
			if ("odatah".Equals(name, StringComparison.CurrentCultureIgnoreCase))
			{
				return new wfX();
			}
			if ("synch".Equals(name, StringComparison.CurrentCultureIgnoreCase))
			{
				return new SyncPropertyCatalog();
			}
			if ("connector".Equals(name, StringComparison.CurrentCultureIgnoreCase))
			{
				return new ConnectorPropertyCatalog();
			}
			if ("xls".Equals(name, StringComparison.CurrentCultureIgnoreCase))
			{
				return new wfZ();
			}
			if ("rssis".Equals(name, StringComparison.CurrentCultureIgnoreCase))
			{
				return new wIO();
			}
			if ("bt".Equals(name, StringComparison.CurrentCultureIgnoreCase))
			{
				return new wIn();
			}
			return null;
		}

		/// <summary>
		/// Both arrays hold eight entries; adding a name in one without the other would shift or
		/// break the mapping.
		/// </summary>
		static ProfileFactory()
		{
			ProfileFactory.Names = new string[]
			{
				"ado",
				"cloudhub",
				"apiserver",
				"sync",
				"arcesb",
				"xls",
				"rssis",
				"bt"
			};
			ProfileFactory.Profiles = new string[]
			{
				"ado",
				"datahubh",
				"odatah",
				"synch",
				"connector",
				"xls",
				"rssis",
				"bt"
			};
		}
	}
}
