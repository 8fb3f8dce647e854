/*
 * Supplies the rules for two-way synchronization: whether a linked row counts as new, which side's
 * value determines a column, and a warning when an initial run starts with rows on both sides.
 * GetDeterminingRole picks Left when values match or only the left side changed. It picks Right
 * when only the right side changed, and Unspecified when both changed. Stream-source columns whose
 * change-detection values matched originally are treated as unchanged and resolve to Left.
 */
using System;
using System.Data;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class BidirectionalSynchronization : ISynchronizationMethod
    {
        public bool IsNewRow(SynchronizationRow row, TableRole roleWithRow, IConflictResolutionStrategy conflictResolution)
        {
            ErrorHandling.CheckForNull("row", row);

            // A row without a metabase part is considered new whatever the strategy says.
            if (!row.RoleExists(TableRole.Metabase))
            {
                return true;
            }

            var conflictRoleFieldName = ConflictRoleUtility.GetConflictRoleFieldNameWithColumnPrefix(row, roleWithRow);
            var metabaseRow = row.GetRow(TableRole.Metabase);
            // Otherwise the row only counts as new when three things hold: the strategy reports
            // this role as the original master, the metabase has the role's conflict-role column,
            // and that column is non-null. For example, a stored value naming any role other than
            // Original returns false.
            if (conflictResolution.IsOriginalMaster(row, roleWithRow) &&
                metabaseRow.Table.Columns.Contains(conflictRoleFieldName) &&
                (metabaseRow[conflictRoleFieldName] != DBNull.Value))
            {
                if ((string)metabaseRow[conflictRoleFieldName] == ConflictRole.Original.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        public TableRole GetDeterminingRole(SynchronizationColumn column)
        {
            ErrorHandling.CheckForNull("column", column);

            if (IsInitiallyUnchangedStreamSource(column))
            {
                return TableRole.Left;
            }
            // Equal values need no decision, so Left is returned without checking change state.
            if (column.GetValue(TableRole.Right) == column.GetValue(TableRole.Left))
            {
                return TableRole.Left;
            }
            var hasLeftChanged = column.HasColumnChanged(TableRole.Left);
            var hasRightChanged = column.HasColumnChanged(TableRole.Right);
            // When both sides changed, neither can be chosen automatically, so Unspecified is
            // returned.
            if (hasLeftChanged && hasRightChanged)
            {
                return TableRole.Unspecified;
            }
            if (hasLeftChanged)
            {
                return TableRole.Left;
            }

            // Also reached when neither side reports a change but the values differ; Right is then
            // returned.
            return TableRole.Right;
        }

        /// <summary>
        /// Returns <c>true</c>, when the left <paramref name="column"/> holds stream sources and the original values of the
        /// change detection fields of both rows are equal.
        /// </summary>
        /// <param name="column">The column to check.</param>
        /// <returns>Returns <c>true</c>, when the stream source of the <paramref name="column"/> is unchanged in both rows.</returns>
        private static bool IsInitiallyUnchangedStreamSource(SynchronizationColumn column)
        {
            // Only columns typed as IStreamSource on the left side qualify.
            if (column.GetColumn(TableRole.Left).DataType != typeof(IStreamSource))
            {
                return false;
            }

            var firstRow = column.GetRow(TableRole.Left);
            var otherRow = column.GetRow(TableRole.Right);

            var firstDataTable = firstRow.Table;
            var otherDataTable = otherRow.Table;

            var firstChangeDetectionField = firstDataTable.GetChangeDetectionField();
            var otherChangeDetectionField = otherDataTable.GetChangeDetectionField();

            // Without a change-detection field on either table there is nothing to compare, so the
            // column is not treated as unchanged.
            if (string.IsNullOrEmpty(firstChangeDetectionField))
            {
                return false;
            }

            if (string.IsNullOrEmpty(otherChangeDetectionField))
            {
                return false;
            }

            // Current values are the fallback; a row that has an Original version is compared by
            // that version instead, for example a row edited since loading.
            object firstCurrentIdentifierColumnValue = firstRow[firstChangeDetectionField];
            object otherCurrentIdentifierColumnValue = otherRow[otherChangeDetectionField];
            if (firstRow.HasVersion(DataRowVersion.Original))
            {
                firstCurrentIdentifierColumnValue = firstRow[firstChangeDetectionField, DataRowVersion.Original];
            }
            if (otherRow.HasVersion(DataRowVersion.Original))
            {
                otherCurrentIdentifierColumnValue = otherRow[otherChangeDetectionField, DataRowVersion.Original];
            }

            return firstCurrentIdentifierColumnValue.Equals(otherCurrentIdentifierColumnValue);
        }

        public void EnsureInitialSynchronizationPreconditions(DataTable leftTable, DataTable rightTable)
        {
            // Only a warning is logged; the synchronization still goes ahead when both tables
            // already hold rows.
            if (leftTable.Rows.Count > 0 && rightTable.Rows.Count > 0)
            {
                Logger.Write(LoggingLevel.Warning,
                    Messages.InitialBidirectionalSynchronizationWarningMessage,
                    leftTable.TableName, rightTable.TableName);
            }
        }
    }
}
