using System.Security.Cryptography.X509Certificates;

namespace ehp220I
{
	/// <summary>The base of an OAuth sign-in: V tells whether the provider's own callback is used.</summary>
	internal class OAuthSignIn
	{
		public bool V;
	}

	/// <summary>
	/// The Azure AD sign-in for a resource (the account endpoint) with the operation's settings: f and ctd are the
	/// app's client id and secret, E the name of the tenant property. J gives the authorization URL to open in a
	/// browser. Y, the token request, would reach Microsoft's sign-in service, which this build does not do: it refuses
	/// (OAuthAccessToken gives the token instead).
	/// </summary>
	internal sealed class AzureAdSignIn : OAuthSignIn
	{
		public static readonly string E = "AzureTenant";

		private readonly string resource;
		private readonly NamedValues settings;
		public string f;
		public string ctd;

		public AzureAdSignIn(string resource, NamedValues settings) {
			this.resource = resource;
			this.settings = settings;
		}

		public void Y(OperationContext operation, NamedValues settings) {
			throw BBB.i("500", "Getting an OAuth access token signs in at Azure AD, which this build does not reach: set OAuthAccessToken.");
		}

		/// <summary>Writes the authorization URL (column URL) of the tenant's authorize endpoint, from the settings (the connection's and the operation's).</summary>
		public void J(OperationContext operation, NamedValues settings) {
			bool v2 = FS.SG(settings.wD("oauthendpointversion"), "2.0");
			string url = "https://login.microsoftonline.com/" + FS.Sa(settings.wD(E), "common") + "/oauth2/" + (v2 ? "v2.0/" : "") + "authorize"
				+ "?client_id=" + FS.iW(FS.Sa(settings.wD("oauthclientid"), f))
				+ "&response_type=code"
				+ "&redirect_uri=" + FS.iW(settings.wD("CallbackURL"))
				+ (v2 ? "&scope=" + FS.iW(FS.Sa(settings.wD("scope"), resource + "/.default")) : "&resource=" + FS.iW(resource))
				+ "&prompt=" + FS.iW(settings.wD("param:prompt"));
			operation.am("URL", url);
			operation.wy();
		}
	}

	/// <summary>The managed identity sign-in (AzureMSI) asks the Azure instance metadata service, which this build does not reach: it refuses.</summary>
	internal sealed class ManagedIdentitySignIn : IOperation
	{
		public void kZ(OperationContext operation) {
			throw BBB.i("500", "The AzureMSI sign-in asks the Azure instance metadata service, which this build does not reach: set OAuthAccessToken.");
		}

		public string rX() {
			return null;
		}
	}

	/// <summary>
	/// The WS-Trust (federated) sign-in of a user: G asks Azure AD whether the user's realm is federated and R gets the
	/// SAML assertion from its server; both reach services this build does not reach, so they refuse.
	/// </summary>
	internal static class FederatedSignIn
	{
		public static bool G(NamedValues user, NamedValues saml, EvdeFen.Sql.IDataConnection connection) {
			throw BBB.i("500", "The AzurePassword sign-in asks Azure AD for the user's realm, which this build does not reach: set OAuthAccessToken.");
		}

		public static string R(NamedValues settings, NamedValues saml, EvdeFen.Sql.IDataConnection connection) {
			throw BBB.i("500", "The SAML_1 sign-in gets an assertion from the federation server, which this build does not reach: set OAuthAccessToken.");
		}
	}

	/// <summary>The store a JWT signer (JwtSigner) reads its certificate from; the provider gives none.</summary>
	internal sealed class JwtCertificateStore
	{
	}

	/// <summary>
	/// Signs a client-assertion JWT with a certificate: K loads the certificate (a PFX file and its password), Y gives
	/// its thumbprint as hexadecimal text. A sets the signer's version.
	/// </summary>
	internal sealed class JwtSigner
	{
		private X509Certificate2 certificate;

		public JwtSigner(JwtCertificateStore store, object lockObject) {
		}

		public void A(int version) {
		}

		public void K(int certificateType, string certificate, string password, string subject) {
			this.certificate = new X509Certificate2(certificate, password);
		}

		public string Y() {
			return certificate.Thumbprint;
		}
	}
}
