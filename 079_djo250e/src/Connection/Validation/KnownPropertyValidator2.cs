/*
 * Checks whether a setting name is one of 176 accepted connection-setting names. Each setting can
 * be written in a compact form or, for names with more than one word, a spaced form. The single
 * method walks a chain of if-statements from top to bottom and calls OrdinalText.Compare on the
 * name against each listed spelling. It returns true at the first call that reports 0. Nothing is
 * stored between calls, so the answer depends only on the argument and on how Compare judges
 * equality; if nothing matches, control reaches the final return and the result is false.
 */
namespace Connection.Validation
{
    internal sealed partial class KnownPropertyValidator2 : ConnectionSettingsBase {
        
        /// <summary>
        /// Overrides the base class member, so a caller holding a ConnectionSettingsBase reaches
        /// this list through virtual dispatch. Every if-statement tests one setting: first its
        /// compact spelling, then its spaced spelling. The two are joined by ||, so the spaced
        /// spelling is compared only when the compact one does not match. No null or empty check is
        /// made here, so such input goes to Compare like any other string. An unrecognised name
        /// costs two Compare calls per pair, 352 in total, before false comes back.
        /// </summary>
        public override bool IsKnownProperty(string name) {
            // Every block treats only a Compare result of exactly 0 as a match. Any other value,
            // negative or positive, counts as a miss, so the ordering that Compare reports has no
            // effect here. This first pair sets the shape every later pair copies: a compact
            // literal with no spaces, then the same words with a space before each word that
            // starts a new unit.
            if (OrdinalText.Compare(name, "AccessKey") == 0 || OrdinalText.Compare(name, "Access Key") == 0) {
                return true;
            }
            // The pairs are sorted alphabetically without regard to case. Every branch returns the
            // same true and has no other effect, so the order only changes how many Compare calls
            // run before a hit. Moving, adding or removing a pair cannot change the answer for any
            // other name. A new setting needs both spellings in its own pair, or only the spelling
            // that is listed will be recognised.
            if (OrdinalText.Compare(name, "ApiKey") == 0 || OrdinalText.Compare(name, "Api Key") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AuthKey") == 0 || OrdinalText.Compare(name, "Auth Key") == 0) {
                return true;
            }
            // Trace of the early exit: for the name "Auth Scheme", the first three pairs make six
            // failed calls. Then "AuthScheme" fails and "Auth Scheme" returns 0, so the method
            // returns true after eight Compare calls. None of the remaining pairs are evaluated.
            if (OrdinalText.Compare(name, "AuthScheme") == 0 || OrdinalText.Compare(name, "Auth Scheme") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AuthToken") == 0 || OrdinalText.Compare(name, "Auth Token") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AutoCache") == 0 || OrdinalText.Compare(name, "Auto Cache") == 0) {
                return true;
            }
            // This run of pairs shares a three-letter capitalised prefix. In the spaced forms,
            // that prefix is one word followed by a space, and acronyms later in the name, such as
            // the trailing three-letter units, also stay whole. A spelling that spaces only some
            // of the words, with the prefix still joined to the next word, is not one of the
            // listed spellings.
            if (OrdinalText.Compare(name, "AWSAccessKey") == 0 || OrdinalText.Compare(name, "AWS Access Key") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSCertificate") == 0 || OrdinalText.Compare(name, "AWS Certificate") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSCertificatePassword") == 0 || OrdinalText.Compare(name, "AWS Certificate Password") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSCertificateType") == 0 || OrdinalText.Compare(name, "AWS Certificate Type") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSCredentialsFile") == 0 || OrdinalText.Compare(name, "AWS Credentials File") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSCredentialsFileProfile") == 0 || OrdinalText.Compare(name, "AWS Credentials File Profile") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSExternalId") == 0 || OrdinalText.Compare(name, "AWS External Id") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSPrincipalARN") == 0 || OrdinalText.Compare(name, "AWS Principal ARN") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSPrivateKey") == 0 || OrdinalText.Compare(name, "AWS Private Key") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSPrivateKeyPassword") == 0 || OrdinalText.Compare(name, "AWS Private Key Password") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSPrivateKeyType") == 0 || OrdinalText.Compare(name, "AWS Private Key Type") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSProfileARN") == 0 || OrdinalText.Compare(name, "AWS Profile ARN") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSRegion") == 0 || OrdinalText.Compare(name, "AWS Region") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSRoleARN") == 0 || OrdinalText.Compare(name, "AWS Role ARN") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSSecretKey") == 0 || OrdinalText.Compare(name, "AWS Secret Key") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSSessionDuration") == 0 || OrdinalText.Compare(name, "AWS Session Duration") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSSessionToken") == 0 || OrdinalText.Compare(name, "AWS Session Token") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSTrustAnchorARN") == 0 || OrdinalText.Compare(name, "AWS Trust Anchor ARN") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AWSWebIdentityToken") == 0 || OrdinalText.Compare(name, "AWS Web Identity Token") == 0) {
                return true;
            }
            // A second run with a shared prefix starts here. It follows the same pattern: the
            // prefix is one word in the spaced form, and every later capitalised word is split
            // off. For example, the compact "...StorageAccount" pairs with "... Storage Account".
            if (OrdinalText.Compare(name, "AzureAccessKey") == 0 || OrdinalText.Compare(name, "Azure Access Key") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AzureEnvironment") == 0 || OrdinalText.Compare(name, "Azure Environment") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AzureSharedAccessSignature") == 0 || OrdinalText.Compare(name, "Azure Shared Access Signature") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AzureStorageAccount") == 0 || OrdinalText.Compare(name, "Azure Storage Account") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "AzureTenant") == 0 || OrdinalText.Compare(name, "Azure Tenant") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "BackwardsCompatibilityMode") == 0 || OrdinalText.Compare(name, "Backwards Compatibility Mode") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "BatchSize") == 0 || OrdinalText.Compare(name, "Batch Size") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "BrowsableSchemas") == 0 || OrdinalText.Compare(name, "Browsable Schemas") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "CacheConnection") == 0 || OrdinalText.Compare(name, "Cache Connection") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "CacheLocation") == 0 || OrdinalText.Compare(name, "Cache Location") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "CacheMetadata") == 0 || OrdinalText.Compare(name, "Cache Metadata") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "CacheProvider") == 0 || OrdinalText.Compare(name, "Cache Provider") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "CacheTolerance") == 0 || OrdinalText.Compare(name, "Cache Tolerance") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "CallbackURL") == 0 || OrdinalText.Compare(name, "Callback URL") == 0) {
                return true;
            }
            // For a one-word setting, both operands of the || hold the same literal, so only the
            // text "Charset" is listed. A spelling such as "Char Set" appears nowhere in the
            // chain.
            if (OrdinalText.Compare(name, "Charset") == 0 || OrdinalText.Compare(name, "Charset") == 0) {
                return true;
            }
            // Every capital letter in the compact form starts a new word in the spaced form.
            // "ConnectionLifeTime" therefore becomes "Connection Life Time", with "LifeTime" split
            // into two words. A caller that writes "Connection Lifetime" is not using a listed
            // spelling.
            if (OrdinalText.Compare(name, "ConnectionLifeTime") == 0 || OrdinalText.Compare(name, "Connection Life Time") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ConnectionType") == 0 || OrdinalText.Compare(name, "Connection Type") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "CredentialsLocation") == 0 || OrdinalText.Compare(name, "Credentials Location") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "Culture") == 0 || OrdinalText.Compare(name, "Culture") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "CustomHeaders") == 0 || OrdinalText.Compare(name, "Custom Headers") == 0) {
                return true;
            }
            // Upper-case acronyms stay whole in the spaced form: "CustomURLParams" pairs with
            // "Custom URL Params", not with a spelling that spaces the letters of the acronym
            // apart.
            if (OrdinalText.Compare(name, "CustomURLParams") == 0 || OrdinalText.Compare(name, "Custom URL Params") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "DataModel") == 0 || OrdinalText.Compare(name, "Data Model") == 0) {
                return true;
            }
            // The spaced spellings are listed literally rather than derived by rule, and some
            // mixed-case units stay joined. Here "XPath" stays one word, giving "Escape XPath
            // Characters". When adding a setting, copy the intended spaced literal exactly instead
            // of inferring it from the capitals.
            if (OrdinalText.Compare(name, "EscapeXPathCharacters") == 0 || OrdinalText.Compare(name, "Escape XPath Characters") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ExcludeFiles") == 0 || OrdinalText.Compare(name, "Exclude Files") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ExcludeStorageClasses") == 0 || OrdinalText.Compare(name, "Exclude Storage Classes") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "FirewallPassword") == 0 || OrdinalText.Compare(name, "Firewall Password") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "FirewallPort") == 0 || OrdinalText.Compare(name, "Firewall Port") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "FirewallServer") == 0 || OrdinalText.Compare(name, "Firewall Server") == 0) {
                return true;
            }
            // Each setting in this run is a separate pair, and a shared first word does not make
            // the others match. "Firewall Type" is accepted only by its own pair's second operand,
            // after the three pairs above it have been tried.
            if (OrdinalText.Compare(name, "FirewallType") == 0 || OrdinalText.Compare(name, "Firewall Type") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "FirewallUser") == 0 || OrdinalText.Compare(name, "Firewall User") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "FlattenArrays") == 0 || OrdinalText.Compare(name, "Flatten Arrays") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "FlattenObjects") == 0 || OrdinalText.Compare(name, "Flatten Objects") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "FlattenRowLimit") == 0 || OrdinalText.Compare(name, "Flatten Row Limit") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "FolderId") == 0 || OrdinalText.Compare(name, "Folder Id") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "GenerateSchemaFiles") == 0 || OrdinalText.Compare(name, "Generate Schema Files") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ImpersonateUserMode") == 0 || OrdinalText.Compare(name, "Impersonate User Mode") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "IncludeDropboxTeamResources") == 0 || OrdinalText.Compare(name, "Include Dropbox Team Resources") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "IncludeFiles") == 0 || OrdinalText.Compare(name, "Include Files") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "IncludeItemsFromAllDrives") == 0 || OrdinalText.Compare(name, "Include Items From All Drives") == 0) {
                return true;
            }
            // "OAuth" is kept as one word in every spaced form that contains it, so this pair
            // accepts "Initiate OAuth". "Initiate O Auth" is not listed.
            if (OrdinalText.Compare(name, "InitiateOAuth") == 0 || OrdinalText.Compare(name, "Initiate OAuth") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "JSONFormat") == 0 || OrdinalText.Compare(name, "JSON Format") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "JSONPath") == 0 || OrdinalText.Compare(name, "JSON Path") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "KerberosKDC") == 0 || OrdinalText.Compare(name, "Kerberos KDC") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "KerberosKeytabFile") == 0 || OrdinalText.Compare(name, "Kerberos Keytab File") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "KerberosRealm") == 0 || OrdinalText.Compare(name, "Kerberos Realm") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "KerberosServiceKDC") == 0 || OrdinalText.Compare(name, "Kerberos Service KDC") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "KerberosServiceRealm") == 0 || OrdinalText.Compare(name, "Kerberos Service Realm") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "KerberosSPN") == 0 || OrdinalText.Compare(name, "Kerberos SPN") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "KerberosTicketCache") == 0 || OrdinalText.Compare(name, "Kerberos Ticket Cache") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "KerberosUser") == 0 || OrdinalText.Compare(name, "Kerberos User") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "KeycloakRealmURL") == 0 || OrdinalText.Compare(name, "Keycloak Realm URL") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "Location") == 0 || OrdinalText.Compare(name, "Location") == 0) {
                return true;
            }
            // This name has a lower-case inner letter, so it has no spaced variant and both
            // operands hold "Logfile". The later "MaxLogFileCount" pair does split "Log File". The
            // same two words are therefore spaced in one setting but not in another, and "Log
            // File" on its own is not a listed spelling.
            if (OrdinalText.Compare(name, "Logfile") == 0 || OrdinalText.Compare(name, "Logfile") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "LogModules") == 0 || OrdinalText.Compare(name, "Log Modules") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "MaxLogFileCount") == 0 || OrdinalText.Compare(name, "Max Log File Count") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "MaxLogFileSize") == 0 || OrdinalText.Compare(name, "Max Log File Size") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "MaxRows") == 0 || OrdinalText.Compare(name, "Max Rows") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "MetadataDiscoveryURI") == 0 || OrdinalText.Compare(name, "Metadata Discovery URI") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "MFASerialNumber") == 0 || OrdinalText.Compare(name, "MFA Serial Number") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "MFAToken") == 0 || OrdinalText.Compare(name, "MFA Token") == 0) {
                return true;
            }
            // A long run of pairs begins here. All of them share the "OAuth" prefix, which stays
            // one word in the spaced forms. Several compact names extend others, for instance
            // "OAuthAccessToken", "OAuthAccessTokenSecret" and "OAuthAccessTokenURL". Each of
            // these has its own pair, and the method returns at whichever pair reports 0 first.
            if (OrdinalText.Compare(name, "OAuthAccessToken") == 0 || OrdinalText.Compare(name, "OAuth Access Token") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthAccessTokenSecret") == 0 || OrdinalText.Compare(name, "OAuth Access Token Secret") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthAccessTokenURL") == 0 || OrdinalText.Compare(name, "OAuth Access Token URL") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthAuthorizationURL") == 0 || OrdinalText.Compare(name, "OAuth Authorization URL") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthClientId") == 0 || OrdinalText.Compare(name, "OAuth Client Id") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthClientSecret") == 0 || OrdinalText.Compare(name, "OAuth Client Secret") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthExpiresIn") == 0 || OrdinalText.Compare(name, "OAuth Expires In") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthIncludeCallbackURL") == 0 || OrdinalText.Compare(name, "OAuth Include Callback URL") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthJWTAudience") == 0 || OrdinalText.Compare(name, "OAuth JWT Audience") == 0) {
                return true;
            }
            // The "JWT" acronym stays whole after the prefix, and "Cert" is kept short.
            // "OAuthJWTCert" therefore pairs with "OAuth JWT Cert", and the three pairs that
            // follow extend that same spaced text with one more word.
            if (OrdinalText.Compare(name, "OAuthJWTCert") == 0 || OrdinalText.Compare(name, "OAuth JWT Cert") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthJWTCertPassword") == 0 || OrdinalText.Compare(name, "OAuth JWT Cert Password") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthJWTCertSubject") == 0 || OrdinalText.Compare(name, "OAuth JWT Cert Subject") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthJWTCertType") == 0 || OrdinalText.Compare(name, "OAuth JWT Cert Type") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthJWTPublicKeyId") == 0 || OrdinalText.Compare(name, "OAuth JWT Public Key Id") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthJWTSubject") == 0 || OrdinalText.Compare(name, "OAuth JWT Subject") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthJWTSubjectType") == 0 || OrdinalText.Compare(name, "OAuth JWT Subject Type") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthJWTValidityTime") == 0 || OrdinalText.Compare(name, "OAuth JWT Validity Time") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthParams") == 0 || OrdinalText.Compare(name, "OAuth Params") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthPasswordGrantMode") == 0 || OrdinalText.Compare(name, "OAuth Password Grant Mode") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthRefreshToken") == 0 || OrdinalText.Compare(name, "OAuth Refresh Token") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthRefreshTokenURL") == 0 || OrdinalText.Compare(name, "OAuth Refresh Token URL") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthRequestTokenURL") == 0 || OrdinalText.Compare(name, "OAuth Request Token URL") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthSettingsLocation") == 0 || OrdinalText.Compare(name, "OAuth Settings Location") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthTokenTimestamp") == 0 || OrdinalText.Compare(name, "OAuth Token Timestamp") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthVerifier") == 0 || OrdinalText.Compare(name, "OAuth Verifier") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OAuthVersion") == 0 || OrdinalText.Compare(name, "OAuth Version") == 0) {
                return true;
            }
            // Another one-word setting: both operands compare against "Offline". Only that
            // spelling is listed, and the method returns before any of the pairs below are tried.
            if (OrdinalText.Compare(name, "Offline") == 0 || OrdinalText.Compare(name, "Offline") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "OracleNamespace") == 0 || OrdinalText.Compare(name, "Oracle Namespace") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "Other") == 0 || OrdinalText.Compare(name, "Other") == 0) {
                return true;
            }
            // The inner "size" is lower-case here, so no spaced variant is listed. This differs
            // from "PoolMaxSize" and "Pool Max Size" below, which do split "Size" off. "Page Size"
            // is not a listed spelling.
            if (OrdinalText.Compare(name, "Pagesize") == 0 || OrdinalText.Compare(name, "Pagesize") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "Password") == 0 || OrdinalText.Compare(name, "Password") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "PathSeparator") == 0 || OrdinalText.Compare(name, "Path Separator") == 0) {
                return true;
            }
            // The four pairs starting here share the first word "Pool". Each spaced form splits
            // every capitalised word, for example "PoolIdleTimeout" becomes "Pool Idle Timeout".
            // "Timeout" stays one word because its inner "out" is lower-case.
            if (OrdinalText.Compare(name, "PoolIdleTimeout") == 0 || OrdinalText.Compare(name, "Pool Idle Timeout") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "PoolMaxSize") == 0 || OrdinalText.Compare(name, "Pool Max Size") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "PoolMinSize") == 0 || OrdinalText.Compare(name, "Pool Min Size") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "PoolWaitTime") == 0 || OrdinalText.Compare(name, "Pool Wait Time") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ProxyAuthScheme") == 0 || OrdinalText.Compare(name, "Proxy Auth Scheme") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ProxyAutoDetect") == 0 || OrdinalText.Compare(name, "Proxy Auto Detect") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ProxyExceptions") == 0 || OrdinalText.Compare(name, "Proxy Exceptions") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ProxyPassword") == 0 || OrdinalText.Compare(name, "Proxy Password") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ProxyPort") == 0 || OrdinalText.Compare(name, "Proxy Port") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ProxyServer") == 0 || OrdinalText.Compare(name, "Proxy Server") == 0) {
                return true;
            }
            // Acronyms in the middle of a name also stay whole: "ProxySSLType" pairs with "Proxy
            // SSL Type". The spaced form keeps the three capitals together instead of separating
            // each letter.
            if (OrdinalText.Compare(name, "ProxySSLType") == 0 || OrdinalText.Compare(name, "Proxy SSL Type") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ProxyUser") == 0 || OrdinalText.Compare(name, "Proxy User") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "PseudoColumns") == 0 || OrdinalText.Compare(name, "Pseudo Columns") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "QualifyColumns") == 0 || OrdinalText.Compare(name, "Qualify Columns") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "Readonly") == 0 || OrdinalText.Compare(name, "Readonly") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "Region") == 0 || OrdinalText.Compare(name, "Region") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "RowScanDepth") == 0 || OrdinalText.Compare(name, "Row Scan Depth") == 0) {
                return true;
            }
            // An all-capitals name is one token, so both operands hold "RTK". Only that exact
            // spelling matches this pair.
            if (OrdinalText.Compare(name, "RTK") == 0 || OrdinalText.Compare(name, "RTK") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "Scope") == 0 || OrdinalText.Compare(name, "Scope") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SecretKey") == 0 || OrdinalText.Compare(name, "Secret Key") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "ServerSideEncryption") == 0 || OrdinalText.Compare(name, "Server Side Encryption") == 0) {
                return true;
            }
            // Unlike the units kept whole elsewhere, the compound first word here is split in the
            // spaced form. This is another case where the spaced literal has to be copied as
            // listed rather than predicted from another pair.
            if (OrdinalText.Compare(name, "SharePointEdition") == 0 || OrdinalText.Compare(name, "Share Point Edition") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SimpleUploadLimit") == 0 || OrdinalText.Compare(name, "Simple Upload Limit") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SortJSONObjects") == 0 || OrdinalText.Compare(name, "Sort JSON Objects") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSEContext") == 0 || OrdinalText.Compare(name, "SSE Context") == 0) {
                return true;
            }
            // A letter followed by a digit counts as one word in the spaced form.
            // "SSEEnableS3BucketKeys" therefore pairs with "SSE Enable S3 Bucket Keys", with "S3"
            // kept together and the leading acronym separated from "Enable".
            if (OrdinalText.Compare(name, "SSEEnableS3BucketKeys") == 0 || OrdinalText.Compare(name, "SSE Enable S3 Bucket Keys") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSEKey") == 0 || OrdinalText.Compare(name, "SSE Key") == 0) {
                return true;
            }
            // The runs beginning with the acronyms SSE, SSH, SSL and SSO sit next to each other
            // because of the alphabetical order. Each name within them is still its own pair, so
            // the nearness has no effect on which name is accepted.
            if (OrdinalText.Compare(name, "SSHAuthMode") == 0 || OrdinalText.Compare(name, "SSH Auth Mode") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSHClientCert") == 0 || OrdinalText.Compare(name, "SSH Client Cert") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSHClientCertPassword") == 0 || OrdinalText.Compare(name, "SSH Client Cert Password") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSHClientCertSubject") == 0 || OrdinalText.Compare(name, "SSH Client Cert Subject") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSHClientCertType") == 0 || OrdinalText.Compare(name, "SSH Client Cert Type") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSHPassword") == 0 || OrdinalText.Compare(name, "SSH Password") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSHUser") == 0 || OrdinalText.Compare(name, "SSH User") == 0) {
                return true;
            }
            // The client-certificate settings in this run repeat the suffixes of the SSH run above
            // ("Client Cert", "Password", "Subject", "Type") under a different acronym. Each pair
            // still checks only its own two spellings.
            if (OrdinalText.Compare(name, "SSLClientCert") == 0 || OrdinalText.Compare(name, "SSL Client Cert") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSLClientCertPassword") == 0 || OrdinalText.Compare(name, "SSL Client Cert Password") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSLClientCertSubject") == 0 || OrdinalText.Compare(name, "SSL Client Cert Subject") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSLClientCertType") == 0 || OrdinalText.Compare(name, "SSL Client Cert Type") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSLMode") == 0 || OrdinalText.Compare(name, "SSL Mode") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSLServerCert") == 0 || OrdinalText.Compare(name, "SSL Server Cert") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSOExchangeURL") == 0 || OrdinalText.Compare(name, "SSO Exchange URL") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSOLoginURL") == 0 || OrdinalText.Compare(name, "SSO Login URL") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SSOProperties") == 0 || OrdinalText.Compare(name, "SSO Properties") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "StorageBaseURL") == 0 || OrdinalText.Compare(name, "Storage Base URL") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SubjectId") == 0 || OrdinalText.Compare(name, "Subject Id") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "SubjectType") == 0 || OrdinalText.Compare(name, "Subject Type") == 0) {
                return true;
            }
            // The one-word settings "Tables", "Timeout", "URI", "User", "Verbosity" and "Views" in
            // this part of the list each compare against a single literal. Only that spelling is
            // listed for each of them.
            if (OrdinalText.Compare(name, "Tables") == 0 || OrdinalText.Compare(name, "Tables") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "TemporaryTokenDuration") == 0 || OrdinalText.Compare(name, "Temporary Token Duration") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "Timeout") == 0 || OrdinalText.Compare(name, "Timeout") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "TypeDetectionScheme") == 0 || OrdinalText.Compare(name, "Type Detection Scheme") == 0) {
                return true;
            }
            // "URI" and "URISeparator" are separate pairs. The spaced form of the second keeps the
            // acronym whole, giving "URI Separator".
            if (OrdinalText.Compare(name, "URI") == 0 || OrdinalText.Compare(name, "URI") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "URISeparator") == 0 || OrdinalText.Compare(name, "URI Separator") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "UseConnectionPooling") == 0 || OrdinalText.Compare(name, "Use Connection Pooling") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "UseLakeFormation") == 0 || OrdinalText.Compare(name, "Use Lake Formation") == 0) {
                return true;
            }
            // "User" and "UserDefinedViews" are distinct pairs, and "UseLakeFormation",
            // "UseVirtualHosting" and "UseConnectionPooling" begin with "Use" rather than "User".
            // In case-insensitive alphabetical order, "UseLakeFormation" comes before "User" and
            // "UserDefinedViews" before "UseVirtualHosting", which explains the interleaving.
            if (OrdinalText.Compare(name, "User") == 0 || OrdinalText.Compare(name, "User") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "UserDefinedViews") == 0 || OrdinalText.Compare(name, "User Defined Views") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "UseVirtualHosting") == 0 || OrdinalText.Compare(name, "Use Virtual Hosting") == 0) {
                return true;
            }
            if (OrdinalText.Compare(name, "Verbosity") == 0 || OrdinalText.Compare(name, "Verbosity") == 0) {
                return true;
            }
            // This is the last pair in the list. A pair added after it must stay above the final
            // return, or that return will be reached first and the new setting will never be
            // recognised.
            if (OrdinalText.Compare(name, "Views") == 0 || OrdinalText.Compare(name, "Views") == 0) {
                return true;
            }
            // This return is reached only when every pair has failed, meaning Compare did not
            // report 0 for any of the listed spellings. The result is false, and the method does
            // not say which setting came closest to the given name.
            return false;
        }
    }
}
