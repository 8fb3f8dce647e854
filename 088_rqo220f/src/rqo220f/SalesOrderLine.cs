namespace rqo220f
{
	/// <summary>
	/// A sales-order line that adds IsManuallyClosed and InvoicedAmount to the shared line fields.
	/// </summary>
	internal sealed class SalesOrderLine : ItemLineBase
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
			((AggregateBase)this).a = 0;
			((AggregateBase)this).P = new FieldBase[20];
			((AggregateBase)this).P[((AggregateBase)this).a++] = ((KGf)this).V;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.V;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.a;
			((AggregateBase)this).P[((AggregateBase)this).a++] = ((KGP)this).A;
			((AggregateBase)this).P[((AggregateBase)this).a++] = ((KGf)this).J;
			((AggregateBase)this).P[((AggregateBase)this).a++] = ((KGf)this).g;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.cyh;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.A;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.j;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.L;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.o;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.y;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.p;
			((AggregateBase)this).P[((AggregateBase)this).a++] = ((KGP)this).U;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.R;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.cyg;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.invoicedAmount;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.isManuallyClosed;
			((AggregateBase)this).P[((AggregateBase)this).a++] = this.cyk;
			((AggregateBase)this).P[((AggregateBase)this).a++] = base.S;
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
