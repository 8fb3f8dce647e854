/*
 * Client side of a SCRAM exchange. BuildClientFirst, BuildClientFinal and VerifyServerFinal must
 * be called in that order on one instance, because each appends to authMessage and
 * VerifyServerFinal needs the salted password stored while BuildClientFinal computes the proof.
 * Subclasses supply the hash and HMAC, and text is converted with the encoding named at
 * construction.
 */
namespace PostgresDriver
{
	using System;

	/// <summary>
	/// SCRAM implementation to support authentication schema negotiation with PostgreSQL server versions >= 10.
	/// 
	/// @since 2017
	/// </summary>
	internal abstract class ScramMechanism
	{
		private string encodingName;
		private byte[] saltedPassword;

		private string clientNonce;

		/// <summary>
		/// SASL mechanism name
		/// </summary>
		public abstract string MechanismName();

		protected internal abstract byte[] Hash(byte[] p0);
		protected internal abstract byte[] Hmac(byte[] p0, byte[] p1);

		public static ScramMechanism Create(string mechanism, string encoding)
		{
			ScramMechanism scram;
			// SCRAM-SHA-256 is the only mechanism created; any other name throws.
			if (StringHelper.o(mechanism, "SCRAM-SHA-256"))
			{
				scram = new ScramSha256Mechanism(encoding);
			}
			else
			{
				throw new Exception("Not supported SCRAM");
			}
			return scram;
		}

		/// <summary>
		/// Sent before the client-first message but kept out of authMessage; BuildClientFinal
		/// passes it to StringChecks.Ja for the c attribute.
		/// </summary>
		private string gs2Header = "n,,";
		private string clientFirstFormat = "n={0},r={1}";
		/// <summary>
		/// cb - channel bindings
		/// </summary>
		private string clientFinalFormat = "c={0},r={1}";
		private string proofFormat = "p={0}";

		/// <summary>
		/// Authentication message collected during the exchange.
		/// </summary>
		private SqlBuilder2 authMessage = new SqlBuilder2();

		protected internal ScramMechanism(string cs)
		{
			encodingName = cs;
		}

		private byte[] GetPasswordBytes(string m)
		{
			byte[] b = GetBytes2(m);
			return b;
		}

		private string EscapeUserName(string m)
		{
			if (m == null)
			{
				m = "";
			}
			// Equals signs are escaped first, so the = inside =2C is not escaped again; a,b=c
			// becomes a=2Cb=3Dc.
			m = m.Replace("=", "=3D");
			m = m.Replace(",", "=2C");
			string b = m;
			return b;
		}

		private byte[] Xor(byte[] v, byte[] m)
		{
			// according to the scram internet draft (https://www.ietf.org/proceedings/66/slides/188.pdf)
			// hash = v xor m[i]
			for (int i = 0; i < v.Length; i++)
			{
				// Changes v in place and returns it; only v.Length bytes are combined.
				v[i] ^= m[i];
			}
			byte[] b = v;
			return b;
		}

		private byte[] SaltPassword(byte[] password, byte[] salt, int iterations)
		{
			byte[] u = salt;
			byte[] eye = new byte[4];
			// eye holds the four-byte big-endian value 1, which ByteStore.eP combines with the
			// salt to form the first block. Each round HMACs the previous block with the password
			// and XORs the result into the 32-byte accumulator b.
			eye[3] = 1;
			// count of iterations plus at least single digest itself
			u = ByteStore.eP(u, eye);
			byte[] b = new byte[32];
			for (int i = 1; i <= iterations; i++)
			{
				u = Hmac(password, u);
				b = Xor(b, u);
			}
			byte[] b1 = b;
			return b1;
		}

		private String ComputeClientProof(int i, String m, String s)
		{
			byte[] salt_password = SaltPassword(GetPasswordBytes(m), StringChecks.dJ(s), i);
			this.saltedPassword = salt_password;
			byte[] salt = Hmac(salt_password, GetBytes2("Client Key"));
			// salt holds the HMAC of the salted password with Client Key. Its hash, here
			// client_key, signs authMessage, and the proof is salt XOR that signature, with Xor
			// overwriting salt.
			byte[] client_key = Hash(salt);
			byte[] client = GetBytes2(authMessage.ToString());
			byte[] signature = Hmac(client_key, client);
			byte[] proof = Xor(salt, signature);
			String encoded = StringChecks.Jc(proof);
			return encoded;
		}

