using System;
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Counts and outcome of one run.
    /// </summary>
    public interface ISynchronizationStatistics
    {
        DateTime EndTime
        {
            get;
        }

        DateTime StartTime
        {
            get;
        }

        /// <summary>
        /// If synchronization could not be fully conducted and changes were rolled back because of an exception, this property returns the exception.
        /// Synchronization failures where an exception is ignored return null.
        /// </summary>
        IError AbortingError { get; }

        IEnumerable<IEntityStatistics> EntityStatistics { get; }

        int SuccessfulCount
        {
            get;
        }

        int SkippedDueToErrorCount
        {
            get;
        }

        /// <summary>
        /// Number of suppressed errors or possibly other warnings.
        /// </summary>
        int WarningCount { get; set; }

        int UnchangedCount
        {
            get;
        }

        IEnumerable<ISkippedItems> SkippedItems
        {
            get;
        }

        /// <summary>
        /// Stored separately from AbortingError, which may be null even when errors were ignored.
        /// </summary>
        bool IsAborted { get; }

        Version ProductVersion { get; }
    }
}
