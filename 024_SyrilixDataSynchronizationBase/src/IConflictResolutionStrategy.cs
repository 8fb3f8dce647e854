/*
 * Decides conflicts during synchronization: per column on a row, for rows deleted on one side but
 * changed on another, and whether a role holds the master original.
 */
using System.Collections.Generic;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface IConflictResolutionStrategy
    {
        bool ResolveConflict(DataTableSynchronizer synchronizer, SynchronizationRow synchronizationRow, SynchronizationColumn synchronizationColumn);
        /// <summary>
        /// The dictionary maps each table role to the operations it performed on the row; the
        /// returned role is the side that wins.
        /// </summary>
        TableRole ResolveDeleteChangeConflict(SynchronizationRow row, Dictionary<TableRole, TableOperations> tableRoleOperations);
        bool IsOriginalMaster(SynchronizationRow synchronizationRow, TableRole role);
    }
}
