using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Data.Sdr.Operations
{
    /// <summary>
    /// A record source.
    /// </summary>
    public interface IRecordSource
    {
        /// <summary>
        /// Reads asynchronously.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="itemLimit">The item limit.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<RecordSet> ReadAsync(string query, Limit itemLimit, IProgress<int> progress, CancellationToken cancellationToken);

        /// <summary>
        /// Tests the connection asynchronously.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task TestConnectionAsync(CancellationToken cancellationToken);
    }
}
