/*
 * Static helpers that fill OAuth settings from connection properties. v sets up version 1.0 tokens
 * and G sets up version 2.0 tokens. Both then call E, which resolves the client credentials,
 * scope, browser command, callback URL and auth scheme. E ends by calling s, which copies the JWT
 * and certificate options. Every step writes into the same settings object, so later writes
 * replace earlier keys.
 */
using System;
using System.Data;
using System.Text;
using EvdeFen.Sql;

namespace ft220W
{
	internal class EaY
	{
		/// <summary>
		/// Default callback URL, used as EaX's initial a and applied in E when neither the settings
		/// nor the connection give one.
		/// </summary>
		public static string O = "http://localhost:33333";

		public static void v(IDataConnection connection, ENI settings, string encryptedClientId, string encryptedClientSecret, string defaultCallbackUrl)
		{
			settings.Tf("version", "1.0");
			// Each token falls back to its _persist_ connection property when the plain one is
			// empty. Both keys are written even if both sources are empty.
			string tokenSecret = connection.GetConnectionProperty("oauthaccesstokensecret");
			if (oCm.Ah(tokenSecret))
			{
				tokenSecret = connection.GetConnectionProperty("_persist_oauthaccesstokensecret");
			}
			settings.Tf("token_secret", tokenSecret);
			string token = connection.GetConnectionProperty("oauthaccesstoken");
			if (oCm.Ah(token))
			{
				token = connection.GetConnectionProperty("_persist_oauthaccesstoken");
			}
			settings.Tf("token", token);
			E(connection, settings, encryptedClientId, encryptedClientSecret, defaultCallbackUrl);
		}

		public static void G(IDataConnection connection, ENI settings, string encryptedClientId, string encryptedClientSecret, string defaultCallbackUrl)
		{
			// A non-empty settings value takes precedence over the connection property. When both
			// are empty, no token or refresh_token key is written.
			if (!oCm.Ah(settings.hr("OAuthAccessToken")))
			{
				settings.Tf("token", settings.hr("OAuthAccessToken"));
			}
			else if (!oCm.Ah(connection.GetConnectionProperty("OAuthAccessToken")))
			{
				settings.Tf("token", connection.GetConnectionProperty("OAuthAccessToken"));
			}
			if (!oCm.Ah(settings.hr("OAuthRefreshToken")))
			{
				settings.Tf("refresh_token", settings.hr("OAuthRefreshToken"));
			}
			else if (!oCm.Ah(connection.GetConnectionProperty("OAuthRefreshToken")))
			{
				settings.Tf("refresh_token", connection.GetConnectionProperty("OAuthRefreshToken"));
			}
			settings.Tf("version", "2.0");
			E(connection, settings, encryptedClientId, encryptedClientSecret, defaultCallbackUrl);
		}

