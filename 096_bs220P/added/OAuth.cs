// The part's OAuth 2.0 client (OAuthExchangeSettings: the settings of one exchange; OAuthFlow: the authorization address and the token
// exchange) and its errors.
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace bs220P {
	/// <summary>A driver error with a code (the HTTP status of an answer, or "500").</summary>
	internal class ProviderException : Exception {
		public readonly string Code;
		public ProviderException(string code, string message) : base(message) { Code = code; }
		public string H() { return Message; }
	}

	/// <summary>An error of a row store operation.</summary>
	internal partial class BU : Exception {
		public BU(string message) : base(message) { }
	}

	/// <summary>The OAuth errors: a ProviderException with the message formatted.</summary>
	internal partial class KYR {
		public static ProviderException B(string code, string message, params object[] args) { return OAuthMessageSource.p(code, message, args); }
	}

	/// <summary>Hashes: M(algorithm name, data).</summary>
	internal partial class WI {
		public static byte[] M(string algorithm, byte[] data) {
			using (HashAlgorithm hash = HashAlgorithm.Create(algorithm.Replace("-", ""))) {
				return hash.ComputeHash(data);
			}
		}
	}

	/// <summary>
	/// The settings of one OAuth exchange, read from the operation's settings (nt): the client, the addresses, the
	/// grant (wC; the authorization code R or refresh token nn), the request's extra parameters (Eg) and, after the
	/// exchange, the answer's parameters (Ey, and Eg too) with the tokens (a, DO) and their lifetime (Dn). The JWT and PKCE
	/// getters read the settings of those names.
	/// </summary>
	internal partial class OAuthExchangeSettings {
		private readonly OperationContext context;
		private readonly CxL request = new CxL();
		private readonly CxL answer = new CxL();
		private readonly ArrayList options = new ArrayList();
		private string grant = "authorization_code";
		private string verifier;
		private string refreshToken;
		private string authorizeUrl;

		private OAuthExchangeSettings(OperationContext context) {
			this.context = context;
			authorizeUrl = context.Pt("authorize_url");
			refreshToken = context.Pt("oauthrefreshtoken");
		}

		public static OAuthExchangeSettings nt(OperationContext context) { return new OAuthExchangeSettings(context); }

		public void wZ(string text) { }
		public void nK(string text) { }
		public void R(string verifier) { this.verifier = verifier; }
		public void nw(string option) { options.Add(option); }
		public void H(string version) { }
		public void g(string url) { authorizeUrl = url; }
		public void wC(string grant) { this.grant = WK.hf(grant, "refresh") ? "refresh_token" : grant; }
		public void nn(string refreshToken) { this.refreshToken = refreshToken; }

		public CxL Eg() { return request; }
		public CxL Ey() { return answer; }
		public OperationContext Uq() { return context; }

		public string a() { return (string)answer.B("access_token"); }
		public string O() { return a(); }
		public string DO() { return (string)answer.B("refresh_token"); }
		public int Dn() { return WK.hP((string)answer.B("expires_in"), 0); }

		/// <summary>The address a failed refresh reads the service's message from (the token address).</summary>
		public string En() { return TokenUrl; }

		// PKCE: the code challenge method (1: S256) and the code verifier.
		public int Ei() { return WK.hf(context.Pt("OAuthPKCEChallengeMethod"), "S256") ? 1 : 0; }
		public string EU() { return context.Pt("OAuthPKCEVerifier"); }

		// JWT: the certificate store and the assertion's header and claims.
		public int DS() { return WK.hP(context.Pt("OAuthJWTCertType"), 0); }
		public string EZ() { return context.Pt("OAuthJWTCert"); }
		public string DE() { return context.Pt("OAuthJWTCertSubject"); }
		public string DD() { return context.Pt("OAuthJWTCertPassword"); }
		public string Ea() { return WK.ha(context.Pt("OAuthJWTAlgorithm"), "RS256"); }
		public CxL EM() { return Pairs(context.Pt("OAuthJWTHeaders")); }
		public int Eb() { return WK.hP(context.Pt("OAuthJWTValidityTime"), 3600); }
		public string El() { return context.Pt("OAuthJWTIssuer"); }
		public string Et() { return context.Pt("OAuthJWTScope"); }
		public string Er() { return context.Pt("OAuthJWTAudience"); }
		public string EV() { return context.Pt("OAuthJWTSubject"); }
		public CxL EK() { return Pairs(context.Pt("OAuthJWTClaims")); }

		internal string TokenUrl { get { return context.Pt("access_token_url"); } }
		internal string AuthorizeUrl { get { return authorizeUrl; } }
		internal string Grant { get { return grant; } }
		internal string Verifier { get { return verifier; } }
		internal string RefreshToken { get { return refreshToken; } }
		internal bool Has(string option) { return options.Contains(option); }

		// "name=value,name=value" as a map.
		private static CxL Pairs(string text) {
			CxL map = new CxL();
			foreach (string pair in WK.yt(text, true, ",")) {
				int equals = pair.IndexOf('=');
				if (equals > 0) {
					map.B(pair.Substring(0, equals).Trim(), pair.Substring(equals + 1).Trim());
				}
			}
			return map;
		}
	}

	/// <summary>The OAuth steps: g gives the authorization address, R exchanges the grant for tokens.</summary>
	internal partial class OAuthFlow {
		/// <summary>The authorization address: the client, the callback and the request's parameters.</summary>
		public static string g(OAuthExchangeSettings settings, OperationContext context, bool encode) {
			StringBuilder url = new StringBuilder(settings.AuthorizeUrl);
			url.Append(settings.AuthorizeUrl.IndexOf('?') < 0 ? "?" : "&").Append("client_id=").Append(WK.hV(context.Pt("client_id")));
			if (settings.Eg().B("response_type") == null) {
				url.Append("&response_type=code");
			}
			foreach (DictionaryEntry parameter in settings.Eg()) {
				url.Append("&").Append(parameter.Key).Append("=").Append(WK.hV((string)parameter.Value));
			}
			return url.ToString();
		}

		/// <summary>
		/// Exchanges the grant at the token address (mode 0; mode 1 would open a browser and wait for the callback, which
		/// this driver can not do); the answer's parameters go to Ey. The service's refusal is a ProviderException with its message.
		/// </summary>
		public static void R(OAuthExchangeSettings settings, OperationContext context, bool post, int mode) {
			if (mode != 0 && WK.hq(settings.Verifier) && settings.Grant == "authorization_code") {
				throw OAuthMessageSource.p("500", "Unable to launch a browser to complete the OAuth process. Please see documentation for using Headless OAuth.");
			}
			string code = settings.Grant == "refresh_token" ? settings.RefreshToken : settings.Verifier;
			StringBuilder body = new StringBuilder("grant_type=" + WK.hV(settings.Grant));
			body.Append(settings.Grant == "refresh_token" ? "&refresh_token=" : "&code=").Append(WK.hV(code));
			body.Append("&client_id=").Append(WK.hV(context.Pt("client_id")));
			if (settings.Has("shouldEncryptSecret")) {
				// The service takes the secret as the SHA-256 hash of "secret|code" (hex).
				body.Append("&hash=").Append(BitConverter.ToString(WI.M("SHA-256", Encoding.UTF8.GetBytes(context.Pt("client_secret") + "|" + code))).Replace("-", "").ToLowerInvariant());
			} else {
				body.Append("&client_secret=").Append(WK.hV(context.Pt("client_secret")));
			}
			foreach (DictionaryEntry parameter in settings.Eg()) {
				body.Append("&").Append(parameter.Key).Append("=").Append(WK.hV((string)parameter.Value));
			}
			Record request = new Record();
			request.tP("url", settings.TokenUrl);
			RequestSettings http = new RequestSettings(request);
			http.Rp("application/x-www-form-urlencoded");
			HttpExchange exchange = new HttpExchange(http);
			exchange.j(body.ToString());
			string text;
			try {
				text = exchange.Send("POST");
			} catch (ProviderException) {
				Read(settings, Encoding.UTF8.GetString(exchange.Answer));
				throw;
			}
			Read(settings, text);
		}

		private static void Read(OAuthExchangeSettings settings, string text) {
			JObject answer;
			try {
				answer = JsonRowReader.Parse(text) as JObject;
			} catch (Newtonsoft.Json.JsonException) {
				return;
			}
			if (answer != null) {
				// The answer's parameters are read from both maps (Ey, and Eg as the exchange's parameters now).
				foreach (JProperty property in answer.Properties()) {
					string value = property.Value is JValue ? JsonRowReader.Text((JValue)property.Value) : property.Value.ToString();
					settings.Ey().B(property.Name, value);
					settings.Eg().B(property.Name, value);
				}
			}
		}
	}
}
