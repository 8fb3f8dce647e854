/*
 * Gives the Email provider typed properties over the base key/value store. Each setter writes
 * through the base indexer, and each getter reads back through Value. When the string does not set
 * a key, Value supplies a default text. Defaults come from two static arrays that every instance
 * shares, searched in a fixed order. Documented uses the same arrays, and UndocumentedProperties
 * uses Documented to sort the keys the string sets.
 */
namespace System.Data.CData.Email {
	using System.Collections.Generic;
	using System.Data.Common;

	using reo220X;

	/// <summary>
	/// The Email provider's connection string: a property the string does not set reads as its default from the
	/// provider's property table (ConnectionPropertyTable; the pooling ones from Pooling below).
	/// </summary>
	public sealed class EmailConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// Flat rows of 19 strings: slot 0 is a property name, slot 3 its default text, and slot 8
		/// is "true" for a documented property. Value and Documented step through it by 19, so its
		/// length must stay a multiple of 19.
		/// </summary>
		private static readonly string[] Table = new ConnectionPropertyTable().ro();
		/// <summary>
		/// Name/default pairs at even/odd indexes. They are read only for a name that has no row in
		/// Table.
		/// </summary>
		private static readonly string[] Pooling = { "ConnectionLifeTime", "0", "PoolIdleTimeout", "60", "PoolMaxSize", "100",
			"PoolMinSize", "1", "PoolWaitTime", "60", "UseConnectionPooling", "false" };

		public EmailConnectionStringBuilder() {
		}

		public EmailConnectionStringBuilder(string connectionString) {
			// The base class parses the string into keys, so each getter returns the parsed value
			// instead of a default.
			ConnectionString = connectionString;
		}

		public bool AutoCache { get { return pH.kk(Value("AutoCache"), false); } set { this["AutoCache"] = value; } }
		public string BrowsableSchemas { get { return Value("BrowsableSchemas"); } set { this["BrowsableSchemas"] = value; } }
		public string CacheConnection { get { return Value("CacheConnection"); } set { this["CacheConnection"] = value; } }
		public string CacheLocation { get { return Value("CacheLocation"); } set { this["CacheLocation"] = value; } }
		public bool CacheMetadata { get { return pH.kk(Value("CacheMetadata"), false); } set { this["CacheMetadata"] = value; } }
		public string CacheProvider { get { return Value("CacheProvider"); } set { this["CacheProvider"] = value; } }
		/// <summary>
		/// Every int getter reads 0 when the text does not parse, because TryParse leaves v at 0.
		/// For example, "abc" reads 0, and an unset PoolMaxSize with no Table row reads "100" from
		/// Pooling, which gives 100.
		/// </summary>
		public int CacheTolerance { get { int v; int.TryParse(Value("CacheTolerance"), out v); return v; } set { this["CacheTolerance"] = value; } }
		public int ConnectionLifeTime { get { int v; int.TryParse(Value("ConnectionLifeTime"), out v); return v; } set { this["ConnectionLifeTime"] = value; } }
		public string EmailService { get { return Value("EmailService"); } set { this["EmailService"] = value; } }
		public string FirewallPassword { get { return Value("FirewallPassword"); } set { this["FirewallPassword"] = value; } }
		public int FirewallPort { get { int v; int.TryParse(Value("FirewallPort"), out v); return v; } set { this["FirewallPort"] = value; } }
		public string FirewallServer { get { return Value("FirewallServer"); } set { this["FirewallServer"] = value; } }
		public string FirewallType { get { return Value("FirewallType"); } set { this["FirewallType"] = value; } }
		public string FirewallUser { get { return Value("FirewallUser"); } set { this["FirewallUser"] = value; } }
		public bool IncludeMessage { get { return pH.kk(Value("IncludeMessage"), false); } set { this["IncludeMessage"] = value; } }
		public bool IsHTML { get { return pH.kk(Value("IsHTML"), false); } set { this["IsHTML"] = value; } }
		public bool KeepAlive { get { return pH.kk(Value("KeepAlive"), false); } set { this["KeepAlive"] = value; } }
		public string ListMailboxes { get { return Value("ListMailboxes"); } set { this["ListMailboxes"] = value; } }
		public string Location { get { return Value("Location"); } set { this["Location"] = value; } }
		public string Logfile { get { return Value("Logfile"); } set { this["Logfile"] = value; } }
		public string LogModules { get { return Value("LogModules"); } set { this["LogModules"] = value; } }
		public string MaxItems { get { return Value("MaxItems"); } set { this["MaxItems"] = value; } }
		public int MaxLogFileCount { get { int v; int.TryParse(Value("MaxLogFileCount"), out v); return v; } set { this["MaxLogFileCount"] = value; } }
		public string MaxLogFileSize { get { return Value("MaxLogFileSize"); } set { this["MaxLogFileSize"] = value; } }
		public int MaxRows { get { int v; int.TryParse(Value("MaxRows"), out v); return v; } set { this["MaxRows"] = value; } }
		public string MessageCharset { get { return Value("MessageCharset"); } set { this["MessageCharset"] = value; } }
		public bool Offline { get { return pH.kk(Value("Offline"), false); } set { this["Offline"] = value; } }
		public string Other { get { return Value("Other"); } set { this["Other"] = value; } }
		public string Password { get { return Value("Password"); } set { this["Password"] = value; } }
		public int PoolIdleTimeout { get { int v; int.TryParse(Value("PoolIdleTimeout"), out v); return v; } set { this["PoolIdleTimeout"] = value; } }
		public int PoolMaxSize { get { int v; int.TryParse(Value("PoolMaxSize"), out v); return v; } set { this["PoolMaxSize"] = value; } }
		public int PoolMinSize { get { int v; int.TryParse(Value("PoolMinSize"), out v); return v; } set { this["PoolMinSize"] = value; } }
		public int PoolWaitTime { get { int v; int.TryParse(Value("PoolWaitTime"), out v); return v; } set { this["PoolWaitTime"] = value; } }
		public string Port { get { return Value("Port"); } set { this["Port"] = value; } }
		public string Protocol { get { return Value("Protocol"); } set { this["Protocol"] = value; } }
		public string ProxyAuthScheme { get { return Value("ProxyAuthScheme"); } set { this["ProxyAuthScheme"] = value; } }
		public bool ProxyAutoDetect { get { return pH.kk(Value("ProxyAutoDetect"), false); } set { this["ProxyAutoDetect"] = value; } }
		public string ProxyExceptions { get { return Value("ProxyExceptions"); } set { this["ProxyExceptions"] = value; } }
		public string ProxyPassword { get { return Value("ProxyPassword"); } set { this["ProxyPassword"] = value; } }
		public int ProxyPort { get { int v; int.TryParse(Value("ProxyPort"), out v); return v; } set { this["ProxyPort"] = value; } }
		public string ProxyServer { get { return Value("ProxyServer"); } set { this["ProxyServer"] = value; } }
		public string ProxySSLType { get { return Value("ProxySSLType"); } set { this["ProxySSLType"] = value; } }
		public string ProxyUser { get { return Value("ProxyUser"); } set { this["ProxyUser"] = value; } }
		public string PseudoColumns { get { return Value("PseudoColumns"); } set { this["PseudoColumns"] = value; } }
		public bool Readonly { get { return pH.kk(Value("Readonly"), false); } set { this["Readonly"] = value; } }
		public string RTK { get { return Value("RTK"); } set { this["RTK"] = value; } }
		public string Server { get { return Value("Server"); } set { this["Server"] = value; } }
		public string SMTPPort { get { return Value("SMTPPort"); } set { this["SMTPPort"] = value; } }
		public string SMTPServer { get { return Value("SMTPServer"); } set { this["SMTPServer"] = value; } }
		public string SSLMode { get { return Value("SSLMode"); } set { this["SSLMode"] = value; } }
		public string SSLServerCert { get { return Value("SSLServerCert"); } set { this["SSLServerCert"] = value; } }
		public string Tables { get { return Value("Tables"); } set { this["Tables"] = value; } }
		public int Timeout { get { int v; int.TryParse(Value("Timeout"), out v); return v; } set { this["Timeout"] = value; } }
		public bool UIDMode { get { return pH.kk(Value("UIDMode"), false); } set { this["UIDMode"] = value; } }
		public bool UseConnectionPooling { get { return pH.kk(Value("UseConnectionPooling"), false); } set { this["UseConnectionPooling"] = value; } }
		public string User { get { return Value("User"); } set { this["User"] = value; } }
		public string Verbosity { get { return Value("Verbosity"); } set { this["Verbosity"] = value; } }
		public string Views { get { return Value("Views"); } set { this["Views"] = value; } }

