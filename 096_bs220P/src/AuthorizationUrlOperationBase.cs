/*
 * Builds an OAuth authorization URL from the exchange settings in the context and writes it as one
 * output row under "url". Subclasses can change the settings through R and change how the URL is
 * emitted through M.
 */
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class AuthorizationUrlOperationBase : eD
    {
		public string GQ()
        {
			return "";
		}

		public void GF(OperationContext reader)
        {
			OAuthExchangeSettings token = OAuthExchangeSettings.nt(reader);
			if (WK.hq(reader.Pt("scope")) == false)
            {
				token.Eg().B("scope", reader.Pt("scope"));
			}
			// R runs after the scope parameter has been copied in, so an override can see it or
			// replace it.
			this.R(reader, token);
			string url = OAuthFlow.g(token, reader, true);
			this.M(reader, url);
		}

		public virtual void R(OperationContext css, OAuthExchangeSettings kRD)
        {
		}

		public virtual void M(OperationContext r, string v)
        {
			r.Xh("url", v);
			r.PK();
		}
	}
}
