/*
 * Prepares a set of changed DataRows of a file table so they can be applied in a workable order.
 * PrepareChanges first refuses to continue when a deleted folder still has child rows that remain.
 * It then adds a temporary boolean column, flags folder rows lying above a changed row as implicit
 * operations, and returns every row of the table sorted deepest path first. CleanupPreparedChanges
 * must be called afterwards to drop that column. Calling PrepareChanges twice on the same table
 * without it would add a column with the same name again, which DataColumnCollection rejects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using JetBrains.Annotations;

namespace Syrilix.FileSystem
{
    public static class DataRowExtensions
    {
        private const string IMPLICIT_OPERATION_COLUMN_NAME = "L2CC_ImplicitOperation";

        private static readonly Common.PathUtility PATH_UTILITY = Common.PathUtility.Url;

        internal static void CleanupPreparedChanges(this IEnumerable<DataRow> dataRows)
        {
            var firstRow = dataRows.FirstOrDefault();

            // Uses the first row only to reach the shared table; an empty sequence leaves
            // everything unchanged.
            firstRow?.Table.Columns.Remove(IMPLICIT_OPERATION_COLUMN_NAME);
        }

        public static IEnumerable<DataRow> PrepareChanges(this IEnumerable<DataRow> dataRows, string[] fieldNames)
        {
            FieldNames convertedFieldNames = null;

            if (fieldNames != null)
            {
                // Each name is wrapped as a SqlIdentifier before FieldNames is built; a null array
                // leads to the ArgumentNullException in the overload below.
                convertedFieldNames = new FieldNames(fieldNames.Select(x => new SqlIdentifier(x)));
            }

            return PrepareChanges(dataRows, convertedFieldNames);
        }

        internal static IEnumerable<DataRow> PrepareChanges(this IEnumerable<DataRow> dataRows, [CanBeNull]FieldNames fieldNames)
        {
            if (fieldNames == null)
            {
                throw Common.ErrorHandling.CreateException<ArgumentNullException>($"{nameof(fieldNames)} is null");
            }

            // Avoid multiple enumeration
            dataRows = dataRows.ToList();

            var firstRow = dataRows.FirstOrDefault();

            if (firstRow == null)
            {
                // Nothing to prepare and no column is added, so CleanupPreparedChanges on the same
                // empty set does nothing as well.
                return dataRows;
            }

            var table = firstRow.Table;

            CheckDeletionConsistency(table, fieldNames);

            var column = new DataColumn(IMPLICIT_OPERATION_COLUMN_NAME, typeof(bool));
            // False by default, so only the rows flagged below read true.
            column.DefaultValue = false;

            table.Columns.Add(column);

            // Sorted so deeper paths come first and, at equal depth, folders come before files.
            var dataRowList = dataRows.OrderBy(x => x, new DataRowWithFilePathComparer(fieldNames.ColumnNameFilePath, fieldNames.ColumnNameIsFolder)).ToList();

            AddImplicitFolderUpdates(dataRowList, fieldNames);

            // Returns every row of the table, not only the ones passed in, sorted with the same
            // comparer.
            return table.Rows.Cast<DataRow>()
                .OrderBy(x => x, new DataRowWithFilePathComparer(fieldNames.ColumnNameFilePath, fieldNames.ColumnNameIsFolder));
        }

        /// <summary>
        /// For each added, modified or deleted row, walks up its folder chain and flags each
        /// matching folder row. Deleted rows are read inside AccessDeleted, because ADO.NET refuses
        /// to read the current values of a deleted row.
        /// </summary>
        private static void AddImplicitFolderUpdates(IReadOnlyCollection<DataRow> dataRows, FieldNames fieldNames)
        {
            var implicitUpdateRowStates = new List<DataRowState>
            {
                DataRowState.Modified,
                DataRowState.Added,
                DataRowState.Deleted
            };

            var rows = dataRows.Where(x => implicitUpdateRowStates.Contains(x.RowState));

            foreach (var row in rows)
            {
                string folderPath;

                if (row.RowState == DataRowState.Deleted)
                {
                    using (row.AccessDeleted())
                    {
                        folderPath = PATH_UTILITY.RemoveLastSegment(row[fieldNames.ColumnNameFilePath].ToString());
                    }
                }
                else
                {
                    folderPath = PATH_UTILITY.RemoveLastSegment(row[fieldNames.ColumnNameFilePath].ToString());
                }

                // RemoveLastSegment is applied repeatedly until the path is empty. A result of "/"
                // is treated as empty, so the root itself is never looked up.
                while (!string.IsNullOrEmpty(folderPath))
                {
                    AddImplicitFolderUpdate(dataRows, fieldNames, folderPath);

                    folderPath = PATH_UTILITY.RemoveLastSegment(folderPath);

                    if (folderPath == "/")
                    {
                        folderPath = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Rows already Modified or Deleted are skipped, so only a row in another state, such as
        /// Unchanged or Added, gets the flag. The path match ignores case, and only the first match
        /// is flagged.
        /// </summary>
        private static void AddImplicitFolderUpdate(IReadOnlyCollection<DataRow> dataRows, FieldNames fieldNames, string filePath)
        {
            var ignoredRowStates = new List<DataRowState>
            {
                DataRowState.Modified,
                DataRowState.Deleted
            };

            var dataRow = dataRows.FirstOrDefault(x => !ignoredRowStates.Contains(x.RowState) && x[fieldNames.ColumnNameFilePath].ToString().EqualsIgnoreCase(filePath));

            if (dataRow != null)
            {
                dataRow[IMPLICIT_OPERATION_COLUMN_NAME] = true;
            }
        }

        /// <summary>
        /// Throws as soon as one deleted folder still has child rows that are unchanged, added or
        /// modified; the message names the first such folder.
        /// </summary>
        private static void CheckDeletionConsistency(DataTable table, FieldNames fieldNames)
        {
            var unchangedAddedModifiedRows = GetRows(table, DataRowState.Unchanged, DataRowState.Modified, DataRowState.Added);

            var deletedRows = GetRows(table, DataRowState.Deleted);

            var folder = GetFirstFolderWithChildren(fieldNames, deletedRows, unchangedAddedModifiedRows);

            if (folder == null)
            {
                return;
            }

            // The deleted folder's path is read from its original values, which are needed to find
            // its children.
            using (folder.AccessDeleted())
            {
                var childRows = GetChildRows(folder, unchangedAddedModifiedRows, fieldNames);

                throw CreateFolderDeleteException(fieldNames, folder, childRows);
            }
        }

        private static DataRow[] GetRows(DataTable table, params DataRowState[] states)
        {
            return table.Rows.Cast<DataRow>().Where(x => states.Contains(x.RowState)).ToArray();
        }

        private static DataRow GetFirstFolderWithChildren(FieldNames fieldNames, IEnumerable<DataRow> folderRows, DataRow[] childrenRows)
        {
            // Each deleted row is opened with AccessDeleted so its IsFolder and path values can be
            // read.
            return folderRows.FirstOrDefault(x =>
            {
                using (x.AccessDeleted())
                {
                    return (bool) x[fieldNames.ColumnNameIsFolder] && x.HasChildren(childrenRows, fieldNames.ColumnNameFilePath);
                }
            });
        }

        private static DataRow[] GetChildRows(DataRow parentRow, IEnumerable<DataRow> possibleChildRows,
                                               FieldNames fileNames)
        {
            // A missing, non-string or empty folder path yields no children; only direct children
            // are counted, not deeper descendants.
            if (!(parentRow[fileNames.ColumnNameFilePath] is string folderPath) || string.IsNullOrEmpty(folderPath))
            {
                return new DataRow[0];
            }

            return possibleChildRows
                   .Where(x => Common.PathUtility.FilePath.IsDirectChild(folderPath, x[fileNames.ColumnNameFilePath] as string ?? string.Empty))
                   .ToArray();
        }

        private static Exception CreateFolderDeleteException(FieldNames fieldNames, DataRow folderRow, DataRow[] childRows)
        {
            // Children whose IsFolder holds a true bool count as folders; null, DBNull or false
            // count as files.
            var folderRows = childRows
                .Where(x =>
                {
                    var content = x[fieldNames.ColumnNameIsFolder];

                    if (content == null)
                    {
                        return false;
                    }
                    else if (content.GetType() != typeof(bool))
                    {
                        return false;
                    }
                    else
                    {
                        return (bool)x[fieldNames.ColumnNameIsFolder];
                    }
                })
                .ToArray();

            var folderCount = folderRows.Length;

            var fileCount = childRows.Except(folderRows).Count();

            var stringBuilder = new StringBuilder();

            // With 2 files and 1 folder this yields the file phrase, then " and ", then the folder
            // phrase; with only folders, the file part and " and " are left out.
            if (fileCount > 0)
            {
                stringBuilder.Append(PhrasingUtility.CreatePhrase(fileCount, "file"));

                if (folderCount > 0)
                {
                    stringBuilder.Append(" and ");
                }
            }

            if (folderCount > 0)
            {
                stringBuilder.Append(PhrasingUtility.CreatePhrase(folderCount, "folder"));
            }

            // The folder path and the composed count phrase fill the placeholders of the text
            // resource.
            return Common.ErrorHandling.CreateException(Syrilix_FileSystem_Provider_Texts.CannotDeleteFolderThatContainsFiles, folderRow[fieldNames.ColumnNameFilePath], stringBuilder);
        }
    }
}
