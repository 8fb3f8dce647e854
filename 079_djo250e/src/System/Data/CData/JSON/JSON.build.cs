/*
 * Maps a JSON connection property name, written either as one run-together word or in its spaced
 * form, to the spaced form that serves as that property's canonical key. The single method walks a
 * fixed chain of tests. Each test asks NameComparer whether the input equals the compact spelling
 * or the spaced spelling of one property, and the first test that reports zero returns the spaced
 * spelling. The method reads only its argument and the comparer, so it keeps no state of its own
 * and calls to it need no particular order. A name that matches no test falls through to an empty
 * string rather than raising an error, which callers can test for.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.IO;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security;
using System.Threading;
using System.Drawing;
using System.Transactions;
using System.Windows.Forms;

namespace System.Data.CData.JSON {
	public partial class JSONConnectionStringBuilder : ConnectionStringBuilderBase {
		/// <summary>
		/// Retrieves the canonical name of the specified connection property.
		/// </summary>
		/// <param name="connectionProperty">Connection property name, with or without spaces.</param>
		/// <returns>The canonical name of the connection property, or an empty string if it is unknown.</returns>
		public override string GetCanonicalPropertyName(string connectionProperty) {
		  // Each branch passes when NameComparer.Compare returns zero for either spelling, so
		  // whether case or null input matches is decided by the comparer and not here. Branches
		  // are tried top to bottom and the first match returns, so if two entries shared a
		  // spelling, the later one could never be reached. For example, "AWSRegion" fails every
		  // test above the AWS Region branch, then matches that branch's first comparison and
		  // yields "AWS Region". The input "AWS Region" matches the second comparison of the same
		  // branch and gives the same result. Where a name has no spaces, such as Charset or
		  // Timeout, both comparisons use the same text.
		  if (NameComparer.Compare(connectionProperty, "AccessKey") == 0 || NameComparer.Compare(connectionProperty, "Access Key") == 0) return "Access Key";
		  else if (NameComparer.Compare(connectionProperty, "ApiKey") == 0 || NameComparer.Compare(connectionProperty, "Api Key") == 0) return "Api Key";
		  else if (NameComparer.Compare(connectionProperty, "AuthKey") == 0 || NameComparer.Compare(connectionProperty, "Auth Key") == 0) return "Auth Key";
		  else if (NameComparer.Compare(connectionProperty, "AuthScheme") == 0 || NameComparer.Compare(connectionProperty, "Auth Scheme") == 0) return "Auth Scheme";
		  else if (NameComparer.Compare(connectionProperty, "AuthToken") == 0 || NameComparer.Compare(connectionProperty, "Auth Token") == 0) return "Auth Token";
		  else if (NameComparer.Compare(connectionProperty, "AWSAccessKey") == 0 || NameComparer.Compare(connectionProperty, "AWS Access Key") == 0) return "AWS Access Key";
		  else if (NameComparer.Compare(connectionProperty, "AWSCertificate") == 0 || NameComparer.Compare(connectionProperty, "AWS Certificate") == 0) return "AWS Certificate";
		  else if (NameComparer.Compare(connectionProperty, "AWSCertificatePassword") == 0 || NameComparer.Compare(connectionProperty, "AWS Certificate Password") == 0) return "AWS Certificate Password";
		  else if (NameComparer.Compare(connectionProperty, "AWSCertificateType") == 0 || NameComparer.Compare(connectionProperty, "AWS Certificate Type") == 0) return "AWS Certificate Type";
		  else if (NameComparer.Compare(connectionProperty, "AWSExternalId") == 0 || NameComparer.Compare(connectionProperty, "AWS External Id") == 0) return "AWS External Id";
		  else if (NameComparer.Compare(connectionProperty, "AWSPrincipalARN") == 0 || NameComparer.Compare(connectionProperty, "AWS Principal ARN") == 0) return "AWS Principal ARN";
		  else if (NameComparer.Compare(connectionProperty, "AWSPrivateKey") == 0 || NameComparer.Compare(connectionProperty, "AWS Private Key") == 0) return "AWS Private Key";
		  else if (NameComparer.Compare(connectionProperty, "AWSPrivateKeyPassword") == 0 || NameComparer.Compare(connectionProperty, "AWS Private Key Password") == 0) return "AWS Private Key Password";
		  else if (NameComparer.Compare(connectionProperty, "AWSPrivateKeyType") == 0 || NameComparer.Compare(connectionProperty, "AWS Private Key Type") == 0) return "AWS Private Key Type";
		  else if (NameComparer.Compare(connectionProperty, "AWSProfileARN") == 0 || NameComparer.Compare(connectionProperty, "AWS Profile ARN") == 0) return "AWS Profile ARN";
		  else if (NameComparer.Compare(connectionProperty, "AWSRegion") == 0 || NameComparer.Compare(connectionProperty, "AWS Region") == 0) return "AWS Region";
		  else if (NameComparer.Compare(connectionProperty, "AWSRoleARN") == 0 || NameComparer.Compare(connectionProperty, "AWS Role ARN") == 0) return "AWS Role ARN";
		  else if (NameComparer.Compare(connectionProperty, "AWSSecretKey") == 0 || NameComparer.Compare(connectionProperty, "AWS Secret Key") == 0) return "AWS Secret Key";
		  else if (NameComparer.Compare(connectionProperty, "AWSSessionDuration") == 0 || NameComparer.Compare(connectionProperty, "AWS Session Duration") == 0) return "AWS Session Duration";
		  else if (NameComparer.Compare(connectionProperty, "AWSSessionToken") == 0 || NameComparer.Compare(connectionProperty, "AWS Session Token") == 0) return "AWS Session Token";
		  else if (NameComparer.Compare(connectionProperty, "AWSTrustAnchorARN") == 0 || NameComparer.Compare(connectionProperty, "AWS Trust Anchor ARN") == 0) return "AWS Trust Anchor ARN";
		  else if (NameComparer.Compare(connectionProperty, "AWSWebIdentityToken") == 0 || NameComparer.Compare(connectionProperty, "AWS Web Identity Token") == 0) return "AWS Web Identity Token";
		  else if (NameComparer.Compare(connectionProperty, "AzureAccessKey") == 0 || NameComparer.Compare(connectionProperty, "Azure Access Key") == 0) return "Azure Access Key";
		  else if (NameComparer.Compare(connectionProperty, "AzureEnvironment") == 0 || NameComparer.Compare(connectionProperty, "Azure Environment") == 0) return "Azure Environment";
		  else if (NameComparer.Compare(connectionProperty, "AzureSharedAccessSignature") == 0 || NameComparer.Compare(connectionProperty, "Azure Shared Access Signature") == 0) return "Azure Shared Access Signature";
		  else if (NameComparer.Compare(connectionProperty, "AzureStorageAccount") == 0 || NameComparer.Compare(connectionProperty, "Azure Storage Account") == 0) return "Azure Storage Account";
		  else if (NameComparer.Compare(connectionProperty, "AzureTenant") == 0 || NameComparer.Compare(connectionProperty, "Azure Tenant") == 0) return "Azure Tenant";
		  else if (NameComparer.Compare(connectionProperty, "BackwardsCompatibilityMode") == 0 || NameComparer.Compare(connectionProperty, "Backwards Compatibility Mode") == 0) return "Backwards Compatibility Mode";
		  else if (NameComparer.Compare(connectionProperty, "BrowsableSchemas") == 0 || NameComparer.Compare(connectionProperty, "Browsable Schemas") == 0) return "Browsable Schemas";
		  else if (NameComparer.Compare(connectionProperty, "Charset") == 0 || NameComparer.Compare(connectionProperty, "Charset") == 0) return "Charset";
		  else if (NameComparer.Compare(connectionProperty, "ConnectionType") == 0 || NameComparer.Compare(connectionProperty, "Connection Type") == 0) return "Connection Type";
		  else if (NameComparer.Compare(connectionProperty, "Culture") == 0 || NameComparer.Compare(connectionProperty, "Culture") == 0) return "Culture";
		  else if (NameComparer.Compare(connectionProperty, "CustomHeaders") == 0 || NameComparer.Compare(connectionProperty, "Custom Headers") == 0) return "Custom Headers";
		  else if (NameComparer.Compare(connectionProperty, "CustomURLParams") == 0 || NameComparer.Compare(connectionProperty, "Custom URL Params") == 0) return "Custom URL Params";
		  else if (NameComparer.Compare(connectionProperty, "DataModel") == 0 || NameComparer.Compare(connectionProperty, "Data Model") == 0) return "Data Model";
		  else if (NameComparer.Compare(connectionProperty, "EscapeXPathCharacters") == 0 || NameComparer.Compare(connectionProperty, "Escape XPath Characters") == 0) return "Escape XPath Characters";
		  else if (NameComparer.Compare(connectionProperty, "ExcludeFiles") == 0 || NameComparer.Compare(connectionProperty, "Exclude Files") == 0) return "Exclude Files";
		  else if (NameComparer.Compare(connectionProperty, "ExcludeStorageClasses") == 0 || NameComparer.Compare(connectionProperty, "Exclude Storage Classes") == 0) return "Exclude Storage Classes";
		  else if (NameComparer.Compare(connectionProperty, "FlattenArrays") == 0 || NameComparer.Compare(connectionProperty, "Flatten Arrays") == 0) return "Flatten Arrays";
		  else if (NameComparer.Compare(connectionProperty, "FlattenObjects") == 0 || NameComparer.Compare(connectionProperty, "Flatten Objects") == 0) return "Flatten Objects";
		  else if (NameComparer.Compare(connectionProperty, "FlattenRowLimit") == 0 || NameComparer.Compare(connectionProperty, "Flatten Row Limit") == 0) return "Flatten Row Limit";
		  else if (NameComparer.Compare(connectionProperty, "FolderId") == 0 || NameComparer.Compare(connectionProperty, "Folder Id") == 0) return "Folder Id";
		  else if (NameComparer.Compare(connectionProperty, "ImpersonateUserMode") == 0 || NameComparer.Compare(connectionProperty, "Impersonate User Mode") == 0) return "Impersonate User Mode";
		  else if (NameComparer.Compare(connectionProperty, "IncludeDropboxTeamResources") == 0 || NameComparer.Compare(connectionProperty, "Include Dropbox Team Resources") == 0) return "Include Dropbox Team Resources";
		  else if (NameComparer.Compare(connectionProperty, "IncludeFiles") == 0 || NameComparer.Compare(connectionProperty, "Include Files") == 0) return "Include Files";
		  else if (NameComparer.Compare(connectionProperty, "IncludeItemsFromAllDrives") == 0 || NameComparer.Compare(connectionProperty, "Include Items From All Drives") == 0) return "Include Items From All Drives";
		  else if (NameComparer.Compare(connectionProperty, "InitiateOAuth") == 0 || NameComparer.Compare(connectionProperty, "Initiate OAuth") == 0) return "Initiate OAuth";
		  else if (NameComparer.Compare(connectionProperty, "JSONFormat") == 0 || NameComparer.Compare(connectionProperty, "JSON Format") == 0) return "JSON Format";
		  else if (NameComparer.Compare(connectionProperty, "JSONPath") == 0 || NameComparer.Compare(connectionProperty, "JSON Path") == 0) return "JSON Path";
		  else if (NameComparer.Compare(connectionProperty, "KeycloakRealmURL") == 0 || NameComparer.Compare(connectionProperty, "Keycloak Realm URL") == 0) return "Keycloak Realm URL";
		  else if (NameComparer.Compare(connectionProperty, "MaxRows") == 0 || NameComparer.Compare(connectionProperty, "Max Rows") == 0) return "Max Rows";
		  else if (NameComparer.Compare(connectionProperty, "MetadataDiscoveryURI") == 0 || NameComparer.Compare(connectionProperty, "Metadata Discovery URI") == 0) return "Metadata Discovery URI";
		  else if (NameComparer.Compare(connectionProperty, "MFASerialNumber") == 0 || NameComparer.Compare(connectionProperty, "MFA Serial Number") == 0) return "MFA Serial Number";
		  else if (NameComparer.Compare(connectionProperty, "MFAToken") == 0 || NameComparer.Compare(connectionProperty, "MFA Token") == 0) return "MFA Token";
		  else if (NameComparer.Compare(connectionProperty, "OAuthAccessTokenURL") == 0 || NameComparer.Compare(connectionProperty, "OAuth Access Token URL") == 0) return "OAuth Access Token URL";
		  else if (NameComparer.Compare(connectionProperty, "OAuthAuthorizationURL") == 0 || NameComparer.Compare(connectionProperty, "OAuth Authorization URL") == 0) return "OAuth Authorization URL";
		  else if (NameComparer.Compare(connectionProperty, "OAuthClientId") == 0 || NameComparer.Compare(connectionProperty, "OAuth Client Id") == 0) return "OAuth Client Id";
		  else if (NameComparer.Compare(connectionProperty, "OAuthClientSecret") == 0 || NameComparer.Compare(connectionProperty, "OAuth Client Secret") == 0) return "OAuth Client Secret";
		  else if (NameComparer.Compare(connectionProperty, "OAuthJWTAudience") == 0 || NameComparer.Compare(connectionProperty, "OAuth JWT Audience") == 0) return "OAuth JWT Audience";
		  else if (NameComparer.Compare(connectionProperty, "OAuthJWTCert") == 0 || NameComparer.Compare(connectionProperty, "OAuth JWT Cert") == 0) return "OAuth JWT Cert";
		  else if (NameComparer.Compare(connectionProperty, "OAuthJWTCertPassword") == 0 || NameComparer.Compare(connectionProperty, "OAuth JWT Cert Password") == 0) return "OAuth JWT Cert Password";
		  else if (NameComparer.Compare(connectionProperty, "OAuthJWTCertSubject") == 0 || NameComparer.Compare(connectionProperty, "OAuth JWT Cert Subject") == 0) return "OAuth JWT Cert Subject";
		  else if (NameComparer.Compare(connectionProperty, "OAuthJWTCertType") == 0 || NameComparer.Compare(connectionProperty, "OAuth JWT Cert Type") == 0) return "OAuth JWT Cert Type";
		  else if (NameComparer.Compare(connectionProperty, "OAuthJWTPublicKeyId") == 0 || NameComparer.Compare(connectionProperty, "OAuth JWT Public Key Id") == 0) return "OAuth JWT Public Key Id";
		  else if (NameComparer.Compare(connectionProperty, "OAuthJWTSubject") == 0 || NameComparer.Compare(connectionProperty, "OAuth JWT Subject") == 0) return "OAuth JWT Subject";
		  else if (NameComparer.Compare(connectionProperty, "OAuthJWTSubjectType") == 0 || NameComparer.Compare(connectionProperty, "OAuth JWT Subject Type") == 0) return "OAuth JWT Subject Type";
		  else if (NameComparer.Compare(connectionProperty, "OAuthJWTValidityTime") == 0 || NameComparer.Compare(connectionProperty, "OAuth JWT Validity Time") == 0) return "OAuth JWT Validity Time";
		  else if (NameComparer.Compare(connectionProperty, "OAuthPasswordGrantMode") == 0 || NameComparer.Compare(connectionProperty, "OAuth Password Grant Mode") == 0) return "OAuth Password Grant Mode";
		  else if (NameComparer.Compare(connectionProperty, "OracleNamespace") == 0 || NameComparer.Compare(connectionProperty, "Oracle Namespace") == 0) return "Oracle Namespace";
		  else if (NameComparer.Compare(connectionProperty, "Pagesize") == 0 || NameComparer.Compare(connectionProperty, "Pagesize") == 0) return "Pagesize";
		  else if (NameComparer.Compare(connectionProperty, "Password") == 0 || NameComparer.Compare(connectionProperty, "Password") == 0) return "Password";
		  else if (NameComparer.Compare(connectionProperty, "PathSeparator") == 0 || NameComparer.Compare(connectionProperty, "Path Separator") == 0) return "Path Separator";
		  else if (NameComparer.Compare(connectionProperty, "PseudoColumns") == 0 || NameComparer.Compare(connectionProperty, "Pseudo Columns") == 0) return "Pseudo Columns";
		  else if (NameComparer.Compare(connectionProperty, "QualifyColumns") == 0 || NameComparer.Compare(connectionProperty, "Qualify Columns") == 0) return "Qualify Columns";
		  else if (NameComparer.Compare(connectionProperty, "Region") == 0 || NameComparer.Compare(connectionProperty, "Region") == 0) return "Region";
		  else if (NameComparer.Compare(connectionProperty, "RowScanDepth") == 0 || NameComparer.Compare(connectionProperty, "Row Scan Depth") == 0) return "Row Scan Depth";
		  else if (NameComparer.Compare(connectionProperty, "Scope") == 0 || NameComparer.Compare(connectionProperty, "Scope") == 0) return "Scope";
		  else if (NameComparer.Compare(connectionProperty, "SecretKey") == 0 || NameComparer.Compare(connectionProperty, "Secret Key") == 0) return "Secret Key";
		  else if (NameComparer.Compare(connectionProperty, "ServerSideEncryption") == 0 || NameComparer.Compare(connectionProperty, "Server Side Encryption") == 0) return "Server Side Encryption";
		  else if (NameComparer.Compare(connectionProperty, "SharePointEdition") == 0 || NameComparer.Compare(connectionProperty, "Share Point Edition") == 0) return "Share Point Edition";
		  else if (NameComparer.Compare(connectionProperty, "SimpleUploadLimit") == 0 || NameComparer.Compare(connectionProperty, "Simple Upload Limit") == 0) return "Simple Upload Limit";
		  else if (NameComparer.Compare(connectionProperty, "SortJSONObjects") == 0 || NameComparer.Compare(connectionProperty, "Sort JSON Objects") == 0) return "Sort JSON Objects";
		  else if (NameComparer.Compare(connectionProperty, "SSEContext") == 0 || NameComparer.Compare(connectionProperty, "SSE Context") == 0) return "SSE Context";
		  else if (NameComparer.Compare(connectionProperty, "SSEEnableS3BucketKeys") == 0 || NameComparer.Compare(connectionProperty, "SSE Enable S3 Bucket Keys") == 0) return "SSE Enable S3 Bucket Keys";
		  else if (NameComparer.Compare(connectionProperty, "SSEKey") == 0 || NameComparer.Compare(connectionProperty, "SSE Key") == 0) return "SSE Key";
		  else if (NameComparer.Compare(connectionProperty, "SSHAuthMode") == 0 || NameComparer.Compare(connectionProperty, "SSH Auth Mode") == 0) return "SSH Auth Mode";
		  else if (NameComparer.Compare(connectionProperty, "SSHClientCert") == 0 || NameComparer.Compare(connectionProperty, "SSH Client Cert") == 0) return "SSH Client Cert";
		  else if (NameComparer.Compare(connectionProperty, "SSHClientCertPassword") == 0 || NameComparer.Compare(connectionProperty, "SSH Client Cert Password") == 0) return "SSH Client Cert Password";
		  else if (NameComparer.Compare(connectionProperty, "SSHClientCertSubject") == 0 || NameComparer.Compare(connectionProperty, "SSH Client Cert Subject") == 0) return "SSH Client Cert Subject";
		  else if (NameComparer.Compare(connectionProperty, "SSHClientCertType") == 0 || NameComparer.Compare(connectionProperty, "SSH Client Cert Type") == 0) return "SSH Client Cert Type";
		  else if (NameComparer.Compare(connectionProperty, "SSHPassword") == 0 || NameComparer.Compare(connectionProperty, "SSH Password") == 0) return "SSH Password";
		  else if (NameComparer.Compare(connectionProperty, "SSHUser") == 0 || NameComparer.Compare(connectionProperty, "SSH User") == 0) return "SSH User";
		  else if (NameComparer.Compare(connectionProperty, "SSLMode") == 0 || NameComparer.Compare(connectionProperty, "SSL Mode") == 0) return "SSL Mode";
		  else if (NameComparer.Compare(connectionProperty, "SSLServerCert") == 0 || NameComparer.Compare(connectionProperty, "SSL Server Cert") == 0) return "SSL Server Cert";
		  else if (NameComparer.Compare(connectionProperty, "SSOExchangeURL") == 0 || NameComparer.Compare(connectionProperty, "SSO Exchange URL") == 0) return "SSO Exchange URL";
		  else if (NameComparer.Compare(connectionProperty, "SSOLoginURL") == 0 || NameComparer.Compare(connectionProperty, "SSO Login URL") == 0) return "SSO Login URL";
		  else if (NameComparer.Compare(connectionProperty, "SSOProperties") == 0 || NameComparer.Compare(connectionProperty, "SSO Properties") == 0) return "SSO Properties";
		  else if (NameComparer.Compare(connectionProperty, "StorageBaseURL") == 0 || NameComparer.Compare(connectionProperty, "Storage Base URL") == 0) return "Storage Base URL";
		  else if (NameComparer.Compare(connectionProperty, "SubjectId") == 0 || NameComparer.Compare(connectionProperty, "Subject Id") == 0) return "Subject Id";
		  else if (NameComparer.Compare(connectionProperty, "SubjectType") == 0 || NameComparer.Compare(connectionProperty, "Subject Type") == 0) return "Subject Type";
		  else if (NameComparer.Compare(connectionProperty, "TemporaryTokenDuration") == 0 || NameComparer.Compare(connectionProperty, "Temporary Token Duration") == 0) return "Temporary Token Duration";
		  else if (NameComparer.Compare(connectionProperty, "ThrowsKeyNotFound") == 0 || NameComparer.Compare(connectionProperty, "Throws Key Not Found") == 0) return "Throws Key Not Found";
		  else if (NameComparer.Compare(connectionProperty, "Timeout") == 0 || NameComparer.Compare(connectionProperty, "Timeout") == 0) return "Timeout";
		  else if (NameComparer.Compare(connectionProperty, "TypeDetectionScheme") == 0 || NameComparer.Compare(connectionProperty, "Type Detection Scheme") == 0) return "Type Detection Scheme";
		  else if (NameComparer.Compare(connectionProperty, "URI") == 0 || NameComparer.Compare(connectionProperty, "URI") == 0) return "URI";
		  else if (NameComparer.Compare(connectionProperty, "URISeparator") == 0 || NameComparer.Compare(connectionProperty, "URI Separator") == 0) return "URI Separator";
		  else if (NameComparer.Compare(connectionProperty, "UseLakeFormation") == 0 || NameComparer.Compare(connectionProperty, "Use Lake Formation") == 0) return "Use Lake Formation";
		  else if (NameComparer.Compare(connectionProperty, "User") == 0 || NameComparer.Compare(connectionProperty, "User") == 0) return "User";
		  else if (NameComparer.Compare(connectionProperty, "UseVirtualHosting") == 0 || NameComparer.Compare(connectionProperty, "Use Virtual Hosting") == 0) return "Use Virtual Hosting";
		  else if (NameComparer.Compare(connectionProperty, "Verbosity") == 0 || NameComparer.Compare(connectionProperty, "Verbosity") == 0) return "Verbosity";
			else return "";
		}
	}
}
