/*
 * Fills gaps in a connection's settings from a source object: the result of hl("_connection") on
 * the ENB that context.aV returns for "language.service". For each listed OAuth key, the source
 * value goes to connection.Tf only when oCm.Ah holds for the connection's value and not for the
 * source's, so the connection's own value wins whenever Ah does not hold for it. The OAuthParams
 * list, the grant type and the password-grant user keys get extra handling, and oCm.Iq receives
 * both objects last. Nothing happens when hl returns null.
 */
using EvdeFen.Sql;
using System;
namespace ft220W
{
	internal class Ega
	{
		/// <summary>
		/// Egz.hV calls this right after oCm.Rl and before its validation, so keys set here go
		/// through the same checks and defaults as the caller's own.
		/// </summary>
		public static void i(ENQ context, ENI connection)
		{
			ENI source = ((ENB)context.aV("language.service")).hl("_connection");
			if (source != null)
			{
				// connectionobject goes to Tf with no Ah check, unlike every key below.
				connection.Tf("connectionobject", source.hr("connectionobject"));
				// OAuthVersion is the one key with a fallback: when Ah holds for both the
				// connection's and the source's value, "1.0" is used instead.
				if (oCm.Ah(connection.hr("OAuthVersion")) && !oCm.Ah(source.hr("OAuthVersion")))
				{
					connection.Tf("OAuthVersion", source.hr("OAuthVersion"));
				}
				else if (oCm.Ah(connection.hr("OAuthVersion")))
				{
					connection.Tf("OAuthVersion", "1.0");
				}
				if (oCm.Ah(connection.hr("OAuthAccessToken")) && !oCm.Ah(source.hr("OAuthAccessToken")))
				{
					connection.Tf("OAuthAccessToken", source.hr("OAuthAccessToken"));
				}
				if (oCm.Ah(connection.hr("OAuthRefreshToken")) && !oCm.Ah(source.hr("OAuthRefreshToken")))
				{
					connection.Tf("OAuthRefreshToken", source.hr("OAuthRefreshToken"));
				}
				if (oCm.Ah(connection.hr("OAuthAccessTokenSecret")) && !oCm.Ah(source.hr("OAuthAccessTokenSecret")))
				{
					connection.Tf("OAuthAccessTokenSecret", source.hr("OAuthAccessTokenSecret"));
				}
				if (oCm.Ah(connection.hr("OAuthClientId")) && !oCm.Ah(source.hr("OAuthClientId")))
				{
					connection.Tf("OAuthClientId", source.hr("OAuthClientId"));
				}
				if (oCm.Ah(connection.hr("OAuthClientSecret")) && !oCm.Ah(source.hr("OAuthClientSecret")))
				{
					connection.Tf("OAuthClientSecret", source.hr("OAuthClientSecret"));
				}
				if (oCm.Ah(connection.hr("CallbackUrl")) && !oCm.Ah(source.hr("CallbackUrl")))
				{
					connection.Tf("CallbackUrl", source.hr("CallbackUrl"));
				}
				// Source and connection keys differ here: the source's OAuthIncludeCallbackURL
				// feeds the connection's IncludeCallbackURL, as OAuthGrantType, User, Password and
				// OAuthOptions below feed GrantType, user, password and otheroptions.
				if (oCm.Ah(connection.hr("IncludeCallbackURL")) && !oCm.Ah(source.hr("OAuthIncludeCallbackURL")))
				{
					connection.Tf("IncludeCallbackURL", source.hr("OAuthIncludeCallbackURL"));
				}
				if (oCm.Ah(connection.hr("OAuthAuthorizationUrl")) && !oCm.Ah(source.hr("OAuthAuthorizationUrl")))
				{
					connection.Tf("OAuthAuthorizationUrl", source.hr("OAuthAuthorizationUrl"));
				}
				if (oCm.Ah(connection.hr("OAuthAccessTokenUrl")) && !oCm.Ah(source.hr("OAuthAccessTokenUrl")))
				{
					connection.Tf("OAuthAccessTokenUrl", source.hr("OAuthAccessTokenUrl"));
				}
				if (oCm.Ah(connection.hr("OAuthRefreshTokenUrl")) && !oCm.Ah(source.hr("OAuthRefreshTokenUrl")))
				{
					connection.Tf("OAuthRefreshTokenUrl", source.hr("OAuthRefreshTokenUrl"));
				}
				if (oCm.Ah(connection.hr("OAuthRequestTokenUrl")) && !oCm.Ah(source.hr("OAuthRequestTokenUrl")))
				{
					connection.Tf("OAuthRequestTokenUrl", source.hr("OAuthRequestTokenUrl"));
				}
				if (oCm.Ah(connection.hr("OAuthJWTAudience")) && !oCm.Ah(source.hr("OAuthJWTAudience")))
				{
					connection.Tf("OAuthJWTAudience", source.hr("OAuthJWTAudience"));
				}
				if (oCm.Ah(connection.hr("OAuthJWTIssuer")) && !oCm.Ah(source.hr("OAuthJWTIssuer")))
				{
					connection.Tf("OAuthJWTIssuer", source.hr("OAuthJWTIssuer"));
				}
				if (oCm.Ah(connection.hr("OAuthJWTSubject")) && !oCm.Ah(source.hr("OAuthJWTSubject")))
				{
					connection.Tf("OAuthJWTSubject", source.hr("OAuthJWTSubject"));
				}
				if (oCm.Ah(connection.hr("OAuthJWTValidityTime")) && !oCm.Ah(source.hr("OAuthJWTValidityTime")))
				{
					connection.Tf("OAuthJWTValidityTime", source.hr("OAuthJWTValidityTime"));
				}
				if (oCm.Ah(connection.hr("OAuthJWTCert")) && !oCm.Ah(source.hr("OAuthJWTCert")))
				{
					connection.Tf("OAuthJWTCert", source.hr("OAuthJWTCert"));
				}
				if (oCm.Ah(connection.hr("OAuthJWTCertType")) && !oCm.Ah(source.hr("OAuthJWTCertType")))
				{
					connection.Tf("OAuthJWTCertType", source.hr("OAuthJWTCertType"));
				}
				if (oCm.Ah(connection.hr("OAuthJWTCertPassword")) && !oCm.Ah(source.hr("OAuthJWTCertPassword")))
				{
					connection.Tf("OAuthJWTCertPassword", source.hr("OAuthJWTCertPassword"));
				}
				if (oCm.Ah(connection.hr("OAuthJWTCertSubject")) && !oCm.Ah(source.hr("OAuthJWTCertSubject")))
				{
					connection.Tf("OAuthJWTCertSubject", source.hr("OAuthJWTCertSubject"));
				}
				if (oCm.Ah(connection.hr("Scope")) && !oCm.Ah(source.hr("Scope")))
				{
					connection.Tf("Scope", source.hr("Scope"));
				}
				if (!oCm.Ah(source.hr("OAuthParams")))
				{
					// OAuthParams is split on commas into name=value pairs, each offered to the
					// connection as OAuthParam:name, and only when Ah holds for that key on the
					// connection.
					string[] pairs = oCm.VE(source.hr("OAuthParams"), ",");
					for (int i = 0; i < pairs.Length; i++)
					{
						// A pair with no '=' or with '=' as its last character throws ENT; for
						// "scope=read" IndexOf is 5 and Length-1 is 9, so it passes with the name
						// over positions 0 to 5 and the value from 6 to 10, while "scope=" has
						// IndexOf 5 equal to Length-1 and throws.
						if (pairs[i].IndexOf("=") == -1 || pairs[i].IndexOf("=") == pairs[i].Length - 1)
						{
							throw new ENT("OAuthConnection", "Invalid OAuth parameter. Use the syntax paramname=value.");
						}
						string pair = pairs[i];
						string name = dEU.L(pair, 0, pairs[i].IndexOf("="));
						string value = dEU.L(pair, pairs[i].IndexOf("=") + 1, pairs[i].Length);
						if (oCm.Ah(connection.hr("OAuthParam:" + name)))
						{
							connection.Tf("OAuthParam:" + name, value);
						}
					}
				}
				// Only a grant type taken from the source's OAuthGrantType is upper-cased; a value
				// already on the connection is kept as it is, and the variable holds whichever is
				// used for the PASSWORD test.
				string grantType = connection.hr("GrantType");
				if (oCm.Ah(grantType) && !oCm.Ah(source.hr("OAuthGrantType")))
				{
					grantType = source.hr("OAuthGrantType").ToUpper();
					connection.Tf("GrantType", grantType);
				}
				// user and password are looked at only when the grant type passes dEU.R against
				// "PASSWORD"; for other grant types the source never feeds them.
				if (!oCm.Ah(grantType) && dEU.R(grantType, "PASSWORD"))
				{
					if (oCm.Ah(connection.hr("user")) && !oCm.Ah(source.hr("User")))
					{
						connection.Tf("user", source.hr("User"));
					}
					if (oCm.Ah(connection.hr("password")) && !oCm.Ah(source.hr("Password")))
					{
						connection.Tf("password", source.hr("Password"));
					}
				}
				if (oCm.Ah(connection.hr("otheroptions")) && !oCm.Ah(source.hr("OAuthOptions")))
				{
					connection.Tf("otheroptions", source.hr("OAuthOptions"));
				}
				oCm.Iq(connection, source);
			}
		}
	}
}
