/*
 * Provides the shared instance B, which holds English-to-Japanese message translations. Y and p
 * pass B to DriverMessages to format a message or to build a ProviderException with a code. The
 * table is keyed by the exact English text, so a message passed to p or Y is translated only when
 * it matches a key character for character. r picks the translation only when the requested
 * language equals DriverMessages.b.
 */
using System;

namespace bs220P
{
	internal class OAuthMessageSource : MessageSourceBase
	{
		public static OAuthMessageSource B = new OAuthMessageSource();

		private Rzh<string, string> translations = null;

		protected internal OAuthMessageSource()
		{
			// "Invalid URL." and "Unable to set the oauth signature." are each added twice. Which
			// value is kept depends on how Rzh.n treats an existing key.
			translations = new Rzh<string, string>();
			translations.n("Timeout. Please try again.", "タイムアウトしました。再度試してください。");
			translations.n("The verifier property must be set before calling this method.", "このメソッドを呼び出す前にVerifierプロパティを設定する必要があります。");
			translations.n("Unknown signature method.", "不明な署名方法。");
			translations.n("Cryptographic packages not available, unable to compute HMAC.", "暗号パッケージは利用不可能です。HMACを計算できません。。");
			translations.n("oauth signature must be specified.", "oauth_signatureを指定する必要があります。");
			translations.n("Unable to set the oauth signature.", "oauth_signatureを設定できません。");
			translations.n("No access token URL specified.", "アクセストークンURLは指定されていません。");
			translations.n("No client Id specified in ClientId property.", "ClientIdプロパティにクライアントIDは指定されていません。");
			translations.n("No client secret specified in ClientSecret property.", "ClientSecretプロパティにクライアントコードは指定されていません。");
			translations.n("Invalid authorization grant type.", "無効な承認許可タイプ。");
			translations.n("RefreshToken is required to refresh the access token.", "アクセストークンを更新するにはRefreshTokenが必要です。");
			translations.n("No request token URL specified.", "リクエストトークンURLは指定されていません。");
			translations.n("No authorization URL specified.", "承認URLは指定されていません。");
			translations.n("No token specified in Token property.", "Tokenプロパティにトークンは指定されていません。");
			translations.n("Invalid URL.", "無効なURL。");
			translations.n("Invalid CallbackURL '{0}'. Protocol scheme must be specified.", "無効なCallbackURL '{0}'。プロトコルスキームを指定する必要があります。");
			translations.n("Unknown JWT signature algorithm.", "不明なJWT署名アルゴリズム。");
			translations.n("The OAuth JWT Issuer, OAuth JWT Scope, OAuth JWT Audience properties must be specified.", "OAuth JWT Issuer、OAuth JWT Scope、OAuth JWT Audienceプロパティを指定する必要があります。");
			translations.n("The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.", "OAuth JWT Store Path、OAuth JWT Store Password、OAuth JWT Scopeプロパティを指定する必要があります。");
			translations.n("Invalid URL.", "無効なURL。");
			translations.n("The RSA-SHA1 oauth signature must be specified.", "RSA-SHA1 oauth_signatureを指定する必要があります。");
			translations.n("Unable to set the oauth signature.", "OAuth署名を設定できません。");
			// These last entries map to English text, so these messages stay in English even when
			// a translation is requested.
			translations.n("No AuthorizationCode specified.", "No AuthorizationCode specified.");
			translations.n("Unable to launch a browser to complete the OAuth process. Please see documentation for using Headless OAuth.", "The DISPLAY environment is need for OAuth process.");
			translations.n("Invalid URL. URL: {0}", "Invalid URL. URL: {0}");
		}

		/// <summary>
		/// Returns the message unchanged unless the language matches DriverMessages.b and a non-empty
		/// translation exists, so unknown messages fall back to English. The language must not be
		/// null, since Equals is called on it.
		/// </summary>
		public string r(string language, string message)
		{
			string result = message;
			if (language.Equals(DriverMessages.b))
			{
				// A key with no entry falls through to the English message when U returns null or
				// empty, as judged by WK.hq.
				string translated = this.translations.U(message);
				if (!WK.hq(translated))
				{
					result = translated;
				}
			}
			return result;
		}

		public static string Y(string format, params object[] args)
		{
			return DriverMessages.B(B, format, args);
		}

		/// <summary>
		/// The code argument travels with the exception. JwtAssertionBuilder passes
		/// "OAuthException" with one of the table's English keys.
		/// </summary>
		public static ProviderException p(string code, string format, params object[] args)
		{
			ProviderException error = DriverMessages.X(B, code, format, args);
			return error;
		}
	}
}
