/*
 * Runs query text against the open DataConnection. ExecuteDbDataReader wraps the resulting table
 * in a DataTableReader, and ExecuteNonQuery returns that table's row count.
 */
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{
    /// <summary>Represents a SQL select operation to perform against the Source.</summary>
    public class ReadCommand : BaseDataCommand
    {
        protected override bool SupportsCommandText
        {
            get { return true; }
        }

        protected override DbDataReader ExecuteDbDataReader (CommandBehavior behavior)
        {
            // Connection must be a DataConnection, or the cast throws, and ExecuteQuery throws if
            // it is not open.
            var connection = (DataConnection) Connection;
            var dataTable = connection.ExecuteQuery (CommandText);
            return new DataTableReader (dataTable);
        }

        public override int ExecuteNonQuery()
        {
            var connection = (DataConnection) Connection;
            var result = connection.ExecuteQuery(CommandText);
            return result.Rows.Count;
        }
    }
}
