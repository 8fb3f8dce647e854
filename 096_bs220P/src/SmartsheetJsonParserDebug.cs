/*
 * KYt forwards the reader callbacks to a parser kept in x, typed as JsonEventParser. KYs and KYf
 * put a KQ or Kf into x before the base setup runs, so the base keeps that parser. Their uh()
 * passes only czu and never hands g to the parser.
 */
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Collections;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class KYt : ReaderOperationBase
    {
		public JsonEventParser x;
		public KYt()
        {
		}

		public KYt(OperationContext r) : base(r)
        {
		}

		public override void uu()
        {
			base.uu();
			x.M(czw);
		}

		public override void uh(string v)
        {
			((Kt)x).q(v);
		}

		public override void uK(OperationContext r)
        {
			this.Y(r);
			// The parser is chosen only on first use: JsonEventParser when czt is empty, otherwise AggregateJsonParser, which
			// also receives czt.
			if (x == null)
            {
				if (czt.H() == 0)
                {
					x = new JsonEventParser(r);
				}
				else
                {
					x = new AggregateJsonParser(r);
				}
			}
			// l is added to czu on every setup call, not only when the parser is created.
			czu.I((System.Collections.Generic.ICollection<string>)l);
			if (czt.H() > 0)
            {
				// czt goes to the parser here at setup, and g goes later in uh(), both through FF.
				x.FF(czt);
			}
		}

		public override void uv(object map)
        {
			if (map != null && map is IRowHandler) {
				x.s((IRowHandler)map);
			}
		}

		public override void uh()
        {
			x.n(czu);
			x.FF(g);
		}

		public override void ew(char[] bytes, int i, int i1)
        {
			x.S(bytes, i, i1);
		}

		public override void uK()
        {
			if (x != null)
            {
				x.B();
			}
		}

		/// <summary>
		/// x must already be set by uK(OperationContext) before this is called.
		/// </summary>
		public override string uv()
        {
			return x.w();
		}
	}
	internal class KYs : KYt
    {
		public KYs(OperationContext r) : base(r)
        {
		}

		public override void uK(OperationContext r)
        {
			// Set before base.uK, so the base's null check keeps this parser; a new KQ is made on
			// every setup call.
			x = new KQ(r);
			base.uK(r);
		}
		public override void uh()
        {
			x.n(czu);
		}
	}
	internal class KYf : KYt
    {
		public KYf(OperationContext r) : base(r)
        {
		}

		public override void uK(OperationContext r)
        {
			// Same order as KYs: the Kf is in place before the base decides on a parser.
			x = new Kf(r);
			base.uK(r);
		}

		public override void uh()
        {
			x.n(czu);
		}
	}
}
