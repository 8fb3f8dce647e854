/*
 * KYM forwards the reader callbacks to an LV in C, creating it on first setup after adding l to
 * czu. Its uh() hands C czu and then g. KYn and KYa install an Lt or an LB before the base setup,
 * so the base keeps it, and their uh() passes only czu.
 */
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Collections;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
    internal class KYM : ReaderOperationBase
    {
		public LV C;
		public KYM()
        {
		}

		public override void uu()
        {
			base.uu();
		}

		public override void uh(string v)
        {
			this.C.B(v);
		}

		public override void uK(OperationContext r)
        {
			this.Y(r);
			// l is added to czu on every setup call, even when C already exists from an earlier
			// one.
			czu.I((System.Collections.Generic.ICollection<string>)l);
			if (this.C == null)
            {
				this.C = new LV(r);
			}
		}

		public override void uv(object map)
        {
			if (map != null && map is IRowHandler) {
				this.C.a((IRowHandler)map);
			}
		}

		public override void uh()
        {
			this.C.Fb(czu);
			this.C.FL(g);
		}

		public override void ew(char[] bytes, int i, int i1)
        {
			// Character ranges go to C.H as they are, without building a string first.
			this.C.H(bytes, i, i1);
		}

		public override void uK()
        {
			if (this.C != null)
            {
				this.C.L();
			}
		}
	}

	internal class KYn : KYM
    {
		public KYn()
        {
		}

		public override void uK(OperationContext r)
        {
			// Lt is installed only while C is null, so a parser left from an earlier setup is
			// reused.
			if (this.C == null)
            {
				this.C = new Lt(r);
			}
			base.uK(r);
		}

		public override void uh()
        {
			this.C.Fb(czu);
		}
	}

	internal class KYa : KYM
    {
		public KYa()
        {
		}

		public override void uK(OperationContext r)
        {
			if (this.C == null)
            {
				this.C = new LB(r);
			}
			base.uK(r);
		}

		public override void uh()
        {
			this.C.Fb(czu);
		}
	}
}
