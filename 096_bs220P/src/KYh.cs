/*
 * Drives an LW kept in B from the reader callbacks, and also acts as an IRowHandler itself.
 * uK(OperationContext) builds a new LW on every call. uh() adds l to czu and hands czt, g and czu
 * to B, in that order. Each S call adds one to n and calls PK on the given context.
 */
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Collections;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class KYh : ReaderOperationBase, IRowHandler
    {
		public LW B;
		public KYh()
        {
		}

		public KYh(OperationContext r) : base(r)
        {
		}

		public override void uh(string v)
        {
			this.B.B(v);
		}

		public override void uK(OperationContext r)
        {
			this.B = new LW(r);
			this.Y(r);
		}

		public override void uv(object map)
        {
			if (map != null && map is IRowHandler) {
				this.B.a((IRowHandler)map);
			}
		}

		public override void uh()
        {
			czu.I((System.Collections.Generic.ICollection<string>)l);
			this.B.FJ(czt);
			this.B.FL(g);
			// A single czu entry is passed alone through O; any other count is passed as the
			// collection through Fb.
			if (czu.th() == 1)
            {
				this.B.O(czu.XP(0));
			}
			else
            {
				this.B.Fb(czu);
			}
		}

		public override void ew(char[] bytes, int i, int i1)
        {
			this.B.C(new string(bytes, i, i1));
		}

		public override void uK()
        {
			if (this.B != null)
            {
				this.B.L();
			}
		}

		/// <summary>
		/// Row callback from IRowHandler, so n counts the rows delivered to this object.
		/// </summary>
		public void S(OperationContext reader)
        {
			n++;
			reader.PK();
		}
	}

}