		public static void E(IDataConnection connection, ENI settings, string encryptedClientId, string encryptedClientSecret, string defaultCallbackUrl)
		{
			byte[] key = Encoding.ASCII.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
			string clientId = "";
			string clientSecret = "";
			// The secret is decrypted only when an encrypted client id is also given. Any
			// decryption failure becomes an ENT carrying the message from oCm.qR.
			if (!oCm.Ah(encryptedClientId))
			{
				try
				{
					clientId = oCm.qn(opI.Q(oCm.qn(key), encryptedClientId));
					if (!oCm.Ah(encryptedClientSecret))
					{
						clientSecret = oCm.qn(opI.Q(oCm.qn(key), encryptedClientSecret));
					}
				}
				catch (Exception ex)
				{
					throw new ENT("", oCm.qR(ex));
				}
			}
			// Scope is copied from the connection only when the settings have none of their own.
			if (oCm.Ah(settings.hr("scope")) && !oCm.Ah(connection.GetConnectionProperty("scope")))
			{
				settings.Tf("scope", connection.GetConnectionProperty("scope"));
			}
			if (!oCm.Ah(connection.GetConnectionProperty("OAuthLaunchBrowserCmd")))
			{
				settings.Tf("launch_browser_cmd", connection.GetConnectionProperty("OAuthLaunchBrowserCmd"));
			}
			// Callback precedence is settings CallbackUrl, then connection CallbackUrl, then the
			// defaultCallbackUrl argument.
			if (!oCm.Ah(settings.hr("CallbackUrl")))
			{
				settings.Tf("callback_url", settings.hr("CallbackUrl"));
			}
			else if (!oCm.Ah(connection.GetConnectionProperty("CallbackUrl")))
			{
				settings.Tf("callback_url", connection.GetConnectionProperty("CallbackUrl"));
			}
			else
			{
				settings.Tf("callback_url", defaultCallbackUrl);
			}
			if (!oCm.Ah(connection.GetConnectionProperty("oauthclientid")))
			{
				settings.Tf("client_id", connection.GetConnectionProperty("oauthclientid"));
			}
			if (!oCm.Ah(connection.GetConnectionProperty("oauthclientsecret")))
			{
				settings.Tf("client_secret", connection.GetConnectionProperty("oauthclientsecret"));
			}
			// Only when both custom credentials are absent are the decrypted built-in ones used
			// and the built-in OAuth flag set. If only one custom value is given, only that one is
			// written.
			if (oCm.Ah(connection.GetConnectionProperty("oauthclientid")) && oCm.Ah(connection.GetConnectionProperty("oauthclientsecret")))
			{
				// CloudHub connections must bring their own OAuth app unless the settings ask for
				// UseEvdeFenCallback.
				if (oCm.VU(connection.GetConnectionProperty("EvdeFenApp"), "CloudHub") && !oCm.bH(settings.hr("UseEvdeFenCallback"), false))
				{
					throw new ENT("OAuthException", "Custom OAuth credentials must be specified.");
				}
				settings.Tf("client_id", clientId);
				settings.Tf("client_secret", clientSecret);
				settings.Tf("IsEvdeFenOAuth", "true");
				// The callback already chosen above is kept in "state", and callback_url is
				// replaced with the fixed relay address.
				if (oCm.bH(settings.hr("UseEvdeFenCallback"), false))
				{
					settings.Tf("state", settings.hr("callback_url"));
					settings.Tf("callback_url", "https://oauth.callback.example/oauth/");
				}
			}
			else if (oCm.VU(connection.GetConnectionProperty("EvdeFenApp"), "CloudHub"))
			{
				settings.Tf("IsEvdeFenOAuth", "true");
				settings.Tf("state", settings.hr("callback_url"));
				settings.Tf("callback_url", "https://oauth.callback.example/oauth/");
			}
			if (!oCm.Ah(connection.GetConnectionProperty("authscheme")))
			{
				settings.Tf("authscheme", connection.GetConnectionProperty("authscheme"));
			}
			s(connection, settings);
		}

		/// <summary>
		/// Copies each JWT and certificate connection property that is non-empty into its settings
		/// key. It then derives the two JWT flags from authscheme.
		/// </summary>
		public static void s(IDataConnection connection, ENI settings)
		{
			if (!oCm.Ah(connection.GetConnectionProperty("oauthusejwt")))
			{
				settings.Tf("oauth_use_jwt", connection.GetConnectionProperty("oauthusejwt"));
			}
			if (!oCm.Ah(connection.GetConnectionProperty("OAuthJWTIssuer")))
			{
				settings.Tf("jwt_issuer", connection.GetConnectionProperty("OAuthJWTIssuer"));
			}
			if (!oCm.Ah(connection.GetConnectionProperty("OAuthJWTSubject")))
			{
				settings.Tf("jwt_subject", connection.GetConnectionProperty("OAuthJWTSubject"));
			}
			if (!oCm.Ah(connection.GetConnectionProperty("OAuthJWTValidityTime")))
			{
				settings.Tf("jwt_validity_time", connection.GetConnectionProperty("OAuthJWTValidityTime"));
			}
			if (!oCm.Ah(connection.GetConnectionProperty("OAuthJWTCertType")))
			{
				settings.Tf("jwt_cert_store_type", connection.GetConnectionProperty("OAuthJWTCertType"));
			}
			string certStore = connection.GetConnectionProperty("OAuthJWTCert");
			if (!oCm.Ah(certStore))
			{
				settings.Tf("jwt_cert_store", certStore);
			}
			string authScheme = connection.GetConnectionProperty("authscheme");
			// Example: authscheme "auto" with OAuthJWTCert set turns on both flags. "auto" without
			// a certificate leaves oauth_use_jwt as copied from oauthusejwt, if that property was
			// given.
			if (oCm.VU(authScheme, "OAuthJWT") || (oCm.VU(authScheme, "auto") && !oCm.Ah(certStore)))
			{
				settings.Tf("oauth_use_jwt", "true");
				settings.Tf("oauth_use_jwt_cert_store", "true");
			}
			else if (oCm.VU(authScheme, "AzureServicePrincipal") && !oCm.Ah(certStore))
			{
				settings.Tf("oauth_use_jwt_cert_store", "true");
			}
			if (!oCm.Ah(connection.GetConnectionProperty("OAuthJWTCertPassword")))
			{
				settings.Tf("jwt_cert_store_password", connection.GetConnectionProperty("OAuthJWTCertPassword"));
			}
			if (!oCm.Ah(connection.GetConnectionProperty("OAuthJWTCertSubject")))
			{
				settings.Tf("jwt_cert_subject", connection.GetConnectionProperty("OAuthJWTCertSubject"));
			}
		}
	}
}
