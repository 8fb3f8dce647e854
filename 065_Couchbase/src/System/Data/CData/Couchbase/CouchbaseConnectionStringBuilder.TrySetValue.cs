/*
 * Maps one connection-string key and value onto the matching typed property of the Couchbase
 * connection string builder. The key is first normalized by stripping all whitespace and
 * lowercasing it. It is then compared in turn against a fixed set of lowercase names, and the
 * value is converted to the property's type. Keys that match none of these but appear in
 * ProviderUndocumentedPropertyList are kept as strings in the UndocumentedProperties dictionary.
 * Any other key makes the method return false without changing state.
 */
using System;

namespace System.Data.CData.Couchbase {
  public partial class CouchbaseConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {
    /// <summary>
    /// Returns true when the key was recognized and stored, and false when it matched nothing. A
    /// null key fails at the regex call before any comparison. Conversion failures are thrown as
    /// exceptions, and the property is then left unchanged.
    /// </summary>
    private bool TrySetValue(string key, object value) {
      // Normalization lets user spellings collapse onto one literal. For example, "Max Rows",
      // "maxrows" and "MAX\tROWS" all become "maxrows". Every literal below is therefore written
      // lowercase with no spaces. A literal containing a space or uppercase letter would never
      // match a normalized key. The first matching branch wins and returns at once.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      // Boolean entries go through Convert.ToBoolean. A string must read "true" or "false", in any
      // case, or a FormatException is thrown; "yes" or "1" as text both throw. A null value yields
      // false, and a nonzero number yields true.
      if (0 == _comparer.Compare(key, "allowjsonparameters")) { AllowJSONParameters = Convert.ToBoolean(value); return true; }
      // String-typed entries, including several with port-like names, are stored as text with no
      // range or format check here. A null value becomes an empty string through
      // Convert.ToString(object).
      if (0 == _comparer.Compare(key, "analyticsport")) { AnalyticsPort = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "authscheme")) { AuthScheme = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "autocache")) { AutoCache = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "browsableschemas")) { BrowsableSchemas = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "cacheconnection")) { CacheConnection = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "cachelocation")) { CacheLocation = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "cachemetadata")) { CacheMetadata = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "cacheprovider")) { CacheProvider = Convert.ToString(value); return true; }
      // Integer entries go through Convert.ToInt32. "30" gives 30, and a null value gives 0.
      // Non-numeric text such as "abc" throws FormatException, and "3000000000" throws
      // OverflowException. A double is rounded to the nearest even integer on a tie, so 2.5 gives
      // 2 and 3.5 gives 4.
      if (0 == _comparer.Compare(key, "cachetolerance")) { CacheTolerance = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "childseparator")) { ChildSeparator = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "connectionlifetime")) { ConnectionLifeTime = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "connectionmode")) { ConnectionMode = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "couchbaseservice")) { CouchbaseService = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "createtableramquota")) { CreateTableRamQuota = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "credentialsfile")) { CredentialsFile = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "dataverse")) { Dataverse = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "dataverseseparator")) { DataverseSeparator = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "dnsserver")) { DNSServer = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "exposettl")) { ExposeTTL = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "firewallpassword")) { FirewallPassword = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "firewallport")) { FirewallPort = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "firewallserver")) { FirewallServer = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "firewalltype")) { FirewallType = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "firewalluser")) { FirewallUser = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "flattenarrays")) { FlattenArrays = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "flattenobjects")) { FlattenObjects = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "flavorseparator")) { FlavorSeparator = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "flexibleschemas")) { FlexibleSchemas = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "generateschemafiles")) { GenerateSchemaFiles = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "ignorechildaggregates")) { IgnoreChildAggregates = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "infernumsamplevalues")) { InferNumSampleValues = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "infersamplesize")) { InferSampleSize = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "infersimilaritymetric")) { InferSimilarityMetric = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "insertnullvalues")) { InsertNullValues = Convert.ToBoolean(value); return true; }
      // "location" is compared as a whole normalized key, so it does not collide with
      // "cachelocation" above. Each comparison checks the full string rather than a prefix.
      if (0 == _comparer.Compare(key, "location")) { Location = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "logfile")) { Logfile = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "logmodules")) { LogModules = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "maxlogfilecount")) { MaxLogFileCount = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "maxlogfilesize")) { MaxLogFileSize = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "maxrows")) { MaxRows = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "n1qlport")) { N1QLPort = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "newchildjoinsmode")) { NewChildJoinsMode = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "numericstrings")) { NumericStrings = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "offline")) { Offline = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "other")) { Other = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "pagesize")) { Pagesize = Convert.ToInt32(value); return true; }
      // Credential values such as this one are stored exactly as converted. They are not altered
      // or checked by this method.
      if (0 == _comparer.Compare(key, "password")) { Password = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "periodsseparator")) { PeriodsSeparator = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "poolidletimeout")) { PoolIdleTimeout = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "poolmaxsize")) { PoolMaxSize = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "poolminsize")) { PoolMinSize = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "poolwaittime")) { PoolWaitTime = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "proxyauthscheme")) { ProxyAuthScheme = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "proxyautodetect")) { ProxyAutoDetect = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "proxyexceptions")) { ProxyExceptions = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "proxypassword")) { ProxyPassword = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "proxyport")) { ProxyPort = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "proxyserver")) { ProxyServer = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "proxyssltype")) { ProxySSLType = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "proxyuser")) { ProxyUser = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "pseudocolumns")) { PseudoColumns = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "queryexecutiontimeout")) { QueryExecutionTimeout = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "querypassthrough")) { QueryPassthrough = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "readonly")) { Readonly = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "rowscandepth")) { RowScanDepth = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "rtk")) { RTK = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "server")) { Server = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "sslclientcert")) { SSLClientCert = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "sslclientcertpassword")) { SSLClientCertPassword = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "sslclientcertsubject")) { SSLClientCertSubject = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "sslclientcerttype")) { SSLClientCertType = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "sslservercert")) { SSLServerCert = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "strictcomparison")) { StrictComparison = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "tables")) { Tables = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "tablesupport")) { TableSupport = Convert.ToString(value); return true; }
      // Timeout is integer-typed, unlike QueryExecutionTimeout and TransactionTimeout above, which
      // are kept as strings. The same wording in the key can therefore need a different value
      // format.
      if (0 == _comparer.Compare(key, "timeout")) { Timeout = Convert.ToInt32(value); return true; }
      if (0 == _comparer.Compare(key, "transactiondurability")) { TransactionDurability = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "transactiontimeout")) { TransactionTimeout = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "typedetectionscheme")) { TypeDetectionScheme = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "updatenullvalues")) { UpdateNullValues = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "usecollectionsforddl")) { UseCollectionsForDDL = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "useconnectionpooling")) { UseConnectionPooling = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "user")) { User = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "usessl")) { UseSSL = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "usetransactions")) { UseTransactions = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "validatejsonparameters")) { ValidateJSONParameters = Convert.ToBoolean(value); return true; }
      if (0 == _comparer.Compare(key, "verbosity")) { Verbosity = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "views")) { Views = Convert.ToString(value); return true; }
      if (0 == _comparer.Compare(key, "webconsoleport")) { WebConsolePort = Convert.ToString(value); return true; }
      // This is the fallback for keys without a dedicated property. It is reached only after every
      // named key has been ruled out, so a key that is both named above and in the list always
      // goes to its property. The entry is stored under the normalized key, and its value is
      // always a string. A repeated key overwrites the earlier value instead of throwing on a
      // duplicate Add.
      if (ProviderUndocumentedPropertyList.Contains(key)) { if (UndocumentedProperties.ContainsKey(key)) { UndocumentedProperties[key] = Convert.ToString(value); } else { UndocumentedProperties.Add(key, Convert.ToString(value)); } return true; }
      // An unknown key reaches here with no property or dictionary change. The caller decides what
      // a false result means.
      return false;
    }

    /// <summary>
    /// The regex is shared by all instances because it is static. "\s+" matches runs of any
    /// whitespace, including tabs and newlines, and each run is replaced with nothing rather than a
    /// single space. As a result, interior spaces vanish too: "Use SSL" becomes "usessl".
    /// </summary>
    private static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\s+");
  }
}
