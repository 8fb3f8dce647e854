namespace ft220W;

partial class RawBodySink : ResponseSinkBase
{
	/// <summary>
	/// Raw sink. It collects the whole body and emits it as one attribute, named "response" by
	/// default.
	/// </summary>
	public static string c = "response";
	private readonly Bc encoding;
	private readonly string attributeName;
	protected internal okz I = new okz();

	private bool enabled = true;

	public RawBodySink(ENQ context) : base(context)
	{
		this.encoding = this.ParseEncoding((string)context.aq("RawResponseDialect_Encoding_Option"));
		this.attributeName = oCm.Ah((string)context.aq("RawResponseDialect_Response_Attr_Option"))?RawBodySink.c:(string)context.aq("RawResponseDialect_Response_Attr_Option");
	}

	public override void dJ(string contentType)
	{
	}

	public override void df(ENQ context)
	{
	}

	public override void da(object listener)
	{
	}

	public override void SU()
	{
	}

	public override void cI(char[] buffer, int offset, int count)
	{
			I.j(new string(buffer, offset, count));
	}

	/// <summary>
	/// Emits a single row no matter how many chunks arrived.
	/// </summary>
	public override void SN()
	{
		if (this.enabled)
		{
			cnh.dd().hg(true);
			cnh.TI(this.attributeName, this.GetResponseText());
			cnh.dq();
		}
	}

	private string GetResponseText()
	{
		if (this.encoding != Bc.Base64)
		{
			return I.i();
		}

		// In Base64 mode the collected text is encoded with qf.
		return oCm.qf(I.i());
	}

	/// <summary>
	/// Only "Base64" is recognised; any other value, including an empty one, means plain text.
	/// </summary>
	private Bc ParseEncoding(string option)
	{
		if (oCm.VU(option, "Base64"))
		{
			return Bc.Base64;
		}

		return Bc.Plain;
	}
}
