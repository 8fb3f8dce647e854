/*
 * Holds a connection's settings in two stores: plain fields that an abstract subclass manages
 * through eight abstract members, and a case-insensitive dictionary for the shared settings
 * described by the SharedSettings table. Every by-name operation (reset, known, get, set, display
 * name, fill input) asks the subclass first. It falls back to the table only when the subclass
 * answers false or gives an empty name. The table's compact names key the dictionary, so a display
 * name has its spaces stripped before it is matched. The constructor fills the dictionary from the
 * table's defaults before anything can read it, which keeps the casting accessors below from
 * meeting a missing key.
 */
using System;
using System.Collections.Generic;

namespace App.Data {
	/// <summary>
	/// The connection properties of a platform (the part's ConnectionProperties is the ServiceNow one): the
	/// ServiceNow settings live in the fields below, which the subclass resets, reads, writes and lists; the
	/// settings every provider shares (cache, firewall, logging, OAuth files, pooling, proxy, schema) are kept
	/// here. The connection string builder reaches each setting through its one-letter accessor.
	/// </summary>
	internal abstract class PlatformPropertyManager {
		protected internal readonly StringComparer nameComparer = StringComparer.OrdinalIgnoreCase;
		/// <summary>
		/// Platform-specific values that WAq never touches, so their defaults come only from the
		/// subclass's ResetDefaults. The accessors below read and write these fields directly, with
		/// no conversion.
		/// </summary>
		protected internal string authScheme;
		protected internal string browsableSchemas;
		protected internal string displayValue;
		protected internal string displayValueColumnName;
		protected internal bool enforceColumnValues;
		protected internal bool excludeReferenceLink;
		protected internal string getColumnsMetadata;
		protected internal bool includeDatabaseViews;
		protected internal bool includeSystemTables;
		protected internal int maxRows;
		protected internal string oauthClientId;
		protected internal string oauthClientSecret;
		protected internal string oauthGrantType;
		protected internal int pagesize;
		protected internal string password;
		protected internal string pseudoColumns;
		protected internal string showDescriptions;
		protected internal string sslServerCert;
		protected internal string ssoLoginUrl;
		protected internal string ssoProperties;
		protected internal int timeout;
		protected internal string url;
		protected internal bool useDisplayTableNames;
		protected internal string user;
		protected internal string verbosity;

