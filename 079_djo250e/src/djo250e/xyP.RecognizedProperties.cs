/*
 * Recognizes connection property names by checking a requested name against a fixed table of known
 * properties. Each table row holds the compact form and the spaced form of one property. The
 * override walks the rows in order and compares the requested name with both forms through
 * lvu.Compare, treating a result of zero as a match. It answers yes at the first row that matches
 * and no only after every row has failed. The table is static and read-only, so the check keeps no
 * state between calls.
 */
using System;


namespace djo250e {
    internal sealed partial class xyP : xyx {
        /// <summary>
        /// Each inner array must keep exactly the compact name at index 0 and the spaced name at
        /// index 1, because the lookup reads both positions by index. A row with fewer than two
        /// entries would throw when the loop reaches it. Rows where both forms are the same text,
        /// such as Charset or Timeout, cost one extra comparison and change nothing. The lookup
        /// scans the whole list in sequence and does no binary search, so the row order does not
        /// affect the answer. A new property can be added anywhere as long as it follows the
        /// two-entry shape.
        /// </summary>
        private static readonly string[][] RecognizedProperties = new string[][] {
            new string[] { "AccessKey", "Access Key" },
            new string[] { "ApiKey", "Api Key" },
            new string[] { "AuthKey", "Auth Key" },
            new string[] { "AuthScheme", "Auth Scheme" },
            new string[] { "AuthToken", "Auth Token" },
            new string[] { "AWSAccessKey", "AWS Access Key" },
            new string[] { "AWSCertificate", "AWS Certificate" },
            new string[] { "AWSCertificatePassword", "AWS Certificate Password" },
            new string[] { "AWSCertificateType", "AWS Certificate Type" },
            new string[] { "AWSExternalId", "AWS External Id" },
            new string[] { "AWSPrincipalARN", "AWS Principal ARN" },
            new string[] { "AWSPrivateKey", "AWS Private Key" },
            new string[] { "AWSPrivateKeyPassword", "AWS Private Key Password" },
            new string[] { "AWSPrivateKeyType", "AWS Private Key Type" },
            new string[] { "AWSProfileARN", "AWS Profile ARN" },
            new string[] { "AWSRegion", "AWS Region" },
            new string[] { "AWSRoleARN", "AWS Role ARN" },
            new string[] { "AWSSecretKey", "AWS Secret Key" },
            new string[] { "AWSSessionDuration", "AWS Session Duration" },
            new string[] { "AWSSessionToken", "AWS Session Token" },
            new string[] { "AWSTrustAnchorARN", "AWS Trust Anchor ARN" },
            new string[] { "AWSWebIdentityToken", "AWS Web Identity Token" },
            new string[] { "AzureAccessKey", "Azure Access Key" },
            new string[] { "AzureEnvironment", "Azure Environment" },
            new string[] { "AzureSharedAccessSignature", "Azure Shared Access Signature" },
            new string[] { "AzureStorageAccount", "Azure Storage Account" },
            new string[] { "AzureTenant", "Azure Tenant" },
            new string[] { "BackwardsCompatibilityMode", "Backwards Compatibility Mode" },
            new string[] { "BrowsableSchemas", "Browsable Schemas" },
            new string[] { "Charset", "Charset" },
            new string[] { "ConnectionType", "Connection Type" },
            new string[] { "Culture", "Culture" },
            new string[] { "CustomHeaders", "Custom Headers" },
            new string[] { "CustomURLParams", "Custom URL Params" },
            new string[] { "DataModel", "Data Model" },
            new string[] { "EscapeXPathCharacters", "Escape XPath Characters" },
            new string[] { "ExcludeFiles", "Exclude Files" },
            new string[] { "ExcludeStorageClasses", "Exclude Storage Classes" },
            new string[] { "FlattenArrays", "Flatten Arrays" },
            new string[] { "FlattenObjects", "Flatten Objects" },
            new string[] { "FlattenRowLimit", "Flatten Row Limit" },
            new string[] { "FolderId", "Folder Id" },
            new string[] { "ImpersonateUserMode", "Impersonate User Mode" },
            new string[] { "IncludeDropboxTeamResources", "Include Dropbox Team Resources" },
            new string[] { "IncludeFiles", "Include Files" },
            new string[] { "IncludeItemsFromAllDrives", "Include Items From All Drives" },
            new string[] { "InitiateOAuth", "Initiate OAuth" },
            new string[] { "JSONFormat", "JSON Format" },
            new string[] { "JSONPath", "JSON Path" },
            new string[] { "KeycloakRealmURL", "Keycloak Realm URL" },
            new string[] { "MaxRows", "Max Rows" },
            new string[] { "MetadataDiscoveryURI", "Metadata Discovery URI" },
            new string[] { "MFASerialNumber", "MFA Serial Number" },
            new string[] { "MFAToken", "MFA Token" },
            new string[] { "OAuthAccessTokenURL", "OAuth Access Token URL" },
            new string[] { "OAuthAuthorizationURL", "OAuth Authorization URL" },
            new string[] { "OAuthClientId", "OAuth Client Id" },
            new string[] { "OAuthClientSecret", "OAuth Client Secret" },
            new string[] { "OAuthJWTAudience", "OAuth JWT Audience" },
            new string[] { "OAuthJWTCert", "OAuth JWT Cert" },
            new string[] { "OAuthJWTCertPassword", "OAuth JWT Cert Password" },
            new string[] { "OAuthJWTCertSubject", "OAuth JWT Cert Subject" },
            new string[] { "OAuthJWTCertType", "OAuth JWT Cert Type" },
            new string[] { "OAuthJWTPublicKeyId", "OAuth JWT Public Key Id" },
            new string[] { "OAuthJWTSubject", "OAuth JWT Subject" },
            new string[] { "OAuthJWTSubjectType", "OAuth JWT Subject Type" },
            new string[] { "OAuthJWTValidityTime", "OAuth JWT Validity Time" },
            new string[] { "OAuthPasswordGrantMode", "OAuth Password Grant Mode" },
            new string[] { "OracleNamespace", "Oracle Namespace" },
            new string[] { "Pagesize", "Pagesize" },
            new string[] { "Password", "Password" },
            new string[] { "PathSeparator", "Path Separator" },
            new string[] { "PseudoColumns", "Pseudo Columns" },
            new string[] { "QualifyColumns", "Qualify Columns" },
            new string[] { "Region", "Region" },
            new string[] { "RowScanDepth", "Row Scan Depth" },
            new string[] { "Scope", "Scope" },
            new string[] { "SecretKey", "Secret Key" },
            new string[] { "ServerSideEncryption", "Server Side Encryption" },
            new string[] { "SharePointEdition", "Share Point Edition" },
            new string[] { "SimpleUploadLimit", "Simple Upload Limit" },
            new string[] { "SortJSONObjects", "Sort JSON Objects" },
            new string[] { "SSEContext", "SSE Context" },
            new string[] { "SSEEnableS3BucketKeys", "SSE Enable S3 Bucket Keys" },
            new string[] { "SSEKey", "SSE Key" },
            new string[] { "SSHAuthMode", "SSH Auth Mode" },
            new string[] { "SSHClientCert", "SSH Client Cert" },
            new string[] { "SSHClientCertPassword", "SSH Client Cert Password" },
            new string[] { "SSHClientCertSubject", "SSH Client Cert Subject" },
            new string[] { "SSHClientCertType", "SSH Client Cert Type" },
            new string[] { "SSHPassword", "SSH Password" },
            new string[] { "SSHUser", "SSH User" },
            new string[] { "SSLMode", "SSL Mode" },
            new string[] { "SSLServerCert", "SSL Server Cert" },
            new string[] { "SSOExchangeURL", "SSO Exchange URL" },
            new string[] { "SSOLoginURL", "SSO Login URL" },
            new string[] { "SSOProperties", "SSO Properties" },
            new string[] { "StorageBaseURL", "Storage Base URL" },
            new string[] { "SubjectId", "Subject Id" },
            new string[] { "SubjectType", "Subject Type" },
            new string[] { "TemporaryTokenDuration", "Temporary Token Duration" },
            new string[] { "ThrowsKeyNotFound", "Throws Key Not Found" },
            new string[] { "Timeout", "Timeout" },
            new string[] { "TypeDetectionScheme", "Type Detection Scheme" },
            new string[] { "URI", "URI" },
            new string[] { "URISeparator", "URI Separator" },
            new string[] { "UseLakeFormation", "Use Lake Formation" },
            new string[] { "User", "User" },
            new string[] { "UseVirtualHosting", "Use Virtual Hosting" },
            new string[] { "Verbosity", "Verbosity" }
        };

