/*
 * Builds a URL by appending its parameters to the base URL as key=value pairs.
 */
namespace ft220W;

class Eav
{
	private readonly string baseUrl;
	private bool encodeValues;
	private dQB<string, string> parameters;
	
	public override string ToString()
	{
		if (this.parameters.y() == 0)
		{
			return this.baseUrl;
		}

			dEB builder = new dEB(this.baseUrl);
		dQw keys = this.parameters.B();
		// Uses & when the base already has a query; for example, base a?x=1 with b=2 gives
		// a?x=1&b=2. Only values are encoded, never keys.
		builder.lT(this.baseUrl.Contains("?")?"&":"?");
		string key, value;
		bool first = true;
		while (keys.VI())
		{
				key = (string)keys.eZ();
				value = this.parameters.A(key);
			if (first)
			{
				first = false;
			}
			else
			{
				builder.lT("&");
			}

				builder.lT(key);
				builder.lT("=");
				builder.lT(this.encodeValues ? oCm.Aj(value) : value);
		}

		return builder.ToString();
	}
}
