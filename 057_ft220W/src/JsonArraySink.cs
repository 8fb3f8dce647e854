namespace ft220W;

/// <summary>
/// JSON array output sink. It passes only the repeat paths, with no element names.
/// </summary>
class JsonArraySink : JsonOutputSink
{
	public JsonArraySink(ENQ context) : base(context)
	{
	}

	public override void df(ENQ context)
	{
		this.w = new CachedJsonRowBuilder(context);
		base.df(context);
	}

	public override void SU()
	{
		this.w.v(this.Y);
	}
}
