/*
 * Normalizes a connection property name to one display spelling by testing it against a fixed
 * table of known names. Each known property is accepted in compact form, such as "BatchSize", or
 * in spaced form, such as "Batch Size", and both forms map to the spaced string. The single
 * override walks an if/else-if chain from top to bottom, stops at the first branch whose
 * comparison returns 0, and returns that branch's label; a name that matches no branch yields an
 * empty string. The method reads no fields and keeps no state between calls, so calls need no
 * particular order and repeating a call gives the same answer.
 */
using System;
using System.Dynamic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Data.Common;

namespace System.Data.JSON {
  internal sealed partial class JSONSchemaProvider : DataModels.DataSchemaProvider {
    /// <summary>
    /// The base provider's lookup is overridden here. Each branch makes up to two
    /// StringUtil.Compare calls, compact spelling first and spaced spelling second, and the ||
    /// short-circuit skips the second call when the first returns 0. There are 176 branches, so a
    /// name that matches none of them runs 352 comparisons before reaching the final else. Each
    /// branch's spaced comparand equals its result string, so passing a returned label back in
    /// gives the same label: "Batch Size" maps to "Batch Size" just as "BatchSize" does.
    /// </summary>
    public override string GetPropertyName(string propName) {
      // Every branch assigns this exactly once, the final else included, so it is definitely
      // assigned at the single return and needs no initializer.
      string result;
      // Worked example: for "AccessKey" the first Compare returns 0, the spaced test is skipped,
      // and the result is "Access Key". For "Access Key" the first test fails, the second returns
      // 0, and the label is the same. Only a return value of 0 counts as a match; any other value,
      // negative or positive, moves the search on to the next branch.
      if (StringUtil.Compare(propName, "AccessKey") == 0 || StringUtil.Compare(propName, "Access Key") == 0) {
        result = "Access Key";
      } else if (StringUtil.Compare(propName, "ApiKey") == 0 || StringUtil.Compare(propName, "Api Key") == 0) {
        result = "Api Key";
      } else if (StringUtil.Compare(propName, "AuthKey") == 0 || StringUtil.Compare(propName, "Auth Key") == 0) {
        result = "Auth Key";
      } else if (StringUtil.Compare(propName, "AuthScheme") == 0 || StringUtil.Compare(propName, "Auth Scheme") == 0) {
        result = "Auth Scheme";
      } else if (StringUtil.Compare(propName, "AuthToken") == 0 || StringUtil.Compare(propName, "Auth Token") == 0) {
        result = "Auth Token";
      } else if (StringUtil.Compare(propName, "AutoCache") == 0 || StringUtil.Compare(propName, "Auto Cache") == 0) {
        result = "Auto Cache";
      } else if (StringUtil.Compare(propName, "AWSAccessKey") == 0 || StringUtil.Compare(propName, "AWS Access Key") == 0) {
        result = "AWS Access Key";
      } else if (StringUtil.Compare(propName, "AWSCertificate") == 0 || StringUtil.Compare(propName, "AWS Certificate") == 0) {
        result = "AWS Certificate";
      } else if (StringUtil.Compare(propName, "AWSCertificatePassword") == 0 || StringUtil.Compare(propName, "AWS Certificate Password") == 0) {
        result = "AWS Certificate Password";
      } else if (StringUtil.Compare(propName, "AWSCertificateType") == 0 || StringUtil.Compare(propName, "AWS Certificate Type") == 0) {
        result = "AWS Certificate Type";
      } else if (StringUtil.Compare(propName, "AWSCredentialsFile") == 0 || StringUtil.Compare(propName, "AWS Credentials File") == 0) {
        result = "AWS Credentials File";
      } else if (StringUtil.Compare(propName, "AWSCredentialsFileProfile") == 0 || StringUtil.Compare(propName, "AWS Credentials File Profile") == 0) {
        result = "AWS Credentials File Profile";
      } else if (StringUtil.Compare(propName, "AWSExternalId") == 0 || StringUtil.Compare(propName, "AWS External Id") == 0) {
        result = "AWS External Id";
      } else if (StringUtil.Compare(propName, "AWSPrincipalARN") == 0 || StringUtil.Compare(propName, "AWS Principal ARN") == 0) {
        result = "AWS Principal ARN";
      } else if (StringUtil.Compare(propName, "AWSPrivateKey") == 0 || StringUtil.Compare(propName, "AWS Private Key") == 0) {
        result = "AWS Private Key";
      } else if (StringUtil.Compare(propName, "AWSPrivateKeyPassword") == 0 || StringUtil.Compare(propName, "AWS Private Key Password") == 0) {
        result = "AWS Private Key Password";
      } else if (StringUtil.Compare(propName, "AWSPrivateKeyType") == 0 || StringUtil.Compare(propName, "AWS Private Key Type") == 0) {
        result = "AWS Private Key Type";
      } else if (StringUtil.Compare(propName, "AWSProfileARN") == 0 || StringUtil.Compare(propName, "AWS Profile ARN") == 0) {
        result = "AWS Profile ARN";
      } else if (StringUtil.Compare(propName, "AWSRegion") == 0 || StringUtil.Compare(propName, "AWS Region") == 0) {
        result = "AWS Region";
      } else if (StringUtil.Compare(propName, "AWSRoleARN") == 0 || StringUtil.Compare(propName, "AWS Role ARN") == 0) {
        result = "AWS Role ARN";
      } else if (StringUtil.Compare(propName, "AWSSecretKey") == 0 || StringUtil.Compare(propName, "AWS Secret Key") == 0) {
        result = "AWS Secret Key";
      } else if (StringUtil.Compare(propName, "AWSSessionDuration") == 0 || StringUtil.Compare(propName, "AWS Session Duration") == 0) {
        result = "AWS Session Duration";
      } else if (StringUtil.Compare(propName, "AWSSessionToken") == 0 || StringUtil.Compare(propName, "AWS Session Token") == 0) {
        result = "AWS Session Token";
      } else if (StringUtil.Compare(propName, "AWSTrustAnchorARN") == 0 || StringUtil.Compare(propName, "AWS Trust Anchor ARN") == 0) {
        result = "AWS Trust Anchor ARN";
      } else if (StringUtil.Compare(propName, "AWSWebIdentityToken") == 0 || StringUtil.Compare(propName, "AWS Web Identity Token") == 0) {
        result = "AWS Web Identity Token";
      } else if (StringUtil.Compare(propName, "AzureAccessKey") == 0 || StringUtil.Compare(propName, "Azure Access Key") == 0) {
        result = "Azure Access Key";
      } else if (StringUtil.Compare(propName, "AzureEnvironment") == 0 || StringUtil.Compare(propName, "Azure Environment") == 0) {
        result = "Azure Environment";
      } else if (StringUtil.Compare(propName, "AzureSharedAccessSignature") == 0 || StringUtil.Compare(propName, "Azure Shared Access Signature") == 0) {
        result = "Azure Shared Access Signature";
      } else if (StringUtil.Compare(propName, "AzureStorageAccount") == 0 || StringUtil.Compare(propName, "Azure Storage Account") == 0) {
        result = "Azure Storage Account";
      } else if (StringUtil.Compare(propName, "AzureTenant") == 0 || StringUtil.Compare(propName, "Azure Tenant") == 0) {
        result = "Azure Tenant";
      } else if (StringUtil.Compare(propName, "BackwardsCompatibilityMode") == 0 || StringUtil.Compare(propName, "Backwards Compatibility Mode") == 0) {
        result = "Backwards Compatibility Mode";
      } else if (StringUtil.Compare(propName, "BatchSize") == 0 || StringUtil.Compare(propName, "Batch Size") == 0) {
        result = "Batch Size";
      } else if (StringUtil.Compare(propName, "BrowsableSchemas") == 0 || StringUtil.Compare(propName, "Browsable Schemas") == 0) {
        result = "Browsable Schemas";
      } else if (StringUtil.Compare(propName, "CacheConnection") == 0 || StringUtil.Compare(propName, "Cache Connection") == 0) {
        result = "Cache Connection";
      } else if (StringUtil.Compare(propName, "CacheLocation") == 0 || StringUtil.Compare(propName, "Cache Location") == 0) {
        result = "Cache Location";
      } else if (StringUtil.Compare(propName, "CacheMetadata") == 0 || StringUtil.Compare(propName, "Cache Metadata") == 0) {
        result = "Cache Metadata";
      } else if (StringUtil.Compare(propName, "CacheProvider") == 0 || StringUtil.Compare(propName, "Cache Provider") == 0) {
        result = "Cache Provider";
      } else if (StringUtil.Compare(propName, "CacheTolerance") == 0 || StringUtil.Compare(propName, "Cache Tolerance") == 0) {
        result = "Cache Tolerance";
      } else if (StringUtil.Compare(propName, "CallbackURL") == 0 || StringUtil.Compare(propName, "Callback URL") == 0) {
        result = "Callback URL";
      } else if (StringUtil.Compare(propName, "Charset") == 0 || StringUtil.Compare(propName, "Charset") == 0) {
        result = "Charset";
      } else if (StringUtil.Compare(propName, "ConnectionLifeTime") == 0 || StringUtil.Compare(propName, "Connection Life Time") == 0) {
        result = "Connection Life Time";
      } else if (StringUtil.Compare(propName, "ConnectionType") == 0 || StringUtil.Compare(propName, "Connection Type") == 0) {
        result = "Connection Type";
      } else if (StringUtil.Compare(propName, "CredentialsLocation") == 0 || StringUtil.Compare(propName, "Credentials Location") == 0) {
        result = "Credentials Location";
      } else if (StringUtil.Compare(propName, "Culture") == 0 || StringUtil.Compare(propName, "Culture") == 0) {
        result = "Culture";
      } else if (StringUtil.Compare(propName, "CustomHeaders") == 0 || StringUtil.Compare(propName, "Custom Headers") == 0) {
        result = "Custom Headers";
      } else if (StringUtil.Compare(propName, "CustomURLParams") == 0 || StringUtil.Compare(propName, "Custom URL Params") == 0) {
        result = "Custom URL Params";
      } else if (StringUtil.Compare(propName, "DataModel") == 0 || StringUtil.Compare(propName, "Data Model") == 0) {
        result = "Data Model";
      } else if (StringUtil.Compare(propName, "EscapeXPathCharacters") == 0 || StringUtil.Compare(propName, "Escape XPath Characters") == 0) {
        result = "Escape XPath Characters";
      } else if (StringUtil.Compare(propName, "ExcludeFiles") == 0 || StringUtil.Compare(propName, "Exclude Files") == 0) {
        result = "Exclude Files";
      } else if (StringUtil.Compare(propName, "ExcludeStorageClasses") == 0 || StringUtil.Compare(propName, "Exclude Storage Classes") == 0) {
        result = "Exclude Storage Classes";
      } else if (StringUtil.Compare(propName, "FirewallPassword") == 0 || StringUtil.Compare(propName, "Firewall Password") == 0) {
        result = "Firewall Password";
      } else if (StringUtil.Compare(propName, "FirewallPort") == 0 || StringUtil.Compare(propName, "Firewall Port") == 0) {
        result = "Firewall Port";
      } else if (StringUtil.Compare(propName, "FirewallServer") == 0 || StringUtil.Compare(propName, "Firewall Server") == 0) {
        result = "Firewall Server";
      } else if (StringUtil.Compare(propName, "FirewallType") == 0 || StringUtil.Compare(propName, "Firewall Type") == 0) {
        result = "Firewall Type";
      } else if (StringUtil.Compare(propName, "FirewallUser") == 0 || StringUtil.Compare(propName, "Firewall User") == 0) {
        result = "Firewall User";
      } else if (StringUtil.Compare(propName, "FlattenArrays") == 0 || StringUtil.Compare(propName, "Flatten Arrays") == 0) {
        result = "Flatten Arrays";
      } else if (StringUtil.Compare(propName, "FlattenObjects") == 0 || StringUtil.Compare(propName, "Flatten Objects") == 0) {
        result = "Flatten Objects";
      } else if (StringUtil.Compare(propName, "FlattenRowLimit") == 0 || StringUtil.Compare(propName, "Flatten Row Limit") == 0) {
        result = "Flatten Row Limit";
      } else if (StringUtil.Compare(propName, "FolderId") == 0 || StringUtil.Compare(propName, "Folder Id") == 0) {
        result = "Folder Id";
      } else if (StringUtil.Compare(propName, "GenerateSchemaFiles") == 0 || StringUtil.Compare(propName, "Generate Schema Files") == 0) {
        result = "Generate Schema Files";
      } else if (StringUtil.Compare(propName, "ImpersonateUserMode") == 0 || StringUtil.Compare(propName, "Impersonate User Mode") == 0) {
        result = "Impersonate User Mode";
      } else if (StringUtil.Compare(propName, "IncludeDropboxTeamResources") == 0 || StringUtil.Compare(propName, "Include Dropbox Team Resources") == 0) {
        result = "Include Dropbox Team Resources";
      } else if (StringUtil.Compare(propName, "IncludeFiles") == 0 || StringUtil.Compare(propName, "Include Files") == 0) {
        result = "Include Files";
      } else if (StringUtil.Compare(propName, "IncludeItemsFromAllDrives") == 0 || StringUtil.Compare(propName, "Include Items From All Drives") == 0) {
        result = "Include Items From All Drives";
      } else if (StringUtil.Compare(propName, "InitiateOAuth") == 0 || StringUtil.Compare(propName, "Initiate OAuth") == 0) {
        result = "Initiate OAuth";
      } else if (StringUtil.Compare(propName, "JSONFormat") == 0 || StringUtil.Compare(propName, "JSON Format") == 0) {
        result = "JSON Format";
      } else if (StringUtil.Compare(propName, "JSONPath") == 0 || StringUtil.Compare(propName, "JSON Path") == 0) {
        result = "JSON Path";
      } else if (StringUtil.Compare(propName, "KerberosKDC") == 0 || StringUtil.Compare(propName, "Kerberos KDC") == 0) {
        result = "Kerberos KDC";
      } else if (StringUtil.Compare(propName, "KerberosKeytabFile") == 0 || StringUtil.Compare(propName, "Kerberos Keytab File") == 0) {
        result = "Kerberos Keytab File";
      } else if (StringUtil.Compare(propName, "KerberosRealm") == 0 || StringUtil.Compare(propName, "Kerberos Realm") == 0) {
        result = "Kerberos Realm";
      } else if (StringUtil.Compare(propName, "KerberosServiceKDC") == 0 || StringUtil.Compare(propName, "Kerberos Service KDC") == 0) {
        result = "Kerberos Service KDC";
      } else if (StringUtil.Compare(propName, "KerberosServiceRealm") == 0 || StringUtil.Compare(propName, "Kerberos Service Realm") == 0) {
        result = "Kerberos Service Realm";
      } else if (StringUtil.Compare(propName, "KerberosSPN") == 0 || StringUtil.Compare(propName, "Kerberos SPN") == 0) {
        result = "Kerberos SPN";
      } else if (StringUtil.Compare(propName, "KerberosTicketCache") == 0 || StringUtil.Compare(propName, "Kerberos Ticket Cache") == 0) {
        result = "Kerberos Ticket Cache";
      } else if (StringUtil.Compare(propName, "KerberosUser") == 0 || StringUtil.Compare(propName, "Kerberos User") == 0) {
        result = "Kerberos User";
      } else if (StringUtil.Compare(propName, "KeycloakRealmURL") == 0 || StringUtil.Compare(propName, "Keycloak Realm URL") == 0) {
        result = "Keycloak Realm URL";
      } else if (StringUtil.Compare(propName, "Location") == 0 || StringUtil.Compare(propName, "Location") == 0) {
        result = "Location";
      } else if (StringUtil.Compare(propName, "Logfile") == 0 || StringUtil.Compare(propName, "Logfile") == 0) {
        result = "Logfile";
      } else if (StringUtil.Compare(propName, "LogModules") == 0 || StringUtil.Compare(propName, "Log Modules") == 0) {
        result = "Log Modules";
      } else if (StringUtil.Compare(propName, "MaxLogFileCount") == 0 || StringUtil.Compare(propName, "Max Log File Count") == 0) {
        result = "Max Log File Count";
      } else if (StringUtil.Compare(propName, "MaxLogFileSize") == 0 || StringUtil.Compare(propName, "Max Log File Size") == 0) {
        result = "Max Log File Size";
      } else if (StringUtil.Compare(propName, "MaxRows") == 0 || StringUtil.Compare(propName, "Max Rows") == 0) {
        result = "Max Rows";
      } else if (StringUtil.Compare(propName, "MetadataDiscoveryURI") == 0 || StringUtil.Compare(propName, "Metadata Discovery URI") == 0) {
        result = "Metadata Discovery URI";
      } else if (StringUtil.Compare(propName, "MFASerialNumber") == 0 || StringUtil.Compare(propName, "MFA Serial Number") == 0) {
        result = "MFA Serial Number";
      } else if (StringUtil.Compare(propName, "MFAToken") == 0 || StringUtil.Compare(propName, "MFA Token") == 0) {
        result = "MFA Token";
      } else if (StringUtil.Compare(propName, "OAuthAccessToken") == 0 || StringUtil.Compare(propName, "OAuth Access Token") == 0) {
        result = "OAuth Access Token";
      } else if (StringUtil.Compare(propName, "OAuthAccessTokenSecret") == 0 || StringUtil.Compare(propName, "OAuth Access Token Secret") == 0) {
        result = "OAuth Access Token Secret";
      } else if (StringUtil.Compare(propName, "OAuthAccessTokenURL") == 0 || StringUtil.Compare(propName, "OAuth Access Token URL") == 0) {
        result = "OAuth Access Token URL";
      } else if (StringUtil.Compare(propName, "OAuthAuthorizationURL") == 0 || StringUtil.Compare(propName, "OAuth Authorization URL") == 0) {
        result = "OAuth Authorization URL";
      } else if (StringUtil.Compare(propName, "OAuthClientId") == 0 || StringUtil.Compare(propName, "OAuth Client Id") == 0) {
        result = "OAuth Client Id";
      } else if (StringUtil.Compare(propName, "OAuthClientSecret") == 0 || StringUtil.Compare(propName, "OAuth Client Secret") == 0) {
        result = "OAuth Client Secret";
      } else if (StringUtil.Compare(propName, "OAuthExpiresIn") == 0 || StringUtil.Compare(propName, "OAuth Expires In") == 0) {
        result = "OAuth Expires In";
      } else if (StringUtil.Compare(propName, "OAuthIncludeCallbackURL") == 0 || StringUtil.Compare(propName, "OAuth Include Callback URL") == 0) {
        result = "OAuth Include Callback URL";
      } else if (StringUtil.Compare(propName, "OAuthJWTAudience") == 0 || StringUtil.Compare(propName, "OAuth JWT Audience") == 0) {
        result = "OAuth JWT Audience";
      } else if (StringUtil.Compare(propName, "OAuthJWTCert") == 0 || StringUtil.Compare(propName, "OAuth JWT Cert") == 0) {
        result = "OAuth JWT Cert";
      } else if (StringUtil.Compare(propName, "OAuthJWTCertPassword") == 0 || StringUtil.Compare(propName, "OAuth JWT Cert Password") == 0) {
        result = "OAuth JWT Cert Password";
      } else if (StringUtil.Compare(propName, "OAuthJWTCertSubject") == 0 || StringUtil.Compare(propName, "OAuth JWT Cert Subject") == 0) {
        result = "OAuth JWT Cert Subject";
      } else if (StringUtil.Compare(propName, "OAuthJWTCertType") == 0 || StringUtil.Compare(propName, "OAuth JWT Cert Type") == 0) {
        result = "OAuth JWT Cert Type";
      } else if (StringUtil.Compare(propName, "OAuthJWTPublicKeyId") == 0 || StringUtil.Compare(propName, "OAuth JWT Public Key Id") == 0) {
        result = "OAuth JWT Public Key Id";
      } else if (StringUtil.Compare(propName, "OAuthJWTSubject") == 0 || StringUtil.Compare(propName, "OAuth JWT Subject") == 0) {
        result = "OAuth JWT Subject";
      } else if (StringUtil.Compare(propName, "OAuthJWTSubjectType") == 0 || StringUtil.Compare(propName, "OAuth JWT Subject Type") == 0) {
        result = "OAuth JWT Subject Type";
      } else if (StringUtil.Compare(propName, "OAuthJWTValidityTime") == 0 || StringUtil.Compare(propName, "OAuth JWT Validity Time") == 0) {
        result = "OAuth JWT Validity Time";
      } else if (StringUtil.Compare(propName, "OAuthParams") == 0 || StringUtil.Compare(propName, "OAuth Params") == 0) {
        result = "OAuth Params";
      } else if (StringUtil.Compare(propName, "OAuthPasswordGrantMode") == 0 || StringUtil.Compare(propName, "OAuth Password Grant Mode") == 0) {
        result = "OAuth Password Grant Mode";
      } else if (StringUtil.Compare(propName, "OAuthRefreshToken") == 0 || StringUtil.Compare(propName, "OAuth Refresh Token") == 0) {
        result = "OAuth Refresh Token";
      } else if (StringUtil.Compare(propName, "OAuthRefreshTokenURL") == 0 || StringUtil.Compare(propName, "OAuth Refresh Token URL") == 0) {
        result = "OAuth Refresh Token URL";
      } else if (StringUtil.Compare(propName, "OAuthRequestTokenURL") == 0 || StringUtil.Compare(propName, "OAuth Request Token URL") == 0) {
        result = "OAuth Request Token URL";
      } else if (StringUtil.Compare(propName, "OAuthSettingsLocation") == 0 || StringUtil.Compare(propName, "OAuth Settings Location") == 0) {
        result = "OAuth Settings Location";
      } else if (StringUtil.Compare(propName, "OAuthTokenTimestamp") == 0 || StringUtil.Compare(propName, "OAuth Token Timestamp") == 0) {
        result = "OAuth Token Timestamp";
      } else if (StringUtil.Compare(propName, "OAuthVerifier") == 0 || StringUtil.Compare(propName, "OAuth Verifier") == 0) {
        result = "OAuth Verifier";
      } else if (StringUtil.Compare(propName, "OAuthVersion") == 0 || StringUtil.Compare(propName, "OAuth Version") == 0) {
        result = "OAuth Version";
      } else if (StringUtil.Compare(propName, "Offline") == 0 || StringUtil.Compare(propName, "Offline") == 0) {
        result = "Offline";
      } else if (StringUtil.Compare(propName, "OracleNamespace") == 0 || StringUtil.Compare(propName, "Oracle Namespace") == 0) {
        result = "Oracle Namespace";
      } else if (StringUtil.Compare(propName, "Other") == 0 || StringUtil.Compare(propName, "Other") == 0) {
        result = "Other";
      } else if (StringUtil.Compare(propName, "Pagesize") == 0 || StringUtil.Compare(propName, "Pagesize") == 0) {
        result = "Pagesize";
      } else if (StringUtil.Compare(propName, "Password") == 0 || StringUtil.Compare(propName, "Password") == 0) {
        result = "Password";
      } else if (StringUtil.Compare(propName, "PathSeparator") == 0 || StringUtil.Compare(propName, "Path Separator") == 0) {
        result = "Path Separator";
      } else if (StringUtil.Compare(propName, "PoolIdleTimeout") == 0 || StringUtil.Compare(propName, "Pool Idle Timeout") == 0) {
        result = "Pool Idle Timeout";
      } else if (StringUtil.Compare(propName, "PoolMaxSize") == 0 || StringUtil.Compare(propName, "Pool Max Size") == 0) {
        result = "Pool Max Size";
      } else if (StringUtil.Compare(propName, "PoolMinSize") == 0 || StringUtil.Compare(propName, "Pool Min Size") == 0) {
        result = "Pool Min Size";
      } else if (StringUtil.Compare(propName, "PoolWaitTime") == 0 || StringUtil.Compare(propName, "Pool Wait Time") == 0) {
        result = "Pool Wait Time";
      } else if (StringUtil.Compare(propName, "ProxyAuthScheme") == 0 || StringUtil.Compare(propName, "Proxy Auth Scheme") == 0) {
        result = "Proxy Auth Scheme";
      } else if (StringUtil.Compare(propName, "ProxyAutoDetect") == 0 || StringUtil.Compare(propName, "Proxy Auto Detect") == 0) {
        result = "Proxy Auto Detect";
      } else if (StringUtil.Compare(propName, "ProxyExceptions") == 0 || StringUtil.Compare(propName, "Proxy Exceptions") == 0) {
        result = "Proxy Exceptions";
      } else if (StringUtil.Compare(propName, "ProxyPassword") == 0 || StringUtil.Compare(propName, "Proxy Password") == 0) {
        result = "Proxy Password";
      } else if (StringUtil.Compare(propName, "ProxyPort") == 0 || StringUtil.Compare(propName, "Proxy Port") == 0) {
        result = "Proxy Port";
      } else if (StringUtil.Compare(propName, "ProxyServer") == 0 || StringUtil.Compare(propName, "Proxy Server") == 0) {
        result = "Proxy Server";
      } else if (StringUtil.Compare(propName, "ProxySSLType") == 0 || StringUtil.Compare(propName, "Proxy SSL Type") == 0) {
        result = "Proxy SSL Type";
      } else if (StringUtil.Compare(propName, "ProxyUser") == 0 || StringUtil.Compare(propName, "Proxy User") == 0) {
        result = "Proxy User";
      } else if (StringUtil.Compare(propName, "PseudoColumns") == 0 || StringUtil.Compare(propName, "Pseudo Columns") == 0) {
        result = "Pseudo Columns";
      } else if (StringUtil.Compare(propName, "QualifyColumns") == 0 || StringUtil.Compare(propName, "Qualify Columns") == 0) {
        result = "Qualify Columns";
      } else if (StringUtil.Compare(propName, "Readonly") == 0 || StringUtil.Compare(propName, "Readonly") == 0) {
        result = "Readonly";
      } else if (StringUtil.Compare(propName, "Region") == 0 || StringUtil.Compare(propName, "Region") == 0) {
        result = "Region";
      } else if (StringUtil.Compare(propName, "RowScanDepth") == 0 || StringUtil.Compare(propName, "Row Scan Depth") == 0) {
        result = "Row Scan Depth";
      } else if (StringUtil.Compare(propName, "RTK") == 0 || StringUtil.Compare(propName, "RTK") == 0) {
        result = "RTK";
      } else if (StringUtil.Compare(propName, "Scope") == 0 || StringUtil.Compare(propName, "Scope") == 0) {
        result = "Scope";
      } else if (StringUtil.Compare(propName, "SecretKey") == 0 || StringUtil.Compare(propName, "Secret Key") == 0) {
        result = "Secret Key";
      } else if (StringUtil.Compare(propName, "ServerSideEncryption") == 0 || StringUtil.Compare(propName, "Server Side Encryption") == 0) {
        result = "Server Side Encryption";
      } else if (StringUtil.Compare(propName, "SharePointEdition") == 0 || StringUtil.Compare(propName, "Share Point Edition") == 0) {
        result = "Share Point Edition";
      } else if (StringUtil.Compare(propName, "SimpleUploadLimit") == 0 || StringUtil.Compare(propName, "Simple Upload Limit") == 0) {
        result = "Simple Upload Limit";
      } else if (StringUtil.Compare(propName, "SortJSONObjects") == 0 || StringUtil.Compare(propName, "Sort JSON Objects") == 0) {
        result = "Sort JSON Objects";
      } else if (StringUtil.Compare(propName, "SSEContext") == 0 || StringUtil.Compare(propName, "SSE Context") == 0) {
        result = "SSE Context";
      } else if (StringUtil.Compare(propName, "SSEEnableS3BucketKeys") == 0 || StringUtil.Compare(propName, "SSE Enable S3 Bucket Keys") == 0) {
        result = "SSE Enable S3 Bucket Keys";
      } else if (StringUtil.Compare(propName, "SSEKey") == 0 || StringUtil.Compare(propName, "SSE Key") == 0) {
        result = "SSE Key";
      } else if (StringUtil.Compare(propName, "SSHAuthMode") == 0 || StringUtil.Compare(propName, "SSH Auth Mode") == 0) {
        result = "SSH Auth Mode";
      } else if (StringUtil.Compare(propName, "SSHClientCert") == 0 || StringUtil.Compare(propName, "SSH Client Cert") == 0) {
        result = "SSH Client Cert";
      } else if (StringUtil.Compare(propName, "SSHClientCertPassword") == 0 || StringUtil.Compare(propName, "SSH Client Cert Password") == 0) {
        result = "SSH Client Cert Password";
      } else if (StringUtil.Compare(propName, "SSHClientCertSubject") == 0 || StringUtil.Compare(propName, "SSH Client Cert Subject") == 0) {
        result = "SSH Client Cert Subject";
      } else if (StringUtil.Compare(propName, "SSHClientCertType") == 0 || StringUtil.Compare(propName, "SSH Client Cert Type") == 0) {
        result = "SSH Client Cert Type";
      } else if (StringUtil.Compare(propName, "SSHPassword") == 0 || StringUtil.Compare(propName, "SSH Password") == 0) {
        result = "SSH Password";
      } else if (StringUtil.Compare(propName, "SSHUser") == 0 || StringUtil.Compare(propName, "SSH User") == 0) {
        result = "SSH User";
      } else if (StringUtil.Compare(propName, "SSLClientCert") == 0 || StringUtil.Compare(propName, "SSL Client Cert") == 0) {
        result = "SSL Client Cert";
      } else if (StringUtil.Compare(propName, "SSLClientCertPassword") == 0 || StringUtil.Compare(propName, "SSL Client Cert Password") == 0) {
        result = "SSL Client Cert Password";
      } else if (StringUtil.Compare(propName, "SSLClientCertSubject") == 0 || StringUtil.Compare(propName, "SSL Client Cert Subject") == 0) {
        result = "SSL Client Cert Subject";
      } else if (StringUtil.Compare(propName, "SSLClientCertType") == 0 || StringUtil.Compare(propName, "SSL Client Cert Type") == 0) {
        result = "SSL Client Cert Type";
      } else if (StringUtil.Compare(propName, "SSLMode") == 0 || StringUtil.Compare(propName, "SSL Mode") == 0) {
        result = "SSL Mode";
      } else if (StringUtil.Compare(propName, "SSLServerCert") == 0 || StringUtil.Compare(propName, "SSL Server Cert") == 0) {
        result = "SSL Server Cert";
      } else if (StringUtil.Compare(propName, "SSOExchangeURL") == 0 || StringUtil.Compare(propName, "SSO Exchange URL") == 0) {
        result = "SSO Exchange URL";
      } else if (StringUtil.Compare(propName, "SSOLoginURL") == 0 || StringUtil.Compare(propName, "SSO Login URL") == 0) {
        result = "SSO Login URL";
      } else if (StringUtil.Compare(propName, "SSOProperties") == 0 || StringUtil.Compare(propName, "SSO Properties") == 0) {
        result = "SSO Properties";
      } else if (StringUtil.Compare(propName, "StorageBaseURL") == 0 || StringUtil.Compare(propName, "Storage Base URL") == 0) {
        result = "Storage Base URL";
      } else if (StringUtil.Compare(propName, "SubjectId") == 0 || StringUtil.Compare(propName, "Subject Id") == 0) {
        result = "Subject Id";
      } else if (StringUtil.Compare(propName, "SubjectType") == 0 || StringUtil.Compare(propName, "Subject Type") == 0) {
        result = "Subject Type";
      } else if (StringUtil.Compare(propName, "Tables") == 0 || StringUtil.Compare(propName, "Tables") == 0) {
        result = "Tables";
      } else if (StringUtil.Compare(propName, "TemporaryTokenDuration") == 0 || StringUtil.Compare(propName, "Temporary Token Duration") == 0) {
        result = "Temporary Token Duration";
      } else if (StringUtil.Compare(propName, "Timeout") == 0 || StringUtil.Compare(propName, "Timeout") == 0) {
        result = "Timeout";
      } else if (StringUtil.Compare(propName, "TypeDetectionScheme") == 0 || StringUtil.Compare(propName, "Type Detection Scheme") == 0) {
        result = "Type Detection Scheme";
      } else if (StringUtil.Compare(propName, "URI") == 0 || StringUtil.Compare(propName, "URI") == 0) {
        result = "URI";
      } else if (StringUtil.Compare(propName, "URISeparator") == 0 || StringUtil.Compare(propName, "URI Separator") == 0) {
        result = "URI Separator";
      } else if (StringUtil.Compare(propName, "UseConnectionPooling") == 0 || StringUtil.Compare(propName, "Use Connection Pooling") == 0) {
        result = "Use Connection Pooling";
      } else if (StringUtil.Compare(propName, "UseLakeFormation") == 0 || StringUtil.Compare(propName, "Use Lake Formation") == 0) {
        result = "Use Lake Formation";
      } else if (StringUtil.Compare(propName, "User") == 0 || StringUtil.Compare(propName, "User") == 0) {
        result = "User";
      } else if (StringUtil.Compare(propName, "UserDefinedViews") == 0 || StringUtil.Compare(propName, "User Defined Views") == 0) {
        result = "User Defined Views";
      } else if (StringUtil.Compare(propName, "UseVirtualHosting") == 0 || StringUtil.Compare(propName, "Use Virtual Hosting") == 0) {
        result = "Use Virtual Hosting";
      } else if (StringUtil.Compare(propName, "Verbosity") == 0 || StringUtil.Compare(propName, "Verbosity") == 0) {
        result = "Verbosity";
      } else if (StringUtil.Compare(propName, "Views") == 0 || StringUtil.Compare(propName, "Views") == 0) {
        result = "Views";
      } else {
        // The single return point passes back whichever value the chain assigned.
        result = "";
      } return result;
    }
  }
}
