/*
 * Forwards the reader-operation callbacks to a JsonRowReader kept in u. uK(OperationContext)
 * creates u on first use and configures it from base-class state. uh() hands over czu and g, ew
 * streams character ranges into it, and uK() stores u.v() in n before calling u.l().
 */
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class KYB : ReaderOperationBase
    {
		public JsonRowReader u;
		public KYB()
        {
		}

		public KYB(OperationContext r) : base(r)
        {
		}

		public override void uu()
        {
			base.uu();
			u.B(czw);
		}

		public override void uh(string v)
        {
			u.V(v);
		}

		public override void uK(OperationContext r)
        {
			if (u == null) {
				u = new JsonRowReader(r);
			}
			u.C(true);
			u.O(false);
			this.Y(r);
			// A single entry in l is passed on its own through s. Any other count passes the whole
			// collection through f.
			if (l.th() == 1)
            {
				u.s(l.XP(0));
			}
			else
            {
				u.f(l);
			}
			u.I(czt);
			u.j(H);
		}
		public override void uv(object map)
        {
			if (map != null && map is IAnswerRowHandler) {
				u.x((IAnswerRowHandler)map);
			}
		}
		public override void uh()
        {
			if (czu.th() == 1)
            {
				u.p(g, czu.XP(0), true);
			} else
            {
				u.q(g, czu, true);
			}
		}

		public override void ew(char[] bytes, int i, int i1)
        {
			u.g(bytes, i, i1);
		}

		public override void uK()
        {
			n = u.v();
			if (u != null)
            {
				u.l();
			}
		}
	}

}
