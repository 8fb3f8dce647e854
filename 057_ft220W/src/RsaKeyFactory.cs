using System;

namespace ft220W
{
	// Key factory for RSA keys.
	internal sealed class RsaKeyFactory : KeyFactory
	{
		// Constructs the provider.
		internal RsaKeyFactory() : base(null)
		{
		}

		// Constructs the provider.
		internal RsaKeyFactory(string providerClassName) : base(providerClassName)
		{
		}

		// Creates a public key from the provided key specification.
		public override EoF wY(EoB keySpec)
		{
			// Only an RSA public key spec is accepted; anything else throws.
			if (!(keySpec is Eol))
			{
				throw new Exception("KeySpec must be an RSA public key spec.");
			}

			return new RsaPublicKey((Eol)keySpec);
		}

		// Creates a private key from the provided key specification.
		public override Eoh wg(EoB keySpec)
		{
			if (!(keySpec is EoY))
			{
				throw new Exception("KeySpec must be an RSA public key spec.");
			}

			// The CRT form is checked first because a CRT spec also passes the general private
			// spec test above.
			if(keySpec is EoX)
			{
				return new RsaPrivateCrtKey((EoX)keySpec);
			}

			return new RsaPrivateKey((EoY)keySpec);
		}

		// Provides an implementation of the RSA public key defined in RFC 3279, section 2.3.1.
		private sealed class RsaPublicKey : Eok, EoF, EoI, EoJ
		{
			// the RSA public modulus <tt>n</tt>
			private EEN n;
    
			// the RSA public exponent <tt>e</tt>
			private EEN e;

			// Constructs an RSA public key from the provided RSA public key
			// specification.
			internal RsaPublicKey(Eol rsaPublicKeySpec)
			{
				// Modulus and public exponent are read once; later changes to the spec are not
				// seen.
				n = rsaPublicKeySpec.i();
				e = rsaPublicKeySpec.D();
			}

			// Returns the public exponent <code>e</code>.
			public EEN Ya()
			{
				return e;
			}

			// Returns the public modulus <code>n</code>.
			public EEN Yf()
			{
				return n;
			}

			// Returns the X.509 SubjectPublicKeyInfo DER representation of the public key.
			public byte[] YJ()
			{
				var algId = new ETz();
				algId.pp("1.2.840.113549.1.1.1");
				// RSA AlgorithmIdentifier carries the OID followed by an explicit NULL parameter.
				algId.eI();
				byte[] algIdRaw = algId.ec();

				var seq = new ETz();
				// RSAPublicKey is SEQUENCE { modulus n, publicExponent e }, both INTEGERs in that
				// order.
				seq.D(n.dd(), 2);
				seq.D(e.dd(), 2);
				seq.ed();

				byte[] seqRaw = seq.ec();
				// The leading 0 byte is the unused-bit count that a BIT STRING needs before its
				// content.
				byte[] bitString1 = new byte[seqRaw.Length + 1];
				System.Array.Copy(seqRaw, 0, bitString1, 1, seqRaw.Length);
				bitString1[0] = (byte)0;

				var seq2 = new ETz();
				seq2.D(algIdRaw, 48);
				seq2.D(bitString1, 3);
				seq2.ed();

				return seq2.ec();
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				if(!(obj is Eok))
				{
					return false;
				}
				Eok p = (Eok)obj;

				// Two public keys are equal when both n and e match.
				return (p.Yf().Equals(n)) && (p.Ya().Equals(e));
			}
		}

		// Provides an implementation of the RSA private key defined in RFC 3447, section 3.2.
		private sealed class RsaPrivateKey : EoC, Eoh, EoI, EoJ
		{
			// the RSA modulus <tt>n</tt>
			private EEN n;
    
			// the RSA private exponent <tt>d</tt>
			private EEN d;

			// Constructs an RSA private key from the provided RSA private key
			// specification.
			internal RsaPrivateKey(EoY rsaPrivateKeySpec)
			{
				n = rsaPrivateKeySpec.j();
				d = rsaPrivateKeySpec.D();
			}

			// Returns the private exponent <code>d</code>
			public EEN Yh()
			{
				return d;
			}

			// Returns the public modulus <code>n</code>.
			public EEN Yf()
			{
				return n;
			}

