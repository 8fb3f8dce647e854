namespace fm220u {
	/// <summary>
	/// The OAuth settings of a run (XS reads them from its input: OAuthClientId, CallbackURL, Scope, State and the
	/// authorization address, OAuthAuthorizationURL) and the values of the service's token answer (OP).
	/// </summary>
	internal sealed class OAuthSettings {
		internal const string DefaultAuthorizationUrl = "https://api.surveymonkey.com/oauth/authorize";

		internal string AuthorizationUrl;
		internal string ClientId;
		internal string CallbackUrl;
		internal string Scope;
		internal string State;
		private readonly NameMap answer = new NameMap();

		public static OAuthSettings XS(OperationContext context) {
			OAuthSettings settings = new OAuthSettings();
			settings.AuthorizationUrl = MP.BN(context.ja("OAuthAuthorizationURL"), DefaultAuthorizationUrl);
			settings.ClientId = context.ja("OAuthClientId");
			settings.CallbackUrl = context.ja("CallbackURL");
			settings.Scope = context.ja("Scope");
			settings.State = context.ja("State");
			return settings;
		}

		public NameMap OP() {
			return answer;
		}
	}

	/// <summary>The OAuth requests: Q gives the authorization address for the settings (values escaped when escape).</summary>
	internal static class OAuthRequests {
		public static string Q(OAuthSettings settings, OperationContext context, bool escape) {
			TextBuilder url = new TextBuilder(settings.AuthorizationUrl);
			url.vR(settings.AuthorizationUrl.Contains("?") ? "&" : "?").vR("response_type=code");
			Add(url, "client_id", settings.ClientId, escape);
			Add(url, "redirect_uri", settings.CallbackUrl, escape);
			Add(url, "scope", settings.Scope, escape);
			Add(url, "state", settings.State, escape);
			return url.ToString();
		}

		private static void Add(TextBuilder url, string name, string value, bool escape) {
			if(!MP.bU(value)) {
				url.vR("&").vR(name).vR("=").vR(escape ? System.Uri.EscapeDataString(value) : value);
			}
		}
	}

	/// <summary>
	/// What a provider does with the service's token answer: Hg keeps its token as the run's OAuthAccessToken
	/// (and its refresh token and lifetime when given), Hw first tidies the answer (nothing here).
	/// </summary>
	internal abstract class OAuthTokenHandler {
		public virtual void Hg(OperationContext context, OAuthSettings settings) {
			context.FM("OAuthAccessToken", (string)settings.OP().f("access_token"));
			if(settings.OP().f("refresh_token") != null) {
				context.FM("OAuthRefreshToken", (string)settings.OP().f("refresh_token"));
			}
			if(settings.OP().f("expires_in") != null) {
				context.FM("OAuthExpiresIn", (string)settings.OP().f("expires_in"));
			}
		}

		public virtual void Hw(OperationContext context, OAuthSettings settings) {
		}
	}
}
