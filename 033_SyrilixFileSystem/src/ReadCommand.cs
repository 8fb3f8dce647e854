/*
 * Database command over the file system: a read returns a DataReader built from the connection's
 * file system and field settings, and ExecuteNonQuery returns the file system's Count, not a
 * number of changed rows.
 */
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.FileSystem
{
    public class ReadCommand : BaseDataCommand
    {
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // Connection must be a DataConnection; any other type throws InvalidCastException
            // here.
            DataConnection connection = (DataConnection)Connection;
            return new DataReader(connection.FileSystem, connection.FieldNames, connection.IncludeExtendedAttributes, connection.IncludeOwner);
        }

        public override int ExecuteNonQuery()
        {
            DataConnection connection = (DataConnection)Connection;
            return connection.FileSystem.Count;
        }

        protected override bool SupportsCommandText => true;
    }
}
