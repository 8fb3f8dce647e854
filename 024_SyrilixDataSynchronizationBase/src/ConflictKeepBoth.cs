/*
 * Resolves a conflict on files by keeping both versions. The master is the side whose table name
 * matches the focused entity. Pending changes on Left, Metabase and Right are rejected, and the
 * other side's row is cloned into its own table. The clone takes the slave position, is
 * synchronized against the master, and both master and clone are marked Original; the original
 * slave row gets a fresh Metabase_ID and is marked Conflict. Folder rows are left unresolved,
 * non-file synchronizations throw, and delete/change conflicts only log and pick a surviving side.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Sdr;
using Syrilix.Diagnostics;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// Conflict-Resolution Strategie "Keep both"
    /// </summary>
    internal class ConflictKeepBoth : BaseConflictResolution
    {
        private readonly string _focusedEntityName;

        public ConflictKeepBoth(string focusedEntityName)
        {
            this._focusedEntityName = focusedEntityName;
        }

        public override bool IsOriginalMaster(SynchronizationRow synchronizationRow, TableRole role)
        {
            // Compares the table name with the focused entity case-sensitively, unlike
            // GetRoleForTableName, which ignores case.
            return synchronizationRow.GetTableName(role).Equals(this._focusedEntityName);
        }

        public override bool ResolveConflict(DataTableSynchronizer synchronizer, SynchronizationRow synchronizationRow, SynchronizationColumn synchronizationColumn)
        {
            var leftPrimary = synchronizationRow.GetHumanReadableRowIdentifier(TableRole.Left);
            var rightPrimary = synchronizationRow.GetHumanReadableRowIdentifier(TableRole.Right);

            // Folders are checked first, so a folder row returns false without touching any row,
            // even in a non-file synchronization.
            if (IsFolder(synchronizationRow))
            {
                return false;
            }
            else if (!IsFileSynchronization(synchronizationRow))
            {
                throw ErrorHandling.CreateException(
                    "Error in resolving conflict for row '{0}, {1}': Conflict resolution strategy 'KeepBoth' can only be used for file synchronizations. Please use a different conflict resolution strategy (for example WinnerLoser) instead.",
                    leftPrimary, rightPrimary);
            }


            if (string.IsNullOrEmpty(this._focusedEntityName))
            {
                throw ErrorHandling.CreateException(Messages.MissingMasterEntityErrorMessage, leftPrimary, rightPrimary);
            }

            // Pending changes are rejected on all three roles before the slave row is cloned, so
            // the clone is made from the rejected state.
            RejectAllSynchronizations(synchronizationRow);
            //Master festlegen
            var masterRole = GetRoleForTableName(synchronizationRow, this._focusedEntityName);
            var masterRow = synchronizationRow.GetRow(masterRole);
            //Slave festlegen
            var slaveRole = masterRole == TableRole.Left ? TableRole.Right : TableRole.Left;
            var slaveOriginalRow = synchronizationRow.GetRow(slaveRole);
            var originalDataTable = slaveOriginalRow.Table;
            //Slave-Zeile duplizieren
            var clone = originalDataTable.CloneRow(slaveOriginalRow);
            // The clone is added to the same table as the slave row, so that table now holds both
            // versions.
            originalDataTable.Rows.Add(clone);

            // Putting the clone in the slave position makes the following synchronization act on
            // the clone instead of the original slave row.
            synchronizationRow.SetRow(slaveRole, clone);

            //Slave-Zeile synchronisieren
            synchronizer.SynchronizeData(synchronizationRow, masterRole, false);
            //Master-Zeile als Original markieren
            ConflictRoleUtility.SetConflictRole(masterRow, ConflictRole.Original);
            // Accepting here keeps the master's role marker from counting as a pending change. The
            // clone, still an added row, is not accepted.
            masterRow.AcceptChanges();
            //Slave-Duplikat-Zeile als Original markieren
            ConflictRoleUtility.SetConflictRole(clone, ConflictRole.Original);
            //Slave-Original-Zeile als Conflict markieren
            slaveOriginalRow["Metabase_ID"] = Guid.NewGuid();
            // The new Metabase_ID gives the original slave row, now the Conflict copy, an identity
            // of its own.
            ConflictRoleUtility.SetConflictRole(slaveOriginalRow, ConflictRole.Conflict);

            //LastModified so setzen das die Zeilen als 'Geändert' erkannt und synchronisiert werden
            var changeDetectionField = originalDataTable.GetChangeDetectionField();
            // Skipped when the table names no change-detection field or that column is read-only;
            // otherwise the clone gets the column's default value.
            if (!string.IsNullOrEmpty(changeDetectionField) && !originalDataTable.Columns[changeDetectionField].ReadOnly)
            {
                clone[changeDetectionField] = originalDataTable.Columns[changeDetectionField].DefaultValue;
            }

            //Log message
	        var message = GetConflictMessage(synchronizationColumn, masterRow, slaveOriginalRow, masterRole);
            Logger.Write(LoggingLevel.Warning, message);
            // Returns false after a keep-both resolution, just as for folders; the only other
            // exits are the exceptions above.
            return false;
        }

        private static void RejectAllSynchronizations(SynchronizationRow synchronizationRow)
        {
            synchronizationRow.RejectChanges(TableRole.Left);
            synchronizationRow.RejectChanges(TableRole.Metabase);
            synchronizationRow.RejectChanges(TableRole.Right);
        }

        private string GetConflictMessage(SynchronizationColumn synchronizationColumn, DataRow masterRow, DataRow slaveConflictedRow, TableRole masterRole)
        {
            var column = synchronizationColumn.GetColumn(masterRole);
            // Only an IStreamSource value in the master's column produces the message naming both
            // files; any other value uses the generic addition.
            var isFile = masterRow[column] is IStreamSource;
            var messageAdditions = Messages.ConflictKeepBothAdditionGeneric;
            if (isFile)
            {
                var masterFile = GetFileName(masterRow);
                var slaveFile = GetFileName(slaveConflictedRow);
                messageAdditions = string.Format(Messages.ConflictKeepBothAddition, masterFile, slaveFile);
            }

            return GetConflictMessage(synchronizationColumn, messageAdditions);
        }

        private static string GetFileName(DataRow row)
        {
            var table = row.Table;
            // Only the first primary-key column is read, and its value is treated as a path whose
            // leaf gives the file name; a non-string value becomes null.
            var primaryColumn = table.PrimaryKey.FirstOrDefault();
            if (primaryColumn == null)
            {
                throw ErrorHandling.CreateException("The table '{0}' has no primary key!", table.TableName);
            }

            var primaryValue = row[primaryColumn] as string;
            return PathUtility.GenericPath.GetLeafName(primaryValue);
        }

        private static bool IsFolder(SynchronizationRow synchronizationRow)
        {
            return IsFolder(synchronizationRow, TableRole.Right) || IsFolder(synchronizationRow, TableRole.Left);
        }

        private static bool IsFolder(SynchronizationRow synchronizationRow, TableRole role)
        {
            var row = synchronizationRow.GetRow(role);
            if (!row.Table.Columns.Contains("IsFolder"))
            {
                return false;
            }

            var value = row["IsFolder"];
            // A missing IsFolder column, DBNull, or a non-boolean value all count as not a folder.
            return value is bool && (bool)value;
        }

        private static bool IsFileSynchronization(SynchronizationRow synchronizationRow)
        {
            // A synchronization counts as file-based when the metabase table has any column typed
            // IStreamSource.
            return synchronizationRow
                .GetRow(TableRole.Metabase).Table.Columns
                .Cast<DataColumn>().Any(x => x.DataType == typeof(IStreamSource));
        }

        private static TableRole GetRoleForTableName(SynchronizationRow synchronizationRow, string tableName)
        {
            if (synchronizationRow.GetTableName(TableRole.Left).Equals(tableName, StringComparison.InvariantCultureIgnoreCase))
            {
                return TableRole.Left;
            }
            else if (synchronizationRow.GetTableName(TableRole.Right).Equals(tableName, StringComparison.InvariantCultureIgnoreCase))
            {
                return TableRole.Right;
            }
            else
            {
                // Returned when neither side's table name matches, ignoring case.
                return TableRole.Unspecified;
            }
        }

        protected override TableRole ResolveDeleteChangeConflictInternal(SynchronizationRow row, TableRole existingTableRole,
            string existingTableName, TableRole missingTableRole, string missingTableName, Dictionary<TableRole, TableOperations> tableRoleOperations)
        {
            var message = string.Format(Messages.ConflictKeepBothDeleteChangeAddition, missingTableName);
            Logger.Write(LoggingLevel.Warning, GetDeleteChangeConflictMessage(row, message));

            // Picks Right whenever that role exists, otherwise Left. The decision ignores the
            // existing role, both role arguments and the operations dictionary.
            return row.RoleExists(TableRole.Right) ? TableRole.Right : TableRole.Left;
        }
    }
}
