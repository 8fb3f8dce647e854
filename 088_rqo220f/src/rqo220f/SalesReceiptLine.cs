namespace rqo220f
{
	internal sealed class SalesReceiptLine : ItemLineBase
	{
		public SalesReceiptLine()
		{
			this.O("SalesReceiptLine", 1, 1, 2);
		}

		public SalesReceiptLine(string value)
		{
			this.O("SalesReceiptLine", 1, 1, 2);
			this.sK(value);
			this.d = value;
		}

		protected internal override void nF()
		{
			base.nF();
			// Sets the element names to the SalesReceiptLine variants after base.nF has set its
			// own names.
			this.k("SalesReceiptLine");
			((KGf)this).X("SalesReceiptLineGroup");
			this.H("SalesReceiptLineRet");
			((KGf)this).P("SalesReceiptLineGroupRet");
		}
	}
}
