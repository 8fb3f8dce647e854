/*
 * Extension methods on DataRow that identify a row by its primary key or its position, read chosen
 * column values, tell whether a column changed, and move a row between row states. AccessDeleted
 * gives a disposable scope used around work on deleted rows; SetState wraps every state change in
 * it, and DataRowId uses it while reading key values. RejectChangesIfNecessary skips detached and
 * unchanged rows and otherwise calls RejectSafely, which logs constraint failures instead of
 * throwing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Syrilix.Common;
using Syrilix.Data.Interfaces;
using Syrilix.Diagnostics;


namespace Syrilix.Data
{
    /// <summary>
    /// Enhanced functionality for DataRow
    /// </summary>
    public static class DataRowExtender
    {
        private const string COLUMN_NOT_FOUND_MESSAGE = "The column '{0}' does not exist in table '{1}'!";

        // Gets the row id based on the primary key of the table
        public static IDataRowId Id(this DataRow row)
        {
            ErrorHandling.CheckForNull("row", row);
            if (row.Table == null)
            {
                return new UndefinedId();
            }

            var table = row.Table;
            // A table without primary key columns yields UndefinedId, so DataRowId is only built
            // where key values exist to read.
            if (!table.PrimaryKey.Any())
            {
                return new UndefinedId();
            }
            
            return new DataRowId(row);
        }

        // Gets the index of the row within its table. Rows that do not belong to any table return -1
        public static int Index(this DataRow row)
        {
            ErrorHandling.CheckForNull("row", row);
            if (row.Table == null)
            {
                return -1;
            }

            var table = row.Table;
            // A row made by NewRow but never added still has a Table, yet IndexOf returns -1 for
            // it because it is not in Rows.
            return table.Rows.IndexOf(row);
        }

        /// <summary>
        /// Returns the values in the order of requestedColumns, looked up by column name, so a
        /// column object from another table with a matching name also works; the first unknown name
        /// throws UnknownColumnException and no values are returned.
        /// </summary>
        public static ICollection<object> Values(this DataRow row, IEnumerable<DataColumn> requestedColumns)
        {
            ErrorHandling.CheckForNull("requestedColumns", requestedColumns);
            ErrorHandling.CheckForNull("row", row);
            
            var table = row.Table;
            if(table == null)
            {
                throw new ArgumentOutOfRangeException("row", "The Table-Property of the data-row can not be null!");
            }

            var columns = table.Columns;
            if (columns == null)
            {
                throw new ArgumentOutOfRangeException("row", "The Table.Columns-property of the data-row can not be null!");
            }

            var values = new List<object>();
            foreach (var column in requestedColumns)
            {
                if (!columns.Contains(column.ColumnName))
                {
                    string message = string.Format(COLUMN_NOT_FOUND_MESSAGE, column.ColumnName, row.Table.TableName);
                    throw new UnknownColumnException(message);
                }

                values.Add(row[column.ColumnName]);
            }

            return values;
        }

        /// <summary>
        /// This method should be used instead of DataRow.HasVersion(DataRowVersion.Original) for as long as this issue is not fixed: https://connect.microsoft.com/VisualStudio/feedback/details/720648/datarow-hasversion-datarowversion-proposed-incorrectly-stating-the-absence-of-original-version
        /// </summary>
        public static bool IsColumnChanged(this DataRow row, string columnName)
        {
            if (columnName == "Row")
            {
                return false;
            }

            // A row without an Original version, such as a newly added row, counts as changed in
            // every column.
            if (!row.HasVersion(DataRowVersion.Original))
            {
                return true;
            }

            // Compares the boxed values with Equals, so DBNull in both versions counts as
            // unchanged.
            return !(row[columnName, DataRowVersion.Original].Equals(row[columnName]));
        }

        public static void RejectChangesIfNecessary(this DataRow row)
        {
            if (row.RowState == DataRowState.Detached || row.RowState == DataRowState.Unchanged)
            {
                // Avoids great amount of unnecessary logging, that does not matter
                return;
            }

            row.RejectSafely();
        }

        /// <summary>
        /// Non-deleted rows get a no-op EmptyDisposable, so callers can always write a using block
        /// whatever the row state.
        /// </summary>
        public static IDisposable AccessDeleted(this DataRow row)
        {
            if (row.RowState != DataRowState.Deleted)
            {
                return new EmptyDisposable();
            }
            return new DeletedRowEnumerator(row);
        }

        public static void RejectSafely(this DataRow row)
        {
            try
            {
                row.RejectChanges();
            }
            catch (ConstraintException ex)
            {
                // A ConstraintException is refined by the table and logged at Info level, then
                // swallowed; any other exception from RejectChanges reaches the caller.
                var refinedException = row.Table.RefineConstraintException(ex);
                Logger.Write(LoggingLevel.Info, "Could not reject column: {0}", refinedException.Message);
            }
        }

        public static bool HasRelevantErrors(this DataRow row)
        {
            // Errors on rows that ChangeProhibitedMark reports as change-prohibited do not count
            // as relevant.
            return row.HasErrors && !ChangeProhibitedMark.IsChangeProhibited(row);
        }

        /// <summary>
        /// Returns false, changing nothing, for states other than the four handled ones, such as
        /// Detached; DataRow.SetAdded and SetModified only work on Unchanged rows, so moving a
        /// Modified row to Added takes SetState(Unchanged) first, then SetState(Added).
        /// </summary>
        public static bool SetState(this DataRow row, DataRowState rowState)
        {
            using (row.AccessDeleted())
            {
                switch (rowState)
                {
                    case DataRowState.Unchanged:
                        row.AcceptChanges();
                        return true;
                    case DataRowState.Added:
                        row.SetAdded();
                        return true;
                    case DataRowState.Modified:
                        row.SetModified();
                        return true;
                    case DataRowState.Deleted:
                        row.Delete();
                        return true;
                    default:
                        return false;
                }
            }
        }
    }

    /// <summary>
    /// Dispose does nothing; it stands in where a scope needs no cleanup.
    /// </summary>
    public class EmptyDisposable : IDisposable
    {
        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
