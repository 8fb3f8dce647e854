/*
 * Start event; pz.ReadStartEvent copies S into the parser's binlogVersion.
 */
namespace ft220W
{
	internal class ld : lT
	{
		public int S;
		public string N;
		public int q;
		public ld() : base(1)
		{
		}
	}
}
