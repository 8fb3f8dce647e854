/*
 * Holds the Couchbase connection settings as typed, annotated properties on a
 * DbConnectionStringBuilder subclass, for code and for property-grid hosts. Each property keeps
 * its value in a private backing field. Each setter writes that field and then calls SetValue with
 * a keyword identical to the property's DisplayName text, so the field and the keyword store
 * change together when a property is assigned. Getters read only the field. The string indexer
 * takes a separate route through TryGetValue and TrySetValue, and throws the exception built by
 * InvalidKeyword when either reports false.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using System.Linq;

namespace System.Data.CData.Couchbase {
    public partial class CouchbaseConnectionStringBuilder : DbConnectionStringBuilder {
      /// <summary>
      /// Every property below follows this shape: the setter assigns the backing field first, then
      /// calls SetValue with a keyword spelled exactly like the DisplayName, here "Numeric
      /// Strings". A new property should keep that keyword and its DisplayName identical to match
      /// the rest.
      /// </summary>
      [Category("Schema")]
      [DisplayName("Numeric Strings")]
      [Description("Whether to allow string values to be treated as numbers.")]
      [DefaultValue(true)]
      [RefreshProperties(RefreshProperties.All)]
      public bool NumericStrings {
        // Returns the backing field only. The keyword store written by SetValue is not consulted
        // here, so this getter reflects the field and not the stored keyword entry.
        get {
          var value = _NumericStrings;
          return value;
        }

        set {
          _NumericStrings = value;
          SetValue("Numeric Strings", value);
        }
      }

      /// <summary>
      /// DefaultValue(false) is component-model metadata for designers. It does not assign
      /// _Offline, so the field's starting value is whatever the field itself is initialized to.
      /// </summary>
      [Category("Caching")]
      [DisplayName("Offline")]
      [DefaultValue(false)]
      [RefreshProperties(RefreshProperties.All)]
      [Description("Use offline mode to get the data from the cache instead of the live source.")]
      public bool Offline {
        get {
          var value = _Offline;
          return value;
        }

        set {
          _Offline = value;
          SetValue("Offline", value);
        }
      }

      /// <summary>
      /// An empty Category string appears here and on many properties below. It places them in a
      /// category with an empty name rather than in one of the named groups such as Schema, Proxy
      /// or SSL.
      /// </summary>
      [DisplayName("Other")]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue("")]
      [Category("")]
      [Description("These hidden properties are used only in specific use cases.")]
      public string Other {
        get {
          var value = _Other;
          return value;
        }

        // The string goes to SetValue unchanged. No splitting, trimming or validation of its
        // contents happens in this setter.
        set {
          _Other = value;
          SetValue("Other", value);
        }
      }

      /// <summary>
      /// Typed as int, so only integers can be assigned. There is no range check here, so zero or a
      /// negative page size reaches SetValue as given.
      /// </summary>
      [Category("")]
      [DisplayName("Pagesize")]
      [RefreshProperties(RefreshProperties.All)]
      [Description("The maximum number of results to return per page from Couchbase.")]
      [DefaultValue(1000)]
      public int Pagesize {
        get {
          var value = _Pagesize;
          return value;
        }

        set {
          _Pagesize = value;
          SetValue("Pagesize", value);
        }
      }

      /// <summary>
      /// PasswordPropertyText(true) only makes property grids mask the value on screen. The setter
      /// still stores the plain string in _Password and hands it to SetValue.
      /// </summary>
      [CData.Couchbase.CouchbaseConnectionStringBuilder.MyBrowsable]
      [RefreshProperties(RefreshProperties.All)]
      [Description("The password used to authenticate the user.")]
      [Category("Authentication")]
      [DisplayName("Password")]
      [PasswordPropertyText(true)]
      [DefaultValue("")]
      public string Password {
        get {
          var value = _Password;
          return value;
        }

        set {
          _Password = value;
          SetValue("Password", value);
        }
      }

      /// <summary>
      /// Kept as a string rather than a char, so a multi-character separator is stored exactly as
      /// typed. The designer default is a single period.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue(".")]
      [Description("The character or characters used to denote hierarchy.")]
      [Category("")]
      [DisplayName("Periods Separator")]
      public string PeriodsSeparator {
        get {
          var value = _PeriodsSeparator;
          return value;
        }

        set {
          _PeriodsSeparator = value;
          SetValue("Periods Separator", value);
        }
      }

      /// <summary>
      /// The pool properties (Pool Idle Timeout, Pool Max Size, Pool Min Size, Pool Wait Time) are
      /// independent ints with no cross-checks in their setters. For example, PoolMinSize = 200
      /// with PoolMaxSize = 100 is accepted by both.
      /// </summary>
      [DisplayName("Pool Idle Timeout")]
      [RefreshProperties(RefreshProperties.All)]
      [Category("")]
      [DefaultValue(60)]
      [Description("The allowed idle time for a connection before it is closed.")]
      public int PoolIdleTimeout {
        get {
          var value = _PoolIdleTimeout;
          return value;
        }

        set {
          _PoolIdleTimeout = value;
          SetValue("Pool Idle Timeout", value);
        }
      }

      /// <summary>
      /// Its designer default of 100 pairs with PoolMinSize's default of 1. Nothing in this file
      /// keeps the minimum at or below the maximum.
      /// </summary>
      [DisplayName("Pool Max Size")]
      [Description("The maximum connections in the pool.")]
      [DefaultValue(100)]
      [Category("")]
      [RefreshProperties(RefreshProperties.All)]
      public int PoolMaxSize {
        get {
          var value = _PoolMaxSize;
          return value;
        }

        set {
          _PoolMaxSize = value;
          SetValue("Pool Max Size", value);
        }
      }

      /// <summary>
      /// An int stored and forwarded as is. Its setter does not compare it against PoolMaxSize.
      /// </summary>
      [DefaultValue(1)]
      [RefreshProperties(RefreshProperties.All)]
      [Category("")]
      [DisplayName("Pool Min Size")]
      [Description("The minimum number of connections in the pool.")]
      public int PoolMinSize {
        get {
          var value = _PoolMinSize;
          return value;
        }

        set {
          _PoolMinSize = value;
          SetValue("Pool Min Size", value);
        }
      }

      /// <summary>
      /// Like PoolIdleTimeout, this is an int with a designer default of 60. The setter does not
      /// check sign or units.
      /// </summary>
      [DisplayName("Pool Wait Time")]
      [RefreshProperties(RefreshProperties.All)]
      [Category("")]
      [DefaultValue(60)]
      [Description("The max seconds to wait for an available connection.")]
      public int PoolWaitTime {
        get {
          var value = _PoolWaitTime;
          return value;
        }

        set {
          _PoolWaitTime = value;
          SetValue("Pool Wait Time", value);
        }
      }

      /// <summary>
      /// Carries CouchbaseConnectionStringBuilderConverter and a CandidateValue list of six names.
      /// The setter itself accepts any string, so a value outside that list is still stored and
      /// forwarded to SetValue.
      /// </summary>
      [DisplayName("Proxy Auth Scheme")]
			[TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
      [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
      [Category("Proxy")]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue("BASIC")]
      [Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
      public string ProxyAuthScheme {
        get {
          var value = _ProxyAuthScheme;
          return value;
        }

        set {
          _ProxyAuthScheme = value;
          SetValue("Proxy Auth Scheme", value);
        }
      }

      /// <summary>
      /// The designer default is true. Changing this flag does not clear or alter ProxyServer,
      /// ProxyPort or the other proxy properties, because each is stored independently.
      /// </summary>
      [Category("Proxy")]
      [RefreshProperties(RefreshProperties.All)]
      [Description(@"This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
      [DisplayName("Proxy Auto Detect")]
      [DefaultValue(true)]
      public bool ProxyAutoDetect {
        get {
          var value = _ProxyAutoDetect;
          return value;
        }

        set {
          _ProxyAutoDetect = value;
          SetValue("Proxy Auto Detect", value);
        }
      }

      /// <summary>
      /// Held as one semicolon-joined string, for example "hostA;hostB". It is not split into
      /// separate entries by this property.
      /// </summary>
      [DisplayName("Proxy Exceptions")]
      [Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
      [DefaultValue("")]
      [Category("Proxy")]
      [RefreshProperties(RefreshProperties.All)]
      public string ProxyExceptions {
        get {
          var value = _ProxyExceptions;
          return value;
        }

        set {
          _ProxyExceptions = value;
          SetValue("Proxy Exceptions", value);
        }
      }

      /// <summary>
      /// Masked in property grids like Password. The value itself is stored and forwarded
      /// unchanged.
      /// </summary>
      [DisplayName("Proxy Password")]
      [RefreshProperties(RefreshProperties.All)]
      [PasswordPropertyText(true)]
      [DefaultValue("")]
      [Description("A password to be used to authenticate to the ProxyServer proxy.")]
      [Category("Proxy")]
      public string ProxyPassword {
        get {
          var value = _ProxyPassword;
          return value;
        }

        set {
          _ProxyPassword = value;
          SetValue("Proxy Password", value);
        }
      }

      /// <summary>
      /// An int with a designer default of 80. This setter does not check that the value lies
      /// within the TCP port range of 0 to 65535.
      /// </summary>
      [DisplayName("Proxy Port")]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue(80)]
      [Category("Proxy")]
      [Description("The TCP port the ProxyServer proxy is running on.")]
      public int ProxyPort {
        get {
          var value = _ProxyPort;
          return value;
        }

        set {
          _ProxyPort = value;
          SetValue("Proxy Port", value);
        }
      }

      /// <summary>
      /// A free-text string. Host-name or address format is not validated by this setter.
      /// </summary>
      [DisplayName("Proxy Server")]
      [RefreshProperties(RefreshProperties.All)]
      [Category("Proxy")]
      [Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
      [DefaultValue("")]
      public string ProxyServer {
        get {
          var value = _ProxyServer;
          return value;
        }

        set {
          _ProxyServer = value;
          SetValue("Proxy Server", value);
        }
      }

      /// <summary>
      /// Four candidate values are attached alongside the custom converter. As with
      /// ProxyAuthScheme, the setter stores whatever string it receives.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
			[TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
      [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
      [DisplayName("Proxy SSL Type")]
      [DefaultValue("AUTO")]
      [Description("The SSL type to use when connecting to the ProxyServer proxy.")]
      [Category("Proxy")]
      public string ProxySSLType {
        get {
          var value = _ProxySSLType;
          return value;
        }

        set {
          _ProxySSLType = value;
          SetValue("Proxy SSL Type", value);
        }
      }

      /// <summary>
      /// ProxyUser, ProxyPassword and ProxyAuthScheme are three separate fields. Setting one never
      /// touches the others.
      /// </summary>
      [DisplayName("Proxy User")]
      [DefaultValue("")]
      [Category("Proxy")]
      [RefreshProperties(RefreshProperties.All)]
      [Description("A user name to be used to authenticate to the ProxyServer proxy.")]
      public string ProxyUser {
        get {
          var value = _ProxyUser;
          return value;
        }

        set {
          _ProxyUser = value;
          SetValue("Proxy User", value);
        }
      }

      /// <summary>
      /// Kept as free text. Any parsing of its contents happens outside this property.
      /// </summary>
      [DisplayName("Pseudo Columns")]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue("")]
      [Category("")]
      [Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
      public string PseudoColumns {
        get {
          var value = _PseudoColumns;
          return value;
        }

        set {
          _PseudoColumns = value;
          SetValue("Pseudo Columns", value);
        }
      }

      /// <summary>
      /// A numeric-looking setting typed as a string, with designer default "-1". Because it is a
      /// string, text such as "abc" is accepted and forwarded to SetValue without parsing.
      /// </summary>
      [DisplayName("Query Execution Timeout")]
      [RefreshProperties(RefreshProperties.All)]
      [Category("")]
      [Description("This sets the server-side timeout for the query, which governs how long Couchbase will execute the query before returning a timeout error.")]
      [DefaultValue("-1")]
      public string QueryExecutionTimeout {
        get {
          var value = _QueryExecutionTimeout;
          return value;
        }

        set {
          _QueryExecutionTimeout = value;
          SetValue("Query Execution Timeout", value);
        }
      }

      /// <summary>
      /// A plain bool. The setter only records the flag and forwards it.
      /// </summary>
      [DisplayName("Query Passthrough")]
      [DefaultValue(false)]
      [Category("")]
      [RefreshProperties(RefreshProperties.All)]
      [Description("This option passes the query to the Couchbase server as is.")]
      public bool QueryPassthrough {
        get {
          var value = _QueryPassthrough;
          return value;
        }

        set {
          _QueryPassthrough = value;
          SetValue("Query Passthrough", value);
        }
      }

      /// <summary>
      /// The flag is only recorded here, and this builder enforces nothing with it. Any effect
      /// comes from code that reads the stored value.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue(false)]
      [DisplayName("Readonly")]
      [Description("You can use this property to enforce read-only access to Couchbase from the provider.")]
      [Category("")]
      public bool Readonly {
        get {
          var value = _Readonly;
          return value;
        }

        set {
          _Readonly = value;
          SetValue("Readonly", value);
        }
      }

      /// <summary>
      /// An int with a designer default of 100. A zero or negative depth is not rejected by this
      /// setter.
      /// </summary>
      [DefaultValue(100)]
      [Category("")]
      [DisplayName("Row Scan Depth")]
      [Description("The maximum number of rows to scan to look for the columns available in a table.")]
      [RefreshProperties(RefreshProperties.All)]
      public int RowScanDepth {
        get {
          var value = _RowScanDepth;
          return value;
        }

        set {
          _RowScanDepth = value;
          SetValue("Row Scan Depth", value);
        }
      }

      /// <summary>
      /// Stored and forwarded under the keyword "RTK" in the same way as the other strings, with no
      /// transformation.
      /// </summary>
      [DefaultValue("")]
      [RefreshProperties(RefreshProperties.All)]
      [Description("The runtime key used for licensing.")]
      [Category("")]
      [DisplayName("RTK")]
      public string RTK {
        get {
          var value = _RTK;
          return value;
        }

        set {
          _RTK = value;
          SetValue("RTK", value);
        }
      }

      /// <summary>
      /// Kept as a single string. Any list format inside it is not split or validated by this
      /// property.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue("")]
      [Description("The address of the Couchbase server or servers to which you are connecting.")]
      [CData.Couchbase.CouchbaseConnectionStringBuilder.MyBrowsable]
      [DisplayName("Server")]
      [Category("Authentication")]
      public string Server {
        get {
          var value = _Server;
          return value;
        }

        set {
          _Server = value;
          SetValue("Server", value);
        }
      }

      /// <summary>
      /// The Editor attribute makes property grids open the multi-line string editor, so
      /// certificate text spanning several lines can be entered. It still flows through as one
      /// string.
      /// </summary>
      [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
      [DefaultValue("")]
      [Description("The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).")]
      [Category("SSL")]
      [RefreshProperties(RefreshProperties.All)]
      [DisplayName("SSL Client Cert")]
      public string SSLClientCert {
        get {
          var value = _SSLClientCert;
          return value;
        }

        set {
          _SSLClientCert = value;
          SetValue("SSL Client Cert", value);
        }
      }

      /// <summary>
      /// Masked in property grids. Like the other password properties, it is stored and forwarded
      /// as plain text.
      /// </summary>
      [PasswordPropertyText(true)]
      [DefaultValue("")]
      [Description("The password for the TLS/SSL client certificate.")]
      [DisplayName("SSL Client Cert Password")]
      [RefreshProperties(RefreshProperties.All)]
      [Category("SSL")]
      public string SSLClientCertPassword {
        get {
          var value = _SSLClientCertPassword;
          return value;
        }

        set {
          _SSLClientCertPassword = value;
          SetValue("SSL Client Cert Password", value);
        }
      }

      /// <summary>
      /// The designer default is the single character "*". The setter does no pattern handling on
      /// the value.
      /// </summary>
      [DefaultValue("*")]
      [RefreshProperties(RefreshProperties.All)]
      [DisplayName("SSL Client Cert Subject")]
      [Description("The subject of the TLS/SSL client certificate.")]
      [Category("SSL")]
      public string SSLClientCertSubject {
        get {
          var value = _SSLClientCertSubject;
          return value;
        }

        set {
          _SSLClientCertSubject = value;
          SetValue("SSL Client Cert Subject", value);
        }
      }

      /// <summary>
      /// The CandidateValue list here has sixteen entries for the converter to work with. The
      /// setter does not check membership, so any string is stored.
      /// </summary>
      [TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
      [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB")]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue("USER")]
      [Description("The type of key store containing the TLS/SSL client certificate.")]
      [DisplayName("SSL Client Cert Type")]
      [Category("SSL")]
      public string SSLClientCertType {
        get {
          var value = _SSLClientCertType;
          return value;
        }

        set {
          _SSLClientCertType = value;
          SetValue("SSL Client Cert Type", value);
        }
      }

      /// <summary>
      /// Uses the same multi-line editor as SSLClientCert, so pasted multi-line certificate text is
      /// kept whole in one string.
      /// </summary>
      [DisplayName("SSL Server Cert")]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue("")]
      [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
      [Category("SSL")]
      [Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
      public string SSLServerCert {
        get {
          var value = _SSLServerCert;
          return value;
        }

        set {
          _SSLServerCert = value;
          SetValue("SSL Server Cert", value);
        }
      }

      /// <summary>
      /// A comma-separated list kept as one string, so "date,number" is stored verbatim. Splitting
      /// and checking the items is not done here.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [DisplayName("Strict Comparison")]
      [Category("")]
      [Description("Adjusts how precisely to translate filters on SQL input queries into Couchbase queries. This can be set to a comma-separated list of values, where each value can be one of: date, number, boolean, or string.")]
      [DefaultValue("")]
      public string StrictComparison {
        get {
          var value = _StrictComparison;
          return value;
        }

        set {
          _StrictComparison = value;
          SetValue("Strict Comparison", value);
        }
      }

      /// <summary>
      /// Like StrictComparison, the comma-separated list is stored as one string, for example
      /// "TableA,TableB". An empty string is the designer default.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [DisplayName("Tables")]
      [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
      [DefaultValue("")]
      [Category("Schema")]
      public string Tables {
        get {
          var value = _Tables;
          return value;
        }

        set {
          _Tables = value;
          SetValue("Tables", value);
        }
      }

			/// <summary>
			/// Three candidates are attached with the custom converter, and "Full" is the designer
			/// default. Other strings are still accepted by the setter.
			/// </summary>
			[TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
      [DefaultValue("Full")]
      [RefreshProperties(RefreshProperties.All)]
      [Description("How much effort the provider will put into discovering tables on the Couchbase server.")]
      [CandidateValue("Full,Basic,None")]
      [Category("Schema")]
      [DisplayName("Table Support")]
      public string TableSupport {
        get {
          var value = _TableSupport;
          return value;
        }

        set {
          _TableSupport = value;
          SetValue("Table Support", value);
        }
      }

      /// <summary>
      /// An int, unlike QueryExecutionTimeout and TransactionTimeout, which are strings. Its
      /// designer default is 60.
      /// </summary>
      [DefaultValue(60)]
      [RefreshProperties(RefreshProperties.All)]
      [Category("")]
      [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
      [DisplayName("Timeout")]
      public int Timeout {
        get {
          var value = _Timeout;
          return value;
        }

        set {
          _Timeout = value;
          SetValue("Timeout", value);
        }
      }

      /// <summary>
      /// Four candidates are attached with the converter, and "Majority" is the designer default.
      /// The setter does not compare the value against UseTransactions.
      /// </summary>
      [CandidateValue("None,Majority,MajorityAndPersistActive,PersistToMajority")]
      [DefaultValue("Majority")]
      [Description("Specifies how a document must be stored for a transaction to succeed. Specifies whether to use N1QL transactions when executing queries.")]
      [Category("")]
      [DisplayName("Transaction Durability")]
			[TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
      [RefreshProperties(RefreshProperties.All)]
      public string TransactionDurability {
        get {
          var value = _TransactionDurability;
          return value;
        }

        set {
          _TransactionDurability = value;
          SetValue("Transaction Durability", value);
        }
      }

      /// <summary>
      /// A string with an empty designer default. Its format is not parsed by this property.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [DisplayName("Transaction Timeout")]
      [DefaultValue("")]
      [Description("This sets the amount of time a transaction may execute before it is timed out by Couchbase.")]
      [Category("")]
      public string TransactionTimeout {
        get {
          var value = _TransactionTimeout;
          return value;
        }

        set {
          _TransactionTimeout = value;
          SetValue("Transaction Timeout", value);
        }
      }

      /// <summary>
      /// Unlike the other choice-style strings, this one has no TypeConverter or CandidateValue
      /// attached. Property grids therefore present it as plain free text.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [DisplayName("Type Detection Scheme")]
      [DefaultValue("DocType")]
      [Description("Determines how the provider builds tables and columns from the buckets found in Couchbase.")]
      [Category("Schema")]
      public string TypeDetectionScheme {
        get {
          var value = _TypeDetectionScheme;
          return value;
        }

        set {
          _TypeDetectionScheme = value;
          SetValue("Type Detection Scheme", value);
        }
      }

      /// <summary>
      /// A bool with a designer default of true. It is only recorded and forwarded here.
      /// </summary>
      [DisplayName("Update Null Values")]
      [Category("")]
      [DefaultValue(true)]
      [RefreshProperties(RefreshProperties.All)]
      [Description("Determines whether an UPDATE writes NULL values as NULL, or removes them.")]
      public bool UpdateNullValues {
        get {
          var value = _UpdateNullValues;
          return value;
        }

        set {
          _UpdateNullValues = value;
          SetValue("Update Null Values", value);
        }
      }

      /// <summary>
      /// A bool with a designer default of false. This setter does not look at any server version
      /// or other property.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [DisplayName("Use Collections For DDL")]
      [Description("Whether to assume that CREATE TABLE statements use collections instead of flavors. Only takes effect when connecting to Couchbase v7+ and GenerateSchemaFiles is set to OnCreate.")]
      [DefaultValue(false)]
      [Category("")]
      public bool UseCollectionsForDDL {
        get {
          var value = _UseCollectionsForDDL;
          return value;
        }

        set {
          _UseCollectionsForDDL = value;
          SetValue("Use Collections For DDL", value);
        }
      }

      /// <summary>
      /// The designer default is false. The four pool properties are stored whether or not this
      /// flag is set, because the builder does not link them.
      /// </summary>
      [DefaultValue(false)]
      [RefreshProperties(RefreshProperties.All)]
      [Description("This property enables connection pooling.")]
      [Category("")]
      [DisplayName("Use Connection Pooling")]
      public bool UseConnectionPooling {
        get {
          var value = _UseConnectionPooling;
          return value;
        }

        set {
          _UseConnectionPooling = value;
          SetValue("Use Connection Pooling", value);
        }
      }

      /// <summary>
      /// Belongs to the Authentication category with Password and Server. Each of these is set
      /// independently.
      /// </summary>
      [CData.Couchbase.CouchbaseConnectionStringBuilder.MyBrowsable]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue("")]
      [DisplayName("User")]
      [Description("The Couchbase user account used to authenticate.")]
      [Category("Authentication")]
      public string User {
        get {
          var value = _User;
          return value;
        }

        set {
          _User = value;
          SetValue("User", value);
        }
      }

      /// <summary>
      /// Independent of the SSL certificate properties. Assigning SSLClientCert or SSLServerCert
      /// does not turn this flag on.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [Description("Whether to negotiate TLS/SSL when connecting to the Couchbase server.")]
      [DisplayName("Use SSL")]
      [DefaultValue(false)]
      [Category("SSL")]
      public bool UseSSL {
        get {
          var value = _UseSSL;
          return value;
        }

        set {
          _UseSSL = value;
          SetValue("Use SSL", value);
        }
      }

      /// <summary>
      /// Three candidates are attached with the converter, and "Never" is the designer default. The
      /// setter stores any string it is given.
      /// </summary>
      [Description("Specifies whether to use N1QL transactions when executing queries.")]
			[TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
      [RefreshProperties(RefreshProperties.All)]
      [CandidateValue("Never,Always,Explicit")]
      [Category("")]
      [DisplayName("Use Transactions")]
      [DefaultValue("Never")]
      public string UseTransactions {
        get {
          var value = _UseTransactions;
          return value;
        }

        set {
          _UseTransactions = value;
          SetValue("Use Transactions", value);
        }
      }

      /// <summary>
      /// A bool with a designer default of true. The setter only records it.
      /// </summary>
      [DisplayName("Validate JSON Parameters")]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue(true)]
      [Description("Allows the provider to validate that string parameters are valid JSON before sending the query to Couchbase.")]
      [Category("")]
      public bool ValidateJSONParameters {
        get {
          var value = _ValidateJSONParameters;
          return value;
        }

        set {
          _ValidateJSONParameters = value;
          SetValue("Validate JSON Parameters", value);
        }
      }

      /// <summary>
      /// A level typed as a string with designer default "1". Non-numeric text is accepted and
      /// forwarded unparsed.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [DisplayName("Verbosity")]
      [Category("Logging")]
      [DefaultValue("1")]
      [Description("The verbosity level that determines the amount of detail included in the log file.")]
      public string Verbosity {
        get {
          var value = _Verbosity;
          return value;
        }

        set {
          _Verbosity = value;
          SetValue("Verbosity", value);
        }
      }

      /// <summary>
      /// Stored as one comma-separated string, like Tables. The setter does not check it against
      /// Tables.
      /// </summary>
      [Category("Schema")]
      [DisplayName("Views")]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue("")]
      [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
      public string Views {
        get {
          var value = _Views;
          return value;
        }

        set {
          _Views = value;
          SetValue("Views", value);
        }
      }

      /// <summary>
      /// A port held as a string, unlike ProxyPort, which is an int. A non-numeric value is
      /// therefore not rejected by this setter.
      /// </summary>
      [DisplayName("Web Console Port")]
      [RefreshProperties(RefreshProperties.All)]
      [Category("Authentication")]
      [Description("The port for connecting to the Couchbase Web Console.")]
      [DefaultValue("")]
      public string WebConsolePort {
        get {
          var value = _WebConsolePort;
          return value;
        }

        set {
          _WebConsolePort = value;
          SetValue("Web Console Port", value);
        }
      }

      /// <summary>
      /// Replaces the base keyword indexer so that reads go through TryGetValue and writes go
      /// through TrySetValue. When either returns false, the exception produced by
      /// InvalidKeyword(key) is thrown instead of returning or ignoring the key.
      /// </summary>
      public override object this[string key] {
        get {
          // Starts as null because TryGetValue fills it through the out parameter. The null is
          // never returned, since a false result throws.
          object value = null;
          if (TryGetValue(key, out value)) {
            return value;
          } else {
            // InvalidKeyword(key) yields the exception that is thrown here. For example, reading
            // builder["NoSuchKey"] ends at this line whenever TryGetValue returns false.
            throw InvalidKeyword(key);
          }
        }

        set {
          // Assignments through the indexer use TrySetValue, whereas the typed properties above
          // call SetValue directly. Whether the backing fields change on this path depends on
          // TrySetValue.
          if (!TrySetValue(key, value)) {
            throw InvalidKeyword(key);
          }
        }
      }

    }
}