			// No encoding is provided for this key form.
			public byte[] YJ()
			{
				return null;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				if(!(obj is EoC))
				{
					return false;
				}
				EoC p = (EoC)obj;

				// Equality here uses only n and d.
				return (p.Yf().Equals(n)) && (p.Yh().Equals(d));
			}
		}

		// Provides an implementation of the RSA private key in Chinese Remainder Theorem form, RFC 3447, section 3.2.
		private sealed class RsaPrivateCrtKey : Eop, EoC, Eoh, EoI, EoJ
		{
			// the RSA modulus <tt>n</tt>
			private EEN n;

			// the RSA private exponent <tt>d</tt>
			private EEN d;

			// the RSA public exponent <tt>e</tt>
			private EEN e;
    
			// the first prime factor
			private EEN p;

			// the second prime factor
			private EEN q;

			// the first factor's CRT exponent
			private EEN dp;

			// the second factor's CRT exponent
			private EEN dq;

			// the CRT coefficient
			private EEN qInv;

			// Constructs an RSA private key from the provided RSA private key
			// specification.
			internal RsaPrivateCrtKey(EoX rsaPrivateKeySpec)
			{
				n = rsaPrivateKeySpec.j();
				d = rsaPrivateKeySpec.D();
				e = rsaPrivateKeySpec.Q();
				p = rsaPrivateKeySpec.E();
				q = rsaPrivateKeySpec.R();
				dp = rsaPrivateKeySpec.F();
				dq = rsaPrivateKeySpec.B();
				qInv = rsaPrivateKeySpec.v();
			}

			// Returns the public exponent <code>e</code>
			public EEN Yd()
			{
				return e;
			}

			// Returns the first prime factor
			public EEN YM()
			{
				return p;
			}

			// Returns the second prime factor
			public EEN YS()
			{
				return q;
			}

			// Returns the first factor's CRT exponent
			public EEN Yq()
			{
				return dp;
			}

			// Returns the second factor's CRT exponent
			public EEN Yp()
			{
				return dq;
			}

			// Returns the CRT coefficient
			public EEN Yo()
			{
				return qInv;
			}

			// Returns the private exponent <code>d</code>
			public EEN Yh()
			{
				return d;
			}

			// Returns the public modulus <code>n</code>.
			public EEN Yf()
			{
				return n;
			}

			// PKCS #8 PrivateKeyInfo representation of the key.
			public byte[] YJ()
			{
				var algId = new ETz();
				algId.pp("1.2.840.113549.1.1.1");
				algId.eI();
				byte[] algIdRaw = algId.ec();

				var privKeyInfo = new ETz();
				// RSAPrivateKey field order is fixed: version 0, n, e, d, p, q, dp, dq, qInv;
				// reordering breaks parsing.
				privKeyInfo.k(0);
				privKeyInfo.D(n.dd(), 2);
				privKeyInfo.D(e.dd(), 2);
				privKeyInfo.D(d.dd(), 2);
				privKeyInfo.D(p.dd(), 2);
				privKeyInfo.D(q.dd(), 2);
				privKeyInfo.D(dp.dd(), 2);
				privKeyInfo.D(dq.dd(), 2);
				privKeyInfo.D(qInv.dd(), 2);
				privKeyInfo.ed();

				byte[] privKeyInfoRaw = privKeyInfo.ec();

				var seq = new ETz();
				// The outer PrivateKeyInfo also starts with version 0, then AlgorithmIdentifier,
				// then OCTET STRING (tag 4).
				seq.k(0);
				seq.D(algIdRaw, 48);
				seq.D(privKeyInfoRaw, 4);
				seq.ed();

				return seq.ec();
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				if(!(obj is Eop))
				{
					return false;
				}
				Eop other = (Eop)obj;

				// All eight values must match, so two keys with the same n and d but different
				// factors are unequal.
				return (other.Yf().Equals(n)) && (other.Yd().Equals(e)) && (other.Yh().Equals(d)) && (other.YM().Equals(p)) && (other.YS().Equals(q)) && (other.Yq().Equals(dp)) && (other.Yp().Equals(dq)) && (other.Yo().Equals(qInv));
			}
		}
	}
}
