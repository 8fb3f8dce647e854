namespace ft220W;

/// <summary>
/// Operation settings. Each field is filled from the settings row only while it is still empty, so
/// values set in code take priority over the row.
/// </summary>
class OperationSettings : oBI
{
	private bool useTransformSink;
	private string requestType = "";
	private string baseUrl = "";
	private string postData = "";
	private dQB<string, string> elementNames = new dQB<string, string>();
	private dQB<string, string> aggregateNames = new dQB<string, string>();
	private dQB<string, string> delimitedPaths = new dQB<string, string>();
	private dQC<string> subRepeatElements = new dQC<string>();
	private dQC<string> repeatElementPaths = new dQC<string>();
	/// <summary>
	/// The format defaults to FormData until the sink's format is copied in.
	/// </summary>
	protected internal Ead F = Ead.FormData;
	private string extraValue = "";
	private dQB<string, string> extraValues = new dQB<string, string>();

	public OperationSettings() : base()
	{
	}

	public string R()
	{
		return this.requestType;
	}

	public void u(string value)
	{
		this.requestType = value;
	}

	public dQB<string, string> x()
	{
		return this.elementNames;
	}

	public dQB<string, string> E()
	{
		return this.aggregateNames;
	}

	/// <summary>
	/// Stored as path → name, with arguments in the order (name, path).
	/// </summary>
	public void E(string name, string path)
	{
		this.aggregateNames.R(path, name);
	}

	public dQB<string, string> H()
	{
		return this.delimitedPaths;
	}

	/// <summary>
	/// Stored as name → path, the reverse of the parameter order, with arguments in the order
	/// (path, name).
	/// </summary>
	public void W(string path, string name)
	{
		this.delimitedPaths.R(name, path);
	}

	public dQC<string> P()
	{
		return this.subRepeatElements;
	}

	public dQC<string> s()
	{
		return this.repeatElementPaths;
	}

	public void Q(string path)
	{
		this.repeatElementPaths.Add(path);
	}

	public string v()
	{
		return this.postData;
	}

	public bool i()
	{
		return this.useTransformSink;
	}

	public Ead t()
	{
		return this.F;
	}

	public void x(Ead format)
	{
		this.F = format;
	}

	public void y(ENI settings)
	{
		if (oCm.Ah(this.requestType) && !oCm.Ah(settings.hr("requesttype")))
		{
			this.requestType = settings.hr("requesttype");
		}

		if (oCm.Ah(this.postData) && !oCm.Ah(settings.hr("postdata")))
		{
			this.postData = settings.hr("postdata");
		}

		if (oCm.Ah(this.baseUrl) && !oCm.Ah(settings.hr("baseurl")))
		{
			this.baseUrl = settings.hr("baseurl");
		}

		if (oCm.Ah(this.crf) && !oCm.Ah(settings.hr("url")))
		{
			this.crf = settings.hr("url");
		}

		// Only false can be replaced. Once the flag is true it stays true.
		if (!this.useTransformSink && !oCm.Ah(settings.hr("usetransformsink")))
		{
			this.useTransformSink = oCm.bH(settings.hr("usetransformsink"), false);
		}

		if (this.repeatElementPaths.cw() == 0)
		{
			for (int index = 0; index < settings.hT("repeatelementxpath"); index++)
			{
				this.repeatElementPaths.Add(settings.TJ("repeatelementxpath", index));
			}
		}

		if (this.subRepeatElements.cw() == 0)
		{
			for (int index = 0; index < settings.hT("subrepeatelement"); index++)
			{
				this.subRepeatElements.Add(settings.TJ("subrepeatelement", index));
			}
		}

		// Each element name is paired with the element path at the same index, so the two lists
		// must be aligned. A missing path entry gives a mismatched or null key.
		if (this.elementNames.y() == 0)
		{
			for (int index = 0; index < settings.hT("elementname"); index++)
			{
				this.elementNames.R(settings.TJ("elementpath", index), settings.TJ("elementname", index));
			}
		}

		if (this.aggregateNames.y() == 0)
		{
			for (int index = 0; index < settings.hT("aggregatepath"); index++)
			{
				this.aggregateNames.R(settings.TJ("aggregatepath", index), settings.TJ("aggregatename", index));
			}
		}

		// Keyed by path, like the other maps.
		if (this.delimitedPaths.y() == 0)
		{
			for (int index = 0; index < settings.hT("delimitedpath"); index++)
			{
				this.delimitedPaths.R(settings.TJ("delimitedpath", index), settings.TJ("delimitedname", index));
			}
		}
	}
}