		/// <summary>
		/// Keyed by each table row's compact name (column 0). The comparer lets "proxyport" and
		/// "ProxyPort" reach the same entry, but not "Proxy Port", which must go through FindShared
		/// to lose its spaces.
		/// </summary>
		private readonly Dictionary<string, object> shared = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Field-backed accessors pass straight through. Dictionary-backed ones unbox with a cast,
		/// so a value stored under a shared key must already have the table's type. Xd makes sure
		/// of this by converting, and the typed setters by their signatures.
		/// </summary>
		internal string k { get { return authScheme; } set { authScheme = value; } }
		internal bool b { get { return (bool)shared["AutoCache"]; } set { shared["AutoCache"] = value; } }
		internal int e { get { return (int)shared["BatchSize"]; } set { shared["BatchSize"] = value; } }
		internal string L { get { return browsableSchemas; } set { browsableSchemas = value; } }
		internal string M { get { return (string)shared["CacheConnection"]; } set { shared["CacheConnection"] = value; } }
		internal string H { get { return (string)shared["CacheLocation"]; } set { shared["CacheLocation"] = value; } }
		internal bool C { get { return (bool)shared["CacheMetadata"]; } set { shared["CacheMetadata"] = value; } }
		internal string g { get { return (string)shared["CacheProvider"]; } set { shared["CacheProvider"] = value; } }
		internal int kik { get { return (int)shared["CacheTolerance"]; } set { shared["CacheTolerance"] = value; } }
		internal string S { get { return (string)shared["CallbackURL"]; } set { shared["CallbackURL"] = value; } }
		internal int T { get { return (int)shared["ConnectionLifeTime"]; } set { shared["ConnectionLifeTime"] = value; } }
		internal string W { get { return (string)shared["CredentialsLocation"]; } set { shared["CredentialsLocation"] = value; } }
		internal string A { get { return displayValue; } set { displayValue = value; } }
		internal string u { get { return displayValueColumnName; } set { displayValueColumnName = value; } }
		internal bool f { get { return enforceColumnValues; } set { enforceColumnValues = value; } }
		internal bool a { get { return excludeReferenceLink; } set { excludeReferenceLink = value; } }
		internal string kil { get { return (string)shared["FirewallPassword"]; } set { shared["FirewallPassword"] = value; } }
		internal int X { get { return (int)shared["FirewallPort"]; } set { shared["FirewallPort"] = value; } }
		internal string B { get { return (string)shared["FirewallServer"]; } set { shared["FirewallServer"] = value; } }
		internal string V { get { return (string)shared["FirewallType"]; } set { shared["FirewallType"] = value; } }
		internal string E { get { return (string)shared["FirewallUser"]; } set { shared["FirewallUser"] = value; } }
		internal string D { get { return getColumnsMetadata; } set { getColumnsMetadata = value; } }
		internal bool R { get { return includeDatabaseViews; } set { includeDatabaseViews = value; } }
		internal bool J { get { return includeSystemTables; } set { includeSystemTables = value; } }
		internal string O { get { return (string)shared["InitiateOAuth"]; } set { shared["InitiateOAuth"] = value; } }
		internal string kim { get { return (string)shared["Location"]; } set { shared["Location"] = value; } }
		internal string kin { get { return (string)shared["Logfile"]; } set { shared["Logfile"] = value; } }
		internal string q { get { return (string)shared["LogModules"]; } set { shared["LogModules"] = value; } }
		internal int v { get { return (int)shared["MaxLogFileCount"]; } set { shared["MaxLogFileCount"] = value; } }
		internal string n { get { return (string)shared["MaxLogFileSize"]; } set { shared["MaxLogFileSize"] = value; } }
		internal int kio { get { return maxRows; } set { maxRows = value; } }
		internal string Y { get { return (string)shared["OAuthAccessToken"]; } set { shared["OAuthAccessToken"] = value; } }
		internal string kip { get { return oauthClientId; } set { oauthClientId = value; } }
		internal string kiq { get { return oauthClientSecret; } set { oauthClientSecret = value; } }
		internal string p { get { return (string)shared["OAuthExpiresIn"]; } set { shared["OAuthExpiresIn"] = value; } }
		internal string I { get { return oauthGrantType; } set { oauthGrantType = value; } }
		internal string t { get { return (string)shared["OAuthRefreshToken"]; } set { shared["OAuthRefreshToken"] = value; } }
		internal string Z { get { return (string)shared["OAuthSettingsLocation"]; } set { shared["OAuthSettingsLocation"] = value; } }
		internal string Lk { get { return (string)shared["OAuthTokenTimestamp"]; } set { shared["OAuthTokenTimestamp"] = value; } }
		internal string LL { get { return (string)shared["OAuthVerifier"]; } set { shared["OAuthVerifier"] = value; } }
		internal bool kir { get { return (bool)shared["Offline"]; } set { shared["Offline"] = value; } }
		internal string LM { get { return (string)shared["Other"]; } set { shared["Other"] = value; } }
		internal int kis { get { return pagesize; } set { pagesize = value; } }
		internal string LH { get { return password; } set { password = value; } }
		internal int U { get { return (int)shared["PoolIdleTimeout"]; } set { shared["PoolIdleTimeout"] = value; } }
		internal int w { get { return (int)shared["PoolMaxSize"]; } set { shared["PoolMaxSize"] = value; } }
		internal int kit { get { return (int)shared["PoolMinSize"]; } set { shared["PoolMinSize"] = value; } }
		internal int N { get { return (int)shared["PoolWaitTime"]; } set { shared["PoolWaitTime"] = value; } }
		internal string Lg { get { return (string)shared["ProxyAuthScheme"]; } set { shared["ProxyAuthScheme"] = value; } }
		internal bool i { get { return (bool)shared["ProxyAutoDetect"]; } set { shared["ProxyAutoDetect"] = value; } }
		internal string LS { get { return (string)shared["ProxyExceptions"]; } set { shared["ProxyExceptions"] = value; } }
		internal string LW { get { return (string)shared["ProxyPassword"]; } set { shared["ProxyPassword"] = value; } }
		internal int kiu { get { return (int)shared["ProxyPort"]; } set { shared["ProxyPort"] = value; } }
		internal string LA { get { return (string)shared["ProxyServer"]; } set { shared["ProxyServer"] = value; } }
		internal string Lu { get { return (string)shared["ProxySSLType"]; } set { shared["ProxySSLType"] = value; } }
		internal string Lf { get { return (string)shared["ProxyUser"]; } set { shared["ProxyUser"] = value; } }
		internal string LB { get { return pseudoColumns; } set { pseudoColumns = value; } }
		internal bool kiv { get { return (bool)shared["Readonly"]; } set { shared["Readonly"] = value; } }
		internal string LV { get { return (string)shared["RTK"]; } set { shared["RTK"] = value; } }
		internal string LE { get { return showDescriptions; } set { showDescriptions = value; } }
		internal string LD { get { return sslServerCert; } set { sslServerCert = value; } }
		internal string LO { get { return ssoLoginUrl; } set { ssoLoginUrl = value; } }
		internal string LR { get { return ssoProperties; } set { ssoProperties = value; } }
		internal string LX { get { return (string)shared["Tables"]; } set { shared["Tables"] = value; } }
		internal int kiw { get { return timeout; } set { timeout = value; } }
		internal string Lq { get { return url; } set { url = value; } }
		internal bool d { get { return (bool)shared["UseConnectionPooling"]; } set { shared["UseConnectionPooling"] = value; } }
		internal bool kix { get { return useDisplayTableNames; } set { useDisplayTableNames = value; } }
		internal string Ln { get { return user; } set { user = value; } }
		internal string LY { get { return (string)shared["UserDefinedViews"]; } set { shared["UserDefinedViews"] = value; } }
		internal string LJ { get { return verbosity; } set { verbosity = value; } }
		internal string LC { get { return (string)shared["Views"]; } set { shared["Views"] = value; } }

