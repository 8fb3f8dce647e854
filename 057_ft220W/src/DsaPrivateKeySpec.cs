namespace ft220W
{
	// DSA private key specification: the private value x and the DSA parameters p, q and g.
	internal sealed class DsaPrivateKeySpec : EoB
	{
		private EEN x; // private value
		private EEN p; // prime modulus
		private EEN q; // sub-prime
		private EEN g; // base

		/// <summary>
		/// Stores the references as passed; no value is checked for null or range here.
		/// </summary>
		public DsaPrivateKeySpec(EEN x, EEN p, EEN q, EEN g)
		{
			this.x = x;
			this.p = p;
			this.q = q;
			this.g = g;
		}

		// Returns the private value, <code>x</code>.
		public EEN R()
		{
			return x;
		}

		// Returns the parameter <code>p</code>.
		public EEN A()
		{
			return p;
		}

		// Returns the parameter <code>q</code>.
		public EEN j()
		{
			return q;
		}

		// Returns the parameter <code>g</code>.
		public EEN t()
		{
			return g;
		}
	}
}
