/*
 * Factory for this XML provider, filling the base provider's hooks with its connection, read
 * command, command builder and data adapter, and exposing one shared static instance. Builders and
 * adapters are given the item limit from RetrieveMaxItems, and the adapter also gets the provider
 * name.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{
	internal class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
	{
        public static Provider Instance = new Provider();

		protected override BaseDataCommand CreateCommandInternal()
		{
			return new ReadCommand();
		}

		protected override BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand> CreateCommandBuilderInternal()
		{
			return new DataCommandBuilder(RetrieveMaxItems());
		}

		protected override BaseDataConnection CreateConnectionInternal()
		{
			return new DataConnection();
		}

		protected override BaseDataAdapter CreateDataAdapterInternal()
		{
			return new DataAdapter(RetrieveMaxItems(), Name);
		}

		protected override string Name
		{
			get { return "Syrilix.Xml.Provider"; }
		}
	}
}
