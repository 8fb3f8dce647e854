namespace ft220W;

/// <summary>
/// JSON output sink. The typed parser is used only when aggregate mappings exist.
/// </summary>
class JsonOutputSink : ResponseSinkBase
{
	public ovo w;

	public JsonOutputSink() : base()
	{
	}

	public JsonOutputSink(ENQ context) : base(context)
	{
	}

	public override void Sb()
	{
		base.Sb();
			this.w.n(this.M);
	}

	public override void dJ(string contentType)
	{
		((ovd)this.w).y(contentType);
	}

	public override void df(ENQ context)
	{
		v(context);
		if (w == null)
		{
			// Subclasses set w before calling this method, so their parser is kept.
			this.w = this.n.R() == 0 ? new ovo(context) : new ovT(context);
		}
		this.Y.R(this.cng);
		if (this.n.R() > 0)
		{
				this.w.MX(this.n);
		}
	}

	public override void da(object listener)
	{
		if (listener != null && listener is oBY)
		{
			this.w.y((oBY)listener);
		}
	}

	public override void SU()
	{
		this.w.v(this.Y);
		this.w.MX(this.q);
	}

	public override void cI(char[] buffer, int offset, int count)
	{
		this.w.C(buffer, offset, count);
	}

	public override void SN()
	{
		if (this.w != null)
			this.w.W();
	}

	public override string Sc()
	{
		return this.w.x();
	}
}
