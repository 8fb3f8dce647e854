/*
 * Adapts a SharePoint list to ADO.NET DataTables for both reading and writing. Fill loads list
 * items, either capped at maxRecords or all of them, and lets the base adapter fill the first
 * table. For document libraries it then rejects duplicate FilePath values and attaches a file
 * reference to each row. An update runs InitializeUpdate (preload decision, folder-delete check,
 * dropping deletes covered by a deleted folder, ordering by path depth), then BeforeRowUpdate and
 * AfterRowUpdate per row with batched commits, and AfterUpdate commits what is left. The
 * item-to-row map and the progress tracker are shared state that links these steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.Common.Interfaces;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    public class DataAdapter : BaseDataAdapter
    {
        /// <summary>
        /// PreloadItems loads every item only when the share of modified or deleted rows is
        /// strictly above this ratio. With 40 of 100 items the ratio is 0.4, so items are
        /// preloaded; with 30 of 100 it is exactly 0.3, so they are not.
        /// </summary>
        private const double CHANGED_ITEMS_RATIO_FOR_PRELOAD = 0.3;
        private const string ID_PARAMETER = "ID";
        private const string FILEPATH_FIELD = "FilePath";
        /// <summary>
        /// AfterRowUpdate fills this map from each command's list item to its row.
        /// ThrowRowErrorsException reads it to write commit errors back onto rows. It is cleared
        /// only after a batch commits without errors.
        /// </summary>
        private readonly IDictionary<SharePointListItem, DataRow> _rowsForListItems =
            new Dictionary<SharePointListItem, DataRow>();
        private readonly ProgressTracker _progressTracker = new ProgressTracker();
        /// <summary>
        /// Items already counted by ItemCommitted, so a repeated commit event for the same item
        /// does not advance progress twice.
        /// </summary>
        private readonly IList<SharePointListItem> _trackedItems = new List<SharePointListItem>();
        private static readonly PathUtility _pathUtility = PathUtility.Url;
        public DataAdapter(int maxRecordLicenseRestriction, string providerName)
            : base(maxRecordLicenseRestriction, providerName)
        {
            RegisterSkippableExeption(typeof(UnsupportedFieldExeption));
            RegisterSkippableExeption(typeof (NamingRestrictionViolationException));
        }
        public override int ElementsProcessed => _progressTracker.ElementsProcessed;
        protected override int Fill(DataTable[] dataTables, 
            int startRecord, int maxRecords, IDbCommand command, CommandBehavior behavior)
        {
            // Uses "as" so that a wrong connection type is reported by the check below, with the
            // actual type in the message, rather than as a cast exception.
            var connection = command.Connection as DataConnection;
            ErrorHandling.FailOnCondition<ApplicationException>(dataTables.Length == 0, ProviderTexts.NoTablesErrorMessage);
            ErrorHandling.FailOnCondition<ApplicationException>(connection == null, ProviderTexts.InvalidConnectionTypeErrorMessage, 
                command.Connection.GetType());
            Logger.Write(LoggingLevel.Debug, "Filling data table");
            // Items are loaded or capped before the base fill runs, so the base reads from an
            // already prepared list.
            LoadItems(maxRecords);
            return FillTable(dataTables, startRecord, maxRecords, command, behavior);
        }
        private int FillTable(DataTable[] dataTables, int startRecord, int maxRecords, 
            IDbCommand command, CommandBehavior behavior)
        {
            // Only the first table is post-processed, even when several tables are passed.
            var table = dataTables[0];
            var dataSet = table.DataSet;
            // A table without a DataSet gets a temporary one so that EnforceConstraints can be
            // switched off and on; the finally block clears it again whether or not filling
            // succeeds.
            if (dataSet == null)
            {
                dataSet = new DataSet();
                dataSet.Tables.Add(table);
            }
            try
            {
                // Because the document id column constraint's don't allow duplicate (and null) values
                // and the base class forces a constraint enforcement when adding records, the constraint enforcement
                // needs to be disabled for now. This prevents an exception to be thrown about having duplicate constraint values.
                dataSet.EnforceConstraints = false;
                var recordCount = base.Fill(dataTables, startRecord, maxRecords, command, behavior);
                // Lists that are not document libraries have no FilePath duplicate check and no
                // file content, so they return straight after the base fill.
                if (List.ListType != ListType.DocumentLibrary) { return recordCount; }
                // The duplicate check runs before constraints are re-enabled, so duplicate
                // FilePaths produce the detailed logged message and ConstraintException instead of
                // a generic constraint failure.
                CheckRenamingIssues(table);
                // Rows are copied to a list before each one triggers an item lookup by ID.
                table.Rows.Cast<DataRow>().ToList().ForEach(FillFileReference);
                dataSet.EnableConstraints();
                return recordCount;
            }
            finally
            {
                table.ClearDataSet();
            }
        }
        private void ResetProgressTracking()
        {
            _trackedItems.Clear();
            _progressTracker.Reset();
        }
        /// <summary>
        /// With maxRecords &gt; 0 this only sets the list's item cap and returns; otherwise it
        /// loads all items while LoadedItemCountChanged reports progress. The finally block
        /// detaches the handler and resets tracking on return and on failure alike.
        /// </summary>
        private void LoadItems(int maxRecords)
        {
            List.LoadedItemCountChanged += LoadedItemCountChanged;
            try
            {
                ResetProgressTracking();
                if (maxRecords > 0)
                {
                    List.MaxItemCount = maxRecords;
                    return;
                }
                List.LoadAllItems();
            }
            finally
            {
                List.LoadedItemCountChanged -= LoadedItemCountChanged;
                ResetProgressTracking();
            }
        }

        /// <summary>
        /// Groups rows by FilePath. Any group with more than one row is a conflict, and one or more
        /// conflicts end the fill with an exception.
        /// </summary>
        private static void CheckRenamingIssues(DataTable table)
        {
            var duplicateEntries = from row in table.AsEnumerable()
                   group row by row[FILEPATH_FIELD] into grouping
                   where grouping.Count() > 1
                   select grouping;
            // Materializes the query once so that Any and the later enumeration do not evaluate it
            // twice.
            var duplicateEntriesArray = duplicateEntries as IGrouping<object, DataRow>[] ?? duplicateEntries.ToArray();
            if (duplicateEntriesArray.Any()){
                ThrowErrorMessageForDuplicates(duplicateEntriesArray);
            }
        }

        /// <summary>
        /// Always throws. Groups of exactly two rows are phrased as "'a' and 'b' are both matched
        /// to 'p'", and larger groups are listed after them. All messages are logged together
        /// before the ConstraintException.
        /// </summary>
        private static void ThrowErrorMessageForDuplicates(IEnumerable<IGrouping<object, DataRow>> duplicateEntries)
        {
            var dupesArray = duplicateEntries as IGrouping<object, DataRow>[] ??
                             duplicateEntries.ToArray();
            var duplicateMessages = new List<string>();
            var duplicateMessagesMultiple = new List<string>();
            foreach (var item in dupesArray)
            {
                var fileRefs = item.Select(x => x["FileRef"].ToString()).ToArray();
                if (item.Count() == 2)
                {
                    var dupe1Ref = string.Join("' and '", fileRefs);
                    duplicateMessages.Add(string.Format("'{0}' are both matched to '{1}'", dupe1Ref, item.First()[FILEPATH_FIELD]));
                }
                else
                {
                    var dupesMessage = string.Join("', '", fileRefs);
                    duplicateMessagesMultiple.Add(string.Format("The following files/folders are all matched to the FilePath '{0}': '{1}'",
                        item.First()[FILEPATH_FIELD], dupesMessage));
                }
            }
            Logger.Write(LoggingLevel.Default,
                "The following duplicate conflicts occurred:\n" +
                string.Join("\n", duplicateMessages.Concat(duplicateMessagesMultiple).ToArray()));
            throw new ConstraintException(ProviderTexts.DuplicateValuesForFilePath);
        }

        /// <summary>
        /// Ignores senders that are not a SharePointList. Otherwise it sets progress to the
        /// absolute loaded count rather than stepping it.
        /// </summary>
        private void LoadedItemCountChanged(object sender, EventArgs e)
        {
            var list = sender as SharePointList;

            if (list == null)
            {
                return;
            }
            _progressTracker.Set(list.LoadedItemCount);
        }
        private void FillFileReference(DataRow row)
        {
            // Expects the ID column of every document-library row to hold an int.
            var itemId = (int)row[ID_PARAMETER];
            var item = List.GetItem(itemId);
            row["FileContent"] = item.CreateFileReference();
        }
        /// <summary>
        /// Records which row belongs to the command's item, then commits once the list's dirty
        /// count reaches the connection's BatchSize or this row is the table's last row. With
        /// BatchSize 50, for example, a commit happens as soon as 50 items are dirty.
        /// </summary>
        protected override void AfterRowUpdate(RowUpdatedEventArgs value)
        {
            base.AfterRowUpdate(value);
            var connection = (DataConnection)value.Command.Connection;
            var dataRowCollection = value.Row.Table.Rows;
            var command = (SharePointCommand)value.Command;
            if (command.Item != null)
            {
                _rowsForListItems[command.Item] = value.Row;
            }
            if (List.DirtyItemCount >= connection.BatchSize || 
                dataRowCollection[dataRowCollection.Count - 1] == value.Row)
            {
                CommitBatch();
            }
        }
        /// <summary>
        /// Resolved through the select command's connection each time it is used.
        /// </summary>
        private SharePointList List => ((DataConnection)SelectCommand.Connection).List;
        /// <summary>
        /// If CommitChanges throws, every dirty item that has a recorded row gets that exception as
        /// its row error. When at least one row matched, MultipleRowErrorsException replaces the
        /// original; otherwise the original exception is marked for escalation and rethrown. After
        /// a successful commit, items carrying a CommitError are turned into row errors the same
        /// way.
        /// </summary>
        private void CommitBatch()
        {
            try
            {
                List.CommitChanges();
            }
            catch(Exception ex)
            {
                // This call throws whenever any dirty item maps to a row, so the two lines after
                // it run only when none do.
                ThrowRowErrorsException(List.DirtyItems, x => ex);
                ex.SetEscalationMark();
                throw;
            }
            ThrowRowErrorsException(List.ItemsWithError, x => x.CommitError);
            // Reached only when neither error pass threw, so row mappings of failed batches stay
            // in the map.
            _rowsForListItems.Clear();
        }

        /// <summary>
        /// Items with no recorded row are skipped. The exception is raised only if at least one row
        /// matched, and it carries each row together with its error, whose message is also stored
        /// in RowError.
        /// </summary>
        private void ThrowRowErrorsException(
            IEnumerable<SharePointListItem> items, Func<SharePointListItem, Exception> retrieveError)
        {
            var rowErrors = new List<DataRowError>();
            foreach (var item in items)
            {
                if (_rowsForListItems.ContainsKey(item) == false) { continue; }
                var row = _rowsForListItems[item];
                var error = retrieveError(item);
                row.RowError = error.Message;
                rowErrors.Add(new DataRowError(row, error));
            }
            if (rowErrors.Any()) { throw new MultipleRowErrorsException(rowErrors); }
        }

        /// <summary>
        /// For document-library updates and deletes of a row without an ID, this resolves the item
        /// through its FilePath and puts its ID into the command's ID parameter. Rows with an ID,
        /// with an empty FilePath, or belonging to inserts are left unchanged, and a path with no
        /// matching item throws.
        /// </summary>
        protected override void BeforeRowUpdate(IDbCommand command, DataRow row)
        {
            base.BeforeRowUpdate(command, row);
            if (List.ListType != ListType.DocumentLibrary) { return; }
            if (command is InsertCommand) { return; }
            // Lets a row in the Deleted state have its values read inside this scope.
            using (row.AccessDeleted())
            {
                var id = row[ID_PARAMETER];
                if (id != null && !ReferenceEquals(id, DBNull.Value)) { return; }
                var fileName = (row[FILEPATH_FIELD] ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(fileName)) { return; }
                var item = List.GetFileListItem(fileName, false);
                if (item == null)
                {
                    throw ErrorHandling.CreateException(
                        "Item '{0}' cannot be updated because it no longer exists on SharePoint.", fileName);
                }
                ((DataParameter)command.Parameters[ID_PARAMETER]).Value = item.Id;
            }
        }
        /// <summary>
        /// Subscribes to ItemCommitted here; AfterUpdate unsubscribes. Rows are copied to a list
        /// because they are enumerated several times. Ordering by descending path depth puts
        /// "a/b/c.txt" (3 segments) before "a/b" (2), so deeper entries are processed before their
        /// parent folders.
        /// </summary>
        protected override IEnumerable<DataRow> InitializeUpdate(IEnumerable<DataRow> dataRows)
        {
            List.ItemCommitted += ItemCommitted;
            ResetProgressTracking();
            dataRows = dataRows.ToList();
            PreloadItems(dataRows);
            var table = dataRows.FirstOrDefault();
            // The folder-delete check uses the table of the first row and is skipped when there
            // are no rows.
            if(table != null) CheckDeletionConsistency(table.Table);
            var cleanedDataRows = RemoveRedundantDeletes(dataRows)
                .OrderByDescending(x => x, new FuncComparer<DataRow>(ComparePathDepth));
            List.ReportElementsInTransfer(GetAddedElements(cleanedDataRows));
            return cleanedDataRows;
        }
        /// <summary>
        /// Throws when a deleted folder still has a direct child among the unchanged, modified or
        /// added rows. The message counts only those direct children.
        /// </summary>
        private static void CheckDeletionConsistency(DataTable table)
        {
            var keptRows = GetRows(table, DataRowState.Unchanged, DataRowState.Modified, DataRowState.Added);
            var folderRow = GetFirstFolderWithDirectChildren(GetRows(table, DataRowState.Deleted), keptRows);
            if (folderRow == null) { return; }
            using (folderRow.AccessDeleted())
            {
                var childRows = GetChildRows(folderRow, keptRows);
                throw CreateFolderDeleteException(folderRow, childRows);
            }
        }

        private static bool FolderHasDirectChildren(DataRow row, IEnumerable<DataRow> keptRows)
        {
            return keptRows.Any(x => PathUtility.FilePath.IsDirectChild(GetPath(row), GetPath(x)));
        }
        /// <summary>
        /// Files are phrased first, then folders, joined by " and " only when both counts are
        /// non-zero.
        /// </summary>
        private static Exception CreateFolderDeleteException(DataRow folderRow, DataRow[] childRows)
        {
            var foldersCount = childRows.Count(x => (bool)x["IsFolder"]);
            var filesCount = childRows.Count(x => !(bool)x["IsFolder"]);
            var message = new System.Text.StringBuilder();
            if (filesCount > 0)
            {
                message.Append(filesCount.CreatePhrase("file"));
                if (foldersCount > 0) { message.Append(" and "); }
            }
            if (foldersCount > 0) { message.Append(foldersCount.CreatePhrase("folder")); }
            return ErrorHandling.CreateException(ProviderTexts.CannotDeleteFolderThatContainsFiles, folderRow[FILEPATH_FIELD], message);
        }
        /// <summary>
        /// A parent with no FilePath has no children. A candidate with a null FilePath is compared
        /// as an empty path.
        /// </summary>
        private static DataRow[] GetChildRows(DataRow parentRow, DataRow[] possibleChildRows)
        {
            var folderPath = parentRow[FILEPATH_FIELD] as string;
            if (string.IsNullOrEmpty(folderPath)) { return new DataRow[0]; }
            return possibleChildRows.Where(x => PathUtility.FilePath.IsDirectChild(folderPath, (x[FILEPATH_FIELD] as string) ?? string.Empty)).ToArray();
        }
        /// <summary>
        /// Returns the first deleted folder that still has a kept direct child, or null when there
        /// is none.
        /// </summary>
        private static DataRow GetFirstFolderWithDirectChildren(IEnumerable<DataRow> folderRows, DataRow[] childrenRows)
        {
            // Require a materialized list because this method relies on AccessDeleted() - a lazy IEnumerable 
            // would likely access values not within the running scope.
            foreach (var row in folderRows)
            {
                using (row.AccessDeleted()) {
                    if (IsFolder(row) && FolderHasDirectChildren(row, childrenRows)) { return row; }
                }
            }
            return null;
        }

        /// <summary>
        /// FilePaths of added rows, without empty ones. InitializeUpdate reports them to the list
        /// as elements in transfer.
        /// </summary>
        private static IEnumerable<string> GetAddedElements(IEnumerable<DataRow> dataRows)
        {
            return dataRows.Where(dataRow => dataRow.RowState == DataRowState.Added)
                .Select(dataRow => dataRow[FILEPATH_FIELD] as string)
                .Where(filePath => !string.IsNullOrEmpty(filePath)).ToArray();
        }
        private static DataRow[] GetRows(DataTable table, params DataRowState[] states)
        {
            return table.Rows.Cast<DataRow>().Where(x => states.Contains(x.RowState)).ToArray();
        }
        /// <summary>
        /// Steps progress once per distinct committed item.
        /// </summary>
        private void ItemCommitted(SharePointListItem item)
        {
            if (_trackedItems.Contains(item)) { return; }
            _trackedItems.Add(item);
            _progressTracker.Step();
        }

        /// <summary>
        /// Counts modified and deleted rows against the list's item count and loads everything only
        /// above the threshold. An empty list skips the ratio, which also avoids dividing by zero.
        /// </summary>
        private void PreloadItems(IEnumerable<DataRow> dataRows)
        {
            Logger.Write(LoggingLevel.Debug, "Determining changed and deleted rows for preload-optimization.");
            var changedOrDeletedCount = dataRows.Count(x => (x.RowState == DataRowState.Modified || x.RowState == DataRowState.Deleted));
            if (List.ItemCount == 0)
            {
                Logger.Write(LoggingLevel.Debug, "The list is empty. No preload neccessary.");
            }
            else
            {
                var changedDeletedCountRatio = (double)changedOrDeletedCount / List.ItemCount;
                var logMessage = string.Format("{0} of {1} items have been changed or deleted ({2:##} percent).",
                    changedOrDeletedCount, List.ItemCount, changedDeletedCountRatio * 100);
                if (changedDeletedCountRatio > CHANGED_ITEMS_RATIO_FOR_PRELOAD)
                {
                    Logger.Write(LoggingLevel.Debug,
                        "{0} Since this exceeds the preload threshold of {1:##} percent, all items will be preloaded.",
                        logMessage, CHANGED_ITEMS_RATIO_FOR_PRELOAD * 100);
                    List.LoadAllItems();
                }
                else
                {
                    Logger.Write(LoggingLevel.Debug,
                        "{0} Since this is lower than the preload threshold of {1:##} percent, items will not be preloaded.",
                        logMessage, CHANGED_ITEMS_RATIO_FOR_PRELOAD * 100);
                }
            }
        }

        /// <summary>
        /// Drops deleted rows whose path _pathUtility.StartsWith a deleted folder's path. Calling
        /// AcceptChanges on such a Deleted row removes it from its table, so no separate delete is
        /// sent for it; Except also removes it from the returned sequence.
        /// </summary>
        private static IEnumerable<DataRow> RemoveRedundantDeletes(IEnumerable<DataRow> dataRows)
        {
            dataRows = dataRows.ToList();
            // An empty input is returned at once, since the next steps need a first row.
            if (dataRows.Any() == false)
            {
                return dataRows;
            }
            var deletedRows = dataRows.Where(x => x.RowState == DataRowState.Deleted).ToArray();
            IEnumerable<DataRow> redundantDeletedRows;
            using (dataRows.First().AccessDeleted())
            {
            var deletedFolders = deletedRows.Where(IsFolder).ToArray();
                redundantDeletedRows =
                    deletedRows.Where(x => ParentIsDeleted(deletedFolders, x)).ToList();
            }
            redundantDeletedRows.ForAll(x => x.AcceptChanges());
            return dataRows.Except(redundantDeletedRows);
        }

        private static bool IsFolder(DataRow row)
        {
            return GetColumnValue<bool>(row, "IsFolder");
        }

        private static bool ParentIsDeleted(IEnumerable<DataRow> deletedFolders, DataRow row)
        {
            return deletedFolders.Any(x => _pathUtility.StartsWith(GetPath(row), GetPath(x)));
        }

        private static string GetPath(DataRow row)
        {
            return GetColumnValue<string>(row, FILEPATH_FIELD);
        }

        /// <summary>
        /// Orders rows by the number of path segments. AccessDeleted on both rows lets the FilePath
        /// of deleted rows be read while comparing.
        /// </summary>
        private static int ComparePathDepth(DataRow row1, DataRow row2)
        {
            using (row1.AccessDeleted())
            {
                using (row2.AccessDeleted())
                {
                    var path1 = GetPath(row1);
                    var path2 = GetPath(row2);
                    var depth1 = _pathUtility.GetPathSegments(path1).Count();
                    var depth2 = _pathUtility.GetPathSegments(path2).Count();
                    return depth1.CompareTo(depth2);
                }
            }
        }

        /// <summary>
        /// Commits any items still dirty after the last row, then resets tracking and detaches the
        /// commit handler that InitializeUpdate attached.
        /// </summary>
        protected override void AfterUpdate()
        {
            CommitBatchIfDirty();
            ResetProgressTracking();
            List.ItemCommitted -= ItemCommitted;
        }
        private void CommitBatchIfDirty()
        {
            // Reads the list through the update command's connection.
            if (((DataConnection)UpdateCommand.Connection).List.DirtyItemCount > 0) { CommitBatch(); }
        }
        /// <summary>
        /// Builds one column per list field and adds a ConflictRole column that is left out of
        /// auto-mapping. Document libraries also get a FileContent column and use FilePath as the
        /// key; other lists are keyed on ID.
        /// </summary>
        protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            ErrorHandling.CheckForNull("dataTable", dataTable);
            ErrorHandling.CheckForNull("dataReader", dataReader);
            MissingSchemaAction = MissingSchemaAction.Ignore;
            var list = ((DataReader)dataReader).List;
            dataTable.Locale = list.Culture;
            foreach (var field in list.Fields)
            {
                var column = CreateColumn(field);
                dataTable.Columns.Add(column);
            }
            dataTable.ExtendedProperties["CloudConnector.ConflictRoleField"] = "ConflictRole";
            dataTable.Columns.Add("ConflictRole", typeof(string)).
                ExtendedProperties["excludeFromAutoMapping"] = true;
            if (list.ListType == ListType.DocumentLibrary)
            {
                dataTable.Columns.Add("FileContent", typeof(IFileReference));
                dataTable.SetPrimaryKey(FILEPATH_FIELD);
            }
            else
            {
                dataTable.SetPrimaryKey(ID_PARAMETER, true);
            }
            dataTable.ExtendedProperties["CloudConnector.ChangeDetectionField"] = "Modified";
            return dataTable;
        }

        /// <summary>
        /// Removes every row whose FilePath matches the suffix pattern. The suffix is stripped
        /// twice to find the row it conflicts with, and that row is marked ORIGINAL and made
        /// change-prohibited. The rename handler is attached only after this loop, and
        /// AcceptChanges makes these edits the unchanged baseline.
        /// </summary>
        protected override void AfterFill(DataTable table)
        {
            var rows = table.Rows.Cast<DataRow>().ToList();
            foreach (var row in rows)
            {
                var value = row[FILEPATH_FIELD] as string;
                if (!Constants.FileNameSuffixRegex.Match(value).Success) { continue; }
                table.Rows.Remove(row);
                //Check for a suffix attached conflicted original
                var noSuffixFilePath = Constants.FileNameSuffixRegex.Replace(value, string.Empty);
                var originalRow = table.FindRow("FilePath", Constants.FileNameSuffixRegex.Replace(noSuffixFilePath, string.Empty));
                if (originalRow == null) { continue; }
                originalRow.SetChangeProhibited();
                originalRow["ConflictRole"] = "ORIGINAL";
            }
            table.ColumnChanged += DataTableOnColumnChanged;
            table.AcceptChanges();
        }
        /// <summary>
        /// Reacts only to ConflictRole changes. A value that is empty or ORIGINAL leaves the row as
        /// it is; any other role strips an existing suffix from the file name and appends "
        /// (L2CC-role)". For "Shared/Notes" with role REMOTE, if the pattern finds nothing to
        /// strip, the FilePath becomes "Shared/Notes (L2CC-REMOTE)". Writing FilePath raises this
        /// event again, but for another column, so it returns at once.
        /// </summary>
        private static void DataTableOnColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (e.Column.ColumnName != "ConflictRole") { return; }
            var conflictRoleValue = (e.Row["ConflictRole"] as string) ?? string.Empty;
            if (string.IsNullOrEmpty(conflictRoleValue) || conflictRoleValue == "ORIGINAL") { return; }
            conflictRoleValue = string.Format(" (L2CC-{0})",  conflictRoleValue);
            var oldFilePath = (e.Row[FILEPATH_FIELD] as string) ?? string.Empty;
            if (string.IsNullOrEmpty(oldFilePath)) { return; }
            var filePath = FilePath.Create(oldFilePath, '/');
            filePath.FileName = Constants.FileNameSuffixRegex.Replace(filePath.FileName, string.Empty);
            filePath.FileName += conflictRoleValue;
            e.Row[FILEPATH_FIELD] = filePath.ToString();
        }
        /// <summary>
        /// Copies length, uniqueness, nullability and caption from the field. Hidden and
        /// auto-mapping flags go into extended properties, the field's default value is assigned,
        /// and DateTime columns use local time mode.
        /// </summary>
        private static DataColumn CreateColumn(IFieldDefinition field)
        {
            var column = new DataColumn(field.Name, field.DataType)
            {
                MaxLength = field.MaxLength,
                Unique = field.IsUnique,
                AllowDBNull = !field.IsRequired,
                Caption = field.DisplayName
                
            };
            if (field.IsHidden)
            {
                column.ExtendedProperties.Add("isHidden", true);
            }
            if (field.ExcludeFromAutomapping)
            {
                column.ExtendedProperties.Add("excludeFromAutoMapping", true);
            }
            column.AssignDefaultValue(field.DefaultValue);
            if (field.DataType == typeof(DateTime))
            {
                if (column.DefaultValue is DateTime && (DateTime)column.DefaultValue == DateTime.MinValue)
                {
                    // the minimum date value is not readable by the dataset column -> 
                    // so this here is to prevent further errors
                    column.DefaultValue = new DateTime(1910, 1, 1);
                }
                column.DateTimeMode = DataSetDateTime.Local;
            }
            // Read-only is set last, after the default value has been assigned.
            column.ReadOnly = field.IsReadOnly;
            return column;
        }
    }
}
