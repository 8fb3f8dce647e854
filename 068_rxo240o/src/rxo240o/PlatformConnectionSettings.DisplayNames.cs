using System;
using System.Windows.Forms;
using System.Management;
using System.ComponentModel;

namespace rxo240o {
	#region PlatformConnectionSettings Class

	internal sealed partial class PlatformConnectionSettings : ConnectionSettings {
		/// <summary>
		/// Pairs of setting key (column 0) and readable label (column 1), one setting per row. Keys
		/// are compared in listed order, so if two rows could match the same input, the earlier row
		/// wins. A new setting needs both its spaced and unspaced forms here, since lookups match
		/// either column.
		/// </summary>
		private static readonly String[,] DisplayNameMap = {
			{ "AccessKey", "Access Key" },
			{ "AggregateFiles", "Aggregate Files" },
			{ "AllowFormula", "Allow Formula" },
			{ "AuthKey", "Auth Key" },
			{ "AuthScheme", "Auth Scheme" },
			{ "AuthToken", "Auth Token" },
			{ "AWSAccessKey", "AWS Access Key" },
			{ "AWSExternalId", "AWS External Id" },
			{ "AWSPrincipalARN", "AWS Principal ARN" },
			{ "AWSRegion", "AWS Region" },
			{ "AWSRoleARN", "AWS Role ARN" },
			{ "AWSSecretKey", "AWS Secret Key" },
			{ "AWSSessionToken", "AWS Session Token" },
			{ "AWSWebIdentityToken", "AWS Web Identity Token" },
			{ "AzureAccessKey", "Azure Access Key" },
			{ "AzureEnvironment", "Azure Environment" },
			{ "AzureSharedAccessSignature", "Azure Shared Access Signature" },
			{ "AzureStorageAccount", "Azure Storage Account" },
			{ "AzureTenant", "Azure Tenant" },
			{ "BrowsableSchemas", "Browsable Schemas" },
			{ "BufferChanges", "Buffer Changes" },
			{ "Charset", "Charset" },
			{ "ClientCulture", "Client Culture" },
			{ "ConnectionType", "Connection Type" },
			{ "Culture", "Culture" },
			{ "CustomHeaders", "Custom Headers" },
			{ "CustomUrlParams", "Custom Url Params" },
			{ "DefineTables", "Define Tables" },
			{ "DirectoryRetrievalDepth", "Directory Retrieval Depth" },
			{ "EmptyValueMode", "Empty Value Mode" },
			{ "EnableOleDbCompatibility", "Enable Ole Db Compatibility" },
			{ "ExcelFile", "Excel File" },
			{ "FirewallPassword", "Firewall Password" },
			{ "FirewallPort", "Firewall Port" },
			{ "FirewallServer", "Firewall Server" },
			{ "FirewallType", "Firewall Type" },
			{ "FirewallUser", "Firewall User" },
			{ "FolderId", "Folder Id" },
			{ "GenerateSchemaFiles", "Generate Schema Files" },
			{ "HasCrossSheetReferences", "Has Cross Sheet References" },
			{ "Header", "Header" },
			{ "IgnoreCalcError", "Ignore Calc Error" },
			{ "IncludeCustomNames", "Include Custom Names" },
			{ "IncludeDropboxTeamResources", "Include Dropbox Team Resources" },
			{ "IncludeItemsFromAllDrives", "Include Items From All Drives" },
			{ "IncludeSubdirectories", "Include Subdirectories" },
			{ "KerberosKDC", "Kerberos KDC" },
			{ "KerberosKeytabFile", "Kerberos Keytab File" },
			{ "KerberosRealm", "Kerberos Realm" },
			{ "KerberosServiceKDC", "Kerberos Service KDC" },
			{ "KerberosServiceRealm", "Kerberos Service Realm" },
			{ "KerberosSPN", "Kerberos SPN" },
			{ "KerberosTicketCache", "Kerberos Ticket Cache" },
			{ "KerberosUser", "Kerberos User" },
			{ "Location", "Location" },
			{ "LogModules", "Log Modules" },
			{ "MaxRows", "Max Rows" },
			{ "MetadataDiscoveryURI", "Metadata Discovery URI" },
			{ "MFASerialNumber", "MFA Serial Number" },
			{ "MFAToken", "MFA Token" },
			{ "NullValueMode", "Null Value Mode" },
			{ "NullValues", "Null Values" },
			{ "OAuthAccessTokenURL", "OAuth Access Token URL" },
			{ "OAuthAuthorizationURL", "OAuth Authorization URL" },
			{ "OAuthClientId", "OAuth Client Id" },
			{ "OAuthClientSecret", "OAuth Client Secret" },
			{ "OAuthGrantType", "OAuth Grant Type" },
			{ "OAuthIncludeCallbackURL", "OAuth Include Callback URL" },
			{ "OAuthJWTCert", "OAuth JWT Cert" },
			{ "OAuthJWTCertPassword", "OAuth JWT Cert Password" },
			{ "OAuthJWTCertSubject", "OAuth JWT Cert Subject" },
			{ "OAuthJWTCertType", "OAuth JWT Cert Type" },
			{ "OAuthJWTIssuer", "OAuth JWT Issuer" },
			{ "OAuthJWTSubject", "OAuth JWT Subject" },
			{ "OAuthParams", "OAuth Params" },
			{ "OAuthPasswordGrantMode", "OAuth Password Grant Mode" },
			{ "OAuthRefreshTokenURL", "OAuth Refresh Token URL" },
			{ "OAuthRequestTokenURL", "OAuth Request Token URL" },
			{ "OAuthVersion", "OAuth Version" },
			{ "OracleNamespace", "Oracle Namespace" },
			{ "Orientation", "Orientation" },
			{ "Other", "Other" },
			{ "Password", "Password" },
			{ "PathSeparator", "Path Separator" },
			{ "ProjectId", "Project Id" },
			{ "ProxyAuthScheme", "Proxy Auth Scheme" },
			{ "ProxyAutoDetect", "Proxy Auto Detect" },
			{ "ProxyExceptions", "Proxy Exceptions" },
			{ "ProxyPassword", "Proxy Password" },
			{ "ProxyPort", "Proxy Port" },
			{ "ProxyServer", "Proxy Server" },
			{ "ProxySSLType", "Proxy SSL Type" },
			{ "ProxyUser", "Proxy User" },
			{ "PseudoColumns", "Pseudo Columns" },
			{ "Recalculate", "Recalculate" },
			{ "Region", "Region" },
			{ "RowScanDepth", "Row Scan Depth" },
			{ "Scope", "Scope" },
			{ "SecretKey", "Secret Key" },
			{ "SharePointEdition", "Share Point Edition" },
			{ "ShowEmptyRows", "Show Empty Rows" },
			{ "SkipTop", "Skip Top" },
			{ "SSHAuthMode", "SSH Auth Mode" },
			{ "SSHClientCert", "SSH Client Cert" },
			{ "SSHClientCertPassword", "SSH Client Cert Password" },
			{ "SSHClientCertSubject", "SSH Client Cert Subject" },
			{ "SSHClientCertType", "SSH Client Cert Type" },
			{ "SSHPassword", "SSH Password" },
			{ "SSHUser", "SSH User" },
			{ "SSLClientCert", "SSL Client Cert" },
			{ "SSLClientCertPassword", "SSL Client Cert Password" },
			{ "SSLClientCertSubject", "SSL Client Cert Subject" },
			{ "SSLClientCertType", "SSL Client Cert Type" },
			{ "SSLMode", "SSL Mode" },
			{ "SSLServerCert", "SSL Server Cert" },
			{ "SSOExchangeUrl", "SSO Exchange Url" },
			{ "SSOLoginURL", "SSO Login URL" },
			{ "SSOProperties", "SSO Properties" },
			{ "StorageBaseURL", "Storage Base URL" },
			{ "StringDecode", "String Decode" },
			{ "Tables", "Tables" },
			{ "TemporaryTokenDuration", "Temporary Token Duration" },
			{ "Timeout", "Timeout" },
			{ "TypeDetectionScheme", "Type Detection Scheme" },
			{ "URI", "URI" },
			{ "UseFastInsert", "Use Fast Insert" },
			{ "UseLakeFormation", "Use Lake Formation" },
			{ "User", "User" },
			{ "UserDefinedViews", "User Defined Views" },
			{ "UseVirtualHosting", "Use Virtual Hosting" },
			{ "Views", "Views" }
		};

		/// <summary>
		/// Maps a connection setting's key, with or without spaces, to its readable label,
		/// overriding the base class's GetDisplayName.
		/// </summary>
		public override String GetDisplayName(String propertyName) {
			// The search is a linear scan over about 130 rows on every call. Each miss costs two
			// comparisons per row, so an unknown key makes roughly 260 comparisons before
			// returning.
			for (int i = 0; i < DisplayNameMap.GetLength(0); i++) {
				// Comparing against both columns lets a key written with spaces ("Access Key")
				// resolve to the same label as its unspaced form ("AccessKey"). How case and null
				// input are handled depends on ldz.Compare, which is not shown here, so the
				// matching rules are only as strict as that method makes them.
				if (ldz.Compare(propertyName, DisplayNameMap[i, 0]) == 0 || ldz.Compare(propertyName, DisplayNameMap[i, 1]) == 0) {
					// The label is returned even when the input matched column 1, so passing a
					// label back in always gives the same label. For "SSH User" or "SSHUser" the
					// result is "SSH User" either way.
					return DisplayNameMap[i, 1];
				}
			}
			// An unknown key yields an empty label rather than null or an exception, so callers
			// must treat an empty result as "no such setting" and not as a valid label.
			return "";
		}
	}
	#endregion
}
