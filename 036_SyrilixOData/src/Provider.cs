/*
 * Singleton provider under a fixed name. Its connections are of type DataConnection, and its
 * adapters are DataAdapter instances limited by RetrieveMaxItems.
 */
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr.Operations.Ado;

namespace Syrilix.OData
{
	public sealed class Provider : RecordProvider<DataConnection>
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
