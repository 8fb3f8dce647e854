using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Base
{
    internal abstract partial class BaseConflictResolution
    {
        /// <summary>
        /// Resolves a conflict on one column; returns whether the remaining columns of the row are synchronized.
        /// A strategy that does not resolve column conflicts leaves the column as it is and goes on.
        /// </summary>
        protected virtual bool ResolveConflictInternal(SynchronizationColumn synchronizationColumn)
        {
            return true;
        }

        /// <summary>
        /// Chooses the side that wins when the row was deleted on one side and changed on the other;
        /// Unspecified leaves the row untouched.
        /// </summary>
        protected virtual TableRole ResolveDeleteChangeConflictInternal(SynchronizationRow row, TableRole existingTableRole, string existingTableName,
            TableRole missingTableRole, string missingTableName, Dictionary<TableRole, TableOperations> tableRoleOperations)
        {
            return TableRole.Unspecified;
        }
    }
}
