/*
 * Format description event; pz indexes Y by event type in GetPostHeaderLength.
 */
namespace ft220W
{
	internal class lR : lT
	{
		public int k;
		public string aij;
		public int i;
		public int y;
		public byte[] Y;
		public lR() : base(15)
		{
		}
	}
}
