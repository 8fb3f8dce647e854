/*
 * Removes a connection-string setting from the builder and puts the matching typed backing field
 * back to its default value, so the field and the underlying DbConnectionStringBuilder dictionary
 * agree after the call. Remove walks a fixed chain of known setting names and compares the
 * incoming key with each one through the shared _comparer. The field is reset and true returned
 * only when a name matches and base.Remove reports that the key was present. Every other path ends
 * in false, with the dictionary and the fields left as they were.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Data.CData.Couchbase;

namespace System.Data.CData.Couchbase {
  public partial class CouchbaseConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// Each block pairs one key name with one backing field and one default value. For example,
    /// Remove("Timeout") on a builder holding Timeout=30 deletes the entry, sets _Timeout back to
    /// 60 and returns true. A second identical call finds nothing in the base dictionary and
    /// returns false.
    /// </summary>
    public override bool Remove(string key) {
      // The && short-circuits, so base.Remove runs only after _comparer reports equality with a
      // result of 0. If the name matches but base.Remove returns false because the key was never
      // set, the field keeps its current value and the checks move on to the next names.
      if (0 == _comparer.Compare(key, "Allow JSON Parameters") && base.Remove(key)) {
        // Boolean settings go back to their own default, which is false for some and true for
        // others; here it is false.
        _AllowJSONParameters = false;
        return true;
      }
      // Ports held as strings reset to an empty string rather than a number, so after removal
      // _AnalyticsPort holds "" instead of any port text.
      if (0 == _comparer.Compare(key, "Analytics Port") && base.Remove(key)) {
        _AnalyticsPort = "";
        return true;
      }
      // Settings with a named choice reset to that choice, here "Auto", so removing the key is not
      // the same as blanking it.
      if (0 == _comparer.Compare(key, "Auth Scheme") && base.Remove(key)) {
        _AuthScheme = "Auto";
        return true;
      }
      if (0 == _comparer.Compare(key, "Auto Cache") && base.Remove(key)) {
        _AutoCache = false;
        return true;
      }
      if (0 == _comparer.Compare(key, "Browsable Schemas") && base.Remove(key)) {
        _BrowsableSchemas = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Cache Connection") && base.Remove(key)) {
        _CacheConnection = "";
        return true;
      }
      // The path keeps the %APPDATA% token literally, because nothing in this method expands it.
      if (0 == _comparer.Compare(key, "Cache Location") && base.Remove(key)) {
        _CacheLocation = "%APPDATA%\\CData\\Couchbase Data Provider";
        return true;
      }
      if (0 == _comparer.Compare(key, "Cache Metadata") && base.Remove(key)) {
        _CacheMetadata = false;
        return true;
      }
      if (0 == _comparer.Compare(key, "Cache Provider") && base.Remove(key)) {
        _CacheProvider = "";
        return true;
      }
      // Integer settings reset to literal values. For example, a builder that held Cache
      // Tolerance=30 reports 600 through the field once this branch runs.
      if (0 == _comparer.Compare(key, "Cache Tolerance") && base.Remove(key)) {
        _CacheTolerance = 600;
        return true;
      }
      if (0 == _comparer.Compare(key, "Child Separator") && base.Remove(key)) {
        _ChildSeparator = "_";
        return true;
      }
      if (0 == _comparer.Compare(key, "Connection Life Time") && base.Remove(key)) {
        _ConnectionLifeTime = 0;
        return true;
      }
      if (0 == _comparer.Compare(key, "Connection Mode") && base.Remove(key)) {
        _ConnectionMode = "Direct";
        return true;
      }
      if (0 == _comparer.Compare(key, "Couchbase Service") && base.Remove(key)) {
        _CouchbaseService = "N1QL";
        return true;
      }
      // Some numeric-looking defaults are stored as strings, such as "250" here and "10", "100"
      // and "0.7" for the inference settings below. These fields are text, unlike the integer
      // settings such as Cache Tolerance.
      if (0 == _comparer.Compare(key, "Create Table Ram Quota") && base.Remove(key)) {
        _CreateTableRamQuota = "250";
        return true;
      }
      if (0 == _comparer.Compare(key, "Credentials File") && base.Remove(key)) {
        _CredentialsFile = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Dataverse") && base.Remove(key)) {
        _Dataverse = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Dataverse Separator") && base.Remove(key)) {
        _DataverseSeparator = ".";
        return true;
      }
      if (0 == _comparer.Compare(key, "DNS Server") && base.Remove(key)) {
        _DNSServer = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Expose TTL") && base.Remove(key)) {
        _ExposeTTL = false;
        return true;
      }
      // A secret such as this password resets to "" on a successful removal, so the field no
      // longer carries the removed text.
      if (0 == _comparer.Compare(key, "Firewall Password") && base.Remove(key)) {
        _FirewallPassword = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Firewall Port") && base.Remove(key)) {
        _FirewallPort = 0;
        return true;
      }
      if (0 == _comparer.Compare(key, "Firewall Server") && base.Remove(key)) {
        _FirewallServer = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Firewall Type") && base.Remove(key)) {
        _FirewallType = "NONE";
        return true;
      }
      if (0 == _comparer.Compare(key, "Firewall User") && base.Remove(key)) {
        _FirewallUser = "";
        return true;
      }
      // Flatten Arrays keeps its default as the string "0", while Flatten Objects below is a bool
      // that defaults to true; each field keeps its own type.
      if (0 == _comparer.Compare(key, "Flatten Arrays") && base.Remove(key)) {
        _FlattenArrays = "0";
        return true;
      }
      if (0 == _comparer.Compare(key, "Flatten Objects") && base.Remove(key)) {
        _FlattenObjects = true;
        return true;
      }
      if (0 == _comparer.Compare(key, "Flavor Separator") && base.Remove(key)) {
        _FlavorSeparator = ".";
        return true;
      }
      if (0 == _comparer.Compare(key, "Flexible Schemas") && base.Remove(key)) {
        _FlexibleSchemas = false;
        return true;
      }
      if (0 == _comparer.Compare(key, "Generate Schema Files") && base.Remove(key)) {
        _GenerateSchemaFiles = "Never";
        return true;
      }
      if (0 == _comparer.Compare(key, "Ignore Child Aggregates") && base.Remove(key)) {
        _IgnoreChildAggregates = false;
        return true;
      }
      if (0 == _comparer.Compare(key, "Infer Num Sample Values") && base.Remove(key)) {
        _InferNumSampleValues = "10";
        return true;
      }
      if (0 == _comparer.Compare(key, "Infer Sample Size") && base.Remove(key)) {
        _InferSampleSize = "100";
        return true;
      }
      if (0 == _comparer.Compare(key, "Infer Similarity Metric") && base.Remove(key)) {
        _InferSimilarityMetric = "0.7";
        return true;
      }
      if (0 == _comparer.Compare(key, "Insert Null Values") && base.Remove(key)) {
        _InsertNullValues = true;
        return true;
      }
      // The Location default is a Schema folder under the same path used as the Cache Location
      // default above.
      if (0 == _comparer.Compare(key, "Location") && base.Remove(key)) {
        _Location = "%APPDATA%\\CData\\Couchbase Data Provider\\Schema";
        return true;
      }
      if (0 == _comparer.Compare(key, "Logfile") && base.Remove(key)) {
        _Logfile = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Log Modules") && base.Remove(key)) {
        _LogModules = "";
        return true;
      }
      // Max Log File Count and Max Rows both reset to the integer -1, while Query Execution
      // Timeout further down uses the string "-1".
      if (0 == _comparer.Compare(key, "Max Log File Count") && base.Remove(key)) {
        _MaxLogFileCount = -1;
        return true;
      }
      if (0 == _comparer.Compare(key, "Max Log File Size") && base.Remove(key)) {
        _MaxLogFileSize = "100MB";
        return true;
      }
      if (0 == _comparer.Compare(key, "Max Rows") && base.Remove(key)) {
        _MaxRows = -1;
        return true;
      }
      if (0 == _comparer.Compare(key, "N1QL Port") && base.Remove(key)) {
        _N1QLPort = "";
        return true;
      }
      // New Child Joins Mode stores the word "false" as a string, not as a bool.
      if (0 == _comparer.Compare(key, "New Child Joins Mode") && base.Remove(key)) {
        _NewChildJoinsMode = "false";
        return true;
      }
      if (0 == _comparer.Compare(key, "Numeric Strings") && base.Remove(key)) {
        _NumericStrings = true;
        return true;
      }
      if (0 == _comparer.Compare(key, "Offline") && base.Remove(key)) {
        _Offline = false;
        return true;
      }
      if (0 == _comparer.Compare(key, "Other") && base.Remove(key)) {
        _Other = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Pagesize") && base.Remove(key)) {
        _Pagesize = 1000;
        return true;
      }
      // The same reset-to-empty rule applies here as for the firewall password, and again below
      // for the proxy and client certificate passwords.
      if (0 == _comparer.Compare(key, "Password") && base.Remove(key)) {
        _Password = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Periods Separator") && base.Remove(key)) {
        _PeriodsSeparator = ".";
        return true;
      }
      // The four pool settings reset on their own to 60, 100, 1 and 60. Removing only Pool Min
      // Size leaves the other three fields untouched.
      if (0 == _comparer.Compare(key, "Pool Idle Timeout") && base.Remove(key)) {
        _PoolIdleTimeout = 60;
        return true;
      }
      if (0 == _comparer.Compare(key, "Pool Max Size") && base.Remove(key)) {
        _PoolMaxSize = 100;
        return true;
      }
      if (0 == _comparer.Compare(key, "Pool Min Size") && base.Remove(key)) {
        _PoolMinSize = 1;
        return true;
      }
      if (0 == _comparer.Compare(key, "Pool Wait Time") && base.Remove(key)) {
        _PoolWaitTime = 60;
        return true;
      }
      if (0 == _comparer.Compare(key, "Proxy Auth Scheme") && base.Remove(key)) {
        _ProxyAuthScheme = "BASIC";
        return true;
      }
      if (0 == _comparer.Compare(key, "Proxy Auto Detect") && base.Remove(key)) {
        _ProxyAutoDetect = true;
        return true;
      }
      if (0 == _comparer.Compare(key, "Proxy Exceptions") && base.Remove(key)) {
        _ProxyExceptions = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Proxy Password") && base.Remove(key)) {
        _ProxyPassword = "";
        return true;
      }
      // Proxy Port is the only port in this chain with a nonzero integer default, 80; Firewall
      // Port above resets to 0.
      if (0 == _comparer.Compare(key, "Proxy Port") && base.Remove(key)) {
        _ProxyPort = 80;
        return true;
      }
      if (0 == _comparer.Compare(key, "Proxy Server") && base.Remove(key)) {
        _ProxyServer = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Proxy SSL Type") && base.Remove(key)) {
        _ProxySSLType = "AUTO";
        return true;
      }
      if (0 == _comparer.Compare(key, "Proxy User") && base.Remove(key)) {
        _ProxyUser = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Pseudo Columns") && base.Remove(key)) {
        _PseudoColumns = "";
        return true;
      }
      // The value is the string "-1" and not an integer, so the field holds text after removal.
      if (0 == _comparer.Compare(key, "Query Execution Timeout") && base.Remove(key)) {
        _QueryExecutionTimeout = "-1";
        return true;
      }
      if (0 == _comparer.Compare(key, "Query Passthrough") && base.Remove(key)) {
        _QueryPassthrough = false;
        return true;
      }
      if (0 == _comparer.Compare(key, "Readonly") && base.Remove(key)) {
        _Readonly = false;
        return true;
      }
      if (0 == _comparer.Compare(key, "Row Scan Depth") && base.Remove(key)) {
        _RowScanDepth = 100;
        return true;
      }
      // RTK resets to an empty string, like the other plain text settings.
      if (0 == _comparer.Compare(key, "RTK") && base.Remove(key)) {
        _RTK = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Server") && base.Remove(key)) {
        _Server = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "SSL Client Cert") && base.Remove(key)) {
        _SSLClientCert = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "SSL Client Cert Password") && base.Remove(key)) {
        _SSLClientCertPassword = "";
        return true;
      }
      // SSL Client Cert Subject resets to "*" rather than to an empty string, unlike the other
      // certificate fields around it.
      if (0 == _comparer.Compare(key, "SSL Client Cert Subject") && base.Remove(key)) {
        _SSLClientCertSubject = "*";
        return true;
      }
      if (0 == _comparer.Compare(key, "SSL Client Cert Type") && base.Remove(key)) {
        _SSLClientCertType = "USER";
        return true;
      }
      if (0 == _comparer.Compare(key, "SSL Server Cert") && base.Remove(key)) {
        _SSLServerCert = "";
        return true;
      }
      // Strict Comparison resets to "", so an empty string is its default rather than a named
      // choice.
      if (0 == _comparer.Compare(key, "Strict Comparison") && base.Remove(key)) {
        _StrictComparison = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Tables") && base.Remove(key)) {
        _Tables = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Table Support") && base.Remove(key)) {
        _TableSupport = "Full";
        return true;
      }
      if (0 == _comparer.Compare(key, "Timeout") && base.Remove(key)) {
        _Timeout = 60;
        return true;
      }
      if (0 == _comparer.Compare(key, "Transaction Durability") && base.Remove(key)) {
        _TransactionDurability = "Majority";
        return true;
      }
      if (0 == _comparer.Compare(key, "Transaction Timeout") && base.Remove(key)) {
        _TransactionTimeout = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Type Detection Scheme") && base.Remove(key)) {
        _TypeDetectionScheme = "DocType";
        return true;
      }
      if (0 == _comparer.Compare(key, "Update Null Values") && base.Remove(key)) {
        _UpdateNullValues = true;
        return true;
      }
      if (0 == _comparer.Compare(key, "Use Collections For DDL") && base.Remove(key)) {
        _UseCollectionsForDDL = false;
        return true;
      }
      // Use Connection Pooling resets to false. The pool size and timeout fields above are reset
      // only when their own keys are removed.
      if (0 == _comparer.Compare(key, "Use Connection Pooling") && base.Remove(key)) {
        _UseConnectionPooling = false;
        return true;
      }
      if (0 == _comparer.Compare(key, "User") && base.Remove(key)) {
        _User = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Use SSL") && base.Remove(key)) {
        _UseSSL = false;
        return true;
      }
      if (0 == _comparer.Compare(key, "Use Transactions") && base.Remove(key)) {
        _UseTransactions = "Never";
        return true;
      }
      if (0 == _comparer.Compare(key, "Validate JSON Parameters") && base.Remove(key)) {
        _ValidateJSONParameters = true;
        return true;
      }
      if (0 == _comparer.Compare(key, "Verbosity") && base.Remove(key)) {
        _Verbosity = "1";
        return true;
      }
      if (0 == _comparer.Compare(key, "Views") && base.Remove(key)) {
        _Views = "";
        return true;
      }
      if (0 == _comparer.Compare(key, "Web Console Port") && base.Remove(key)) {
        _WebConsolePort = "";
        return true;
      }
      // Reached when no name matched, or when a name matched but base.Remove found nothing to
      // delete. For a key outside this list base.Remove is never called, so any such entry stays
      // in the builder and the caller gets false.
      return false;
    }
  }
}
