/*
 * Immutable record of one entity's write results in a run; the constructor replaces nulls with
 * defaults.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// The write results of one data entity in a run: inserted, updated and deleted records and the record errors.
    /// </summary>
    public class EntityStatistics : IEntityStatistics
    {
        public EntityStatistics(string entityName, int? successfulCount, int? unchangedCount, int? abortCount, IError abortingError,
            IEnumerable<IRecordError> errors, bool deletionProtectionThresholdExceeded = false, bool isAborted = false)
        {
            EntityName = entityName;
            // The first count goes to RecordsAdded, the second to RecordsChanged and the third to
            // RecordsDeleted. A null count becomes 0.
            RecordsAdded = successfulCount ?? 0;
            RecordsChanged = unchangedCount ?? 0;
            RecordsDeleted = abortCount ?? 0;
            AbortingError = abortingError;
            // Null errors become an empty array. Otherwise the sequence is materialized once, so
            // later changes to it do not show here.
            Errors = (errors ?? Enumerable.Empty<IRecordError>()).ToArray();
            DeletionProtectionThresholdExceeded = deletionProtectionThresholdExceeded;
            IsAborted = isAborted;
        }

        public string EntityName { get; }

        public int RecordsAdded { get; }

        public int RecordsChanged { get; }

        public int RecordsDeleted { get; }

        public IError AbortingError { get; }

        public bool DeletionProtectionThresholdExceeded { get; }

        public bool IsAborted { get; }

        public IEnumerable<IRecordError> Errors { get; }
    }
}
