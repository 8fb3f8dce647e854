/*
 * Decides whether a given string names one of a fixed set of connection properties that this
 * validator accepts. The single method compares the input against each listed name with
 * StringHelper.Compare and treats a result of 0 as a match. Most properties are listed twice, once
 * as a run-together identifier such as AWSRegion and once with spaces such as AWS Region, so
 * either spelling is accepted. No state is kept between calls, so the check can be made at any
 * time and as often as needed.
 */
using System;
using Microsoft.Win32.SafeHandles;
using System.Security;
using System.ComponentModel;
using System.IO;
using System.Data.Common;
using System.Threading;

namespace Connection.Validation {
    internal sealed partial class KnownPropertyValidator {
        /// <summary>
        /// Returns true as soon as c equals any listed name under StringHelper.Compare, and false
        /// when it equals none. For example, "Proxy Port" fails every comparison up to the
        /// ProxyPort pair, then matches its spaced form, and the chain stops there with true.
        /// "ProxyPorts" matches nothing and returns false. Whether a difference in letter case or a
        /// null c counts as a match is decided by StringHelper.Compare, not by this method.
        /// </summary>
        public override bool IsKnownProperty(string c) {
            // The || chain short-circuits, so names near the top are settled in fewer comparisons,
            // while an unknown name is compared against every entry. The entries are listed
            // alphabetically, ignoring case, which keeps a name easy to find, though the result
            // does not depend on their order. When a property is added, both its compact and
            // spaced spellings belong here, since a caller may pass either one. If one spelling is
            // left out, that spelling is reported as unknown.
            return StringHelper.Compare(c, "AccessKey") == 0 || StringHelper.Compare(c, "Access Key") == 0 ||
                StringHelper.Compare(c, "ApiKey") == 0 || StringHelper.Compare(c, "Api Key") == 0 ||
                StringHelper.Compare(c, "AuthKey") == 0 || StringHelper.Compare(c, "Auth Key") == 0 ||
                StringHelper.Compare(c, "AuthScheme") == 0 || StringHelper.Compare(c, "Auth Scheme") == 0 ||
                StringHelper.Compare(c, "AuthToken") == 0 || StringHelper.Compare(c, "Auth Token") == 0 ||
                StringHelper.Compare(c, "AWSAccessKey") == 0 || StringHelper.Compare(c, "AWS Access Key") == 0 ||
                StringHelper.Compare(c, "AWSCertificate") == 0 || StringHelper.Compare(c, "AWS Certificate") == 0 ||
                StringHelper.Compare(c, "AWSCertificatePassword") == 0 || StringHelper.Compare(c, "AWS Certificate Password") == 0 ||
                StringHelper.Compare(c, "AWSCertificateType") == 0 || StringHelper.Compare(c, "AWS Certificate Type") == 0 ||
                StringHelper.Compare(c, "AWSCredentialsFile") == 0 || StringHelper.Compare(c, "AWS Credentials File") == 0 ||
                StringHelper.Compare(c, "AWSCredentialsFileProfile") == 0 || StringHelper.Compare(c, "AWS Credentials File Profile") == 0 ||
                StringHelper.Compare(c, "AWSExternalId") == 0 || StringHelper.Compare(c, "AWS External Id") == 0 ||
                StringHelper.Compare(c, "AWSPrincipalARN") == 0 || StringHelper.Compare(c, "AWS Principal ARN") == 0 ||
                StringHelper.Compare(c, "AWSPrivateKey") == 0 || StringHelper.Compare(c, "AWS Private Key") == 0 ||
                StringHelper.Compare(c, "AWSPrivateKeyPassword") == 0 || StringHelper.Compare(c, "AWS Private Key Password") == 0 ||
                StringHelper.Compare(c, "AWSPrivateKeyType") == 0 || StringHelper.Compare(c, "AWS Private Key Type") == 0 ||
                StringHelper.Compare(c, "AWSProfileARN") == 0 || StringHelper.Compare(c, "AWS Profile ARN") == 0 ||
                StringHelper.Compare(c, "AWSRegion") == 0 || StringHelper.Compare(c, "AWS Region") == 0 ||
                StringHelper.Compare(c, "AWSRoleARN") == 0 || StringHelper.Compare(c, "AWS Role ARN") == 0 ||
                StringHelper.Compare(c, "AWSSecretKey") == 0 || StringHelper.Compare(c, "AWS Secret Key") == 0 ||
                StringHelper.Compare(c, "AWSSessionDuration") == 0 || StringHelper.Compare(c, "AWS Session Duration") == 0 ||
                StringHelper.Compare(c, "AWSSessionToken") == 0 || StringHelper.Compare(c, "AWS Session Token") == 0 ||
                StringHelper.Compare(c, "AWSTrustAnchorARN") == 0 || StringHelper.Compare(c, "AWS Trust Anchor ARN") == 0 ||
                StringHelper.Compare(c, "AWSWebIdentityToken") == 0 || StringHelper.Compare(c, "AWS Web Identity Token") == 0 ||
                StringHelper.Compare(c, "AzureAccessKey") == 0 || StringHelper.Compare(c, "Azure Access Key") == 0 ||
                StringHelper.Compare(c, "AzureEnvironment") == 0 || StringHelper.Compare(c, "Azure Environment") == 0 ||
                StringHelper.Compare(c, "AzureSharedAccessSignature") == 0 || StringHelper.Compare(c, "Azure Shared Access Signature") == 0 ||
                StringHelper.Compare(c, "AzureStorageAccount") == 0 || StringHelper.Compare(c, "Azure Storage Account") == 0 ||
                StringHelper.Compare(c, "AzureTenant") == 0 || StringHelper.Compare(c, "Azure Tenant") == 0 ||
                StringHelper.Compare(c, "BackwardsCompatibilityMode") == 0 || StringHelper.Compare(c, "Backwards Compatibility Mode") == 0 ||
                StringHelper.Compare(c, "BrowsableSchemas") == 0 || StringHelper.Compare(c, "Browsable Schemas") == 0 ||
                StringHelper.Compare(c, "Charset") == 0 || StringHelper.Compare(c, "Charset") == 0 ||
                StringHelper.Compare(c, "ConnectionType") == 0 || StringHelper.Compare(c, "Connection Type") == 0 ||
                StringHelper.Compare(c, "Culture") == 0 || StringHelper.Compare(c, "Culture") == 0 ||
                StringHelper.Compare(c, "CustomHeaders") == 0 || StringHelper.Compare(c, "Custom Headers") == 0 ||
                StringHelper.Compare(c, "CustomURLParams") == 0 || StringHelper.Compare(c, "Custom URL Params") == 0 ||
                StringHelper.Compare(c, "DataModel") == 0 || StringHelper.Compare(c, "Data Model") == 0 ||
                StringHelper.Compare(c, "EscapeXPathCharacters") == 0 || StringHelper.Compare(c, "Escape XPath Characters") == 0 ||
                StringHelper.Compare(c, "ExcludeFiles") == 0 || StringHelper.Compare(c, "Exclude Files") == 0 ||
                StringHelper.Compare(c, "ExcludeStorageClasses") == 0 || StringHelper.Compare(c, "Exclude Storage Classes") == 0 ||
                StringHelper.Compare(c, "FirewallPassword") == 0 || StringHelper.Compare(c, "Firewall Password") == 0 ||
                StringHelper.Compare(c, "FirewallPort") == 0 || StringHelper.Compare(c, "Firewall Port") == 0 ||
                StringHelper.Compare(c, "FirewallServer") == 0 || StringHelper.Compare(c, "Firewall Server") == 0 ||
                StringHelper.Compare(c, "FirewallType") == 0 || StringHelper.Compare(c, "Firewall Type") == 0 ||
                StringHelper.Compare(c, "FirewallUser") == 0 || StringHelper.Compare(c, "Firewall User") == 0 ||
                StringHelper.Compare(c, "FlattenArrays") == 0 || StringHelper.Compare(c, "Flatten Arrays") == 0 ||
                StringHelper.Compare(c, "FlattenObjects") == 0 || StringHelper.Compare(c, "Flatten Objects") == 0 ||
                StringHelper.Compare(c, "FlattenRowLimit") == 0 || StringHelper.Compare(c, "Flatten Row Limit") == 0 ||
                StringHelper.Compare(c, "FolderId") == 0 || StringHelper.Compare(c, "Folder Id") == 0 ||
                StringHelper.Compare(c, "GenerateSchemaFiles") == 0 || StringHelper.Compare(c, "Generate Schema Files") == 0 ||
                StringHelper.Compare(c, "ImpersonateUserMode") == 0 || StringHelper.Compare(c, "Impersonate User Mode") == 0 ||
                StringHelper.Compare(c, "IncludeDropboxTeamResources") == 0 || StringHelper.Compare(c, "Include Dropbox Team Resources") == 0 ||
                StringHelper.Compare(c, "IncludeFiles") == 0 || StringHelper.Compare(c, "Include Files") == 0 ||
                StringHelper.Compare(c, "IncludeItemsFromAllDrives") == 0 || StringHelper.Compare(c, "Include Items From All Drives") == 0 ||
                StringHelper.Compare(c, "JSONFormat") == 0 || StringHelper.Compare(c, "JSON Format") == 0 ||
                StringHelper.Compare(c, "JSONPath") == 0 || StringHelper.Compare(c, "JSON Path") == 0 ||
                StringHelper.Compare(c, "KerberosKDC") == 0 || StringHelper.Compare(c, "Kerberos KDC") == 0 ||
                StringHelper.Compare(c, "KerberosKeytabFile") == 0 || StringHelper.Compare(c, "Kerberos Keytab File") == 0 ||
                StringHelper.Compare(c, "KerberosRealm") == 0 || StringHelper.Compare(c, "Kerberos Realm") == 0 ||
                StringHelper.Compare(c, "KerberosServiceKDC") == 0 || StringHelper.Compare(c, "Kerberos Service KDC") == 0 ||
                StringHelper.Compare(c, "KerberosServiceRealm") == 0 || StringHelper.Compare(c, "Kerberos Service Realm") == 0 ||
                StringHelper.Compare(c, "KerberosSPN") == 0 || StringHelper.Compare(c, "Kerberos SPN") == 0 ||
                StringHelper.Compare(c, "KerberosTicketCache") == 0 || StringHelper.Compare(c, "Kerberos Ticket Cache") == 0 ||
                StringHelper.Compare(c, "KerberosUser") == 0 || StringHelper.Compare(c, "Kerberos User") == 0 ||
                StringHelper.Compare(c, "KeycloakRealmURL") == 0 || StringHelper.Compare(c, "Keycloak Realm URL") == 0 ||
                StringHelper.Compare(c, "Location") == 0 || StringHelper.Compare(c, "Location") == 0 ||
                StringHelper.Compare(c, "LogModules") == 0 || StringHelper.Compare(c, "Log Modules") == 0 ||
                StringHelper.Compare(c, "MaxRows") == 0 || StringHelper.Compare(c, "Max Rows") == 0 ||
                StringHelper.Compare(c, "MetadataDiscoveryURI") == 0 || StringHelper.Compare(c, "Metadata Discovery URI") == 0 ||
                StringHelper.Compare(c, "MFASerialNumber") == 0 || StringHelper.Compare(c, "MFA Serial Number") == 0 ||
                StringHelper.Compare(c, "MFAToken") == 0 || StringHelper.Compare(c, "MFA Token") == 0 ||
                StringHelper.Compare(c, "OAuthAccessTokenURL") == 0 || StringHelper.Compare(c, "OAuth Access Token URL") == 0 ||
                StringHelper.Compare(c, "OAuthAuthorizationURL") == 0 || StringHelper.Compare(c, "OAuth Authorization URL") == 0 ||
                StringHelper.Compare(c, "OAuthClientId") == 0 || StringHelper.Compare(c, "OAuth Client Id") == 0 ||
                StringHelper.Compare(c, "OAuthClientSecret") == 0 || StringHelper.Compare(c, "OAuth Client Secret") == 0 ||
                StringHelper.Compare(c, "OAuthIncludeCallbackURL") == 0 || StringHelper.Compare(c, "OAuth Include Callback URL") == 0 ||
                StringHelper.Compare(c, "OAuthJWTAudience") == 0 || StringHelper.Compare(c, "OAuth JWT Audience") == 0 ||
                StringHelper.Compare(c, "OAuthJWTCert") == 0 || StringHelper.Compare(c, "OAuth JWT Cert") == 0 ||
                StringHelper.Compare(c, "OAuthJWTCertPassword") == 0 || StringHelper.Compare(c, "OAuth JWT Cert Password") == 0 ||
                StringHelper.Compare(c, "OAuthJWTCertSubject") == 0 || StringHelper.Compare(c, "OAuth JWT Cert Subject") == 0 ||
                StringHelper.Compare(c, "OAuthJWTCertType") == 0 || StringHelper.Compare(c, "OAuth JWT Cert Type") == 0 ||
                StringHelper.Compare(c, "OAuthJWTPublicKeyId") == 0 || StringHelper.Compare(c, "OAuth JWT Public Key Id") == 0 ||
                StringHelper.Compare(c, "OAuthJWTSubject") == 0 || StringHelper.Compare(c, "OAuth JWT Subject") == 0 ||
                StringHelper.Compare(c, "OAuthJWTSubjectType") == 0 || StringHelper.Compare(c, "OAuth JWT Subject Type") == 0 ||
                StringHelper.Compare(c, "OAuthJWTValidityTime") == 0 || StringHelper.Compare(c, "OAuth JWT Validity Time") == 0 ||
                StringHelper.Compare(c, "OAuthParams") == 0 || StringHelper.Compare(c, "OAuth Params") == 0 ||
                StringHelper.Compare(c, "OAuthPasswordGrantMode") == 0 || StringHelper.Compare(c, "OAuth Password Grant Mode") == 0 ||
                StringHelper.Compare(c, "OAuthRefreshTokenURL") == 0 || StringHelper.Compare(c, "OAuth Refresh Token URL") == 0 ||
                StringHelper.Compare(c, "OAuthRequestTokenURL") == 0 || StringHelper.Compare(c, "OAuth Request Token URL") == 0 ||
                StringHelper.Compare(c, "OAuthVersion") == 0 || StringHelper.Compare(c, "OAuth Version") == 0 ||
                StringHelper.Compare(c, "OracleNamespace") == 0 || StringHelper.Compare(c, "Oracle Namespace") == 0 ||
                StringHelper.Compare(c, "Other") == 0 || StringHelper.Compare(c, "Other") == 0 ||
                StringHelper.Compare(c, "Pagesize") == 0 || StringHelper.Compare(c, "Pagesize") == 0 ||
                StringHelper.Compare(c, "Password") == 0 || StringHelper.Compare(c, "Password") == 0 ||
                StringHelper.Compare(c, "PathSeparator") == 0 || StringHelper.Compare(c, "Path Separator") == 0 ||
                StringHelper.Compare(c, "ProxyAuthScheme") == 0 || StringHelper.Compare(c, "Proxy Auth Scheme") == 0 ||
                StringHelper.Compare(c, "ProxyAutoDetect") == 0 || StringHelper.Compare(c, "Proxy Auto Detect") == 0 ||
                StringHelper.Compare(c, "ProxyExceptions") == 0 || StringHelper.Compare(c, "Proxy Exceptions") == 0 ||
                StringHelper.Compare(c, "ProxyPassword") == 0 || StringHelper.Compare(c, "Proxy Password") == 0 ||
                StringHelper.Compare(c, "ProxyPort") == 0 || StringHelper.Compare(c, "Proxy Port") == 0 ||
                StringHelper.Compare(c, "ProxyServer") == 0 || StringHelper.Compare(c, "Proxy Server") == 0 ||
                StringHelper.Compare(c, "ProxySSLType") == 0 || StringHelper.Compare(c, "Proxy SSL Type") == 0 ||
                StringHelper.Compare(c, "ProxyUser") == 0 || StringHelper.Compare(c, "Proxy User") == 0 ||
                StringHelper.Compare(c, "PseudoColumns") == 0 || StringHelper.Compare(c, "Pseudo Columns") == 0 ||
                StringHelper.Compare(c, "QualifyColumns") == 0 || StringHelper.Compare(c, "Qualify Columns") == 0 ||
                StringHelper.Compare(c, "Region") == 0 || StringHelper.Compare(c, "Region") == 0 ||
                StringHelper.Compare(c, "RowScanDepth") == 0 || StringHelper.Compare(c, "Row Scan Depth") == 0 ||
                StringHelper.Compare(c, "Scope") == 0 || StringHelper.Compare(c, "Scope") == 0 ||
                StringHelper.Compare(c, "SecretKey") == 0 || StringHelper.Compare(c, "Secret Key") == 0 ||
                StringHelper.Compare(c, "ServerSideEncryption") == 0 || StringHelper.Compare(c, "Server Side Encryption") == 0 ||
                StringHelper.Compare(c, "SharePointEdition") == 0 || StringHelper.Compare(c, "Share Point Edition") == 0 ||
                StringHelper.Compare(c, "SimpleUploadLimit") == 0 || StringHelper.Compare(c, "Simple Upload Limit") == 0 ||
                StringHelper.Compare(c, "SortJSONObjects") == 0 || StringHelper.Compare(c, "Sort JSON Objects") == 0 ||
                StringHelper.Compare(c, "SSEContext") == 0 || StringHelper.Compare(c, "SSE Context") == 0 ||
                StringHelper.Compare(c, "SSEEnableS3BucketKeys") == 0 || StringHelper.Compare(c, "SSE Enable S3 Bucket Keys") == 0 ||
                StringHelper.Compare(c, "SSEKey") == 0 || StringHelper.Compare(c, "SSE Key") == 0 ||
                StringHelper.Compare(c, "SSHAuthMode") == 0 || StringHelper.Compare(c, "SSH Auth Mode") == 0 ||
                StringHelper.Compare(c, "SSHClientCert") == 0 || StringHelper.Compare(c, "SSH Client Cert") == 0 ||
                StringHelper.Compare(c, "SSHClientCertPassword") == 0 || StringHelper.Compare(c, "SSH Client Cert Password") == 0 ||
                StringHelper.Compare(c, "SSHClientCertSubject") == 0 || StringHelper.Compare(c, "SSH Client Cert Subject") == 0 ||
                StringHelper.Compare(c, "SSHClientCertType") == 0 || StringHelper.Compare(c, "SSH Client Cert Type") == 0 ||
                StringHelper.Compare(c, "SSHPassword") == 0 || StringHelper.Compare(c, "SSH Password") == 0 ||
                StringHelper.Compare(c, "SSHUser") == 0 || StringHelper.Compare(c, "SSH User") == 0 ||
                StringHelper.Compare(c, "SSLClientCert") == 0 || StringHelper.Compare(c, "SSL Client Cert") == 0 ||
                StringHelper.Compare(c, "SSLClientCertPassword") == 0 || StringHelper.Compare(c, "SSL Client Cert Password") == 0 ||
                StringHelper.Compare(c, "SSLClientCertSubject") == 0 || StringHelper.Compare(c, "SSL Client Cert Subject") == 0 ||
                StringHelper.Compare(c, "SSLClientCertType") == 0 || StringHelper.Compare(c, "SSL Client Cert Type") == 0 ||
                StringHelper.Compare(c, "SSLMode") == 0 || StringHelper.Compare(c, "SSL Mode") == 0 ||
                StringHelper.Compare(c, "SSLServerCert") == 0 || StringHelper.Compare(c, "SSL Server Cert") == 0 ||
                StringHelper.Compare(c, "SSOExchangeURL") == 0 || StringHelper.Compare(c, "SSO Exchange URL") == 0 ||
                StringHelper.Compare(c, "SSOLoginURL") == 0 || StringHelper.Compare(c, "SSO Login URL") == 0 ||
                StringHelper.Compare(c, "SSOProperties") == 0 || StringHelper.Compare(c, "SSO Properties") == 0 ||
                StringHelper.Compare(c, "StorageBaseURL") == 0 || StringHelper.Compare(c, "Storage Base URL") == 0 ||
                StringHelper.Compare(c, "SubjectId") == 0 || StringHelper.Compare(c, "Subject Id") == 0 ||
                StringHelper.Compare(c, "SubjectType") == 0 || StringHelper.Compare(c, "Subject Type") == 0 ||
                StringHelper.Compare(c, "Tables") == 0 || StringHelper.Compare(c, "Tables") == 0 ||
                StringHelper.Compare(c, "TemporaryTokenDuration") == 0 || StringHelper.Compare(c, "Temporary Token Duration") == 0 ||
                StringHelper.Compare(c, "Timeout") == 0 || StringHelper.Compare(c, "Timeout") == 0 ||
                StringHelper.Compare(c, "TypeDetectionScheme") == 0 || StringHelper.Compare(c, "Type Detection Scheme") == 0 ||
                StringHelper.Compare(c, "URI") == 0 || StringHelper.Compare(c, "URI") == 0 ||
                StringHelper.Compare(c, "URISeparator") == 0 || StringHelper.Compare(c, "URI Separator") == 0 ||
                StringHelper.Compare(c, "UseLakeFormation") == 0 || StringHelper.Compare(c, "Use Lake Formation") == 0 ||
                StringHelper.Compare(c, "User") == 0 || StringHelper.Compare(c, "User") == 0 ||
                StringHelper.Compare(c, "UserDefinedViews") == 0 || StringHelper.Compare(c, "User Defined Views") == 0 ||
                StringHelper.Compare(c, "UseVirtualHosting") == 0 || StringHelper.Compare(c, "Use Virtual Hosting") == 0 ||
                StringHelper.Compare(c, "Views") == 0 || StringHelper.Compare(c, "Views") == 0;
        }
    }
}
