/*
 * Declares a source that reads query results into a RecordSet and can test its connection.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Data.Sdr.Operations
{
    public interface IRecordSource
    {
        /// <summary>
        /// Progress reports integers.
        /// </summary>
        Task<RecordSet> ReadAsync(string query, Limit itemLimit, IProgress<int> progress, CancellationToken cancellationToken);
        Task TestConnectionAsync(CancellationToken cancellationToken);
    }
}
