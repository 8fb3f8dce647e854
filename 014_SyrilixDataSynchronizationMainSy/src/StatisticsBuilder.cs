/*
 * Assembles SynchronizationStatistics for tests through a fluent chain: each With method stores
 * one value in a private field and returns the same builder, and Create passes all stored fields
 * to the SynchronizationStatistics constructor. Values never set keep their C# defaults, so a bare
 * Create gives DateTime.MinValue start and end times, a null error and null collections, zero
 * counts and a not-aborted run.
 */
using System;
using System.Collections.Generic;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.MainSystem.Test
{
    /// <summary>
    /// The builder is mutable and every With call returns this same instance, so if one builder is
    /// reused for several Create calls, each later result carries over every value set before it.
    /// </summary>
    internal class StatisticsBuilder
    {
        private DateTime _startTime;
        private DateTime _endTime;
        private IError _abortingError;
        /// <summary>
        /// The explicit zero matches the default that the other counters get implicitly, so it
        /// changes nothing about an unconfigured build.
        /// </summary>
        private int _successfulCount = 0;
        /// <summary>
        /// Stored as given by the caller and null when WithEntityStatistics is never called.
        /// </summary>
        private IEnumerable<IEntityStatistics> _entityStatistics;
        private int _skippedDueToErrorCount;
        private int _warningCount;
        private int _unchangedCount;
        /// <summary>
        /// Stored as given and null unless WithSkippedItems is called; the converter tests sum the
        /// Count of these entries.
        /// </summary>
        private IEnumerable<ISkippedItems> _skippedItems;
        private bool _isAborted;

        public StatisticsBuilder WithStartTime(DateTime startTime)
        {
            this._startTime = startTime;
            return this;
        }

        public StatisticsBuilder WithEndTime(DateTime endTime)
        {
            this._endTime = endTime;
            return this;
        }

        public StatisticsBuilder WithAbortingError(IError abortingError)
        {
            this._abortingError = abortingError;
            return this;
        }

        public StatisticsBuilder WithSuccessfulCount(int successfulCount)
        {
            this._successfulCount = successfulCount;
            return this;
        }

        public StatisticsBuilder WithEntityStatistics(IEnumerable<IEntityStatistics> entityStatistics)
        {
            this._entityStatistics = entityStatistics;
            return this;
        }

        public StatisticsBuilder WithSkippedDueToErrorCount(int skippedDueToErrorCount)
        {
            this._skippedDueToErrorCount = skippedDueToErrorCount;
            return this;
        }

        public StatisticsBuilder WithWarningCount(int warningCount)
        {
            this._warningCount = warningCount;
            return this;
        }

        public StatisticsBuilder WithUnchangedCount(int unchangedCount)
        {
            this._unchangedCount = unchangedCount;
            return this;
        }

        public StatisticsBuilder WithSkippedItems(IEnumerable<ISkippedItems> skippedItems)
        {
            this._skippedItems = skippedItems;
            return this;
        }

        public StatisticsBuilder WithIsAborted(bool isAborted)
        {
            this._isAborted = isAborted;
            return this;
        }

        /// <summary>
        /// Each call constructs a new SynchronizationStatistics from the fields as they stand at
        /// that moment. The application version cannot be set through the builder and is fixed at
        /// 1.2.3.4.
        /// </summary>
        public SynchronizationStatistics Create()
        {
            return new SynchronizationStatistics(
                startTime: _startTime,
                endTime: _endTime,
                abortingError: _abortingError,
                successfulCount: _successfulCount,
                skippedItems: _skippedItems,
                skippedDueToErrorCount: _skippedDueToErrorCount,
                warningCount: _warningCount,
                unchangedCount: _unchangedCount,
                entityStatistics: _entityStatistics,
                isAborted: _isAborted,
                applicationVersion: new Version(1, 2, 3, 4)
            );
        }
    }
}
