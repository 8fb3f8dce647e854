/*
 * Provider base that wires the record classes together. It creates connections of the given type
 * and read commands, plus an adapter and a command builder for record insert, update and delete
 * commands, both sized by RetrieveMaxItems.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public abstract class RecordProvider<TConnection> : BaseProvider<RecordInsertCommand, RecordUpdateCommand, RecordDeleteCommand>
		where TConnection : RecordDataConnection, new()
	{
		protected override BaseDataCommand CreateCommandInternal()
		{
			return new RecordReadCommand();
		}

		protected override BaseDataCommandBuilder<RecordInsertCommand, RecordUpdateCommand, RecordDeleteCommand> CreateCommandBuilderInternal()
		{
			return new DataCommandBuilder<RecordInsertCommand, RecordUpdateCommand, RecordDeleteCommand>(RetrieveMaxItems());
		}

		protected override BaseDataConnection CreateConnectionInternal()
		{
			return new TConnection();
		}

		protected override BaseDataAdapter CreateDataAdapterInternal()
		{
			return new RecordDataAdapter(RetrieveMaxItems(), Name);
		}
	}
}