		/// <summary>
		/// The entries of the string that are not documented properties (the table's documented flag, slot 8).
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> UndocumentedProperties {
			get {
				// Built anew on each get, so it is a snapshot: keys set or removed afterwards do
				// not change a list already returned.
				List<KeyValuePair<string, string>> found = new List<KeyValuePair<string, string>>();
				foreach (string key in Keys) {
					// Keys lists only what the string sets, so a documented property left at its
					// default never appears here.
					if (!Documented(key)) {
						// The stored object is turned into text the same way Value does it.
						found.Add(new KeyValuePair<string, string>(key, Convert.ToString(this[key])));
					}
				}
				return found;
			}
		}

		private string Value(string name) {
			object value;
			// A key the string sets always wins over the defaults.
			if (TryGetValue(name, out value)) {
				return Convert.ToString(value);
			}
			// Table is searched before Pooling, and the first row for which pH.kd holds decides. A
			// name in both arrays therefore gets Table's default.
			for (int i = 0; i < Table.Length; i += 19) {
				if (pH.kd(Table[i], name)) {
					return Table[i + 3];
				}
			}
			// Pairs are read two at a time: the name at i, the default at i + 1.
			for (int i = 0; i < Pooling.Length; i += 2) {
				if (pH.kd(Pooling[i], name)) {
					return Pooling[i + 1];
				}
			}
			// A name in neither array reads "". String getters then return "", and int getters
			// return 0.
			return "";
		}

		private static bool Documented(string name) {
			for (int i = 0; i < Table.Length; i += 19) {
				if (pH.kd(Table[i], name)) {
					// An exact, case-sensitive compare: only the text "true" marks a property as
					// documented. Because Table is checked first, its row decides even for a name
					// that Pooling also lists.
					return Table[i + 8] == "true";
				}
			}
			for (int i = 0; i < Pooling.Length; i += 2) {
				if (pH.kd(Pooling[i], name)) {
					// Pooling names without a Table row always count as documented.
					return true;
				}
			}
			// A key in neither array, such as a misspelled name, is undocumented, so it shows up
			// in UndocumentedProperties.
			return false;
		}
	}
}
