/*
 * Defines the SendGrid connection-string builder, which exposes each known setting as a typed
 * property over DbConnectionStringBuilder's key store, plus a schema-definition interface and
 * three event delegates. Each getter reads its key through Text, which returns the stored value as
 * invariant-culture text or the given default when the key is absent. Flag and Number parse that
 * text and fall back to the default when it is missing or does not parse. Setters write straight
 * into the base indexer, so a value set here appears in ConnectionString. UndocumentedProperties
 * returns the stored keys that Known does not list.
 */
namespace System.Data.CData.SendGrid {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data.Common;
	using System.Drawing.Design;
	using System.Globalization;

	using EvdeFen.Sql;

	/// <summary>
	/// The settings of a SendGrid connection string (the properties the connection reads, with their defaults);
	/// other names are kept as undocumented properties. The property grid orders them as Known lists them.
	/// </summary>
	[TypeConverter(typeof(SendGridConnectionStringBuilderPropertySorter))]
	public class SendGridConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// UndocumentedProperties matches these names ignoring case, so a stored "apikey" still
		/// counts as documented. A name added here without a matching property is neither exposed
		/// by a property nor listed as undocumented.
		/// </summary>
		internal static readonly string[] Known = {
			"APIKey", "AutoCache", "BrowsableSchemas", "CacheConnection", "CacheLocation", "CacheMetadata", "CacheProvider",
			"CacheTolerance", "ConnectionLifeTime", "FirewallPassword", "FirewallPort", "FirewallServer", "FirewallType",
			"FirewallUser", "IncludeCustomFields", "Location", "Logfile", "LogModules", "MaxLogFileCount", "MaxLogFileSize",
			"MaxRows", "Offline", "Other", "PoolIdleTimeout", "PoolMaxSize", "PoolMinSize", "PoolWaitTime", "ProxyAuthScheme",
			"ProxyAutoDetect", "ProxyExceptions", "ProxyPassword", "ProxyPort", "ProxyServer", "ProxySSLType", "ProxyUser",
			"PseudoColumns", "Readonly", "RTK", "Schema", "SSLServerCert", "Tables", "Timeout", "UseConnectionPooling",
			"Verbosity", "Views"
		};

		public SendGridConnectionStringBuilder() {
		}

		public SendGridConnectionStringBuilder(string connectionString) {
			// A null string is turned into the empty one, so the base setter is given "" rather
			// than null.
			ConnectionString = connectionString ?? "";
		}

