/*
 * Handles queries on association tables using AssociationRequestBuilder for both request building
 * and translation. When an Id filter is present, the page size is fixed at 500.
 */
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class AssociationPagingHandler : HubSpotObjectQuery
	{
		public override void CreateRequestBuilder()
		{
			base.CreateRequestBuilder();
			t = new AssociationRequestBuilder();
		}

		protected internal override QueryTranslator CreateOperation()
		{
			QueryTranslator translator = new AssociationRequestBuilder();
			return translator;
		}

		protected internal override int GetDefaultPageSize()
		{
			if (hasIdFilter)
			{
				return 500;
			}

			return base.GetDefaultPageSize();
		}

		/// <summary>
		/// The maximum matches the default of 500 under an Id filter, so a larger page cannot be
		/// requested.
		/// </summary>
		protected internal override int GetMaxPageSize()
		{
			if (hasIdFilter)
			{
				return 500;
			}

			return base.GetMaxPageSize();
		}
	}
}
