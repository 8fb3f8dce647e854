using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace bz220n
{
	/// <summary>
	/// The OAuth settings of a sign-in (Ic reads them from a context's input): the OAuth 1.0 endpoints and texts the
	/// provider sets, the tokens it gets (NG, No), the PKCE challenge (Nx method, Nf verifier) and the JWT settings
	/// (the OAuthJWT* inputs).
	/// </summary>
	internal class OAuthSettings
	{
		private OperationContext context;
		private string version;
		private string tokenUrl;
		private string requestTokenUrl;
		private string authorizationUrl;
		private string successText;
		private string failureText;
		private int signatureMethod;
		private string callbackUrl;
		private string token;
		private string tokenSecret;

		public static OAuthSettings Ic(OperationContext context) {
			OAuthSettings settings = new OAuthSettings();
			settings.context = context;
			settings.token = context.MC("OAuthAccessToken");
			settings.tokenSecret = context.MC("OAuthAccessTokenSecret");
			return settings;
		}

		public void T(string value) { version = value; }
		public void j(string value) { tokenUrl = value; }
		public void m(string value) { requestTokenUrl = value; }
		public void W(string value) { authorizationUrl = value; }
		public void jZ(string value) { successText = value; }
		public void su(string value) { failureText = value; }
		public void jj(int value) { signatureMethod = value; }
		public void u(string value) { callbackUrl = value; }
		public void Z(string value) { token = value; }
		public void ju(string value) { tokenSecret = value; }

		/// <summary>The callback URL the input names.</summary>
		public string Nw() { return context.MC("CallbackURL"); }
		public string NG() { return token; }
		public string No() { return tokenSecret; }
		public OperationContext Gx() { return context; }

		/// <summary>The PKCE challenge method: 1 for S256 (the input's PKCEChallengeMethod), else 0 (plain).</summary>
		public int Nx() { return pq.Np(context.MC("PKCEChallengeMethod"), "S256") ? 1 : 0; }
		public string Nf() { return context.MC("PKCEVerifier"); }

		public string wJ() { return context.MC("OAuthJWTAlgorithm"); }
		public string NQ() { return context.MC("OAuthJWTIssuer"); }
		public string NZ() { return context.MC("OAuthJWTScope"); }
		public string ND() { return context.MC("OAuthJWTAudience"); }
		public string Nt() { return context.MC("OAuthJWTSubject"); }
		public int wN() { return pq.Ng(context.MC("OAuthJWTValidityTime"), 0); }
		public int wG() { return wN(); }
		public string ww() { return context.MC("OAuthJWTCert"); }
		public string wo() { return context.MC("OAuthJWTCertSubject"); }
		public string wA() { return context.MC("OAuthJWTCertCommonName"); }

		/// <summary>The JWT header's extra entries (none given).</summary>
		public Xqq NY() { return new Xqq(); }

		/// <summary>The JWT's extra claims (none given).</summary>
		public Xqq NI() { return new Xqq(); }
	}

	/// <summary>
	/// The OAuth 1.0 sign-in with the store (request token, the user's authorization, access token). No part holds
	/// the provider's OAuth client, so the sign-in is refused; a connection takes an access token (AccessToken) or
	/// signs in with User and Password instead.
	/// </summary>
	internal static class OAuth1SignIn
	{
		public static string K(OAuthSettings settings, OperationContext context, bool web) {
			throw new mo("OAuthException", "OAuth 1.0 sign-in is not available in this build; use AccessToken or User and Password.");
		}

		public static void W(OAuthSettings settings, OperationContext context, bool web, int mode) {
			throw new mo("OAuthException", "OAuth 1.0 sign-in is not available in this build; use AccessToken or User and Password.");
		}
	}

	/// <summary>Hashes: p gives the hash of the named algorithm (SHA-1, SHA-256, SHA-384, SHA-512, MD5).</summary>
	internal static class fB
	{
		public static byte[] p(string algorithm, byte[] data) {
			using (HashAlgorithm hash = HashAlgorithm.Create(algorithm.Replace("-", ""))) {
				if (hash == null) {
					throw new mo("500", "Unknown hash algorithm [" + algorithm + "].");
				}
				return hash.ComputeHash(data);
			}
		}
	}

	/// <summary>The certificate manager a signer belongs to (none is given).</summary>
	internal class mJS
	{
	}

	/// <summary>
	/// Signs data with the private key of a certificate from the user's certificate store (h: the store's name, the
	/// subject's distinguished name or else its common name): x picks the algorithm (2: RSA with SHA-256), S gives
	/// the data, T signs, c gives the signature.
	/// </summary>
	internal class CertificateSigner
	{
		private int algorithm;
		private X509Certificate2 certificate;
		private byte[] data;
		private byte[] signature;

		public CertificateSigner(mJS owner, object lockObject) {
		}

		public void x(int algorithm) {
			this.algorithm = algorithm;
		}

		public void h(int lifetime, string storeName, string subject, string commonName) {
			X509Store store = new X509Store(storeName, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);
			try {
				X509Certificate2Collection found = pq.Lb(subject)
					? store.Certificates.Find(X509FindType.FindBySubjectName, commonName, false)
					: store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, subject, false);
				if (found.Count == 0 || !found[0].HasPrivateKey) {
					throw new mo("404", "No certificate with a private key for [" + (pq.Lb(subject) ? commonName : subject) + "] is in the store [" + storeName + "].");
				}
				certificate = found[0];
			} finally {
				store.Close();
			}
		}

		public void S(byte[] data) {
			this.data = data;
		}

		public void T() {
			if (algorithm != 2) {
				throw new mo("500", "Unknown signature algorithm [" + algorithm + "].");
			}
			using (RSA key = certificate.GetRSAPrivateKey()) {
				signature = key.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			}
		}

		public byte[] c() {
			return signature;
		}
	}
}
