/*
 * Converts a connection setting name, written either as one run of words with no spaces or as
 * words separated by single spaces, into the spaced form, and gives back an empty string when the
 * name is not known. All the work is one override of the base provider's LookupName, a linear
 * chain of branches that each test the input against the two spellings of one setting. No state is
 * kept between calls, so calls need no order and each call stands alone. The first branch whose
 * test passes supplies the result, and later branches are not evaluated.
 */
namespace System.Data.CData.Excel {
  /// <summary>
  /// A sealed provider whose only addition to SettingPropertyProvider is the name table inside
  /// LookupName. It has no fields, so one instance can serve any number of calls. Adding a setting
  /// means adding one branch to that method; nothing else here has to change.
  /// </summary>
  internal sealed class ExcelPropertyProvider : SettingPropertyProvider {
    /// <summary>
    /// Returns the spaced spelling of a known setting, whichever of its two accepted spellings the
    /// caller passed. For example, "AWSAccessKey" and "AWS Access Key" both return "AWS Access
    /// Key", and "SharePointEdition" returns "Share Point Edition", with the spaces exactly as they
    /// appear in the branch. Single-word names such as "Charset" or "Timeout" compare the same text
    /// twice and return it unchanged. A name that matches no branch, such as "Foo", falls through
    /// every test and gets string.Empty. How letter case, null or surrounding spaces are treated
    /// rests entirely on StringHelper.Compare.
    /// </summary>
    public override string LookupName(string name) {
      // Each branch treats a Compare result of zero as a match and tests the unspaced spelling
      // first, then the spaced one. The string returned must be the same text as the second
      // spelling, so both accepted inputs map to one canonical name. The branches are checked from
      // the top in order. A name near the end, such as "Views", costs up to two Compare calls for
      // every branch above it. Placing a new branch higher or lower changes only how long a lookup
      // takes, as long as its two spellings match no other branch. A new branch must still come
      // before the final else that returns string.Empty.
      if (StringHelper.Compare(name, "AccessKey") == 0 || StringHelper.Compare(name, "Access Key") == 0)
        return "Access Key";
      else if (StringHelper.Compare(name, "AggregateFiles") == 0 || StringHelper.Compare(name, "Aggregate Files") == 0)
        return "Aggregate Files";
      else if (StringHelper.Compare(name, "AllowFormula") == 0 || StringHelper.Compare(name, "Allow Formula") == 0)
        return "Allow Formula";
      else if (StringHelper.Compare(name, "AuthKey") == 0 || StringHelper.Compare(name, "Auth Key") == 0)
        return "Auth Key";
      else if (StringHelper.Compare(name, "AuthScheme") == 0 || StringHelper.Compare(name, "Auth Scheme") == 0)
        return "Auth Scheme";
      else if (StringHelper.Compare(name, "AuthToken") == 0 || StringHelper.Compare(name, "Auth Token") == 0)
        return "Auth Token";
      else if (StringHelper.Compare(name, "AutoCache") == 0 || StringHelper.Compare(name, "Auto Cache") == 0)
        return "Auto Cache";
      else if (StringHelper.Compare(name, "AWSAccessKey") == 0 || StringHelper.Compare(name, "AWS Access Key") == 0)
        return "AWS Access Key";
      else if (StringHelper.Compare(name, "AWSExternalId") == 0 || StringHelper.Compare(name, "AWS External Id") == 0)
        return "AWS External Id";
      else if (StringHelper.Compare(name, "AWSPrincipalARN") == 0 || StringHelper.Compare(name, "AWS Principal ARN") == 0)
        return "AWS Principal ARN";
      else if (StringHelper.Compare(name, "AWSRegion") == 0 || StringHelper.Compare(name, "AWS Region") == 0)
        return "AWS Region";
      else if (StringHelper.Compare(name, "AWSRoleARN") == 0 || StringHelper.Compare(name, "AWS Role ARN") == 0)
        return "AWS Role ARN";
      else if (StringHelper.Compare(name, "AWSSecretKey") == 0 || StringHelper.Compare(name, "AWS Secret Key") == 0)
        return "AWS Secret Key";
      else if (StringHelper.Compare(name, "AWSSessionToken") == 0 || StringHelper.Compare(name, "AWS Session Token") == 0)
        return "AWS Session Token";
      else if (StringHelper.Compare(name, "AWSWebIdentityToken") == 0 || StringHelper.Compare(name, "AWS Web Identity Token") == 0)
        return "AWS Web Identity Token";
      else if (StringHelper.Compare(name, "AzureAccessKey") == 0 || StringHelper.Compare(name, "Azure Access Key") == 0)
        return "Azure Access Key";
      else if (StringHelper.Compare(name, "AzureEnvironment") == 0 || StringHelper.Compare(name, "Azure Environment") == 0)
        return "Azure Environment";
      else if (StringHelper.Compare(name, "AzureSharedAccessSignature") == 0 || StringHelper.Compare(name, "Azure Shared Access Signature") == 0)
        return "Azure Shared Access Signature";
      else if (StringHelper.Compare(name, "AzureStorageAccount") == 0 || StringHelper.Compare(name, "Azure Storage Account") == 0)
        return "Azure Storage Account";
      else if (StringHelper.Compare(name, "AzureTenant") == 0 || StringHelper.Compare(name, "Azure Tenant") == 0)
        return "Azure Tenant";
      else if (StringHelper.Compare(name, "BatchSize") == 0 || StringHelper.Compare(name, "Batch Size") == 0)
        return "Batch Size";
      else if (StringHelper.Compare(name, "BrowsableSchemas") == 0 || StringHelper.Compare(name, "Browsable Schemas") == 0)
        return "Browsable Schemas";
      else if (StringHelper.Compare(name, "BufferChanges") == 0 || StringHelper.Compare(name, "Buffer Changes") == 0)
        return "Buffer Changes";
      else if (StringHelper.Compare(name, "CacheConnection") == 0 || StringHelper.Compare(name, "Cache Connection") == 0)
        return "Cache Connection";
      else if (StringHelper.Compare(name, "CacheLocation") == 0 || StringHelper.Compare(name, "Cache Location") == 0)
        return "Cache Location";
      else if (StringHelper.Compare(name, "CacheMetadata") == 0 || StringHelper.Compare(name, "Cache Metadata") == 0)
        return "Cache Metadata";
      else if (StringHelper.Compare(name, "CacheProvider") == 0 || StringHelper.Compare(name, "Cache Provider") == 0)
        return "Cache Provider";
      else if (StringHelper.Compare(name, "CacheTolerance") == 0 || StringHelper.Compare(name, "Cache Tolerance") == 0)
        return "Cache Tolerance";
      else if (StringHelper.Compare(name, "CallbackURL") == 0 || StringHelper.Compare(name, "Callback URL") == 0)
        return "Callback URL";
      else if (StringHelper.Compare(name, "Charset") == 0 || StringHelper.Compare(name, "Charset") == 0)
        return "Charset";
      else if (StringHelper.Compare(name, "ClientCulture") == 0 || StringHelper.Compare(name, "Client Culture") == 0)
        return "Client Culture";
      else if (StringHelper.Compare(name, "ConnectionLifeTime") == 0 || StringHelper.Compare(name, "Connection Life Time") == 0)
        return "Connection Life Time";
      else if (StringHelper.Compare(name, "ConnectionType") == 0 || StringHelper.Compare(name, "Connection Type") == 0)
        return "Connection Type";
      else if (StringHelper.Compare(name, "CredentialsLocation") == 0 || StringHelper.Compare(name, "Credentials Location") == 0)
        return "Credentials Location";
      else if (StringHelper.Compare(name, "Culture") == 0 || StringHelper.Compare(name, "Culture") == 0)
        return "Culture";
      else if (StringHelper.Compare(name, "CustomHeaders") == 0 || StringHelper.Compare(name, "Custom Headers") == 0)
        return "Custom Headers";
      else if (StringHelper.Compare(name, "CustomUrlParams") == 0 || StringHelper.Compare(name, "Custom Url Params") == 0)
        return "Custom Url Params";
      else if (StringHelper.Compare(name, "DefineTables") == 0 || StringHelper.Compare(name, "Define Tables") == 0)
        return "Define Tables";
      else if (StringHelper.Compare(name, "DirectoryRetrievalDepth") == 0 || StringHelper.Compare(name, "Directory Retrieval Depth") == 0)
        return "Directory Retrieval Depth";
      else if (StringHelper.Compare(name, "EmptyValueMode") == 0 || StringHelper.Compare(name, "Empty Value Mode") == 0)
        return "Empty Value Mode";
      else if (StringHelper.Compare(name, "EnableOleDbCompatibility") == 0 || StringHelper.Compare(name, "Enable Ole Db Compatibility") == 0)
        return "Enable Ole Db Compatibility";
      else if (StringHelper.Compare(name, "ExcelFile") == 0 || StringHelper.Compare(name, "Excel File") == 0)
        return "Excel File";
      else if (StringHelper.Compare(name, "FirewallPassword") == 0 || StringHelper.Compare(name, "Firewall Password") == 0)
        return "Firewall Password";
      else if (StringHelper.Compare(name, "FirewallPort") == 0 || StringHelper.Compare(name, "Firewall Port") == 0)
        return "Firewall Port";
      else if (StringHelper.Compare(name, "FirewallServer") == 0 || StringHelper.Compare(name, "Firewall Server") == 0)
        return "Firewall Server";
      else if (StringHelper.Compare(name, "FirewallType") == 0 || StringHelper.Compare(name, "Firewall Type") == 0)
        return "Firewall Type";
      else if (StringHelper.Compare(name, "FirewallUser") == 0 || StringHelper.Compare(name, "Firewall User") == 0)
        return "Firewall User";
      else if (StringHelper.Compare(name, "FolderId") == 0 || StringHelper.Compare(name, "Folder Id") == 0)
        return "Folder Id";
      else if (StringHelper.Compare(name, "GenerateSchemaFiles") == 0 || StringHelper.Compare(name, "Generate Schema Files") == 0)
        return "Generate Schema Files";
      else if (StringHelper.Compare(name, "HasCrossSheetReferences") == 0 || StringHelper.Compare(name, "Has Cross Sheet References") == 0)
        return "Has Cross Sheet References";
      else if (StringHelper.Compare(name, "Header") == 0 || StringHelper.Compare(name, "Header") == 0)
        return "Header";
      else if (StringHelper.Compare(name, "IgnoreCalcError") == 0 || StringHelper.Compare(name, "Ignore Calc Error") == 0)
        return "Ignore Calc Error";
      else if (StringHelper.Compare(name, "IncludeCustomNames") == 0 || StringHelper.Compare(name, "Include Custom Names") == 0)
        return "Include Custom Names";
      else if (StringHelper.Compare(name, "IncludeDropboxTeamResources") == 0 || StringHelper.Compare(name, "Include Dropbox Team Resources") == 0)
        return "Include Dropbox Team Resources";
      else if (StringHelper.Compare(name, "IncludeItemsFromAllDrives") == 0 || StringHelper.Compare(name, "Include Items From All Drives") == 0)
        return "Include Items From All Drives";
      else if (StringHelper.Compare(name, "IncludeSubdirectories") == 0 || StringHelper.Compare(name, "Include Subdirectories") == 0)
        return "Include Subdirectories";
      else if (StringHelper.Compare(name, "InitiateOAuth") == 0 || StringHelper.Compare(name, "Initiate OAuth") == 0)
        return "Initiate OAuth";
      else if (StringHelper.Compare(name, "KerberosKDC") == 0 || StringHelper.Compare(name, "Kerberos KDC") == 0)
        return "Kerberos KDC";
      else if (StringHelper.Compare(name, "KerberosKeytabFile") == 0 || StringHelper.Compare(name, "Kerberos Keytab File") == 0)
        return "Kerberos Keytab File";
      else if (StringHelper.Compare(name, "KerberosRealm") == 0 || StringHelper.Compare(name, "Kerberos Realm") == 0)
        return "Kerberos Realm";
      else if (StringHelper.Compare(name, "KerberosServiceKDC") == 0 || StringHelper.Compare(name, "Kerberos Service KDC") == 0)
        return "Kerberos Service KDC";
      else if (StringHelper.Compare(name, "KerberosServiceRealm") == 0 || StringHelper.Compare(name, "Kerberos Service Realm") == 0)
        return "Kerberos Service Realm";
      else if (StringHelper.Compare(name, "KerberosSPN") == 0 || StringHelper.Compare(name, "Kerberos SPN") == 0)
        return "Kerberos SPN";
      else if (StringHelper.Compare(name, "KerberosTicketCache") == 0 || StringHelper.Compare(name, "Kerberos Ticket Cache") == 0)
        return "Kerberos Ticket Cache";
      else if (StringHelper.Compare(name, "KerberosUser") == 0 || StringHelper.Compare(name, "Kerberos User") == 0)
        return "Kerberos User";
      else if (StringHelper.Compare(name, "Location") == 0 || StringHelper.Compare(name, "Location") == 0)
        return "Location";
      else if (StringHelper.Compare(name, "Logfile") == 0 || StringHelper.Compare(name, "Logfile") == 0)
        return "Logfile";
      else if (StringHelper.Compare(name, "LogModules") == 0 || StringHelper.Compare(name, "Log Modules") == 0)
        return "Log Modules";
      else if (StringHelper.Compare(name, "MaxLogFileCount") == 0 || StringHelper.Compare(name, "Max Log File Count") == 0)
        return "Max Log File Count";
      else if (StringHelper.Compare(name, "MaxLogFileSize") == 0 || StringHelper.Compare(name, "Max Log File Size") == 0)
        return "Max Log File Size";
      else if (StringHelper.Compare(name, "MaxRows") == 0 || StringHelper.Compare(name, "Max Rows") == 0)
        return "Max Rows";
      else if (StringHelper.Compare(name, "MetadataDiscoveryURI") == 0 || StringHelper.Compare(name, "Metadata Discovery URI") == 0)
        return "Metadata Discovery URI";
      else if (StringHelper.Compare(name, "MFASerialNumber") == 0 || StringHelper.Compare(name, "MFA Serial Number") == 0)
        return "MFA Serial Number";
      else if (StringHelper.Compare(name, "MFAToken") == 0 || StringHelper.Compare(name, "MFA Token") == 0)
        return "MFA Token";
      else if (StringHelper.Compare(name, "NullValueMode") == 0 || StringHelper.Compare(name, "Null Value Mode") == 0)
        return "Null Value Mode";
      else if (StringHelper.Compare(name, "NullValues") == 0 || StringHelper.Compare(name, "Null Values") == 0)
        return "Null Values";
      else if (StringHelper.Compare(name, "OAuthAccessToken") == 0 || StringHelper.Compare(name, "OAuth Access Token") == 0)
        return "OAuth Access Token";
      else if (StringHelper.Compare(name, "OAuthAccessTokenSecret") == 0 || StringHelper.Compare(name, "OAuth Access Token Secret") == 0)
        return "OAuth Access Token Secret";
      else if (StringHelper.Compare(name, "OAuthAccessTokenURL") == 0 || StringHelper.Compare(name, "OAuth Access Token URL") == 0)
        return "OAuth Access Token URL";
      else if (StringHelper.Compare(name, "OAuthAuthorizationURL") == 0 || StringHelper.Compare(name, "OAuth Authorization URL") == 0)
        return "OAuth Authorization URL";
      else if (StringHelper.Compare(name, "OAuthClientId") == 0 || StringHelper.Compare(name, "OAuth Client Id") == 0)
        return "OAuth Client Id";
      else if (StringHelper.Compare(name, "OAuthClientSecret") == 0 || StringHelper.Compare(name, "OAuth Client Secret") == 0)
        return "OAuth Client Secret";
      else if (StringHelper.Compare(name, "OAuthExpiresIn") == 0 || StringHelper.Compare(name, "OAuth Expires In") == 0)
        return "OAuth Expires In";
      else if (StringHelper.Compare(name, "OAuthGrantType") == 0 || StringHelper.Compare(name, "OAuth Grant Type") == 0)
        return "OAuth Grant Type";
      else if (StringHelper.Compare(name, "OAuthIncludeCallbackURL") == 0 || StringHelper.Compare(name, "OAuth Include Callback URL") == 0)
        return "OAuth Include Callback URL";
      else if (StringHelper.Compare(name, "OAuthJWTCert") == 0 || StringHelper.Compare(name, "OAuth JWT Cert") == 0)
        return "OAuth JWT Cert";
      else if (StringHelper.Compare(name, "OAuthJWTCertPassword") == 0 || StringHelper.Compare(name, "OAuth JWT Cert Password") == 0)
        return "OAuth JWT Cert Password";
      else if (StringHelper.Compare(name, "OAuthJWTCertSubject") == 0 || StringHelper.Compare(name, "OAuth JWT Cert Subject") == 0)
        return "OAuth JWT Cert Subject";
      else if (StringHelper.Compare(name, "OAuthJWTCertType") == 0 || StringHelper.Compare(name, "OAuth JWT Cert Type") == 0)
        return "OAuth JWT Cert Type";
      else if (StringHelper.Compare(name, "OAuthJWTIssuer") == 0 || StringHelper.Compare(name, "OAuth JWT Issuer") == 0)
        return "OAuth JWT Issuer";
      else if (StringHelper.Compare(name, "OAuthJWTSubject") == 0 || StringHelper.Compare(name, "OAuth JWT Subject") == 0)
        return "OAuth JWT Subject";
      else if (StringHelper.Compare(name, "OAuthParams") == 0 || StringHelper.Compare(name, "OAuth Params") == 0)
        return "OAuth Params";
      else if (StringHelper.Compare(name, "OAuthPasswordGrantMode") == 0 || StringHelper.Compare(name, "OAuth Password Grant Mode") == 0)
        return "OAuth Password Grant Mode";
      else if (StringHelper.Compare(name, "OAuthRefreshToken") == 0 || StringHelper.Compare(name, "OAuth Refresh Token") == 0)
        return "OAuth Refresh Token";
      else if (StringHelper.Compare(name, "OAuthRefreshTokenURL") == 0 || StringHelper.Compare(name, "OAuth Refresh Token URL") == 0)
        return "OAuth Refresh Token URL";
      else if (StringHelper.Compare(name, "OAuthRequestTokenURL") == 0 || StringHelper.Compare(name, "OAuth Request Token URL") == 0)
        return "OAuth Request Token URL";
      else if (StringHelper.Compare(name, "OAuthSettingsLocation") == 0 || StringHelper.Compare(name, "OAuth Settings Location") == 0)
        return "OAuth Settings Location";
      else if (StringHelper.Compare(name, "OAuthTokenTimestamp") == 0 || StringHelper.Compare(name, "OAuth Token Timestamp") == 0)
        return "OAuth Token Timestamp";
      else if (StringHelper.Compare(name, "OAuthVerifier") == 0 || StringHelper.Compare(name, "OAuth Verifier") == 0)
        return "OAuth Verifier";
      else if (StringHelper.Compare(name, "OAuthVersion") == 0 || StringHelper.Compare(name, "OAuth Version") == 0)
        return "OAuth Version";
      else if (StringHelper.Compare(name, "Offline") == 0 || StringHelper.Compare(name, "Offline") == 0)
        return "Offline";
      else if (StringHelper.Compare(name, "OracleNamespace") == 0 || StringHelper.Compare(name, "Oracle Namespace") == 0)
        return "Oracle Namespace";
      else if (StringHelper.Compare(name, "Orientation") == 0 || StringHelper.Compare(name, "Orientation") == 0)
        return "Orientation";
      else if (StringHelper.Compare(name, "Other") == 0 || StringHelper.Compare(name, "Other") == 0)
        return "Other";
      else if (StringHelper.Compare(name, "Password") == 0 || StringHelper.Compare(name, "Password") == 0)
        return "Password";
      else if (StringHelper.Compare(name, "PathSeparator") == 0 || StringHelper.Compare(name, "Path Separator") == 0)
        return "Path Separator";
      else if (StringHelper.Compare(name, "PoolIdleTimeout") == 0 || StringHelper.Compare(name, "Pool Idle Timeout") == 0)
        return "Pool Idle Timeout";
      else if (StringHelper.Compare(name, "PoolMaxSize") == 0 || StringHelper.Compare(name, "Pool Max Size") == 0)
        return "Pool Max Size";
      else if (StringHelper.Compare(name, "PoolMinSize") == 0 || StringHelper.Compare(name, "Pool Min Size") == 0)
        return "Pool Min Size";
      else if (StringHelper.Compare(name, "PoolWaitTime") == 0 || StringHelper.Compare(name, "Pool Wait Time") == 0)
        return "Pool Wait Time";
      else if (StringHelper.Compare(name, "ProjectId") == 0 || StringHelper.Compare(name, "Project Id") == 0)
        return "Project Id";
      else if (StringHelper.Compare(name, "ProxyAuthScheme") == 0 || StringHelper.Compare(name, "Proxy Auth Scheme") == 0)
        return "Proxy Auth Scheme";
      else if (StringHelper.Compare(name, "ProxyAutoDetect") == 0 || StringHelper.Compare(name, "Proxy Auto Detect") == 0)
        return "Proxy Auto Detect";
      else if (StringHelper.Compare(name, "ProxyExceptions") == 0 || StringHelper.Compare(name, "Proxy Exceptions") == 0)
        return "Proxy Exceptions";
      else if (StringHelper.Compare(name, "ProxyPassword") == 0 || StringHelper.Compare(name, "Proxy Password") == 0)
        return "Proxy Password";
      else if (StringHelper.Compare(name, "ProxyPort") == 0 || StringHelper.Compare(name, "Proxy Port") == 0)
        return "Proxy Port";
      else if (StringHelper.Compare(name, "ProxyServer") == 0 || StringHelper.Compare(name, "Proxy Server") == 0)
        return "Proxy Server";
      else if (StringHelper.Compare(name, "ProxySSLType") == 0 || StringHelper.Compare(name, "Proxy SSL Type") == 0)
        return "Proxy SSL Type";
      else if (StringHelper.Compare(name, "ProxyUser") == 0 || StringHelper.Compare(name, "Proxy User") == 0)
        return "Proxy User";
      else if (StringHelper.Compare(name, "PseudoColumns") == 0 || StringHelper.Compare(name, "Pseudo Columns") == 0)
        return "Pseudo Columns";
      else if (StringHelper.Compare(name, "Readonly") == 0 || StringHelper.Compare(name, "Readonly") == 0)
        return "Readonly";
      else if (StringHelper.Compare(name, "Recalculate") == 0 || StringHelper.Compare(name, "Recalculate") == 0)
        return "Recalculate";
      else if (StringHelper.Compare(name, "Region") == 0 || StringHelper.Compare(name, "Region") == 0)
        return "Region";
      else if (StringHelper.Compare(name, "RowScanDepth") == 0 || StringHelper.Compare(name, "Row Scan Depth") == 0)
        return "Row Scan Depth";
      else if (StringHelper.Compare(name, "RTK") == 0 || StringHelper.Compare(name, "RTK") == 0)
        return "RTK";
      else if (StringHelper.Compare(name, "Scope") == 0 || StringHelper.Compare(name, "Scope") == 0)
        return "Scope";
      else if (StringHelper.Compare(name, "SecretKey") == 0 || StringHelper.Compare(name, "Secret Key") == 0)
        return "Secret Key";
      else if (StringHelper.Compare(name, "SharePointEdition") == 0 || StringHelper.Compare(name, "Share Point Edition") == 0)
        return "Share Point Edition";
      else if (StringHelper.Compare(name, "ShowEmptyRows") == 0 || StringHelper.Compare(name, "Show Empty Rows") == 0)
        return "Show Empty Rows";
      else if (StringHelper.Compare(name, "SkipTop") == 0 || StringHelper.Compare(name, "Skip Top") == 0)
        return "Skip Top";
      else if (StringHelper.Compare(name, "SSHAuthMode") == 0 || StringHelper.Compare(name, "SSH Auth Mode") == 0)
        return "SSH Auth Mode";
      else if (StringHelper.Compare(name, "SSHClientCert") == 0 || StringHelper.Compare(name, "SSH Client Cert") == 0)
        return "SSH Client Cert";
      else if (StringHelper.Compare(name, "SSHClientCertPassword") == 0 || StringHelper.Compare(name, "SSH Client Cert Password") == 0)
        return "SSH Client Cert Password";
      else if (StringHelper.Compare(name, "SSHClientCertSubject") == 0 || StringHelper.Compare(name, "SSH Client Cert Subject") == 0)
        return "SSH Client Cert Subject";
      else if (StringHelper.Compare(name, "SSHClientCertType") == 0 || StringHelper.Compare(name, "SSH Client Cert Type") == 0)
        return "SSH Client Cert Type";
      else if (StringHelper.Compare(name, "SSHPassword") == 0 || StringHelper.Compare(name, "SSH Password") == 0)
        return "SSH Password";
      else if (StringHelper.Compare(name, "SSHUser") == 0 || StringHelper.Compare(name, "SSH User") == 0)
        return "SSH User";
      else if (StringHelper.Compare(name, "SSLClientCert") == 0 || StringHelper.Compare(name, "SSL Client Cert") == 0)
        return "SSL Client Cert";
      else if (StringHelper.Compare(name, "SSLClientCertPassword") == 0 || StringHelper.Compare(name, "SSL Client Cert Password") == 0)
        return "SSL Client Cert Password";
      else if (StringHelper.Compare(name, "SSLClientCertSubject") == 0 || StringHelper.Compare(name, "SSL Client Cert Subject") == 0)
        return "SSL Client Cert Subject";
      else if (StringHelper.Compare(name, "SSLClientCertType") == 0 || StringHelper.Compare(name, "SSL Client Cert Type") == 0)
        return "SSL Client Cert Type";
      else if (StringHelper.Compare(name, "SSLMode") == 0 || StringHelper.Compare(name, "SSL Mode") == 0)
        return "SSL Mode";
      else if (StringHelper.Compare(name, "SSLServerCert") == 0 || StringHelper.Compare(name, "SSL Server Cert") == 0)
        return "SSL Server Cert";
      else if (StringHelper.Compare(name, "SSOExchangeUrl") == 0 || StringHelper.Compare(name, "SSO Exchange Url") == 0)
        return "SSO Exchange Url";
      else if (StringHelper.Compare(name, "SSOLoginURL") == 0 || StringHelper.Compare(name, "SSO Login URL") == 0)
        return "SSO Login URL";
      else if (StringHelper.Compare(name, "SSOProperties") == 0 || StringHelper.Compare(name, "SSO Properties") == 0)
        return "SSO Properties";
      else if (StringHelper.Compare(name, "StorageBaseURL") == 0 || StringHelper.Compare(name, "Storage Base URL") == 0)
        return "Storage Base URL";
      else if (StringHelper.Compare(name, "StringDecode") == 0 || StringHelper.Compare(name, "String Decode") == 0)
        return "String Decode";
      else if (StringHelper.Compare(name, "Tables") == 0 || StringHelper.Compare(name, "Tables") == 0)
        return "Tables";
      else if (StringHelper.Compare(name, "TemporaryTokenDuration") == 0 || StringHelper.Compare(name, "Temporary Token Duration") == 0)
        return "Temporary Token Duration";
      else if (StringHelper.Compare(name, "Timeout") == 0 || StringHelper.Compare(name, "Timeout") == 0)
        return "Timeout";
      else if (StringHelper.Compare(name, "TypeDetectionScheme") == 0 || StringHelper.Compare(name, "Type Detection Scheme") == 0)
        return "Type Detection Scheme";
      else if (StringHelper.Compare(name, "URI") == 0 || StringHelper.Compare(name, "URI") == 0)
        return "URI";
      else if (StringHelper.Compare(name, "UseConnectionPooling") == 0 || StringHelper.Compare(name, "Use Connection Pooling") == 0)
        return "Use Connection Pooling";
      else if (StringHelper.Compare(name, "UseFastInsert") == 0 || StringHelper.Compare(name, "Use Fast Insert") == 0)
        return "Use Fast Insert";
      else if (StringHelper.Compare(name, "UseLakeFormation") == 0 || StringHelper.Compare(name, "Use Lake Formation") == 0)
        return "Use Lake Formation";
      else if (StringHelper.Compare(name, "User") == 0 || StringHelper.Compare(name, "User") == 0)
        return "User";
      else if (StringHelper.Compare(name, "UserDefinedViews") == 0 || StringHelper.Compare(name, "User Defined Views") == 0)
        return "User Defined Views";
      else if (StringHelper.Compare(name, "UseVirtualHosting") == 0 || StringHelper.Compare(name, "Use Virtual Hosting") == 0)
        return "Use Virtual Hosting";
      else if (StringHelper.Compare(name, "Verbosity") == 0 || StringHelper.Compare(name, "Verbosity") == 0)
        return "Verbosity";
      else if (StringHelper.Compare(name, "Views") == 0 || StringHelper.Compare(name, "Views") == 0)
        return "Views";
      else
        return string.Empty;
    }
  }
}
