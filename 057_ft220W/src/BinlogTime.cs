namespace ft220W
{
	/// <summary>
	/// Time value with day count, sign, hour, minute, second and fraction. d is the zero time
	/// returned for size 0.
	/// </summary>
	internal sealed class BinlogTime
	{
		public readonly int o;
		public readonly bool Y;
		public readonly int l;
		public readonly int I;
		public readonly int W;
		public readonly int U;
		public BinlogTime(int a, bool b, int c, int e, int f, int g)
		{
			this.o = a;
			this.Y = b;
			this.l = c;
			this.I = e;
			this.W = f;
			this.U = g;
		}
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				this.l,
				":",
				this.I,
				":",
				this.W,
				".",
				this.U
			});
		}
		public static BinlogTime d = new BinlogTime(0, true, 0, 0, 0, 0);
	}
}
