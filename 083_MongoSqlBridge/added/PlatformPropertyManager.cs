/*
 * Keeps the connection settings as strings, keyed by a compact form of each setting's name, over a
 * flat table read from MongoSettingsCatalog. The table holds records of 19 strings each: name at
 * offset 0, display name at 1, type at 2 and default at 3. Each read first looks for a value the
 * user set and otherwise falls back to the record's default, and the typed properties parse that
 * text into a bool or an int. The remaining types move "key=value" pairs into and out of
 * connection strings with DbConnectionStringBuilder and give the property grid candidate values
 * and an order by display name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;

namespace MongoSqlBridge {
	/// <summary>
	/// The connection properties of the connection string builder, typed, over the part's settings table
	/// (MongoSettingsCatalog: name, display name, type, default, ...); a key is matched in its compact form
	/// (lower case, no spaces) by name or display name.
	/// </summary>
	internal sealed class PlatformPropertyManager {
		/// <summary>
		/// User-set values, keyed by the compact form of a setting's name. A key stored with a null
		/// value still counts as set, so reads of it return null rather than the default;
		/// RemoveKeyShell and Reset are the ways back to the default.
		/// </summary>
		private readonly Dictionary<string, string> values = new Dictionary<string, string>();
		private readonly string platform;

		private PlatformPropertyManager(string platform) {
			this.platform = platform;
		}

		/// <summary>The properties of the platform ("ado" when none is named).</summary>
		public static PlatformPropertyManager Create(string platform) {
			return new PlatformPropertyManager(platform ?? "ado");
		}

		/// <summary>
		/// Takes out every run of whitespace and lower-cases with the invariant culture, so "Auth
		/// Database" and "AuthDatabase" both become "authdatabase". A null key is treated as empty.
		/// </summary>
		private static string Compact(string key) {
			return Regex.Replace(key ?? "", "\\s+", string.Empty).ToLowerInvariant();
		}

		/// <summary>The table's record of the key (its start), or -1.</summary>
		private static int Find(string key) {
			string compact = Compact(key);
			string[] table = MongoSettingsCatalog.Default.GetSettings();
			// Steps one whole record at a time; the i + 18 test keeps every read of a record's 19
			// slots inside the array, and any trailing partial record is skipped. For example, the
			// third record starts at 38.
			for (int i = 0; i + 18 < table.Length; i += 19) {
				// A key matches on either the name or the display name, both compared in compact
				// form, and the first matching record wins.
				if (Compact(table[i]) == compact || Compact(table[i + 1]) == compact) {
					return i;
				}
			}
			return -1;
		}

		private string Text(string name) {
			string value;
			// A user-set value comes before the table, even when that value is null.
			if (values.TryGetValue(Compact(name), out value)) {
				return value;
			}
			int at = Find(name);
			// An unknown name reads as an empty string rather than failing.
			return at < 0 ? "" : MongoSettingsCatalog.Default.GetSettings()[at + 3];
		}

		private void Set(string name, object value) {
			// Values are stored as invariant-culture text, so true becomes "True" and 42 becomes
			// "42", and the typed getters later parse that text back.
			values[Compact(name)] = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private int Number(string name) {
			int value;
			// NumberStyles.Integer allows surrounding whitespace and a leading sign, so " 15 "
			// gives 15. Text such as "1,000", text outside the int range, or an empty string fails
			// to parse and gives 0.
			return int.TryParse(Text(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		private bool Flag(string name) {
			return StringHelper.lr(Text(name), false);
		}

		/// <summary>The typed value of the setting of the record.</summary>
		private object Typed(int at) {
			string[] table = MongoSettingsCatalog.Default.GetSettings();
			string name = table[at];
			// The type column decides the boxed result: "bool" gives a bool, "int" gives an int,
			// and any other type name gives the raw text.
			switch (table[at + 2]) {
			case "bool":
				return Flag(name);
			case "int":
				return Number(name);
			default:
				return Text(name);
			}
		}

		/// <summary>
		/// True for a match on either name or display name, whatever the case or spacing.
		/// </summary>
		public bool ContainsKeyShell(string key) {
			return Find(key) >= 0;
		}

		/// <summary>Puts the setting back to its default.</summary>
		public bool RemoveKeyShell(string key) {
			// Unknown keys report false. For a known key this returns true even when no user value
			// was stored.
			int at = Find(key);
			if (at < 0) {
				return false;
			}
			// Removes the entry under the record's name rather than the key as given, because Set
			// stores values under that name.
			values.Remove(Compact(MongoSettingsCatalog.Default.GetSettings()[at]));
			return true;
		}

		public bool TryGetValueShell(string key, out object value) {
			int at = Find(key);
			// For an unknown key the out value is null and the result is false. For a known key
			// the value is typed by the record's type column.
			value = at < 0 ? null : Typed(at);
			return at >= 0;
		}

		public bool TrySetValueShell(string key, object value) {
			int at = Find(key);
			if (at < 0) {
				return false;
			}
			// Storing under the record's name means setting a value by its display name and
			// reading it back by its name reach the same entry.
			Set(MongoSettingsCatalog.Default.GetSettings()[at], value);
			return true;
		}

		/// <summary>The display name of the key's setting (null when none).</summary>
		public string GetKeyFromValueShell(string key) {
			int at = Find(key);
			// Any key form that matches a record, whether name or display name in any case or
			// spacing, gives back the record's display name.
			return at < 0 ? null : MongoSettingsCatalog.Default.GetSettings()[at + 1];
		}

		/// <summary>The display names of the settings.</summary>
		public List<string> GetKeys() {
			List<string> keys = new List<string>();
			string[] table = MongoSettingsCatalog.Default.GetSettings();
			for (int i = 0; i + 18 < table.Length; i += 19) {
				// Records with an empty display name are left out. The remaining keys keep the
				// table's order.
				if (table[i + 1].Length > 0) {
					keys.Add(table[i + 1]);
				}
			}
			return keys;
		}

		public void Reset() {
			// After this call every setting reads its table default, or "" if the setting has no
			// record.
			values.Clear();
		}

		/// <summary>
		/// Each property below reads through Text, Flag or Number, so every get scans the table
		/// until its record is found. Each set goes through Set under the property's own name.
		/// </summary>
		public string AuthDatabase {
			get { return Text("AuthDatabase"); }
			set { Set("AuthDatabase", value); }
		}

		public string AuthScheme {
			get { return Text("AuthScheme"); }
			set { Set("AuthScheme", value); }
		}

		public bool AutoCache {
			get { return Flag("AutoCache"); }
			set { Set("AutoCache", value); }
		}

		public int BatchSize {
			get { return Number("BatchSize"); }
			set { Set("BatchSize", value); }
		}

		public string BrowsableSchemas {
			get { return Text("BrowsableSchemas"); }
			set { Set("BrowsableSchemas", value); }
		}

		public string BuiltInColumnMapping {
			get { return Text("BuiltInColumnMapping"); }
			set { Set("BuiltInColumnMapping", value); }
		}

		public string CacheConnection {
			get { return Text("CacheConnection"); }
			set { Set("CacheConnection", value); }
		}

		public string CacheLocation {
			get { return Text("CacheLocation"); }
			set { Set("CacheLocation", value); }
		}

		public bool CacheMetadata {
			get { return Flag("CacheMetadata"); }
			set { Set("CacheMetadata", value); }
		}

		public string CacheProvider {
			get { return Text("CacheProvider"); }
			set { Set("CacheProvider", value); }
		}

		public int CacheTolerance {
			get { return Number("CacheTolerance"); }
			set { Set("CacheTolerance", value); }
		}

		public int ConnectionLifeTime {
			get { return Number("ConnectionLifeTime"); }
			set { Set("ConnectionLifeTime", value); }
		}

		public string DNSServer {
			get { return Text("DNSServer"); }
			set { Set("DNSServer", value); }
		}

		public string DataModel {
			get { return Text("DataModel"); }
			set { Set("DataModel", value); }
		}

		public string Database {
			get { return Text("Database"); }
			set { Set("Database", value); }
		}

		public string FirewallPassword {
			get { return Text("FirewallPassword"); }
			set { Set("FirewallPassword", value); }
		}

		/// <summary>
		/// Non-numeric text set here reads back as 0, while Port below is read as text and returns
		/// whatever was stored.
		/// </summary>
		public int FirewallPort {
			get { return Number("FirewallPort"); }
			set { Set("FirewallPort", value); }
		}

		public string FirewallServer {
			get { return Text("FirewallServer"); }
			set { Set("FirewallServer", value); }
		}

		public string FirewallType {
			get { return Text("FirewallType"); }
			set { Set("FirewallType", value); }
		}

		public string FirewallUser {
			get { return Text("FirewallUser"); }
			set { Set("FirewallUser", value); }
		}

		public string FlattenArrays {
			get { return Text("FlattenArrays"); }
			set { Set("FlattenArrays", value); }
		}

		public bool FlattenObjects {
			get { return Flag("FlattenObjects"); }
			set { Set("FlattenObjects", value); }
		}

		public string GenerateSchemaFiles {
			get { return Text("GenerateSchemaFiles"); }
			set { Set("GenerateSchemaFiles", value); }
		}

		public string KerberosKDC {
			get { return Text("KerberosKDC"); }
			set { Set("KerberosKDC", value); }
		}

		public string KerberosKeytabFile {
			get { return Text("KerberosKeytabFile"); }
			set { Set("KerberosKeytabFile", value); }
		}

		public string KerberosRealm {
			get { return Text("KerberosRealm"); }
			set { Set("KerberosRealm", value); }
		}

		public string KerberosSPN {
			get { return Text("KerberosSPN"); }
			set { Set("KerberosSPN", value); }
		}

		public string KerberosServiceKDC {
			get { return Text("KerberosServiceKDC"); }
			set { Set("KerberosServiceKDC", value); }
		}

		public string KerberosServiceRealm {
			get { return Text("KerberosServiceRealm"); }
			set { Set("KerberosServiceRealm", value); }
		}

		public string KerberosTicketCache {
			get { return Text("KerberosTicketCache"); }
			set { Set("KerberosTicketCache", value); }
		}

		public string Location {
			get { return Text("Location"); }
			set { Set("Location", value); }
		}

		public string LogModules {
			get { return Text("LogModules"); }
			set { Set("LogModules", value); }
		}

		public string Logfile {
			get { return Text("Logfile"); }
			set { Set("Logfile", value); }
		}

		/// <summary>
		/// Number parsing means a missing default or bad text reads as 0, not as an error.
		/// </summary>
		public int MaxLogFileCount {
			get { return Number("MaxLogFileCount"); }
			set { Set("MaxLogFileCount", value); }
		}

		/// <summary>
		/// Read as plain text, so the size is returned exactly as it was written, with no parsing.
		/// </summary>
		public string MaxLogFileSize {
			get { return Text("MaxLogFileSize"); }
			set { Set("MaxLogFileSize", value); }
		}

		public int MaxRows {
			get { return Number("MaxRows"); }
			set { Set("MaxRows", value); }
		}

		public bool NoCursorTimeout {
			get { return Flag("NoCursorTimeout"); }
			set { Set("NoCursorTimeout", value); }
		}

		public bool Offline {
			get { return Flag("Offline"); }
			set { Set("Offline", value); }
		}

		public string Other {
			get { return Text("Other"); }
			set { Set("Other", value); }
		}

		public int Pagesize {
			get { return Number("Pagesize"); }
			set { Set("Pagesize", value); }
		}

		public string Password {
			get { return Text("Password"); }
			set { Set("Password", value); }
		}

		public int PoolIdleTimeout {
			get { return Number("PoolIdleTimeout"); }
			set { Set("PoolIdleTimeout", value); }
		}

		public int PoolMaxSize {
			get { return Number("PoolMaxSize"); }
			set { Set("PoolMaxSize", value); }
		}

		public int PoolMinSize {
			get { return Number("PoolMinSize"); }
			set { Set("PoolMinSize", value); }
		}

		public int PoolWaitTime {
			get { return Number("PoolWaitTime"); }
			set { Set("PoolWaitTime", value); }
		}

		/// <summary>
		/// Kept as text, so a value such as "27017" or an empty string is returned unchanged.
		/// </summary>
		public string Port {
			get { return Text("Port"); }
			set { Set("Port", value); }
		}

		public string PseudoColumns {
			get { return Text("PseudoColumns"); }
			set { Set("PseudoColumns", value); }
		}

		public bool QueryPassthrough {
			get { return Flag("QueryPassthrough"); }
			set { Set("QueryPassthrough", value); }
		}

		public string RTK {
			get { return Text("RTK"); }
			set { Set("RTK", value); }
		}

		public string ReadPreference {
			get { return Text("ReadPreference"); }
			set { Set("ReadPreference", value); }
		}

		public string ReadPreferenceTags {
			get { return Text("ReadPreferenceTags"); }
			set { Set("ReadPreferenceTags", value); }
		}

		public bool Readonly {
			get { return Flag("Readonly"); }
			set { Set("Readonly", value); }
		}

		public string ReplicaSet {
			get { return Text("ReplicaSet"); }
			set { Set("ReplicaSet", value); }
		}

		public int RowScanDepth {
			get { return Number("RowScanDepth"); }
			set { Set("RowScanDepth", value); }
		}

		public string SSHAuthMode {
			get { return Text("SSHAuthMode"); }
			set { Set("SSHAuthMode", value); }
		}

		public string SSHClientCert {
			get { return Text("SSHClientCert"); }
			set { Set("SSHClientCert", value); }
		}

		public string SSHClientCertPassword {
			get { return Text("SSHClientCertPassword"); }
			set { Set("SSHClientCertPassword", value); }
		}

		public string SSHClientCertSubject {
			get { return Text("SSHClientCertSubject"); }
			set { Set("SSHClientCertSubject", value); }
		}

		public string SSHClientCertType {
			get { return Text("SSHClientCertType"); }
			set { Set("SSHClientCertType", value); }
		}

		public string SSHPassword {
			get { return Text("SSHPassword"); }
			set { Set("SSHPassword", value); }
		}

		public string SSHPort {
			get { return Text("SSHPort"); }
			set { Set("SSHPort", value); }
		}

		public string SSHServer {
			get { return Text("SSHServer"); }
			set { Set("SSHServer", value); }
		}

		public string SSHServerFingerprint {
			get { return Text("SSHServerFingerprint"); }
			set { Set("SSHServerFingerprint", value); }
		}

		public string SSHUser {
			get { return Text("SSHUser"); }
			set { Set("SSHUser", value); }
		}

		public string SSLClientCert {
			get { return Text("SSLClientCert"); }
			set { Set("SSLClientCert", value); }
		}

		public string SSLClientCertPassword {
			get { return Text("SSLClientCertPassword"); }
			set { Set("SSLClientCertPassword", value); }
		}

		public string SSLClientCertSubject {
			get { return Text("SSLClientCertSubject"); }
			set { Set("SSLClientCertSubject", value); }
		}

		public string SSLClientCertType {
			get { return Text("SSLClientCertType"); }
			set { Set("SSLClientCertType", value); }
		}

		public string SSLServerCert {
			get { return Text("SSLServerCert"); }
			set { Set("SSLServerCert", value); }
		}

		public string Server {
			get { return Text("Server"); }
			set { Set("Server", value); }
		}

		public bool SlaveOK {
			get { return Flag("SlaveOK"); }
			set { Set("SlaveOK", value); }
		}

		public string Tables {
			get { return Text("Tables"); }
			set { Set("Tables", value); }
		}

		public int Timeout {
			get { return Number("Timeout"); }
			set { Set("Timeout", value); }
		}

		public string TypeDetectionScheme {
			get { return Text("TypeDetectionScheme"); }
			set { Set("TypeDetectionScheme", value); }
		}

		public string UpdateScheme {
			get { return Text("UpdateScheme"); }
			set { Set("UpdateScheme", value); }
		}

		public bool UseConnectionPooling {
			get { return Flag("UseConnectionPooling"); }
			set { Set("UseConnectionPooling", value); }
		}

		public bool UseFindAPI {
			get { return Flag("UseFindAPI"); }
			set { Set("UseFindAPI", value); }
		}

		public bool UseSSH {
			get { return Flag("UseSSH"); }
			set { Set("UseSSH", value); }
		}

		public bool UseSSL {
			get { return Flag("UseSSL"); }
			set { Set("UseSSL", value); }
		}

		public string User {
			get { return Text("User"); }
			set { Set("User", value); }
		}

		public string UserDefinedViews {
			get { return Text("UserDefinedViews"); }
			set { Set("UserDefinedViews", value); }
		}

		public string Verbosity {
			get { return Text("Verbosity"); }
			set { Set("Verbosity", value); }
		}

		public string Views {
			get { return Text("Views"); }
			set { Set("Views", value); }
		}

		public string WriteConcern {
			get { return Text("WriteConcern"); }
			set { Set("WriteConcern", value); }
		}

		public bool WriteConcernJournaled {
			get { return Flag("WriteConcernJournaled"); }
			set { Set("WriteConcernJournaled", value); }
		}

		/// <summary>
		/// Text rather than a number, unlike the Number-backed settings, so no parsing into 0
		/// happens on read.
		/// </summary>
		public string WriteConcernTimeout {
			get { return Text("WriteConcernTimeout"); }
			set { Set("WriteConcernTimeout", value); }
		}

		public string WriteScheme {
			get { return Text("WriteScheme"); }
			set { Set("WriteScheme", value); }
		}

	}

	/// <summary>The values the user set, by compact key.</summary>
	internal sealed class UserInputPropertyMap {
		/// <summary>
		/// Keys are stored exactly as given, with no compact form applied; setting the same key
		/// again replaces the earlier value.
		/// </summary>
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void Set(string key, object value) {
			values[key] = value;
		}
	}

	/// <summary>Writes "key=value" pairs into a connection string.</summary>
	internal sealed class PropertyStringBuilder {
		/// <summary>
		/// DbConnectionStringBuilder handles quoting of values and treats keys without regard to
		/// case.
		/// </summary>
		private readonly DbConnectionStringBuilder builder = new DbConnectionStringBuilder();

		public void Add(string key, string value) {
			// Setting a key that is already present replaces its value rather than adding a second
			// pair.
			builder[key] = value;
		}

		public string GetConnectionString() {
			return builder.ConnectionString;
		}
	}

	/// <summary>A "key=value" pair of a connection string.</summary>
	internal sealed class ConnectionStringToken {
		public string Key;
		public string Value;
	}

	/// <summary>The pairs of a connection string, one after another.</summary>
	internal sealed class ConnectionStringTokenizer {
		private readonly List<ConnectionStringToken> tokens = new List<ConnectionStringToken>();
		private int next;

		public ConnectionStringTokenizer(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			// The whole string is parsed here at once, so a malformed connection string fails in
			// the constructor and not in Next.
			builder.ConnectionString = connectionString;
			foreach (string key in builder.Keys) {
				// Each value is turned into invariant-culture text so the tokens all carry
				// strings.
				tokens.Add(new ConnectionStringToken { Key = key, Value = Convert.ToString(builder[key], CultureInfo.InvariantCulture) });
			}
		}

		/// <summary>The next pair, or null after the last.</summary>
		public ConnectionStringToken Next() {
			// The cursor only moves forward; a new tokenizer is needed to read the pairs again.
			return next < tokens.Count ? tokens[next++] : null;
		}
	}

	/// <summary>The values a property's drop-down offers (comma-separated).</summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class CandidateValueAttribute : Attribute {
		public CandidateValueAttribute(string values) {
			Values = values;
		}

		public string Values { get; }
	}

	/// <summary>Marks a property the grid shows.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class MyBrowsableAttribute : Attribute {
	}

	/// <summary>Offers a property's candidate values in the grid.</summary>
	internal sealed class MongoDBConnectionStringBuilderConverter : StringConverter {
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			// Only properties that carry a CandidateValueAttribute get a drop-down.
			return Candidates(context) != null;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			CandidateValueAttribute candidates = Candidates(context);
			// The split keeps any spaces, so "A, B" offers "A" and " B". A property without
			// candidates gets an empty list.
			return new StandardValuesCollection(candidates == null ? new string[0] : candidates.Values.Split(','));
		}

		private static CandidateValueAttribute Candidates(ITypeDescriptorContext context) {
			// A null context or property descriptor counts as having no candidates.
			return context == null || context.PropertyDescriptor == null ? null : (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
		}
	}

	/// <summary>Lists the builder's properties in the grid by display name.</summary>
	internal sealed class MongoDBConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			// The true argument asks for the object's properties while ignoring any custom type
			// descriptor it may have.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes, true);
			List<string> names = new List<string>();
			foreach (PropertyDescriptor property in properties) {
				names.Add(property.Name);
			}
			// Orders by display name ignoring case, so "auth scheme" comes before "User". Names
			// with equal display names may come out in either order.
			names.Sort((a, b) => string.Compare(properties[a].DisplayName, properties[b].DisplayName, StringComparison.OrdinalIgnoreCase));
			// PropertyDescriptorCollection.Sort takes the names in the order just built and
			// returns a new collection in that order.
			return properties.Sort(names.ToArray());
		}
	}

	/// <summary>Picks a file in the grid.</summary>
	internal sealed class FileSelector : FileNameEditor {
	}

	/// <summary>Picks a folder in the grid.</summary>
	internal sealed class FolderSelector : FolderNameEditor {
	}

	/// <summary>Messages with their arguments put in.</summary>
	internal static class TextFormatter {
		public static string Format(string format, object[] args) {
			// The invariant culture makes 1.5 format as "1.5" whatever the thread's culture. A
			// placeholder index with no matching argument throws FormatException.
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}

	/// <summary>The base of the part's settings table.</summary>
	internal abstract class SettingsCatalogBase {
	}
}
