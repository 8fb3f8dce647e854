/*
 * Maps a file-system listing into a DataTable and sends row changes back as commands. Before a
 * schema fill or an update, the select text, or SELECT * when empty, goes to the connection, whose
 * RootPath, FieldNames and row filter the later steps read. A fill adds every reader row, deletes
 * those outside the filter, and brings back filtered-out folders that still have kept rows below
 * them. It then logs or attaches access errors and drops CONFLICT rows after marking their
 * originals. An update first refuses to delete a folder that still has rows under it, then orders
 * rows by state and gives each command its CrudParameters.
 */
using Syrilix.Common;
using Syrilix.Common.PathUtility;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Syrilix.FileSystem
{
    [System.ComponentModel.DesignerCategory("Code")]
    class DataAdapter : BaseDataAdapter
    {
        public DataAdapter(int maxRecordLicenseRestriction) : base(maxRecordLicenseRestriction, "Syrilix.FileSystem.Provider")
        {
            // Exceptions of this type are registered with the base class as skippable; what
            // skipping does is decided there.
            RegisterSkippableExeption(typeof(NamingRestrictionViolationException));
        }

        /// <summary>
        /// Hands the select text to the connection before the schema is built, since
        /// FillSchemaInternal then reads the connection's RootPath, FieldNames and include flags.
        /// </summary>
        protected override void BeforeFillSchema()
        {
            var connection = (DataConnection)SelectCommand.Connection;
            var selectStatement = SelectCommand.CommandText;
            // An empty command text is treated as selecting all fields.
            if (string.IsNullOrEmpty(selectStatement))
            {
                selectStatement = "SELECT *";
            }

            connection.InitializeFileSystemAccess(selectStatement);
        }

        protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            // With Ignore, ADO.NET fill logic skips source columns the table does not define
            // instead of adding them.
            MissingSchemaAction = MissingSchemaAction.Ignore;

            var connection = (DataConnection)SelectCommand.Connection;
            ColumnDefinitions columnDefinitions = new ColumnDefinitions(connection.RootPath, connection.FieldNames, connection.IncludeExtendedAttributes, connection.IncludeOwner);
            columnDefinitions.CreateColumns(dataTable);

            // The file path is the primary key, so each path may occur only once in the table;
            // GetIdField returns the same column.
            dataTable.PrimaryKey = new[]
                                   {
                                       dataTable.Columns[connection.FieldNames.ColumnNameFilePath]
                                   };

            // The handler captures this connection's FieldNames, so every change to the conflict
            // role column rewrites that row's file path.
            dataTable.ColumnChanged += (s, e) => DataTableOnColumnChanged(connection.FieldNames, e);
            return dataTable;
        }

        protected override int Fill(DataTable[] dataTables, IDataReader dataReader, int startRecord, int maxRecords)
        {
            // Reset for each fill; it then counts only rows that pass the filter.
            _elementsProcessed = 0;

            if (dataTables == null)
            {
                throw new ArgumentNullException("dataTables");
            }

            if (dataReader == null)
            {
                throw new ArgumentNullException("dataReader");
            }

            if (dataTables.Length != 1)
            {
                throw ErrorHandling.CreateException("Unexpected data tables count: {0}", dataTables.Length);
            }

            // Skips startRecord rows with plain reads; skipped rows are neither added nor counted,
            // and an early end of the reader leaves nothing for FillTable to add.
            for (int i = 0; i < startRecord; i++)
            {
                if (!dataReader.Read())
                {
                    break;
                }
            }

            var table = dataTables[0];
            FillTable(dataReader, maxRecords, table);
            SetChangeProhibitedMarks(table);
            // The result is the final row count after folders are restored and conflict rows
            // removed, so it can differ from ElementsProcessed.
            return table.Rows.Count;
        }

        /// <summary>
        /// Removes every row whose conflict role is CONFLICT. Before each removal, the row whose
        /// path equals the conflict path with the FileNameSuffixRegex match stripped is marked
        /// change-prohibited and given the role ORIGINAL. The ColumnChanged handler leaves ORIGINAL
        /// paths unchanged.
        /// </summary>
        private void SetChangeProhibitedMarks(DataTable table)
        {
            var fieldNames = ((DataConnection)SelectCommand.Connection).FieldNames;
            // The rows are copied to a list first because rows are removed from the collection
            // inside the loop.
            foreach (var row in table.Rows.Cast<DataRow>().ToList())
            {
                using (row.AccessDeleted())
                {
                    // Without a conflict role column there are no conflicts to process.
                    if (!row.Table.Columns.Contains(fieldNames.ConflictRoleField))
                    {
                        return;
                    }

                    if (row[fieldNames.ConflictRoleField] as string != "CONFLICT")
                    {
                        continue;
                    }

                    var originalFileName = row[fieldNames.ColumnNameFilePath] as string ?? string.Empty;
                    var matchingOriginalRow = table.FindRow(fieldNames.ColumnNameFilePath, Constants.FileNameSuffixRegex.Replace(originalFileName, string.Empty));
                    if (matchingOriginalRow != null)
                    {
                        matchingOriginalRow.SetChangeProhibited();
                        matchingOriginalRow[fieldNames.ConflictRoleField] = "ORIGINAL";
                    }
                }

                // Only CONFLICT rows get here, because the continue above skips all others;
                // conflict copies therefore never appear in the filled result.
                table.Rows.Remove(row);
            }
            // Commits the ORIGINAL role assignments so those rows do not count as modified in a
            // later update.
            table.AcceptChanges();
        }

        private void FillTable(IDataReader dataReader, int maxRecords, DataTable table)
        {
            var connection = ((DataConnection)SelectCommand.Connection);

            // Zero or a negative value means no limit, e.g. 0 becomes int.MaxValue.
            if (maxRecords < 1)
            {
                maxRecords = int.MaxValue;
            }

            var errors = ReadRecords(maxRecords, (DataReader)dataReader, table);

            // The order matters. RestoreFolders ends with AcceptChanges, which detaches the rows
            // that stay deleted, so CheckForAccessErrors then handles only the kept, Unchanged
            // rows.
            RestoreFolders(table, connection.FieldNames);
            CheckForAccessErrors(connection.FieldNames, errors);

            connection.SelectFields(table);
            // These properties are set after SelectFields and only for columns the table still
            // contains.
            SetExtendedPropertyFieldName(table, connection.FieldNames.ConflictRoleField, "CloudConnector.ConflictRoleField");
            SetExtendedPropertyFieldName(table, connection.FieldNames.ColumnNameLastChanged, "CloudConnector.ChangeDetectionField");
        }

        /// <summary>
        /// Stores the column name under the given extended property key; a missing column leaves
        /// the property unset.
        /// </summary>
        private static void SetExtendedPropertyFieldName(DataTable table, string columnName, string extendedProperty)
        {
            if (!table.Columns.Contains(columnName))
            {
                return;
            }

            table.ExtendedProperties[extendedProperty] = columnName;
        }

        /// <summary>
        /// For kept Unchanged rows, a ChildrenAccessException is only logged as a warning and any
        /// other error becomes the row's RowError; rows in other states are ignored.
        /// </summary>
        private static void CheckForAccessErrors(FieldNames fieldNames, IDictionary<DataRow, Exception> errors)
        {
            foreach (var row in errors.Keys)
            {
                if (row.RowState == DataRowState.Unchanged)
                {
                    var error = errors[row];
                    if (error is ChildrenAccessException)
                    {
                        Logger.Write(LoggingLevel.Warning, "Element '{0}' couldn´t be accessed: {1}. Some files may be omitted in the result.", row[fieldNames.ColumnNameFilePath], error.Message);
                    }
                    else
                    {
                        row.RowError = error.Message;
                    }
                }
            }
        }

        /// <summary>
        /// Throws if any deleted folder still has an unchanged, modified or added row under its
        /// path at any depth; the message counts only the direct children, split into files and
        /// folders.
        /// </summary>
        private static void CheckDeletionConsistency(DataTable table, FieldNames fieldNames)
        {
            var rows = GetRows(table, DataRowState.Unchanged, DataRowState.Modified, DataRowState.Added);
            var deletedRows = GetRows(table, DataRowState.Deleted);

            var folderRow = GetFirstFolderWithChildren(fieldNames, deletedRows, rows);
            if (folderRow == null)
            {
                return;
            }

            using (folderRow.AccessDeleted())
            {
                var childRows = GetChildRows(folderRow, rows, fieldNames);
                throw CreateFolderDeleteException(fieldNames, folderRow, childRows);
            }
        }

        /// <summary>
        /// Joins the file phrase and the folder phrase with " and " only when both counts are
        /// positive; a zero count adds no phrase.
        /// </summary>
        private static Exception CreateFolderDeleteException(FieldNames fieldNames, DataRow folderRow, DataRow[] childRows)
        {
            int folderCount = childRows.Count(x => (bool)x[fieldNames.ColumnNameIsFolder]);
            int fileCount = childRows.Count(x => !(bool)x[fieldNames.ColumnNameIsFolder]);

            var sb = new StringBuilder();
            if (fileCount > 0)
            {
                sb.Append(fileCount.CreatePhrase("file"));
                if (folderCount > 0)
                {
                    sb.Append(" and ");
                }
            }
            if (folderCount > 0)
            {
                sb.Append(folderCount.CreatePhrase("folder"));
            }

            return ErrorHandling.CreateException(Syrilix_FileSystem_Provider_Texts.CannotDeleteFolderThatContainsFiles, folderRow[fieldNames.ColumnNameFilePath], sb);
        }

        /// <summary>
        /// Returns the rows that IsDirectChild places directly under the parent's path; an empty
        /// parent path yields none.
        /// </summary>
        private static DataRow[] GetChildRows(DataRow parentRow, DataRow[] possibleChildRows, FieldNames fieldNames)
        {
            var folderPath = parentRow[fieldNames.ColumnNameFilePath] as string;
            if (string.IsNullOrEmpty(folderPath))
            {
                return new DataRow[0];
            }

            return possibleChildRows.Where(x => Common.PathUtility.FilePath.IsDirectChild(folderPath, x[fieldNames.ColumnNameFilePath] as string ?? string.Empty)).ToArray();
        }

        /// <summary>
        /// Returns the first row that is a folder and has at least one row below its path among
        /// childrenRows, or null.
        /// </summary>
        private static DataRow GetFirstFolderWithChildren(FieldNames fieldNames, IEnumerable<DataRow> folderRows, DataRow[] childrenRows)
        {
            foreach (var row in folderRows)
            {
                using (row.AccessDeleted())
                {
                    if ((bool)row[fieldNames.ColumnNameIsFolder] && FolderHasChildren(row, childrenRows, fieldNames))
                    {
                        return row;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a snapshot array of the rows whose state is any of the given states.
        /// </summary>
        private static DataRow[] GetRows(DataTable table, params DataRowState[] states)
        {
            return table.Rows.Cast<DataRow>().Where(x => states.Contains(x.RowState)).ToArray();
        }

        /// <summary>
        /// Counts filtered rows during a fill and updated rows during an update; it is reset at the
        /// start of each.
        /// </summary>
        private int _elementsProcessed;

        public override int ElementsProcessed
        {
            get { return _elementsProcessed; }
        }

        /// <summary>
        /// Adds each reader row to the table and accepts it, then deletes it if it fails the
        /// filter. Reading stops once the in-filter count equals maxRecords, so filtered-out rows
        /// do not count toward the limit. Example: with maxRecords 2 and rows A (in), B (out), C
        /// (in), all three are added, B is deleted, and reading stops after C.
        /// </summary>
        private IDictionary<DataRow, Exception> ReadRecords(int maxRecords, DataReader reader, DataTable table)
        {
            var errors = new Dictionary<DataRow, Exception>();

            while (reader.Read())
            {
                var dataRow = new object[reader.FieldCount];
                reader.GetValues(dataRow);
                DataRow newRow = table.Rows.Add(dataRow);
                // Each row's reader error is kept for CheckForAccessErrors.
                if (reader.GetError() != null)
                {
                    errors.Add(newRow, reader.GetError());
                }
                // Accepting first makes the later Delete mark the row Deleted instead of removing
                // it, so RestoreFolders can still bring it back.
                newRow.AcceptChanges();

                if (IsRowInFilter(newRow))
                {
                    _elementsProcessed++;
                }
                else
                {
                    newRow.Delete();
                }

                if (_elementsProcessed == maxRecords)
                {
                    return errors;
                }
            }

            return errors;
        }

        private bool IsRowInFilter(DataRow row)
        {
            var connection = (DataConnection)SelectCommand.Connection;
            return connection.IsRowInFilter(row);
        }

        /// <summary>
        /// Brings back filtered-out folders that have kept rows below them, while filtered-out
        /// files and childless folders are deleted again and removed by AcceptChanges. Children are
        /// checked only against rows the filter kept. A kept "a/b/x" therefore keeps both "a" and
        /// "a/b", because both are path prefixes of it.
        /// </summary>
        private static void RestoreFolders(DataTable table, FieldNames fieldNames)
        {
            var notDeletedRows = table.Rows.Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted).ToList();
            var movedRows = table.Rows.Cast<DataRow>().Where(x => x.RowState == DataRowState.Deleted).ToList();

            foreach (var movedRow in movedRows)
            {
                // RejectChanges turns Deleted rows back to Unchanged so their values can be read
                // below.
                movedRow.RejectChanges();
            }

            foreach (var equalFolder in movedRows.Where(x => !(bool)x[fieldNames.ColumnNameIsFolder] || !FolderHasChildren(x, notDeletedRows, fieldNames)))
            {
                equalFolder.Delete();
            }
            table.AcceptChanges();
        }

        /// <summary>
        /// Appending "/" makes "a/b" match "a/b/c" but not "a/bc"; the match ignores case under the
        /// current culture, and an empty folder path counts as having no children.
        /// </summary>
        private static bool FolderHasChildren(DataRow folderRow, IEnumerable<DataRow> rows, FieldNames fieldNames)
        {
            var folderPath = folderRow[fieldNames.ColumnNameFilePath] as string;
            if (string.IsNullOrEmpty(folderPath))
            {
                return false;
            }
            var possibleFolderPaths = rows.Select(row => row[fieldNames.ColumnNameFilePath] as string ?? string.Empty);
            folderPath += @"/";
            return possibleFolderPaths.Any(path => path.StartsWith(folderPath, StringComparison.CurrentCultureIgnoreCase));
        }

        private static void DataTableOnColumnChanged(FieldNames fieldNames, DataColumnChangeEventArgs e)
        {
            if (e.Column.ColumnName != fieldNames.ConflictRoleField)
            {
                return;
            }

            // When the role is set to anything other than ORIGINAL, the marker matched by
            // FileNameSuffixRegex is stripped from the file name and " (L2CC-role)" is appended.
            // An empty role only strips the marker.
            var role = e.Row[fieldNames.ConflictRoleField] as string ?? string.Empty;
            if (role == "ORIGINAL")
            {
                return;
            }

            if (!string.IsNullOrEmpty(role))
            {
                role = string.Format(" (L2CC-{0})", role);
            }

            var filePath = e.Row[fieldNames.ColumnNameFilePath] as string ?? string.Empty;
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            var path = Common.FilePath.Create(filePath, '/');
            // some files had names that accidentially contained our marker, let's remove it from the file name, to prevent errors:
            path.FileName = Constants.FileNameSuffixRegex.Replace(path.FileName, string.Empty);
            path.FileName += role;
            // Writing the path raises ColumnChanged again, which returns at once because this is
            // not the conflict role column.
            e.Row[fieldNames.ColumnNameFilePath] = path.ToString();
        }

        protected override IEnumerable<DataRow> InitializeUpdate(IEnumerable<DataRow> dataRows)
        {
            // The rows are materialized once because they are read by FirstOrDefault and again by
            // OrderBy.
            dataRows = dataRows.ToList();
            _elementsProcessed = 0;

            var selectStatement = SelectCommand.CommandText;
            if (string.IsNullOrEmpty(selectStatement))
            {
                selectStatement = "SELECT *";
            }
            var connection = (DataConnection)SelectCommand.Connection;
            connection.InitializeFileSystemAccess(selectStatement);

            var dataRow = dataRows.FirstOrDefault();
            if (dataRow != null)
            {
                // The whole table of the first row is checked, so a folder deletion with remaining
                // children throws before any command runs.
                CheckDeletionConsistency(dataRow.Table, connection.FieldNames);
            }
            // RowStateComparer decides the order in which rows are sent to the commands.
            return dataRows.OrderBy(x => x.RowState, new RowStateComparer());
        }

        protected override void BeforeRowUpdate(IDbCommand command, DataRow row)
        {
            var fieldNames = ((DataConnection)SelectCommand.Connection).FieldNames;
            // The row and field names reach the command through the CrudParameters parameter that
            // DataCommandBuilder adds to each of the insert, update and delete commands.
            var crudParameters = new CrudParameters(row, fieldNames);
            ((DataParameter)command.Parameters["CrudParameters"]).Value = crudParameters;
        }

        protected override void AfterRowUpdate(System.Data.Common.RowUpdatedEventArgs value)
        {
            // Counts each row update so that ElementsProcessed reflects the update.
            _elementsProcessed++;
        }

        protected override string GetIdField()
        {
            // The file path column is the row identifier and matches the table's primary key.
            return ((DataConnection)SelectCommand.Connection).FieldNames.ColumnNameFilePath;
        }
    }
}
