using System.Data;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base.Properties;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// One-way synchronization: the source supplies every value, a row only in the source is created in
    /// the target, and a row only in the target is deleted there.
    /// </summary>
    internal class UnidirectionalSynchronization : ISynchronizationMethod
    {
        private readonly SynchronizationConfiguration _configuration;

        public UnidirectionalSynchronization(SynchronizationConfiguration configuration)
        {
            _configuration = configuration;
        }

        public bool IsNewRow(SynchronizationRow row, TableRole role, IConflictResolutionStrategy conflictResolution)
        {
            ErrorHandling.CheckForNull("row", row);
            return role == _configuration.GetSourceRole();
        }

        public TableRole GetDeterminingRole(SynchronizationColumn column)
        {
            ErrorHandling.CheckForNull("column", column);
            return _configuration.GetSourceRole();
        }

        public void EnsureInitialSynchronizationPreconditions(DataTable leftTable, DataTable rightTable)
        {
            if (leftTable.Rows.Count > 0 && rightTable.Rows.Count > 0)
            {
                throw new InitialSynchronizationConditionException(Messages.InitialUnidirectionalSynchronizationErrorMessage);
            }
        }
    }
}
