/*
 * Factory for this provider's connection, read command, command builder and data adapter,
 * identified by a fixed invariant name and shared through the static Instance. The command builder
 * and adapter both receive the item limit from RetrieveMaxItems, and the builder passes it on to
 * InsertCommand.
 */
using Syrilix.Data.ProviderBase;
using Syrilix.CloudConnector.Common;
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    public class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
    {
        public static string InvariantName => "Syrilix.FileSystem.Provider";
        
        public static Provider Instance = new Provider();

        protected override BaseDataCommand CreateCommandInternal()
        {
            return new ReadCommand();
        }

        protected override BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand> CreateCommandBuilderInternal()
        {
            var maxItems = RetrieveMaxItems();
            return  new DataCommandBuilder(maxItems);
        }

        protected override BaseDataConnection CreateConnectionInternal()
        {
            return new DataConnection();
        }

        protected override BaseDataAdapter CreateDataAdapterInternal()
        {
            return new DataAdapter(RetrieveMaxItems());
        }

        protected override string Name => InvariantName;
    }
}
