/*
 * Runs a query by handing the connection's element retriever, field names and options to a new
 * DataReader.
 */
namespace Syrilix.FileSystem
{
    using System.Data;
    using System.Data.Common;

    using Syrilix.Data.ProviderBase;

    internal class ReadCommand : BaseDataCommand
    {
        protected override bool SupportsCommandText => true;

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // Connection must be a DataConnection; any other type fails the cast with
            // InvalidCastException.
            var connection = (DataConnection)this.Connection;

            return new DataReader(connection.FileSystemElementRetriever, connection.FieldNames, connection.RootPath, connection.IncludeExtendedAttributes, connection.IncludeOwner);
        }

        public override int ExecuteNonQuery() => ((DataConnection)this.Connection).FileSystemElementRetriever.Count;
    }
}
