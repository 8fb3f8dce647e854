/*
 * Routes a named option to the matching property of this setter, converting the supplied object to
 * that property's type on the way. SetPropertyValue walks a fixed chain of name tests in
 * alphabetical order, each using StringUtils.Compare against a lowercase literal, and the first
 * test that yields zero assigns the converted value and returns true. Values go through
 * Convert.ToString, Convert.ToInt32 or Convert.ToBoolean depending on the branch, so conversion
 * errors surface as exceptions rather than as a false result. A name that matches none of the
 * tests leaves every property untouched and returns false, leaving the caller to decide what an
 * unknown option means.
 */
using System;

namespace djo250e
{
	sealed internal partial class PropertySetter : BasePropertySetter
	{
		//Options processing methods

		public override bool SetPropertyValue(string prop, object value)
		{
			// Each branch compares prop to one lowercase literal and treats a zero from
			// StringUtils.Compare as a match. The literals in this chain are all distinct, so at
			// most one branch fires per call, and the early return skips the remaining tests. A
			// new option needs its own branch with a literal not already used; otherwise the
			// earlier branch wins and the later one is never reached.
			if (StringUtils.Compare(prop, "accesskey") == 0)
			{
				// Convert.ToString takes the object overload here, so a null value is stored as an
				// empty string rather than null. Non-string values such as numbers are turned into
				// text with the current culture's formatting, so a double 1.5 may be stored as
				// "1,5" under a culture that uses a comma separator.
				this.AccessKey = Convert.ToString(value);
				// Returning true right after the assignment tells the caller the name was
				// recognised, and nothing after this point is evaluated for the same call.
				return true;
			}
			if (StringUtils.Compare(prop, "apikey") == 0)
			{
				this.ApiKey = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "authkey") == 0)
			{
				this.AuthKey = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "authscheme") == 0)
			{
				this.AuthScheme = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "authtoken") == 0)
			{
				this.AuthToken = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awsaccesskey") == 0)
			{
				this.AWSAccessKey = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awscertificate") == 0)
			{
				this.AWSCertificate = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awscertificatepassword") == 0)
			{
				this.AWSCertificatePassword = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awscertificatetype") == 0)
			{
				this.AWSCertificateType = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awsexternalid") == 0)
			{
				this.AWSExternalId = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awsprincipalarn") == 0)
			{
				this.AWSPrincipalArn = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awsprivatekey") == 0)
			{
				this.AWSPrivateKey = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awsprivatekeypassword") == 0)
			{
				this.AWSPrivateKeyPassword = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awsprivatekeytype") == 0)
			{
				this.AWSPrivateKeyType = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awsprofilearn") == 0)
			{
				this.AWSProfileArn = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awsregion") == 0)
			{
				this.AWSRegion = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awsrolearn") == 0)
			{
				this.AWSRoleArn = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awssecretkey") == 0)
			{
				this.AWSSecretKey = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awssessionduration") == 0)
			{
				// Integer options use Convert.ToInt32. It yields 0 for a null value and parses a
				// string such as "3600" into 3600. It throws FormatException for text like "1h"
				// and OverflowException above 2147483647. It rounds a double to the nearest even
				// integer on ties, so 2.5 becomes 2 and 3.5 becomes 4. When it throws, the
				// property keeps its old value and the method does not return.
				this.AWSSessionDuration = Convert.ToInt32(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awssessiontoken") == 0)
			{
				this.AWSSessionToken = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awstrustanchorarn") == 0)
			{
				this.AWSTrustAnchorArn = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "awswebidentitytoken") == 0)
			{
				this.AWSWebIdentityToken = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "azureaccesskey") == 0)
			{
				this.AzureAccessKey = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "azureenvironment") == 0)
			{
				this.AzureEnvironment = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "azuresharedaccesssignature") == 0)
			{
				this.AzureSharedAccessSignature = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "azurestorageaccount") == 0)
			{
				this.AzureStorageAccount = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "azuretenant") == 0)
			{
				this.AzureTenant = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "backwardscompatibilitymode") == 0)
			{
				// Boolean options use Convert.ToBoolean. Null gives false. Strings must read
				// "true" or "false" in any letter case, so "yes" or "1" as text throws
				// FormatException. A numeric value is true for anything other than zero, so 0
				// gives false and 5 gives true.
				this.BackwardsCompatibilityMode = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "browsableschemas") == 0)
			{
				this.BrowsableSchemas = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "charset") == 0)
			{
				this.Charset = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "connectiontype") == 0)
			{
				this.ConnectionType = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "culture") == 0)
			{
				this.Culture = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "customheaders") == 0)
			{
				this.CustomHeaders = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "customurlparams") == 0)
			{
				this.CustomUrlParams = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "datamodel") == 0)
			{
				this.DataModel = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "escapexpathcharacters") == 0)
			{
				this.EscapeXPathCharacters = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "excludefiles") == 0)
			{
				this.ExcludeFiles = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "excludestorageclasses") == 0)
			{
				this.ExcludeStorageClasses = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "flattenarrays") == 0)
			{
				// FlattenArrays is filled through Convert.ToString, while the neighbouring
				// FlattenObjects takes Convert.ToBoolean. A boolean true passed here is therefore
				// kept as the text "True", and no bool parsing happens at this point.
				this.FlattenArrays = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "flattenobjects") == 0)
			{
				this.FlattenObjects = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "flattenrowlimit") == 0)
			{
				// FlattenRowLimit, unlike the text options around it, is converted to an int, so a
				// string like "100" becomes 100 and an empty string throws FormatException.
				this.FlattenRowLimit = Convert.ToInt32(value);
				return true;
			}
			if (StringUtils.Compare(prop, "folderid") == 0)
			{
				this.FolderId = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "impersonateusermode") == 0)
			{
				this.ImpersonateUserMode = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "includedropboxteamresources") == 0)
			{
				this.IncludeDropboxTeamResources = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "includefiles") == 0)
			{
				this.IncludeFiles = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "includeitemsfromalldrives") == 0)
			{
				this.IncludeItemsFromAllDrives = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "initiateoauth") == 0)
			{
				this.InitiateOAuth = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "jsonformat") == 0)
			{
				this.JsonFormat = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "jsonpath") == 0)
			{
				this.JsonPath = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "keycloakrealmurl") == 0)
			{
				this.KeycloakRealmUrl = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "maxrows") == 0)
			{
				// MaxRows takes the same int conversion, so a null value sets it to 0 rather than
				// leaving it unchanged. A caller that wants the existing value kept has to avoid
				// calling this method for that name.
				this.MaxRows = Convert.ToInt32(value);
				return true;
			}
			if (StringUtils.Compare(prop, "metadatadiscoveryuri") == 0)
			{
				this.MetadataDiscoveryUri = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "mfaserialnumber") == 0)
			{
				this.MfaSerialNumber = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "mfatoken") == 0)
			{
				this.MfaToken = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthaccesstokenurl") == 0)
			{
				this.OAuthAccessTokenUrl = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthauthorizationurl") == 0)
			{
				this.OAuthAuthorizationUrl = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthclientid") == 0)
			{
				this.OAuthClientId = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthclientsecret") == 0)
			{
				this.OAuthClientSecret = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthjwtaudience") == 0)
			{
				this.OAuthJwtAudience = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthjwtcert") == 0)
			{
				this.OAuthJwtCert = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthjwtcertpassword") == 0)
			{
				this.OAuthJwtCertPassword = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthjwtcertsubject") == 0)
			{
				this.OAuthJwtCertSubject = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthjwtcerttype") == 0)
			{
				this.OAuthJwtCertType = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthjwtpublickeyid") == 0)
			{
				this.OAuthJwtPublicKeyId = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthjwtsubject") == 0)
			{
				this.OAuthJwtSubject = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthjwtsubjecttype") == 0)
			{
				this.OAuthJwtSubjectType = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthjwtvaliditytime") == 0)
			{
				// OAuthJwtValidityTime is the only option whose name starts with "oauth" that is
				// converted to an int; every other oauth branch stores text.
				this.OAuthJwtValidityTime = Convert.ToInt32(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oauthpasswordgrantmode") == 0)
			{
				this.OAuthPasswordGrantMode = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "oraclenamespace") == 0)
			{
				this.OracleNamespace = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "pagesize") == 0)
			{
				// PageSize goes through Convert.ToInt32 as well, so any value that fits in an int,
				// including a negative one such as "-1", is assigned as given.
				this.PageSize = Convert.ToInt32(value);
				return true;
			}
			if (StringUtils.Compare(prop, "password") == 0)
			{
				this.Password = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "pathseparator") == 0)
			{
				this.PathSeparator = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "pseudocolumns") == 0)
			{
				this.PseudoColumns = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "qualifycolumns") == 0)
			{
				this.QualifyColumns = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "region") == 0)
			{
				this.Region = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "rowscandepth") == 0)
			{
				// RowScanDepth is stored through Convert.ToString, so a numeric value such as 100
				// becomes the text "100" and is not turned back into a number at this point.
				this.RowScanDepth = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "scope") == 0)
			{
				this.Scope = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "secretkey") == 0)
			{
				this.SecretKey = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "serversideencryption") == 0)
			{
				this.ServerSideEncryption = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sharepointedition") == 0)
			{
				this.SharePointEdition = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "simpleuploadlimit") == 0)
			{
				// SimpleUploadLimit is likewise kept as text, so an int passed in is stored as its
				// decimal string form.
				this.SimpleUploadLimit = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sortjsonobjects") == 0)
			{
				this.SortJsonObjects = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "ssecontext") == 0)
			{
				this.SSEContext = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sseenables3bucketkeys") == 0)
			{
				this.SSEEnableS3BucketKeys = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "ssekey") == 0)
			{
				this.SSEKey = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sshauthmode") == 0)
			{
				this.SshAuthMode = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sshclientcert") == 0)
			{
				this.SshClientCert = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sshclientcertpassword") == 0)
			{
				this.SshClientCertPassword = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sshclientcertsubject") == 0)
			{
				this.SshClientCertSubject = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sshclientcerttype") == 0)
			{
				this.SshClientCertType = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sshpassword") == 0)
			{
				this.SshPassword = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sshuser") == 0)
			{
				this.SshUser = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sslmode") == 0)
			{
				this.SSLMode = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "sslservercert") == 0)
			{
				this.SSLServerCert = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "ssoexchangeurl") == 0)
			{
				this.SSOExchangeUrl = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "ssologinurl") == 0)
			{
				this.SSOLoginUrl = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "ssoproperties") == 0)
			{
				this.SSOProperties = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "storagebaseurl") == 0)
			{
				this.StorageBaseURL = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "subjectid") == 0)
			{
				this.SubjectId = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "subjecttype") == 0)
			{
				this.SubjectType = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "temporarytokenduration") == 0)
			{
				// TemporaryTokenDuration is stored as text via Convert.ToString, whereas
				// AWSSessionDuration above is converted to an int. A value like "1h" therefore
				// throws there but is stored as is here.
				this.TemporaryTokenDuration = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "throwskeynotfound") == 0)
			{
				this.ThrowsKeyNotFound = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "timeout") == 0)
			{
				// Timeout is converted to an int: "30" sets 30, while a long larger than
				// Int32.MaxValue throws OverflowException before the assignment.
				this.Timeout = Convert.ToInt32(value);
				return true;
			}
			if (StringUtils.Compare(prop, "typedetectionscheme") == 0)
			{
				this.TypeDetectionScheme = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "uri") == 0)
			{
				this.Uri = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "uriseparator") == 0)
			{
				this.UriSeparator = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "uselakeformation") == 0)
			{
				this.UseLakeFormation = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "user") == 0)
			{
				this.User = Convert.ToString(value);
				return true;
			}
			if (StringUtils.Compare(prop, "usevirtualhosting") == 0)
			{
				this.UseVirtualHosting = Convert.ToBoolean(value);
				return true;
			}
			if (StringUtils.Compare(prop, "verbosity") == 0)
			{
				this.Verbosity = Convert.ToString(value);
				return true;
			}
			// Reached only after every branch above has been tested without a match. No property
			// has been changed in that case, and the false result leaves the handling of an
			// unknown name to the caller.
			return false;
		}
	}//PropertySetter
}//Djo250e
