/*
 * Holds the TOP and SKIP counts read by the parser; both stay 0 when absent.
 */
namespace Syrilix.Data
{
	internal class SqlLimits
	{
		public int Top { get; set; }
		public int Skip { get; set; }
	}
}
