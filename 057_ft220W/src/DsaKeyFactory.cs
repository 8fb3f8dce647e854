using System;

namespace ft220W
{
	// Key factory for DSA keys.
	internal sealed class DsaKeyFactory : KeyFactory
	{
		// Constructs the provider.
		internal DsaKeyFactory() : base(null)
		{
		}

		// Constructs the provider.
		internal DsaKeyFactory(string providerClassName) : base(providerClassName)
		{
		}

		// Creates a public key from the provided key specification.
		public override EoF wY(EoB keySpec)
		{
			// Only a DSA public key spec is accepted; any other spec, including null, throws
			// before a key is built.
			if (!(keySpec is DsaPublicKeySpec))
			{
				throw new Exception("KeySpec must be a DSA public key spec.");
			}

			return new DsaPublicKey((DsaPublicKeySpec)keySpec);
		}

		// Creates a private key from the provided key specification.
		public override Eoh wg(EoB keySpec)
		{
			// Only a DSA private key spec is accepted; the message text is the same as for the
			// public case.
			if (!(keySpec is DsaPrivateKeySpec))
			{
				throw new Exception("KeySpec must be a DSA public key spec.");
			}

			return new DsaPrivateKey((DsaPrivateKeySpec)keySpec);
		}

		// The DSA parameters p, q and g.
		private sealed class DsaParameters : EoN
		{
			private EEN p;
			private EEN q;
			private EEN g;

			internal DsaParameters(EEN p, EEN q, EEN g)
			{
				this.p = p;
				this.q = q;
				this.g = g;
			}

			// Returns the parameter <code>p</code>.
			public EEN Yl()
			{
				return p;
			}

			// Returns the parameter <code>q</code>.
			public EEN Ye()
			{
				return q;
			}

			// Returns the parameter <code>g</code>.
			public EEN YV()
			{
				return g;
			}
		}

		// Provides an implementation of the DSA public key defined in RFC 3279, section 2.3.2.
		private sealed class DsaPublicKey : Eoa, Eog, EoF, EoI
		{
			// the public value <tt>y</tt>
			private EEN y;
    
			// the DSA parameter <tt>p</tt>, <tt>q</tt>, and <tt>g</tt>
			private EoN dsaParams;

			// Constructs a DSA public key from the provided DSA public key specification.
			internal DsaPublicKey(DsaPublicKeySpec dsaPublicKeySpec)
			{
				y = dsaPublicKeySpec.O();
				// Parameters are copied out of the spec in p, q, g order, which is the order the
				// DER encoders write them.
				dsaParams = new DsaParameters(dsaPublicKeySpec.R(), dsaPublicKeySpec.y(), dsaPublicKeySpec.A());
			}

			// Returns the public key value, <code>y</code>.
			public EEN gI()
			{
				return y;
			}

			// Returns the DSA parameters.
			public EoN YK()
			{
				return dsaParams;
			}

			// Returns the X.509 SubjectPublicKeyInfo DER encoding of the public key.
			public byte[] YJ()
			{
				// Dss-Parms is the INTEGER p, q and g (tag 2) in that order, later wrapped as a
				// SEQUENCE (tag 48).
				var seq1 = new ETz();
				seq1.D(dsaParams.Yl().dd(), 2);
				seq1.D(dsaParams.Ye().dd(), 2);
				seq1.D(dsaParams.YV().dd(), 2);

				byte[] seq1Raw = seq1.ec();

				var seq2 = new ETz();
				// The DSA algorithm OID goes before the parameter sequence inside
				// AlgorithmIdentifier.
				seq2.pp("1.2.840.10040.4.1");
				seq2.D(seq1Raw, 48);
				byte[] seq2Raw = seq2.ec();

				var seq3 = new ETz();
				seq3.D(y.dd(), 2);
				byte[] bitString1 = seq3.ec();
				// A BIT STRING body starts with the count of unused bits, here 0, so the encoded
				// INTEGER y is shifted one byte right.
				byte[] bitString2 = new byte[bitString1.Length + 1];
				Array.Copy(bitString1, 0, bitString2, 1, bitString1.Length);
				bitString2[0] = (byte) 0;

				var seq4 = new ETz();
				seq4.D(seq2Raw, 48);
				// Tag 3 is BIT STRING; tag 48 is SEQUENCE, so the result is SEQUENCE {
				// AlgorithmIdentifier, BIT STRING }.
				seq4.D(bitString2, 3);
				seq4.ed(); 

				return seq4.ec();
			}

			/// <summary>
			/// The hash stays by reference, so two keys that are Equal can still hash differently.
			/// </summary>
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				// Any key of the public DSA type compares by p, q, g and y, not only instances of
				// this class.
				if(!(obj is Eoa))
				{
					return false;
				}
				Eoa p = (Eoa)obj;

				EoN params_ = p.YK();
				return (params_.Yl().Equals(dsaParams.Yl())
						&& (params_.Ye().Equals(dsaParams.Ye()))
						&& (params_.YV().Equals(dsaParams.YV()))) &&
						(p.gI().Equals(y));
			}
		}

		// Provides an implementation of the DSA private key.
		private sealed class DsaPrivateKey : Eom, Eog, Eoh, EoI
		{
			// the private value <tt>x</tt>
			private EEN privateValue;
    
			// the DSA parameter <tt>p</tt>, <tt>q</tt>, and <tt>g</tt>
			private EoN dsaParams;

			// Constructs a DSA private key from the provided DSA private key specification.
			internal DsaPrivateKey(DsaPrivateKeySpec dsaPrivateKeySpec)
			{
				privateValue = dsaPrivateKeySpec.R();
				dsaParams = new DsaParameters(dsaPrivateKeySpec.A(), dsaPrivateKeySpec.j(), dsaPrivateKeySpec.t());
			}

			// Returns the private key value, <code>x</code>.
			public EEN YZ()
			{
				return privateValue;
			}

			// Returns the DSA parameters.
			public EoN YK()
			{
				return dsaParams;
			}

			// Returns the PKCS #8 DER representation of the private key.
			public byte[] YJ()
			{
				var seq1 = new ETz();
				seq1.D(dsaParams.Yl().dd(), 2);
				seq1.D(dsaParams.Ye().dd(), 2);
				seq1.D(dsaParams.YV().dd(), 2);

				byte[] seq1Raw = seq1.ec();

				var seq2 = new ETz();
				seq2.pp("1.2.840.10040.4.1");
				seq2.D(seq1Raw, 48);
				byte[] seq2Raw = seq2.ec();

				var seq3 = new ETz();
				seq3.D(privateValue.dd(), 2);
				byte[] seq3Raw = seq3.ec();

				var seq4 = new ETz();
				// The version 0 goes first, then AlgorithmIdentifier, then the OCTET STRING (tag
				// 4) holding the INTEGER x.
				seq4.k(0);
				seq4.D(seq2Raw, 48);
				seq4.D(seq3Raw, 4);
				seq4.ed();

				return seq4.ec();
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				// Equality covers the parameters and the private value x.
				if (!(obj is Eom))
				{
					return false;
				}

				Eom p = (Eom) obj;
				EoN params_ = p.YK();
				return (params_.Yl().Equals(dsaParams.Yl())
					&& (params_.Ye().Equals(dsaParams.Ye()))
					&& (params_.YV().Equals(dsaParams.YV()))) &&
					(p.YZ().Equals(privateValue));
			}
		}
	}
}