		private String ComputeServerSignature()
		{
			byte[] server_key = Hmac(this.saltedPassword, GetBytes2("Server Key"));
			byte[] server = Hmac(server_key, GetBytes2(authMessage.ToString()));
			String ser = StringChecks.Jc(server);
			return ser;
		}

		private String GetClientNonce()
		{
			if (clientNonce == null)
			{
				// Length is the value from ArrayHelper.r() modulo 32, made non-negative and raised
				// to at least 3, giving 3 to 31 random bytes; the nonce then stays fixed for this
				// instance.
				int le = (int)ArrayHelper.r() % 32;
				if (le < 0)
				{
					le = -le;
				}
				if (le < 3)
				{
					le = 3;
				}
				byte[] b = new byte[le];
				using (var random = System.Security.Cryptography.RandomNumberGenerator.Create())
				{
					random.GetBytes(b);
				}
				clientNonce = StringChecks.Jc(b);
			}
			string b1 = clientNonce;
			return b1;
		}

		protected internal byte[] GetBytes2(string m)
		{
			try
			{
				return System.Text.Encoding.GetEncoding(encodingName).GetBytes(m);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		protected internal string GetText(byte[] a)
		{
			string result = System.Text.Encoding.GetEncoding(encodingName).GetString(a);
			string b = result;
			return b;
		}

		private KeyValueMap<String, String> ParseAttributes(String serverResponse)
		{
			KeyValueMap<string, string> m = new KeyValueMap<string, string>();
			string[] s = StringChecks.YX(serverResponse, ",");
			foreach (var item in s)
			{
				string k = StringHelper.o(item, 0, 1);
				string v = StringHelper.g(item, 2);
				m.Ak(k, v);
			}

			KeyValueMap<string, string> b = m;
			return b;
		}

		public byte[] BuildClientFirst(string userName)
		{
			userName = EscapeUserName(userName);
			string c = GetClientNonce();
			SqlBuilder2 m1 = new SqlBuilder2(this.gs2Header);
			string g = clientFirstFormat;
			var string1 = StringChecks.YG(g, userName, c);
			m1.CM(string1);
			// Only the bare part after the header goes into authMessage, followed by a comma
			// before the server-first text.
			authMessage.CM(string1).CM(",");
			byte[] b = GetBytes2(m1.ToString());
			return b;
		}

		public byte[] BuildClientFinal(byte[] serverFirst, string password)
		{
			string serverResponse = GetText(serverFirst);
			KeyValueMap<string, string> s = ParseAttributes(serverResponse);
			authMessage.CM(serverResponse).CM(",");
			string par = GetClientNonce();
			string nonce = s.a("r");
			// The server nonce must extend the client nonce; otherwise the exchange is aborted.
			if (!nonce.StartsWith(par))
			{
				throw new Exception("Broken SASL messaging");
			}
			int i = int.Parse(s.a("i"));

			string c = StringChecks.Ja(this.gs2Header);
			string d = clientFinalFormat;
			var g = StringChecks.YG(d, c, nonce);
			// authMessage is complete at this point, before the proof is computed over it.
			authMessage.CM(g);
			String h = ComputeClientProof(i, password, s.a("s"));
			SqlBuilder2 k = new SqlBuilder2();
			k.CM(g);
			SqlBuilder2 l = k.CM(",");
			string f = proofFormat;
			var proofText = StringChecks.YG(f, h);
			l.CM(proofText);
			byte[] b = GetBytes2(k.ToString());
			return b;
		}

		public void VerifyServerFinal(byte[] serverFinal)
		{
			KeyValueMap<string, string> s = ParseAttributes(GetText(serverFinal));
			if (s.ContainsKey("e"))
			{
				throw new Exception(s.a("e"));
			}
			string serverChallenge = s.a("v");
			string sh = ComputeServerSignature();
			// A v value that fails either StringChecks test against the locally computed server
			// signature ends authentication with an exception.
			if (StringChecks.JY(serverChallenge) || !StringChecks.iR(serverChallenge, sh))
			{
				throw new Exception("Cannot authenticate server");
			}
		}
	}
}
