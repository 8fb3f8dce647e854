/*
 * Runs a token refresh. It builds a KRD from the reader, passes it "refresh" through wC, and lets
 * q adjust it. It then calls KRx.R with a last argument of 0, and finally a passes the access
 * token, refresh token and expiry to the reader before calling PK.
 */
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class KYI : eD
    {
		public string GQ()
		{
			string result = null;
			return result;
		}

		public void GF(Css reader)
		{
			KRD token = KRD.nt(reader);
			token.wC("refresh");
			this.q(reader, token);
			KRx.R(token, reader, true, 0);
			this.a(reader, token);
		}

		public virtual void q(Css css, KRD kRD)
		{
		}

		public virtual void a(Css reader, KRD kRD)
		{
			reader.Xh("OAuthAccessToken", kRD.a());
			reader.Xh("OAuthRefreshToken", kRD.DO());
			reader.Xh("ExpiresIn", kRD.Dn().ToString());
			reader.PK();
		}
	}

}
