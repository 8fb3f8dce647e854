using System;
using System.IO;
using System.Text;
using EvdeFen.Sql;

namespace djo250e{
/// <summary>Contains helper methods related to the Amazon Web Services authentication model.</summary>
internal class AwsSignIn {
private static string[] DirectProperties = {
	"MfaSerialNumber",
	"MfaToken",
	"TemporaryTokenDuration",
	"AwsExternalId",
	"AWSWebIdentityToken",
	"PageSize",
	"Timeout",
	"Location",
	"hidingrequest",
	"hidingresponse"
};
private static string[] PrefixedProperties = {
	"AccessKey",
	"SecretKey",
	"Region",
	"RoleARN",
	"PrincipalARN",
	"UseVirtualHosting"
};
private static object credentialsLock = new Object();

/// <summary>Initializes the authentication-related variables sent with a request based on the values
/// of the input connection properties. Any parameter set on the URI overrides the value set in 
/// the connection properties.
/// </summary>
/// <param name="inputs">The parameters set in the URI.</param>
/// <param name="connectionProperties">Connection properties obtained from the connection object.</param>
public static void N(NamedValues inputs, ID connectionProperties)
{
	
	AwsSignIn.u(inputs, new EvdeFen.Sql.DataConnectionProperties(connectionProperties));
}

/// <summary>Initializes the authentication-related variables sent with a request based on the values
/// of the input connection properties. Any parameter set on the URI overrides the value set in 
/// the connection properties.
/// </summary>
/// <param name="inputs">The parameters set in the URI.</param>
/// <param name="connectionProperties">Connection properties obtained from the connection object.</param>
public static void u(NamedValues inputs, EvdeFen.Sql.IConnectionProperties connectionProperties)
{
	
	rQ.M(inputs, connectionProperties.Connection());
	AwsSignIn.t(inputs, connectionProperties);
}

/// <summary>Initializes the authentication-related variables sent with a request based on the values
/// of the input connection properties. Any parameter set on the URI overrides the value set in 
/// the connection properties.
/// </summary>
/// <param name="inputs">The parameters set in the URI.</param>
/// <param name="connectionProperties">Connection properties obtained from the connection object.</param>
public static void M(NamedValues inputs, ID connectionProperties)
{
	
	AwsSignIn.t(inputs, new EvdeFen.Sql.DataConnectionProperties(connectionProperties));
}

public static void t(NamedValues inputs, EvdeFen.Sql.IConnectionProperties properties)
{
	
	string authScheme = properties.GetConnectionProperty("authscheme");
	AwsCredentialsFile.Profile profile = AwsSignIn.H(properties);
	foreach (string name in AwsSignIn.PrefixedProperties)
	{
		AwsSignIn.CopyProperty(properties, null, inputs, new StringBuilder().Append("AWS").Append(name).ToString(), name);
		if (TextUtil.jY(inputs.po(name)))
		{
			AwsSignIn.CopyProperty(properties, profile, inputs, name, name);
		}
	}
	foreach (string name in AwsSignIn.DirectProperties)
	{
		AwsSignIn.CopyProperty(properties, profile, inputs, name);
	}
	string stsEndpoint = TextUtil.aT(properties.GetConnectionProperty("STSEndpointOverride"), null);
	if (stsEndpoint != null)
	{
		stsEndpoint = AwsSignIn.GetFullyQualifiedUrl(stsEndpoint, "");
	}
	inputs.sY("STSEndpointOverride", stsEndpoint);
	if (TextUtil.au(authScheme, "Keycloak"))
	{
		inputs.sY("UseWebIdentityCredentials", "true");
		AwsSignIn.CopyProperty(properties, null, inputs, "oauthaccesstoken", "AWSWebIdentityToken");
	}
	if (!TextUtil.jY(properties.GetConnectionProperty("_role_session_name")))
	{
		inputs.sY("_role_session_name", properties.GetConnectionProperty("_role_session_name"));
	}
	TextUtil.m(inputs, new string[0], new string[0], new string[]{
		"/json/__type"
	}, new string[]{
		"ExpiredTokenException"
	}, "CONTAINS");
	yuQ samlProvider = yuC.y(properties);
	bool useOriginalCredentials = TextUtil.aW(inputs.po("UseOriginalCredentials"), false);
	bool useEc2Roles = TextUtil.au(authScheme, "AwsEC2Roles") || AwsSignIn.GetBooleanProperty(properties, profile, "UseEC2Roles", false);
	bool useWebIdentity = TextUtil.au(authScheme, "AwsWebIdentity") || TextUtil.aW(inputs.po("UseWebIdentityCredentials"), false);
	if (useEc2Roles || useWebIdentity)
	{
		bool temporary = AwsSignIn.i(properties);
		bool hasSession = temporary && !TextUtil.jY(properties.GetConnectionProperty("_sessiontoken"));
		if (useOriginalCredentials || !hasSession)
		{
			inputs.sY("Ec2Credentials", "true");
			AwsCredentialProvider provider = useEc2Roles ? ((AwsCredentialProvider)new Ec2RoleCredentialProvider()) : ((AwsCredentialProvider)new WebIdentityCredentialProvider());
			AwsSignIn.SetProviderCredentials(properties, inputs, provider);
		}
	}
	else
	{
		if (samlProvider == yuQ.INGRESS || samlProvider == yuQ.OKTA || samlProvider == yuQ.CENTRIFY || samlProvider == yuQ.CLAIMSPLUS)
		{
			if (!TextUtil.jY(AwsSignIn.GetProperty(properties, profile, "TemporaryTokenDuration")))
			{
				inputs.sY("Duration", AwsSignIn.GetProperty(properties, profile, "TemporaryTokenDuration"));
			}
			inputs.sY("TemporaryCredentials", "true");
			AwsSignIn.SetSamlCredentials(properties, inputs);
		}
		else
		{
			if (TextUtil.au(authScheme, "AwsCognitoBasic") || TextUtil.au(authScheme, "AwsCognitoSrp"))
			{
				AwsSignIn.SetCognitoCredentials(properties);
			}
			else if (!TextUtil.au(authScheme, "AwsDataZoneIDC"))
			{
				bool rolesAnywhere = TextUtil.au(authScheme, "AwsIAMRolesAnywhere");
				if (TextUtil.jY(inputs.po("AccessKey")) && !TextUtil.jY(properties.GetConnectionProperty("user")))
				{
					inputs.sY("AccessKey", properties.GetConnectionProperty("user"));
				}
				else
				{
					if (TextUtil.jY(inputs.po("AccessKey")) && !rolesAnywhere)
					{
						throw ywn.sV("An Access Key must be specified.");
					}
				}
				if (TextUtil.jY(inputs.po("SecretKey")) && !TextUtil.jY(properties.GetConnectionProperty("password")))
				{
					inputs.sY("SecretKey", properties.GetConnectionProperty("password"));
				}
				else
				{
					if (TextUtil.jY(inputs.po("SecretKey")) && !rolesAnywhere)
					{
						throw ywn.sV("A Secret Key must be specified.");
					}
				}
				if (!TextUtil.jY(AwsSignIn.GetProperty(properties, profile, "SecurityToken")))
				{
					inputs.sY("SecurityToken", AwsSignIn.GetProperty(properties, profile, "SecurityToken"));
					inputs.sY("TemporaryCredentials", "true");
				}
				else
				{
					if (!TextUtil.jY(properties.GetConnectionProperty("AwsSessionToken")))
					{
						inputs.sY("SecurityToken", AwsSignIn.GetProperty(properties, profile, "AwsSessionToken"));
						inputs.sY("TemporaryCredentials", "true");
					}
				}
				if (!TextUtil.jY(AwsSignIn.GetProperty(properties, profile, "MfaSerialNumber")))
				{
					inputs.sY("MfaSerial", AwsSignIn.GetProperty(properties, profile, "MfaSerialNumber"));
				}
				if (!TextUtil.jY(AwsSignIn.GetProperty(properties, profile, "MfaToken")))
				{
					inputs.sY("MfaToken", AwsSignIn.GetProperty(properties, profile, "MfaToken"));
				}
				if (!TextUtil.jY(AwsSignIn.GetProperty(properties, profile, "TemporaryTokenDuration")))
				{
					inputs.sY("Duration", AwsSignIn.GetProperty(properties, profile, "TemporaryTokenDuration"));
				}
			}
		}
	}
	if (!TextUtil.jY(properties.GetConnectionProperty("ServerSideEncryption")))
	{
		inputs.sY("ServerSideEncryption", properties.GetConnectionProperty("ServerSideEncryption"));
	}
	if (!useOriginalCredentials)
	{
		if (!TextUtil.jY(properties.GetConnectionProperty("_accesskey")))
		{
			inputs.sY("AccessKey", properties.GetConnectionProperty("_accesskey"));
		}
		if (!TextUtil.jY(properties.GetConnectionProperty("_secretkey")))
		{
			inputs.sY("SecretKey", properties.GetConnectionProperty("_secretkey"));
		}
		if (!TextUtil.jY(properties.GetConnectionProperty("_sessiontoken")))
		{
			inputs.sY("SecurityToken", properties.GetConnectionProperty("_sessiontoken"));
		}
	}
}

/// <summary>Returns the Credentials from file based on the AWSCredentialFile and
/// AWSCredentialFileProfile connection properties. If a credentials file cannot
/// be found, returns null.
/// </summary>
public static AwsCredentialsFile.Profile H(EvdeFen.Sql.IConnectionProperties properties)
{
	
	string path = properties.GetConnectionProperty("AWSCredentialsFile");
	string authScheme = properties.GetConnectionProperty("authscheme");
	if (TextUtil.jY(path) && TextUtil.au(authScheme, "AWSCredentialsFile"))
	{
		path = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName;
		if (Environment.OSVersion.Version.Major >= 6)
		{
			path = Directory.GetParent(path).ToString();
		}
		if (!TextUtil.jY(path))
		{
			if (path.IndexOf("/") > (-1))
			{
				path = new StringBuilder().Append(path).Append(path.EndsWith("/") ? "" : "/").Append(".aws/credentials").ToString();
			}
			else
			{
				path = new StringBuilder().Append(path).Append(path.EndsWith("\\") ? "" : "\\").Append(".aws\\credentials").ToString();
			}
		}
	}
	if (!TextUtil.jY(path))
	{
		string profileName = TextUtil.aT(properties.GetConnectionProperty("AWSCredentialsFileProfile"), "default");
		AwsCredentialsFile credentials = new AwsCredentialsFile(path);
		if (credentials.k().ContainsKey(profileName))
		{
			return credentials.k().N(profileName);
		}
		else
		{
			throw yw.N(new EvdeFen.Sql.ErrorRecord(new StringBuilder().Append("Couldn't find any configurations for profile [").Append(profileName).Append("].").ToString()));
		}
	}
	return null;
}

private static string GetProperty(EvdeFen.Sql.IConnectionProperties properties, AwsCredentialsFile.Profile profile, string name)
{
	
	if (profile != null && profile.O(name) != null)
	{
		return profile.O(name);
	}
	else
	{
		return properties.GetConnectionProperty(name);
	}
}

private static bool GetBooleanProperty(EvdeFen.Sql.IConnectionProperties properties, AwsCredentialsFile.Profile profile, string name, bool defaultValue)
{
	
	if (profile != null && profile.O(name) != null)
	{
		return TextUtil.aW(profile.O(name), defaultValue);
	}
	else
	{
		return properties.GetConnectionPropertyAsBoolean(name, defaultValue);
	}
}

private static void CopyProperty(EvdeFen.Sql.IConnectionProperties properties, AwsCredentialsFile.Profile profile, NamedValues inputs, string name)
{
	
	AwsSignIn.CopyProperty(properties, profile, inputs, name, name);
}

private static void CopyProperty(EvdeFen.Sql.IConnectionProperties properties, AwsCredentialsFile.Profile profile, NamedValues inputs, string sourceName, string targetName)
{
	
	if (profile != null && !TextUtil.jY(profile.O(sourceName)))
	{
		inputs.sY(targetName, profile.O(sourceName));
	}
	else
	{
		if (!TextUtil.jY(properties.GetConnectionProperty(sourceName)))
		{
			inputs.sY(targetName, properties.GetConnectionProperty(sourceName));
		}
	}
}

/// <summary>Sets the temporary AWS credentials on the IProperties as well as the connection based on the object that is retrieved from the extension.</summary>
/// <param name="connectionProperties">Connection properties obtained from the connection objects.</param>
/// <param name="settings">Collection of the query properties.</param>
/// <param name="providerChain">Implementation of the AWS Credentials extension used for retrieving the IAM Role.</param>
private static void SetProviderCredentials(EvdeFen.Sql.IConnectionProperties connectionProperties, NamedValues settings, AwsCredentialProvider providerChain)
{
	
	if (AwsSignIn.P(connectionProperties))
	{
		lock (AwsSignIn.credentialsLock)
		{
			if (AwsSignIn.P(connectionProperties))
			{
				string saved = settings.po("");
				settings.sY("usehttpkeepalive", "false");
				providerChain.sW(connectionProperties.Connection(), settings);
				if (!TextUtil.jY(saved))
				{
					settings.sY("", saved);
				}
				if (!TextUtil.jY(providerChain.x()))
				{
					connectionProperties.SetConnectionProperty("_accesskey", providerChain.y());
					connectionProperties.SetConnectionProperty("_secretkey", providerChain.L());
					connectionProperties.SetConnectionProperty("_sessiontoken", providerChain.x());
					connectionProperties.SetConnectionProperty("_expires", providerChain.w());
				}
				else
				{
					throw ywn.sW("Unable to get Amazon EC2 credentials. Please make sure a Role is configured.");
				}
			}
		}
	}
	settings.sY("AccessKey", connectionProperties.GetConnectionProperty("_accesskey"));
	settings.sY("SecretKey", connectionProperties.GetConnectionProperty("_secretkey"));
	settings.sY("SecurityToken", connectionProperties.GetConnectionProperty("_sessiontoken"));
}

/// <summary>Check if the AWS credentials need to be retrieved again.</summary>
/// <param name="connectionInfo">Connection properties obtained from the connection object.</param>
/// <returns>FALSE if the credentails don't have to be retrieved again, otherwise TRUE.</returns>
public static bool y(ID connectionInfo)
{
	
	bool result = AwsSignIn.i(new EvdeFen.Sql.DataConnectionProperties(connectionInfo));
	return result;
}

/// <summary>Check if the AWS credentials need to be retrieved again.</summary>
/// <param name="connectionProperties">Connection properties obtained from the connection object.</param>
/// <returns>FALSE if the credentails don't have to be retrieved again, otherwise TRUE.</returns>
public static bool i(EvdeFen.Sql.IConnectionProperties connectionProperties)
{
	
	string authScheme = TextUtil.aT(connectionProperties.GetConnectionProperty("authscheme"), "").ToLower();
	if (TextUtil.Eu(new string[]{
		"awsokta",
		"awsadfs"
	}, authScheme, true))
	{
		return false;
	}
	else
	{
		if (TextUtil.au("AwsDataZoneIDC", authScheme))
		{
			return true;
		}
	}
	try
	{
		if (yuC.y(connectionProperties) != yuQ.NONE)
		{
			return false;
		}
	}
	catch (LO )
	{
	}
	AwsCredentialsFile.Profile profile = null;
	try
	{
		profile = AwsSignIn.H(connectionProperties);
	}
	catch (LO )
	{
	}
	string roleArn = TextUtil.aT(AwsSignIn.GetProperty(connectionProperties, profile, "AWSRoleARN"), connectionProperties.GetConnectionProperty("RoleARN"));
	bool hasRole = !TextUtil.jY(roleArn);
	if (hasRole)
	{
		if (TextUtil.au("awsrootkeys", authScheme) || (TextUtil.au("AwsWebIdentity", authScheme) && !TextUtil.jY(connectionProperties.GetConnectionProperty("AWSWebIdentityToken"))))
		{
			return false;
		}
	}
	else
	{
		if (TextUtil.au("TemporaryCredentials", authScheme))
		{
			return false;
		}
	}
	if (!TextUtil.jY(connectionProperties.GetConnectionProperty("MfaSerialNumber")) && !TextUtil.jY(connectionProperties.GetConnectionProperty("MfaToken")))
	{
		return true;
	}
	else
	{
		return hasRole;
	}
}

/// <summary>Sets the temporary AWS credentials on the IProperties as well as the 
/// connection based on the information that is retrieved from the 
/// extension. Use this method when establishing the connection Open.
/// </summary>
public static void e(OperationContext instance, ID parameters, NamedValues inputs)
{
	
	AwsSignIn.P(instance, new EvdeFen.Sql.DataConnectionProperties(parameters), inputs);
}

/// <summary>Sets the temporary AWS credentials on the IProperties as well as the 
/// connection based on the information that is retrieved from the 
/// extension. Use this method when establishing the connection Open.
/// </summary>
/// <param name="instance">The provider operation.</param>
/// <param name="parameters">Connection properties obtained from the connection object.</param>
/// <param name="inputs">Input parameters obtained from the Helper Operation/Procedure object.</param>
/// <param name="setInputs">Whether or not to update the inputs with the values retrieved from the extension.
/// Use this option if you are performing an explicitly called operation from the
/// Helper object.
/// </param>
public static void k(OperationContext instance, ID parameters, NamedValues inputs, bool setInputs)
{
	
	AwsSignIn.B(instance, new EvdeFen.Sql.DataConnectionProperties(parameters), inputs, setInputs);
}

/// <summary>Sets the temporary AWS credentials on the IProperties as well as the 
/// connection based on the information that is retrieved from the 
/// extension. Use this method when establishing the connection Open.
/// </summary>
/// <param name="instance">The provider operation.</param>
/// <param name="parameters">Connection properties obtained the IConnectionProperties connection object.</param>
/// <param name="inputs">Input parameters provided by the user.</param>
public static void P(OperationContext instance, EvdeFen.Sql.IConnectionProperties parameters, NamedValues inputs)
{
	
	AwsSignIn.B(instance, parameters, inputs, true);
}

/// <summary>Sets the temporary AWS credentials on the IProperties as well as the 
/// connection based on the information that is retrieved from the 
/// extension. Use this method when establishing the connection Open.
/// </summary>
/// <param name="instance">The provider.</param>
/// <param name="parameters">Connection properties obtained from the connection object.</param>
/// <param name="inputs">Input parameters obtained from the Helper Operation/Procedure object.</param>
/// <param name="setInputs">Whether or not to update the inputs with the values retrieved from the extension.
/// Use this option if you are performing an explicitly called operation from the 
/// Helper object.
/// </param>
public static void B(OperationContext instance, EvdeFen.Sql.IConnectionProperties parameters, NamedValues inputs, bool setInputs)
{
	
	NamedValues settings = instance.Qr();
	TextUtil.HB(inputs, settings, false);
	string authScheme = parameters.GetConnectionProperty("authscheme");
	string accessKey;
	string secretKey;
	string sessionToken;
	string expires;
	string roleArn;
	if (TextUtil.au(authScheme, "AwsIAMRolesAnywhere"))
	{
		yPK session = RolesAnywhereSignIn.g(parameters.Connection(), yPL.k(parameters.Connection()));
		accessKey = session.N();
		secretKey = session.u();
		sessionToken = session.M();
		expires = session.t().ToString();
		roleArn = session.F();
	}
	else
	{
		string inputRoleArn = TextUtil.aT(settings.po("RoleARN"), settings.po("AWSRoleARN"));
		string propertyRoleArn = TextUtil.aT(parameters.GetConnectionProperty("RoleARN"), parameters.GetConnectionProperty("AWSRoleARN"));
		roleArn = TextUtil.aT(inputRoleArn, propertyRoleArn);
		settings.sY("RoleARN", roleArn);
		settings.sY("TemporaryCredentials", "true");
		AwsCredentialProvider provider = (!TextUtil.jY(roleArn)) ? ((AwsCredentialProvider)new AssumeRoleCredentialProvider()) : ((AwsCredentialProvider)new yPF());
		provider.sW(parameters.Connection(), settings);
		accessKey = provider.y();
		secretKey = provider.L();
		sessionToken = provider.x();
		expires = provider.w();
	}
	if (TextUtil.jY(accessKey) && TextUtil.jY(secretKey) && TextUtil.jY(sessionToken) && TextUtil.jY(expires))
	{
		throw ywn.sW("Unable to retrieve temporary credentials with Role: [{0}].", new object[]{
			roleArn
		});
	}
	parameters.SetConnectionProperty("_accesskey", accessKey);
	parameters.SetConnectionProperty("_secretkey", secretKey);
	parameters.SetConnectionProperty("_sessiontoken", sessionToken);
	parameters.SetConnectionProperty("_expires", expires);
	if (!TextUtil.jY(expires))
	{
		long expiresAt = Ln.a(expires, "").jn();
		long now = Ln.g().jn();
		instance.QU().sY("credentialsexpiresin", (expiresAt - now).ToString());
	}
	instance.QU().sY("credentialstoken", TextUtil.bq("_accesskey={0};_secretkey={1};_sessiontoken={2};_expires={3}", new string[]{
		accessKey,
		secretKey,
		sessionToken,
		expires
	}));
	if (setInputs)
	{
		instance.Qb();
	}
}

/// <summary>Returns the FQDN based on the host name, host header server name</summary>
/// <param name="host">Host that should be used for the new Uri</param>
/// <param name="hostHeader">HostHeader that will be used for the FQDN.</param>
private static string GetFullyQualifiedUrl(string host, string hostHeader)
{
	
	wS uri;
	try
	{
		uri = new wS(host);
		if (!TextUtil.jY(uri.H()))
		{
			return host;
		}
		if (!TextUtil.Ew(hostHeader, "://", false))
		{
			return new wS(new StringBuilder().Append(hostHeader).Append("://").Append(host).ToString()).i();
		}
		return new wS(new StringBuilder().Append(hostHeader).Append(host).ToString()).i();
	}
	catch (UriFormatException ex)
	{
		throw yw.P(ex);
	}
}

private static void SetSamlCredentials(EvdeFen.Sql.IConnectionProperties properties, NamedValues settings)
{
	
	bool expired = AwsSignIn.P(properties);
	EvdeFen.Sql.ILogger logger = properties.Connection().GetLogger();
	if (expired)
	{
		yuC.u(properties, settings);
		yuQ samlProvider = yuC.y(properties);
		string samlResponse = null;
		if (samlProvider == yuQ.INGRESS)
		{
			samlResponse = new yuG(properties).Vl(null);
		}
		else
		{
			if (samlProvider == yuQ.OKTA)
			{
				samlResponse = new yuA(properties, "urn:amazon:webservices").Vl(null);
			}
			else
			{
				if (samlProvider == yuQ.CENTRIFY)
				{
					yCQ.u(properties, settings, null, null);
					samlResponse = TextUtil.aT(settings.po("Token"), settings.po("OAuthAccessToken"));
				}
				else
				{
					if (samlProvider == yuQ.CLAIMSPLUS)
					{
						samlResponse = new yux(properties, properties.GetConnectionProperty("SSOExchangeUrl")).Vl(null);
					}
				}
			}
		}
		if (!TextUtil.jY(samlResponse))
		{
			settings.sY("", samlResponse);
			if (TextUtil.jY(settings.po("RoleARN")) || TextUtil.jY(settings.po("PrincipalARN")))
			{
				if (logger != null)
				{
					logger.Log(5, xz.j, "The AWSPrincipalARN or AWSRoleARN connection property is empty. Trying to extract them from the SAML response.");
				}
				string xml = TextUtil.hB(samlResponse);
				QMz<string[]> arns = AwsSignIn.ParseArns(xml);
				if (arns.H() == 1)
				{
					settings.sY("RoleARN", arns.d(0)[0]);
					settings.sY("PrincipalARN", arns.d(0)[1]);
				}
				else
				{
					if (logger != null)
					{
						logger.Log(5, xz.j, "Found more than one RoleARN/PrincipalARN pair in the SAML response. Please set AWSPrincipalARN and AWSRoleARN manually.");
					}
					throw yw.N(new EvdeFen.Sql.ErrorRecord("Found more than one RoleARN/PrincipalARN pair in the SAML response. Please set AWSPrincipalARN and AWSRoleARN manually."));
				}
			}
			AwsCredentialProvider provider;
			if (properties.GetConnectionPropertyAsBoolean("UseLakeFormation", false))
			{
				provider = new yPw();
			}
			else
			{
				provider = new yPV();
			}
			provider.sW(properties.Connection(), settings);
			if (!TextUtil.jY(provider.x()))
			{
				properties.SetConnectionProperty("_accesskey", provider.y());
				properties.SetConnectionProperty("_secretkey", provider.L());
				properties.SetConnectionProperty("_sessiontoken", provider.x());
				properties.SetConnectionProperty("_expires", provider.w());
			}
			else
			{
				throw ywn.sW("Unable to retrieve temporary credentials with Role: [{0}].", new object[]{
					settings.po("RoleARN")
				});
			}
		}
		else
		{
			throw ywn.sW("Unable to retrieve the SAML response from the {0} identity provider.", new object[]{
				yuC.i(samlProvider)
			});
		}
	}
	settings.sY("AccessKey", properties.GetConnectionProperty("_accesskey"));
	settings.sY("SecretKey", properties.GetConnectionProperty("_secretkey"));
	settings.sY("SecurityToken", properties.GetConnectionProperty("_sessiontoken"));
}

/// <summary>Checks the expire time of the access key.</summary>
/// <param name="props">Connection properties obtained from the connection object.</param>
/// <returns>FALSE if the credentails don't have to be retrieved again, otherwise TRUE</returns>
public static bool P(EvdeFen.Sql.IConnectionProperties props)
{
	
	bool result = AwsSignIn.IsExpired(props, "yyyy-MM-dd'T'HH:mm:ssZ");
	return result;
}

/// <summary>Compares the stored expiry time with the current time.</summary>
/// <param name="props">Connection properties holding the expiry time.</param>
/// <param name="format">Date Format.</param>
/// <returns>Returns false if there's more than 2 minutes difference, otherwise true.</returns>
private static bool IsExpired(EvdeFen.Sql.IConnectionProperties props, string format)
{
	
	bool expired;
	if (TextUtil.jY(props.GetConnectionProperty("_expires")))
	{
		expired = true;
	}
	else
	{
		Ln expiresOn = Ln.a(props.GetConnectionProperty("_expires"), format);
		Ln now = Ln.g();
		expired = expiresOn.jn() - now.jn() < 120L;
	}
	return expired;
}

/// <summary>Parses an xml for Arns.</summary>
/// <param name="xml">XML to parse.</param>
/// <returns>Returns list of string[] with length of 2. Index 0 is Role Arn, 1 is Provider Arn.</returns>
private static QMz<string[]> ParseArns(string xml)
{
	
	QMz<string[]> arns = new QMz<string[]>();
	xQT parser = new xQT(null);
	parser.jO(xml);
	string root = null;
	foreach (string path in new string[]{
		"/samlp:Response",
		"/saml2p:Response"
	})
	{
		if (parser.jN(path))
		{
			root = path;
			break;
		}
	}
	if (TextUtil.jY(root))
	{
		throw yw.N(new EvdeFen.Sql.ErrorRecord("Getting Arn is failed. The XPath is not found."));
	}
	parser.jH(root + "/Assertion/AttributeStatement");
	int statementCount = parser.i();
	bool found = false;
	int statement;
	for (statement = 0; statement < statementCount; statement++)
	{
		parser.jH(new StringBuilder().Append(root).Append("/Assertion/AttributeStatement/[").Append(statement + 1).Append("]").ToString());
		int attributeCount = parser.v();
		for (int attribute = 0; attribute < attributeCount; attribute++)
		{
			if (TextUtil.au("Name", parser.i(attribute)) && TextUtil.au("https://aws.amazon.com/SAML/Attributes/Role", parser.jP(attribute)))
			{
				found = true;
				break;
			}
		}
		if (found)
		{
			break;
		}
	}
	if (!found)
	{
		throw yw.N(new EvdeFen.Sql.ErrorRecord("Getting Arn failed. The Arn Attribute was not found."));
	}
	parser.jH(new StringBuilder().Append(root).Append("/Assertion/AttributeStatement/[").Append(statement + 1).Append("]").ToString());
	int valueCount = parser.i();
	for (int value = 0; value < valueCount; value++)
	{
		parser.jH(new StringBuilder().Append(root).Append("/Assertion/AttributeStatement/[").Append(statement + 1).Append("]/[").Append(value + 1).Append("]").ToString());
		string text = parser.WF();
		string[] parts = TextUtil.JT(text, ",");
		if (parts == null || parts.Length != 2)
		{
			throw yw.N(new EvdeFen.Sql.ErrorRecord(new StringBuilder().Append("Getting Arn failed. The Arn format is incorrect. arns:").Append(text).ToString()));
		}
		string[] pair = null;
		if (parts[0].Contains(":role") && parts[1].Contains(":saml-provider"))
		{
			pair = parts;
		}
		else
		{
			if (parts[1].Contains(":role") && parts[0].Contains(":saml-provider"))
			{
				pair = new string[]{
					parts[1],
					parts[0]
				};
			}
		}
		if (pair != null)
		{
			arns.Add(pair);
		}
	}
	return arns;
}

/// <summary>Sets the temporary AWS credentials on the connection properties based on the values retrieved from AWS Cognito.</summary>
/// <param name="connectionProperties">Connection properties obtained from the connection objects.</param>
private static void SetCognitoCredentials(EvdeFen.Sql.IConnectionProperties connectionProperties)
{
	
	bool expired = AwsSignIn.IsExpired(connectionProperties, "UNIX");
	if (expired)
	{
		lock (AwsSignIn.credentialsLock)
		{
			if (AwsSignIn.IsExpired(connectionProperties, "UNIX"))
			{
				AwsCognitoSignIn cognito = new AwsCognitoSignIn(connectionProperties);
				cognito.M();
				if (!TextUtil.jY(cognito.N()))
				{
					connectionProperties.SetConnectionProperty("_accesskey", cognito.v());
					connectionProperties.SetConnectionProperty("_secretkey", cognito.e());
					connectionProperties.SetConnectionProperty("_sessiontoken", cognito.N());
					connectionProperties.SetConnectionProperty("_expires", cognito.q());
				}
				else
				{
					throw ywn.sW("Unable to retrieve the temporary AWS credentials from AWS Cognito.");
				}
			}
		}
	}
}

public AwsSignIn()
{
	
}
}}
