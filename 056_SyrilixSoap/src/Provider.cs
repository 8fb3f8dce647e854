/*
 * Factory for this provider's connection, read command, command builder and adapter, reached
 * through the static Instance.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Soap
{
    public class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
    {
        public static Provider Instance = new Provider();

        protected override string Name
        {
            get { return "Syrilix.Data.SoapProvider"; }
        }

        protected override BaseDataCommand CreateCommandInternal()
        {
            // Every generic command created here is a ReadCommand, which the adapter's BeforeFill
            // relies on when it casts.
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
            // The adapter gets the provider name along with the item cap.
            return new DataAdapter(RetrieveMaxItems(), Name);
        }
    }
}
