/*
 * Forwards the reader-operation callbacks to a Kh kept in p. Unlike the JSON variants, it builds a
 * new Kh on every uK(OperationContext) call, and it turns each character range from ew into a
 * string before passing it on.
 */
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class KYO : ReaderOperationBase
    {
		public Kh p;
		public KYO()
        {
		}

		public KYO(OperationContext r) : base(r)
        {
		}

		public override void uK(OperationContext r)
        {
			p = new Kh(r);
			p.Y(true);
			p.H(false);
			this.Y(r);
			if (l.th() == 1)
            {
				p.U(l.XP(0));
			}
			else
            {
				p.E(l);
			}
			p.l(czt);
			p.n(H);
		}
		public override void uv(object map)
        {
			if (map != null && map is RowHandlerMap)
            {
				p.C((RowHandlerMap)map);
			}
		}

		public override void uh(string v)
        {
			p.q(v);
		}

		public override void uh()
        {
			// One entry in czu goes to U as that single value; any other count gives B the whole
			// collection.
			if (czu.th() == 1)
            {
				p.U(g, czu.XP(0), true);
			}
			else
            {
				p.B(g, czu, true);
			}
		}

		public override void ew(char[] bytes, int i, int i1)
        {
			p.D(new string(bytes, i, i1));
		}

		public override void uK()
        {
			n = p.a();
			if (p != null)
            {
				p.D();
			}
		}
	}

}
