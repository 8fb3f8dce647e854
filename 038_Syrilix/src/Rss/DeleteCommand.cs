using System;
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
    /// <summary>
    /// Implements the interface <see cref="IDbCommand" /> for this provider database command.
    /// </summary>
    internal class DeleteCommand : BaseDataCommand
    {
        #region Command methods

        /// <summary>
        /// When overridden in a derived class, executes an SQL statement against the Connection object of a .NET Framework data provider,
        /// and returns the number of rows affected.
        /// </summary>
        /// <returns>The number of rows affected.</returns>
        public override int ExecuteNonQuery()
        {
            // Feeds are read-only, so every delete through this provider fails with
            // NotSupportedException.
            throw new NotSupportedException("Deletion is currently not supported by the RSS-Provider.");
        }
        #endregion        
    }
}
