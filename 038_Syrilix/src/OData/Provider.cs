/*
 * Provider for DataConnection, exposed as the single Instance; its data adapters are created with
 * RetrieveMaxItems and the provider name.
 */
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr.Operations.Ado;

namespace Syrilix.OData
{
	internal sealed class Provider : RecordProvider<DataConnection>
	{
		public static readonly Provider Instance = new Provider();

		protected override string Name
		{
			get { return "Syrilix.OData.Provider"; }
		}

		protected override BaseDataAdapter CreateDataAdapterInternal()
		{
			return new DataAdapter(RetrieveMaxItems(), Name);
		}
	}
}
