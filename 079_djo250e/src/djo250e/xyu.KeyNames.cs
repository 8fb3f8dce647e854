/*
 * Turns a connection string key into its canonical property name by testing it against a fixed
 * chain of known names. The single method EWh overrides the base class member. It checks each
 * known name in both its compact spelling and its spaced spelling through lvu.Compare, and returns
 * the spaced form at the first branch where a comparison yields zero. A key that matches no branch
 * yields an empty string, so callers always get a string back and must read the empty result as an
 * unrecognized key. The method reads and writes no fields; its only outside dependency is
 * lvu.Compare.
 */
namespace djo250e {
  /// <summary>
  /// Maps connection string keys to property names for the JSON ADO.NET Provider.
  /// </summary>
  internal sealed partial class xyu : xyx {
    /// <summary>
    /// Parse the connection string key and return the property name.
    /// </summary>
    /// <param name="key">A connection string key.</param>
    /// <returns>The connection string name can be used as a property name.</returns>
    public override string EWh(string key) {
      // Every branch below assigns ret exactly once, and the single return at the end hands it
      // back. Adding a new key means adding one more else-if pair before the final else.
      string ret;
      // A branch matches when lvu.Compare returns zero for either spelling. The assigned value is
      // always the second, spaced operand, so "AccessKey" and "Access Key" both come out as
      // "Access Key". The || stops at the first zero, so the spaced comparison runs only when the
      // compact one fails.
      if ((lvu.Compare(key, "AccessKey") == 0) || (lvu.Compare(key, "Access Key") == 0)) {
        ret = "Access Key";
      } else if ((lvu.Compare(key, "ApiKey") == 0) || (lvu.Compare(key, "Api Key") == 0)) {
        ret = "Api Key";
      } else if ((lvu.Compare(key, "AuthKey") == 0) || (lvu.Compare(key, "Auth Key") == 0)) {
        ret = "Auth Key";
      } else if ((lvu.Compare(key, "AuthScheme") == 0) || (lvu.Compare(key, "Auth Scheme") == 0)) {
        ret = "Auth Scheme";
      } else if ((lvu.Compare(key, "AuthToken") == 0) || (lvu.Compare(key, "Auth Token") == 0)) {
        ret = "Auth Token";
      } else if ((lvu.Compare(key, "AWSAccessKey") == 0) || (lvu.Compare(key, "AWS Access Key") == 0)) {
        ret = "AWS Access Key";
      } else if ((lvu.Compare(key, "AWSCertificate") == 0) || (lvu.Compare(key, "AWS Certificate") == 0)) {
        ret = "AWS Certificate";
      } else if ((lvu.Compare(key, "AWSCertificatePassword") == 0) || (lvu.Compare(key, "AWS Certificate Password") == 0)) {
        ret = "AWS Certificate Password";
      } else if ((lvu.Compare(key, "AWSCertificateType") == 0) || (lvu.Compare(key, "AWS Certificate Type") == 0)) {
        ret = "AWS Certificate Type";
      } else if ((lvu.Compare(key, "AWSCredentialsFile") == 0) || (lvu.Compare(key, "AWS Credentials File") == 0)) {
        ret = "AWS Credentials File";
      } else if ((lvu.Compare(key, "AWSCredentialsFileProfile") == 0) || (lvu.Compare(key, "AWS Credentials File Profile") == 0)) {
        ret = "AWS Credentials File Profile";
      } else if ((lvu.Compare(key, "AWSExternalId") == 0) || (lvu.Compare(key, "AWS External Id") == 0)) {
        ret = "AWS External Id";
      } else if ((lvu.Compare(key, "AWSPrincipalARN") == 0) || (lvu.Compare(key, "AWS Principal ARN") == 0)) {
        ret = "AWS Principal ARN";
      } else if ((lvu.Compare(key, "AWSPrivateKey") == 0) || (lvu.Compare(key, "AWS Private Key") == 0)) {
        ret = "AWS Private Key";
      } else if ((lvu.Compare(key, "AWSPrivateKeyPassword") == 0) || (lvu.Compare(key, "AWS Private Key Password") == 0)) {
        ret = "AWS Private Key Password";
      } else if ((lvu.Compare(key, "AWSPrivateKeyType") == 0) || (lvu.Compare(key, "AWS Private Key Type") == 0)) {
        ret = "AWS Private Key Type";
      } else if ((lvu.Compare(key, "AWSProfileARN") == 0) || (lvu.Compare(key, "AWS Profile ARN") == 0)) {
        ret = "AWS Profile ARN";
      } else if ((lvu.Compare(key, "AWSRegion") == 0) || (lvu.Compare(key, "AWS Region") == 0)) {
        ret = "AWS Region";
      } else if ((lvu.Compare(key, "AWSRoleARN") == 0) || (lvu.Compare(key, "AWS Role ARN") == 0)) {
        ret = "AWS Role ARN";
      } else if ((lvu.Compare(key, "AWSSecretKey") == 0) || (lvu.Compare(key, "AWS Secret Key") == 0)) {
        ret = "AWS Secret Key";
      } else if ((lvu.Compare(key, "AWSSessionDuration") == 0) || (lvu.Compare(key, "AWS Session Duration") == 0)) {
        ret = "AWS Session Duration";
      } else if ((lvu.Compare(key, "AWSSessionToken") == 0) || (lvu.Compare(key, "AWS Session Token") == 0)) {
        ret = "AWS Session Token";
      } else if ((lvu.Compare(key, "AWSTrustAnchorARN") == 0) || (lvu.Compare(key, "AWS Trust Anchor ARN") == 0)) {
        ret = "AWS Trust Anchor ARN";
      } else if ((lvu.Compare(key, "AWSWebIdentityToken") == 0) || (lvu.Compare(key, "AWS Web Identity Token") == 0)) {
        ret = "AWS Web Identity Token";
      } else if ((lvu.Compare(key, "AzureAccessKey") == 0) || (lvu.Compare(key, "Azure Access Key") == 0)) {
        ret = "Azure Access Key";
      } else if ((lvu.Compare(key, "AzureEnvironment") == 0) || (lvu.Compare(key, "Azure Environment") == 0)) {
        ret = "Azure Environment";
      } else if ((lvu.Compare(key, "AzureSharedAccessSignature") == 0) || (lvu.Compare(key, "Azure Shared Access Signature") == 0)) {
        ret = "Azure Shared Access Signature";
      } else if ((lvu.Compare(key, "AzureStorageAccount") == 0) || (lvu.Compare(key, "Azure Storage Account") == 0)) {
        ret = "Azure Storage Account";
      } else if ((lvu.Compare(key, "AzureTenant") == 0) || (lvu.Compare(key, "Azure Tenant") == 0)) {
        ret = "Azure Tenant";
      } else if ((lvu.Compare(key, "BackwardsCompatibilityMode") == 0) || (lvu.Compare(key, "Backwards Compatibility Mode") == 0)) {
        ret = "Backwards Compatibility Mode";
      } else if ((lvu.Compare(key, "BrowsableSchemas") == 0) || (lvu.Compare(key, "Browsable Schemas") == 0)) {
        ret = "Browsable Schemas";
      } else if ((lvu.Compare(key, "Charset") == 0) || (lvu.Compare(key, "Charset") == 0)) {
        ret = "Charset";
      } else if ((lvu.Compare(key, "ConnectionType") == 0) || (lvu.Compare(key, "Connection Type") == 0)) {
        ret = "Connection Type";
      } else if ((lvu.Compare(key, "Culture") == 0) || (lvu.Compare(key, "Culture") == 0)) {
        ret = "Culture";
      } else if ((lvu.Compare(key, "CustomHeaders") == 0) || (lvu.Compare(key, "Custom Headers") == 0)) {
        ret = "Custom Headers";
      } else if ((lvu.Compare(key, "CustomURLParams") == 0) || (lvu.Compare(key, "Custom URL Params") == 0)) {
        ret = "Custom URL Params";
      } else if ((lvu.Compare(key, "DataModel") == 0) || (lvu.Compare(key, "Data Model") == 0)) {
        ret = "Data Model";
      } else if ((lvu.Compare(key, "EscapeXPathCharacters") == 0) || (lvu.Compare(key, "Escape XPath Characters") == 0)) {
        ret = "Escape XPath Characters";
      } else if ((lvu.Compare(key, "ExcludeFiles") == 0) || (lvu.Compare(key, "Exclude Files") == 0)) {
        ret = "Exclude Files";
      } else if ((lvu.Compare(key, "ExcludeStorageClasses") == 0) || (lvu.Compare(key, "Exclude Storage Classes") == 0)) {
        ret = "Exclude Storage Classes";
      } else if ((lvu.Compare(key, "FirewallPassword") == 0) || (lvu.Compare(key, "Firewall Password") == 0)) {
        ret = "Firewall Password";
      } else if ((lvu.Compare(key, "FirewallPort") == 0) || (lvu.Compare(key, "Firewall Port") == 0)) {
        ret = "Firewall Port";
      } else if ((lvu.Compare(key, "FirewallServer") == 0) || (lvu.Compare(key, "Firewall Server") == 0)) {
        ret = "Firewall Server";
      } else if ((lvu.Compare(key, "FirewallType") == 0) || (lvu.Compare(key, "Firewall Type") == 0)) {
        ret = "Firewall Type";
      } else if ((lvu.Compare(key, "FirewallUser") == 0) || (lvu.Compare(key, "Firewall User") == 0)) {
        ret = "Firewall User";
      } else if ((lvu.Compare(key, "FlattenArrays") == 0) || (lvu.Compare(key, "Flatten Arrays") == 0)) {
        ret = "Flatten Arrays";
      } else if ((lvu.Compare(key, "FlattenObjects") == 0) || (lvu.Compare(key, "Flatten Objects") == 0)) {
        ret = "Flatten Objects";
      } else if ((lvu.Compare(key, "FlattenRowLimit") == 0) || (lvu.Compare(key, "Flatten Row Limit") == 0)) {
        ret = "Flatten Row Limit";
      } else if ((lvu.Compare(key, "FolderId") == 0) || (lvu.Compare(key, "Folder Id") == 0)) {
        ret = "Folder Id";
      } else if ((lvu.Compare(key, "GenerateSchemaFiles") == 0) || (lvu.Compare(key, "Generate Schema Files") == 0)) {
        ret = "Generate Schema Files";
      } else if ((lvu.Compare(key, "ImpersonateUserMode") == 0) || (lvu.Compare(key, "Impersonate User Mode") == 0)) {
        ret = "Impersonate User Mode";
      } else if ((lvu.Compare(key, "IncludeDropboxTeamResources") == 0) || (lvu.Compare(key, "Include Dropbox Team Resources") == 0)) {
        ret = "Include Dropbox Team Resources";
      } else if ((lvu.Compare(key, "IncludeFiles") == 0) || (lvu.Compare(key, "Include Files") == 0)) {
        ret = "Include Files";
      } else if ((lvu.Compare(key, "IncludeItemsFromAllDrives") == 0) || (lvu.Compare(key, "Include Items From All Drives") == 0)) {
        ret = "Include Items From All Drives";
      } else if ((lvu.Compare(key, "JSONFormat") == 0) || (lvu.Compare(key, "JSON Format") == 0)) {
        ret = "JSON Format";
      } else if ((lvu.Compare(key, "JSONPath") == 0) || (lvu.Compare(key, "JSON Path") == 0)) {
        ret = "JSON Path";
      } else if ((lvu.Compare(key, "KerberosKDC") == 0) || (lvu.Compare(key, "Kerberos KDC") == 0)) {
        ret = "Kerberos KDC";
      } else if ((lvu.Compare(key, "KerberosKeytabFile") == 0) || (lvu.Compare(key, "Kerberos Keytab File") == 0)) {
        ret = "Kerberos Keytab File";
      } else if ((lvu.Compare(key, "KerberosRealm") == 0) || (lvu.Compare(key, "Kerberos Realm") == 0)) {
        ret = "Kerberos Realm";
      } else if ((lvu.Compare(key, "KerberosServiceKDC") == 0) || (lvu.Compare(key, "Kerberos Service KDC") == 0)) {
        ret = "Kerberos Service KDC";
      } else if ((lvu.Compare(key, "KerberosServiceRealm") == 0) || (lvu.Compare(key, "Kerberos Service Realm") == 0)) {
        ret = "Kerberos Service Realm";
      } else if ((lvu.Compare(key, "KerberosSPN") == 0) || (lvu.Compare(key, "Kerberos SPN") == 0)) {
        ret = "Kerberos SPN";
      } else if ((lvu.Compare(key, "KerberosTicketCache") == 0) || (lvu.Compare(key, "Kerberos Ticket Cache") == 0)) {
        ret = "Kerberos Ticket Cache";
      } else if ((lvu.Compare(key, "KerberosUser") == 0) || (lvu.Compare(key, "Kerberos User") == 0)) {
        ret = "Kerberos User";
      } else if ((lvu.Compare(key, "KeycloakRealmURL") == 0) || (lvu.Compare(key, "Keycloak Realm URL") == 0)) {
        ret = "Keycloak Realm URL";
      } else if ((lvu.Compare(key, "Location") == 0) || (lvu.Compare(key, "Location") == 0)) {
        ret = "Location";
      } else if ((lvu.Compare(key, "LogModules") == 0) || (lvu.Compare(key, "Log Modules") == 0)) {
        ret = "Log Modules";
      } else if ((lvu.Compare(key, "MaxRows") == 0) || (lvu.Compare(key, "Max Rows") == 0)) {
        ret = "Max Rows";
      } else if ((lvu.Compare(key, "MetadataDiscoveryURI") == 0) || (lvu.Compare(key, "Metadata Discovery URI") == 0)) {
        ret = "Metadata Discovery URI";
      } else if ((lvu.Compare(key, "MFASerialNumber") == 0) || (lvu.Compare(key, "MFA Serial Number") == 0)) {
        ret = "MFA Serial Number";
      } else if ((lvu.Compare(key, "MFAToken") == 0) || (lvu.Compare(key, "MFA Token") == 0)) {
        ret = "MFA Token";
      } else if ((lvu.Compare(key, "OAuthAccessTokenURL") == 0) || (lvu.Compare(key, "OAuth Access Token URL") == 0)) {
        ret = "OAuth Access Token URL";
      } else if ((lvu.Compare(key, "OAuthAuthorizationURL") == 0) || (lvu.Compare(key, "OAuth Authorization URL") == 0)) {
        ret = "OAuth Authorization URL";
      } else if ((lvu.Compare(key, "OAuthClientId") == 0) || (lvu.Compare(key, "OAuth Client Id") == 0)) {
        ret = "OAuth Client Id";
      } else if ((lvu.Compare(key, "OAuthClientSecret") == 0) || (lvu.Compare(key, "OAuth Client Secret") == 0)) {
        ret = "OAuth Client Secret";
      } else if ((lvu.Compare(key, "OAuthIncludeCallbackURL") == 0) || (lvu.Compare(key, "OAuth Include Callback URL") == 0)) {
        ret = "OAuth Include Callback URL";
      } else if ((lvu.Compare(key, "OAuthJWTAudience") == 0) || (lvu.Compare(key, "OAuth JWT Audience") == 0)) {
        ret = "OAuth JWT Audience";
      } else if ((lvu.Compare(key, "OAuthJWTCert") == 0) || (lvu.Compare(key, "OAuth JWT Cert") == 0)) {
        ret = "OAuth JWT Cert";
      } else if ((lvu.Compare(key, "OAuthJWTCertPassword") == 0) || (lvu.Compare(key, "OAuth JWT Cert Password") == 0)) {
        ret = "OAuth JWT Cert Password";
      } else if ((lvu.Compare(key, "OAuthJWTCertSubject") == 0) || (lvu.Compare(key, "OAuth JWT Cert Subject") == 0)) {
        ret = "OAuth JWT Cert Subject";
      } else if ((lvu.Compare(key, "OAuthJWTCertType") == 0) || (lvu.Compare(key, "OAuth JWT Cert Type") == 0)) {
        ret = "OAuth JWT Cert Type";
      } else if ((lvu.Compare(key, "OAuthJWTPublicKeyId") == 0) || (lvu.Compare(key, "OAuth JWT Public Key Id") == 0)) {
        ret = "OAuth JWT Public Key Id";
      } else if ((lvu.Compare(key, "OAuthJWTSubject") == 0) || (lvu.Compare(key, "OAuth JWT Subject") == 0)) {
        ret = "OAuth JWT Subject";
      } else if ((lvu.Compare(key, "OAuthJWTSubjectType") == 0) || (lvu.Compare(key, "OAuth JWT Subject Type") == 0)) {
        ret = "OAuth JWT Subject Type";
      } else if ((lvu.Compare(key, "OAuthJWTValidityTime") == 0) || (lvu.Compare(key, "OAuth JWT Validity Time") == 0)) {
        ret = "OAuth JWT Validity Time";
      } else if ((lvu.Compare(key, "OAuthParams") == 0) || (lvu.Compare(key, "OAuth Params") == 0)) {
        ret = "OAuth Params";
      } else if ((lvu.Compare(key, "OAuthPasswordGrantMode") == 0) || (lvu.Compare(key, "OAuth Password Grant Mode") == 0)) {
        ret = "OAuth Password Grant Mode";
      } else if ((lvu.Compare(key, "OAuthRefreshTokenURL") == 0) || (lvu.Compare(key, "OAuth Refresh Token URL") == 0)) {
        ret = "OAuth Refresh Token URL";
      } else if ((lvu.Compare(key, "OAuthRequestTokenURL") == 0) || (lvu.Compare(key, "OAuth Request Token URL") == 0)) {
        ret = "OAuth Request Token URL";
      } else if ((lvu.Compare(key, "OAuthVersion") == 0) || (lvu.Compare(key, "OAuth Version") == 0)) {
        ret = "OAuth Version";
      } else if ((lvu.Compare(key, "OracleNamespace") == 0) || (lvu.Compare(key, "Oracle Namespace") == 0)) {
        ret = "Oracle Namespace";
      } else if ((lvu.Compare(key, "Other") == 0) || (lvu.Compare(key, "Other") == 0)) {
        ret = "Other";
      } else if ((lvu.Compare(key, "Pagesize") == 0) || (lvu.Compare(key, "Pagesize") == 0)) {
        ret = "Pagesize";
      } else if ((lvu.Compare(key, "Password") == 0) || (lvu.Compare(key, "Password") == 0)) {
        ret = "Password";
      } else if ((lvu.Compare(key, "PathSeparator") == 0) || (lvu.Compare(key, "Path Separator") == 0)) {
        ret = "Path Separator";
      } else if ((lvu.Compare(key, "ProxyAuthScheme") == 0) || (lvu.Compare(key, "Proxy Auth Scheme") == 0)) {
        ret = "Proxy Auth Scheme";
      } else if ((lvu.Compare(key, "ProxyAutoDetect") == 0) || (lvu.Compare(key, "Proxy Auto Detect") == 0)) {
        ret = "Proxy Auto Detect";
      } else if ((lvu.Compare(key, "ProxyExceptions") == 0) || (lvu.Compare(key, "Proxy Exceptions") == 0)) {
        ret = "Proxy Exceptions";
      } else if ((lvu.Compare(key, "ProxyPassword") == 0) || (lvu.Compare(key, "Proxy Password") == 0)) {
        ret = "Proxy Password";
      } else if ((lvu.Compare(key, "ProxyPort") == 0) || (lvu.Compare(key, "Proxy Port") == 0)) {
        ret = "Proxy Port";
      } else if ((lvu.Compare(key, "ProxyServer") == 0) || (lvu.Compare(key, "Proxy Server") == 0)) {
        ret = "Proxy Server";
      } else if ((lvu.Compare(key, "ProxySSLType") == 0) || (lvu.Compare(key, "Proxy SSL Type") == 0)) {
        ret = "Proxy SSL Type";
      } else if ((lvu.Compare(key, "ProxyUser") == 0) || (lvu.Compare(key, "Proxy User") == 0)) {
        ret = "Proxy User";
      } else if ((lvu.Compare(key, "PseudoColumns") == 0) || (lvu.Compare(key, "Pseudo Columns") == 0)) {
        ret = "Pseudo Columns";
      } else if ((lvu.Compare(key, "QualifyColumns") == 0) || (lvu.Compare(key, "Qualify Columns") == 0)) {
        ret = "Qualify Columns";
      } else if ((lvu.Compare(key, "Region") == 0) || (lvu.Compare(key, "Region") == 0)) {
        ret = "Region";
      } else if ((lvu.Compare(key, "RowScanDepth") == 0) || (lvu.Compare(key, "Row Scan Depth") == 0)) {
        ret = "Row Scan Depth";
      } else if ((lvu.Compare(key, "Scope") == 0) || (lvu.Compare(key, "Scope") == 0)) {
        ret = "Scope";
      } else if ((lvu.Compare(key, "SecretKey") == 0) || (lvu.Compare(key, "Secret Key") == 0)) {
        ret = "Secret Key";
      } else if ((lvu.Compare(key, "ServerSideEncryption") == 0) || (lvu.Compare(key, "Server Side Encryption") == 0)) {
        ret = "Server Side Encryption";
      } else if ((lvu.Compare(key, "SharePointEdition") == 0) || (lvu.Compare(key, "Share Point Edition") == 0)) {
        ret = "Share Point Edition";
      } else if ((lvu.Compare(key, "SimpleUploadLimit") == 0) || (lvu.Compare(key, "Simple Upload Limit") == 0)) {
        ret = "Simple Upload Limit";
      } else if ((lvu.Compare(key, "SortJSONObjects") == 0) || (lvu.Compare(key, "Sort JSON Objects") == 0)) {
        ret = "Sort JSON Objects";
      } else if ((lvu.Compare(key, "SSEContext") == 0) || (lvu.Compare(key, "SSE Context") == 0)) {
        ret = "SSE Context";
      } else if ((lvu.Compare(key, "SSEEnableS3BucketKeys") == 0) || (lvu.Compare(key, "SSE Enable S3 Bucket Keys") == 0)) {
        ret = "SSE Enable S3 Bucket Keys";
      } else if ((lvu.Compare(key, "SSEKey") == 0) || (lvu.Compare(key, "SSE Key") == 0)) {
        ret = "SSE Key";
      } else if ((lvu.Compare(key, "SSHAuthMode") == 0) || (lvu.Compare(key, "SSH Auth Mode") == 0)) {
        ret = "SSH Auth Mode";
      } else if ((lvu.Compare(key, "SSHClientCert") == 0) || (lvu.Compare(key, "SSH Client Cert") == 0)) {
        ret = "SSH Client Cert";
      } else if ((lvu.Compare(key, "SSHClientCertPassword") == 0) || (lvu.Compare(key, "SSH Client Cert Password") == 0)) {
        ret = "SSH Client Cert Password";
      } else if ((lvu.Compare(key, "SSHClientCertSubject") == 0) || (lvu.Compare(key, "SSH Client Cert Subject") == 0)) {
        ret = "SSH Client Cert Subject";
      } else if ((lvu.Compare(key, "SSHClientCertType") == 0) || (lvu.Compare(key, "SSH Client Cert Type") == 0)) {
        ret = "SSH Client Cert Type";
      } else if ((lvu.Compare(key, "SSHPassword") == 0) || (lvu.Compare(key, "SSH Password") == 0)) {
        ret = "SSH Password";
      } else if ((lvu.Compare(key, "SSHUser") == 0) || (lvu.Compare(key, "SSH User") == 0)) {
        ret = "SSH User";
      } else if ((lvu.Compare(key, "SSLClientCert") == 0) || (lvu.Compare(key, "SSL Client Cert") == 0)) {
        ret = "SSL Client Cert";
      } else if ((lvu.Compare(key, "SSLClientCertPassword") == 0) || (lvu.Compare(key, "SSL Client Cert Password") == 0)) {
        ret = "SSL Client Cert Password";
      } else if ((lvu.Compare(key, "SSLClientCertSubject") == 0) || (lvu.Compare(key, "SSL Client Cert Subject") == 0)) {
        ret = "SSL Client Cert Subject";
      } else if ((lvu.Compare(key, "SSLClientCertType") == 0) || (lvu.Compare(key, "SSL Client Cert Type") == 0)) {
        ret = "SSL Client Cert Type";
      } else if ((lvu.Compare(key, "SSLMode") == 0) || (lvu.Compare(key, "SSL Mode") == 0)) {
        ret = "SSL Mode";
      } else if ((lvu.Compare(key, "SSLServerCert") == 0) || (lvu.Compare(key, "SSL Server Cert") == 0)) {
        ret = "SSL Server Cert";
      } else if ((lvu.Compare(key, "SSOExchangeURL") == 0) || (lvu.Compare(key, "SSO Exchange URL") == 0)) {
        ret = "SSO Exchange URL";
      } else if ((lvu.Compare(key, "SSOLoginURL") == 0) || (lvu.Compare(key, "SSO Login URL") == 0)) {
        ret = "SSO Login URL";
      } else if ((lvu.Compare(key, "SSOProperties") == 0) || (lvu.Compare(key, "SSO Properties") == 0)) {
        ret = "SSO Properties";
      } else if ((lvu.Compare(key, "StorageBaseURL") == 0) || (lvu.Compare(key, "Storage Base URL") == 0)) {
        ret = "Storage Base URL";
      } else if ((lvu.Compare(key, "SubjectId") == 0) || (lvu.Compare(key, "Subject Id") == 0)) {
        ret = "Subject Id";
      } else if ((lvu.Compare(key, "SubjectType") == 0) || (lvu.Compare(key, "Subject Type") == 0)) {
        ret = "Subject Type";
      } else if ((lvu.Compare(key, "Tables") == 0) || (lvu.Compare(key, "Tables") == 0)) {
        ret = "Tables";
      } else if ((lvu.Compare(key, "TemporaryTokenDuration") == 0) || (lvu.Compare(key, "Temporary Token Duration") == 0)) {
        ret = "Temporary Token Duration";
      } else if ((lvu.Compare(key, "Timeout") == 0) || (lvu.Compare(key, "Timeout") == 0)) {
        ret = "Timeout";
      } else if ((lvu.Compare(key, "TypeDetectionScheme") == 0) || (lvu.Compare(key, "Type Detection Scheme") == 0)) {
        ret = "Type Detection Scheme";
      } else if ((lvu.Compare(key, "URI") == 0) || (lvu.Compare(key, "URI") == 0)) {
        ret = "URI";
      } else if ((lvu.Compare(key, "URISeparator") == 0) || (lvu.Compare(key, "URI Separator") == 0)) {
        ret = "URI Separator";
      } else if ((lvu.Compare(key, "UseLakeFormation") == 0) || (lvu.Compare(key, "Use Lake Formation") == 0)) {
        ret = "Use Lake Formation";
      } else if ((lvu.Compare(key, "User") == 0) || (lvu.Compare(key, "User") == 0)) {
        ret = "User";
      } else if ((lvu.Compare(key, "UserDefinedViews") == 0) || (lvu.Compare(key, "User Defined Views") == 0)) {
        ret = "User Defined Views";
      } else if ((lvu.Compare(key, "UseVirtualHosting") == 0) || (lvu.Compare(key, "Use Virtual Hosting") == 0)) {
        ret = "Use Virtual Hosting";
      } else if ((lvu.Compare(key, "Views") == 0) || (lvu.Compare(key, "Views") == 0)) {
        ret = "Views";
      } else {
        // Reached only when every comparison above is non-zero. The empty string is the only
        // signal of an unrecognized key, since no exception is thrown and null is never returned.
        ret = "";
      }
      // The single exit returns the spaced canonical name chosen by the first matching branch, or
      // the empty string set by the final else.
      return ret;
    }
  }
}
