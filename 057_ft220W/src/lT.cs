/*
 * Base event: R is the type code; pz.B sets n to the timestamp and c to the server id.
 */
namespace ft220W
{
	internal class lT
	{
		public readonly int R;
		public int n;
		public int c;
		public lT(int a)
		{
			this.R = a;
		}
	}
}
