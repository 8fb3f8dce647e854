/*
 * A Couchbase connection string builder that extends DbConnectionStringBuilder with a fixed set of
 * named settings. Clear empties the base keyword dictionary and puts every backing field back to
 * its default value. Keys builds the list of accepted keyword names the first time it is read,
 * caches it in _validKeyWords, and returns that same collection on every later read. The keyword
 * list and the resets in Clear follow the same order, one for one, so a new setting needs an entry
 * in both places.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
namespace System.Data.CData.Couchbase{
	public partial class CouchbaseConnectionStringBuilder : DbConnectionStringBuilder{

		/// <summary>
		/// Overrides the base Clear so that an emptied builder also has its typed backing fields
		/// reset, not just the string dictionary.
		/// </summary>
		public override void Clear() {
			// The base dictionary is emptied first and the fields are then reset. Clearing only
			// the dictionary would leave these fields holding whatever values they had before.
			base.Clear();
			_AllowJSONParameters = false;
			_AnalyticsPort = "";
			_AuthScheme = "Auto";
			_AutoCache = false;
			_BrowsableSchemas = "";
			_CacheConnection = "";
			// The %APPDATA% token is stored as literal text and is not expanded here. The same
			// holds for Location further down.
			_CacheLocation = "%APPDATA%\\CData\\Couchbase Data Provider";
			_CacheMetadata = false;
			_CacheProvider = "";
			// Defaults come in mixed literal types. Cache Tolerance is the integer 600, while
			// settings such as Create Table Ram Quota ("250") and Infer Similarity Metric ("0.7")
			// are numeric-looking strings, so any parsing of those happens outside this method.
			_CacheTolerance = 600;
			_ChildSeparator = "_";
			_ConnectionLifeTime = 0;
			_ConnectionMode = "Direct";
			_CouchbaseService = "N1QL";
			_CreateTableRamQuota = "250";
			_CredentialsFile = "";
			_Dataverse = "";
			_DataverseSeparator = ".";
			_DNSServer = "";
			_ExposeTTL = false;
			_FirewallPassword = "";
			_FirewallPort = 0;
			_FirewallServer = "";
			_FirewallType = "NONE";
			_FirewallUser = "";
			// Flatten Arrays defaults to the string "0", not an integer, and Flatten Objects is a
			// boolean that defaults to true.
			_FlattenArrays = "0";
			_FlattenObjects = true;
			_FlavorSeparator = ".";
			_FlexibleSchemas = false;
			_GenerateSchemaFiles = "Never";
			_IgnoreChildAggregates = false;
			_InferNumSampleValues = "10";
			_InferSampleSize = "100";
			_InferSimilarityMetric = "0.7";
			_InsertNullValues = true;
			_Location = "%APPDATA%\\CData\\Couchbase Data Provider\\Schema";
			_Logfile = "";
			_LogModules = "";
			_MaxLogFileCount = -1;
			_MaxLogFileSize = "100MB";
			_MaxRows = -1;
			_N1QLPort = "";
			_NewChildJoinsMode = "false";
			_NumericStrings = true;
			_Offline = false;
			_Other = "";
			_Pagesize = 1000;
			_Password = "";
			_PeriodsSeparator = ".";
			_PoolIdleTimeout = 60;
			_PoolMaxSize = 100;
			_PoolMinSize = 1;
			_PoolWaitTime = 60;
			_ProxyAuthScheme = "BASIC";
			_ProxyAutoDetect = true;
			_ProxyExceptions = "";
			_ProxyPassword = "";
			_ProxyPort = 80;
			_ProxyServer = "";
			_ProxySSLType = "AUTO";
			_ProxyUser = "";
			_PseudoColumns = "";
			_QueryExecutionTimeout = "-1";
			_QueryPassthrough = false;
			_Readonly = false;
			_RowScanDepth = 100;
			_RTK = "";
			_Server = "";
			_SSLClientCert = "";
			_SSLClientCertPassword = "";
			_SSLClientCertSubject = "*";
			_SSLClientCertType = "USER";
			_SSLServerCert = "";
			_StrictComparison = "";
			_Tables = "";
			_TableSupport = "Full";
			_Timeout = 60;
			_TransactionDurability = "Majority";
			_TransactionTimeout = "";
			_TypeDetectionScheme = "DocType";
			_UpdateNullValues = true;
			_UseCollectionsForDDL = false;
			_UseConnectionPooling = false;
			_User = "";
			_UseSSL = false;
			_UseTransactions = "Never";
			_ValidateJSONParameters = true;
			_Verbosity = "1";
			_Views = "";
			_WebConsolePort = "";
			// _undocumentedProperties is set to null rather than emptied. _validKeyWords is left
			// alone because the keyword list does not depend on any values the builder holds.
			_undocumentedProperties = null;
		}

		/// <summary>
		/// Reports the builder's own 90 keyword names instead of the keys currently stored in the
		/// base dictionary.
		/// </summary>
		public override ICollection Keys {
			get {
				ICollection _value;
				// The list is built lazily, only while the cache is null. After the first read,
				// every call returns the cached instance without rebuilding it.
				if (_validKeyWords == null) {
					List<string> keywords = new List<string>();
					// Each name is the display form of a field, with spaces between words. For
					// example, "Allow JSON Parameters" matches _AllowJSONParameters, which Clear
					// resets first.
					keywords.Add("Allow JSON Parameters");
					keywords.Add("Analytics Port");
					keywords.Add("Auth Scheme");
					keywords.Add("Auto Cache");
					keywords.Add("Browsable Schemas");
					keywords.Add("Cache Connection");
					keywords.Add("Cache Location");
					keywords.Add("Cache Metadata");
					keywords.Add("Cache Provider");
					keywords.Add("Cache Tolerance");
					keywords.Add("Child Separator");
					keywords.Add("Connection Life Time");
					keywords.Add("Connection Mode");
					keywords.Add("Couchbase Service");
					keywords.Add("Create Table Ram Quota");
					keywords.Add("Credentials File");
					keywords.Add("Dataverse");
					keywords.Add("Dataverse Separator");
					keywords.Add("DNS Server");
					keywords.Add("Expose TTL");
					keywords.Add("Firewall Password");
					keywords.Add("Firewall Port");
					keywords.Add("Firewall Server");
					keywords.Add("Firewall Type");
					keywords.Add("Firewall User");
					keywords.Add("Flatten Arrays");
					keywords.Add("Flatten Objects");
					keywords.Add("Flavor Separator");
					keywords.Add("Flexible Schemas");
					keywords.Add("Generate Schema Files");
					keywords.Add("Ignore Child Aggregates");
					keywords.Add("Infer Num Sample Values");
					keywords.Add("Infer Sample Size");
					keywords.Add("Infer Similarity Metric");
					keywords.Add("Insert Null Values");
					keywords.Add("Location");
					keywords.Add("Logfile");
					keywords.Add("Log Modules");
					keywords.Add("Max Log File Count");
					keywords.Add("Max Log File Size");
					keywords.Add("Max Rows");
					keywords.Add("N1QL Port");
					keywords.Add("New Child Joins Mode");
					keywords.Add("Numeric Strings");
					keywords.Add("Offline");
					keywords.Add("Other");
					keywords.Add("Pagesize");
					keywords.Add("Password");
					keywords.Add("Periods Separator");
					keywords.Add("Pool Idle Timeout");
					keywords.Add("Pool Max Size");
					keywords.Add("Pool Min Size");
					keywords.Add("Pool Wait Time");
					keywords.Add("Proxy Auth Scheme");
					keywords.Add("Proxy Auto Detect");
					keywords.Add("Proxy Exceptions");
					keywords.Add("Proxy Password");
					keywords.Add("Proxy Port");
					keywords.Add("Proxy Server");
					keywords.Add("Proxy SSL Type");
					keywords.Add("Proxy User");
					keywords.Add("Pseudo Columns");
					keywords.Add("Query Execution Timeout");
					keywords.Add("Query Passthrough");
					keywords.Add("Readonly");
					keywords.Add("Row Scan Depth");
					keywords.Add("RTK");
					keywords.Add("Server");
					keywords.Add("SSL Client Cert");
					keywords.Add("SSL Client Cert Password");
					keywords.Add("SSL Client Cert Subject");
					keywords.Add("SSL Client Cert Type");
					keywords.Add("SSL Server Cert");
					keywords.Add("Strict Comparison");
					keywords.Add("Tables");
					keywords.Add("Table Support");
					keywords.Add("Timeout");
					keywords.Add("Transaction Durability");
					keywords.Add("Transaction Timeout");
					keywords.Add("Type Detection Scheme");
					keywords.Add("Update Null Values");
					keywords.Add("Use Collections For DDL");
					keywords.Add("Use Connection Pooling");
					keywords.Add("User");
					keywords.Add("Use SSL");
					keywords.Add("Use Transactions");
					keywords.Add("Validate JSON Parameters");
					keywords.Add("Verbosity");
					keywords.Add("Views");
					keywords.Add("Web Console Port");
					// The names are copied into an array inside a ReadOnlyCollection, so callers
					// cannot add or remove keywords. The temporary list is then dropped.
					_validKeyWords = new ReadOnlyCollection<string>(keywords.ToArray());
				}
				// Returns the shared cached collection, so every caller sees the same instance.
				_value = _validKeyWords;
				return _value;
			}
		}
	}
}