		/// <summary>The shared settings: compact name, display name, type and default.</summary>
		private static readonly object[][] SharedSettings = new object[][] {
			new object[] { "AutoCache", "Auto Cache", typeof(bool), false },
			new object[] { "BatchSize", "Batch Size", typeof(int), 0 },
			new object[] { "CacheConnection", "Cache Connection", typeof(string), "" },
			new object[] { "CacheLocation", "Cache Location", typeof(string), "%APPDATA%\\CData\\ServiceNow Data Provider" },
			new object[] { "CacheMetadata", "Cache Metadata", typeof(bool), false },
			new object[] { "CacheProvider", "Cache Provider", typeof(string), "" },
			new object[] { "CacheTolerance", "Cache Tolerance", typeof(int), 600 },
			new object[] { "CallbackURL", "Callback URL", typeof(string), "http://localhost:33333" },
			new object[] { "ConnectionLifeTime", "Connection Life Time", typeof(int), 0 },
			new object[] { "CredentialsLocation", "Credentials Location", typeof(string), "%APPDATA%\\CData\\ServiceNow Data Provider\\CredentialsFile.txt" },
			new object[] { "FirewallPassword", "Firewall Password", typeof(string), "" },
			new object[] { "FirewallPort", "Firewall Port", typeof(int), 0 },
			new object[] { "FirewallServer", "Firewall Server", typeof(string), "" },
			new object[] { "FirewallType", "Firewall Type", typeof(string), "NONE" },
			new object[] { "FirewallUser", "Firewall User", typeof(string), "" },
			new object[] { "InitiateOAuth", "Initiate OAuth", typeof(string), "OFF" },
			new object[] { "Location", "Location", typeof(string), "%APPDATA%\\CData\\ServiceNow Data Provider\\Schema" },
			new object[] { "Logfile", "Logfile", typeof(string), "" },
			new object[] { "LogModules", "Log Modules", typeof(string), "" },
			new object[] { "MaxLogFileCount", "Max Log File Count", typeof(int), -1 },
			new object[] { "MaxLogFileSize", "Max Log File Size", typeof(string), "100MB" },
			new object[] { "OAuthAccessToken", "OAuth Access Token", typeof(string), "" },
			new object[] { "OAuthExpiresIn", "OAuth Expires In", typeof(string), "" },
			new object[] { "OAuthRefreshToken", "OAuth Refresh Token", typeof(string), "" },
			new object[] { "OAuthSettingsLocation", "OAuth Settings Location", typeof(string), "%APPDATA%\\CData\\ServiceNow Data Provider\\OAuthSettings.txt" },
			new object[] { "OAuthTokenTimestamp", "OAuth Token Timestamp", typeof(string), "" },
			new object[] { "OAuthVerifier", "OAuth Verifier", typeof(string), "" },
			new object[] { "Offline", "Offline", typeof(bool), false },
			new object[] { "Other", "Other", typeof(string), "" },
			new object[] { "PoolIdleTimeout", "Pool Idle Timeout", typeof(int), 60 },
			new object[] { "PoolMaxSize", "Pool Max Size", typeof(int), 100 },
			new object[] { "PoolMinSize", "Pool Min Size", typeof(int), 1 },
			new object[] { "PoolWaitTime", "Pool Wait Time", typeof(int), 60 },
			new object[] { "ProxyAuthScheme", "Proxy Auth Scheme", typeof(string), "BASIC" },
			new object[] { "ProxyAutoDetect", "Proxy Auto Detect", typeof(bool), true },
			new object[] { "ProxyExceptions", "Proxy Exceptions", typeof(string), "" },
			new object[] { "ProxyPassword", "Proxy Password", typeof(string), "" },
			new object[] { "ProxyPort", "Proxy Port", typeof(int), 80 },
			new object[] { "ProxyServer", "Proxy Server", typeof(string), "" },
			new object[] { "ProxySSLType", "Proxy SSL Type", typeof(string), "AUTO" },
			new object[] { "ProxyUser", "Proxy User", typeof(string), "" },
			new object[] { "Readonly", "Readonly", typeof(bool), false },
			new object[] { "RTK", "RTK", typeof(string), "" },
			new object[] { "Tables", "Tables", typeof(string), "" },
			new object[] { "UseConnectionPooling", "Use Connection Pooling", typeof(bool), false },
			new object[] { "UserDefinedViews", "User Defined Views", typeof(string), "" },
			new object[] { "Views", "Views", typeof(string), "" },
		};

