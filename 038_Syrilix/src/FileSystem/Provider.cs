/*
 * Supplies the provider's ADO.NET-style objects: ReadCommand for queries, DataConnection, and a
 * command builder and an adapter that are both limited by RetrieveMaxItems.
 */
namespace Syrilix.FileSystem
{
    using Syrilix.Data.ProviderBase;

    internal class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
    {
        public static string InvariantName => "Syrilix.FileSystem.Provider";

        protected override string Name => "Syrilix.FileSystem.Provider";

        protected override BaseDataCommand CreateCommandInternal() => new ReadCommand();

        protected override BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand> CreateCommandBuilderInternal()
        {
            return new DataCommandBuilder(this.RetrieveMaxItems());
        }

        protected override BaseDataConnection CreateConnectionInternal() => new DataConnection();

        protected override BaseDataAdapter CreateDataAdapterInternal() => new DataAdapter(this.RetrieveMaxItems());

        /// <summary>
        /// A single shared instance is exposed; InvariantName and Name hold the same string as
        /// Constants.ProviderName.
        /// </summary>
        public static Provider Instance = new Provider();
    }
}
