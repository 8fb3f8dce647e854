/*
 * Builds readable synchronization conflict messages and provides default entry points for
 * resolving value and delete/change conflicts. The public ResolveConflict and
 * ResolveDeleteChangeConflict methods work out their inputs and pass them to
 * ResolveConflictInternal and ResolveDeleteChangeConflictInternal. Derived strategies can use
 * GetConflictMessage and GetDeleteChangeConflictMessage to build text. Every message goes through
 * FormatMessage, which joins the conflict prefix, the formatted body and a caller-supplied
 * addition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;
using static Syrilix.Diagnostics.Logger;
using Syrilix.Common;
using System.Data;
using Syrilix.CloudConnector.Common;


namespace Syrilix.Data.Synchronization.Base
{
    internal abstract partial class BaseConflictResolution : IConflictResolutionStrategy
    {
        /// <summary>
        /// Layout is the conflict prefix, a colon, then the body and the addition separated by a
        /// space.
        /// </summary>
        private const String MESSAGE_FORMAT = "{0}: {1} {2}";
        private static String GetFieldMessage(SynchronizationColumn synchronizationColumn, TableRole role)
        {
            DataColumn dataColumn = synchronizationColumn.GetColumn(role);
            DataRow dataRow = synchronizationColumn.GetRow(role);
            String tableName = dataRow.Table.TableName;
            
            // Plain values are reported with the column name, the row Id, the table name and the
            // value itself. Stream values are described by key and change detection data instead.
            if (!(dataRow[dataColumn] is IStreamSource))
            {
                return String.Format(Messages.FieldChangedMessage,
                    dataColumn.ColumnName, dataRow.Id(), tableName, dataRow[dataColumn]);
            }

            //Come up with detailed message with information retrieved from the change detection field,
            //which should always exist on CloudConenctorDataTable.
            String changeDetectionField = dataRow.Table.GetChangeDetectionField();
            // A stream value needs the table's change detection field to describe when it changed,
            // so a missing one is an error.
            if (String.IsNullOrEmpty(changeDetectionField))
            {
                throw ErrorHandling.CreateException(Messages.NoChangeDetectionFieldErrorMessage);
            }

            String changedMessagePart;
            // An empty change detection value, including DBNull since its ToString is empty, gives
            // the wording "previously".
            if (String.IsNullOrEmpty(dataRow[changeDetectionField].ToString()))
            {
                changedMessagePart = String.Format(Messages.ChangedMessagePart, "previously");
            }
            else
            {
                object detail = dataRow[changeDetectionField];
                // For a detail of "v2" this yields "to 'v2'". A DateTime detail replaces it with
                // the lower-cased human-readable date text.
                String changedInfo = "to '" + (detail?.ToString() ?? "<null>") + "'";
                if (detail is DateTime)
                {
                    DateTime changedOn = (DateTime) detail;
                    changedInfo = changedOn.ToHumanReadableDateTime().ToLower();
                }

                changedMessagePart = String.Format(Messages.ChangedMessagePart, changedInfo);
            }

            return String.Format(Messages.FileMessagePart, GetPrimaryKey(dataRow), tableName, changedMessagePart);
        }
        /// <summary>
        /// Joins the row's primary key values with commas. Keys 7 and "A" give "7,A". A table
        /// without a primary key gives an empty string.
        /// </summary>
        private static String GetPrimaryKey(DataRow row)
        {
            IEnumerable<String> primaryKeys = 
                row.Table.PrimaryKey.Select(x => row[x].ToString());

            return String.Join(",", primaryKeys);
        }

        /// <summary>
        /// The Left side's message is built first and fills the first argument of the conflict
        /// format, and the Right side's fills the second.
        /// </summary>
        protected String GetConflictMessage(SynchronizationColumn synchronizationColumn, String addition)
        {
            String leftFieldMessage = GetFieldMessage(synchronizationColumn, TableRole.Left);
            String rightFieldMessage = GetFieldMessage(synchronizationColumn, TableRole.Right);
            return FormatMessage(addition, Messages.ConflictDetectedMessage, leftFieldMessage, rightFieldMessage);
        }

        private String FormatMessage(String addition, String format, params object[] args)
        {
            return String.Format(MESSAGE_FORMAT, Messages.SynchronizationConflictPrefix,
                String.Format(format, args), addition);
        }

        public virtual bool ResolveConflict(DataTableSynchronizer synchronizer, SynchronizationRow synchronizationRow, SynchronizationColumn synchronizationColumn)
        {
            return ResolveConflictInternal(synchronizationColumn);
        }

        public virtual TableRole ResolveDeleteChangeConflict(SynchronizationRow row, Dictionary<TableRole, TableOperations> tableRoleOperations)
        {
            // Left counts as existing whenever it is present. Otherwise Right is taken as existing
            // without checking it.
            TableRole existingTableRole = ((row.RoleExists(TableRole.Left) ? TableRole.Left : TableRole.Right));
            TableRole missingTableRole = ((row.RoleExists(TableRole.Left) ? TableRole.Right : TableRole.Left));
            String existingTableName = row.GetTableName(existingTableRole);
            String missingTableName = row.GetTableName(missingTableRole);
            return ResolveDeleteChangeConflictInternal(row, existingTableRole, existingTableName, missingTableRole, missingTableName, tableRoleOperations);
        }

        protected String GetDeleteChangeConflictMessage(SynchronizationRow row, String addition)
        {
            TableRole existingTableRole = TableRole.Left, missingTableRole = TableRole.Right;
            // Uses the same Left-first choice as ResolveDeleteChangeConflict, so both name the
            // same existing side.
            if (!row.RoleExists(TableRole.Left))
            {
                existingTableRole = TableRole.Right;
                missingTableRole = TableRole.Left;
            }
            DataRow existingRow = row.GetRow(existingTableRole);
            DataColumn[] primaryKeys = existingRow.Table.PrimaryKey;
            StringBuilder primaryKeysAndValue = new StringBuilder();
            foreach (DataColumn primaryKey in primaryKeys)
            {
                object primaryKeyValue = existingRow[primaryKey];
                // Each key becomes Name = "value" followed by a comma. For example, keys Id 5 and
                // Code X give Id = "5",Code = "X", after the final comma is trimmed.
                primaryKeysAndValue.Append(String.Format("{0} = \"{1}\",", primaryKey.ColumnName, primaryKeyValue));
            }
            String conditionString = primaryKeysAndValue.ToString().Trim(new char[]{','});
            return FormatMessage(addition, Messages.DeleteChangeConflictErrorMessage, conditionString, existingRow.Table.TableName, row.GetTableName(missingTableRole));
        }

        /// <summary>
        /// By default, no role is the original master. Derived strategies can override this.
        /// </summary>
        public virtual Boolean IsOriginalMaster(SynchronizationRow synchronizationRow, TableRole role)
        {
            return false;
        }

    }
}
