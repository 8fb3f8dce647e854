/*
 * Hands out this provider's connection, read command, command builder and data adapter; the
 * builder and adapter both take their record limit from RetrieveMaxItems, and the adapter also
 * gets the provider name from Constants.
 */
using System.Data.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;
using Syrilix.Exchange;

namespace Syrilix.Exchange
{
    public class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
    {
        public static Provider Instance = new Provider();

        protected override string Name => Constants.ProviderName;

        /// <summary>
        /// Plain commands are ReadCommand instances, which DataAdapter.BeforeFill relies on when it
        /// casts the command.
        /// </summary>
        protected override BaseDataCommand CreateCommandInternal()
        {
            return new ReadCommand();
        }

        protected override BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
            CreateCommandBuilderInternal()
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
    }
}
