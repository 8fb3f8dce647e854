using System;

namespace bs220P
{
	/// <summary>
	/// Builds a signed JWT assertion from the OAuthExchangeSettings settings: base64 header, base64 claims and an
	/// RS256 signature, joined with dots.
	/// </summary>
	internal class JwtAssertionBuilder
	{
		private OAuthExchangeSettings settings;

		private JwtAssertionBuilder(OAuthExchangeSettings settings)
		{
			this.settings = settings;
		}

		public static string I(OAuthExchangeSettings settings)
		{
			JwtAssertionBuilder builder = new JwtAssertionBuilder(settings);
			return builder.BuildToken();
		}

		/// <summary>
		/// Drives CertificateSigner through a fixed sequence: n(2), g with the store type, path,
		/// subject and password, E with the bytes WK.su makes from the data, then n(). W then
		/// returns the signature bytes.
		/// </summary>
		private byte[] Sign(string data, int storeType, string storePath, string storeSubject, string storePassword)
		{
			byte[] signature = null;
			CertificateSigner signer = new CertificateSigner((LLI) null, new object());
			signer.n(2);
			signer.g(storeType, storePath, storeSubject, storePassword);
			signer.E(WK.su(data));
			signer.n();
			signature = signer.W();
			return signature;
		}

		private string BuildHeader()
		{
			CxP json = new CxP();
			OpenObject(json);
			AppendProperty(json, "typ", "JWT");
			AppendProperty(json, "alg", settings.Ea());
			CxL extraHeaders = settings.EM();
			// Extra header entries are written after typ and alg, each key turned into a string.
			// Entries whose value is null or an empty string are dropped by AppendProperty.
			CxY keys = extraHeaders.g();
			while (keys.Jb())
			{
				string key = keys.Jo().ToString();
				AppendProperty(json, key, extraHeaders.B((object) key));
			}
			CloseObject(json);
			return json.ToString();
		}

		private string BuildClaims()
		{
			CxP json = new CxP();
			OpenObject(json);
			int lifetime = settings.Eb();
			System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			System.DateTime now = System.DateTime.Now.ToUniversalTime();
			// Counts whole seconds since the Unix epoch in UTC, truncated by the cast; 1000.9
			// seconds becomes 1000.
			long seconds = (long) now.Subtract(epoch).TotalSeconds;
			long issuedAt;
			long expiration;
			// Only the issuer value is required. Scope and aud are written only when they are
			// non-empty.
			if (WK.hq(settings.El()))
			{
				throw OAuthMessageSource.p("OAuthException", "The OAuth JWT Issuer, OAuth JWT Scope, OAuth JWT Audience properties must be specified.");
			}
			if (!WK.hq(settings.Et()))
			{
				AppendProperty(json, "scope", settings.Et());
			}
			if (!WK.hq(settings.Er()))
			{
				AppendProperty(json, "aud", settings.Er());
			}

			issuedAt = seconds;
			// The default expiration is the issue time plus the lifetime; seconds 1000 and
			// lifetime 3600 give exp 4600.
			expiration = seconds + lifetime;
			if (settings.Uq() != null)
			{
				// When Uq() returns an object, its OAuthJWTIssuedAt and OAuthJWTExpiration values
				// go through WK.hS. The computed value is the second argument.
				issuedAt = WK.hS(settings.Uq().Pt("OAuthJWTIssuedAt"), issuedAt);
				expiration = WK.hS(settings.Uq().Pt("OAuthJWTExpiration"), expiration);
			}
			AppendProperty(json, "iss", settings.El());
			AppendProperty(json, "iat", issuedAt);
			AppendProperty(json, "exp", expiration);
			AppendProperty(json, "sub", settings.EV());
			CxL extraClaims = settings.EK();
			CxY keys = extraClaims.g();
			while (keys.Jb())
			{
				string key = keys.Jo().ToString();
				AppendProperty(json, key, extraClaims.B((object) key));
			}
			CloseObject(json);
			return json.ToString();
		}

		private void OpenObject(CxP json)
		{
			json.JP("{");
		}

		private void AppendProperty(CxP json, string name, object value)
		{
			// A null value or an empty string is skipped, with no name written. Strings are
			// quoted, booleans are lower-cased to true or false, and other values are written
			// bare. Every property ends with a comma that CloseObject later removes.
			if (value == null || ((value is string) && WK.hq(value.ToString())))
			{
				return;
			}
			json.JP("\"" + name + "\":");
			if (value is string)
			{
				json.JP("\"");
			}
			if (value is bool)
			{
				json.JP(WK.jj(value.ToString().ToLower(), false));
			}
			else
			{
				json.JP(WK.jj(value.ToString(), false));
			}
			if (value is string)
			{
				json.JP("\"");
			}
			json.JP(",");
		}

		private string CloseObject(CxP json)
		{
			// Cxg.R reads the last character. A trailing comma is cut with V(start, end), then "}"
			// is added unless it is already last, so "{" alone becomes "{}".
			if (Cxg.R(json, json.V() - 1).Equals(","))
			{
				json.V(json.V() - 1, json.V());
			}
			if (!Cxg.R(json, json.V() - 1).Equals("}"))
			{
				json.JP("}");
			}
			return json.ToString();
		}

		private string BuildToken()
		{
			int storeType = settings.DS();
			string storePath = settings.EZ();
			string storeSubject = settings.DE();
			string storePassword = settings.DD();
			string algorithm = settings.Ea();
			string signature;
			// The store settings are checked before any JSON is built. A store type of zero or
			// less fails here.
			if (WK.hq(storePath) || WK.hq(storePassword) || storeType <= 0)
			{
				throw OAuthMessageSource.p("OAuthException", "The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.");
			}
			string header = WK.Fq(this.BuildHeader());
			string claims = WK.Fq(this.BuildClaims());
			// Any algorithm other than "RS256", including an empty one, throws, but only after the
			// header and claims have already been built.
			if (!WK.hq(algorithm) && algorithm.Equals("RS256"))
			{
				signature = WK.FV(this.Sign(header + "." + claims, storeType, storePath, storeSubject, storePassword));
			}
			else
			{
				throw OAuthMessageSource.p("OAuthException", "Unknown JWT signature algorithm.");
			}
			string[] parts = new string[5];
			parts[0] = header;
			parts[1] = ".";
			parts[2] = claims;
			parts[3] = ".";
			parts[4] = signature;
			return string.Concat(parts);
		}
	}
}
