/*
 * Per synchronization method, decides whether a row is new for a role, which role determines a
 * column, and checks preconditions before a first synchronization.
 */
using System.Data;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface ISynchronizationMethod
    {
        bool IsNewRow(SynchronizationRow row, TableRole role, IConflictResolutionStrategy conflictResolution);
	    TableRole GetDeterminingRole(SynchronizationColumn column);
	    void EnsureInitialSynchronizationPreconditions(DataTable leftTable, DataTable rightTable);
    }
}
