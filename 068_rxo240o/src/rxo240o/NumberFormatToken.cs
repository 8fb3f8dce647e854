namespace rxo240o
{
	/// <summary>
	/// A format token: O is the kind, K the text. g, kind 4 with empty text, marks end of input or
	/// nothing to return.
	/// </summary>
	internal sealed class NumberFormatToken
	{
		public NumberFormatToken(int a, string b)
		{
			this.O = a;
			this.K = b;
		}
		public int O;
		public string K = "";
		public static NumberFormatToken g = new NumberFormatToken(4, "");
	}
}
