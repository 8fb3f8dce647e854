namespace ft220W;

/// <summary>
/// JSON batch sink. It passes only the repeat paths, with no element names.
/// </summary>
class JsonBatchSink : JsonOutputSink
{
	public JsonBatchSink(ENQ context) : base(context)
	{
	}

	public override void df(ENQ context)
	{
		w = new StreamingJsonRowBuilder(context);
		base.df(context);
	}

	public override void SU()
	{
		w.v(Y);
	}
}
