namespace ft220W;

/// <summary>
/// XML in/out sink. Each processed row increments N.
/// </summary>
class XmlInOutSink : ResponseSinkBase, oBY
{
	public AggregatingXmlRowReader B;

	public XmlInOutSink() : base()
	{
	}

	public XmlInOutSink(ENQ context) : base(context)
	{
	}

	public override void dJ(string contentType)
	{
		((ovz)this.B).O(contentType);
	}

	public override void df(ENQ context)
	{
		this.B = new AggregatingXmlRowReader(context);
		this.v(context);
	}

	public override void da(object listener)
	{
		if (listener != null && listener is oBY)
		{
			this.B.O((oBY)listener);
		}
	}

	public override void SU()
	{
		// Sub-repeat elements are appended to the repeat paths before the parser receives them.
		this.Y.R(cng);
		this.B.Mh(this.n);
		this.B.Mf(this.q);
		if (this.Y.cw() == 1)
		{
			this.B.Q(this.Y.bw(0));
		}
		else
		{
			this.B.MJ(this.Y);
		}
	}

	public override void cI(char[] buffer, int offset, int count)
	{
		this.B.A(new string(buffer, offset, count));
	}

	public override void SN()
	{
		if (this.B != null)
			this.B.Sd();
	}

	/// <summary>
	/// Counts every row passed through before forwarding it.
	/// </summary>
	public void dd(ENQ context)
	{
			N++;
			context.dq();
	}
}
