/*
 * Joins the output of five pq.r calls into a nonce, skipping any call that throws mo, so the
 * result can hold fewer pieces. For the code challenge, Nx() equal to 1 selects "S256" with a
 * SHA-256 hash of Nf() passed through pq.Rm; any other value gives "plain" and returns Nf()
 * unchanged.
 */
using System;

namespace bz220n
{
	internal class XOAuthUtils
	{
		public static String getNonce() {
			XGB random = new XGB();
			for (int i = 0; i < 5; i++) {
				try {
					random.Hg(pq.r());
				} catch (mo) {}
			}
			string value = random.ToString();
			return value;
		}

		public static string getCodeChallengeMethod(OAuthSettings view)
        {
			string value;

			if (view.Nx() == 1)
			{
				value = "S256";
			}
			else
			{
				value = "plain";
			}

			return value;
		}

		public static string getCodeChallenge(OAuthSettings view)
        {
			String plainCodeChallenge = view.Nf();
			String codeChallenge;

			if (view.Nx() == 1)
			{
				byte[] codeChallengeBytes = pq.wE(plainCodeChallenge);
				byte[] hash = fB.p("SHA-256", codeChallengeBytes);
				codeChallenge = pq.Rm(hash);
			}
			else
			{
				codeChallenge = plainCodeChallenge;
			}

			return codeChallenge;
		}		
	}
}
