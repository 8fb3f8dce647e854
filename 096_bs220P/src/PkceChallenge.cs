namespace bs220P
{
	internal class PkceChallenge
	{
		public static string q()
		{
			CxP verifier = new CxP();
			int count = 0;
			// The verifier is the concatenation of five WK.x() results. A call that throws ProviderException is
			// skipped, which makes the verifier shorter.
			while (count < 5)
			{
				try
				{
					verifier.JP(WK.x());
				}
				catch (ProviderException)
				{
				}
				count++;
			}
			return verifier.ToString();
		}

		public static string M(OAuthExchangeSettings settings)
		{
			string method;
			if (settings.Ei() == 1)
			{
				method = "S256";
			}
			else
			{
				method = "plain";
			}
			return method;
		}

		/// <summary>
		/// S256 hashes the verifier with SHA-256 and encodes the hash with WK.FV; any other Ei
		/// value sends the verifier unchanged as a plain challenge.
		/// </summary>
		public static string O(OAuthExchangeSettings settings)
		{
			string verifier = settings.EU();
			string challenge;
			if (settings.Ei() == 1)
			{
				byte[] verifierBytes = WK.su(verifier);
				byte[] hash = WI.M("SHA-256", verifierBytes);
				challenge = WK.FV(hash);
			}
			else
			{
				challenge = verifier;
			}
			return challenge;
		}
	}
}
