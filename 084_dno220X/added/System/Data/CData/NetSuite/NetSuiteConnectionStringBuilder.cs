/*
 * Wraps DbConnectionStringBuilder so each NetSuite connection setting can be read and written as a
 * string property, while keys with no property stay in the string as they are. Every named
 * property reads through Value, which gives an empty string for an absent or null entry, and
 * writes through the base indexer. The Known set of lower-case keys lets UndocumentedProperties
 * pick out the entries that none of those properties covers.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.CData.NetSuite
{
    /// <summary>The connection string of a NetSuite connection: each named property, and the others as they are.</summary>
    public sealed class NetSuiteConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>
        /// Holds the lower-case key of each named property. HashSet's default comparer is ordinal
        /// and case-sensitive, so the entries are stored in lower case and UndocumentedProperties
        /// lowers each key before the lookup; 'ACCOUNTID' and 'AccountId' both match 'accountid'. A
        /// key written any other way, such as 'Account Id' with a space, does not match and is
        /// reported as undocumented. A new named property needs its lower-case key added here as
        /// well, or its entry will show up in UndocumentedProperties.
        /// </summary>
        private static readonly HashSet<string> Known = new HashSet<string>(new[] { "accountid", "accountsupportssuiteanalyticsconnect", "aggregatecolumnmode", "applicationid", "authkey", "authscheme", "authtoken", "autocache", "browsableschemas", "cacheconnection", "cachelocation", "cachemetadata", "cacheprovider", "cachetolerance", "callbackurl", "connectionlifetime", "customfieldpermissions", "firewallpassword", "firewallport", "firewallserver", "firewalltype", "firewalluser", "includechildtables", "includecustomfieldcolumns", "includecustomlisttables", "includecustomrecordtables", "includereferencecolumns", "initiateoauth", "location", "logmodules", "logfile", "maxlogfilecount", "maxlogfilesize", "maxrows", "maximumconcurrentsessions", "netsuitedateformat", "netsuitelongdateformat", "netsuitemetadatafolder", "oauthaccesstoken", "oauthaccesstokensecret", "oauthclientid", "oauthclientsecret", "oauthexpiresin", "oauthrefreshtoken", "oauthsettingslocation", "oauthtokentimestamp", "oauthverifier", "oauthversion", "offline", "other", "pagesize", "password", "poolidletimeout", "poolmaxsize", "poolminsize", "poolwaittime", "proxyauthscheme", "proxyautodetect", "proxyexceptions", "proxypassword", "proxyport", "proxyssltype", "proxyserver", "proxyuser", "pseudocolumns", "rtk", "readonly", "reportdoublesasdecimal", "requestmemorizedtransactions", "roleid", "rowscandepth", "sslservercert", "schema", "scope", "tables", "timeout", "useasyncservices", "useconnectionpooling", "useinternalnamesforcustomizations", "usesimplenames", "useupserts", "user", "usertimezoneoffset", "verbosity", "version", "views", "webservicehost" });

        /// <summary>
        /// Starts with no entries, so every getter returns an empty string and
        /// UndocumentedProperties is empty.
        /// </summary>
        public NetSuiteConnectionStringBuilder() { }

        public NetSuiteConnectionStringBuilder(string connectionString)
        {
            // A null argument becomes an empty string, which the base ConnectionString setter
            // parses as no entries. Setting ConnectionString replaces all entries, and a string
            // the base class cannot parse makes it throw ArgumentException, so a malformed
            // argument fails here.
            ConnectionString = connectionString ?? "";
        }

        /// <summary>
        /// Each named property follows this pattern. The getter goes through Value, so a missing
        /// key reads as an empty string rather than null. The setter goes through the base indexer,
        /// whose key lookup ignores case, so setting AccountId replaces an existing 'accountid=...'
        /// entry instead of adding a second one, and assigning null removes the key. Values are not
        /// checked here: MaxRows set to 'abc' is stored and read back as 'abc'.
        /// </summary>
        public string AccountId { get { return Value("AccountId"); } set { this["AccountId"] = value; } }
        public string AccountSupportsSuiteAnalyticsConnect { get { return Value("AccountSupportsSuiteAnalyticsConnect"); } set { this["AccountSupportsSuiteAnalyticsConnect"] = value; } }
        public string AggregateColumnMode { get { return Value("AggregateColumnMode"); } set { this["AggregateColumnMode"] = value; } }
        public string ApplicationId { get { return Value("ApplicationId"); } set { this["ApplicationId"] = value; } }
        public string AuthKey { get { return Value("AuthKey"); } set { this["AuthKey"] = value; } }
        public string AuthScheme { get { return Value("AuthScheme"); } set { this["AuthScheme"] = value; } }
        public string AuthToken { get { return Value("AuthToken"); } set { this["AuthToken"] = value; } }
        public string AutoCache { get { return Value("AutoCache"); } set { this["AutoCache"] = value; } }
        public string BrowsableSchemas { get { return Value("BrowsableSchemas"); } set { this["BrowsableSchemas"] = value; } }
        public string CacheConnection { get { return Value("CacheConnection"); } set { this["CacheConnection"] = value; } }
        public string CacheLocation { get { return Value("CacheLocation"); } set { this["CacheLocation"] = value; } }
        public string CacheMetadata { get { return Value("CacheMetadata"); } set { this["CacheMetadata"] = value; } }
        public string CacheProvider { get { return Value("CacheProvider"); } set { this["CacheProvider"] = value; } }
        public string CacheTolerance { get { return Value("CacheTolerance"); } set { this["CacheTolerance"] = value; } }
        public string CallbackURL { get { return Value("CallbackURL"); } set { this["CallbackURL"] = value; } }
        /// <summary>
        /// The key is spelled ConnectionLifeTime here. The base builder ignores case, so an entry
        /// written as 'ConnectionLifetime' is also read and replaced by this property.
        /// </summary>
        public string ConnectionLifeTime { get { return Value("ConnectionLifeTime"); } set { this["ConnectionLifeTime"] = value; } }
        public string CustomFieldPermissions { get { return Value("CustomFieldPermissions"); } set { this["CustomFieldPermissions"] = value; } }
        public string FirewallPassword { get { return Value("FirewallPassword"); } set { this["FirewallPassword"] = value; } }
        public string FirewallPort { get { return Value("FirewallPort"); } set { this["FirewallPort"] = value; } }
        public string FirewallServer { get { return Value("FirewallServer"); } set { this["FirewallServer"] = value; } }
        public string FirewallType { get { return Value("FirewallType"); } set { this["FirewallType"] = value; } }
        public string FirewallUser { get { return Value("FirewallUser"); } set { this["FirewallUser"] = value; } }
        public string IncludeChildTables { get { return Value("IncludeChildTables"); } set { this["IncludeChildTables"] = value; } }
        public string IncludeCustomFieldColumns { get { return Value("IncludeCustomFieldColumns"); } set { this["IncludeCustomFieldColumns"] = value; } }
        public string IncludeCustomListTables { get { return Value("IncludeCustomListTables"); } set { this["IncludeCustomListTables"] = value; } }
        public string IncludeCustomRecordTables { get { return Value("IncludeCustomRecordTables"); } set { this["IncludeCustomRecordTables"] = value; } }
        public string IncludeReferenceColumns { get { return Value("IncludeReferenceColumns"); } set { this["IncludeReferenceColumns"] = value; } }
        public string InitiateOAuth { get { return Value("InitiateOAuth"); } set { this["InitiateOAuth"] = value; } }
        public string Location { get { return Value("Location"); } set { this["Location"] = value; } }
        public string LogModules { get { return Value("LogModules"); } set { this["LogModules"] = value; } }
        public string Logfile { get { return Value("Logfile"); } set { this["Logfile"] = value; } }
        public string MaxLogFileCount { get { return Value("MaxLogFileCount"); } set { this["MaxLogFileCount"] = value; } }
        public string MaxLogFileSize { get { return Value("MaxLogFileSize"); } set { this["MaxLogFileSize"] = value; } }
        public string MaxRows { get { return Value("MaxRows"); } set { this["MaxRows"] = value; } }
        public string MaximumConcurrentSessions { get { return Value("MaximumConcurrentSessions"); } set { this["MaximumConcurrentSessions"] = value; } }
        /// <summary>
        /// Netsuite is spelled with a lower-case s here. Because the key lookup ignores case,
        /// 'NetSuiteDateFormat=...' in a connection string is also read by this property.
        /// </summary>
        public string NetsuiteDateFormat { get { return Value("NetsuiteDateFormat"); } set { this["NetsuiteDateFormat"] = value; } }
        public string NetsuiteLongDateFormat { get { return Value("NetsuiteLongDateFormat"); } set { this["NetsuiteLongDateFormat"] = value; } }
        public string NetsuiteMetadataFolder { get { return Value("NetsuiteMetadataFolder"); } set { this["NetsuiteMetadataFolder"] = value; } }
        public string OAuthAccessToken { get { return Value("OAuthAccessToken"); } set { this["OAuthAccessToken"] = value; } }
        public string OAuthAccessTokenSecret { get { return Value("OAuthAccessTokenSecret"); } set { this["OAuthAccessTokenSecret"] = value; } }
        public string OAuthClientId { get { return Value("OAuthClientId"); } set { this["OAuthClientId"] = value; } }
        public string OAuthClientSecret { get { return Value("OAuthClientSecret"); } set { this["OAuthClientSecret"] = value; } }
        public string OAuthExpiresIn { get { return Value("OAuthExpiresIn"); } set { this["OAuthExpiresIn"] = value; } }
        public string OAuthRefreshToken { get { return Value("OAuthRefreshToken"); } set { this["OAuthRefreshToken"] = value; } }
        public string OAuthSettingsLocation { get { return Value("OAuthSettingsLocation"); } set { this["OAuthSettingsLocation"] = value; } }
        public string OAuthTokenTimestamp { get { return Value("OAuthTokenTimestamp"); } set { this["OAuthTokenTimestamp"] = value; } }
        public string OAuthVerifier { get { return Value("OAuthVerifier"); } set { this["OAuthVerifier"] = value; } }
        public string OAuthVersion { get { return Value("OAuthVersion"); } set { this["OAuthVersion"] = value; } }
        public string Offline { get { return Value("Offline"); } set { this["Offline"] = value; } }
        /// <summary>
        /// Other is a named property like the rest, so an 'Other' entry is never listed by
        /// UndocumentedProperties. Its whole value comes back as one string.
        /// </summary>
        public string Other { get { return Value("Other"); } set { this["Other"] = value; } }
        public string Pagesize { get { return Value("Pagesize"); } set { this["Pagesize"] = value; } }
        public string Password { get { return Value("Password"); } set { this["Password"] = value; } }
        public string PoolIdleTimeout { get { return Value("PoolIdleTimeout"); } set { this["PoolIdleTimeout"] = value; } }
        public string PoolMaxSize { get { return Value("PoolMaxSize"); } set { this["PoolMaxSize"] = value; } }
        public string PoolMinSize { get { return Value("PoolMinSize"); } set { this["PoolMinSize"] = value; } }
        public string PoolWaitTime { get { return Value("PoolWaitTime"); } set { this["PoolWaitTime"] = value; } }
        public string ProxyAuthScheme { get { return Value("ProxyAuthScheme"); } set { this["ProxyAuthScheme"] = value; } }
        public string ProxyAutoDetect { get { return Value("ProxyAutoDetect"); } set { this["ProxyAutoDetect"] = value; } }
        public string ProxyExceptions { get { return Value("ProxyExceptions"); } set { this["ProxyExceptions"] = value; } }
        public string ProxyPassword { get { return Value("ProxyPassword"); } set { this["ProxyPassword"] = value; } }
        public string ProxyPort { get { return Value("ProxyPort"); } set { this["ProxyPort"] = value; } }
        public string ProxySSLType { get { return Value("ProxySSLType"); } set { this["ProxySSLType"] = value; } }
        public string ProxyServer { get { return Value("ProxyServer"); } set { this["ProxyServer"] = value; } }
        public string ProxyUser { get { return Value("ProxyUser"); } set { this["ProxyUser"] = value; } }
        public string PseudoColumns { get { return Value("PseudoColumns"); } set { this["PseudoColumns"] = value; } }
        public string RTK { get { return Value("RTK"); } set { this["RTK"] = value; } }
        public string Readonly { get { return Value("Readonly"); } set { this["Readonly"] = value; } }
        public string ReportDoublesAsDecimal { get { return Value("ReportDoublesAsDecimal"); } set { this["ReportDoublesAsDecimal"] = value; } }
        public string RequestMemorizedTransactions { get { return Value("RequestMemorizedTransactions"); } set { this["RequestMemorizedTransactions"] = value; } }
        public string RoleId { get { return Value("RoleId"); } set { this["RoleId"] = value; } }
        public string RowScanDepth { get { return Value("RowScanDepth"); } set { this["RowScanDepth"] = value; } }
        public string SSLServerCert { get { return Value("SSLServerCert"); } set { this["SSLServerCert"] = value; } }
        public string Schema { get { return Value("Schema"); } set { this["Schema"] = value; } }
        public string Scope { get { return Value("Scope"); } set { this["Scope"] = value; } }
        public string Tables { get { return Value("Tables"); } set { this["Tables"] = value; } }
        public string Timeout { get { return Value("Timeout"); } set { this["Timeout"] = value; } }
        public string UseAsyncServices { get { return Value("UseAsyncServices"); } set { this["UseAsyncServices"] = value; } }
        public string UseConnectionPooling { get { return Value("UseConnectionPooling"); } set { this["UseConnectionPooling"] = value; } }
        public string UseInternalNamesForCustomizations { get { return Value("UseInternalNamesForCustomizations"); } set { this["UseInternalNamesForCustomizations"] = value; } }
        public string UseSimpleNames { get { return Value("UseSimpleNames"); } set { this["UseSimpleNames"] = value; } }
        public string UseUpserts { get { return Value("UseUpserts"); } set { this["UseUpserts"] = value; } }
        public string User { get { return Value("User"); } set { this["User"] = value; } }
        public string UserTimezoneOffset { get { return Value("UserTimezoneOffset"); } set { this["UserTimezoneOffset"] = value; } }
        public string Verbosity { get { return Value("Verbosity"); } set { this["Verbosity"] = value; } }
        public string Version { get { return Value("Version"); } set { this["Version"] = value; } }
        public string Views { get { return Value("Views"); } set { this["Views"] = value; } }
        public string WebServiceHost { get { return Value("WebServiceHost"); } set { this["WebServiceHost"] = value; } }

        /// <summary>The entries of the connection string that no named property has.</summary>
        public IEnumerable<KeyValuePair<string, string>> UndocumentedProperties
        {
            // Builds a new list on each read, so the caller gets a snapshot. Later changes to the
            // builder do not alter a list already returned, and setting properties while walking
            // that list does not touch the base collection.
            get
            {
                List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
                // Walks the base builder's Keys in the order the base returns them. For
                // 'AccountId=12;Foo=bar', 'accountid' is in Known and is skipped, while Foo is
                // not, so the result holds one pair: the Foo key with 'bar'.
                foreach (string key in Keys)
                {
                    // The value is read through Value, so an entry whose value is null comes back
                    // as an empty string, the same as the named getters return.
                    if (!Known.Contains(key.ToLowerInvariant())) result.Add(new KeyValuePair<string, string>(key, Value(key)));
                }
                return result;
            }
        }

        /// <summary>
        /// Shared reader for every named property and for UndocumentedProperties. TryGetValue on
        /// the base builder matches the key whatever its case. A missing key and a null value both
        /// give an empty string, so a caller cannot tell an absent setting from one set to empty.
        /// Any other value is turned into text with ToString.
        /// </summary>
        private string Value(string name)
        {
            object value;
            return TryGetValue(name, out value) && value != null ? value.ToString() : "";
        }
    }
}
