/*
 * Writes four parts in fixed order, then c, and reads them back from a byte array in that order,
 * stopping at the first part whose P is false.
 */
namespace rxo240o
{
	internal sealed class SBA : SfQ
	{
		public SBA()
		{
			base.c = 48;
			this.K.c = 160;
		}

		public override void Tx(global::rxo240o.Sfl d)
		{
			global::rxo240o.Sfl sfl = new global::rxo240o.Sfl();
			this.y.Tx(sfl);
			this.U.Tx(sfl);
			this.hky.Tx(sfl);
			this.K.Tx(sfl);
			sfl.G(this.c);
			d.p(sfl.Pr());
		}

		protected internal override int DQ(byte[] d, int e)
		{
			// The offset returned is how far reading got, even when it stops early.
			e = this.y.eZ(d, e);
			int result;
			if (!this.y.P)
			{
				result = e;
			}
			else
			{
				e = this.U.eZ(d, e);
				if (!this.U.P)
				{
					result = e;
				}
				else
				{
					e = this.hky.eZ(d, e);
					if (!this.hky.P)
					{
						result = e;
					}
					else
					{
						e = this.K.eZ(d, e);
						if (!this.K.P)
						{
							result = e;
						}
						else
						{
							// Only after all four parts succeed is a called for what follows.
							e = this.a(d, e);
							result = e;
						}
					}
				}
			}
			return result;
		}

		internal global::rxo240o.SOP y = new global::rxo240o.SOP();

		internal global::rxo240o.SxZ U = new global::rxo240o.SxZ();

		internal global::rxo240o.STQ hky = new global::rxo240o.STQ();

		internal global::rxo240o.Sxx K = new global::rxo240o.Sxx();
	}
}
