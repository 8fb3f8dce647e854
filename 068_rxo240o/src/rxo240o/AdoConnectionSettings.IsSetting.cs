using System;
using System.IO;

namespace rxo240o {
  /// <summary>
  /// Recognises connection setting names for this provider by overriding IsSetting from ConnectionSettings. It holds no
  /// state, so one instance can answer any number of lookups.
  /// </summary>
  internal sealed partial class AdoConnectionSettings : ConnectionSettings {
    /// <summary>
    /// Returns true when c matches a listed name in either its compact spelling or its spaced
    /// spelling, and false otherwise. Every match comes down to ldz.Compare returning zero, so what
    /// counts as equal (case, culture, surrounding blanks) and what happens when c is null are
    /// decided there and not in this method.
    /// </summary>
    public override bool IsSetting(string c) {
      // Each test compares c against the two accepted spellings of one setting and returns at the
      // first match. Every branch returns true, so the order of the tests never changes the
      // result, only how many comparisons an input costs. The list is kept alphabetical by the
      // compact spelling, which makes a missing or repeated entry easy to spot.
      if (ldz.Compare(c, "AccessKey") == 0 || ldz.Compare(c, "Access Key") == 0) 
      return true; 
      if (ldz.Compare(c, "AggregateFiles") == 0 || ldz.Compare(c, "Aggregate Files") == 0) 
      return true; 
      if (ldz.Compare(c, "AllowFormula") == 0 || ldz.Compare(c, "Allow Formula") == 0) 
      return true; 
      if (ldz.Compare(c, "AuthKey") == 0 || ldz.Compare(c, "Auth Key") == 0) 
      return true; 
      if (ldz.Compare(c, "AuthScheme") == 0 || ldz.Compare(c, "Auth Scheme") == 0) 
      return true; 
      if (ldz.Compare(c, "AuthToken") == 0 || ldz.Compare(c, "Auth Token") == 0) 
      return true; 
      if (ldz.Compare(c, "AutoCache") == 0 || ldz.Compare(c, "Auto Cache") == 0) 
      return true; 
      // The AWS names keep "AWS" as a single word in the spaced spelling. So "AWS Access Key" is
      // accepted, but a spelling that splits the acronym into letters is not. A new AWS entry
      // should follow the same pattern so both spellings stay predictable.
      if (ldz.Compare(c, "AWSAccessKey") == 0 || ldz.Compare(c, "AWS Access Key") == 0) 
      return true; 
      if (ldz.Compare(c, "AWSExternalId") == 0 || ldz.Compare(c, "AWS External Id") == 0) 
      return true; 
      if (ldz.Compare(c, "AWSPrincipalARN") == 0 || ldz.Compare(c, "AWS Principal ARN") == 0) 
      return true; 
      if (ldz.Compare(c, "AWSRegion") == 0 || ldz.Compare(c, "AWS Region") == 0) 
      return true; 
      if (ldz.Compare(c, "AWSRoleARN") == 0 || ldz.Compare(c, "AWS Role ARN") == 0) 
      return true; 
      if (ldz.Compare(c, "AWSSecretKey") == 0 || ldz.Compare(c, "AWS Secret Key") == 0) 
      return true; 
      if (ldz.Compare(c, "AWSSessionToken") == 0 || ldz.Compare(c, "AWS Session Token") == 0) 
      return true; 
      if (ldz.Compare(c, "AWSWebIdentityToken") == 0 || ldz.Compare(c, "AWS Web Identity Token") == 0) 
      return true; 
      // Azure entries follow the same two-spelling rule. Note that "AzureAccessKey" is a separate
      // name from the earlier "AccessKey" and "AWSAccessKey", so each must be listed on its own.
      if (ldz.Compare(c, "AzureAccessKey") == 0 || ldz.Compare(c, "Azure Access Key") == 0) 
      return true; 
      if (ldz.Compare(c, "AzureEnvironment") == 0 || ldz.Compare(c, "Azure Environment") == 0) 
      return true; 
      if (ldz.Compare(c, "AzureSharedAccessSignature") == 0 || ldz.Compare(c, "Azure Shared Access Signature") == 0) 
      return true; 
      if (ldz.Compare(c, "AzureStorageAccount") == 0 || ldz.Compare(c, "Azure Storage Account") == 0) 
      return true; 
      if (ldz.Compare(c, "AzureTenant") == 0 || ldz.Compare(c, "Azure Tenant") == 0) 
      return true; 
      if (ldz.Compare(c, "BatchSize") == 0 || ldz.Compare(c, "Batch Size") == 0) 
      return true; 
      if (ldz.Compare(c, "BrowsableSchemas") == 0 || ldz.Compare(c, "Browsable Schemas") == 0) 
      return true; 
      if (ldz.Compare(c, "BufferChanges") == 0 || ldz.Compare(c, "Buffer Changes") == 0) 
      return true; 
      if (ldz.Compare(c, "CacheConnection") == 0 || ldz.Compare(c, "Cache Connection") == 0) 
      return true; 
      if (ldz.Compare(c, "CacheLocation") == 0 || ldz.Compare(c, "Cache Location") == 0) 
      return true; 
      if (ldz.Compare(c, "CacheMetadata") == 0 || ldz.Compare(c, "Cache Metadata") == 0) 
      return true; 
      if (ldz.Compare(c, "CacheProvider") == 0 || ldz.Compare(c, "Cache Provider") == 0) 
      return true; 
      if (ldz.Compare(c, "CacheTolerance") == 0 || ldz.Compare(c, "Cache Tolerance") == 0) 
      return true; 
      if (ldz.Compare(c, "CallbackURL") == 0 || ldz.Compare(c, "Callback URL") == 0) 
      return true; 
      // Names made of a single word have no spaced form, so both comparisons in this test use the
      // same text. Any input that passes here passes on the first comparison.
      if (ldz.Compare(c, "Charset") == 0 || ldz.Compare(c, "Charset") == 0) 
      return true; 
      if (ldz.Compare(c, "ClientCulture") == 0 || ldz.Compare(c, "Client Culture") == 0) 
      return true; 
      if (ldz.Compare(c, "ConnectionLifeTime") == 0 || ldz.Compare(c, "Connection Life Time") == 0) 
      return true; 
      if (ldz.Compare(c, "ConnectionType") == 0 || ldz.Compare(c, "Connection Type") == 0) 
      return true; 
      if (ldz.Compare(c, "CredentialsLocation") == 0 || ldz.Compare(c, "Credentials Location") == 0) 
      return true; 
      if (ldz.Compare(c, "Culture") == 0 || ldz.Compare(c, "Culture") == 0) 
      return true; 
      if (ldz.Compare(c, "CustomHeaders") == 0 || ldz.Compare(c, "Custom Headers") == 0) 
      return true; 
      if (ldz.Compare(c, "CustomUrlParams") == 0 || ldz.Compare(c, "Custom Url Params") == 0) 
      return true; 
      if (ldz.Compare(c, "DefineTables") == 0 || ldz.Compare(c, "Define Tables") == 0) 
      return true; 
      if (ldz.Compare(c, "DirectoryRetrievalDepth") == 0 || ldz.Compare(c, "Directory Retrieval Depth") == 0) 
      return true; 
      if (ldz.Compare(c, "EmptyValueMode") == 0 || ldz.Compare(c, "Empty Value Mode") == 0) 
      return true; 
      // The spaced spelling splits "OleDb" into "Ole Db", so "Enable Ole Db Compatibility" is the
      // accepted spaced form. "Enable OleDb Compatibility" matches neither spelling unless
      // ldz.Compare ignores spaces.
      if (ldz.Compare(c, "EnableOleDbCompatibility") == 0 || ldz.Compare(c, "Enable Ole Db Compatibility") == 0) 
      return true; 
      if (ldz.Compare(c, "ExcelFile") == 0 || ldz.Compare(c, "Excel File") == 0) 
      return true; 
      if (ldz.Compare(c, "FirewallPassword") == 0 || ldz.Compare(c, "Firewall Password") == 0) 
      return true; 
      if (ldz.Compare(c, "FirewallPort") == 0 || ldz.Compare(c, "Firewall Port") == 0) 
      return true; 
      if (ldz.Compare(c, "FirewallServer") == 0 || ldz.Compare(c, "Firewall Server") == 0) 
      return true; 
      if (ldz.Compare(c, "FirewallType") == 0 || ldz.Compare(c, "Firewall Type") == 0) 
      return true; 
      if (ldz.Compare(c, "FirewallUser") == 0 || ldz.Compare(c, "Firewall User") == 0) 
      return true; 
      if (ldz.Compare(c, "FolderId") == 0 || ldz.Compare(c, "Folder Id") == 0) 
      return true; 
      if (ldz.Compare(c, "GenerateSchemaFiles") == 0 || ldz.Compare(c, "Generate Schema Files") == 0) 
      return true; 
      if (ldz.Compare(c, "HasCrossSheetReferences") == 0 || ldz.Compare(c, "Has Cross Sheet References") == 0) 
      return true; 
      if (ldz.Compare(c, "Header") == 0 || ldz.Compare(c, "Header") == 0) 
      return true; 
      if (ldz.Compare(c, "IgnoreCalcError") == 0 || ldz.Compare(c, "Ignore Calc Error") == 0) 
      return true; 
      if (ldz.Compare(c, "IncludeCustomNames") == 0 || ldz.Compare(c, "Include Custom Names") == 0) 
      return true; 
      if (ldz.Compare(c, "IncludeDropboxTeamResources") == 0 || ldz.Compare(c, "Include Dropbox Team Resources") == 0) 
      return true; 
      if (ldz.Compare(c, "IncludeItemsFromAllDrives") == 0 || ldz.Compare(c, "Include Items From All Drives") == 0) 
      return true; 
      if (ldz.Compare(c, "IncludeSubdirectories") == 0 || ldz.Compare(c, "Include Subdirectories") == 0) 
      return true; 
      if (ldz.Compare(c, "InitiateOAuth") == 0 || ldz.Compare(c, "Initiate OAuth") == 0) 
      return true; 
      if (ldz.Compare(c, "KerberosKDC") == 0 || ldz.Compare(c, "Kerberos KDC") == 0) 
      return true; 
      if (ldz.Compare(c, "KerberosKeytabFile") == 0 || ldz.Compare(c, "Kerberos Keytab File") == 0) 
      return true; 
      if (ldz.Compare(c, "KerberosRealm") == 0 || ldz.Compare(c, "Kerberos Realm") == 0) 
      return true; 
      if (ldz.Compare(c, "KerberosServiceKDC") == 0 || ldz.Compare(c, "Kerberos Service KDC") == 0) 
      return true; 
      if (ldz.Compare(c, "KerberosServiceRealm") == 0 || ldz.Compare(c, "Kerberos Service Realm") == 0) 
      return true; 
      if (ldz.Compare(c, "KerberosSPN") == 0 || ldz.Compare(c, "Kerberos SPN") == 0) 
      return true; 
      if (ldz.Compare(c, "KerberosTicketCache") == 0 || ldz.Compare(c, "Kerberos Ticket Cache") == 0) 
      return true; 
      if (ldz.Compare(c, "KerberosUser") == 0 || ldz.Compare(c, "Kerberos User") == 0) 
      return true; 
      if (ldz.Compare(c, "Location") == 0 || ldz.Compare(c, "Location") == 0) 
      return true; 
      if (ldz.Compare(c, "Logfile") == 0 || ldz.Compare(c, "Logfile") == 0) 
      return true; 
      if (ldz.Compare(c, "LogModules") == 0 || ldz.Compare(c, "Log Modules") == 0) 
      return true; 
      if (ldz.Compare(c, "MaxLogFileCount") == 0 || ldz.Compare(c, "Max Log File Count") == 0) 
      return true; 
      if (ldz.Compare(c, "MaxLogFileSize") == 0 || ldz.Compare(c, "Max Log File Size") == 0) 
      return true; 
      if (ldz.Compare(c, "MaxRows") == 0 || ldz.Compare(c, "Max Rows") == 0) 
      return true; 
      if (ldz.Compare(c, "MetadataDiscoveryURI") == 0 || ldz.Compare(c, "Metadata Discovery URI") == 0) 
      return true; 
      if (ldz.Compare(c, "MFASerialNumber") == 0 || ldz.Compare(c, "MFA Serial Number") == 0) 
      return true; 
      if (ldz.Compare(c, "MFAToken") == 0 || ldz.Compare(c, "MFA Token") == 0) 
      return true; 
      if (ldz.Compare(c, "NullValueMode") == 0 || ldz.Compare(c, "Null Value Mode") == 0) 
      return true; 
      if (ldz.Compare(c, "NullValues") == 0 || ldz.Compare(c, "Null Values") == 0) 
      return true; 
      // The OAuth group is the longest run of entries. Each name keeps "OAuth" whole in its spaced
      // spelling, and names that extend another, such as "OAuthAccessTokenSecret" after
      // "OAuthAccessToken", are separate entries. A whole-string comparison does not let the
      // shorter name match the longer one.
      if (ldz.Compare(c, "OAuthAccessToken") == 0 || ldz.Compare(c, "OAuth Access Token") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthAccessTokenSecret") == 0 || ldz.Compare(c, "OAuth Access Token Secret") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthAccessTokenURL") == 0 || ldz.Compare(c, "OAuth Access Token URL") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthAuthorizationURL") == 0 || ldz.Compare(c, "OAuth Authorization URL") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthClientId") == 0 || ldz.Compare(c, "OAuth Client Id") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthClientSecret") == 0 || ldz.Compare(c, "OAuth Client Secret") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthExpiresIn") == 0 || ldz.Compare(c, "OAuth Expires In") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthGrantType") == 0 || ldz.Compare(c, "OAuth Grant Type") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthIncludeCallbackURL") == 0 || ldz.Compare(c, "OAuth Include Callback URL") == 0) 
      return true; 
      // The JWT certificate entries keep "JWT" whole in the spaced spelling, so "OAuth JWT Cert"
      // is accepted.
      if (ldz.Compare(c, "OAuthJWTCert") == 0 || ldz.Compare(c, "OAuth JWT Cert") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthJWTCertPassword") == 0 || ldz.Compare(c, "OAuth JWT Cert Password") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthJWTCertSubject") == 0 || ldz.Compare(c, "OAuth JWT Cert Subject") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthJWTCertType") == 0 || ldz.Compare(c, "OAuth JWT Cert Type") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthJWTIssuer") == 0 || ldz.Compare(c, "OAuth JWT Issuer") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthJWTSubject") == 0 || ldz.Compare(c, "OAuth JWT Subject") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthParams") == 0 || ldz.Compare(c, "OAuth Params") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthPasswordGrantMode") == 0 || ldz.Compare(c, "OAuth Password Grant Mode") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthRefreshToken") == 0 || ldz.Compare(c, "OAuth Refresh Token") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthRefreshTokenURL") == 0 || ldz.Compare(c, "OAuth Refresh Token URL") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthRequestTokenURL") == 0 || ldz.Compare(c, "OAuth Request Token URL") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthSettingsLocation") == 0 || ldz.Compare(c, "OAuth Settings Location") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthTokenTimestamp") == 0 || ldz.Compare(c, "OAuth Token Timestamp") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthVerifier") == 0 || ldz.Compare(c, "OAuth Verifier") == 0) 
      return true; 
      if (ldz.Compare(c, "OAuthVersion") == 0 || ldz.Compare(c, "OAuth Version") == 0) 
      return true; 
      if (ldz.Compare(c, "Offline") == 0 || ldz.Compare(c, "Offline") == 0) 
      return true; 
      if (ldz.Compare(c, "OracleNamespace") == 0 || ldz.Compare(c, "Oracle Namespace") == 0) 
      return true; 
      if (ldz.Compare(c, "Orientation") == 0 || ldz.Compare(c, "Orientation") == 0) 
      return true; 
      if (ldz.Compare(c, "Other") == 0 || ldz.Compare(c, "Other") == 0) 
      return true; 
      if (ldz.Compare(c, "Password") == 0 || ldz.Compare(c, "Password") == 0) 
      return true; 
      if (ldz.Compare(c, "PathSeparator") == 0 || ldz.Compare(c, "Path Separator") == 0) 
      return true; 
      if (ldz.Compare(c, "PoolIdleTimeout") == 0 || ldz.Compare(c, "Pool Idle Timeout") == 0) 
      return true; 
      if (ldz.Compare(c, "PoolMaxSize") == 0 || ldz.Compare(c, "Pool Max Size") == 0) 
      return true; 
      if (ldz.Compare(c, "PoolMinSize") == 0 || ldz.Compare(c, "Pool Min Size") == 0) 
      return true; 
      if (ldz.Compare(c, "PoolWaitTime") == 0 || ldz.Compare(c, "Pool Wait Time") == 0) 
      return true; 
      if (ldz.Compare(c, "ProjectId") == 0 || ldz.Compare(c, "Project Id") == 0) 
      return true; 
      if (ldz.Compare(c, "ProxyAuthScheme") == 0 || ldz.Compare(c, "Proxy Auth Scheme") == 0) 
      return true; 
      if (ldz.Compare(c, "ProxyAutoDetect") == 0 || ldz.Compare(c, "Proxy Auto Detect") == 0) 
      return true; 
      if (ldz.Compare(c, "ProxyExceptions") == 0 || ldz.Compare(c, "Proxy Exceptions") == 0) 
      return true; 
      if (ldz.Compare(c, "ProxyPassword") == 0 || ldz.Compare(c, "Proxy Password") == 0) 
      return true; 
      if (ldz.Compare(c, "ProxyPort") == 0 || ldz.Compare(c, "Proxy Port") == 0) 
      return true; 
      if (ldz.Compare(c, "ProxyServer") == 0 || ldz.Compare(c, "Proxy Server") == 0) 
      return true; 
      if (ldz.Compare(c, "ProxySSLType") == 0 || ldz.Compare(c, "Proxy SSL Type") == 0) 
      return true; 
      if (ldz.Compare(c, "ProxyUser") == 0 || ldz.Compare(c, "Proxy User") == 0) 
      return true; 
      if (ldz.Compare(c, "PseudoColumns") == 0 || ldz.Compare(c, "Pseudo Columns") == 0) 
      return true; 
      if (ldz.Compare(c, "Readonly") == 0 || ldz.Compare(c, "Readonly") == 0) 
      return true; 
      if (ldz.Compare(c, "Recalculate") == 0 || ldz.Compare(c, "Recalculate") == 0) 
      return true; 
      if (ldz.Compare(c, "Region") == 0 || ldz.Compare(c, "Region") == 0) 
      return true; 
      if (ldz.Compare(c, "RowScanDepth") == 0 || ldz.Compare(c, "Row Scan Depth") == 0) 
      return true; 
      if (ldz.Compare(c, "RTK") == 0 || ldz.Compare(c, "RTK") == 0) 
      return true; 
      if (ldz.Compare(c, "Scope") == 0 || ldz.Compare(c, "Scope") == 0) 
      return true; 
      if (ldz.Compare(c, "SecretKey") == 0 || ldz.Compare(c, "Secret Key") == 0) 
      return true; 
      // The spaced spelling here splits "SharePoint" into "Share Point", so "Share Point Edition"
      // is what is accepted in spaced form.
      if (ldz.Compare(c, "SharePointEdition") == 0 || ldz.Compare(c, "Share Point Edition") == 0) 
      return true; 
      if (ldz.Compare(c, "ShowEmptyRows") == 0 || ldz.Compare(c, "Show Empty Rows") == 0) 
      return true; 
      if (ldz.Compare(c, "SkipTop") == 0 || ldz.Compare(c, "Skip Top") == 0) 
      return true; 
      // The SSH and SSL groups mirror each other's client certificate names (Cert, Cert Password,
      // Cert Subject, Cert Type). Adding a name to one group does not add it to the other.
      if (ldz.Compare(c, "SSHAuthMode") == 0 || ldz.Compare(c, "SSH Auth Mode") == 0) 
      return true; 
      if (ldz.Compare(c, "SSHClientCert") == 0 || ldz.Compare(c, "SSH Client Cert") == 0) 
      return true; 
      if (ldz.Compare(c, "SSHClientCertPassword") == 0 || ldz.Compare(c, "SSH Client Cert Password") == 0) 
      return true; 
      if (ldz.Compare(c, "SSHClientCertSubject") == 0 || ldz.Compare(c, "SSH Client Cert Subject") == 0) 
      return true; 
      if (ldz.Compare(c, "SSHClientCertType") == 0 || ldz.Compare(c, "SSH Client Cert Type") == 0) 
      return true; 
      if (ldz.Compare(c, "SSHPassword") == 0 || ldz.Compare(c, "SSH Password") == 0) 
      return true; 
      if (ldz.Compare(c, "SSHUser") == 0 || ldz.Compare(c, "SSH User") == 0) 
      return true; 
      if (ldz.Compare(c, "SSLClientCert") == 0 || ldz.Compare(c, "SSL Client Cert") == 0) 
      return true; 
      if (ldz.Compare(c, "SSLClientCertPassword") == 0 || ldz.Compare(c, "SSL Client Cert Password") == 0) 
      return true; 
      if (ldz.Compare(c, "SSLClientCertSubject") == 0 || ldz.Compare(c, "SSL Client Cert Subject") == 0) 
      return true; 
      if (ldz.Compare(c, "SSLClientCertType") == 0 || ldz.Compare(c, "SSL Client Cert Type") == 0) 
      return true; 
      if (ldz.Compare(c, "SSLMode") == 0 || ldz.Compare(c, "SSL Mode") == 0) 
      return true; 
      if (ldz.Compare(c, "SSLServerCert") == 0 || ldz.Compare(c, "SSL Server Cert") == 0) 
      return true; 
      // The SSO entries differ in the case of the trailing "Url": "SSOExchangeUrl" against
      // "SSOLoginURL". Whether both casings of each are accepted depends on ldz.Compare.
      if (ldz.Compare(c, "SSOExchangeUrl") == 0 || ldz.Compare(c, "SSO Exchange Url") == 0) 
      return true; 
      if (ldz.Compare(c, "SSOLoginURL") == 0 || ldz.Compare(c, "SSO Login URL") == 0) 
      return true; 
      if (ldz.Compare(c, "SSOProperties") == 0 || ldz.Compare(c, "SSO Properties") == 0) 
      return true; 
      if (ldz.Compare(c, "StorageBaseURL") == 0 || ldz.Compare(c, "Storage Base URL") == 0) 
      return true; 
      if (ldz.Compare(c, "StringDecode") == 0 || ldz.Compare(c, "String Decode") == 0) 
      return true; 
      if (ldz.Compare(c, "Tables") == 0 || ldz.Compare(c, "Tables") == 0) 
      return true; 
      if (ldz.Compare(c, "TemporaryTokenDuration") == 0 || ldz.Compare(c, "Temporary Token Duration") == 0) 
      return true; 
      if (ldz.Compare(c, "Timeout") == 0 || ldz.Compare(c, "Timeout") == 0) 
      return true; 
      if (ldz.Compare(c, "TypeDetectionScheme") == 0 || ldz.Compare(c, "Type Detection Scheme") == 0) 
      return true; 
      if (ldz.Compare(c, "URI") == 0 || ldz.Compare(c, "URI") == 0) 
      return true; 
      if (ldz.Compare(c, "UseConnectionPooling") == 0 || ldz.Compare(c, "Use Connection Pooling") == 0) 
      return true; 
      if (ldz.Compare(c, "UseFastInsert") == 0 || ldz.Compare(c, "Use Fast Insert") == 0) 
      return true; 
      if (ldz.Compare(c, "UseLakeFormation") == 0 || ldz.Compare(c, "Use Lake Formation") == 0) 
      return true; 
      // "User" is its own entry and is separate from "UserDefinedViews" and the prefixed user
      // names such as "ProxyUser". Because comparisons are on the whole string, "User" does not
      // match those longer names.
      if (ldz.Compare(c, "User") == 0 || ldz.Compare(c, "User") == 0) 
      return true; 
      if (ldz.Compare(c, "UserDefinedViews") == 0 || ldz.Compare(c, "User Defined Views") == 0) 
      return true; 
      if (ldz.Compare(c, "UseVirtualHosting") == 0 || ldz.Compare(c, "Use Virtual Hosting") == 0) 
      return true; 
      if (ldz.Compare(c, "Verbosity") == 0 || ldz.Compare(c, "Verbosity") == 0) 
      return true; 
      if (ldz.Compare(c, "Views") == 0 || ldz.Compare(c, "Views") == 0) 
      return true; 
      
      
      
      
      
      
      // Reached only when no listed spelling compared equal, so any name not in the list is
      // reported as unrecognised. To add a setting, add a test above that checks both its compact
      // and its spaced spelling. Otherwise, a connection string that writes it in the unlisted
      // form is reported as unrecognised.
      return false;
    }
  }
}
