namespace ft220W;

/// <summary>
/// Base for response sinks. The constructor calls the virtual df and then SU, so subclass fields
/// are not yet initialised when these run.
/// </summary>
abstract class ResponseSinkBase
{
	public ENQ cnh;
	public oBJ M;
	protected internal int N;
	public dQh n = new dQh();
	public dQh q = new dQh();
	public dQh C = new dQh();
	public dQC<string> Y = new dQC<string>();
	public dQC<string> cng = new dQC<string>();

	public ResponseSinkBase() : base()
	{
	}

	public ResponseSinkBase(ENQ context) : this(context, true)
	{
	}

	public ResponseSinkBase(ENQ context, bool setup) : base()
	{
		this.cnh = context;
		df(context);
		if (setup)
		{
			SU();
		}
	}

	public virtual void Sb()
	{
		this.M = new oBJ(cnh);
	}

	/// <summary>
	/// Maps the sink type back to its format. Subclasses must be tested before their base classes;
	/// JsonArraySink and XmlArraySink are not listed and fall to their base types' results.
	/// </summary>
	public Ead P()
	{
		if (this is RawOutputSink)
		{
			return Ead.RawOut;
		}
		else
		{
			if (this is JsonOutputSink)
			{
				return Ead.JSONOut;
			}
			else
			{
				if (this is JsonInOutSink)
				{
					return Ead.JSONInOut;
				}
				else
				{
					if (this is JsonBatchSink)
					{
						return Ead.JSONInOutBatch;
					}
					else
					{
						if (this is XmlOutputSink)
						{
							return Ead.XMLOut;
						}
						else
						{
							if (this is XmlInOutSink)
							{
								return Ead.XMLInOut;
							}
							else
							{
								if (this is XmlArraySink)
								{
									return Ead.XMLInOutArray;
								}
								else
								{
									if (this is Eal)
									{
										return Ead.XMLInOutBatch;
									}
									else
									{
										if (this is FileOutputSink)
										{
											return Ead.File;
										}
										else
										{
											if (this is Emp)
											{
												return Ead.XML;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return Ead.FormData;
	}

	/// <summary>
	/// Mappings come from the cached settings when they are present, otherwise directly from the
	/// context.
	/// </summary>
	public void v(ENQ context)
	{
			OperationSettings settings = (OperationSettings)context.aK("OpSettings");
		if (settings == null)
		{
			this.W(context);
			return;
		}

		this.n.R((System.Collections.Hashtable)settings.E());
		this.q.R((System.Collections.Hashtable)settings.x());
		this.Y.R(settings.s());
		this.cng.R(settings.P());
		this.C.R((System.Collections.Hashtable)settings.H());
	}

	/// <summary>
	/// Creates the sink for a format. Formats with no match get the raw sink RawBodySink. For File, append
	/// defaults to true.
	/// </summary>
	public static ResponseSinkBase i(Ead format, ENQ context)
	{
		if (format == Ead.RawOut)
		{
			return new RawOutputSink(context);
		}
		else
		{
			if (format == Ead.JSONOut)
			{
				return new JsonOutputSink(context);
			}
			else
			{
				if (format == Ead.JSONInOut)
				{
					return new JsonInOutSink(context);
				}
				else
				{
					if (format == Ead.JSONInOutBatch)
					{
						return new JsonBatchSink(context);
					}
					else
					{
						if (format == Ead.JSONInOutArray)
						{
							return new JsonArraySink(context);
						}
						else
						{
							if (format == Ead.XMLOut)
							{
								return new XmlOutputSink(context);
							}
							else
							{
								if (format == Ead.XMLInOut)
								{
									return new XmlInOutSink(context);
								}
								else
								{
									if (format == Ead.File)
									{
										return new FileOutputSink(context, context.aq("filepath"), oCm.bH(context.aq("append"), true));
									}
								}
							}
						}
					}
				}
			}
		}

		return new RawBodySink(context);
	}

	/// <summary>
	/// Note that delimitedpath is read up to the count of delimitedname, so the two lists must be
	/// aligned.
	/// </summary>
	public void W(ENQ context)
	{
		for (int index = 0; index < context.aS("aggregatename"); index++)
		{
			this.n.i(context.rZ("aggregatepath", index), context.rZ("aggregatename", index));
		}

		for (int index = 0; index < context.aS("elementname"); index++)
		{
			this.q.i(context.rZ("elementpath", index), context.rZ("elementname", index));
		}

		for (int index = 0; index < context.aS("repeatelementxpath"); index++)
		{
			this.Y.Add(context.rZ("repeatelementxpath", index));
		}

		for (int index = 0; index < context.aS("subrepeatelement"); index++)
		{
			this.cng.Add(context.rZ("subrepeatelement", index));
		}

		for (int index = 0; index < context.aS("delimitedname"); index++)
		{
			this.C.i(context.rZ("delimitedpath", index), context.rZ("delimitedname", index));
		}
	}

	public abstract void dJ(string p0);

	public abstract void df(ENQ p0);

	public abstract void da(object p0);

	public abstract void SU();

	public abstract void cI(char[] p0, int p1, int p2);

	public abstract void SN();

	public virtual string Sc()
	{
		return null;
	}
}
