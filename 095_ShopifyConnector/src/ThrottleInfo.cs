/*
 * Cost and throttle figures from one GraphQL response; a field left at -1 was not filled.
 */
namespace ShopifyConnector
{
	internal sealed class ThrottleInfo
	{
		public int availablePoints = -1; // currentlyAvailable
		public int requestedCost = -1; // requestedQueryCost
		public double restoreRate = -1; // restoreRate
		public long recordedAt = (long)-1;
	}
}
