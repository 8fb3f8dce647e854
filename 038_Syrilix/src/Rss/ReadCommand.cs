using System.Data.Common;

namespace Syrilix.Rss
{
    /// <summary>
    /// Implements the <see cref="IDbCommand"/> interface of the .NET for the Rss-provider.
    /// </summary>
    internal class ReadCommand : Data.ProviderBase.BaseDataCommand
    {
        #region Overrides
        /// <summary>
        /// Gets a value indicating whether the command supports the command text.
        /// </summary>
        /// <value></value>
        protected override bool SupportsCommandText
        {
            // Without command text, every read returns the whole loaded list.
            get { return false; }
        }

        /// <summary>
        /// Creates the data reader.
        /// </summary>
        /// <returns></returns>
        protected override DbDataReader ExecuteDbDataReader(System.Data.CommandBehavior behavior)
        {
            var connection = (DataConnection)Connection;
            // connection.List throws InvalidOperationException if the connection was never opened.
            return new DataReader(connection.List, connection);
        }
        
        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <returns></returns>
        public override int ExecuteNonQuery()
        {
            var connection = (DataConnection)Connection;
            // Returns the number of loaded items, not a count of affected rows.
            return connection.List.Count;
        }
        #endregion
    }
}
