/*
 * Combines one run's statistics with its row-level details. Every statistic property reads through
 * to the wrapped statistics object, so the result holds no counts or times of its own. The details
 * are stored on the result itself and can be replaced. WarningCount is the only property that also
 * writes through, so setting it changes the wrapped statistics as well.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// The statistics of one run together with its row-level details.
    /// </summary>
    public class SynchronizationResult : ISynchronizationResult
    {
        /// <summary>
        /// Neither constructor argument is checked; a null statistics object makes every delegating
        /// property throw a NullReferenceException on its first read.
        /// </summary>
        private readonly ISynchronizationStatistics _statistics;

        public SynchronizationResult(ISynchronizationStatistics statistics, ISynchronizationDetails synchronizationDetails)
        {
            _statistics = statistics;
            SynchronizationDetails = synchronizationDetails;
        }

        public ISynchronizationDetails SynchronizationDetails { get; set; }

        public DateTime EndTime => _statistics.EndTime;

        public DateTime StartTime => _statistics.StartTime;

        public IError AbortingError => _statistics.AbortingError;

        public IEnumerable<IEntityStatistics> EntityStatistics => _statistics.EntityStatistics;

        public int SuccessfulCount => _statistics.SuccessfulCount;

        public int SkippedDueToErrorCount => _statistics.SkippedDueToErrorCount;

        public int WarningCount
        {
            get => _statistics.WarningCount;
            // Writes straight into the shared statistics object, so anyone else holding that
            // object sees the new warning count too.
            set => _statistics.WarningCount = value;
        }

        public int UnchangedCount => _statistics.UnchangedCount;

        public IEnumerable<ISkippedItems> SkippedItems => _statistics.SkippedItems;

        public bool IsAborted => _statistics.IsAborted;

        public Version ProductVersion => _statistics.ProductVersion;
    }
}
