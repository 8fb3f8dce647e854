/*
 * Bridges ADO.NET fill and update calls to a SharePoint list or document library held by the
 * select command's DataConnection. Filling loads the list items with progress reporting, lets the
 * base adapter fill the first table, then drops rows outside the connection's filter; for
 * libraries it also brings back parent folders of kept rows, rejects duplicate FilePath values and
 * attaches a file reference to each row. Updating preloads items when many rows change, refuses to
 * delete folders that still have direct children, drops deletes already covered by a deleted
 * parent folder and orders rows deepest path first. Changed items are committed in batches of the
 * connection's BatchSize, and commit failures are mapped back to their DataRows through a
 * dictionary filled in AfterRowUpdate. The schema adds a ConflictRole column whose values rename
 * the row's FilePath with a suffix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using static Syrilix.Common.ErrorHandling;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Synchronization.Common.SchemaInformation;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// This DataAdapter implementation reads/writes to SharePoint lists instead of plain SQL database tables.
    /// </summary>
    public class DataAdapter : BaseDataAdapter
    {
        #region Constants

        /// <summary>
        /// Threshold for PreloadItems: when more than this share of the list's items are modified
        /// or deleted, all items are loaded in one go.
        /// </summary>
        private const double CHANGED_ITEMS_RATIO_FOR_PRELOAD = 0.3;
        /// <summary>
        /// Serves both as the column name of the item ID in rows and as the name of the command
        /// parameter that BeforeRowUpdate sets.
        /// </summary>
        private const string ID_PARAMETER = "ID";
        /// <summary>
        /// Column holding the item path; it is the primary key for libraries and the key for the
        /// duplicate, parent and depth checks.
        /// </summary>
        private const string FILEPATH_FIELD = "FilePath";

        #endregion

        #region Fields

        /// <summary>
        /// Used for prefix tests and path depth in ParentIsDeleted and ComparePathDepth; both '/'
        /// and '\' count as separators.
        /// </summary>
        private static readonly PathUtility _urlPathUtility = new PathUtility(true, false, false, false, StringComparison.InvariantCulture, new[] { '/', '\\' });
        /// <summary>
        /// Used for direct-child tests in FolderHasDirectChildren and GetChildRows.
        /// </summary>
        private static readonly PathUtility _filePathUtility = new PathUtility(false, false, true, false, StringComparison.InvariantCulture, new[] { '\\', '/' });
        /// <summary>
        /// Maps each list item touched by an update command to its DataRow so commit errors can be
        /// written back onto rows; cleared only after a commit ends without row errors.
        /// </summary>
        private readonly IDictionary<SharePointListItem, DataRow> _rowsForListItems = new Dictionary<SharePointListItem, DataRow>();
        private readonly ProgressTracker _progressTracker = new ProgressTracker();
        /// <summary>
        /// Items already counted by ItemCommitted, so an item committed more than once advances
        /// progress only once.
        /// </summary>
        private readonly List<SharePointListItem> _trackedItems = new List<SharePointListItem>();

        #endregion

        #region Constructors

        /// <summary>
        /// Create DataAdapter instance.
        /// </summary>
        public DataAdapter(int maxRecordLicenseRestriction, string providerName)
            : base(maxRecordLicenseRestriction, providerName)
        {
            RegisterSkippableException(typeof(UnsupportedFieldExeption));
            RegisterSkippableException(typeof(NamingRestrictionViolationException));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of elements processed in the current transaction.
        /// </summary>
        public override int ElementsProcessed
        {
            get
            {
                // Counts loaded items during Fill through LoadedItemCountChanged and committed
                // items during an update through ItemCommitted; both operations reset the tracker
                // when they finish.
                return _progressTracker.ElementsProcessed;
            }
        }

        #endregion

        #region Methods

        protected override int Fill(DataTable[] dataTables, int startRecord, int maxRecords, IDbCommand command,
            CommandBehavior behavior)
        {
            // Only a DataConnection exposes the SharePoint list; any other connection type fails
            // here with its type in the message.
            var connection = command.Connection as DataConnection;
            ErrorHandling.FailOnCondition<ApplicationException>(dataTables.Length == 0, ProviderTexts.NoTablesErrorMessage);
            ErrorHandling.FailOnCondition<ApplicationException>(connection == null, ProviderTexts.InvalidConnectionTypeErrorMessage, command.Connection.GetType());

            Logger.Write(LoggingLevel.Standard, "Filling data table");
            // Items are loaded into the connection's list before the base fill runs.
            LoadItems(maxRecords);
            return FillTable(dataTables, startRecord, maxRecords, command, behavior);
        }

        private int FillTable(DataTable[] dataTables, int startRecord, int maxRecords, IDbCommand command,
            CommandBehavior behavior)
        {
            // Only the first table is filled; a DataSet is created when the table has none, since
            // constraints are switched at DataSet level.
            DataTable dataTable = dataTables[0];
            DataSet dataSet = dataTable.DataSet;
            if (dataSet == null)
            {
                dataSet = new DataSet();
                dataSet.Tables.Add(dataTable);
            }

            try
            {
                // disable constraints while filling a datatable, because it is possible that 
                // 2 copies of the same item (e.g. cut & paste, delete & recreate, rename) are loaded while filtering
                dataSet.EnforceConstraints = false;
                // The base record count is returned as is, even though filtering may delete rows
                // afterwards.
                var returnValue = base.Fill(dataTables, startRecord, maxRecords, command, behavior);

                // Rows outside the filter are marked deleted; plain lists drop them at once and
                // return here, libraries go on to restore parent folders.
                ApplyFiltering(dataTable);

                if (List.ListType != ListType.Library)
                {
                    return returnValue;
                }

                RestoreFolders(dataTable);
                // Runs after folders are restored and filtered rows removed, so a duplicate
                // FilePath among the kept rows throws a ConstraintException before constraints are
                // enabled again.
                CheckRenamingIssues(dataTable);

                // Each remaining row gets a file reference from its list item, looked up by ID.
                FillFileReferences(dataTable);

                dataSet.EnableConstraints();
                return returnValue;
            }
            finally
            {
                // Runs whether or not filling succeeds.
                dataTable.ClearDataSet();
            }
        }

        private void FillFileReferences(DataTable dataTable)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                FillFileReference(row);
            }
        }

        private void ApplyFiltering(DataTable dataTable)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                // The filter test is delegated to the select command's DataConnection.
                if (!IsRowInFilter(row))
                {
                    row.Delete();
                }
            }
            // Libraries keep filtered-out rows marked Deleted for RestoreFolders.
            if (List.ListType != ListType.Library)
            {
                dataTable.AcceptChanges();
            }
        }

        private bool IsRowInFilter(DataRow row)
        {
            var connection = (DataConnection)SelectCommand.Connection;
            return connection.IsRowInFilter(row);
        }

        /// <summary>
        /// Folders are not part of the structure discovery by default, because in most cases they are not interesting items.
        /// We need to replay them though, because files within a folder are dependent on the folder itself. 
        /// When deleting '/Folder/File.xyz', we would need to have created '/Folder' before.
        /// 
        /// Since it is not desired to depend a library's metadata on changes of folder data, only folders that are parents 
        /// of other contents will be considered, filling in all consistency-relevant data.
        /// </summary>
        private static void RestoreFolders(DataTable table)
        {
            // Kept rows are collected while deleted rows still show as Deleted; they serve as the
            // candidate children below.
            List<DataRow> notDeletedRows = table.Rows.Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted).ToList();

            List<DataRow> deletedRows = table.Rows.Cast<DataRow>().Where(x => x.RowState == DataRowState.Deleted).ToList();
            foreach (DataRow deletedRow in deletedRows)
            {
                // Current values of a deleted row cannot be read, so every deleted row is
                // undeleted first to read IsFolder and FilePath.
                deletedRow.RejectChanges();
            }
            // Files and folders without a kept child are deleted again; e.g. with folder '/Docs'
            // filtered out but '/Docs/a.txt' kept, HasChildren finds the file and the folder row
            // stays.
            foreach (DataRow deletedRow in deletedRows.Where(x => !(bool)x["IsFolder"] || !x.HasChildren(notDeletedRows, FILEPATH_FIELD)))
            {
                deletedRow.Delete();
            }
            // Accepting removes the re-deleted rows from the table and leaves the restored folders
            // as unchanged rows.
            table.AcceptChanges();
        }

        #region Progress Tracking

        private void ResetProgressTracking()
        {
            // Clears counted items and the tracker so each fill or update counts from scratch.
            _trackedItems.Clear();
            _progressTracker.Reset();
        }

        private void LoadItems(int maxRecords)
        {
            // The handler is attached only while loading and is removed in finally, even if
            // loading throws.
            List.LoadedItemCountChanged += LoadedItemCountChanged;
            try
            {
                ResetProgressTracking();
                // A positive maxRecords caps the items through MaxItemCount; zero or a negative
                // value loads all items.
                if (maxRecords > 0)
                {
                    List.MaxItemCount = maxRecords;
                }
                else
                {
                    List.LoadAllItems();
                }
            }
            finally
            {
                List.LoadedItemCountChanged -= LoadedItemCountChanged;
                // Resets again so load progress does not carry over into a later operation.
                ResetProgressTracking();
            }
        }

        private static void CheckRenamingIssues(DataTable table)
        {
            // Groups rows by FilePath; e.g. two items with different FileRef values but the same
            // FilePath form a group of two.
            var duplicateEntries = table.AsEnumerable().GroupBy(row => row[FILEPATH_FIELD]).Where(group => group.Count() > 1);
            // Reuses the array if it already is one, so the grouping is evaluated once.
            var groups = duplicateEntries as IGrouping<object, DataRow>[] ?? duplicateEntries.ToArray();
            if (groups.Any())
            {
                ThrowErrorMessageForDuplicates(groups);
            }
        }

        private static void ThrowErrorMessageForDuplicates(IEnumerable<IGrouping<object, DataRow>> duplicateEntries)
        {
            var groups = duplicateEntries as IGrouping<object, DataRow>[] ?? duplicateEntries.ToArray();
            var pairConflicts = new List<string>();
            var largerConflicts = new List<string>();

            foreach (var group in groups)
            {
                // FileRef values name the conflicting items in the log.
                var conflictingNames = group.Select(x => x["FileRef"].ToString()).ToArray();
                string fileNames;
                // Groups of exactly two are phrased as a pair, larger groups as a list; pair
                // messages are logged before larger ones.
                if (group.Count() == 2)
                {
                    fileNames = string.Join("' and '", conflictingNames);
                    pairConflicts.Add(string.Format("'{0}' are both matched to '{1}'", fileNames, group.First()[FILEPATH_FIELD]));
                }
                else
                {
                    fileNames = string.Join("', '", conflictingNames);
                    largerConflicts.Add(string.Format("The following files/folders are all matched to the FilePath '{0}': '{1}'", group.First()[FILEPATH_FIELD], fileNames));
                }
            }

            Logger.Write(LoggingLevel.Exceptional, "The following duplicate conflicts occurred:\n" + string.Join("\n", pairConflicts.Concat(largerConflicts).ToArray()));

            // The details go only to the log; the thrown exception carries the generic provider
            // text.
            throw new ConstraintException(ProviderTexts.DuplicateValuesForFilePath);
        }

        private void LoadedItemCountChanged(object sender, EventArgs e)
        {
            // Events from any sender that is not a SharePointList are ignored.
            var list = sender as SharePointList;
            if (list == null)
            {
                return;
            }

            // Set takes the absolute loaded count, not an increment.
            _progressTracker.Set(list.LoadedItemCount);
        }

        #endregion

        private void FillFileReference(DataRow row)
        {
            // The ID column must hold an int; the item is looked up in the connection's list.
            int id = (int)row[ID_PARAMETER];
            SharePointListItem item = List.GetItem(id);
            row["FileContent"] = item.CreateFileReference();
        }

        /// <summary>
        /// Commit a batch once the batch size is reached or the last row was updated.
        /// </summary>
        /// <param name="value">Arguments for the RowUpdated event.</param>
        protected override void AfterRowUpdate(System.Data.Common.RowUpdatedEventArgs value)
        {
            base.AfterRowUpdate(value);
            var connection = (DataConnection)value.Command.Connection;

            DataRowCollection rows = value.Row.Table.Rows;
            var command = (SharePointCommand)value.Command;
            // Commands without an item register no row, so their commit errors cannot be mapped
            // back.
            if (command.Item != null)
            {
                _rowsForListItems[command.Item] = value.Row;
            }

            // Commits when pending items reach the connection's BatchSize or this is the table's
            // last row; e.g. with BatchSize 50 a commit follows every 50 dirty items. Leftovers
            // are committed in AfterUpdate.
            if (List.DirtyItemCount >= connection.BatchSize || rows[rows.Count - 1] == value.Row)
            {
                CommitBatch();
            }
        }

        private SharePointList List
        {
            get
            {
                // The list always comes from the select command's connection, so SelectCommand has
                // to be set before any fill or update.
                return ((DataConnection)SelectCommand.Connection).List;
            }
        }

        private void CommitBatch()
        {
            try
            {
                List.CommitChanges();
            }
            catch (Exception ex)
            {
                // On a failed commit, every dirty item with a known row gets the same exception as
                // its row error; if any row matched, MultipleRowErrorsException replaces the
                // original exception.
                ThrowRowErrorsException(List.DirtyItems, item => ex);
                // Reached only when no dirty item maps to a row; the exception is marked for
                // escalation and rethrown.
                ex.SetEscalationMark();
                throw;
            }

            // A commit that succeeds can still leave per-item errors; these become row errors, and
            // the map is then kept because the throw skips the clear.
            ThrowRowErrorsException(List.ItemsWithError, item => item.CommitError);
            _rowsForListItems.Clear();
        }

        private void ThrowRowErrorsException(IEnumerable<SharePointListItem> items, Func<SharePointListItem, Exception> retrieveError)
        {
            var rowErrors = new List<DataRowError>();
            foreach (SharePointListItem item in items)
            {
                // Items that no row maps to are skipped.
                if (_rowsForListItems.ContainsKey(item))
                {
                    DataRow row = _rowsForListItems[item];
                    Exception exception = retrieveError(item);
                    // RowError makes the failure visible on the row itself as well as in the
                    // thrown exception.
                    row.RowError = exception.Message;
                    rowErrors.Add(new DataRowError(row, exception));
                }
            }

            if (rowErrors.Any())
            {
                throw new MultipleRowErrorsException(rowErrors);
            }
        }

        /// <summary>
        /// Parse commandString and update the list name accordingly before fill schema is called.
        /// </summary>
        protected override void BeforeFillSchema()
        {
            var connection = (DataConnection)SelectCommand.Connection;
            string commandString = SelectCommand.CommandText;
            // An empty command text is treated as selecting all fields.
            if (string.IsNullOrEmpty(commandString))
            {
                commandString = "SELECT *";
            }
            // Parsing happens on the select command's connection before the schema is read.
            connection.ParseSelectStatement(commandString);
        }

        protected override void BeforeRowUpdate(IDbCommand command, DataRow row)
        {
            base.BeforeRowUpdate(command, row);
            // Only library rows other than inserts need the path lookup below.
            if (List.ListType != ListType.Library)
            {
                return;
            }

            if (command is InsertCommand)
            {
                return;
            }

            // the sql statement either updates by ID or WHERE ID IS NULL AND FilePath = '...'.
            // in the latter case, check if the file was deleted on SharePoint and throw a controlled exception if so.
            using (row.AccessDeleted())
            {
                // A row with an ID is updated by that ID, so no lookup is needed.
                object idObject = row[ID_PARAMETER];
                if (idObject != null && idObject != DBNull.Value)
                {
                    return;
                }

                string filePath = (row[FILEPATH_FIELD] ?? string.Empty).ToString();
                // Without a path there is nothing to look up and the command runs as built.
                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }

                // A missing item throws with the path in the message; a found item supplies the ID
                // parameter.
                SharePointListItem item = List.GetFileListItem(filePath, false);
                if (item == null)
                {
                    throw ErrorHandling.CreateException("Item '{0}' cannot be updated because it no longer exists on SharePoint.", filePath);
                }

                ((DataParameter)command.Parameters[ID_PARAMETER]).Value = item.Id;
            }
        }

        protected override IEnumerable<DataRow> InitializeProviderSpecificUpdate(IEnumerable<DataRow> dataRows)
        {
            // Subscribed here and removed in AfterUpdate, so each committed item advances progress
            // during the update.
            List.ItemCommitted += ItemCommitted;

            ResetProgressTracking();
            // Materialized once because the rows are enumerated several times below.
            dataRows = dataRows.ToList();
            // The preload decision is made before any row is sent.
            PreloadItems(dataRows);

            DataRow firstRow = dataRows.FirstOrDefault();
            if (firstRow != null)
            {
                // Checked against the whole table of the first row, not only the rows passed in.
                CheckDeletionConsistency(firstRow.Table);
            }

            // Rows sorted by path depth descending, so a file two folders down comes before its
            // top-level folder; the ordering is lazy and is evaluated again each time it is
            // enumerated.
            IOrderedEnumerable<DataRow> container = RemoveRedundantDeletes(dataRows).OrderByDescending(x => x, new FuncComparer<DataRow>(ComparePathDepth));
            // FilePaths of added rows are reported to the list before any row is sent.
            List.ReportElementsInTransfer(GetAddedElements(container));
            return container;
        }

        /// <summary>
        /// Check whether a folder to be deleted has direct children that still exist.
        /// If so, the user needs to be notified.
        /// </summary>
        private static void CheckDeletionConsistency(DataTable table)
        {
            // Rows that will still exist after the update; deleted folders are checked against
            // these.
            DataRow[] possibleDeleteRows = GetRows(table, DataRowState.Unchanged, DataRowState.Modified, DataRowState.Added);
            DataRow folderRow = GetFirstFolderWithDirectChildren(GetRows(table, DataRowState.Deleted), possibleDeleteRows);
            if (folderRow == null)
            {
                return;
            }

            // The folder is deleted, so its values can only be read inside this scope.
            using (folderRow.AccessDeleted())
            {
                DataRow[] childRows = GetChildRows(folderRow, possibleDeleteRows);
                throw CreateFolderDeleteException(folderRow, childRows);
            }
        }

        private static bool FolderHasDirectChildren(DataRow row, IEnumerable<DataRow> keptRows)
        {
            // Only direct children count, as IsDirectChild decides on the two FilePath values.
            return keptRows.Any(x => _filePathUtility.IsDirectChild(GetPath(row), GetPath(x)));
        }

        private static Exception CreateFolderDeleteException(DataRow folderRow, DataRow[] childRows)
        {
            // E.g. 2 file children and 1 folder child give the file phrase, " and ", then the
            // folder phrase; a folder with only subfolders gets just the folder phrase.
            int folderCount = childRows.Count(x => (bool)x["IsFolder"]);
            int fileCount = childRows.Count(x => !(bool)x["IsFolder"]);

            var context = new StringBuilder();
            if (fileCount > 0)
            {
                context.Append(PhrasingUtility.CreatePhrase(fileCount, "file"));
                if (folderCount > 0)
                {
                    context.Append(" and ");
                }
            }

            if (folderCount > 0)
            {
                context.Append(PhrasingUtility.CreatePhrase(folderCount, "folder"));
            }

            return ErrorHandling.CreateException(ProviderTexts.CannotDeleteFolderThatContainsFiles, folderRow[FILEPATH_FIELD], context);
        }

        private static DataRow[] GetChildRows(DataRow parentRow, DataRow[] possibleChildRows)
        {
            // A folder without a path has no children.
            string folderPath = parentRow[FILEPATH_FIELD] as string;
            if (string.IsNullOrEmpty(folderPath))
            {
                return new DataRow[0];
            }

            // Missing child paths compare as empty strings.
            return possibleChildRows.Where(x => _filePathUtility.IsDirectChild(folderPath, x[FILEPATH_FIELD] as string ?? string.Empty)).ToArray();
        }

        /// <summary>
        /// Extract folders with children and return the first folder.
        /// </summary>
        private static DataRow GetFirstFolderWithDirectChildren(IEnumerable<DataRow> folderRows, DataRow[] childrenRows)
        {
            foreach (DataRow folderRow in folderRows)
            {
                // Each deleted row is opened for reading before the folder and child tests.
                using (folderRow.AccessDeleted())
                {
                    // Non-folder rows are skipped; the first matching folder in table order is
                    // returned.
                    if (IsFolder(folderRow) && FolderHasDirectChildren(folderRow, childrenRows))
                    {
                        return folderRow;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Invalid paths are still included, due to ambiguity in report population
        /// </summary>
        private static IEnumerable<string> GetAddedElements(IEnumerable<DataRow> dataRows)
        {
            IEnumerable<DataRow> rows = dataRows.Where(dataRow => dataRow.RowState == DataRowState.Added);
            IEnumerable<string> filePaths = rows.Select(dataRow => dataRow[FILEPATH_FIELD] as string);
            // ToArray evaluates the lazy ordered input now; only null or empty paths are dropped.
            return filePaths.Where(filePath => !string.IsNullOrEmpty(filePath)).ToArray();
        }

        private static DataRow[] GetRows(DataTable table, params DataRowState[] states)
        {
            // A row matches if its state is any of the given states.
            return table.Rows.Cast<DataRow>().Where(x => states.Contains(x.RowState)).ToArray();
        }

        private void ItemCommitted(SharePointListItem item)
        {
            // Items seen before are ignored.
            if (_trackedItems.Contains(item))
            {
                return;
            }
            
            _trackedItems.Add(item);
            _progressTracker.Step();
        }

        private void PreloadItems(IEnumerable<DataRow> dataRows)
        {
            Logger.Write(LoggingLevel.Standard, "Determining changed and deleted rows for preload-optimization.");
            // Added rows are not counted, since no existing item stands behind them.
            int changedRows = dataRows.Count(x => x.RowState == DataRowState.Modified || x.RowState == DataRowState.Deleted);

            // An empty list returns early, which also keeps the ratio below from dividing by zero.
            if (List.ItemCount == 0)
            {
                Logger.Write(LoggingLevel.Standard, "The list is empty. No preload neccessary.");
                return;
            }

            // E.g. 40 changed rows in a list of 100 items give 0.4, above 0.3, so all items load;
            // 30 of 100 give exactly 0.3, not above it, so nothing is preloaded.
            double ratio = (double)changedRows / List.ItemCount;
            string info = string.Format("{0} of {1} items have been changed or deleted ({2:##} percent).", changedRows, List.ItemCount, ratio * 100);

            if (ratio > CHANGED_ITEMS_RATIO_FOR_PRELOAD)
            {
                Logger.Write(LoggingLevel.Standard, "{0} Since this exceeds the preload threshold of {1:##} percent, all items will be preloaded.", info, CHANGED_ITEMS_RATIO_FOR_PRELOAD * 100);
                List.LoadAllItems();
                return;
            }

            Logger.Write(LoggingLevel.Standard, "{0} Since this is lower than the preload threshold of {1:##} percent, items will not be preloaded.", info, CHANGED_ITEMS_RATIO_FOR_PRELOAD * 100);
        }

        /// <summary>
        /// Accept changes for deleted rows whose parent folder is also deleted.
        /// Redundant deletes will be excluded from transfer.
        /// </summary>
        /// <param name="dataRows">scanned rows from changed data</param>
        /// <returns>non redundant deleted rows</returns>
        private static IEnumerable<DataRow> RemoveRedundantDeletes(IEnumerable<DataRow> dataRows)
        {
            // Materialized so Any, First, Where and Except all see the same rows.
            dataRows=dataRows.ToList();
            if (!dataRows.Any()) // no need to compute
            {
                return dataRows;
            }

            IEnumerable<DataRow> redundantDeletes;
            DataRow[] deleteRows = dataRows.Where(x => x.RowState == DataRowState.Deleted).ToArray();
            // The scope is held while IsFolder and ParentIsDeleted read the deleted rows' values.
            using (dataRows.First().AccessDeleted())
            {
                DataRow[] deletedFolders = deleteRows.Where(IsFolder).ToArray();
                // ToList fixes the set before AcceptChanges alters row states.
                redundantDeletes = deleteRows.Where(x => ParentIsDeleted(deletedFolders, x)).ToList();
            }

            // AcceptChanges on a deleted row removes it from its table, so these deletes are never
            // sent; e.g. with '/A' and '/A/b.txt' both deleted, only '/A' remains.
            redundantDeletes.ForAll(x => x.AcceptChanges());
            // Except keeps the order of the remaining rows.
            return dataRows.Except(redundantDeletes);
        }

        private static bool IsFolder(DataRow row)
        {
            return GetColumnValue<bool>(row, "IsFolder");
        }

        private static bool ParentIsDeleted(IEnumerable<DataRow> deletedFolders, DataRow row)
        {
            // This is a prefix test on paths; StartsWith needs a deeper path, so a deleted folder
            // does not match itself. A deleted folder inside another deleted folder also counts as
            // redundant.
            return deletedFolders.Any(x => _urlPathUtility.StartsWith(GetPath(row), GetPath(x)));
        }

        private static string GetPath(DataRow row)
        {
            return GetColumnValue<string>(row, FILEPATH_FIELD);
        }

        private static int ComparePathDepth(DataRow row1, DataRow row2)
        {
            // Either row may be deleted, so both are opened before their paths are read.
            using (row1.AccessDeleted())
            {
                using (row2.AccessDeleted())
                {
                    string path1 = GetPath(row1);
                    string path2 = GetPath(row2);
                    int depth1 = _urlPathUtility.GetPathSegments(path1).Count();
                    int depth2 = _urlPathUtility.GetPathSegments(path2).Count();
                    // More segments compare greater, so the descending sort puts deeper paths
                    // first.
                    return depth1.CompareTo(depth2);
                }
            }
        }

        protected override void AfterUpdate()
        {
            // Commits items still dirty after the last AfterRowUpdate, then resets progress and
            // stops listening for commits.
            CommitBatchIfDirty();
            ResetProgressTracking();
            List.ItemCommitted -= ItemCommitted;
        }

        private void CommitBatchIfDirty()
        {
            var connection = (DataConnection)UpdateCommand.Connection;
            // The dirty count here is read from the update command's connection.
            int dirtyItemCount = connection.List.DirtyItemCount;
            if (dirtyItemCount > 0)
            {
                CommitBatch();
            }
        }

        protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            ErrorHandling.CheckForNull("dataTable", dataTable);
            ErrorHandling.CheckForNull("dataReader", dataReader);

            // Columns in the reader that the table lacks are ignored during fill.
            MissingSchemaAction = MissingSchemaAction.Ignore;
            var reader = (DataReader)dataReader;
            SharePointList list = reader.List;
            // The table's culture follows the list's.
            dataTable.Locale = list.Culture;

            foreach (IFieldDefinition field in list.Fields)
            {
                DataColumn column = CreateColumn(field);
                dataTable.Columns.Add(column);
            }

            // ConflictRole is added after all list fields, registered as the conflict role field
            // and kept out of auto mapping.
            dataTable.ExtendedProperties["CloudConnector.ConflictRoleField"] = "ConflictRole";
            DataColumn conflictRoleColumn = dataTable.Columns.Add("ConflictRole", typeof(string));
            conflictRoleColumn.ExtendedProperties["excludeFromAutoMapping"] = true;

            if (list.ListType == ListType.Library)
            {
                // Libraries get a FileContent column, filled by FillFileReferences, and are keyed
                // by FilePath; other lists are keyed by ID.
                dataTable.Columns.Add("FileContent", typeof(IStreamSource));
                dataTable.SetPrimaryKey(FILEPATH_FIELD);
            }
            else
            {
                dataTable.SetPrimaryKey(ID_PARAMETER, true);
            }

            // Modified is named as the field for change detection.
            dataTable.ExtendedProperties["CloudConnector.ChangeDetectionField"] = "Modified";
            return dataTable;
        }

        protected override void AfterFill(DataTable table)
        {
            // Iterates over a copy because rows are removed inside the loop.
            foreach (DataRow row in table.Rows.Cast<DataRow>().ToList())
            {
                // remove suffixed names
                string filePath = row[FILEPATH_FIELD] as string;
                // Rows whose FilePath matches the suffix pattern are taken out; the row at the
                // plain path, if found, is flagged.
                if (Constants.FileNameSuffixRegex.Match(filePath).Success)
                {
                    table.Rows.Remove(row);

                    // strip suffixes
                    string cleanedFilePath = Constants.FileNameSuffixRegex.Replace(filePath, string.Empty);
                    // Looks up the row at the path with the suffix removed; the pattern is applied
                    // once more to the already cleaned path.
                    DataRow originalRow = table.FindRow(FILEPATH_FIELD, Constants.FileNameSuffixRegex.Replace(cleanedFilePath, string.Empty));
                    if (originalRow != null)
                    {
                        // as long as a file has a conflict, it has to be marked as prohibited
                        ChangeProhibitedMark.SetChangeProhibited(originalRow);

                        // possibly overwrite I1 role
                        originalRow["ConflictRole"] = "ORIGINAL";
                    }
                }
            }

            // Attached after the clean-up, so roles set above trigger no renaming; AcceptChanges
            // then makes the filled state the baseline.
            table.ColumnChanged += DataTableOnColumnChanged;
            table.AcceptChanges();
        }

        private static void DataTableOnColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Only changes to ConflictRole lead to renaming.
            if (e.Column.ColumnName != "ConflictRole")
            {
                return;
            }

            string role = e.Row["ConflictRole"] as string ?? string.Empty;
            // An empty role or ORIGINAL leaves the path unchanged.
            if (string.IsNullOrEmpty(role) || role == "ORIGINAL")
            {
                return;
            }
            // E.g. role "X" becomes " (L2CC-X)".
            role = string.Format(" (L2CC-{0})", role);

            string filePath = e.Row[FILEPATH_FIELD] as string ?? string.Empty;
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            FilePath parsedPath = FilePath.Create(filePath, '/');
            // Any existing suffix is stripped before appending, so setting the role twice still
            // leaves one suffix.
            parsedPath.FileName = Constants.FileNameSuffixRegex.Replace(parsedPath.FileName, string.Empty);
            parsedPath.FileName += role;

            // Writing FilePath raises ColumnChanged again, but that call returns at the column
            // name check.
            e.Row[FILEPATH_FIELD] = parsedPath.ToString();
        }

        private static DataColumn CreateColumn(IFieldDefinition field)
        {
            // Copies each list field's type, length, uniqueness, required flag and display name
            // onto the column.
            var column = new DataColumn(field.Name, field.DataType)
            {
                MaxLength = field.MaxLength,
                Unique = field.IsUnique,
                AllowDBNull = !field.IsRequired,
                Caption = field.DisplayName
            };

            // Hidden and auto-mapping flags are stored as column extended properties.
            if (field.IsHidden)
            {
                column.ExtendedProperties.Add("isHidden", true);
            }

            if (field.ExcludeFromAutomapping)
            {
                column.ExtendedProperties.Add("excludeFromAutoMapping", true);
            }

            // The field's default is assigned before the DateTime check below replaces
            // DateTime.MinValue.
            column.AssignDefaultValue(field.DefaultValue);
            if (field.DataType == typeof(DateTime))
            {
                // avoid exception for default value of DateTime.MinValue
                if (column.DefaultValue is DateTime && (DateTime)column.DefaultValue == DateTime.MinValue)
                {
                    column.DefaultValue = new DateTime(1910, 1, 1);
                }
                // DateTime columns use local mode.
                column.DateTimeMode = DataSetDateTime.Local;
            }
            // ReadOnly is set last, after the default value is in place.
            column.ReadOnly = field.IsReadOnly;
            return column;
        }

        #endregion
    }
}
