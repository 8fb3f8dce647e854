using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// SharePoint specific adapter to manage reading query.
    /// </summary>
    public class ReadCommand : SharePointCommand
    {
        /// <summary>
        /// The SharePoint provider does not support command text so this parameter is always false.
        /// </summary>
        protected override bool SupportsCommandText { get { return false; } }

        /// <summary>
        /// This method automatically called by the adapter, It construct the data reader for the given command.
        /// </summary>
        /// <param name="behavior"></param>
        /// <returns></returns>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The cast assumes the command is attached to this provider's DataConnection; touching
            // List reads and caches the whole list on first use, so later readers share that same
            // instance.
            return new DataReader(((DataConnection)Connection).List);
        }


        /// <summary>
        /// SharePoint Provider uses this method to determine how many items are in the list.
        /// </summary>
        /// <returns></returns>
        public override int ExecuteNonQuery()
        {
            // Reports the cached list's item count rather than a count of changed rows, and it
            // also triggers the list read when nothing has been read yet.
            return ((DataConnection)Connection).List.ItemCount;
        }


    }
}
