namespace rqo220f
{
	/// <summary>
	/// A sales-order line that adds IsManuallyClosed and InvoicedAmount to the shared line fields.
	/// </summary>
	internal sealed class SalesOrderLine : KGD
	{
		public SalesOrderLine()
		{
			this.O("SalesOrderLine", 1, 1, 2);
		}

		public SalesOrderLine(string value)
		{
			this.O("SalesOrderLine", 1, 1, 2);
			this.sK(value);
			this.d = value;
		}

		protected internal override void nF()
		{
			base.nF();
			this.isManuallyClosed = new KbS(null, 0, "IsManuallyClosed", "IsManuallyClosed", 2, 1, 2);
			this.invoicedAmount = new KOe(null, "", "InvoicedAmount", "Invoiced", 2, 2, 0);
			((KGn)this).a = 0;
			((KGn)this).P = new KGK[20];
			((KGn)this).P[((KGn)this).a++] = ((KGf)this).V;
			((KGn)this).P[((KGn)this).a++] = this.V;
			((KGn)this).P[((KGn)this).a++] = this.a;
			((KGn)this).P[((KGn)this).a++] = ((KGP)this).A;
			((KGn)this).P[((KGn)this).a++] = ((KGf)this).J;
			((KGn)this).P[((KGn)this).a++] = ((KGf)this).g;
			((KGn)this).P[((KGn)this).a++] = this.cyh;
			((KGn)this).P[((KGn)this).a++] = this.A;
			((KGn)this).P[((KGn)this).a++] = this.j;
			((KGn)this).P[((KGn)this).a++] = this.L;
			((KGn)this).P[((KGn)this).a++] = this.o;
			((KGn)this).P[((KGn)this).a++] = this.y;
			((KGn)this).P[((KGn)this).a++] = this.p;
			((KGn)this).P[((KGn)this).a++] = ((KGP)this).U;
			((KGn)this).P[((KGn)this).a++] = this.R;
			((KGn)this).P[((KGn)this).a++] = this.cyg;
			((KGn)this).P[((KGn)this).a++] = this.invoicedAmount;
			((KGn)this).P[((KGn)this).a++] = this.isManuallyClosed;
			((KGn)this).P[((KGn)this).a++] = this.cyk;
			((KGn)this).P[((KGn)this).a++] = base.S;
		}

		public int Y()
		{
			int result = this.isManuallyClosed.b();
			return result;
		}

		public string X()
		{
			string text = this.invoicedAmount.H();
			return text;
		}

		public void S(int value)
		{
			// Sb runs before the flag is stored, so setting IsManuallyClosed goes through the same
			// preparation as other line edits.
			this.Sb();
			this.isManuallyClosed.a(value);
		}

		private KbS isManuallyClosed;

		private KOe invoicedAmount;
	}
}
