/*
 * Per-entity totals of one synchronization run: records added, changed and deleted, whether this
 * entity was aborted and with which error, whether deletion protection tripped, and the collected
 * record-level errors.
 */
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Common
{
    public interface IEntityStatistics
    {
        string EntityName
        {
            get;
        }

        int RecordsAdded
        {
            get;
        }

        int RecordsChanged
        {
            get;
        }

        int RecordsDeleted
        {
            get;
        }

        IError AbortingError
        {
            get;
        }

        bool DeletionProtectionThresholdExceeded
        {
            get;
        }

        bool IsAborted
        {
            get;
        }

        IEnumerable<IRecordError> Errors
        {
            get;
        }
    }
}
