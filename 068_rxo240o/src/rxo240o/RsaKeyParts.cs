using System.Security.Cryptography;
namespace rxo240o
{
	/// <summary>
	/// Holds RSA key parts; each part is copied into RSAParameters only when it is non-empty.
	/// </summary>
	internal sealed class RsaKeyParts : NxT
	{
		private TextBuffer exponent = new TextBuffer();
		private TextBuffer modulus = new TextBuffer();
		private TextBuffer primeP = new TextBuffer();
		private TextBuffer primeQ = new TextBuffer();
		private int keyFormat;
		private TextBuffer exponentP = new TextBuffer();
		private TextBuffer exponentQ = new TextBuffer();
		private TextBuffer inverseQ = new TextBuffer();
		private TextBuffer privateExponent = new TextBuffer();
		private TextBuffer auxiliaryA = new TextBuffer();
		private TextBuffer auxiliaryB = new TextBuffer();
		public RsaKeyParts()
		{
			m();
			keyFormat = 0;
		}
		public byte[] L()
		{
			byte[] value = GetBytes(exponent);
			return value;
		}
		public byte[] r()
		{
			byte[] value = GetBytes(modulus);
			return value;
		}
		public byte[] q()
		{
			byte[] value = GetBytes(primeQ);
			return value;
		}
		public byte[] j()
		{
			byte[] value = GetBytes(primeP);
			return value;
		}
		public byte[] H()
		{
			byte[] value = GetBytes(exponentP);
			return value;
		}
		public byte[] V()
		{
			byte[] value = GetBytes(exponentQ);
			return value;
		}
		public byte[] w()
		{
			byte[] value = GetBytes(inverseQ);
			return value;
		}
		public byte[] n()
		{
			byte[] value = GetBytes(privateExponent);
			return value;
		}
		public int F()
		{
			int value = keyFormat;
			return value;
		}
		public void c(int value)
		{
			keyFormat = value;
		}
		public void d(ref RSAParameters parameters)
		{
			F(ref parameters, true);
		}
		/// <summary>
		/// Unset parts keep whatever the caller's parameters already held; private parts are copied
		/// only when includePrivate is true.
		/// </summary>
		public void F(ref RSAParameters parameters, bool includePrivate)
		{
			if (exponent.d() > 0)
			{
				parameters.Exponent = L();
			}
			if (modulus.d() > 0)
			{
				parameters.Modulus = r();
			}
			if (includePrivate)
			{
				if (privateExponent.d() > 0)
				{
					parameters.D = n();
				}
				if (primeP.d() > 0)
				{
					parameters.P = j();
				}
				if (primeQ.d() > 0)
				{
					parameters.Q = q();
				}
				if (exponentP.d() > 0)
				{
					parameters.DP = H();
				}
				if (exponentQ.d() > 0)
				{
					parameters.DQ = V();
				}
				if (inverseQ.d() > 0)
				{
					parameters.InverseQ = w();
				}
			}
			NTW.Jb(ref parameters);
		}
		public void m()
		{
			exponent.G();
			modulus.G();
			primeP.G();
			primeQ.G();
			exponentP.G();
			exponentQ.G();
			inverseQ.G();
			privateExponent.G();
			auxiliaryA.G();
			auxiliaryB.G();
		}
		/// <summary>
		/// Returns true only when no key part is set; the auxiliaryA and auxiliaryB fields are not
		/// checked.
		/// </summary>
		public bool rL()
		{
			bool empty;
			if ((modulus.d() > 0) || (exponent.d() > 0) || (primeP.d() > 0) || (primeQ.d() > 0) || (exponentP.d() > 0) || (exponentQ.d() > 0) || (inverseQ.d() > 0) || (privateExponent.d() > 0))
			{
				empty = false;
			}
			else
			{
				empty = true;
			}
			return empty;
		}
		private byte[] GetBytes(TextBuffer source)
		{
			byte[] value = source.u();
			return value;
		}
		/// <summary>
		/// Shallow copy: the clone shares the same part buffers.
		/// </summary>
		public override object Clone()
		{
			object copy = MemberwiseClone();
			return copy;
		}
	}
}
