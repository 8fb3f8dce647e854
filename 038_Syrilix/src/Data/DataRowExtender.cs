/*
 * Extension methods that let the data layer identify a DataRow, find its position, read chosen
 * column values, detect changed columns and undo pending changes. Id hands off to DataRowId, which
 * reads key values inside the scope that AccessDeleted returns. RejectChangesIfNecessary hands off
 * to RejectSafely, which logs constraint failures and swallows them. AccessDeleted always returns
 * something disposable, either a DeletedRowEnumerator for a deleted row or a no-op EmptyDisposable
 * for any other row.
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
    internal static class DataRowExtender
    {
        private const string COLUMN_NOT_FOUND_MESSAGE = "The column '{0}' does not exist in table '{1}'!";

        /// <summary>
        /// Returns UndefinedId when the row has no table or its table has no primary-key columns.
        /// Only keyed tables get a DataRowId.
        /// </summary>
        public static IDataRowId Id(this DataRow row)
        {
            ErrorHandling.CheckForNull(nameof(row), row);
            if (row.Table is null)
            {
                return new UndefinedId();
            }
            return row.Table.PrimaryKey.Any() ? new DataRowId(row) : (IDataRowId)new UndefinedId();
        }

        /// <summary>
        /// Returns -1 when the row has no table. Otherwise the result comes from the table's
        /// Rows.IndexOf.
        /// </summary>
        public static int Index(this DataRow row)
        {
            ErrorHandling.CheckForNull(nameof(row), row);
            if (row.Table is null)
            {
                return -1;
            }
            return row.Table.Rows.IndexOf(row);
        }

        /// <summary>
        /// Values come back in the order of requestedColumns, and a repeated column repeats its
        /// value; an empty sequence gives an empty list. Columns are matched by ColumnName rather
        /// than by instance, so a column object from another table matches if its name exists here.
        /// The first unknown name throws UnknownColumnException.
        /// </summary>
        public static ICollection<object> Values(this DataRow row, IEnumerable<DataColumn> requestedColumns)
        {
            ErrorHandling.CheckForNull(nameof(requestedColumns), requestedColumns);
            ErrorHandling.CheckForNull(nameof(row), row);

            var table = row.Table ?? throw new ArgumentOutOfRangeException(nameof(row), $"The Table-Property of the data-row can not be null!");

            var columns = table.Columns ?? throw new ArgumentOutOfRangeException(nameof(row), $"The Table.Columns-property of the data-row can not be null!");

            var values = new List<object>();
            foreach (var c in requestedColumns)
            {
                if (!columns.Contains(c.ColumnName))
                {
                    throw new UnknownColumnException(string.Format(COLUMN_NOT_FOUND_MESSAGE, c.ColumnName, row.Table.TableName));
                }
                values.Add(row[c.ColumnName]);
            }
            return values;
        }

        /// <summary>
        /// The name "Row" reports unchanged before any lookup. A row without an Original version,
        /// such as a newly added one, reports every column as changed. Otherwise the original and
        /// current values are compared with Equals.
        /// </summary>
        public static bool IsColumnChanged(this DataRow row, string columnName)
        {
            if (columnName == "Row")
            {
                return false;
            }
            if (!row.HasVersion(DataRowVersion.Original))
            {
                return true;
            }
            return !row[columnName, DataRowVersion.Original].Equals(row[columnName]);
        }

        /// <summary>
        /// Detached and Unchanged rows have nothing to undo. All other states go through
        /// RejectSafely.
        /// </summary>
        public static void RejectChangesIfNecessary(this DataRow row)
        {
            if (row.RowState == DataRowState.Detached || row.RowState == DataRowState.Unchanged)
            {
                return;
            }
            row.RejectSafely();
        }

        public static IDisposable AccessDeleted(this DataRow row)
        {
            if (row.RowState != DataRowState.Deleted)
            {
                return new EmptyDisposable();
            }
            return new DeletedRowEnumerator(row);
        }

        /// <summary>
        /// A ConstraintException from RejectChanges is refined against the row's table, logged at
        /// Error level and not rethrown. Any other exception propagates.
        /// </summary>
        public static void RejectSafely(this DataRow row)
        {
            try
            {
                row.RejectChanges();
            }
            catch (ConstraintException exception)
            {
                var refinedException = DataTableExtender.RefineConstraintException(row.Table, exception);
                Logger.Write(LoggingLevel.Error, "Could not reject column: {0}", refinedException.Message);
            }
        }

        /// <summary>
        /// Errors count only when row.IsChangeProhibited() is false.
        /// </summary>
        public static bool HasRelevantErrors(this DataRow row)
        {
            return (row.HasErrors && !row.IsChangeProhibited());
        }
    }

    /// <summary>
    /// No-op scope that AccessDeleted returns for non-deleted rows, so callers can use a using
    /// block unconditionally.
    /// </summary>
    internal class EmptyDisposable : IDisposable
    {
        public void Dispose()
        { }
    }
}
