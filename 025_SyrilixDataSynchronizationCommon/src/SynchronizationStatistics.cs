/*
 * Holds the outcome figures of one synchronization run, set through the constructor. Only
 * WarningCount and ProductVersion can be changed afterwards. The constructor takes nullable times
 * and counts so a caller can supply partial data, and any argument without a value leaves its
 * property at the type default.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Common
{
    public class SynchronizationStatistics : ISynchronizationStatistics
    {
        public DateTime StartTime
        {
            get;
        }

        public DateTime EndTime
        {
            get;
        }

        public IError AbortingError
        {
            get;
        }

        public int SuccessfulCount
        {
            get;
        }

        public int SkippedDueToErrorCount
        {
            get;
        }

        public IEnumerable<ISkippedItems> SkippedItems
        {
            get;
        }

        public int WarningCount
        {
            get;
            set;
        }

        public Version ProductVersion
        {
            get;
            set;
        }

        public int UnchangedCount
        {
            get;
        }

        public IEnumerable<IEntityStatistics> EntityStatistics
        {
            get;
        }

        public bool IsAborted
        {
            get;
        }

        public SynchronizationStatistics(
            DateTime? startTime,
            DateTime? endTime,
            IError abortingError,
            int? successfulCount,
            IEnumerable<ISkippedItems> skippedItems,
            int? skippedDueToErrorCount,
            int? warningCount,
            int? unchangedCount,
            IEnumerable<IEntityStatistics> entityStatistics,
            bool isAborted,
            Version applicationVersion)
        {
            if (startTime.HasValue)
                StartTime = startTime.Value;

            // Example: a null endTime leaves EndTime at DateTime.MinValue, and a null
            // unchangedCount leaves UnchangedCount at 0.
            if (endTime.HasValue)
                EndTime = endTime.Value;

            // Reference arguments are stored as given, so AbortingError, SkippedItems and
            // EntityStatistics may be null.
            AbortingError = abortingError;

            if (successfulCount.HasValue)
                SuccessfulCount = successfulCount.Value;

            SkippedItems = skippedItems;

            if (skippedDueToErrorCount.HasValue)
                SkippedDueToErrorCount = skippedDueToErrorCount.Value;

            if (warningCount.HasValue)
                WarningCount = warningCount.Value;

            if (unchangedCount.HasValue)
                UnchangedCount = unchangedCount.Value;

            EntityStatistics = entityStatistics;
            // IsAborted comes from its own flag and is not derived from whether AbortingError is
            // set.
            IsAborted = isAborted;
            // The applicationVersion argument becomes ProductVersion, which stays settable
            // afterwards.
            ProductVersion = applicationVersion;
        }
    }
}
