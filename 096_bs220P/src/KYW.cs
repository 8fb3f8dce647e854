/*
 * Forwards the reader callbacks to an AggregateJsonParser in u. uK(OperationContext) sets up the
 * base state, creates u once and adds l to czu. uh() passes czu to u, merges czt into g and then
 * passes g. ew streams character ranges into u, and uv() returns u.w().
 */
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class KYW : ReaderOperationBase
    {
		public AggregateJsonParser u;
		public KYW()
        {
		}

		public KYW(OperationContext r) : base(r)
        {
		}

		public override void uu()
        {
			base.uu();
			u.M(czw);
		}

		public override void uh(string v)
        {
			((Kt)u).q(v);
		}

		public override void uK(OperationContext r)
        {
			// The base state is set up before u exists, and l is added to czu on every call, even
			// when u is reused.
			this.Y(r);
			if (u == null) {
				u = new AggregateJsonParser(r);
			}
			czu.I(l);
		}

		public override void uv(object map)
        {
			if (map != null && map is IRowHandler) {
				u.s((IRowHandler)map);
			}
		}

		public override void uh()
        {
			u.n(czu);
			// Every czt entry is written into g through g.B before FF runs, so the g that u
			// receives also carries czt's keys.
			if (czt.H() > 0)
            {
				CxY keys = czt.g();
				while (keys.Jb())
                {
					string key = (string)keys.Jo();
					string value = (string)czt.B(key);
					g.B(key, value);
				}
			}
			u.FF(g);
		}

		public override void ew(char[] bytes, int i, int i1)
        {
			u.S(bytes, i, i1);
		}

		public override void uK()
        {
			if (u != null)
            {
				u.B();
			}
		}

		public override string uv()
        {
			return u.w();
		}
	}
}
