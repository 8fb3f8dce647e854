namespace rlo220g {
	/// <summary>
	/// GetOAuthAuthorizationURL: the address of Google's consent page for the OAuthClientId, CallbackURL, Scope,
	/// AccessType, Prompt and State given; gives it as URL.
	/// </summary>
	internal class OAuthAuthorizationUrlOperation : IOperation {
		public void fp(jlb context) {
			string url = "https://accounts.google.com/o/oauth2/auth?response_type=code&client_id=" + xa.hh(context.ya("OAuthClientId"))
				+ "&redirect_uri=" + xa.hh(context.ya("CallbackURL")) + "&scope=" + xa.hh(context.ya("Scope"));
			foreach(string name in new string[] { "AccessType", "Prompt", "State" }) {
				if(!xa.hw(context.ya(name))) {
					url += "&" + (name == "AccessType" ? "access_type" : name.ToLower()) + "=" + xa.hh(context.ya(name));
				}
			}
			Google.Write(context, "URL", url);
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>
	/// GetOAuthAccessToken: exchanges the Verifier (an authorization code) or the OAuthRefreshToken (grant_type
	/// REFRESH) for a token at Google's token address, with the OAuthClientId and OAuthClientSecret; gives
	/// OAuthAccessToken, OAuthRefreshToken and ExpiresIn.
	/// </summary>
	internal class OAuthAccessTokenOperation : IOperation {
		public void fp(jlb context) {
			bool refresh = xa.wp(context.ya("grant_type"), "REFRESH");
			string form = "client_id=" + xa.hh(context.ya("OAuthClientId")) + "&client_secret=" + xa.hh(context.ya("OAuthClientSecret"))
				+ (refresh ? "&grant_type=refresh_token&refresh_token=" + xa.hh(context.ya("OAuthRefreshToken"))
					: "&grant_type=authorization_code&code=" + xa.hh(context.ya("Verifier")) + "&redirect_uri=" + xa.hh(context.ya("CallbackURL")));
			jcx settings = new jcx();
			settings.qK("url", "https://oauth2.googleapis.com/token");
			settings.qK("requesttype", "POST");
			settings.qK("contenttype", "application/x-www-form-urlencoded");
			settings.qK("postdata", form);
			settings.qK("errorpath#", "/json/error_description");
			settings.qK("errorpath#", "/json/error");
			jcx token = context.qX(new JsonRequestOperation(), settings)[0];
			Google.Write(context, "OAuthAccessToken", token.yG("access_token"), "OAuthRefreshToken", token.yG("refresh_token"), "ExpiresIn", token.yG("expires_in"));
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>
	/// The settings of an OAuth JWT and of a PKCE sign-in (JwtBuilder, PkceBuilder): the signing algorithm (tS), extra header values
	/// (jZ), lifetime in seconds (to), issuer (jG), scope (tm), audience (tj), subject (jD), extra claims (jA), the
	/// context whose OAuthJWTIssuedAt/OAuthJWTExpiration replace the times (Kr), the certificate's store type, path,
	/// password and subject (tY, tB, tF, tA), the code challenge method (jw, 1 for S256) and the code verifier (jo).
	/// </summary>
	internal class JwtSettings {
		public string Algorithm = "RS256";
		public ObjectMap HeaderValues = new ObjectMap();
		public int Lifetime = 3600;
		public string Issuer;
		public string Scope;
		public string Audience;
		public string Subject;
		public ObjectMap Claims = new ObjectMap();
		public jlb Context;
		public int CertificateType;
		public string CertificatePath;
		public string CertificatePassword;
		public string CertificateSubject;
		public int ChallengeMethod;
		public string Verifier;

		public string tS() { return Algorithm; }
		public ObjectMap jZ() { return HeaderValues; }
		public int to() { return Lifetime; }
		public string jG() { return Issuer; }
		public string tm() { return Scope; }
		public string tj() { return Audience; }
		public string jD() { return Subject; }
		public ObjectMap jA() { return Claims; }
		public jlb Kr() { return Context; }
		public int tY() { return CertificateType; }
		public string tB() { return CertificatePath; }
		public string tF() { return CertificatePassword; }
		public string tA() { return CertificateSubject; }
		public int jw() { return ChallengeMethod; }
		public string jo() { return Verifier; }
	}
}
