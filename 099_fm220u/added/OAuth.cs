namespace fm220u {
	/// <summary>
	/// The OAuth settings of a run (XS reads them from its input: OAuthClientId, CallbackURL, Scope, State and the
	/// authorization address, OAuthAuthorizationURL) and the values of the service's token answer (OP).
	/// </summary>
	internal sealed class NUo {
		internal const string DefaultAuthorizationUrl = "https://api.surveymonkey.com/oauth/authorize";

		internal string AuthorizationUrl;
		internal string ClientId;
		internal string CallbackUrl;
		internal string Scope;
		internal string State;
		private readonly ULM answer = new ULM();

		public static NUo XS(UVi context) {
			NUo settings = new NUo();
			settings.AuthorizationUrl = MP.BN(context.ja("OAuthAuthorizationURL"), DefaultAuthorizationUrl);
			settings.ClientId = context.ja("OAuthClientId");
			settings.CallbackUrl = context.ja("CallbackURL");
			settings.Scope = context.ja("Scope");
			settings.State = context.ja("State");
			return settings;
		}

		public ULM OP() {
			return answer;
		}
	}

	/// <summary>The OAuth requests: Q gives the authorization address for the settings (values escaped when escape).</summary>
	internal static class NUE {
		public static string Q(NUo settings, UVi context, bool escape) {
			ULj url = new ULj(settings.AuthorizationUrl);
			url.vR(settings.AuthorizationUrl.Contains("?") ? "&" : "?").vR("response_type=code");
			Add(url, "client_id", settings.ClientId, escape);
			Add(url, "redirect_uri", settings.CallbackUrl, escape);
			Add(url, "scope", settings.Scope, escape);
			Add(url, "state", settings.State, escape);
			return url.ToString();
		}

		private static void Add(ULj url, string name, string value, bool escape) {
			if(!MP.bU(value)) {
				url.vR("&").vR(name).vR("=").vR(escape ? System.Uri.EscapeDataString(value) : value);
			}
		}
	}

	/// <summary>
	/// What a provider does with the service's token answer: Hg keeps its token as the run's OAuthAccessToken
	/// (and its refresh token and lifetime when given), Hw first tidies the answer (nothing here).
	/// </summary>
	internal abstract class NRT {
		public virtual void Hg(UVi context, NUo settings) {
			context.FM("OAuthAccessToken", (string)settings.OP().f("access_token"));
			if(settings.OP().f("refresh_token") != null) {
				context.FM("OAuthRefreshToken", (string)settings.OP().f("refresh_token"));
			}
			if(settings.OP().f("expires_in") != null) {
				context.FM("OAuthExpiresIn", (string)settings.OP().f("expires_in"));
			}
		}

		public virtual void Hw(UVi context, NUo settings) {
		}
	}
}
