/*
 * Overall result of one synchronization run. It holds start and end times, the aborting Error if
 * the run stopped, counts of successful, skipped, error, warning and unchanged outcomes, and an
 * EntitySummary for each side.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class SynchronizationSummary
    {
        /// <summary>
        /// Start and End are both optional, so a duration is available only when both are set; for
        /// example, a start of 10:00:00 and an end of 10:00:05 give five seconds.
        /// </summary>
        [DataMember(Name = "start")]
        public Nullable<DateTime> Start { get; }

        [DataMember(Name = "end")]
        public Nullable<DateTime> End { get; }

        [DataMember(Name = "abortingError")]
        public Error AbortingError { get; }

        /// <summary>
        /// Each count is nullable, so an omitted count reads as null, not zero.
        /// </summary>
        [DataMember(Name = "successfulCount")]
        public Nullable<int> SuccessfulCount { get; }

        [DataMember(Name = "skippedCount")]
        public Nullable<int> SkippedCount { get; }

        [DataMember(Name = "errorCount")]
        public Nullable<int> ErrorCount { get; }

        [DataMember(Name = "warningCount")]
        public Nullable<int> WarningCount { get; }

        [DataMember(Name = "unchangedCount")]
        public Nullable<int> UnchangedCount { get; }

        /// <summary>
        /// The two entity summaries carry inserted, updated and deleted counts for each side
        /// separately from the run-wide counts above.
        /// </summary>
        [DataMember(Name = "leftEntitySummary")]
        public EntitySummary LeftEntitySummary { get; }

        [DataMember(Name = "rightEntitySummary")]
        public EntitySummary RightEntitySummary { get; }

        /// <summary>
        /// All ten parameters default to null, letting Json.NET build a summary from any subset of
        /// its members.
        /// </summary>
        [JsonConstructor]
        public SynchronizationSummary(
            Nullable<DateTime> start = null,
            Nullable<DateTime> end = null,
            Error abortingError = null,
            Nullable<int> successfulCount = null,
            Nullable<int> skippedCount = null,
            Nullable<int> errorCount = null,
            Nullable<int> warningCount = null,
            Nullable<int> unchangedCount = null,
            EntitySummary leftEntitySummary = null,
            EntitySummary rightEntitySummary = null)
        {
            Start = start;
            End = end;
            AbortingError = abortingError;
            SuccessfulCount = successfulCount;
            SkippedCount = skippedCount;
            ErrorCount = errorCount;
            WarningCount = warningCount;
            UnchangedCount = unchangedCount;
            LeftEntitySummary = leftEntitySummary;
            RightEntitySummary = rightEntitySummary;
        }
    }
}
