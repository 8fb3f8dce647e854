/*
 * Supplies the ADO.NET-style factory objects for a record source: reads go through
 * RecordReadCommand, and inserts, updates and deletes go through the three record command types.
 * Both the command builder and the data adapter receive the limit from RetrieveMaxItems, and the
 * adapter also receives the provider's Name.
 */
using Syrilix.Data.ProviderBase;
using System.Data.Common;
namespace Syrilix.Data.Sdr.Operations.Ado
{
    /// <summary>
    /// The <see cref="RecordProvider{T}" />.
    /// </summary>
    /// <typeparam name="TConnection"></typeparam>
    public abstract class RecordProvider<TConnection> : BaseProvider<RecordInsertCommand, RecordUpdateCommand, RecordDeleteCommand>
        where TConnection : RecordDataConnection, new()
    {
        protected override BaseDataCommand CreateCommandInternal() => new RecordReadCommand();

        protected override BaseDataCommandBuilder<RecordInsertCommand, RecordUpdateCommand, RecordDeleteCommand> CreateCommandBuilderInternal() => new DataCommandBuilder<RecordInsertCommand, RecordUpdateCommand, RecordDeleteCommand>(RetrieveMaxItems());

        /// <summary>
        /// The new() constraint on TConnection is what lets each call build a fresh connection of
        /// the concrete type.
        /// </summary>
        protected override BaseDataConnection CreateConnectionInternal() => new TConnection();

        protected override BaseDataAdapter CreateDataAdapterInternal() => new RecordDataAdapter(RetrieveMaxItems(), Name);
    }
}