		/// <summary>
		/// Defaults apply only on read: an unset key stays absent from the connection string. A set
		/// value is stored as the object given and converted back on read. For example, AutoCache =
		/// true stores a bool, Text gives "True", and bool.TryParse yields true.
		/// </summary>
		public string APIKey { get { return Text("APIKey", ""); } set { this["APIKey"] = value; } }
		public bool AutoCache { get { return Flag("AutoCache", false); } set { this["AutoCache"] = value; } }
		public string BrowsableSchemas { get { return Text("BrowsableSchemas", ""); } set { this["BrowsableSchemas"] = value; } }
		public string CacheConnection { get { return Text("CacheConnection", ""); } set { this["CacheConnection"] = value; } }
		[Editor(typeof(FolderSelector), typeof(UITypeEditor))]
		public string CacheLocation { get { return Text("CacheLocation", ""); } set { this["CacheLocation"] = value; } }
		public bool CacheMetadata { get { return Flag("CacheMetadata", false); } set { this["CacheMetadata"] = value; } }
		public string CacheProvider { get { return Text("CacheProvider", ""); } set { this["CacheProvider"] = value; } }
		/// <summary>
		/// Number falls back to 600 for any text that is not a plain integer, such as "abc" or
		/// "1.5", rather than throwing.
		/// </summary>
		public int CacheTolerance { get { return Number("CacheTolerance", 600); } set { this["CacheTolerance"] = value; } }
		public int ConnectionLifeTime { get { return Number("ConnectionLifeTime", 0); } set { this["ConnectionLifeTime"] = value; } }
		public string FirewallPassword { get { return Text("FirewallPassword", ""); } set { this["FirewallPassword"] = value; } }
		public int FirewallPort { get { return Number("FirewallPort", 0); } set { this["FirewallPort"] = value; } }
		public string FirewallServer { get { return Text("FirewallServer", ""); } set { this["FirewallServer"] = value; } }
		public string FirewallType { get { return Text("FirewallType", "NONE"); } set { this["FirewallType"] = value; } }
		public string FirewallUser { get { return Text("FirewallUser", ""); } set { this["FirewallUser"] = value; } }
		public bool IncludeCustomFields { get { return Flag("IncludeCustomFields", false); } set { this["IncludeCustomFields"] = value; } }
		[Editor(typeof(FolderSelector), typeof(UITypeEditor))]
		public string Location { get { return Text("Location", ""); } set { this["Location"] = value; } }
		[Editor(typeof(FileSelector), typeof(UITypeEditor))]
		public string Logfile { get { return Text("Logfile", ""); } set { this["Logfile"] = value; } }
		public string LogModules { get { return Text("LogModules", ""); } set { this["LogModules"] = value; } }
		public int MaxLogFileCount { get { return Number("MaxLogFileCount", -1); } set { this["MaxLogFileCount"] = value; } }
		/// <summary>
		/// This size is kept and returned as text ("100MB") and is not parsed here.
		/// </summary>
		public string MaxLogFileSize { get { return Text("MaxLogFileSize", "100MB"); } set { this["MaxLogFileSize"] = value; } }
		public int MaxRows { get { return Number("MaxRows", -1); } set { this["MaxRows"] = value; } }
		public bool Offline { get { return Flag("Offline", false); } set { this["Offline"] = value; } }
		public string Other { get { return Text("Other", ""); } set { this["Other"] = value; } }
		public int PoolIdleTimeout { get { return Number("PoolIdleTimeout", 60); } set { this["PoolIdleTimeout"] = value; } }
		public int PoolMaxSize { get { return Number("PoolMaxSize", 100); } set { this["PoolMaxSize"] = value; } }
		public int PoolMinSize { get { return Number("PoolMinSize", 1); } set { this["PoolMinSize"] = value; } }
		public int PoolWaitTime { get { return Number("PoolWaitTime", 60); } set { this["PoolWaitTime"] = value; } }
		public string ProxyAuthScheme { get { return Text("ProxyAuthScheme", "BASIC"); } set { this["ProxyAuthScheme"] = value; } }
		/// <summary>
		/// This is the only Flag whose default is true. A stored value such as "yes" fails
		/// bool.TryParse, so it still reads as true.
		/// </summary>
		public bool ProxyAutoDetect { get { return Flag("ProxyAutoDetect", true); } set { this["ProxyAutoDetect"] = value; } }
		public string ProxyExceptions { get { return Text("ProxyExceptions", ""); } set { this["ProxyExceptions"] = value; } }
		public string ProxyPassword { get { return Text("ProxyPassword", ""); } set { this["ProxyPassword"] = value; } }
		public int ProxyPort { get { return Number("ProxyPort", 80); } set { this["ProxyPort"] = value; } }
		public string ProxyServer { get { return Text("ProxyServer", ""); } set { this["ProxyServer"] = value; } }
		public string ProxySSLType { get { return Text("ProxySSLType", "AUTO"); } set { this["ProxySSLType"] = value; } }
		public string ProxyUser { get { return Text("ProxyUser", ""); } set { this["ProxyUser"] = value; } }
		public string PseudoColumns { get { return Text("PseudoColumns", ""); } set { this["PseudoColumns"] = value; } }
		public bool Readonly { get { return Flag("Readonly", false); } set { this["Readonly"] = value; } }
		public string RTK { get { return Text("RTK", ""); } set { this["RTK"] = value; } }
		/// <summary>
		/// The getter returns whatever text is stored, with no check against the candidate values.
		/// It gives NMC only when the key is absent.
		/// </summary>
		[TypeConverter(typeof(SendGridConnectionStringBuilderConverter))]
		[CandidateValue("Legacy,NMC")]
		public string Schema { get { return Text("Schema", "NMC"); } set { this["Schema"] = value; } }
		public string SSLServerCert { get { return Text("SSLServerCert", ""); } set { this["SSLServerCert"] = value; } }
		public string Tables { get { return Text("Tables", ""); } set { this["Tables"] = value; } }
		public int Timeout { get { return Number("Timeout", 60); } set { this["Timeout"] = value; } }
		public bool UseConnectionPooling { get { return Flag("UseConnectionPooling", false); } set { this["UseConnectionPooling"] = value; } }
		/// <summary>
		/// The level is returned as text (default "1") and is not parsed as a number.
		/// </summary>
		public string Verbosity { get { return Text("Verbosity", "1"); } set { this["Verbosity"] = value; } }
		public string Views { get { return Text("Views", ""); } set { this["Views"] = value; } }

		/// <summary>The pairs of the string that are none of the documented properties.</summary>
		public IEnumerable<KeyValuePair<string, string>> UndocumentedProperties {
			// Builds a new list on every read, in the order of the base Keys, with each value
			// converted using the invariant culture.
			get {
				List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
				foreach (string key in Keys) {
					// For example, a key "ApiKey" matches "APIKey" and is left out, while a key
					// "PageSize" is not in Known and is returned.
					if (Array.FindIndex(Known, k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)) < 0) {
						pairs.Add(new KeyValuePair<string, string>(key, Convert.ToString(this[key], CultureInfo.InvariantCulture)));
					}
				}
				return pairs;
			}
		}

		/// <summary>
		/// A key that is present with an empty value returns that empty text, not the default.
		/// </summary>
		private string Text(string key, string defaultValue) {
			object value;
			return TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		private bool Flag(string key, bool defaultValue) {
			bool value;
			// Passing null as Text's default makes an absent key reach bool.TryParse as null,
			// which fails and yields defaultValue. TryParse accepts "true" or "FALSE" in any case,
			// with surrounding whitespace, but rejects "1" and "yes".
			return bool.TryParse(Text(key, null), out value) ? value : defaultValue;
		}

		private int Number(string key, int defaultValue) {
			int value;
			// NumberStyles.Integer allows a sign and surrounding whitespace but no separators or
			// decimals. Text outside the int range, such as "99999999999", fails to parse and
			// yields defaultValue.
			return int.TryParse(Text(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}
	}

	/// <summary>
	/// A schema definition that a caller gives the connection: the table names it lists and a table's script.
	/// </summary>
	public interface ISchemaDefinition {
		IList<string> ListSchemas();

		string GetSchema(string name);
	}

	/// <summary>
	/// Fired when a transformation is applied to a schema or a row.
	/// </summary>
	public delegate void SyncTransformEventHandler(object sender, TransformEventArgs e);

	/// <summary>
	/// Fired by the data adapter before a row's command runs.
	/// </summary>
	public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

	/// <summary>
	/// Fired by the data adapter after a row's command ran.
	/// </summary>
	public delegate void RowUpdatedEventHandler(object sender, RowUpdatedEventArgs e);
}
