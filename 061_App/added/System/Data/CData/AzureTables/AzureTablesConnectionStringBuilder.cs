/*
 * A connection-string builder that exposes a fixed set of named settings as string properties over
 * the base key/value store. The Known set must stay in step with those properties. Reading a
 * property goes through Read, so an unset or null value comes back as "" and never as null.
 * UndocumentedProperties gives every key outside Known, so settings without a typed property still
 * reach callers. The typed properties and the raw indexer both write to the same store, so the two
 * views always agree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.AzureTables {
	/// <summary>
	/// The connection string of the provider: its documented properties (text, "" when not set) and the others
	/// it holds (UndocumentedProperties).
	/// </summary>
	public class AzureTablesConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// Holds the same names as the typed properties below. The case-insensitive comparer
		/// matches a key given in another casing. A property added without its name here would also
		/// show up in UndocumentedProperties.
		/// </summary>
		private static readonly HashSet<string> Known = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "AccessKey", "Account", "AuthScheme", "AutoCache", "Backend", "BatchSize", "BrowsableSchemas", "CacheConnection", "CacheLocation", "CacheMetadata", "CacheProvider", "CacheTolerance", "ConnectionLifeTime", "FirewallPassword", "FirewallPort", "FirewallServer", "FirewallType", "FirewallUser", "GenerateSchemaFiles", "Location", "LogModules", "Logfile", "MaxLogFileCount", "MaxLogFileSize", "MaxRows", "Offline", "Other", "PoolIdleTimeout", "PoolMaxSize", "PoolMinSize", "PoolWaitTime", "ProxyAuthScheme", "ProxyAutoDetect", "ProxyExceptions", "ProxyPassword", "ProxyPort", "ProxySSLType", "ProxyServer", "ProxyUser", "PseudoColumns", "RTK", "Readonly", "RowScanDepth", "SSLServerCert", "SharedAccessSignature", "Tables", "Timeout", "TypeDetectionScheme", "UseConnectionPooling", "UseSSL", "UserDefinedViews", "Verbosity", "Views" };

		/// <summary>
		/// An empty builder: every property reads "" and UndocumentedProperties is empty until
		/// something is set.
		/// </summary>
		public AzureTablesConnectionStringBuilder() {
		}

		/// <summary>
		/// The base class parses the string into key/value pairs, and a malformed string throws
		/// ArgumentException there. Unknown keys are kept, so they later appear in
		/// UndocumentedProperties.
		/// </summary>
		public AzureTablesConnectionStringBuilder(string connectionString) {
			ConnectionString = connectionString;
		}

		/// <summary>
		/// Each property reads through Read and writes through the base indexer under its own name.
		/// Setting null removes the key, after which the getter returns "".
		/// </summary>
		public string AccessKey { get { return Read("AccessKey"); } set { this["AccessKey"] = value; } }
		public string Account { get { return Read("Account"); } set { this["Account"] = value; } }
		public string AuthScheme { get { return Read("AuthScheme"); } set { this["AuthScheme"] = value; } }
		public string AutoCache { get { return Read("AutoCache"); } set { this["AutoCache"] = value; } }
		public string Backend { get { return Read("Backend"); } set { this["Backend"] = value; } }
		public string BatchSize { get { return Read("BatchSize"); } set { this["BatchSize"] = value; } }
		public string BrowsableSchemas { get { return Read("BrowsableSchemas"); } set { this["BrowsableSchemas"] = value; } }
		public string CacheConnection { get { return Read("CacheConnection"); } set { this["CacheConnection"] = value; } }
		public string CacheLocation { get { return Read("CacheLocation"); } set { this["CacheLocation"] = value; } }
		public string CacheMetadata { get { return Read("CacheMetadata"); } set { this["CacheMetadata"] = value; } }
		public string CacheProvider { get { return Read("CacheProvider"); } set { this["CacheProvider"] = value; } }
		public string CacheTolerance { get { return Read("CacheTolerance"); } set { this["CacheTolerance"] = value; } }
		public string ConnectionLifeTime { get { return Read("ConnectionLifeTime"); } set { this["ConnectionLifeTime"] = value; } }
		public string FirewallPassword { get { return Read("FirewallPassword"); } set { this["FirewallPassword"] = value; } }
		public string FirewallPort { get { return Read("FirewallPort"); } set { this["FirewallPort"] = value; } }
		public string FirewallServer { get { return Read("FirewallServer"); } set { this["FirewallServer"] = value; } }
		public string FirewallType { get { return Read("FirewallType"); } set { this["FirewallType"] = value; } }
		public string FirewallUser { get { return Read("FirewallUser"); } set { this["FirewallUser"] = value; } }
		public string GenerateSchemaFiles { get { return Read("GenerateSchemaFiles"); } set { this["GenerateSchemaFiles"] = value; } }
		public string Location { get { return Read("Location"); } set { this["Location"] = value; } }
		public string LogModules { get { return Read("LogModules"); } set { this["LogModules"] = value; } }
		public string Logfile { get { return Read("Logfile"); } set { this["Logfile"] = value; } }
		public string MaxLogFileCount { get { return Read("MaxLogFileCount"); } set { this["MaxLogFileCount"] = value; } }
		public string MaxLogFileSize { get { return Read("MaxLogFileSize"); } set { this["MaxLogFileSize"] = value; } }
		public string MaxRows { get { return Read("MaxRows"); } set { this["MaxRows"] = value; } }
		public string Offline { get { return Read("Offline"); } set { this["Offline"] = value; } }
		public string Other { get { return Read("Other"); } set { this["Other"] = value; } }
		public string PoolIdleTimeout { get { return Read("PoolIdleTimeout"); } set { this["PoolIdleTimeout"] = value; } }
		public string PoolMaxSize { get { return Read("PoolMaxSize"); } set { this["PoolMaxSize"] = value; } }
		public string PoolMinSize { get { return Read("PoolMinSize"); } set { this["PoolMinSize"] = value; } }
		public string PoolWaitTime { get { return Read("PoolWaitTime"); } set { this["PoolWaitTime"] = value; } }
		public string ProxyAuthScheme { get { return Read("ProxyAuthScheme"); } set { this["ProxyAuthScheme"] = value; } }
		public string ProxyAutoDetect { get { return Read("ProxyAutoDetect"); } set { this["ProxyAutoDetect"] = value; } }
		public string ProxyExceptions { get { return Read("ProxyExceptions"); } set { this["ProxyExceptions"] = value; } }
		public string ProxyPassword { get { return Read("ProxyPassword"); } set { this["ProxyPassword"] = value; } }
		public string ProxyPort { get { return Read("ProxyPort"); } set { this["ProxyPort"] = value; } }
		public string ProxySSLType { get { return Read("ProxySSLType"); } set { this["ProxySSLType"] = value; } }
		public string ProxyServer { get { return Read("ProxyServer"); } set { this["ProxyServer"] = value; } }
		public string ProxyUser { get { return Read("ProxyUser"); } set { this["ProxyUser"] = value; } }
		public string PseudoColumns { get { return Read("PseudoColumns"); } set { this["PseudoColumns"] = value; } }
		public string RTK { get { return Read("RTK"); } set { this["RTK"] = value; } }
		public string Readonly { get { return Read("Readonly"); } set { this["Readonly"] = value; } }
		public string RowScanDepth { get { return Read("RowScanDepth"); } set { this["RowScanDepth"] = value; } }
		public string SSLServerCert { get { return Read("SSLServerCert"); } set { this["SSLServerCert"] = value; } }
		public string SharedAccessSignature { get { return Read("SharedAccessSignature"); } set { this["SharedAccessSignature"] = value; } }
		public string Tables { get { return Read("Tables"); } set { this["Tables"] = value; } }
		public string Timeout { get { return Read("Timeout"); } set { this["Timeout"] = value; } }
		public string TypeDetectionScheme { get { return Read("TypeDetectionScheme"); } set { this["TypeDetectionScheme"] = value; } }
		public string UseConnectionPooling { get { return Read("UseConnectionPooling"); } set { this["UseConnectionPooling"] = value; } }
		public string UseSSL { get { return Read("UseSSL"); } set { this["UseSSL"] = value; } }
		public string UserDefinedViews { get { return Read("UserDefinedViews"); } set { this["UserDefinedViews"] = value; } }
		public string Verbosity { get { return Read("Verbosity"); } set { this["Verbosity"] = value; } }
		public string Views { get { return Read("Views"); } set { this["Views"] = value; } }

		/// <summary>
		/// The properties of the string that are not documented ones, as given.
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> UndocumentedProperties {
			// Builds a new list on each call, so later changes to the builder do not alter a list
			// already returned. Each value is converted with Convert.ToString. For example,
			// "Account=a;Foo=1" yields a single pair for Foo with value "1", because Account is in
			// Known.
			get {
				List<KeyValuePair<string, string>> others = new List<KeyValuePair<string, string>>();
				foreach (string key in Keys) {
					if (!Known.Contains(key)) {
						others.Add(new KeyValuePair<string, string>(key, Convert.ToString(this[key])));
					}
				}
				return others;
			}
		}

		/// <summary>
		/// Returns "" when the key is missing or its value is null, and otherwise the value's
		/// ToString. For example, "Timeout=30" makes Read("Timeout") return "30", and
		/// Read("MaxRows") on that string returns "".
		/// </summary>
		private string Read(string name) {
			object value;
			return TryGetValue(name, out value) && value != null ? value.ToString() : "";
		}
	}
}
