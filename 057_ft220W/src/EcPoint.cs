using System;

namespace ft220W
{
	// affine coordinate form of a ECC point, including point on elliptic curves and infinity point at origin.
	internal sealed class EcPoint
	{
		private EEN x;
		private EEN y;

		private EcPoint()
		{
			x = y = null;
		}

		public EcPoint(EEN x, EEN y)
		{
			if (x == null || y == null)
			{
				throw new NullReferenceException("Affine coordinate x or y is null");
			}

			this.x = x;
			this.y = y;
		}

		public EEN O()
		{
			return x;
		}

		public EEN R()
		{
			return y;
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

			// The infinity point has null coordinates, so it must not reach the coordinate
			// comparison below.
			if (this == P)
			{
				return false;
			}

			if (obj.GetType() != GetType())
			{
				return false;
			}

			return (x.Equals(((EcPoint)obj).x) && y.Equals(((EcPoint)obj).y));
		}

		public override int GetHashCode()
		{
			// Infinity hashes to 0 because x and y are null there.
			if (Equals(P))
			{
				return 0;
			}

			// The shift count comes from y's hash, and C# only uses its low five bits for an int
			// shift.
			return x.GetHashCode() << (5 + y.GetHashCode());
		}

		/// <summary>
		/// the ECC point of infinity at origin, neutral point of ECC operation
		/// </summary>
		public static readonly EcPoint P = new EcPoint();
	}
}
