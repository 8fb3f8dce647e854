using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace App.Data {
	/// <summary>Puts a connection's OAuth settings into a request's values: its client and the access token it was given.</summary>
	internal static class iAb {
		public static void P(NativeDataConnection connection, ConnectionInfo state, object reserved1, object reserved2) {
			state.Bl("oauthclientid", connection.GetConnectionProperty("OAuthClientId"));
			state.Bl("oauthclientsecret", connection.GetConnectionProperty("OAuthClientSecret"));
			if (!KeywordValidator.GC(connection.GetConnectionProperty("OAuthAccessToken"))) {
				state.Bl("token", connection.GetConnectionProperty("OAuthAccessToken"));
			}
		}
	}

	/// <summary>
	/// Asks the instance's token endpoint (access_token_url) for a token: a grant of the request's values, the
	/// answer's access and refresh tokens and their lifetime are the row written.
	/// </summary>
	internal abstract class OAuthTokenRequest : IRecordSink {
		protected abstract void AddGrant(IListingContext context, Ud exchange);

		public void AK(IListingContext context) {
			hG request = new hG(context.uW(), null);
			request.Vt(context.EC("access_token_url"));
			Ud exchange = new Ud(request);
			exchange.U("client_id", context.EC("oauthclientid"));
			exchange.U("client_secret", context.EC("oauthclientsecret"));
			AddGrant(context, exchange);
			hF answer = new hF();
			answer.x(exchange, "POST");
			JObject token = JObject.Parse(answer.P());
			context.Vu("OAuthAccessToken", (string)token["access_token"]);
			context.Vu("OAuthRefreshToken", (string)token["refresh_token"]);
			context.Vu("ExpiresIn", (string)token["expires_in"]);
			context.us();
		}
	}

	/// <summary>GetOAuthAccessToken: a password grant (user and password) or a code grant (the verifier given).</summary>
	internal class iAe : OAuthTokenRequest {
		protected override void AddGrant(IListingContext context, Ud exchange) {
			if (KeywordValidator.Oi(context.EC("grant_type"), "password")) {
				exchange.U("grant_type", "password");
				exchange.U("username", context.EC("user"));
				exchange.U("password", context.EC("password"));
			} else {
				exchange.U("grant_type", "authorization_code");
				exchange.U("code", KeywordValidator.ON(context.EC("Verifier"), context.EC("oauthverifier")));
				exchange.U("redirect_uri", KeywordValidator.ON(context.EC("CallbackUrl"), context.EC("callbackurl")));
			}
		}
	}

	/// <summary>RefreshOAuthAccessToken: a refresh-token grant.</summary>
	internal class iAV : OAuthTokenRequest {
		protected override void AddGrant(IListingContext context, Ud exchange) {
			exchange.U("grant_type", "refresh_token");
			exchange.U("refresh_token", KeywordValidator.ON(context.EC("OAuthRefreshToken"), context.EC("oauthrefreshtoken")));
		}
	}

	/// <summary>GetOAuthAuthorizationUrl: the instance's authorization URL (authorize_url) for the client and callback.</summary>
	internal class iAF : IRecordSink {
		public void AK(IListingContext context) {
			UrlBuilder url = new UrlBuilder(context.EC("authorize_url"));
			url.g("response_type", "code");
			url.g("client_id", context.EC("oauthclientid"));
			url.g("redirect_uri", KeywordValidator.ON(context.EC("CallbackUrl"), context.EC("callbackurl")));
			if (!KeywordValidator.GC(context.EC("State"))) {
				url.g("state", context.EC("State"));
			}
			context.Vu("URL", url.ToString());
			context.us();
		}
	}

	/// <summary>
	/// The sign-in to a single sign-on service that gives the SAML answer the instance takes (pu). The services'
	/// sign-in pages are not in this build, so signing in refuses with a clear error.
	/// </summary>
	internal abstract class SsoSignIn {
		private readonly string service;

		protected SsoSignIn(NativeDataConnection connection, string service) {
			this.service = service;
		}

		public string pu(IListingContext context) {
			throw new MissingColumnException("SSO", "Signing in through " + service + " is not available in this build.");
		}
	}

	/// <summary>Okta sign-in; b is when its session cookies expire.</summary>
	internal class iKP : SsoSignIn {
		public iKP(NativeDataConnection connection) : base(connection, "Okta") {
		}

		public DateTimeParameter b() {
			return DateTimeParameter.v();
		}
	}

	/// <summary>ADFS sign-in (for the relying party's URL).</summary>
	internal class iKW : SsoSignIn {
		public iKW(NativeDataConnection connection, string relyingParty) : base(connection, "ADFS") {
		}
	}

	/// <summary>OneLogin sign-in.</summary>
	internal class iKO : SsoSignIn {
		public iKO(NativeDataConnection connection) : base(connection, "OneLogin") {
		}
	}

	/// <summary>PingFederate sign-in (for the instance's page it returns to).</summary>
	internal class iKx : SsoSignIn {
		public iKx(NativeDataConnection connection, string returnUrl) : base(connection, "PingFederate") {
		}
	}
}
