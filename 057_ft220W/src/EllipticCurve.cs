using System;
using System.Linq;

namespace ft220W
{
	// an elliptic curve given by its field, its two coefficients and an optional seed.
	internal sealed class EllipticCurve
	{
		private ETI field; // field of this curve
		private EEN a; // first coefficient of the curve
		private EEN b; // second coefficient of the curve
		private byte[] seed; // seed of the curve

		public EllipticCurve(ETI field, EEN a, EEN b, byte[] seed)
		{
			if (field == null)
			{
				throw new NullReferenceException("field is null");
			}

			if (a == null)
			{
				throw new NullReferenceException("first coefficient is null");
			}

			if (b == null)
			{
				throw new NullReferenceException("second coefficient is null");
			}

			// Both coefficients must lie in the range 0 to p-1 when the field is prime.
			checkCoordinate(field, a, "first coefficient");
			checkCoordinate(field, b, "second coefficient");

			this.field = field;
			this.a = a;
			this.b = b;

			if (seed != null)
			{
				// The seed is copied in and copied again on every read, so callers cannot change
				// the stored bytes.
				this.seed = EYo.D(seed);
			}
		}

		public ETI m()
		{
			return field;
		}

		public EEN t()
		{
			return a;
		}

		public EEN y()
		{
			return b;
		}

		public byte[] O()
		{
			return (seed != null) ? EYo.D(seed) : null;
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

			EllipticCurve other = (EllipticCurve)obj;
			return (field.Equals(other.field) && a.Equals(other.a)
					&& b.Equals(other.b)
					&& (seed == null ? other.seed == null : other.seed != null && seed.SequenceEqual(other.seed)));
		}

		public override int GetHashCode()
		{
			// The seed adds only its length to the hash; its contents are compared in Equals.
			return (field.GetHashCode() << 6) + (a.GetHashCode() << 4)
				+ (b.GetHashCode() << 2) + ((seed == null) ? 0 : seed.Length);
		}

		private static void checkCoordinate(ETI field, EEN coordinate, string msg)
		{
			if (field is PrimeField)
			{
				// hv must return 1, meaning p is greater than the value; a value equal to p also
				// fails.
				if (((PrimeField)field).Q().hv(coordinate) != 1)
				{
					throw new ArgumentException(msg + " is too large");
				}

				if (coordinate.P() < 0)
				{
					throw new ArgumentException(msg + " is negative");
				}
			}
		}
	}
}