		/// <summary>
		/// WAq calls the abstract ResetDefaults, so the subclass's override runs before the
		/// subclass constructor body. The override can rely on the subclass's field initializers
		/// but not on anything that body sets.
		/// </summary>
		protected PlatformPropertyManager() {
			WAq();
		}

		/// <summary>The property manager of the platform a connection string names (null or "ado": the provider's own).</summary>
		internal static PlatformPropertyManager h(string platform) {
			// The platform argument is not read: every call returns a new ConnectionProperties
			// with its own defaults, sharing no state with other instances.
			return new ConnectionProperties();
		}

		/// <summary>
		/// These answer for the subclass's own fields and give false, or an empty or null name, for
		/// anything else. That answer is what lets the base methods fall back to the shared table.
		/// </summary>
		public abstract void ResetDefaults();
		public abstract bool ResetProperty(string name);
		public abstract List<string> GetPropertyNames();
		public abstract bool IsKnownProperty(string name);
		public abstract bool TryGetProperty(string name, out object value);
		public abstract bool TrySetProperty(string name, object value);
		public abstract string GetCanonicalName(string name);
		public abstract void FillMissingDefaults(UserInputCollection input);

		private static object[] FindShared(string name) {
			// Display names carry spaces and compact names do not, so stripping them makes "Cache
			// Location" match "CacheLocation". A null name becomes "", which matches no row.
			string compact = name == null ? "" : name.Replace(" ", "");
			// Each call scans the table in order, ignoring case, and returns the whole row: 0
			// compact name, 1 display name, 2 type, 3 default.
			foreach (object[] setting in SharedSettings) {
				if (string.Equals((string)setting[0], compact, StringComparison.OrdinalIgnoreCase)) {
					return setting;
				}
			}
			// Null tells each caller to report the name as unknown.
			return null;
		}

