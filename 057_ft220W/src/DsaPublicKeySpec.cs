namespace ft220W
{
	// DSA public key specification: the public value y and the DSA parameters p, q and g.
	internal sealed class DsaPublicKeySpec : EoB
	{
		// the public key
		private EEN publicValue;

		// the DSA parameters
		private EEN p;
		private EEN q;
		private EEN g;

		/// <summary>
		/// The public value y is kept in a field named publicValue; the parameters follow in p, q,
		/// g order.
		/// </summary>
		public DsaPublicKeySpec(EEN y, EEN p, EEN q, EEN g)
		{
			this.publicValue = y;
			this.p = p;
			this.q = q;
			this.g = g;
		}

		// Returns the public key value, <code>y</code>.
		public EEN O()
		{
			return publicValue;
		}

		// Returns the parameter <code>p</code>.
		public EEN R()
		{
			return p;
		}

		// Returns the parameter <code>q</code>.
		public EEN y()
		{
			return q;
		}

		// Returns the parameter <code>g</code>.
		public EEN A()
		{
			return g;
		}
	}
}
