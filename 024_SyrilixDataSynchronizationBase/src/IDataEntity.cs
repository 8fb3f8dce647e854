/*
 * A readable or writable data source or target that reports progress, exposes its connection
 * string and required columns, and can test its connection.
 */
using System.Collections.Generic;
using System.Data;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    public interface IDataEntity : IProgressIndicator
    {
        string DisplayName { get; }
        EntityDirection Direction { get; }
        string ConnectionString { get; }
        IEnumerable<string> MandatoryColumns { get; }
        /// <summary>
        /// Reads rows into the given table, with count as the limit passed through.
        /// </summary>
        void Read(DataTable table, int count);
        /// <summary>
        /// Writes the table's rows and returns statistics about what was written.
        /// </summary>
        IEntityStatistics Write(DataTable table);
        void TestConnection();
    }
}
