using System;

namespace ft220W
{
	// prime finite field Fp, supporting arithmetic modulo p
	internal sealed class PrimeField : ETI
	{
		private EEN p; // modulus p of this finite field

		// constructs the finite field Fp over modulus p.
		public PrimeField(EEN p)
		{
			if (p == null)
			{
				throw new NullReferenceException("P is null");
			}

			// The modulus must be positive; zero and negative values throw.
			if (p.P() != 1)
			{
				throw new ArgumentException("P is not positive");
			}

			this.p = p;
		}

		// Returns the size of this finite field
		public int gc()
		{
			// Field size is the bit length of p reported by dn, for example 256 for a 256-bit
			// prime.
			return p.dn();
		}

		// Returns the modulus p of the field
		public EEN Q()
		{
			return p;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (this == obj)
			{
				return true;
			}

			if (obj.GetType() != GetType())
			{
				return false;
			}

			return p.Equals(((PrimeField)obj).p);
		}

		public override int GetHashCode()
		{
			return p.GetHashCode();
		}
	}
}
