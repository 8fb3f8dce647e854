/*
 * Builds a signed JWT from OAuthSettings. GetAuthorization creates an instance and calls the
 * parameterless cert, which checks the store settings first. It then builds the header and claims
 * JSON by hand through start, property and end, passing each part through pq.Rn. Only RS256 is
 * accepted. The text "header.claims" is signed with CertificateSigner, and pq.Rm of the signature
 * bytes is appended as the third part.
 */
using System;
using System.Security.Cryptography;
using EvdeFen.Sql;
using System.Security.Cryptography.X509Certificates;

namespace bz220n
{
	internal class XOAuth
	{
		private OAuthSettings zeView;

		private XOAuth(OAuthSettings view)
		{
			this.zeView = view;
		}

		public static string GetAuthorization(OAuthSettings view)
		{
			XOAuth auth = new XOAuth(view);
			var authorization = auth.cert();
			return authorization;
		}

		private byte[] cert(String data, int lifetime, String storename, String subject, String commonName){
			byte[] signBytes = null;

		    CertificateSigner objCert = new CertificateSigner((mJS)null, new object());
		    objCert.x(2);
		    objCert.h(lifetime, storename, subject, commonName);
		    objCert.S(pq.wE(data));

		    objCert.T();
		    signBytes = objCert.c();

			return signBytes;
		}

		/// <summary>
		/// The header always carries typ "JWT" and alg from the settings, followed by any extra
		/// entries from NY(), in the order its enumerator yields them.
		/// </summary>
		private string header()
		{
			XGB writer = new XGB();
			this.start(writer);
			this.property(writer, "typ", "JWT");
			this.property(writer, "alg", this.zeView.wJ());

			Xqq claims = this.zeView.NY();
			XqK enumer = claims.Y();

			while (enumer.Hg())
			{
				string key = enumer.Hb().ToString();
				this.property(writer, key, claims.K(key));
			}

			this.end(writer);
			String value = writer.ToString();
			return value;
		}

		/// <summary>
		/// iat is whole seconds since the Unix epoch in UTC, and exp is iat plus wN(); iat 1000
		/// with a lifetime of 3600 gives exp 4600. When Gx() exists, OAuthJWTIssuedAt and
		/// OAuthJWTExpiration override both values, with the computed values as fallback. An issuer
		/// is required.
		/// </summary>
		private string claims()
		{
			XGB writer = new XGB();
			this.start(writer);

			int lifetime = this.zeView.wN();
			DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			DateTime utctime = DateTime.Now.ToUniversalTime();
			long issueTime = (long)(utctime - EPOCH).TotalSeconds;
			long expTime;
			long issued_at;

			if (pq.Lb(this.zeView.NQ()))
			{
				throw SignInErrors.c("OAuthException", "The OAuth JWT Issuer, OAuth JWT Scope, OAuth JWT Audience properties must be specified.", new object[0]);
			}

			if (!pq.Lb(this.zeView.NZ()))
			{
				this.property(writer, "scope", this.zeView.NZ());
			}

			if (!pq.Lb(this.zeView.ND()))
			{
				this.property(writer, "aud", this.zeView.ND());
			}

			issued_at = issueTime;
			expTime = issueTime + lifetime;

			if (this.zeView.Gx() != null)
			{
				issued_at = pq.NX(this.zeView.Gx().MC("OAuthJWTIssuedAt"), issued_at);
				expTime = pq.NX(this.zeView.Gx().MC("OAuthJWTExpiration"), expTime);
			}

			this.property(writer, "iss", this.zeView.NQ());
			this.property(writer, "iat", issued_at);
			this.property(writer, "exp", expTime);
			this.property(writer, "sub", this.zeView.Nt());

			Xqq claims = this.zeView.NI();
			XqK enumer = claims.Y();

			while (enumer.Hg()){
				string key = enumer.Hb().ToString();
				this.property(writer, key, claims.K(key));
			}

			this.end(writer);
			string value = writer.ToString();
			return value;
		}

		private void start(XGB stringBuilder)
		{
			stringBuilder.Hg("{");
		}

		/// <summary>
		/// Nothing is written for null, or for a string that pq.Lb flags. Strings are quoted, bools
		/// are lowercased so True becomes true, and numbers are left bare. Every property ends with
		/// "," for end to trim.
		/// </summary>
		private void property(XGB writer, string name, Object value)
        {
			if(value == null || (value is String && pq.Lb(value.ToString()))){
				return;
			}
			
			writer.Hg("\"" + name + "\":");
			if(value is String){
				writer.Hg("\"");
			}
			if(value is bool){
				writer.Hg(pq.dQ(value.ToString().ToLower(), false));
			}
			else{
				writer.Hg(pq.dQ(value.ToString(), false));
			}
			if(value is String){
				writer.Hg("\"");
			}
			writer.Hg(",");
		}
		
		/// <summary>
		/// Removes a single trailing comma and then closes the object if needed, so {"a":1, becomes
		/// {"a":1} and a bare { becomes {}.
		/// </summary>
		private string end(XGB stringBuilder)
        {
            if (XqV.c(stringBuilder, stringBuilder.O() - 1).Equals(","))
            {
                stringBuilder.u(stringBuilder.O() - 1, stringBuilder.O());
            }
            if (!XqV.c(stringBuilder, stringBuilder.O() - 1).Equals("}"))
            {
                stringBuilder.Hg("}");
            }
			var jwt = stringBuilder.ToString();
			return jwt;
		}

		/// <summary>
		/// Store name, common name and a positive wG() lifetime are checked before any JSON is
		/// built. The header and claims are built before the algorithm check, so a missing issuer
		/// is reported ahead of a wrong algorithm.
		/// </summary>
		private string cert()
        {
            int lifetime = this.zeView.wG();
			String storename = this.zeView.ww();
			String subject = this.zeView.wo();
			String commonName = this.zeView.wA();
			String alg = this.zeView.wJ();

			if (pq.Lb(storename) || pq.Lb(commonName) || lifetime <= 0)
            {
				throw SignInErrors.c("OAuthException", "The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.", new object[0]);
			}

			String headerp = pq.Rn(this.header());
			String claimsp = pq.Rn(this.claims());
			string data;

			if (pq.Lb(alg) || !alg.Equals("RS256"))
            {
				throw SignInErrors.c("OAuthException", "Unknown JWT signature algorithm.", new object[0]);
			}
			data = headerp + "." + claimsp + "." + pq.Rm(cert(headerp + "." + claimsp, lifetime, storename, subject, commonName));			
			return data;
		}
	}
}
