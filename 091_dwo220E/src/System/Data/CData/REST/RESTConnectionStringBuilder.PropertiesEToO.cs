using System;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Linq;

namespace System.Data.CData.REST {
	/// <summary>
	/// A more convenient way to construct REST connection strings.
	/// </summary>
	public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// Comma-separated list of file extensions to exclude from the set of the files modeled as tables.
    /// </summary>
    [DisplayName("Exclude Files")]
    [Description("Comma-separated list of file extensions to exclude from the set of the files modeled as tables.")]
    [Category("")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string ExcludeFiles {
      // The getter returns the backing field, not the entry stored through SetValue, so it
      // reflects only what was last assigned through this property.
      get {
        return this._ExcludeFiles;
      }
      // Each setter writes two places: the backing field read by the getter, and the
      // connection-string entry under "Exclude Files". Keep both writes together so the property
      // and the built string agree.
      set {
        this._ExcludeFiles = value;
        // The key passed to SetValue is the same text as the DisplayName attribute above, so a
        // renamed key would no longer match the label shown in the property grid.
        SetValue("Exclude Files", value);
      }
    }

    /// <summary>
    /// A password used to authenticate to a proxy-based firewall.
    /// </summary>
    [DisplayName("Firewall Password")]
    [Description("A password used to authenticate to a proxy-based firewall.")]
    [Category("Firewall")]
    [PasswordPropertyText(true)]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string FirewallPassword {
      get {
        return this._FirewallPassword;
      }
      set {
        // The password is kept in the connection string in the same way as every other setting.
        // PasswordPropertyText only masks it in the property grid.
        this._FirewallPassword = value;
        SetValue("Firewall Password", value);
      }
    }

    /// <summary>
    /// The TCP port for a proxy-based firewall.
    /// </summary>
    [DisplayName("Firewall Port")]
    [Description("The TCP port for a proxy-based firewall.")]
    [Category("Firewall")]
    [DefaultValue(0)]
    [RefreshProperties(RefreshProperties.All)]
    public int FirewallPort {
      get {
        return this._FirewallPort;
      }
      set {
        // The value is stored as given. The default of 0 comes from the DefaultValue attribute,
        // and nothing here checks that the port falls in the TCP range 1 to 65535.
        this._FirewallPort = value;
        SetValue("Firewall Port", value);
      }
    }

    /// <summary>
    /// The name or IP address of a proxy-based firewall.
    /// </summary>
    [DisplayName("Firewall Server")]
    [Description("The name or IP address of a proxy-based firewall.")]
    [Category("Firewall")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string FirewallServer {
      get {
        return this._FirewallServer;
      }
      set {
        this._FirewallServer = value;
        SetValue("Firewall Server", value);
      }
    }

    /// <summary>
    /// The protocol used by a proxy-based firewall.
    /// </summary>
    [DisplayName("Firewall Type")]
    [Description("The protocol used by a proxy-based firewall.")]
    [Category("Firewall")]
    [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DefaultValue("NONE")]
    [RefreshProperties(RefreshProperties.All)]
    public string FirewallType {
      get {
        return this._FirewallType;
      }
      set {
        // Any string is accepted here. The CandidateValue list of NONE, TUNNEL, SOCKS4 and SOCKS5
        // only feeds the drop-down through the type converter.
        this._FirewallType = value;
        SetValue("Firewall Type", value);
      }
    }

    /// <summary>
    /// The user name to use to authenticate with a proxy-based firewall.
    /// </summary>
    [DisplayName("Firewall User")]
    [Description("The user name to use to authenticate with a proxy-based firewall.")]
    [Category("Firewall")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string FirewallUser {
      get {
        return this._FirewallUser;
      }
      set {
        this._FirewallUser = value;
        SetValue("Firewall User", value);
      }
    }

    /// <summary>
    /// By default, nested arrays are returned as strings of XML/JSON. The FlattenArrays property can be used to flatten the elements of nested arrays into columns of their own. Set FlattenArrays to the number of elements you want to return from nested arrays.
    /// </summary>
    [DisplayName("Flatten Arrays")]
    [Description("By default, nested arrays are returned as strings of XML/JSON. The FlattenArrays property can be used to flatten the elements of nested arrays into columns of their own. Set FlattenArrays to the number of elements you want to return from nested arrays.")]
    [Category("JSON and XML")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string FlattenArrays {
      get {
        return this._FlattenArrays;
      }
      set {
        // FlattenArrays is a string even though it holds an element count, so text such as "3" is
        // passed through unparsed. The empty default leaves arrays as XML or JSON strings.
        this._FlattenArrays = value;
        SetValue("Flatten Arrays", value);
      }
    }

    /// <summary>
    /// Set FlattenObjects to true to flatten object properties into columns of their own. Otherwise, objects nested in arrays are returned as strings of XML/JSON.
    /// </summary>
    [DisplayName("Flatten Objects")]
    [Description("Set FlattenObjects to true to flatten object properties into columns of their own. Otherwise, objects nested in arrays are returned as strings of XML/JSON.")]
    [Category("JSON and XML")]
    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.All)]
    public bool FlattenObjects {
      get {
        return this._FlattenObjects;
      }
      set {
        // A bool is passed to SetValue, unlike most settings here, which pass strings. The default
        // is true, so objects are flattened unless this is set to false.
        this._FlattenObjects = value;
        SetValue("Flatten Objects", value);
      }
    }

    /// <summary>
    /// The format used to parse all CSV files.
    /// </summary>
    [DisplayName("FMT")]
    [Description("The format used to parse all CSV files.")]
    [Category("CSV")]
    [DefaultValue("CsvDelimited")]
    [RefreshProperties(RefreshProperties.All)]
    public string FMT {
      get {
        return this._FMT;
      }
      set {
        // The key is the bare "FMT", matching the DisplayName, not a spaced form like the other
        // keys.
        this._FMT = value;
        SetValue("FMT", value);
      }
    }

    /// <summary>
    /// The Format property specifies the format reported by the data source.
    /// </summary>
    [DisplayName("Format")]
    [Description("The Format property specifies the format reported by the data source.")]
    [Category("Connection")]
    [CandidateValue("XML,JSON,CSV")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DefaultValue("JSON")]
    [RefreshProperties(RefreshProperties.All)]
    public string Format {
      get {
        return this._Format;
      }
      set {
        // The stored value is not compared with the XML, JSON and CSV candidates. Any other text
        // is written as it stands.
        this._Format = value;
        SetValue("Format", value);
      }
    }

    /// <summary>
    /// Indicates the user preference as to when schemas should be generated and saved.
    /// </summary>
    [DisplayName("Generate Schema Files")]
    [Description("Indicates the user preference as to when schemas should be generated and saved.")]
    [Category("")]
    [CandidateValue("Never,OnUse,OnStart,OnCreate")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DefaultValue("Never")]
    [RefreshProperties(RefreshProperties.All)]
    public string GenerateSchemaFiles {
      get {
        return this._GenerateSchemaFiles;
      }
      set {
        // The Never, OnUse, OnStart and OnCreate candidates only drive the drop-down. The string
        // is stored unchecked.
        this._GenerateSchemaFiles = value;
        SetValue("Generate Schema Files", value);
      }
    }

    /// <summary>
    /// Whether to get column names from the first line of CSV files.
    /// </summary>
    [DisplayName("Include Column Headers")]
    [Description("Whether to get column names from the first line of CSV files.")]
    [Category("CSV")]
    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.All)]
    public bool IncludeColumnHeaders {
      get {
        return this._IncludeColumnHeaders;
      }
      set {
        // The default is true, so the first CSV line is used for column names unless this is
        // turned off.
        this._IncludeColumnHeaders = value;
        SetValue("Include Column Headers", value);
      }
    }

