using System;
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
    /// <summary>
    /// Implements the interface <see cref="IDbCommand" /> for this provider database command.
    /// </summary>
    internal class UpdateCommand : BaseDataCommand
    {
        #region Command methods

        /// <summary>
        /// Executes the update sql statement.
        /// </summary>
        /// <returns>The number of rows affected.</returns>
        public override int ExecuteNonQuery()
        {
            // Feeds are read-only, so every update fails with NotSupportedException.
            throw new NotSupportedException("The RSS-Provider is currently not supporting updates!");
        }

        #endregion        
    }
}
