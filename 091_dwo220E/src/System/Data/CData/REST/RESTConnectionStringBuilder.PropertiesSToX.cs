/*
 * Declares the connection-string properties from Storage Base URL through XPath, plus the indexer,
 * Clear and Keys, for a DbConnectionStringBuilder subclass. Each property keeps its value in a
 * private backing field, and its setter also passes the value to SetValue under a keyword equal to
 * its DisplayName. The indexer sends string-keyed reads and writes through TryGetValue and
 * TrySetValue and throws for keys they do not accept. Clear empties the base dictionary and resets
 * every backing field to its default. Keys reports the fixed list of accepted keywords, built once
 * and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;

namespace System.Data.CData.REST {
  public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {

    #region Properties
    
    /// <summary>
    /// Designer metadata: DisplayName carries the same text the setter uses as its SetValue
    /// keyword, and RefreshProperties.All asks a property grid to re-read all properties after this
    /// one changes. The empty-string default is also the value Clear restores.
    /// </summary>
    [DisplayName("Storage Base URL")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("")]
    [Description("The URL of a cloud storage service provider.")]
    public string StorageBaseURL {
      // Reads only the backing field and never consults the base dictionary, so it returns
      // whatever the setter or Clear last stored.
      get { string value = _StorageBaseURL; return value;}
      set { 
        // The field is written before SetValue, so the getter already returns the new value while
        // SetValue runs. The keyword string is the same entry that Keys lists.
        _StorageBaseURL = value;
        SetValue("Storage Base URL", value);
      }
    }
    /// <summary>
    /// Takes a comma-separated list like the TableA,TableB,TableC example. The setter stores the
    /// text as given, without splitting it or checking the names.
    /// </summary>
    [DisplayName("Tables")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
    [Category("Schema")]
    public string Tables {
      get { string value = _Tables; return value;}
      set { 
        _Tables = value;
        SetValue("Tables", value);
      }
    }
    /// <summary>
    /// Counted in seconds, with a default of 60 that Clear restores. The setter accepts any int,
    /// including zero or a negative number; nothing here checks the range.
    /// </summary>
    [DisplayName("Timeout")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
    [DefaultValue(60)]
    [Category("")]
    public int Timeout {
      get { int value = _Timeout; return value;}
      set { 
        _Timeout = value;
        // The int goes to SetValue as an object, so it is boxed at this call.
        SetValue("Timeout", value);
      }
    }
    /// <summary>
    /// CandidateValue gives the accepted choices as one comma-separated string, None or RowScan,
    /// for use with the custom TypeConverter in a designer. The setter itself stores any string
    /// without checking it against that list.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("None,RowScan")]
    [Description("Determines how to determine the data types of columns.")]
    [DefaultValue("RowScan")]
    [DisplayName("Type Detection Scheme")]
    [Category("")]
    public string TypeDetectionScheme {
      get { string value = _TypeDetectionScheme; return value;}
      set { 
        // Default RowScan, matching the DefaultValue attribute and the value Clear assigns.
        _TypeDetectionScheme = value;
        SetValue("Type Detection Scheme", value);
      }
    }
    /// <summary>
    /// The Editor attribute attaches FileSelector as the UITypeEditor, so a designer can offer a
    /// picker for this value; what is stored is still a plain string.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("The Uniform Resource Identifier (URI) for the XML/JSON resource location.")]
    [Category("Connection")]
    [DisplayName("URI")]
    public string URI {
      get { string value = _URI; return value;}
      set { 
        _URI = value;
        SetValue("URI", value);
      }
    }
    /// <summary>
    /// Default is a single comma, which Clear restores. The setter stores any string as given,
    /// including an empty one.
    /// </summary>
    [Description("A delimiter used to separate different values in the URI property.")]
    [DefaultValue(",")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("URI Separator")]
    [Category("JSON and XML")]
    public string URISeparator {
      get { string value = _URISeparator; return value;}
      set { 
        _URISeparator = value;
        SetValue("URI Separator", value);
      }
    }
    [DisplayName("Use Connection Pooling")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("This property enables connection pooling.")]
    [DefaultValue(false)]
    [Category("")]
    public bool UseConnectionPooling {
      // Unlike the string properties, this getter can never yield null: an unset value reads
      // false, which is also what Clear restores.
      get { bool value = _UseConnectionPooling; return value;}
      set { 
        _UseConnectionPooling = value;
        SetValue("Use Connection Pooling", value);
      }
    }
    /// <summary>
    /// MyBrowsable appears only on this property among those declared here. The empty default is
    /// also the value Clear restores.
    /// </summary>
    [Description("The REST user account used to authenticate.")]
    [DisplayName("User")]
    [DefaultValue("")]
    [Category("Authentication")]
    [RefreshProperties(RefreshProperties.All)]
    [MyBrowsable]
    public string User {
      get { string value = _User; return value;}
      set { 
        _User = value;
        SetValue("User", value);
      }
    }
    /// <summary>
    /// Defaults to true, which Clear restores. The setter only records the flag; choosing
    /// hosted-style or path-style requests happens wherever the flag is read.
    /// </summary>
    [Category("Connection")]
    [DisplayName("Use Virtual Hosting")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(true)]
    [Description("If true (default), buckets will be referenced in the request using the hosted-style request: http://yourbucket.s3.amazonaws.com/yourobject. If set to false, the bean will use the path-style request: http://s3.amazonaws.com/yourbucket/yourobject. Note that this property will be set to false, in case of an S3 based custom service when the CustomURL is specified.")]
    public bool UseVirtualHosting {
      get { bool value = _UseVirtualHosting; return value;}
      set { 
        _UseVirtualHosting = value;
        SetValue("Use Virtual Hosting", value);
      }
    }
    /// <summary>
    /// Held as a string rather than an int, so the default is the text "1". Any text is stored
    /// without parsing.
    /// </summary>
    [Category("Logging")]
    [DisplayName("Verbosity")]
    [Description("The verbosity level that determines the amount of detail included in the log file.")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("1")]
    public string Verbosity {
      get { string value = _Verbosity; return value;}
      set { 
        _Verbosity = value;
        SetValue("Verbosity", value);
      }
    }
    /// <summary>
    /// Same comma-separated form as Tables, for example ViewA,ViewB,ViewC, stored unparsed.
    /// </summary>
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Views")]
    [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
    [Category("Schema")]
    public string Views {
      get { string value = _Views; return value;}
      set { 
        _Views = value;
        SetValue("Views", value);
      }
    }
    /// <summary>
    /// CandidateValue offers XML or XMLTABLE, and the default XML is what Clear assigns. As with
    /// the other candidate lists, the setter does not enforce the choice.
    /// </summary>
    [Description("Specifies the format of the XML document.")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("XML,XMLTABLE")]
    [DefaultValue("XML")]
    [DisplayName("XML Format")]
    [Category("JSON and XML")]
    [RefreshProperties(RefreshProperties.All)]
    public string XMLFormat {
      get { string value = _XMLFormat; return value;}
      set { 
        _XMLFormat = value;
        SetValue("XML Format", value);
      }
    }
    /// <summary>
    /// Stored as raw text; this property never parses or validates the XPath expression.
    /// </summary>
    [DefaultValue("")]
    [Description("The XPath of an element that repeats at the same height within the XML/JSON document (used to split the document into multiple rows).")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("XPath")]
    [Category("JSON and XML")]
    public string XPath {
      get { string value = _XPath; return value;}
      set { 
        _XPath = value;
        SetValue("XPath", value);
      }
    }
    #endregion

    #region Indexers
    
    /// <summary>
    /// String-keyed access that overrides the base indexer, so that reads and writes by keyword go
    /// through this class's own lookup and store.
    /// </summary>
    public override object this[string key] {
      get {
        object value = null;
        // TryGetValue decides both the lookup and whether the key is valid. On false,
        // InvalidKeyword(key) supplies the exception that is thrown, so this getter never returns
        // null for a missing or unknown key.
        if (TryGetValue(key, out value))
          return value;
        else
          throw InvalidKeyword(key);
      }
      set {
        // Writes go through TrySetValue rather than the base indexer. A false result throws the
        // exception built by InvalidKeyword, so a rejected keyword is never silently ignored.
        if (!TrySetValue(key, value))
          throw InvalidKeyword(key);
      }
    }
    
    /// <summary>
    /// base.Clear() runs first and empties the underlying keyword dictionary. Each backing field is
    /// then assigned directly, not through its property, so no SetValue call runs here to put
    /// keywords back, while every typed property reads its default afterward.
    /// </summary>
    public override void Clear() {
      base.Clear();
      _AccessKey = "";
      _ApiKey = "";
      _AuthKey = "";
      _AuthScheme = "None";
      _AuthToken = "";
      _AutoCache = false;
      _AWSAccessKey = "";
      _AWSCredentialsFile = "";
      _AWSCredentialsFileProfile = "default";
      _AWSPrincipalARN = "";
      _AWSRegion = "NORTHERNVIRGINIA";
      _AWSRoleARN = "";
      _AWSSecretKey = "";
      _AWSSessionToken = "";
      _AzureAccessKey = "";
      _AzureEnvironment = "GLOBAL";
      _AzureSharedAccessSignature = "";
      _AzureStorageAccount = "";
      _AzureTenant = "";
      _BackwardsCompatibilityMode = false;
      _BrowsableSchemas = "";
      _CacheConnection = "";
      // The %APPDATA% token is kept as literal text in paths like this one; nothing here expands
      // the environment variable.
      _CacheLocation = "%APPDATA%\\CData\\REST Data Provider";
      _CacheMetadata = false;
      _CacheProvider = "";
      _CacheTolerance = 600;
      _CallbackURL = "";
      _Charset = "UTF-8";
      _ClientCulture = "";
      _ConnectionLifeTime = 0;
      _ConnectionType = "Auto";
      _Culture = "";
      _CustomHeaders = "";
      _CustomUrlParams = "";
      _DataModel = "Document";
      _DataSource = "";
      // Some numeric-looking settings, such as this "-1" and RowScanDepth's "100", are held as
      // strings, while MaxRows and MaxLogFileCount use the int -1.
      _DirectoryRetrievalDepth = "-1";
      _ExcludeFiles = "";
      _FirewallPassword = "";
      _FirewallPort = 0;
      _FirewallServer = "";
      _FirewallType = "NONE";
      _FirewallUser = "";
      _FlattenArrays = "";
      _FlattenObjects = true;
      _FMT = "CsvDelimited";
      _Format = "JSON";
      _GenerateSchemaFiles = "Never";
      _IncludeColumnHeaders = true;
      _IncludeDropboxTeamResources = false;
      _IncludeFiles = "TXT,TAB";
      _InitiateOAuth = "OFF";
      _JSONFormat = "JSON";
      _KerberosKDC = "";
      _KerberosKeytabFile = "";
      _KerberosRealm = "";
      _KerberosServiceKDC = "";
      _KerberosServiceRealm = "";
      _KerberosSPN = "";
      _KerberosTicketCache = "";
      _Location = "%APPDATA%\\CData\\REST Data Provider\\Schema";
      _Logfile = "";
      _LogModules = "";
      _MaxLogFileCount = -1;
      _MaxLogFileSize = "100MB";
      _MaxRows = -1;
      _MetadataDiscoveryURI = "";
      _MFASerialNumber = "";
      _MFAToken = "";
      _OAuthAccessToken = "";
      _OAuthAccessTokenSecret = "";
      _OAuthAccessTokenURL = "";
      _OAuthAuthorizationURL = "";
      _OAuthClientId = "";
      _OAuthClientSecret = "";
      _OAuthExpiresIn = "";
      _OAuthGrantType = "CODE";
      _OAuthIncludeCallbackURL = true;
      _OAuthJWTAudience = "";
      _OAuthJWTCert = "";
      _OAuthJWTCertPassword = "";
      _OAuthJWTCertSubject = "*";
      _OAuthJWTCertType = "USER";
      _OAuthJWTIssuer = "";
      _OAuthJWTSubject = "";
      _OAuthJWTValidityTime = 3600;
      _OAuthParams = "";
      _OAuthPasswordGrantMode = "Post";
      _OAuthRefreshToken = "";
      _OAuthRefreshTokenURL = "";
      _OAuthRequestTokenURL = "";
      _OAuthSettingsLocation = "%APPDATA%\\CData\\REST Data Provider\\OAuthSettings.txt";
      _OAuthTokenTimestamp = "";
      _OAuthVerifier = "";
      _OAuthVersion = "Disabled";
      _Offline = false;
      _OracleNamespace = "";
      _Other = "";
      _Pagesize = 1000;
      _Password = "";
      _PoolIdleTimeout = 60;
      _PoolMaxSize = 100;
      _PoolMinSize = 1;
      _PoolWaitTime = 60;
      _ProjectId = "";
      _ProxyAuthScheme = "BASIC";
      _ProxyAutoDetect = true;
      _ProxyExceptions = "";
      _ProxyPassword = "";
      _ProxyPort = 80;
      _ProxyServer = "";
      _ProxySSLType = "AUTO";
      _ProxyUser = "";
      _PseudoColumns = "";
      _QualifyColumns = "none";
      _Readonly = false;
      _Region = "";
      _RowScanDepth = "100";
      _RTK = "";
      _Scope = "";
      _SecretKey = "";
      _SharePointEdition = "SharePointOnline";
      _SimpleUploadLimit = "";
      _SSHAuthMode = "Password";
      _SSHClientCert = "";
      _SSHClientCertPassword = "";
      _SSHClientCertType = "PUBLIC_KEY_FILE";
      _SSHPassword = "";
      _SSHUser = "";
      _SSLClientCert = "";
      _SSLClientCertPassword = "";
      _SSLClientCertSubject = "*";
      _SSLClientCertType = "USER";
      _SSLMode = "AUTOMATIC";
      _SSLServerCert = "";
      _SSOLoginURL = "";
      _SSOProperties = "";
      // These resets match the DefaultValue attributes on the properties declared in this file,
      // for example Timeout 60, URISeparator "," and UseVirtualHosting true. Keep the two in step
      // when changing a default.
      _StorageBaseURL = "";
      _Tables = "";
      _Timeout = 60;
      _TypeDetectionScheme = "RowScan";
      _URI = "";
      _URISeparator = ",";
      _UseConnectionPooling = false;
      _User = "";
      _UseVirtualHosting = true;
      _Verbosity = "1";
      _Views = "";
      _XMLFormat = "XML";
      _XPath = "";
      // Set to null rather than emptied, so code that reads _undocumentedProperties after Clear
      // sees null.
      _undocumentedProperties = null;
    }

    /// <summary>
    /// The base Keys lists only the keywords currently present. This override instead reports every
    /// keyword the builder accepts, whether or not it has been set.
    /// </summary>
    public override ICollection Keys {
      get {
        // Built lazily on the first read and cached in _validKeyWords, so later reads return the
        // same instance. Clear does not reset this cache.
        if (_validKeyWords == null) {
          // There are 150 entries. Each is spelled exactly like the keyword its setter passes to
          // SetValue, as with Storage Base URL through XPath below. A new property needs its
          // keyword added here and its field reset in Clear.
          List<string> keywords = new List<string>();
          keywords.Add("Access Key");
          keywords.Add("Api Key");
          keywords.Add("Auth Key");
          keywords.Add("Auth Scheme");
          keywords.Add("Auth Token");
          keywords.Add("Auto Cache");
          keywords.Add("AWS Access Key");
          keywords.Add("AWS Credentials File");
          keywords.Add("AWS Credentials File Profile");
          keywords.Add("AWS Principal ARN");
          keywords.Add("AWS Region");
          keywords.Add("AWS Role ARN");
          keywords.Add("AWS Secret Key");
          keywords.Add("AWS Session Token");
          keywords.Add("Azure Access Key");
          keywords.Add("Azure Environment");
          keywords.Add("Azure Shared Access Signature");
          keywords.Add("Azure Storage Account");
          keywords.Add("Azure Tenant");
          keywords.Add("Backwards Compatibility Mode");
          keywords.Add("Browsable Schemas");
          keywords.Add("Cache Connection");
          keywords.Add("Cache Location");
          keywords.Add("Cache Metadata");
          keywords.Add("Cache Provider");
          keywords.Add("Cache Tolerance");
          keywords.Add("Callback URL");
          keywords.Add("Charset");
          keywords.Add("Client Culture");
          keywords.Add("Connection Life Time");
          keywords.Add("Connection Type");
          keywords.Add("Culture");
          keywords.Add("Custom Headers");
          keywords.Add("Custom Url Params");
          keywords.Add("Data Model");
          keywords.Add("Data Source");
          keywords.Add("Directory Retrieval Depth");
          keywords.Add("Exclude Files");
          keywords.Add("Firewall Password");
          keywords.Add("Firewall Port");
          keywords.Add("Firewall Server");
          keywords.Add("Firewall Type");
          keywords.Add("Firewall User");
          keywords.Add("Flatten Arrays");
          keywords.Add("Flatten Objects");
          keywords.Add("FMT");
          keywords.Add("Format");
          keywords.Add("Generate Schema Files");
          keywords.Add("Include Column Headers");
          keywords.Add("Include Dropbox Team Resources");
          keywords.Add("Include Files");
          keywords.Add("Initiate OAuth");
          keywords.Add("JSON Format");
          keywords.Add("Kerberos KDC");
          keywords.Add("Kerberos Keytab File");
          keywords.Add("Kerberos Realm");
          keywords.Add("Kerberos Service KDC");
          keywords.Add("Kerberos Service Realm");
          keywords.Add("Kerberos SPN");
          keywords.Add("Kerberos Ticket Cache");
          keywords.Add("Location");
          keywords.Add("Logfile");
          keywords.Add("Log Modules");
          keywords.Add("Max Log File Count");
          keywords.Add("Max Log File Size");
          keywords.Add("Max Rows");
          keywords.Add("Metadata Discovery URI");
          keywords.Add("MFA Serial Number");
          keywords.Add("MFA Token");
          keywords.Add("OAuth Access Token");
          keywords.Add("OAuth Access Token Secret");
          keywords.Add("OAuth Access Token URL");
          keywords.Add("OAuth Authorization URL");
          keywords.Add("OAuth Client Id");
          keywords.Add("OAuth Client Secret");
          keywords.Add("OAuth Expires In");
          keywords.Add("OAuth Grant Type");
          keywords.Add("OAuth Include Callback URL");
          keywords.Add("OAuth JWT Audience");
          keywords.Add("OAuth JWT Cert");
          keywords.Add("OAuth JWT Cert Password");
          keywords.Add("OAuth JWT Cert Subject");
          keywords.Add("OAuth JWT Cert Type");
          keywords.Add("OAuth JWT Issuer");
          keywords.Add("OAuth JWT Subject");
          keywords.Add("OAuth JWT Validity Time");
          keywords.Add("OAuth Params");
          keywords.Add("OAuth Password Grant Mode");
          keywords.Add("OAuth Refresh Token");
          keywords.Add("OAuth Refresh Token URL");
          keywords.Add("OAuth Request Token URL");
          keywords.Add("OAuth Settings Location");
          keywords.Add("OAuth Token Timestamp");
          keywords.Add("OAuth Verifier");
          keywords.Add("OAuth Version");
          keywords.Add("Offline");
          keywords.Add("Oracle Namespace");
          keywords.Add("Other");
          keywords.Add("Pagesize");
          keywords.Add("Password");
          keywords.Add("Pool Idle Timeout");
          keywords.Add("Pool Max Size");
          keywords.Add("Pool Min Size");
          keywords.Add("Pool Wait Time");
          keywords.Add("Project Id");
          keywords.Add("Proxy Auth Scheme");
          keywords.Add("Proxy Auto Detect");
          keywords.Add("Proxy Exceptions");
          keywords.Add("Proxy Password");
          keywords.Add("Proxy Port");
          keywords.Add("Proxy Server");
          keywords.Add("Proxy SSL Type");
          keywords.Add("Proxy User");
          keywords.Add("Pseudo Columns");
          keywords.Add("Qualify Columns");
          keywords.Add("Readonly");
          keywords.Add("Region");
          keywords.Add("Row Scan Depth");
          keywords.Add("RTK");
          keywords.Add("Scope");
          keywords.Add("Secret Key");
          keywords.Add("Share Point Edition");
          keywords.Add("Simple Upload Limit");
          keywords.Add("SSH Auth Mode");
          keywords.Add("SSH Client Cert");
          keywords.Add("SSH Client Cert Password");
          keywords.Add("SSH Client Cert Type");
          keywords.Add("SSH Password");
          keywords.Add("SSH User");
          keywords.Add("SSL Client Cert");
          keywords.Add("SSL Client Cert Password");
          keywords.Add("SSL Client Cert Subject");
          keywords.Add("SSL Client Cert Type");
          keywords.Add("SSL Mode");
          keywords.Add("SSL Server Cert");
          keywords.Add("SSO Login URL");
          keywords.Add("SSO Properties");
          keywords.Add("Storage Base URL");
          keywords.Add("Tables");
          keywords.Add("Timeout");
          keywords.Add("Type Detection Scheme");
          keywords.Add("URI");
          keywords.Add("URI Separator");
          keywords.Add("Use Connection Pooling");
          keywords.Add("User");
          keywords.Add("Use Virtual Hosting");
          keywords.Add("Verbosity");
          keywords.Add("Views");
          keywords.Add("XML Format");
          keywords.Add("XPath");
          // The list is wrapped in a ReadOnlyCollection over a copied array, so callers cannot add
          // or remove keywords through the returned ICollection.
          _validKeyWords = new ReadOnlyCollection<string>(keywords.ToArray());
        }
        return _validKeyWords;
      }
    }
    #endregion
  }
}
