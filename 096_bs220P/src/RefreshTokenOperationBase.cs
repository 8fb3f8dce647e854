/*
 * Refreshes an OAuth token. It loads the exchange settings from the context, marks them with
 * "refresh" through wC, lets q adjust them, runs OAuthFlow.R, and writes the access token, refresh
 * token and expiry as one row through a.
 */
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class RefreshTokenOperationBase : eD
    {
		public string GQ()
		{
			return null;
		}

		public void GF(OperationContext reader)
		{
			OAuthExchangeSettings token = OAuthExchangeSettings.nt(reader);
			token.wC("refresh");
			this.q(reader, token);
			OAuthFlow.R(token, reader, true, 0);
			this.a(reader, token);
		}

		public virtual void q(OperationContext css, OAuthExchangeSettings kRD)
		{
		}

		public virtual void a(OperationContext reader, OAuthExchangeSettings kRD)
		{
			reader.Xh("OAuthAccessToken", kRD.a());
			reader.Xh("OAuthRefreshToken", kRD.DO());
			reader.Xh("ExpiresIn", kRD.Dn().ToString());
			reader.PK();
		}
	}

}