        /// <summary>
        /// Overrides the base check from xyx and returns whether the given name is in the
        /// recognized table, in either of its two written forms. It returns a plain bool and never
        /// reports which row matched, so callers that need the canonical compact name must look it
        /// up again.
        /// </summary>
        public override bool EWG(string propertyName) {
            // Rows are visited in declaration order. With more than a hundred rows, a name that is
            // not in the table costs two comparisons for every row before the method can return
            // false.
            foreach (string[] names in RecognizedProperties) {
                // The compact form is tested first and the spaced form second. For example, "AWS
                // Region" fails against "AWSRegion" at index 0 and then matches "AWS Region" at
                // index 1, so the method returns true. Whether letter case or spacing variants
                // beyond these two forms also match depends entirely on how lvu.Compare is
                // defined.
                if (lvu.Compare(propertyName, names[0]) == 0 || lvu.Compare(propertyName, names[1]) == 0) {
                    // Returns as soon as any row matches. Because the result is only true or
                    // false, a name that happened to appear in two rows would give the same
                    // answer, and the scan simply stops at the earlier row.
                    return true;
                }
            }
            // Reached only when neither form of any row compared equal to the requested name, so
            // any spelling outside the two listed forms of a property is reported as unrecognized.
            return false;
        }
    }
}
