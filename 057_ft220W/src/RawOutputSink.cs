namespace ft220W;

/// <summary>
/// Raw-output sink. It turns response text into rows, using a single repeat path when exactly one
/// is configured and the whole list otherwise.
/// </summary>
class RawOutputSink : ResponseSinkBase
{
	public oBg n;

	public RawOutputSink() : base()
	{
	}

	public RawOutputSink(ENQ context) : base(context)
	{
	}

	public override void Sb()
	{
		base.Sb();
			this.n.O(this.M);
	}

	public override void dJ(string contentType)
	{
		this.n.u(contentType);
	}

	public override void df(ENQ context)
	{
		if (this.n == null)
		{
			this.n = new oBg(context);
		}

		this.n.F(true);
		this.n.wL(false);
		v(context);
		if (this.cng.cw() == 1)
		{
			this.n.B(cng.bw(0));
		}
		else
		{
			this.n.G(this.cng);
		}

		this.n.C(base.n);
		this.n.E(this.C);
	}

	public override void da(object listener)
	{
		if (listener != null && listener is oBp)
		{
			this.n.k((oBp)listener);
		}
	}

	public override void SU()
	{
		if (this.Y.cw() == 1)
		{
			this.n.x(this.q, Y.bw(0), true);
		}
		else
		{
			this.n.R(this.q, this.Y, true);
		}
	}

	public override void cI(char[] buffer, int offset, int count)
	{
		this.n.y(buffer, offset, count);
	}

	public override void SN()
	{
		// N is read from n before the null check, so n must already be set at this point.
		this.N = this.n.B();
		if (this.n != null)
			this.n.x();
	}
}