		/// <summary>Resets every setting to its default.</summary>
		internal void WAq() {
			// Overwrites every shared entry with its default, for example CacheTolerance back to
			// 600 and ProxyAutoDetect back to true. On the first call, from the constructor, this
			// creates the entries.
			foreach (object[] setting in SharedSettings) {
				shared[(string)setting[0]] = setting[3];
			}
			// Subclass fields are reset after the shared ones, so an override that reads a shared
			// accessor sees the defaults.
			ResetDefaults();
		}

		/// <summary>The display names of all settings, in alphabetical order.</summary>
		internal List<string> WAH() {
			// Starts from the subclass's list and appends each shared display name (column 1, with
			// spaces), so one sort orders both stores together.
			List<string> names = GetPropertyNames();
			foreach (object[] setting in SharedSettings) {
				names.Add((string)setting[1]);
			}
			// Sorts by ordinal comparison ignoring case, so "Auto Cache" comes before "Batch
			// Size". If the subclass also lists a shared name, both copies are kept.
			names.Sort(StringComparer.OrdinalIgnoreCase);
			return names;
		}

		/// <summary>Resets one setting (display or compact name); false for an unknown name.</summary>
		internal bool WsC(string name) {
			// The subclass gets the first chance. A name it resets is never looked up in the
			// shared table, even if a shared row has the same compact name.
			if (ResetProperty(name)) {
				return true;
			}
			object[] setting = FindShared(name);
			if (setting == null) {
				return false;
			}
			// Restores the row's default; for example, WsC("Proxy Port") sets ProxyPort back to
			// 80.
			shared[(string)setting[0]] = setting[3];
			return true;
		}

		internal bool Wsd(string name) {
			// A name is known if either store knows it. Shared names match as in FindShared, so
			// spaces and case do not matter for them.
			return IsKnownProperty(name) || FindShared(name) != null;
		}

		internal bool XC(string name, out object value) {
			// The subclass's value wins. A shared value comes back boxed as stored; after a reset,
			// XC("poolmaxsize", out v) gives the int 100.
			if (TryGetProperty(name, out value)) {
				return true;
			}
			object[] setting = FindShared(name);
			if (setting == null) {
				return false;
			}
			value = shared[(string)setting[0]];
			return true;
		}

		internal bool Xd(string name, object value) {
			// The subclass is tried first. Only when it declines is the value converted and stored
			// in the shared dictionary.
			if (TrySetProperty(name, value)) {
				return true;
			}
			object[] setting = FindShared(name);
			if (setting == null) {
				return false;
			}
			// Converts to the row's declared type using the invariant culture. Xd("Proxy Port",
			// "8080") stores the int 8080 and Xd("Auto Cache", "True") the bool true. Text that
			// does not parse, such as "yes" for a bool, throws from Convert.ChangeType and leaves
			// the old value in place.
			shared[(string)setting[0]] = Convert.ChangeType(value, (Type)setting[2], System.Globalization.CultureInfo.InvariantCulture);
			return true;
		}

		/// <summary>The display name of a setting; "" for an unknown name.</summary>
		internal string WsT(string name) {
			// A null or empty answer from the subclass means it does not know the name, so the
			// shared table is tried next.
			string canonical = GetCanonicalName(name);
			if (!string.IsNullOrEmpty(canonical)) {
				return canonical;
			}
			object[] setting = FindShared(name);
			// Shared names map to their spaced display form, so "proxyport" gives "Proxy Port".
			return setting == null ? "" : (string)setting[1];
		}

		/// <summary>Adds the settings the user left out to the user's input, each with its current value.</summary>
		internal void Wsj(UserInputCollection input) {
			// The subclass fills in its own settings first. The loop then adds only shared ones,
			// so neither overwrites the other's keys.
			FillMissingDefaults(input);
			foreach (object[] setting in SharedSettings) {
				string name = (string)setting[0];
				// Presence is tested with the lookup form of the compact name, while the value is
				// written under its display form. KeywordValidator produces both forms.
				if (!input.ContainsKey(KeywordValidator.GetLookupKey(name))) {
					// Writes the current value, not the table default, as invariant text: 600
					// becomes "600" and true becomes "True".
					input.Set(KeywordValidator.GetDisplayKey(name), Convert.ToString(shared[name], System.Globalization.CultureInfo.InvariantCulture));
				}
			}
		}
	}
}
