using Syrilix.Data.ProviderBase;

namespace Syrilix.Exchange
{
    using static Constants;

    /// <inheritdoc />
    internal class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
    {
        /// <summary>
        /// Gets the only instance available from this provider.
        /// </summary>
        public static Provider Instance = new Provider();

        /// <inheritdoc />
        protected override string Name => ProviderName;

        /// <inheritdoc />
        protected override BaseDataCommand CreateCommandInternal() => new ReadCommand();

        /// <inheritdoc />
        protected override BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand> CreateCommandBuilderInternal() => new DataCommandBuilder(RetrieveMaxItems());

        /// <inheritdoc />
        protected override BaseDataConnection CreateConnectionInternal() => new DataConnection();

        /// <inheritdoc />
        protected override BaseDataAdapter CreateDataAdapterInternal() => new DataAdapter(RetrieveMaxItems(), Name);
    }
}
