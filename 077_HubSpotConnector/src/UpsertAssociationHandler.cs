/*
 * Upsert handler that builds its requests with AssociationRequestBuilder after the base setup.
 */
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class UpsertAssociationHandler : UpsertObjectHandler
	{
		public override void CreateUpsertBuilder()
		{
			base.CreateUpsertBuilder();
			t = new AssociationRequestBuilder();
		}
	}
}
