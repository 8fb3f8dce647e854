namespace ft220W;

/// <summary>
/// XML sink base. Subclasses may set E before base.df runs, and that parser is kept.
/// </summary>
class XmlSinkBase : ResponseSinkBase
{
	public XmlRowReader E;

	public XmlSinkBase() : base()
	{
	}

	public override void Sb()
	{
		base.Sb();
	}

	public override void dJ(string contentType)
	{
		((ovz)this.E).O(contentType);
	}

	public override void df(ENQ context)
	{
		v(context);
		Y.R(cng);
		if (E == null)
		{
			this.E = new XmlRowReader(context);
		}
	}

	public override void da(object listener)
	{
		if (listener != null && listener is oBY)
		{
			this.E.O((oBY)listener);
		}
	}

	public override void SU()
	{
			E.MJ(Y);
			E.Mf(q);
	}

	public override void cI(char[] buffer, int offset, int count)
	{
			E.j(buffer, offset, count);
	}

	public override void SN()
	{
		if (this.E != null)
			this.E.Sd();
	}
}
