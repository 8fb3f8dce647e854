namespace ft220W;

/// <summary>
/// JSON in/out sink. Element-name mappings are added on top of the aggregate mappings before they
/// are passed to the parser.
/// </summary>
class JsonInOutSink : ResponseSinkBase
{
	public ovT g;

	public JsonInOutSink() : base()
	{
	}

	public JsonInOutSink(ENQ context) : base(context)
	{
	}

	public override void Sb()
	{
		base.Sb();
			this.g.n(this.M);
	}

	public override void dJ(string contentType)
	{
		((ovd)this.g).y(contentType);
	}

	public override void df(ENQ context)
	{
		v(context);
		if (g == null)
		{
			this.g = new ovT(context);
		}

			// Sub-repeat elements are appended to the repeat paths.
			Y.R(cng);
	}

	public override void da(object listener)
	{
		if (listener != null && listener is oBY)
		{
			this.g.y((oBY)listener);
		}
	}

	public override void SU()
	{
		this.g.v(this.Y);
		if (this.n.R() > 0)
		{
				dQw keys = this.n.v();
			while (keys.VI())
			{
				string key = (string)keys.eZ();
				string value = (string)this.n.Q(key);
				q.i(key, value);
			}
		}

			this.g.MX(this.q);
	}

	public override void cI(char[] buffer, int offset, int count)
	{
		this.g.C(buffer, offset, count);
	}

	public override void SN()
	{
		if (this.g != null)
			this.g.W();
	}

	public override string Sc()
	{
		return this.g.x();
	}
}
