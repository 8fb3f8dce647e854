namespace ft220W;

/// <summary>
/// XML array sink. It uses the oJQ parser and passes only the repeat paths.
/// </summary>
class XmlArraySink : XmlSinkBase
{
	public XmlArraySink() : base()
	{
	}

	public override void df(ENQ context)
	{
		if (this.E == null)
		{
			E = new oJQ(context);
		}
		base.df(context);
	}

	public override void SU()
	{
		this.E.MJ(this.Y);
	}
}
