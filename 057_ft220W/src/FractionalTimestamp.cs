namespace ft220W
{
	/// <summary>
	/// Timestamp in whole seconds plus fractional part.
	/// </summary>
	internal sealed class FractionalTimestamp
	{
		public readonly int I;
		public readonly int g;
		public FractionalTimestamp(int a, int b)
		{
			this.I = a;
			this.g = b;
		}
		public override string ToString()
		{
			return this.I + "." + this.g;
		}
	}
}
