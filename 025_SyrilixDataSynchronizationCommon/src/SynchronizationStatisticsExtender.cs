/*
 * Adds a Duration helper to synchronization statistics, computed from their start and end times.
 */
using System;
using Syrilix.Common.Interfaces;

namespace Syrilix.Data.Synchronization.Common
{
    public static class SynchronizationStatisticsExtender
    {
        /// <summary>
        /// Duration of a synchronization run
        /// </summary>
        public static TimeSpan Duration(this ISynchronizationStatistics statistics)
        {
            // Start 10:00 and end 10:05 give five minutes.
            return statistics.EndTime - statistics.StartTime;
        }
    }
}
