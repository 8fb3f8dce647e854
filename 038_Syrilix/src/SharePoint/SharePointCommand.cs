using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Syrilix.Common;
using Syrilix.Common.Interfaces;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Base for the list commands: the row being written is carried in the "Row" parameter, and
    /// Item holds the list item the last step loaded or created.
    /// </summary>
    public abstract class SharePointCommand : BaseDataCommand
    {
        public SharePointListItem Item { get; protected set; }

        /// <summary>
        /// Writes one file row into a document library. For an update whose stored FileRef no
        /// longer ends with the row's FilePath, the item at the old FileRef is updated first, which
        /// can change FilePath before the content is written.
        /// </summary>
        protected void ExecuteDocLibraryCommand(SharePointList list, bool isNew)
        {
            // Set once the change check has run on the old item, so it is not run a second time on
            // the item at the new path.
            var handleConflictFile = false;
            DataRow row = (DataRow)Parameters["Row"].Value;
            string filePath = (string)row["FilePath"];
            object fileContent = row["FileContent"];
            ElementStorage storage = ElementStorage.Get();

            // Folder rows carry no content, so reaching this without content means the row was not
            // recognised as a folder.
            if (fileContent == null || fileContent == DBNull.Value)
                throw new InvalidOperationException("There is no file content for the file '" + filePath + "'! If the item is a folder, please make sure that the IsFolder-field has been mapped.");

            IFileReference fileReference = (IFileReference) fileContent;

            if (!isNew && fileReference is FileReference)
            {
                FileReference xFileReference = (FileReference) fileReference;
                // SharePointList uses case sensitive comparisons (e.g. Dictionary<string, File>),
                // so we make sure that we take the original casing for the file.
                if (!PathUtility.Url.EndsWithOrEqual(xFileReference.FileRef, filePath))
                {
                    // Records the name the file will have after the naming rules are applied, for
                    // the length of the transfer; it is reset to empty only when the method
                    // finishes without skipping or throwing.
                    SetEnforcedElementInTransfer(storage, list, xFileReference.FileRef, filePath);

                    // ATTENTION: Need to use same ServerRelativeUrl flag as in other SharePointList methods that will be called later.
                    Item = list.LoadFileListItem(xFileReference.FileRef, serverRelativeUrl: true);
                    if (Item != null)
                    {
                        // A skip returns before anything is checked out or written.
                        if (SkipFileIfChangedExternally(row))
                            return;
                        handleConflictFile = true;
                        Item.CheckOut(suppressExceptionOnCheckout: false);
                        UpdateFile(row);
                        // UpdateListItem may have renamed or moved the item, so the path is read
                        // back from the row before the content is written.
                        filePath = (string) row["FilePath"];
                    }
                }
            }

            // The stream is disposed once the content is uploaded, before fields are written and
            // the item is checked in.
            using (Stream stream = GetFileContent(fileReference))
            {
                Item = list.GetFileListItem(filePath, serverRelativeUrl: true);
                if (!handleConflictFile && SkipFileIfChangedExternally(row))
                    return;
                Item = list.InsertOrUpdateFile(Item, filePath, stream);
            }

            Logger.Write(LoggingLevel.Diagnostic, $"Currently allocated memory size (after Insert/Update): {Math.Floor((double) Process.GetCurrentProcess().PrivateMemorySize64/1000000)} MB");

            // Fields are written after the content so that the upload does not overwrite them;
            // check-in comes last.
            UpdateFile(row);
            Item.CheckIn();

            storage.CurrentFileInTransfer = string.Empty;
        }

        /// <summary>
        /// Stores the name the file gets under the library's naming rules, checked against files
        /// that exist relative to itemFolderPath.
        /// </summary>
        private static void SetEnforcedElementInTransfer(ElementStorage elementStorage, BaseSharePointList list, string itemFolderPath, string filePath)
        {
            var enforcer = new SharePointNamingRestrictionEnforcer(list.ServerLibraryVersion, list.FileExists, itemFolderPath);
            string transferName = enforcer.EnforceFile(filePath);
            elementStorage.CurrentFileInTransfer = transferName;
        }

        /// <summary>
        /// Returns a readable stream for the content. An empty seekable stream is replaced with a
        /// one-space stream, so an empty file is uploaded as one byte.
        /// </summary>
        private static Stream GetFileContent(IFileReference fileReference)
        {
            var stream = fileReference.Open();
            if (!stream.CanSeek)
                return stream;
            // When a file is empty, the fileReference might be unseekable. If
            // the file is empty, read a space character into an unseeakable
            // stream.
            if (stream.Length > 0)
                return stream;

            stream.Dispose();
            var memoryStream = new MemoryStream();
            var streamWriter = new StreamWriter(memoryStream);
            streamWriter.Write(" ");
            streamWriter.Flush();
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Hooks the read-back to the current Item, writes the row's fields to it, then copies
        /// FileRef from the row into the FileReference in FileContent.
        /// </summary>
        private void UpdateFile(DataRow row)
        {
            AttachItemCommittedHandler(row, Item);

            // update all the item's fields except for the special columns FileContent and ID 
            UpdateListItem();

            // set back the FileRef into the file element since the rest of the d50-engine expects the element to have the new value...
            var element = row["FileContent"] as FileReference;
            if (element != null)
            {
                element.FileRef = row["FileRef"] as string;
            }
        }

        /// <summary>
        /// The row is filled from the item only when the item raises Committed, not when this
        /// method is called; a null row turns the read-back into a no-op.
        /// </summary>
        protected void AttachItemCommittedHandler(DataRow row, SharePointListItem item)
        {
            // Captures item, not committedItem, so the values are read from the item the handler
            // was attached to.
            item.Committed += delegate(SharePointListItem committedItem) { ReadBackItemIntoRow(row, item); };
        }

        /// <summary>
        /// Copies every loaded field of the committed item into the row, then accepts the row's
        /// changes. A read failure is logged and set as the row error instead of being thrown.
        /// </summary>
        private static void ReadBackItemIntoRow(DataRow row, SharePointListItem item)
        {
            if (row == null)
                return;
            if (item.CommitError != null)
                // there was an exception while committing the item or the item was rejected
                // (e.g. manytime for version conflicts) so, obviously, we may not alter the provided data row
                return;

            for (int i = 0; i < row.Table.Columns.Count; i++)
            {
                var column = row.Table.Columns[i];
                var columnName = column.ColumnName;

                // Read-only columns are unlocked for the write and relocked in finally, even when
                // the column is skipped or the write throws.
                var previousReadOnly = row.Table.Columns[columnName].ReadOnly;
                row.Table.Columns[columnName].ReadOnly = false;

                // This continue still goes through finally, so AcceptChanges runs for unloaded
                // columns as well.
                if (!item.IsFieldLoaded(columnName))
                    continue;

                try
                {
                    // there may be changes of the values between the current value of the sp item and the data row

                    // if date or number columns have NULL as value and the provider has no value for the
                    // fields, then the sp provider gives a byte array back that contains garbage, so we
                    // sanitize this here
                    var value = item.GetValue(columnName) ?? column.DefaultValue;
                    row[columnName] = value;
                }
                catch (Exception ex)
                {
                    // do NOT throw exceptions here for Changed events <- can kill the Loader, so we just log this
                    if (!row.HasRelevantErrors())
                    {
                        // do NOT log this unknown exception to a SP list because this may screw up
                        // the ConflictResolver (i.e. change the bidirectional IDMapping tables) - but at least log to a file
                        var readBackException = ErrorHandling.CreateException(ex,
                            $"Could not read field '{columnName}' back after commit: {ex.Message}");
                        Logger.LogException(readBackException);
                        // Only the first failure is recorded, and only when the row has no
                        // relevant error yet.
                        row.RowError = readBackException.Message;
                    }
                }
                finally
                {
                    row.Table.Columns[columnName].ReadOnly = previousReadOnly;
                    // ATTENTION!!! This AcceptChanges call overrules the row's error and makes it
                    // leading to exceptions in the BaseProvider's "foreach row if row.HasErrors"
                    // -> need to remove the row's error
                    // FileRef would change otherwise -> makes copying fail
                    // also the ModifiedBy would be set, which changes the file on the source side in EWS (not wanted)
                    row.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Copies each parameter value to Item under its SourceColumn name. The Row parameter, ID,
        /// FileContent, ConflictRole and any field the connection marks as not needing an update
        /// are skipped.
        /// </summary>
        protected void UpdateListItem()
        {
            string[] omittedColumnNames = { "ID", "FileContent", "ConflictRole" };
            DataRow row = (DataRow)Parameters["Row"].Value;

            foreach (DataParameter parameter in Parameters)
            {
                if (omittedColumnNames.Contains(parameter.SourceColumn))
                    continue;
                if (parameter.ParameterName == "Row")
                    continue;
                // we may not set the name of the system fields since they must always be in a certain text encoding
                if (!((DataConnection)Connection).FieldNeedsToBeUpdated(row, parameter))
                    continue;

                var value = parameter.Value;
                // if we have a conflict file we append " (L2CC-ORIGINAL)" to the filename, so that it becomes clear which file is the
                // newer one of the two and which one has a problem
                if (parameter.SourceColumn.Equals("FilePath") && row.Table.Columns.Contains("ConflictRole") &&
                    row["ConflictRole"] != DBNull.Value && ((string) row["ConflictRole"]).Equals("ORIGINAL"))
                {
                    value = PathUtility.Url.SetFileNameSuffix((string) value, " (L2CC-ORIGINAL)");
                }

                Item.SetValue(parameter.SourceColumn, value);
            }
        }

        /// <summary>
        /// Updates an existing item by ID. When the folder status has changed, the item is
        /// recreated instead and no fields are written here.
        /// </summary>
        protected void ExecuteListCommand(SharePointList list)
        {
            if (Parameters["ID"].Value == null)
            {
                var filePath = Parameters.Cast<DataParameter>().FirstOrDefault(x => x.ParameterName == "FilePath");
                throw ErrorHandling.CreateException("Could not find an ID for the item '{0}'. Most likely it was deleted on the other side.", filePath != null ? filePath.Value : "<unknown>");
            }

            // Throws an invalid cast if ID holds anything but a boxed int.
            var id = (int)Parameters["ID"].Value;
            Item = list.GetItem(id);

            if (HandleFolderChange())
                return;

            AttachItemCommittedHandler((DataRow)Parameters["Row"].Value, Item);

            UpdateListItem();
        }

        /// <summary>
        /// Returns true and marks the row as skipped when the item's Modified no longer equals the
        /// row's original Modified. No item, forced overwrite or no original value means there is
        /// nothing to compare.
        /// </summary>
        private bool SkipFileIfChangedExternally(DataRow row)
        {
            if (Item == null)
                // nothing to check
                return false;

            if (Data.Synchronization.Common.CloudConnectorDataTableExtender.IsForceOverwriteEnabled(row.Table))
            {
                // do not check for changes and always overwrite the file
                return false;
            }

            DateTime originalModified = DateTime.MinValue;
            if (row.HasVersion(DataRowVersion.Original))
            {
                originalModified = (DateTime)row["Modified", DataRowVersion.Original];
            }
            if (originalModified != DateTime.MinValue && originalModified != Item.Modified)
            {
                Logger.Write(LoggingLevel.Warning, "The file '{0}' has been changed externally during the synchronization process! File will be skipped.", Item.GetValue("FilePath"));
                row.SetSkipped("because the file was changed externally during synchronization");
                return true;
            }
            return false;
        }

        /// <summary>
        /// When IsFolder differs between the list item and the row, the item is deleted and
        /// reinserted under a new ID. The old ID is set as a column error so the caller knows the
        /// IDs no longer match.
        /// </summary>
        private bool HandleFolderChange()
        {
            bool list2IsFolder = (bool)Item.GetValue("IsFolder");
            var row = ((DataRow) Parameters["Row"].Value);
            bool source1IsFolder = IsFolder();
            if (list2IsFolder == source1IsFolder)
            {
                // nothing to do
                return false;
            }

            // existing list item has different IsFolder flag than new folder item on source side
            // -> convert existing list item to IsFolder item
            int oldId = Item.Id;
            Item.Delete();

            var insertCommand = new InsertCommand()
            {
                Connection = Connection,
            };
            // need to ToArray() here because Parameters.AddRange removes the DBParameters from the original(!) this.Parameters collection
            insertCommand.Parameters.AddRange(this.Parameters.Cast<DbParameter>().ToArray());

            // The insert runs with the same parameters, including Row, so the new item's values
            // are read back into the same row.
            insertCommand.ExecuteNonQuery();

            // we need to tell the caller that the item IDs do not match anymore so that the
            // originalRow's ID will be set to null and the conflict resolver will be able
            // to insert the item into our list
            string message = $"ID changed from {oldId}";
            row.SetColumnError("ID", message);
            return true;
        }

        protected bool IsFolder()
        {
            Object value = ((DataRow) Parameters["Row"].Value)["IsFolder"];
            // A null or DBNull IsFolder counts as not a folder.
            return value != null && value != DBNull.Value && (bool) value;
        }
    }
}
