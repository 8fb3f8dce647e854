/*
 * Exposes the provider's connection-string keywords as string properties on
 * DbConnectionStringBuilder. Every getter goes through Read, which returns the entry's text when
 * the string has that key and otherwise the value in Defaults. Every setter writes through the
 * base indexer, so the key then appears in ConnectionString. Defaults also serves as the list of
 * known names: UndocumentedProperties returns each entry whose key is not in it. Key matching
 * ignores case on both sides, in the base builder's keys and through Defaults' comparer.
 */
namespace System.Data.CData.ExcelOnline {
	using System.Collections.Generic;
	using System.Data.Common;

	/// <summary>
	/// The connection string of the Excel Online provider: each property reads its entry (its default when the string
	/// has none); entries of other names are its undocumented properties.
	/// </summary>
	public class ExcelOnlineConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// Only Header ("True"), TypeDetectionScheme ("ColumnFormat"), RowScanDepth ("200"),
		/// ValueInputOption ("UserEntered") and Timeout ("60") have non-empty defaults. Every other
		/// key maps to an empty string, so its getter returns "" rather than null when the key is
		/// absent. Each key a property reads must be listed here, otherwise Defaults[name] throws
		/// KeyNotFoundException. Adding a key here also removes it from UndocumentedProperties.
		/// </summary>
		private static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ "Header", "True" },
			{ "TypeDetectionScheme", "ColumnFormat" },
			{ "RowScanDepth", "200" },
			{ "ValueInputOption", "UserEntered" },
			{ "Timeout", "60" },
			{ "AllowFormula", "" },
			{ "AuthScheme", "" },
			{ "AutoCache", "" },
			{ "AzureEnvironment", "" },
			{ "AzureTenant", "" },
			{ "BrowsableSchemas", "" },
			{ "CacheConnection", "" },
			{ "CacheLocation", "" },
			{ "CacheMetadata", "" },
			{ "CacheProvider", "" },
			{ "CacheTolerance", "" },
			{ "CallbackURL", "" },
			{ "ConnectionLifeTime", "" },
			{ "DefineTables", "" },
			{ "Drive", "" },
			{ "FirewallPassword", "" },
			{ "FirewallPort", "" },
			{ "FirewallServer", "" },
			{ "FirewallType", "" },
			{ "FirewallUser", "" },
			{ "IncludeSharePointSites", "" },
			{ "InitiateOAuth", "" },
			{ "Location", "" },
			{ "LogModules", "" },
			{ "Logfile", "" },
			{ "MaxLogFileCount", "" },
			{ "MaxLogFileSize", "" },
			{ "MaxRows", "" },
			{ "OAuthAccessToken", "" },
			{ "OAuthClientId", "" },
			{ "OAuthClientSecret", "" },
			{ "OAuthExpiresIn", "" },
			{ "OAuthGrantType", "" },
			{ "OAuthRefreshToken", "" },
			{ "OAuthSettingsLocation", "" },
			{ "OAuthTokenTimestamp", "" },
			{ "OAuthVerifier", "" },
			{ "Offline", "" },
			{ "Other", "" },
			{ "Pagesize", "" },
			{ "PoolIdleTimeout", "" },
			{ "PoolMaxSize", "" },
			{ "PoolMinSize", "" },
			{ "PoolWaitTime", "" },
			{ "ProxyAuthScheme", "" },
			{ "ProxyAutoDetect", "" },
			{ "ProxyExceptions", "" },
			{ "ProxyPassword", "" },
			{ "ProxyPort", "" },
			{ "ProxySSLType", "" },
			{ "ProxyServer", "" },
			{ "ProxyUser", "" },
			{ "PseudoColumns", "" },
			{ "Readonly", "" },
			{ "SSLCertStore", "" },
			{ "SSLCertStorePassword", "" },
			{ "SSLCertStoreSubject", "" },
			{ "SSLCertStoreType", "" },
			{ "SSLPEM", "" },
			{ "SSLPEMKey", "" },
			{ "SSLPEMKeyPassword", "" },
			{ "SharepointURL", "" },
			{ "ShowSharedDocuments", "" },
			{ "Tables", "" },
			{ "UseConnectionPooling", "" },
			{ "UsePagination", "" },
			{ "UseSandbox", "" },
			{ "UseSimpleNames", "" },
			{ "ValueRenderOption", "" },
			{ "Verbosity", "" },
			{ "Views", "" },
			{ "Workbook", "" },
			{ "RTK", "" },
		};

		/// <summary>
		/// With no entries, every getter returns its default from Defaults.
		/// </summary>
		public ExcelOnlineConnectionStringBuilder() {
		}

		public ExcelOnlineConnectionStringBuilder(string connectionString) {
			// The base ConnectionString setter parses the text into entries and throws
			// ArgumentException when the string is malformed.
			ConnectionString = connectionString;
		}

		private string Read(string name) {
			object value;
			// The stored value is turned into text with Convert.ToString. With "Timeout=120" the
			// Timeout getter returns "120"; without the key it returns "60". Setting a property to
			// null removes the key through the base indexer, so its getter falls back to the
			// default again.
			return TryGetValue(name, out value) ? Convert.ToString(value) : Defaults[name];
		}

		/// <summary>The entries whose names are none of the documented properties.</summary>
		internal IEnumerable<KeyValuePair<string, string>> UndocumentedProperties {
			get {
				// Builds a new list on each call, in the order of Keys, with each value converted
				// to text. For "timeout=30;Foo=bar" it yields only ("Foo", "bar"), because
				// Defaults matches "timeout" regardless of case.
				List<KeyValuePair<string, string>> others = new List<KeyValuePair<string, string>>();
				foreach (string key in Keys) {
					if (!Defaults.ContainsKey(key)) {
						others.Add(new KeyValuePair<string, string>(key, Convert.ToString(this[key])));
					}
				}
				return others;
			}
		}

		/// <summary>
		/// Each property passes the same key string to Read and to the indexer, and that key must
		/// match an entry in Defaults. Values are stored and returned as text with no validation.
		/// </summary>
		public string AllowFormula { get { return Read("AllowFormula"); } set { this["AllowFormula"] = value; } }
		public string AuthScheme { get { return Read("AuthScheme"); } set { this["AuthScheme"] = value; } }
		public string AutoCache { get { return Read("AutoCache"); } set { this["AutoCache"] = value; } }
		public string AzureEnvironment { get { return Read("AzureEnvironment"); } set { this["AzureEnvironment"] = value; } }
		public string AzureTenant { get { return Read("AzureTenant"); } set { this["AzureTenant"] = value; } }
		public string BrowsableSchemas { get { return Read("BrowsableSchemas"); } set { this["BrowsableSchemas"] = value; } }
		public string CacheConnection { get { return Read("CacheConnection"); } set { this["CacheConnection"] = value; } }
		public string CacheLocation { get { return Read("CacheLocation"); } set { this["CacheLocation"] = value; } }
		public string CacheMetadata { get { return Read("CacheMetadata"); } set { this["CacheMetadata"] = value; } }
		public string CacheProvider { get { return Read("CacheProvider"); } set { this["CacheProvider"] = value; } }
		public string CacheTolerance { get { return Read("CacheTolerance"); } set { this["CacheTolerance"] = value; } }
		public string CallbackURL { get { return Read("CallbackURL"); } set { this["CallbackURL"] = value; } }
		public string ConnectionLifeTime { get { return Read("ConnectionLifeTime"); } set { this["ConnectionLifeTime"] = value; } }
		public string DefineTables { get { return Read("DefineTables"); } set { this["DefineTables"] = value; } }
		public string Drive { get { return Read("Drive"); } set { this["Drive"] = value; } }
		public string FirewallPassword { get { return Read("FirewallPassword"); } set { this["FirewallPassword"] = value; } }
		public string FirewallPort { get { return Read("FirewallPort"); } set { this["FirewallPort"] = value; } }
		public string FirewallServer { get { return Read("FirewallServer"); } set { this["FirewallServer"] = value; } }
		public string FirewallType { get { return Read("FirewallType"); } set { this["FirewallType"] = value; } }
		public string FirewallUser { get { return Read("FirewallUser"); } set { this["FirewallUser"] = value; } }
		/// <summary>
		/// Its default is the text "True", not a bool. Any caller parses it itself.
		/// </summary>
		public string Header { get { return Read("Header"); } set { this["Header"] = value; } }
		public string IncludeSharePointSites { get { return Read("IncludeSharePointSites"); } set { this["IncludeSharePointSites"] = value; } }
		public string InitiateOAuth { get { return Read("InitiateOAuth"); } set { this["InitiateOAuth"] = value; } }
		public string Location { get { return Read("Location"); } set { this["Location"] = value; } }
		public string LogModules { get { return Read("LogModules"); } set { this["LogModules"] = value; } }
		public string Logfile { get { return Read("Logfile"); } set { this["Logfile"] = value; } }
		public string MaxLogFileCount { get { return Read("MaxLogFileCount"); } set { this["MaxLogFileCount"] = value; } }
		public string MaxLogFileSize { get { return Read("MaxLogFileSize"); } set { this["MaxLogFileSize"] = value; } }
		public string MaxRows { get { return Read("MaxRows"); } set { this["MaxRows"] = value; } }
		/// <summary>
		/// Stored as plain text like every other entry. The builder does not mask it when
		/// ConnectionString is read back.
		/// </summary>
		public string OAuthAccessToken { get { return Read("OAuthAccessToken"); } set { this["OAuthAccessToken"] = value; } }
		public string OAuthClientId { get { return Read("OAuthClientId"); } set { this["OAuthClientId"] = value; } }
		public string OAuthClientSecret { get { return Read("OAuthClientSecret"); } set { this["OAuthClientSecret"] = value; } }
		public string OAuthExpiresIn { get { return Read("OAuthExpiresIn"); } set { this["OAuthExpiresIn"] = value; } }
		public string OAuthGrantType { get { return Read("OAuthGrantType"); } set { this["OAuthGrantType"] = value; } }
		public string OAuthRefreshToken { get { return Read("OAuthRefreshToken"); } set { this["OAuthRefreshToken"] = value; } }
		public string OAuthSettingsLocation { get { return Read("OAuthSettingsLocation"); } set { this["OAuthSettingsLocation"] = value; } }
		public string OAuthTokenTimestamp { get { return Read("OAuthTokenTimestamp"); } set { this["OAuthTokenTimestamp"] = value; } }
		public string OAuthVerifier { get { return Read("OAuthVerifier"); } set { this["OAuthVerifier"] = value; } }
		public string Offline { get { return Read("Offline"); } set { this["Offline"] = value; } }
		public string Other { get { return Read("Other"); } set { this["Other"] = value; } }
		public string Pagesize { get { return Read("Pagesize"); } set { this["Pagesize"] = value; } }
		public string PoolIdleTimeout { get { return Read("PoolIdleTimeout"); } set { this["PoolIdleTimeout"] = value; } }
		public string PoolMaxSize { get { return Read("PoolMaxSize"); } set { this["PoolMaxSize"] = value; } }
		public string PoolMinSize { get { return Read("PoolMinSize"); } set { this["PoolMinSize"] = value; } }
		public string PoolWaitTime { get { return Read("PoolWaitTime"); } set { this["PoolWaitTime"] = value; } }
		public string ProxyAuthScheme { get { return Read("ProxyAuthScheme"); } set { this["ProxyAuthScheme"] = value; } }
		public string ProxyAutoDetect { get { return Read("ProxyAutoDetect"); } set { this["ProxyAutoDetect"] = value; } }
		public string ProxyExceptions { get { return Read("ProxyExceptions"); } set { this["ProxyExceptions"] = value; } }
		public string ProxyPassword { get { return Read("ProxyPassword"); } set { this["ProxyPassword"] = value; } }
		/// <summary>
		/// No validation: the builder accepts "abc" here, and the value is checked only by whatever
		/// code parses it.
		/// </summary>
		public string ProxyPort { get { return Read("ProxyPort"); } set { this["ProxyPort"] = value; } }
		public string ProxySSLType { get { return Read("ProxySSLType"); } set { this["ProxySSLType"] = value; } }
		public string ProxyServer { get { return Read("ProxyServer"); } set { this["ProxyServer"] = value; } }
		public string ProxyUser { get { return Read("ProxyUser"); } set { this["ProxyUser"] = value; } }
		public string PseudoColumns { get { return Read("PseudoColumns"); } set { this["PseudoColumns"] = value; } }
		public string RTK { get { return Read("RTK"); } set { this["RTK"] = value; } }
		public string Readonly { get { return Read("Readonly"); } set { this["Readonly"] = value; } }
		/// <summary>
		/// Its default "200" is text like the rest; the getter does not return a number.
		/// </summary>
		public string RowScanDepth { get { return Read("RowScanDepth"); } set { this["RowScanDepth"] = value; } }
		public string SSLCertStore { get { return Read("SSLCertStore"); } set { this["SSLCertStore"] = value; } }
		public string SSLCertStorePassword { get { return Read("SSLCertStorePassword"); } set { this["SSLCertStorePassword"] = value; } }
		public string SSLCertStoreSubject { get { return Read("SSLCertStoreSubject"); } set { this["SSLCertStoreSubject"] = value; } }
		public string SSLCertStoreType { get { return Read("SSLCertStoreType"); } set { this["SSLCertStoreType"] = value; } }
		public string SSLPEM { get { return Read("SSLPEM"); } set { this["SSLPEM"] = value; } }
		public string SSLPEMKey { get { return Read("SSLPEMKey"); } set { this["SSLPEMKey"] = value; } }
		public string SSLPEMKeyPassword { get { return Read("SSLPEMKeyPassword"); } set { this["SSLPEMKeyPassword"] = value; } }
		public string SharepointURL { get { return Read("SharepointURL"); } set { this["SharepointURL"] = value; } }
		public string ShowSharedDocuments { get { return Read("ShowSharedDocuments"); } set { this["ShowSharedDocuments"] = value; } }
		public string Tables { get { return Read("Tables"); } set { this["Tables"] = value; } }
		/// <summary>
		/// Its default is "60" as text. The getter returns that text until a value is set.
		/// </summary>
		public string Timeout { get { return Read("Timeout"); } set { this["Timeout"] = value; } }
		public string TypeDetectionScheme { get { return Read("TypeDetectionScheme"); } set { this["TypeDetectionScheme"] = value; } }
		public string UseConnectionPooling { get { return Read("UseConnectionPooling"); } set { this["UseConnectionPooling"] = value; } }
		public string UsePagination { get { return Read("UsePagination"); } set { this["UsePagination"] = value; } }
		public string UseSandbox { get { return Read("UseSandbox"); } set { this["UseSandbox"] = value; } }
		public string UseSimpleNames { get { return Read("UseSimpleNames"); } set { this["UseSimpleNames"] = value; } }
		public string ValueInputOption { get { return Read("ValueInputOption"); } set { this["ValueInputOption"] = value; } }
		public string ValueRenderOption { get { return Read("ValueRenderOption"); } set { this["ValueRenderOption"] = value; } }
		public string Verbosity { get { return Read("Verbosity"); } set { this["Verbosity"] = value; } }
		public string Views { get { return Read("Views"); } set { this["Views"] = value; } }
		/// <summary>
		/// The last of the properties. Like the others, its key must stay in Defaults or the getter
		/// throws.
		/// </summary>
		public string Workbook { get { return Read("Workbook"); } set { this["Workbook"] = value; } }
	}
}
