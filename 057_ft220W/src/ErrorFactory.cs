namespace ft220W;

/// <summary>
/// Error factory. It builds errors through a single static instance that can override message
/// texts.
/// </summary>
class ErrorFactory : okJ
{
	public static ErrorFactory q;
	private dQB<string, string> overrides;

	static ErrorFactory()
	{
		q = new ErrorFactory();
	}

	protected internal ErrorFactory() : base()
	{
			overrides = new dQB<string,string>();
	}

	public static ENT i(string code, string message)
	{
		return A(code, message, new object[0]);
	}

	public static ENT A(string code, string message, object[] args)
	{
		return oCT.k(q, code, message, args);
	}

	public static ENT G(string message, params object[] args)
	{
		return oCT.k(q, "500", message, args);
	}

	/// <summary>
	/// Only the key equal to oCT.ddk is looked up in the overrides; an empty or missing override
	/// keeps the original value.
	/// </summary>
	public string N(string key, string value)
	{
		string result = value;
		if (key.Equals(oCT.ddk))
		{
			string mapped = overrides.A(value);
			if (!oCm.Ah(mapped))
			{
				result = mapped;
			}
		}

		return result;
	}
}
