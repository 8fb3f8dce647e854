/*
 * Extends the ADO.NET connection string builder for a Couchbase provider with keyword recognition,
 * value storage and the exception for unknown keywords. ContainsKey tests a keyword against a
 * fixed list of setting names through the shared _comparer, then falls back to the entries the
 * base builder already holds. SetValue writes into the base dictionary through its indexer as
 * text, so the stored connection string never keeps the caller's original value type.
 * InvalidKeyword only constructs the exception for an unrecognised keyword; throwing it is left to
 * the caller.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Security.Principal;

using Microsoft.VisualBasic;

using Couchbase.Provider;
namespace System.Data.CData.Couchbase {
	public partial class CouchbaseConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
	{
		/// <summary>
		/// Overrides DbConnectionStringBuilder.ContainsKey so that a keyword counts as present when
		/// it names a known setting, even if no value has been assigned to it yet. The base version
		/// alone checks only stored entries. Each setting is accepted in two spellings: the joined
		/// form, such as "MaxRows", and the spaced form, such as "Max Rows". For single-word names
		/// such as "Server" or "Timeout", the two spellings are the same string.
		/// </summary>
		public override bool ContainsKey(string keyword) {
			// A match means _comparer.Compare returned 0, so whether letter case or other spacing
			// is tolerated depends entirely on that comparer. The chain of || short-circuits and
			// stops at the first match. "Auth Scheme" returns true on the sixth comparison, after
			// the Allow JSON Parameters and Analytics Port pairs and "AuthScheme". An unknown
			// keyword is compared against every pair before base.ContainsKey runs. That final call
			// still reports true for a key already stored in the base dictionary under a name
			// missing from this list.
			return ((_comparer.Compare(keyword, "AllowJSONParameters") == 0) || (_comparer.Compare(keyword, "Allow JSON Parameters") == 0)
				|| (_comparer.Compare(keyword, "AnalyticsPort") == 0) || (_comparer.Compare(keyword, "Analytics Port") == 0)
				|| (_comparer.Compare(keyword, "AuthScheme") == 0) || (_comparer.Compare(keyword, "Auth Scheme") == 0)
				|| (_comparer.Compare(keyword, "AutoCache") == 0) || (_comparer.Compare(keyword, "Auto Cache") == 0)
				|| (_comparer.Compare(keyword, "BrowsableSchemas") == 0) || (_comparer.Compare(keyword, "Browsable Schemas") == 0)
				|| (_comparer.Compare(keyword, "CacheConnection") == 0) || (_comparer.Compare(keyword, "Cache Connection") == 0)
				|| (_comparer.Compare(keyword, "CacheLocation") == 0) || (_comparer.Compare(keyword, "Cache Location") == 0)
				|| (_comparer.Compare(keyword, "CacheMetadata") == 0) || (_comparer.Compare(keyword, "Cache Metadata") == 0)
				|| (_comparer.Compare(keyword, "CacheProvider") == 0) || (_comparer.Compare(keyword, "Cache Provider") == 0)
				|| (_comparer.Compare(keyword, "CacheTolerance") == 0) || (_comparer.Compare(keyword, "Cache Tolerance") == 0)
				|| (_comparer.Compare(keyword, "ChildSeparator") == 0) || (_comparer.Compare(keyword, "Child Separator") == 0)
				|| (_comparer.Compare(keyword, "ConnectionLifeTime") == 0) || (_comparer.Compare(keyword, "Connection Life Time") == 0)
				|| (_comparer.Compare(keyword, "ConnectionMode") == 0) || (_comparer.Compare(keyword, "Connection Mode") == 0)
				|| (_comparer.Compare(keyword, "CouchbaseService") == 0) || (_comparer.Compare(keyword, "Couchbase Service") == 0)
				|| (_comparer.Compare(keyword, "CreateTableRamQuota") == 0) || (_comparer.Compare(keyword, "Create Table Ram Quota") == 0)
				|| (_comparer.Compare(keyword, "CredentialsFile") == 0) || (_comparer.Compare(keyword, "Credentials File") == 0)
				|| (_comparer.Compare(keyword, "Dataverse") == 0) || (_comparer.Compare(keyword, "Dataverse") == 0)
				|| (_comparer.Compare(keyword, "DataverseSeparator") == 0) || (_comparer.Compare(keyword, "Dataverse Separator") == 0)
				|| (_comparer.Compare(keyword, "DNSServer") == 0) || (_comparer.Compare(keyword, "DNS Server") == 0)
				|| (_comparer.Compare(keyword, "ExposeTTL") == 0) || (_comparer.Compare(keyword, "Expose TTL") == 0)
				|| (_comparer.Compare(keyword, "FirewallPassword") == 0) || (_comparer.Compare(keyword, "Firewall Password") == 0)
				|| (_comparer.Compare(keyword, "FirewallPort") == 0) || (_comparer.Compare(keyword, "Firewall Port") == 0)
				|| (_comparer.Compare(keyword, "FirewallServer") == 0) || (_comparer.Compare(keyword, "Firewall Server") == 0)
				|| (_comparer.Compare(keyword, "FirewallType") == 0) || (_comparer.Compare(keyword, "Firewall Type") == 0)
				|| (_comparer.Compare(keyword, "FirewallUser") == 0) || (_comparer.Compare(keyword, "Firewall User") == 0)
				|| (_comparer.Compare(keyword, "FlattenArrays") == 0) || (_comparer.Compare(keyword, "Flatten Arrays") == 0)
				|| (_comparer.Compare(keyword, "FlattenObjects") == 0) || (_comparer.Compare(keyword, "Flatten Objects") == 0)
				|| (_comparer.Compare(keyword, "FlavorSeparator") == 0) || (_comparer.Compare(keyword, "Flavor Separator") == 0)
				|| (_comparer.Compare(keyword, "FlexibleSchemas") == 0) || (_comparer.Compare(keyword, "Flexible Schemas") == 0)
				|| (_comparer.Compare(keyword, "GenerateSchemaFiles") == 0) || (_comparer.Compare(keyword, "Generate Schema Files") == 0)
				|| (_comparer.Compare(keyword, "IgnoreChildAggregates") == 0) || (_comparer.Compare(keyword, "Ignore Child Aggregates") == 0)
				|| (_comparer.Compare(keyword, "InferNumSampleValues") == 0) || (_comparer.Compare(keyword, "Infer Num Sample Values") == 0)
				|| (_comparer.Compare(keyword, "InferSampleSize") == 0) || (_comparer.Compare(keyword, "Infer Sample Size") == 0)
				|| (_comparer.Compare(keyword, "InferSimilarityMetric") == 0) || (_comparer.Compare(keyword, "Infer Similarity Metric") == 0)
				|| (_comparer.Compare(keyword, "InsertNullValues") == 0) || (_comparer.Compare(keyword, "Insert Null Values") == 0)
				|| (_comparer.Compare(keyword, "Location") == 0) || (_comparer.Compare(keyword, "Location") == 0)
				|| (_comparer.Compare(keyword, "Logfile") == 0) || (_comparer.Compare(keyword, "Logfile") == 0)
				|| (_comparer.Compare(keyword, "LogModules") == 0) || (_comparer.Compare(keyword, "Log Modules") == 0)
				|| (_comparer.Compare(keyword, "MaxLogFileCount") == 0) || (_comparer.Compare(keyword, "Max Log File Count") == 0)
				|| (_comparer.Compare(keyword, "MaxLogFileSize") == 0) || (_comparer.Compare(keyword, "Max Log File Size") == 0)
				|| (_comparer.Compare(keyword, "MaxRows") == 0) || (_comparer.Compare(keyword, "Max Rows") == 0)
				|| (_comparer.Compare(keyword, "N1QLPort") == 0) || (_comparer.Compare(keyword, "N1QL Port") == 0)
				|| (_comparer.Compare(keyword, "NewChildJoinsMode") == 0) || (_comparer.Compare(keyword, "New Child Joins Mode") == 0)
				|| (_comparer.Compare(keyword, "NumericStrings") == 0) || (_comparer.Compare(keyword, "Numeric Strings") == 0)
				|| (_comparer.Compare(keyword, "Offline") == 0) || (_comparer.Compare(keyword, "Offline") == 0)
				|| (_comparer.Compare(keyword, "Other") == 0) || (_comparer.Compare(keyword, "Other") == 0)
				|| (_comparer.Compare(keyword, "Pagesize") == 0) || (_comparer.Compare(keyword, "Pagesize") == 0)
				|| (_comparer.Compare(keyword, "Password") == 0) || (_comparer.Compare(keyword, "Password") == 0)
				|| (_comparer.Compare(keyword, "PeriodsSeparator") == 0) || (_comparer.Compare(keyword, "Periods Separator") == 0)
				|| (_comparer.Compare(keyword, "PoolIdleTimeout") == 0) || (_comparer.Compare(keyword, "Pool Idle Timeout") == 0)
				|| (_comparer.Compare(keyword, "PoolMaxSize") == 0) || (_comparer.Compare(keyword, "Pool Max Size") == 0)
				|| (_comparer.Compare(keyword, "PoolMinSize") == 0) || (_comparer.Compare(keyword, "Pool Min Size") == 0)
				|| (_comparer.Compare(keyword, "PoolWaitTime") == 0) || (_comparer.Compare(keyword, "Pool Wait Time") == 0)
				|| (_comparer.Compare(keyword, "ProxyAuthScheme") == 0) || (_comparer.Compare(keyword, "Proxy Auth Scheme") == 0)
				|| (_comparer.Compare(keyword, "ProxyAutoDetect") == 0) || (_comparer.Compare(keyword, "Proxy Auto Detect") == 0)
				|| (_comparer.Compare(keyword, "ProxyExceptions") == 0) || (_comparer.Compare(keyword, "Proxy Exceptions") == 0)
				|| (_comparer.Compare(keyword, "ProxyPassword") == 0) || (_comparer.Compare(keyword, "Proxy Password") == 0)
				|| (_comparer.Compare(keyword, "ProxyPort") == 0) || (_comparer.Compare(keyword, "Proxy Port") == 0)
				|| (_comparer.Compare(keyword, "ProxyServer") == 0) || (_comparer.Compare(keyword, "Proxy Server") == 0)
				|| (_comparer.Compare(keyword, "ProxySSLType") == 0) || (_comparer.Compare(keyword, "Proxy SSL Type") == 0)
				|| (_comparer.Compare(keyword, "ProxyUser") == 0) || (_comparer.Compare(keyword, "Proxy User") == 0)
				|| (_comparer.Compare(keyword, "PseudoColumns") == 0) || (_comparer.Compare(keyword, "Pseudo Columns") == 0)
				|| (_comparer.Compare(keyword, "QueryExecutionTimeout") == 0) || (_comparer.Compare(keyword, "Query Execution Timeout") == 0)
				|| (_comparer.Compare(keyword, "QueryPassthrough") == 0) || (_comparer.Compare(keyword, "Query Passthrough") == 0)
				|| (_comparer.Compare(keyword, "Readonly") == 0) || (_comparer.Compare(keyword, "Readonly") == 0)
				|| (_comparer.Compare(keyword, "RowScanDepth") == 0) || (_comparer.Compare(keyword, "Row Scan Depth") == 0)
				|| (_comparer.Compare(keyword, "RTK") == 0) || (_comparer.Compare(keyword, "RTK") == 0)
				|| (_comparer.Compare(keyword, "Server") == 0) || (_comparer.Compare(keyword, "Server") == 0)
				|| (_comparer.Compare(keyword, "SSLClientCert") == 0) || (_comparer.Compare(keyword, "SSL Client Cert") == 0)
				|| (_comparer.Compare(keyword, "SSLClientCertPassword") == 0) || (_comparer.Compare(keyword, "SSL Client Cert Password") == 0)
				|| (_comparer.Compare(keyword, "SSLClientCertSubject") == 0) || (_comparer.Compare(keyword, "SSL Client Cert Subject") == 0)
				|| (_comparer.Compare(keyword, "SSLClientCertType") == 0) || (_comparer.Compare(keyword, "SSL Client Cert Type") == 0)
				|| (_comparer.Compare(keyword, "SSLServerCert") == 0) || (_comparer.Compare(keyword, "SSL Server Cert") == 0)
				|| (_comparer.Compare(keyword, "StrictComparison") == 0) || (_comparer.Compare(keyword, "Strict Comparison") == 0)
				|| (_comparer.Compare(keyword, "Tables") == 0) || (_comparer.Compare(keyword, "Tables") == 0)
				|| (_comparer.Compare(keyword, "TableSupport") == 0) || (_comparer.Compare(keyword, "Table Support") == 0)
				|| (_comparer.Compare(keyword, "Timeout") == 0) || (_comparer.Compare(keyword, "Timeout") == 0)
				|| (_comparer.Compare(keyword, "TransactionDurability") == 0) || (_comparer.Compare(keyword, "Transaction Durability") == 0)
				|| (_comparer.Compare(keyword, "TransactionTimeout") == 0) || (_comparer.Compare(keyword, "Transaction Timeout") == 0)
				|| (_comparer.Compare(keyword, "TypeDetectionScheme") == 0) || (_comparer.Compare(keyword, "Type Detection Scheme") == 0)
				|| (_comparer.Compare(keyword, "UpdateNullValues") == 0) || (_comparer.Compare(keyword, "Update Null Values") == 0)
				|| (_comparer.Compare(keyword, "UseCollectionsForDDL") == 0) || (_comparer.Compare(keyword, "Use Collections For DDL") == 0)
				|| (_comparer.Compare(keyword, "UseConnectionPooling") == 0) || (_comparer.Compare(keyword, "Use Connection Pooling") == 0)
				|| (_comparer.Compare(keyword, "User") == 0) || (_comparer.Compare(keyword, "User") == 0)
				|| (_comparer.Compare(keyword, "UseSSL") == 0) || (_comparer.Compare(keyword, "Use SSL") == 0)
				|| (_comparer.Compare(keyword, "UseTransactions") == 0) || (_comparer.Compare(keyword, "Use Transactions") == 0)
				|| (_comparer.Compare(keyword, "ValidateJSONParameters") == 0) || (_comparer.Compare(keyword, "Validate JSON Parameters") == 0)
				|| (_comparer.Compare(keyword, "Verbosity") == 0) || (_comparer.Compare(keyword, "Verbosity") == 0)
				|| (_comparer.Compare(keyword, "Views") == 0) || (_comparer.Compare(keyword, "Views") == 0)
				|| (_comparer.Compare(keyword, "WebConsolePort") == 0) || (_comparer.Compare(keyword, "Web Console Port") == 0)
				|| base.ContainsKey(keyword));
			}
		/// <summary>
		/// Returns an ArgumentException naming the rejected keyword rather than throwing it, so the
		/// caller writes the throw statement. The exception's stack trace then begins where it is
		/// actually thrown, not inside this helper.
		/// </summary>
		private System.Exception InvalidKeyword(string keyword) {
			// The keyword is passed to MessageFormatter.Format as the argument for the {0}
			// placeholder. The template wraps it in single quotes, which keeps an empty or
			// space-padded keyword visible in the message text.
			return new System.ArgumentException(MessageFormatter.Format("Keyword not supported: '{0}'", keyword));
		}
		/// <summary>
		/// Stores a null value as null and anything else as its string form, written through the
		/// base indexer. For DbConnectionStringBuilder, assigning null through the indexer removes
		/// the key, so SetValue(key, null) clears the setting rather than storing an empty value.
		/// Convert.ToString(object) formats with the current culture. For example, an int 100
		/// becomes "100" and a bool true becomes "True", while a double 1.5 may become "1,5" under
		/// a culture that uses a comma as its decimal separator. Later reads of the setting
		/// therefore see text and must parse it back into the expected type.
		/// </summary>
		private void SetValue(string key, object value) { base[key] = (value == null) ? null : System.Convert.ToString(value); }
	}
}
