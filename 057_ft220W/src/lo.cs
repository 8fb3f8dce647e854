/*
 * Seconds and fraction pair built for column type 17, printed as I.g.
 */
namespace ft220W
{
	internal sealed class lo
	{
		public readonly int I;
		public readonly int g;
		public lo(int a, int b)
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
