/*
 * Resolves synchronization conflicts by favouring one table chosen by name, compared ignoring
 * case. For a value conflict, the column is synchronized from the winning side. For a row that
 * exists on one side but is missing on the other, the row is recreated on the missing side when
 * the winner holds it, and deleted from the existing side otherwise.
 */
using System;
using System.Collections.Generic;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Diagnostics;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class ConflictWinnerLoser : BaseConflictResolution
    {
        private readonly string _winningTableName;

        public ConflictWinnerLoser(string winningTableName)
        {
            _winningTableName = winningTableName;
        }

        protected override bool ResolveConflictInternal(SynchronizationColumn synchronizationColumn)
        {
            // Left is kept whenever the right table's name does not match, so if neither table
            // carries the winning name, the left side wins.
            var tableRoleToUse = TableRole.Left;
            if (synchronizationColumn.GetRow(TableRole.Right).Table.TableName.Equals(_winningTableName, StringComparison.InvariantCultureIgnoreCase))
            {
                tableRoleToUse = TableRole.Right;
            }
            var message = string.Format(Messages.ConflictWinnerLoserAddition, _winningTableName);
            Logger.Write(LoggingLevel.Informational, GetConflictMessage(synchronizationColumn, message));
            synchronizationColumn.Synchronize(tableRoleToUse);
            return true;
        }

        protected override TableRole ResolveDeleteChangeConflictInternal(SynchronizationRow row, TableRole existingTableRole, string existingTableName, TableRole missingTableRole, string missingTableName, Dictionary<TableRole, TableOperations> tableRoleOperations)
        {
            // Any existing table whose name differs from the winner falls through to the delete
            // branch, including when neither table matches.
            if (string.Equals(_winningTableName, existingTableName, StringComparison.InvariantCultureIgnoreCase))
            {
                var message = string.Format(Messages.ConflictWinnerLoserCreatingAddition, missingTableName, _winningTableName);
                // Recreating the row needs Insert to be enabled on the missing side; otherwise the
                // row is only marked as skipped and a warning is logged.
                if (tableRoleOperations[missingTableRole].Contains(TableOperations.Insert))
                {
                    Logger.Write(LoggingLevel.Informational, GetDeleteChangeConflictMessage(row, message));
                    row.Create(missingTableRole);
                }
                else
                {
                    message = string.Format(Messages.ConflictWinnerLoserCreatingAdditionSkippedDueToDisabledOperation, missingTableName, _winningTableName);
                    row.MarkAsSkipped("due to disabled insert operations");
                    Logger.Write(LoggingLevel.Warning, GetDeleteChangeConflictMessage(row, message));
                }
                return existingTableRole;
            }

            {
                // The winner is the side without the row, so the row is deleted from the existing
                // side and Unspecified is returned.
                var message = string.Format(Messages.ConflictWinnerLoserDeletingAddition, existingTableRole, _winningTableName);
                Logger.Write(LoggingLevel.Informational, GetDeleteChangeConflictMessage(row, message));
                row.Delete(existingTableRole, false);
                return TableRole.Unspecified;
            }
        }
    }
}
