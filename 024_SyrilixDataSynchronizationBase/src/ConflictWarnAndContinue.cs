/*
 * Conflict strategy that leaves conflicting data as it is and only logs warnings. Column conflicts
 * mark the column on both sides as skipped and report the conflict as handled. Delete/change
 * conflicts mark the whole row as skipped and return Unspecified.
 */
using System.Collections.Generic;
using System.Data;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
    internal class ConflictWarnAndContinue : BaseConflictResolution
    {
        protected override bool ResolveConflictInternal(SynchronizationColumn synchronizationColumn)
        {
            var leftColumn = synchronizationColumn.GetColumn(TableRole.Left);
            var rightColumn = synchronizationColumn.GetColumn(TableRole.Right);
            var message = string.Format(Messages.ConflictWarnAndContinueAddition, leftColumn.ColumnName, leftColumn.Table.TableName, rightColumn.ColumnName, rightColumn.Table.TableName);
            MarkColumnsToBeSkippedOnReadBack(synchronizationColumn, leftColumn);
            MarkColumnsToBeSkippedOnReadBack(synchronizationColumn, rightColumn);
            Logger.Write(LoggingLevel.Warning, GetConflictMessage(synchronizationColumn, message));
            // True reports the conflict as handled, although neither value was copied.
            return true;
        }

        private static void MarkColumnsToBeSkippedOnReadBack(SynchronizationColumn synchronizationColumn, DataColumn dataSourceColumn)
        {
            synchronizationColumn.MarkColumnAsToBeSkipped(dataSourceColumn.ColumnName);
            // For stream-source columns, the table's change-detection field is skipped as well.
            if (dataSourceColumn.DataType == typeof(IStreamSource))
            {
                var changeDetectionField = dataSourceColumn.Table.GetChangeDetectionField();
                synchronizationColumn.MarkColumnAsToBeSkipped(changeDetectionField);
            }
        }

        public override TableRole ResolveDeleteChangeConflict(SynchronizationRow row, Dictionary<TableRole, TableOperations> tableRoleOperations)
        {
            row.MarkAsSkipped("due to conflicts");
            Logger.Write(LoggingLevel.Warning, GetDeleteChangeConflictMessage(row, Messages.ConflictWarnAndContinueDeleteChangeAddition));
            // Unspecified names no surviving side, since neither the delete nor the change is
            // applied.
            return TableRole.Unspecified;
        }
    }
}
