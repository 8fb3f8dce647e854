using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Security;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

namespace System.Data.CData.REST {
  [System.ComponentModel.DefaultProperty("AuthScheme")]
  [TypeConverter(typeof(RESTConnectionStringBuilderPropertySorter))]
  public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {

    private string _AccessKey;
    private string _ApiKey;
    private string _AuthKey;
    private string _AuthScheme;
    private string _AuthToken;
    private bool _AutoCache;
    private string _AWSAccessKey;
    private string _AWSCredentialsFile;
    private string _AWSCredentialsFileProfile;
    private string _AWSPrincipalARN;
    private string _AWSRegion;
    private string _AWSRoleARN;
    private string _AWSSecretKey;
    private string _AWSSessionToken;
    private string _AzureAccessKey;
    private string _AzureEnvironment;
    private string _AzureSharedAccessSignature;
    private string _AzureStorageAccount;
    private string _AzureTenant;
    private bool _BackwardsCompatibilityMode;
    private string _BrowsableSchemas;
    private string _CacheConnection;
    private string _CacheLocation;
    private bool _CacheMetadata;
    private string _CacheProvider;
    private int _CacheTolerance;
    private string _CallbackURL;
    private string _Charset;
    private string _ClientCulture;
    private int _ConnectionLifeTime;
    private string _ConnectionType;
    private string _Culture;
    private string _CustomHeaders;
    private string _CustomUrlParams;
    private string _DataModel;
    private string _DataSource;
    private string _DirectoryRetrievalDepth;
    private string _ExcludeFiles;
    private string _FirewallPassword;
    private int _FirewallPort;
    private string _FirewallServer;
    private string _FirewallType;
    private string _FirewallUser;
    private string _FlattenArrays;
    private bool _FlattenObjects;
    private string _FMT;
    private string _Format;
    private string _GenerateSchemaFiles;
    private bool _IncludeColumnHeaders;
    private bool _IncludeDropboxTeamResources;
    private string _IncludeFiles;
    private string _InitiateOAuth;
    private string _JSONFormat;
    private string _KerberosKDC;
    private string _KerberosKeytabFile;
    private string _KerberosRealm;
    private string _KerberosServiceKDC;
    private string _KerberosServiceRealm;
    private string _KerberosSPN;
    private string _KerberosTicketCache;
    private string _Location;
    private string _Logfile;
    private string _LogModules;
    private int _MaxLogFileCount;
    private string _MaxLogFileSize;
    private int _MaxRows;
    private string _MetadataDiscoveryURI;
    private string _MFASerialNumber;
    private string _MFAToken;
    private string _OAuthAccessToken;
    private string _OAuthAccessTokenSecret;
    private string _OAuthAccessTokenURL;
    private string _OAuthAuthorizationURL;
    private string _OAuthClientId;
    private string _OAuthClientSecret;
    private string _OAuthExpiresIn;
    private string _OAuthGrantType;
    private bool _OAuthIncludeCallbackURL;
    private string _OAuthJWTAudience;
    private string _OAuthJWTCert;
    private string _OAuthJWTCertPassword;
    private string _OAuthJWTCertSubject;
    private string _OAuthJWTCertType;
    private string _OAuthJWTIssuer;
    private string _OAuthJWTSubject;
    private int _OAuthJWTValidityTime;
    private string _OAuthParams;
    private string _OAuthPasswordGrantMode;
    private string _OAuthRefreshToken;
    private string _OAuthRefreshTokenURL;
    private string _OAuthRequestTokenURL;
    private string _OAuthSettingsLocation;
    private string _OAuthTokenTimestamp;
    private string _OAuthVerifier;
    private string _OAuthVersion;
    private bool _Offline;
    private string _OracleNamespace;
    private string _Other;
    private int _Pagesize;
    private string _Password;
    private int _PoolIdleTimeout;
    private int _PoolMaxSize;
    private int _PoolMinSize;
    private int _PoolWaitTime;
    private string _ProjectId;
    private string _ProxyAuthScheme;
    private bool _ProxyAutoDetect;
    private string _ProxyExceptions;
    private string _ProxyPassword;
    private int _ProxyPort;
    private string _ProxyServer;
    private string _ProxySSLType;
    private string _ProxyUser;
    private string _PseudoColumns;
    private string _QualifyColumns;
    private bool _Readonly;
    private string _Region;
    private string _RowScanDepth;
    private string _RTK;
    private string _Scope;
    private string _SecretKey;
    private string _SharePointEdition;
    private string _SimpleUploadLimit;
    private string _SSHAuthMode;
    private string _SSHClientCert;
    private string _SSHClientCertPassword;
    private string _SSHClientCertType;
    private string _SSHPassword;
    private string _SSHUser;
    private string _SSLClientCert;
    private string _SSLClientCertPassword;
    private string _SSLClientCertSubject;
    private string _SSLClientCertType;
    private string _SSLMode;
    private string _SSLServerCert;
    private string _SSOLoginURL;
    private string _SSOProperties;
    private string _StorageBaseURL;
    private string _Tables;
    private int _Timeout;
    private string _TypeDetectionScheme;
    private string _URI;
    private string _URISeparator;
    private bool _UseConnectionPooling;
    private string _User;
    private bool _UseVirtualHosting;
    private string _Verbosity;
    private string _Views;
    private string _XMLFormat;
    private string _XPath;
  
    /// <summary>
    /// This stays null until first needed. It is not filled in by the constructor.
    /// </summary>
    private ReadOnlyCollection<string> _validKeyWords = null;
    /// <summary>
    /// Key lookups ignore case and use ordinal comparison. Because of this, "AWS Region", "aws
    /// region" and "Aws Region" all refer to the same entry.
    /// </summary>
    private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

    /// <summary>
    /// Initializes an instance of RESTConnectionStringBuilder.
    /// </summary>
    public RESTConnectionStringBuilder() : this("") { }

    /// <summary>
    /// Initializes an instance of RESTConnectionStringBuilder.
    /// </summary>
    /// <param name="connString">Connection string to parse and use to initialize properties in object. This can be empty.</param>
    public RESTConnectionStringBuilder(string connString) {
      
      // Clear runs before the string is applied so that every key starts from a known empty state
      // before anything is parsed.
      this.Clear();
      // An empty string is a valid input here. The setter hands it straight to the base class, so
      // no parsing happens and the builder stays empty.
      this.ConnectionString = connString; // Parse connection string
  
    }
  
    #region Properties
    /// <summary>
    /// This property hides the base ConnectionString so that output is built from the typed
    /// settings plus the pass-through extras. Input is normalized through the provider's own
    /// tokenizer before the base class parses it.
    /// </summary>
    public new string ConnectionString {
    get {
      CStringBuilder sb = new CStringBuilder(); 
      
      // Keys are stored under their display names, such as "Access Key". They are written out in
      // lower case, so the output reads "access key=..." no matter how the key was first spelled.
      foreach(string key in Keys) {
  				// The lower-cased form is also used for the lookups below. That only works because
  				// the key comparison is not case-sensitive, as _comparer is OrdinalIgnoreCase.
  				string publicKey = key.ToLowerInvariant();
                
  				// Only keys that ShouldSerialize accepts are emitted. Entries it rejects do not
  				// appear in the output, even though they are still held in the builder.
  				if(this.ShouldSerialize(publicKey)) {
  					object o; 
  					// A null value is appended as null rather than as an empty string. Any other
  					// value is formatted with the invariant culture, so numbers and booleans such
  					// as 600 or False come out the same on any machine culture. For example, a
  					// "de-DE" thread still writes 600, with no grouping separator.
  					if(TryGetValue(publicKey, out o))
  						sb.Append(publicKey, this[publicKey] == null ? null : Convert.ToString(this[publicKey], System.Globalization.CultureInfo.InvariantCulture));
  				}
  			}
        
      // Undocumented settings are appended after all documented ones, in the order of
      // ProviderUndocumentedPropertyList rather than the order in which they were parsed. A listed
      // name with no stored value is skipped.
      foreach (string key in ProviderUndocumentedPropertyList) {
        string publicKey = key.ToLowerInvariant();
        // Only names found in UndocumentedProperties are written. Unknown names that appear in
        // neither collection are not emitted here.
        if(UndocumentedProperties.ContainsKey(publicKey)) {
          // If key exists, append the value
          sb.Append(publicKey, this.UndocumentedProperties[publicKey]);
        } 
			}

      // The result is rebuilt on every read, so two reads can differ if a property was set in
      // between.
      return sb.ToString();
    }

    set {
      // For null or empty input, the base class is given the value directly.
      // DbConnectionStringBuilder treats that as clearing all entries, so assigning "" resets the
      // builder.
      if (string.IsNullOrEmpty(value)) {
          base.ConnectionString = value;
      } else {
        // Input is split by the provider's parser instead of by the base class. This lets the
        // provider's own quoting and escaping rules decide where each key and value begins and
        // ends.
        CDbParameter parms = new CDbParameter(value);
        CStringBuilder parameters = new CStringBuilder(); 
        CStringBuilder.KeyValue kv;
        // DrainToken returns null once the input is used up. Each pair is re-appended in the order
        // it was read, so a key that appears twice is handed on twice.
        while ((kv = parms.DrainToken()) != null) {
          parameters.Append (kv.key, kv.val);
        }
  
        // The base class parses the re-serialized text. The base store therefore only ever holds
        // pairs that the provider's parser produced.
        base.ConnectionString = parameters.ToString();
      }
    }
    }

    /// <remarks>Your account access key. This value is accessible from your security credentials page.</remarks>
    [DisplayName("Access Key")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Authentication")]
    [DefaultValue("")]
    [Description("Your  account access key. This value is accessible from your security credentials page.")]
    public string AccessKey {
      // The getter returns only the field. A value that reaches the base dictionary by another
      // route is not reflected here until this setter runs.
      get { return _AccessKey; }
      set {
        // The field and the keyed entry are written one after the other. Both must stay in step,
        // because the getter reads the field while the connection string reads the entry.
        _AccessKey = value;
        // The key is the display name with its spaces. It must match the DisplayName attribute
        // above, or the grid and the string will refer to different entries.
        SetValue("Access Key", value);
      }
    }

    /// <remarks>The API Key used to identify the user to IBM Cloud.</remarks>
    [DisplayName("Api Key")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Authentication")]
    [DefaultValue("")]
    [Description("The API Key used to identify the user to IBM Cloud.")]
    public string ApiKey {
      get { return _ApiKey; }
      set {
        _ApiKey = value;
        SetValue("Api Key", value);
      }
    }

    /// <remarks>The authentication secret used to request and obtain the OAuth Access Token.</remarks>
    [DisplayName("Auth Key")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [Description("The authentication secret used to request and obtain the OAuth Access Token.")]
    public string AuthKey {
      get { return _AuthKey; }
      set {
        _AuthKey = value;
        SetValue("Auth Key", value);
      }
    }

    /// <remarks>The type of authentication to use when connecting to remote services.</remarks>
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter)), DefaultValue("None")]
    [CandidateValue("None,AwsRootKeys,Negotiate,AwsEC2Roles,Digest,OAuthJWT,AwsIAMRoles,Azure,ADFS,Okta,PingFederate,AwsMFA,AwsTempCredentials,AwsCredentialsFile,AzureAD,AzureMSI,AzureServicePrincipal,HMAC,OAuth,Basic,OneLogin,SFTP")]
    [DisplayName("Auth Scheme")]
    [Category("Authentication")]
    [Description("The type of authentication to use when connecting to remote services.")]
    public string AuthScheme {
      // The default is "None", not an empty string. The grid therefore shows None for a builder
      // that has never been set.
      get { return _AuthScheme; }
      set {
        // RefreshProperties.All makes the grid re-read every property after this changes. That
        // matters because the chosen scheme decides which credential fields are relevant.
        _AuthScheme = value;
        SetValue("Auth Scheme", value);
      }
    }

    /// <remarks>The authentication token used to request and obtain the OAuth Access Token.</remarks>
    [DisplayName("Auth Token")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [Description("The authentication token used to request and obtain the OAuth Access Token.")]
    public string AuthToken {
      get { return _AuthToken; }
      set {
        _AuthToken = value;
        SetValue("Auth Token", value);
      }
    }

    /// <remarks>The AutoCache property configures whether or not automatic caching is in force.  
    /// <p>The provider connects to a CACHE database.  The CacheLocation and/or CacheProvider/CacheConnection properties configure the cache database location and connection parameters.</p></remarks>
    [DisplayName("Auto Cache")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DefaultValue(false)]
    [Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
    public bool AutoCache {
      get { return _AutoCache; }
      set {
        _AutoCache = value;
        // A bool is stored as a boxed value. The getter converts it to text with the invariant
        // culture, which gives "True" or "False".
        SetValue("Auto Cache", value);
      }
    }

    /// <remarks>Your AWS account access key. This value is accessible from your AWS security credentials page.</remarks>
    [DisplayName("AWS Access Key")]
    [RefreshProperties(RefreshProperties.All)]
    [MyBrowsable]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [Description("Your AWS account access key. This value is accessible from your AWS security credentials page.")]
    public string AWSAccessKey {
      get { return _AWSAccessKey; }
      set {
        _AWSAccessKey = value;
        SetValue("AWS Access Key", value);
      }
    }

    /// <remarks>The path to the AWS Credentials File to be used for authentication.</remarks>
    [DisplayName("AWS Credentials File")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [Description("The path to the AWS Credentials File to be used for authentication.")]
    public string AWSCredentialsFile {
      get { return _AWSCredentialsFile; }
      set {
        _AWSCredentialsFile = value;
        SetValue("AWS Credentials File", value);
      }
    }

    /// <remarks>The name of the profile to be used from the supplied AWSCredentialsFile.</remarks>
    [DisplayName("AWS Credentials File Profile")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("default")]
    [Description("The name of the profile to be used from the supplied AWSCredentialsFile.")]
    public string AWSCredentialsFileProfile {
      get { return _AWSCredentialsFileProfile; }
      set {
        _AWSCredentialsFileProfile = value;
        SetValue("AWS Credentials File Profile", value);
      }
    }

    /// <remarks>The ARN of the SAML Identity provider in your AWS account.</remarks>
    [DisplayName("AWS Principal ARN")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [Description("The ARN of the SAML Identity provider in your AWS account.")]
    public string AWSPrincipalARN {
      get { return _AWSPrincipalARN; }
      set {
        _AWSPrincipalARN = value;
        SetValue("AWS Principal ARN", value);
      }
    }

    /// <remarks>The hosting region for your Amazon Web Services.</remarks>
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter)), DefaultValue("NORTHERNVIRGINIA")]
    [CandidateValue("OHIO,NORTHERNVIRGINIA,NORTHERNCALIFORNIA,OREGON,CAPETOWN,HONGKONG,MUMBAI,OSAKA,SEOUL,SINGAPORE,SYDNEY,TOKYO,CENTRAL,BEIJING,NINGXIA,FRANKFURT,IRELAND,LONDON,MILAN,PARIS,STOCKHOLM,BAHRAIN,SAOPAULO,GOVCLOUDEAST,GOVCLOUDWEST")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("AWS Region")]
    [MyBrowsable]
    [Category("AWS Authentication")]
    [Description("The hosting region for your Amazon Web Services.")]
    public string AWSRegion {
      // The stored value is a region name from the candidate list, such as OHIO, not a region
      // code. The default is NORTHERNVIRGINIA.
      get { return _AWSRegion; }
      set {
        _AWSRegion = value;
        SetValue("AWS Region", value);
      }
    }

    /// <remarks>The Amazon Resource Name of the role to use when authenticating.</remarks>
    [DisplayName("AWS Role ARN")]
    [RefreshProperties(RefreshProperties.All)]
    [MyBrowsable]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [Description("The Amazon Resource Name of the role to use when authenticating.")]
    public string AWSRoleARN {
      get { return _AWSRoleARN; }
      set {
        _AWSRoleARN = value;
        SetValue("AWS Role ARN", value);
      }
    }

    /// <remarks>Your AWS account secret key. This value is accessible from your AWS security credentials page.</remarks>
    [DisplayName("AWS Secret Key")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [MyBrowsable]
    [DefaultValue("")]
    [Description("Your AWS account secret key. This value is accessible from your AWS security credentials page.")]
    public string AWSSecretKey {
      get { return _AWSSecretKey; }
      set {
        _AWSSecretKey = value;
        SetValue("AWS Secret Key", value);
      }
    }

    /// <remarks>Your AWS session token.</remarks>
    [DisplayName("AWS Session Token")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [Description("Your AWS session token.")]
    public string AWSSessionToken {
      get { return _AWSSessionToken; }
      set {
        _AWSSessionToken = value;
        SetValue("AWS Session Token", value);
      }
    }

    /// <remarks>The storage key associated with your REST account.</remarks>
    [DisplayName("Azure Access Key")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Azure Authentication")]
    [MyBrowsable]
    [DefaultValue("")]
    [Description("The storage key associated with your REST account.")]
    public string AzureAccessKey {
      get { return _AzureAccessKey; }
      set {
        _AzureAccessKey = value;
        SetValue("Azure Access Key", value);
      }
    }

    /// <remarks>The Azure Environment to use when establishing a connection.</remarks>
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter)), DefaultValue("GLOBAL")]
    [CandidateValue("GLOBAL,CHINA,USGOVT,USGOVTDOD")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Azure Environment")]
    [Category("Azure Authentication")]
    [Description("The Azure Environment to use when establishing a connection.")]
    public string AzureEnvironment {
      get { return _AzureEnvironment; }
      set {
        _AzureEnvironment = value;
        SetValue("Azure Environment", value);
      }
    }

    /// <remarks>A shared access key signature that may be used for authentication.</remarks>
    [DisplayName("Azure Shared Access Signature")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Azure Authentication")]
    [MyBrowsable]
    [DefaultValue("")]
    [Description("A shared access key signature that may be used for authentication.")]
    public string AzureSharedAccessSignature {
      get { return _AzureSharedAccessSignature; }
      set {
        _AzureSharedAccessSignature = value;
        SetValue("Azure Shared Access Signature", value);
      }
    }

    /// <remarks>The name of your Azure storage account.</remarks>
    [DisplayName("Azure Storage Account")]
    [RefreshProperties(RefreshProperties.All)]
    [MyBrowsable]
    [Category("Azure Authentication")]
    [DefaultValue("")]
    [Description("The name of your Azure storage account.")]
    public string AzureStorageAccount {
      get { return _AzureStorageAccount; }
      set {
        _AzureStorageAccount = value;
        SetValue("Azure Storage Account", value);
      }
    }

    /// <remarks>The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.</remarks>
    [DisplayName("Azure Tenant")]
    [RefreshProperties(RefreshProperties.All)]
    [MyBrowsable]
    [Category("Azure Authentication")]
    [DefaultValue("")]
    [Description("The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.")]
    public string AzureTenant {
      get { return _AzureTenant; }
      set {
        _AzureTenant = value;
        SetValue("Azure Tenant", value);
      }
    }

    /// <remarks>Set BackwardsCompatibilityMode to true to use the XML/JSON functionality and features available in the 2017 version.</remarks>
    [DisplayName("Backwards Compatibility Mode")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("JSON and XML")]
    [DefaultValue(false)]
    [Description("Set BackwardsCompatibilityMode to true to use the XML/JSON functionality and features available in the 2017 version.")]
    public bool BackwardsCompatibilityMode {
      get { return _BackwardsCompatibilityMode; }
      set {
        _BackwardsCompatibilityMode = value;
        SetValue("Backwards Compatibility Mode", value);
      }
    }

    /// <remarks>This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.</remarks>
    [DisplayName("Browsable Schemas")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Schema")]
    [DefaultValue("")]
    [Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
    public string BrowsableSchemas {
      get { return _BrowsableSchemas; }
      set {
        _BrowsableSchemas = value;
        SetValue("Browsable Schemas", value);
      }
    }

    /// <remarks>The connection string for the cache database.  This property is always used in conjunction with CacheProvider.  Setting both properties will override the value set for CacheLocation for caching data.</remarks>
    [DisplayName("Cache Connection")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DefaultValue("")]
    [Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
    public string CacheConnection {
      get { return _CacheConnection; }
      set {
        _CacheConnection = value;
        SetValue("Cache Connection", value);
      }
    }

    /// <remarks>Specifies the path to the cache when caching to a file.</remarks>
    [DisplayName("Cache Location")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [Category("Caching")]
    [DefaultValue("%APPDATA%\\CData\\REST Data Provider")]
    [Description("Specifies the path to the cache when caching to a file.")]
    public string CacheLocation {
      // The default path contains an environment variable token. It is stored and written out
      // exactly as typed, without being expanded here.
      get { return _CacheLocation; }
      set {
        _CacheLocation = value;
        SetValue("Cache Location", value);
      }
    }

    /// <remarks>This property determines whether or not to cache the table metadata to a file store.</remarks>
    [DisplayName("Cache Metadata")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DefaultValue(false)]
    [Description("This property determines whether or not to cache the table metadata to a file store.")]
    public bool CacheMetadata {
      get { return _CacheMetadata; }
      set {
        _CacheMetadata = value;
        SetValue("Cache Metadata", value);
      }
    }

    /// <remarks>The name of the provider to be used to cache data.</remarks>
    [DisplayName("Cache Provider")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DefaultValue("")]
    [Description("The name of the provider to be used to cache data.")]
    public string CacheProvider {
      get { return _CacheProvider; }
      set {
        _CacheProvider = value;
        SetValue("Cache Provider", value);
      }
    }

    /// <remarks>The tolerance for stale data in the cache specified in seconds when using AutoCache.</remarks>
    [DisplayName("Cache Tolerance")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DefaultValue(600)]
    [Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
    public int CacheTolerance {
      // The value is in seconds. The default of 600 means cached results older than ten minutes
      // are treated as stale when AutoCache is on.
      get { return _CacheTolerance; }
      set {
        _CacheTolerance = value;
        SetValue("Cache Tolerance", value);
      }
    }

    /// <remarks>The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.</remarks>
    [DisplayName("Callback URL")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
    public string CallbackURL {
      get { return _CallbackURL; }
      set {
        _CallbackURL = value;
        SetValue("Callback URL", value);
      }
    }

    /// <remarks>Specifies the session character set for encoding and decoding character data transferred to and from the REST file. The default value is UTF-8.</remarks>
    [DisplayName("Charset")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Miscellaneous")]
    [DefaultValue("UTF-8")]
    [Description("Specifies the session character set for encoding and decoding character data transferred to and from the REST file. The default value is UTF-8.")]
    public string Charset {
      // The default is UTF-8. The value is stored as a name string and not checked against known
      // encodings here.
      get { return _Charset; }
      set {
        _Charset = value;
        SetValue("Charset", value);
      }
    }

    /// <remarks>This property can be used to specify the format of data (e.g., currency values) that is accepted by the client application.  This property can be used when the client application does not support the machine's culture settings. For example, Microsoft Access requires 'en-US'.</remarks>
    [DisplayName("Client Culture")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Miscellaneous")]
    [DefaultValue("")]
    [Description("This property can be used to specify the format of data (e.g., currency values) that is accepted by the client application.  This property can be used when the client application does not support the machine's culture settings. For example, Microsoft Access requires 'en-US'.")]
    public string ClientCulture {
      get { return _ClientCulture; }
      set {
        _ClientCulture = value;
        SetValue("Client Culture", value);
      }
    }

    /// <remarks>The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.</remarks>
    [DisplayName("Connection Life Time")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Miscellaneous")]
    [DefaultValue(0)]
    [Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
    public int ConnectionLifeTime {
      // The value is in seconds. The default of 0 appears alongside the other zero defaults for
      // integer settings.
      get { return _ConnectionLifeTime; }
      set {
        _ConnectionLifeTime = value;
        SetValue("Connection Life Time", value);
      }
    }

    /// <remarks>The type of connection to use.</remarks>
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter)), DefaultValue("Auto")]
    [CandidateValue("Auto,Local,Amazon S3,Azure Blob Storage,Azure Data Lake Storage Gen1,Azure Data Lake Storage Gen2,Azure Data Lake Storage Gen2 SSL,Azure Files,Box,Dropbox,FTP,FTPS,Google Cloud Storage,Google Drive,HDFS,HDFS Secure,HTTP,HTTPS,IBM Object Storage Source,OneDrive,Oracle Cloud Storage,SFTP,Sharepoint REST,Sharepoint SOAP,Wasabi")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Connection Type")]
    [Category("Connection")]
    [Description("The type of connection to use.")]
    public string ConnectionType {
      // The value must match one of the candidate names exactly, including spaces, for example
      // "Azure Blob Storage". The converter offers only those names in the grid.
      get { return _ConnectionType; }
      set {
        _ConnectionType = value;
        SetValue("Connection Type", value);
      }
    }

    /// <remarks>This setting can be used to specify culture settings that determine how the provider interprets certain data types that are passed into the provider.  For example, setting Culture='de-DE' will output German formats even on an American machine.</remarks>
    [DisplayName("Culture")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Miscellaneous")]
    [DefaultValue("")]
    [Description("This setting can be used to specify culture settings that determine how the provider interprets certain data types that are passed into the provider. For example, setting Culture='de-DE' will output German formats even on an American machine.")]
    public string Culture {
      // This is kept separate from ClientCulture. Culture affects how the provider reads incoming
      // values, while ClientCulture sets the format given back to the client.
      get { return _Culture; }
      set {
        _Culture = value;
        SetValue("Culture", value);
      }
    }

    /// <remarks>Other headers as determined by the user (optional).</remarks>
    [DisplayName("Custom Headers")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Category("Miscellaneous")]
    [DefaultValue("")]
    [Description("Other headers as determined by the user (optional).")]
    public string CustomHeaders {
      get { return _CustomHeaders; }
      set {
        _CustomHeaders = value;
        SetValue("Custom Headers", value);
      }
    }

    /// <remarks>The custom query string to be included in the request.</remarks>
    [DisplayName("Custom Url Params")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Miscellaneous")]
    [DefaultValue("")]
    [Description("The custom query string to be included in the request.")]
    public string CustomUrlParams {
      get { return _CustomUrlParams; }
      set {
        _CustomUrlParams = value;
        SetValue("Custom Url Params", value);
      }
    }

    /// <remarks>Specifies the data model to use when parsing XML/JSON documents and generating the database metadata.</remarks>
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter)), DefaultValue("Document")]    [CandidateValue("Document,FlattenedDocuments,Relational")]
    [DisplayName("Data Model")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("JSON and XML")]
    [Description("Specifies the data model to use when parsing XML/JSON documents and generating the database metadata.")]
    public string DataModel {
      // The type converter limits grid choices to Document, FlattenedDocuments and Relational. The
      // default is Document.
      get { return _DataModel; }
      set {
        _DataModel = value;
        SetValue("Data Model", value);
      }
    }

    /// <remarks>This property specifies a URI for the resource location.</remarks>
    [DisplayName("Data Source")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [MyBrowsable]
    [Category("Miscellaneous")]
    [DefaultValue("")]
    [Description("This property specifies a URI for the resource location.")]
    public string DataSource {
      get { return _DataSource; }
      set {
        _DataSource = value;
        SetValue("Data Source", value);
      }
    }

    /// <remarks>Limit the subfolders recursively scanned when IncludeSubdirectories is enabled.</remarks>
    [DisplayName("Directory Retrieval Depth")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Miscellaneous")]
    [DefaultValue("-1")]
    [Description("Limit the subfolders recursively scanned when IncludeSubdirectories is enabled.")]
    public string DirectoryRetrievalDepth {
      // This is kept as a string even though it holds a number. The default of "-1" is the
      // unlimited depth setting, and it is stored as text rather than as an int.
      get { return _DirectoryRetrievalDepth; }
      set {
        _DirectoryRetrievalDepth = value;
        SetValue("Directory Retrieval Depth", value);
      }
    }

    #endregion

    #region Private Variables
    /// <summary>
    /// This holds the extra settings that have no typed property. Its keys are looked up in lower
    /// case when the connection string is built.
    /// </summary>
    private Dictionary<string, string> _undocumentedProperties;
    /// <summary>
    /// The order of this list fixes the order in which extra settings appear in the output string.
    /// </summary>
    private List<string> _providerUndocumentedPropertyList;
    #endregion
  }
}
