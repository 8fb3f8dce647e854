/*
 * Replaces the list builder with an AssociationRequestBuilder after the base setup runs.
 */
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class AssociationListHandler : ObjectBatchWrite
	{
		public override void CreateListBuilder()
		{
			base.CreateListBuilder();
			t = new AssociationRequestBuilder();
		}
	}
}
