/*
 * Conflict strategy that stops synchronization: every column conflict and every delete/change
 * conflict throws SynchronizationConflictException, with the abort text appended to the standard
 * conflict message.
 */
using Syrilix.Data.Synchronization.Base.Properties;

namespace Syrilix.Data.Synchronization.Base
{
    using global::System.Collections.Generic;

    internal class ConflictFailAndAbort : BaseConflictResolution
    {
        protected override bool ResolveConflictInternal(SynchronizationColumn synchronizationColumn)
        {
            throw new SynchronizationConflictException(GetConflictMessage(synchronizationColumn, Messages.FailAndAbortErrorMessageAddition));
        }

        public override TableRole ResolveDeleteChangeConflict(
            SynchronizationRow row,
            Dictionary<TableRole, TableOperations> tableRoleOperations)
        {
            // The row is left unmodified and no role is returned.
            throw new SynchronizationConflictException(GetDeleteChangeConflictMessage(row, Messages.FailAndAbortErrorMessageAddition));
        }
    }
}
