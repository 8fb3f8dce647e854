using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace App.Cryptography {
	/// <summary>
	/// The base of an OAuth client: the token endpoint it asks (TokenUrl).
	/// </summary>
	internal class OAuthClientBase {
		internal string TokenUrl;
	}

	/// <summary>
	/// The Azure AD OAuth client of a sign-in (its resource, scope and parameters): RequestAuthUrl gives the address
	/// where the user signs in; RequestAccessToken would ask Azure AD for a token, which can't be reached here.
	/// </summary>
	internal class ConnectionPropertyNames : OAuthClientBase {
		internal const string AzureTenant = "AzureTenant";
		internal const string E = AzureTenant;

		private readonly string resource;
		internal string Scope;
		internal bool IsCdataApp;

		public ConnectionPropertyNames(string resource, ResponseParameters parameters) {
			this.resource = resource;
		}

		internal void RequestAccessToken(IRequestContext context, ResponseParameters input) {
			throw new AuthException("OAuth", "Signing in to Azure AD (an OAuth access token) is not available here: the service can't be reached.");
		}

		/// <summary>
		/// Pushes the Azure AD authorization address (URL) for the client, callback, resource and scope.
		/// </summary>
		internal void RequestAuthUrl(IRequestContext context, ResponseParameters input) {
			IDataConnection connection = (IDataConnection)context.Qe("connection");
			string tenant = FeatureFlags.vJ(connection.GetConnectionProperty(AzureTenant), "common");
			List<string> query = new List<string>();
			query.Add("response_type=code");
			query.Add("client_id=" + Uri.EscapeDataString(FeatureFlags.vJ(input.QS("oauthclientid"), connection.GetConnectionProperty("oauthclientid")) ?? ""));
			query.Add("redirect_uri=" + Uri.EscapeDataString(FeatureFlags.vJ(input.QS("callbackurl"), connection.GetConnectionProperty("CallbackUrl")) ?? ""));
			if (!FeatureFlags.lp(resource)) {
				query.Add("resource=" + Uri.EscapeDataString(resource));
			}
			if (!FeatureFlags.lp(Scope)) {
				query.Add("scope=" + Uri.EscapeDataString(Scope));
			}
			if (!FeatureFlags.lp(input.QS("param:prompt"))) {
				query.Add("prompt=" + input.QS("param:prompt"));
			}
			context.Me("URL", "https://login.microsoftonline.com/" + tenant + "/oauth2/authorize?" + string.Join("&", query.ToArray()));
			context.QX();
		}
	}

	/// <summary>
	/// Asks an OAuth token endpoint for an access token (OAuthAccessTokenUrl): the service can't be reached here.
	/// </summary>
	internal class AccessTokenRequester : ICommand {
		public void Execute(IRequestContext context) {
			throw new AuthException("OAuth", "Getting an OAuth access token from " + context.Qh().QS("OAuthAccessTokenUrl") + " is not available here: the service can't be reached.");
		}
	}

	/// <summary>
	/// Pushes the address where the user signs in (OAuthAuthorizationUrl with the client, callback and scope).
	/// </summary>
	internal class AuthUrlRequester : ICommand {
		public void Execute(IRequestContext context) {
			ResponseParameters input = context.Qh();
			string url = input.QS("OAuthAuthorizationUrl");
			if (FeatureFlags.lp(url)) {
				throw new AuthException("OAuth", "The OAuthAuthorizationURL must be specified.");
			}
			IDataConnection connection = (IDataConnection)context.Qe("connection");
			string query = "response_type=code&client_id=" + Uri.EscapeDataString(connection.GetConnectionProperty("oauthclientid") ?? "")
				+ "&redirect_uri=" + Uri.EscapeDataString(input.QS("callbackurl") ?? "")
				+ (FeatureFlags.lp(input.QS("scope")) ? "" : "&scope=" + Uri.EscapeDataString(input.QS("scope")));
			context.Me("URL", url + (url.IndexOf('?') < 0 ? "?" : "&") + query);
			context.QX();
		}
	}

	/// <summary>
	/// Asks Azure's managed identity endpoint for a token: not reachable here.
	/// </summary>
	internal class ManagedIdentityTokenHandler : ICommand {
		public void Execute(IRequestContext context) {
			throw new AuthException("AzureMSI", "Signing in with an Azure managed identity is not available here: the identity endpoint can't be reached.");
		}
	}

	/// <summary>
	/// The WS-Trust (SAML) sign-in of Azure AD users: it needs the user's identity provider, which can't be reached
	/// here.
	/// </summary>
	internal static class SamlGrantHelper {
		internal static string GetAssertion(ResponseParameters input, ResponseParameters output, IDataConnection connection) {
			throw new AuthException("WSTrustAuth", "Getting a WS-Trust (SAML) assertion is not available here: the identity provider can't be reached.");
		}

		internal static bool R(ResponseParameters input, ResponseParameters output, IDataConnection connection) {
			throw new AuthException("WSTrustAuth", "Finding the user's identity provider is not available here: Azure AD can't be reached.");
		}
	}

	/// <summary>
	/// Builds the signed JWT assertion of a certificate sign-in (g: the certificate); no certificate store or file is
	/// read here, so J refuses.
	/// </summary>
	internal class JwtTokenBuilder {
		private string certificate;

		public JwtTokenBuilder(object signer, object options) {
		}

		internal void V(int value) { }

		internal void g(int certificateType, string certificate, string password, string subject) {
			this.certificate = certificate;
		}

		internal string J() {
			throw new AuthException("300", "Signing a JWT assertion with the certificate [" + certificate + "] is not available here.");
		}
	}
}
