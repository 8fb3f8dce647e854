namespace ft220W;

/// <summary>
/// XML output sink. It uses one sub-repeat element when exactly one is set and the list otherwise.
/// </summary>
class XmlOutputSink : ResponseSinkBase
{
	public ovk s;

	public XmlOutputSink() : base()
	{
	}

	public XmlOutputSink(ENQ context) : base(context)
	{
	}

	public override void df(ENQ context)
	{
		s = new ovk(context);
		this.s.P(true);
		this.s.k(false);
		v(context);
		if (cng.cw() == 1)
		{
			this.s.i(cng.bw(0));
		}
		else
		{
			this.s.s(this.cng);
		}

		this.s.n(this.n);
		this.s.G(this.C);
	}

	public override void da(object listener)
	{
		if (listener != null && listener is oBl)
		{
			this.s.H((oBl)listener);
		}
	}

	public override void dJ(string contentType)
	{
		this.s.C(contentType);
	}

	public override void SU()
	{
		if (this.Y.cw() == 1)
		{
			this.s.v(this.q, this.Y.bw(0), true);
		}
		else
		{
			this.s.t(this.q, this.Y, true);
		}
	}

	public override void cI(char[] buffer, int offset, int count)
	{
		this.s.O(new string(buffer, offset, count));
	}

	public override void SN()
	{
		if (this.s != null)
		{
			// N is read from s before A is called, and only when s has been set.
			N = s.u();
			this.s.A();
		}
	}
}