    /// <summary>
    /// Indicates if you want to include Dropbox team files and folders.
    /// </summary>
    [DisplayName("Include Dropbox Team Resources")]
    [Description("Indicates if you want to include Dropbox team files and folders.")]
    [Category("")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    public bool IncludeDropboxTeamResources {
      get {
        return this._IncludeDropboxTeamResources;
      }
      set {
        this._IncludeDropboxTeamResources = value;
        SetValue("Include Dropbox Team Resources", value);
      }
    }

    /// <summary>
    /// Comma-separated list of file extensions to include into the set of the files modeled as tables.
    /// </summary>
    [DisplayName("Include Files")]
    [Description("Comma-separated list of file extensions to include into the set of the files modeled as tables.")]
    [Category("")]
    [DefaultValue("TXT,TAB")]
    [RefreshProperties(RefreshProperties.All)]
    public string IncludeFiles {
      get {
        return this._IncludeFiles;
      }
      set {
        // The default is "TXT,TAB", a comma-separated list. The list is stored as one string and
        // is not split or trimmed here.
        this._IncludeFiles = value;
        SetValue("Include Files", value);
      }
    }

    /// <summary>
    /// Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.
    /// </summary>
    [DisplayName("Initiate OAuth")]
    [Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
    [Category("OAuth")]
    [CandidateValue("OFF,GETANDREFRESH,REFRESH")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DefaultValue("OFF")]
    [RefreshProperties(RefreshProperties.All)]
    public string InitiateOAuth {
      get {
        return this._InitiateOAuth;
      }
      set {
        // The default is OFF. GETANDREFRESH and REFRESH are offered through the converter, but any
        // string set here is written unchanged.
        this._InitiateOAuth = value;
        SetValue("Initiate OAuth", value);
      }
    }

    /// <summary>
    /// Specifies the format of the JSON document. Only has an effect when Format is set to JSON.
    /// </summary>
    [DisplayName("JSON Format")]
    [Description("Specifies the format of the JSON document. Only has an effect when Format is set to JSON.")]
    [Category("JSON and XML")]
    [CandidateValue("JSON,JSONRows,LDJSON")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DefaultValue("JSON")]
    [RefreshProperties(RefreshProperties.All)]
    public string JSONFormat {
      get {
        return this._JSONFormat;
      }
      set {
        // This value is stored whatever Format holds. Its description says it only takes effect
        // when Format is JSON.
        this._JSONFormat = value;
        SetValue("JSON Format", value);
      }
    }

    /// <summary>
    /// The Kerberos Key Distribution Center (KDC) service used to authenticate the user.
    /// </summary>
    [DisplayName("Kerberos KDC")]
    [Description("The Kerberos Key Distribution Center (KDC) service used to authenticate the user.")]
    [Category("Kerberos")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosKDC {
      get {
        return this._KerberosKDC;
      }
      set {
        this._KerberosKDC = value;
        SetValue("Kerberos KDC", value);
      }
    }

    /// <summary>
    /// The Keytab file containing your pairs of Kerberos principals and encrypted keys.
    /// </summary>
    [DisplayName("Kerberos Keytab File")]
    [Description("The Keytab file containing your pairs of Kerberos principals and encrypted keys.")]
    [Category("Kerberos")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosKeytabFile {
      get {
        return this._KerberosKeytabFile;
      }
      set {
        // This holds a file path as plain text. Nothing here checks that the file exists.
        this._KerberosKeytabFile = value;
        SetValue("Kerberos Keytab File", value);
      }
    }

    /// <summary>
    /// The Kerberos Realm used to authenticate the user with.
    /// </summary>
    [DisplayName("Kerberos Realm")]
    [Description("The Kerberos Realm used to authenticate the user with.")]
    [Category("Kerberos")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosRealm {
      get {
        return this._KerberosRealm;
      }
      set {
        this._KerberosRealm = value;
        SetValue("Kerberos Realm", value);
      }
    }

    /// <summary>
    /// The Kerberos KDC of the service.
    /// </summary>
    [DisplayName("Kerberos Service KDC")]
    [Description("The Kerberos KDC of the service.")]
    [Category("Kerberos")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosServiceKDC {
      get {
        return this._KerberosServiceKDC;
      }
      set {
        this._KerberosServiceKDC = value;
        SetValue("Kerberos Service KDC", value);
      }
    }

    /// <summary>
    /// The Kerberos realm of the service.
    /// </summary>
    [DisplayName("Kerberos Service Realm")]
    [Description("The Kerberos realm of the service.")]
    [Category("Kerberos")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosServiceRealm {
      get {
        return this._KerberosServiceRealm;
      }
      set {
        this._KerberosServiceRealm = value;
        SetValue("Kerberos Service Realm", value);
      }
    }

    /// <summary>
    /// The service principal name (SPN) for the Kerberos Domain Controller.
    /// </summary>
    [DisplayName("Kerberos SPN")]
    [Description("The service principal name (SPN) for the Kerberos Domain Controller.")]
    [Category("Kerberos")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosSPN {
      get {
        return this._KerberosSPN;
      }
      set {
        this._KerberosSPN = value;
        SetValue("Kerberos SPN", value);
      }
    }

    /// <summary>
    /// The full file path to an MIT Kerberos credential cache file.
    /// </summary>
    [DisplayName("Kerberos Ticket Cache")]
    [Description("The full file path to an MIT Kerberos credential cache file.")]
    [Category("Kerberos")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosTicketCache {
      get {
        return this._KerberosTicketCache;
      }
      set {
        // This holds a file path as plain text. It is not resolved or checked here.
        this._KerberosTicketCache = value;
        SetValue("Kerberos Ticket Cache", value);
      }
    }

    /// <summary>
    /// A path to the directory that contains the schema files defining tables, views, and stored procedures.
    /// </summary>
    [DisplayName("Location")]
    [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
    [Category("Schema")]
    [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [DefaultValue("%APPDATA%\\CData\\REST Data Provider\\Schema")]
    [RefreshProperties(RefreshProperties.All)]
    public string Location {
      get {
        return this._Location;
      }
      set {
        // The default contains %APPDATA%, which is kept as literal text by this builder. Any
        // expansion happens wherever the value is read.
        this._Location = value;
        SetValue("Location", value);
      }
    }

    /// <summary>
    /// A filepath which designates the name and location of the log file.
    /// </summary>
    [DisplayName("Logfile")]
    [Description("A filepath which designates the name and location of the log file.")]
    [Category("Logging")]
    [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string Logfile {
      get {
        return this._Logfile;
      }
      set {
        // The FileSelector editor only helps pick a path. The value is stored as typed.
        this._Logfile = value;
        SetValue("Logfile", value);
      }
    }

    /// <summary>
    /// Core modules to be included in the log file.
    /// </summary>
    [DisplayName("Log Modules")]
    [Description("Core modules to be included in the log file.")]
    [Category("Logging")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string LogModules {
      get {
        return this._LogModules;
      }
      set {
        this._LogModules = value;
        SetValue("Log Modules", value);
      }
    }

    /// <summary>
    /// A string specifying the maximum file count of log files.
    /// </summary>
    [DisplayName("Max Log File Count")]
    [Description("A string specifying the maximum file count of log files.")]
    [Category("Logging")]
    [DefaultValue(-1)]
    [RefreshProperties(RefreshProperties.All)]
    public int MaxLogFileCount {
      get {
        return this._MaxLogFileCount;
      }
      set {
        // The default is -1, kept as an int. The key stores the number, although the description
        // calls it a string.
        this._MaxLogFileCount = value;
        SetValue("Max Log File Count", value);
      }
    }

    /// <summary>
    /// A string specifying the maximum size in bytes for a log file (for example, 10 MB).
    /// </summary>
    [DisplayName("Max Log File Size")]
    [Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
    [Category("Logging")]
    [DefaultValue("100MB")]
    [RefreshProperties(RefreshProperties.All)]
    public string MaxLogFileSize {
      get {
        return this._MaxLogFileSize;
      }
      set {
        // The size is a string with a unit, for example the default "100MB", and is not converted
        // to a byte count here.
        this._MaxLogFileSize = value;
        SetValue("Max Log File Size", value);
      }
    }

    /// <summary>
    /// Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.
    /// </summary>
    [DisplayName("Max Rows")]
    [Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
    [Category("")]
    [DefaultValue(-1)]
    [RefreshProperties(RefreshProperties.All)]
    public int MaxRows {
      get {
        return this._MaxRows;
      }
      set {
        // The default of -1 sits outside any real row count. Any int, including 0 or a negative
        // number, is stored as given.
        this._MaxRows = value;
        SetValue("Max Rows", value);
      }
    }

    /// <summary>
    /// Used when aggregating multiple files into one table, this property specifies a specific file to read to determined the aggregated table schema.
    /// </summary>
    [DisplayName("Metadata Discovery URI")]
    [Description("Used when aggregating multiple files into one table, this property specifies a specific file to read to determined the aggregated table schema.")]
    [Category("")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string MetadataDiscoveryURI {
      get {
        return this._MetadataDiscoveryURI;
      }
      set {
        this._MetadataDiscoveryURI = value;
        SetValue("Metadata Discovery URI", value);
      }
    }

    /// <summary>
    /// The serial number of the MFA device if one is being used.
    /// </summary>
    [DisplayName("MFA Serial Number")]
    [Description("The serial number of the MFA device if one is being used.")]
    [Category("AWS Authentication")]
    [MyBrowsable]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string MFASerialNumber {
      get {
        return this._MFASerialNumber;
      }
      set {
        // The MyBrowsable attribute affects how the grid shows this property. It has no effect on
        // this setter, which always writes the value.
        this._MFASerialNumber = value;
        SetValue("MFA Serial Number", value);
      }
    }

    /// <summary>
    /// The temporary token available from your MFA device.
    /// </summary>
    [DisplayName("MFA Token")]
    [Description("The temporary token available from your MFA device.")]
    [Category("AWS Authentication")]
    [MyBrowsable]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string MFAToken {
      get {
        return this._MFAToken;
      }
      set {
        // The token is stored in the connection string like any other value, so it stays there
        // until it is replaced.
        this._MFAToken = value;
        SetValue("MFA Token", value);
      }
    }

    /// <summary>
    /// The access token for connecting using OAuth.
    /// </summary>
    [DisplayName("OAuth Access Token")]
    [Description("The access token for connecting using OAuth.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthAccessToken {
      get {
        return this._OAuthAccessToken;
      }
      set {
        // The access token is written to the connection string unmasked. Unlike the firewall
        // password, this property has no PasswordPropertyText attribute.
        this._OAuthAccessToken = value;
        SetValue("OAuth Access Token", value);
      }
    }

    /// <summary>
    /// The OAuth access token secret for connecting using OAuth.
    /// </summary>
    [DisplayName("OAuth Access Token Secret")]
    [Description("The OAuth access token secret for connecting using OAuth.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthAccessTokenSecret {
      get {
        return this._OAuthAccessTokenSecret;
      }
      set {
        // The secret is stored as plain text in the connection string.
        this._OAuthAccessTokenSecret = value;
        SetValue("OAuth Access Token Secret", value);
      }
    }

    /// <summary>
    /// The URL to retrieve the OAuth access token from.
    /// </summary>
    [DisplayName("OAuth Access Token URL")]
    [Description("The URL to retrieve the OAuth access token from.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthAccessTokenURL {
      get {
        return this._OAuthAccessTokenURL;
      }
      set {
        this._OAuthAccessTokenURL = value;
        SetValue("OAuth Access Token URL", value);
      }
    }

    /// <summary>
    /// The authorization URL for the OAuth service.
    /// </summary>
    [DisplayName("OAuth Authorization URL")]
    [Description("The authorization URL for the OAuth service.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthAuthorizationURL {
      get {
        return this._OAuthAuthorizationURL;
      }
      set {
        this._OAuthAuthorizationURL = value;
        SetValue("OAuth Authorization URL", value);
      }
    }

    /// <summary>
    /// The client Id assigned when you register your application with an OAuth authorization server.
    /// </summary>
    [DisplayName("OAuth Client Id")]
    [Description("The client Id assigned when you register your application with an OAuth authorization server.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthClientId {
      get {
        return this._OAuthClientId;
      }
      set {
        this._OAuthClientId = value;
        SetValue("OAuth Client Id", value);
      }
    }

    /// <summary>
    /// The client secret assigned when you register your application with an OAuth authorization server.
    /// </summary>
    [DisplayName("OAuth Client Secret")]
    [Description("The client secret assigned when you register your application with an OAuth authorization server.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthClientSecret {
      get {
        return this._OAuthClientSecret;
      }
      set {
        // The client secret has no PasswordPropertyText attribute, so the grid shows it in plain
        // view. It is still written to the connection string.
        this._OAuthClientSecret = value;
        SetValue("OAuth Client Secret", value);
      }
    }

    /// <summary>
    /// The lifetime in seconds of the OAuth AccessToken.
    /// </summary>
    [DisplayName("OAuth Expires In")]
    [Description("The lifetime in seconds of the OAuth AccessToken.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthExpiresIn {
      get {
        return this._OAuthExpiresIn;
      }
      set {
        // The lifetime in seconds is kept as a string, with an empty default, so a value such as
        // "3600" is not parsed here.
        this._OAuthExpiresIn = value;
        SetValue("OAuth Expires In", value);
      }
    }

    /// <summary>
    /// The grant type for the OAuth flow.
    /// </summary>
    [DisplayName("OAuth Grant Type")]
    [Description("The grant type for the OAuth flow.")]
    [Category("OAuth")]
    [CandidateValue("CODE,CLIENT,PASSWORD")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DefaultValue("CODE")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthGrantType {
      get {
        return this._OAuthGrantType;
      }
      set {
        // The default is CODE. CLIENT and PASSWORD are the other candidates, but the setter does
        // not enforce them.
        this._OAuthGrantType = value;
        SetValue("OAuth Grant Type", value);
      }
    }

    /// <summary>
    /// Whether to include the callback URL in an access token request.
    /// </summary>
    [DisplayName("OAuth Include Callback URL")]
    [Description("Whether to include the callback URL in an access token request.")]
    [Category("OAuth")]
    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.All)]
    public bool OAuthIncludeCallbackURL {
      get {
        return this._OAuthIncludeCallbackURL;
      }
      set {
        // The default is true, so the callback URL is included unless this is switched off.
        this._OAuthIncludeCallbackURL = value;
        SetValue("OAuth Include Callback URL", value);
      }
    }

    /// <summary>
    /// A space-separated list of entities that may use the JWT.
    /// </summary>
    [DisplayName("OAuth JWT Audience")]
    [Description("A space-separated list of entities that may use the JWT.")]
    [Category("JWT OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthJWTAudience {
      get {
        return this._OAuthJWTAudience;
      }
      set {
        // Several audiences go in this one space-separated string, not a comma-separated list.
        this._OAuthJWTAudience = value;
        SetValue("OAuth JWT Audience", value);
      }
    }

    /// <summary>
    /// The JWT Certificate store.
    /// </summary>
    [DisplayName("OAuth JWT Cert")]
    [Description("The JWT Certificate store.")]
    [Category("JWT OAuth")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthJWTCert {
      get {
        return this._OAuthJWTCert;
      }
      set {
        // The multiline editor allows a certificate body to be pasted in, so the stored value may
        // contain line breaks.
        this._OAuthJWTCert = value;
        SetValue("OAuth JWT Cert", value);
      }
    }

    /// <summary>
    /// The password for the OAuth JWT certificate.
    /// </summary>
    [DisplayName("OAuth JWT Cert Password")]
    [Description("The password for the OAuth JWT certificate.")]
    [Category("JWT OAuth")]
    [PasswordPropertyText(true)]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthJWTCertPassword {
      get {
        return this._OAuthJWTCertPassword;
      }
      set {
        // The grid masks this value, but it is written to the connection string as entered.
        this._OAuthJWTCertPassword = value;
        SetValue("OAuth JWT Cert Password", value);
      }
    }

    /// <summary>
    /// The subject of the OAuth JWT certificate.
    /// </summary>
    [DisplayName("OAuth JWT Cert Subject")]
    [Description("The subject of the OAuth JWT certificate.")]
    [Category("JWT OAuth")]
    [DefaultValue("*")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthJWTCertSubject {
      get {
        return this._OAuthJWTCertSubject;
      }
      set {
        // The default is "*", not empty. Clearing it stores an empty string in its place.
        this._OAuthJWTCertSubject = value;
        SetValue("OAuth JWT Cert Subject", value);
      }
    }

    /// <summary>
    /// The type of key store containing the JWT Certificate.
    /// </summary>
    [DisplayName("OAuth JWT Cert Type")]
    [Description("The type of key store containing the JWT Certificate.")]
    [Category("JWT OAuth")]
    [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,GOOGLEJSON,GOOGLEJSONBLOB")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DefaultValue("USER")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthJWTCertType {
      get {
        return this._OAuthJWTCertType;
      }
      set {
        // The candidate list covers both file and blob store types. The value is stored without
        // checking that it names one of them.
        this._OAuthJWTCertType = value;
        SetValue("OAuth JWT Cert Type", value);
      }
    }

    /// <summary>
    /// The issuer of the Java Web Token.
    /// </summary>
    [DisplayName("OAuth JWT Issuer")]
    [Description("The issuer of the Java Web Token.")]
    [Category("JWT OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthJWTIssuer {
      get {
        return this._OAuthJWTIssuer;
      }
      set {
        this._OAuthJWTIssuer = value;
        SetValue("OAuth JWT Issuer", value);
      }
    }

    /// <summary>
    /// The user subject for which the application is requesting delegated access.
    /// </summary>
    [DisplayName("OAuth JWT Subject")]
    [Description("The user subject for which the application is requesting delegated access.")]
    [Category("JWT OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthJWTSubject {
      get {
        return this._OAuthJWTSubject;
      }
      set {
        this._OAuthJWTSubject = value;
        SetValue("OAuth JWT Subject", value);
      }
    }

    /// <summary>
    /// How long the JWT should remain valid, in seconds.
    /// </summary>
    [DisplayName("OAuth JWT Validity Time")]
    [Description("How long the JWT should remain valid, in seconds.")]
    [Category("JWT OAuth")]
    [DefaultValue(3600)]
    [RefreshProperties(RefreshProperties.All)]
    public int OAuthJWTValidityTime {
      get {
        return this._OAuthJWTValidityTime;
      }
      set {
        // The value is in seconds. The default of 3600 equals 60 × 60, or one hour. Zero and
        // negative numbers are stored unchecked.
        this._OAuthJWTValidityTime = value;
        SetValue("OAuth JWT Validity Time", value);
      }
    }

    /// <summary>
    /// A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.
    /// </summary>
    [DisplayName("OAuth Params")]
    [Description("A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthParams {
      get {
        return this._OAuthParams;
      }
      set {
        // Each extra parameter is written as paramname=value, separated by commas, for example
        // "a=1,b=2". The whole list is stored as one string.
        this._OAuthParams = value;
        SetValue("OAuth Params", value);
      }
    }
  }
}
