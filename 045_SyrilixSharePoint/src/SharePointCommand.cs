/*
 * Shared base for the SharePoint insert, update and delete commands, which read the data row from
 * the "Row" parameter and keep the target item in Item. Files go through ExecuteDocLibraryCommand
 * and plain list items through ExecuteListCommand; both copy parameter values onto Item with
 * UpdateListItem. Before values are written, AttachItemCommittedHandler subscribes a handler that
 * copies the item's loaded fields back into the row when it commits. A file whose server
 * modification time differs from the row's original value is skipped unless force overwrite is on.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Syrilix.SharePoint
{
  public abstract class SharePointCommand : BaseDataCommand
  {
    public SharePointListItem Item { get; protected set; }

    /// <summary>
    /// For an existing file whose stored FileRef no longer matches the row's path, the old server
    /// item is loaded, checked out and updated from the parameters first, and filePath is reread
    /// from the row afterwards. The external-change check after the upload is skipped in that case
    /// because it already ran.
    /// </summary>
    protected void ExecuteDocLibraryCommand(SharePointList list, bool isNew)
    {
      bool hasChanged = false;
      DataRow row = (DataRow)Parameters["Row"].Value;
      var filePath = (string)row[CommonColumn.FilePath];
      object fileContent = row[CommonColumn.FileContent];
      ElementStorage elementStorage = ElementStorage.Get();

      if (fileContent == null || fileContent == DBNull.Value)
      {
        throw new InvalidOperationException("There is no file content for the file '" + filePath + "'! If the item is a folder, please make sure that the IsFolder-field has been mapped.");
      }

      var fileReference = (IStreamSource)fileContent;
      if (!isNew && fileReference is FileReference)
      {
        var existingFileReference = (FileReference)fileReference;
        if (!PathUtility.Url.EndsWithOrEqual(existingFileReference.FileRef, filePath))
        {
          // Records the file name as adjusted by the naming restriction enforcer as the file in
          // transfer; it is reset to an empty string after check-in.
          SetEnforcedElementInTransfer(elementStorage, list, existingFileReference.FileRef, filePath);
          Item = list.LoadFileListItem(existingFileReference.FileRef, true);
          if (Item != null)
          {
            if (SkipFileIfChangedExternally(row))
            {
              return;
            }

            hasChanged = true;
            Item.CheckOut(failSilently: false);
            UpdateFile(row);
            filePath = (string)row[CommonColumn.FilePath];
          }
        }
      }

      using (Stream fileContentStream = GetFileContent(fileReference))
      {
        Item = list.GetFileListItem(filePath, true);
        if (!hasChanged && SkipFileIfChangedExternally(row))
        {
          return;
        }

        Item = list.InsertOrUpdateFile(Item, filePath, fileContentStream);
      }

      Logger.Write(LoggingLevel.Verbose, "Currently allocated memory size (after Insert/Update): {0} MB", Math.Floor(Process.GetCurrentProcess().PrivateMemorySize64 / 1000000.0));

      UpdateFile(row);
      Item.CheckIn();
      elementStorage.CurrentFileInTransfer = string.Empty;
    }

    private static void SetEnforcedElementInTransfer(ElementStorage elementStorage, BaseSharePointList list, string itemFolderPath, string filePath)
    {
      var namingRestrictionEnforcer = new SharePointNamingRestrictionEnforcer(list.ServerLibraryVersion, list.FileExists, itemFolderPath);
      string enforced = namingRestrictionEnforcer.EnforceFile(filePath);
      elementStorage.CurrentFileInTransfer = enforced;
    }

    /// <summary>
    /// Non-seekable streams are returned as is because their length cannot be read; a seekable
    /// empty stream is disposed and replaced by one holding a single space character, so the
    /// content returned is not empty whenever its length is known.
    /// </summary>
    private static Stream GetFileContent(IStreamSource fileReference)
    {
      Stream fileContent = fileReference.Open();
      if (!fileContent.CanSeek)
      {
        return fileContent;
      }

      if (fileContent.Length > 0)
      {
        return fileContent;
      }

      fileContent.Dispose();

      var memoryStream = new MemoryStream();
      var writer = new StreamWriter(memoryStream);
      writer.Write(' ');
      writer.Flush();
      memoryStream.Position = 0;

      return memoryStream;
    }

    private void UpdateFile(DataRow row)
    {
      AttachItemCommittedHandler(row, Item);
      UpdateListItem();

      var fileReference = row[CommonColumn.FileContent] as FileReference;
      if (fileReference != null)
      {
        fileReference.FileRef = row["FileRef"] as string;
      }
    }

    protected void AttachItemCommittedHandler(DataRow row, SharePointListItem item)
    {
      // The lambda captures row and item, so reading back happens whenever this item raises
      // Committed; with a null row the handler does nothing.
      item.Committed += committedItem => ReadBackItemIntoRow(row, item);
    }

    private static void ReadBackItemIntoRow(DataRow row, SharePointListItem item)
    {
      if (row == null)
      {
        return;
      }

      if (item.CommitError != null)
      {
        return;
      }

      // Each column is made writable so read-only columns can take server values, and its flag is
      // set back after the copy. Columns whose field the item has not loaded keep their value, and
      // a null server value becomes the column default.
      for (int index = 0; index < row.Table.Columns.Count; index++)
      {
        DataColumn column = row.Table.Columns[index];
        string columnName = column.ColumnName;
        bool isReadonly = row.Table.Columns[columnName].ReadOnly;
        row.Table.Columns[columnName].ReadOnly = false;

        if (!item.IsFieldLoaded(columnName))
        {
          continue;
        }

        try
        {
          var value = item.GetValue(columnName) ?? column.DefaultValue;
          row[columnName] = value;
        }
        catch (Exception exc)
        {
          // An error is recorded on the row only while it has no relevant errors yet, and reading
          // goes on with the next column.
          if (!row.HasRelevantErrors())
          {
            var invalidOperationException = ErrorHandling.CreateException(exc, "Could not read field '" + columnName + "' back after commit: " + exc.Message);
            Logger.LogException(invalidOperationException);
            row.RowError = invalidOperationException.Message;
          }
        }
        finally
        {
          row.Table.Columns[columnName].ReadOnly = isReadonly;
          row.AcceptChanges();
        }
      }
    }

    protected void UpdateListItem()
    {
      // The ID, content and conflict-role columns and the Row parameter itself are never written;
      // any other parameter is written only if the connection reports that the field needs
      // updating.
      var excludedParameters = new[] { CommonColumn.Id, CommonColumn.FileContent, CommonColumn.ConflictRole };
      DataRow row = (DataRow)Parameters["Row"].Value;
      foreach (DataParameter parameter in Parameters)
      {
        if (!excludedParameters.Contains(parameter.SourceColumn) &&
            parameter.ParameterName != "Row" &&
            ((DataConnection)Connection).FieldNeedsToBeUpdated(row, parameter))
        {
          object updateValue = parameter.Value;
          if (parameter.SourceColumn.Equals(CommonColumn.FilePath))
          {
            // Only a row whose conflict role is ORIGINAL gets the suffix on its file name; other
            // rows keep the path as given.
            if (row.Table.Columns.Contains(CommonColumn.ConflictRole) && row[CommonColumn.ConflictRole] != DBNull.Value && ((string)row[CommonColumn.ConflictRole]).Equals("ORIGINAL"))
            {
              updateValue = PathUtility.Url.SetFileNameSuffix(((string)updateValue), " (L2CC-ORIGINAL)");
            }
          }

          Item.SetValue(parameter.SourceColumn, updateValue);
        }
      }
    }

    protected void ExecuteListCommand(SharePointList list)
    {
      // The error names the FilePath parameter's value, or <unknown> when no such parameter
      // exists.
      if (Parameters["ID"].Value == null)
      {
        DataParameter filePathParameter = Parameters.Cast<DataParameter>().FirstOrDefault(x => x.ParameterName == CommonColumn.FilePath);
        throw ErrorHandling.CreateException("Could not find an ID for the item '{0}'. Most likely it was deleted on the other side.", filePathParameter != null ? filePathParameter.Value : "<unknown>");
      }

      var id = (int)Parameters["ID"].Value;
      Item = list.GetItem(id);
      if (HandleFolderChange())
      {
        return;
      }

      AttachItemCommittedHandler((DataRow)Parameters["Row"].Value, Item);
      UpdateListItem();
    }

    private bool SkipFileIfChangedExternally(DataRow row)
    {
      if (Item == null)
      {
        return false;
      }

      if (row.Table.IsForceOverwriteEnabled())
      {
        return false;
      }

      // With no original row version, or MinValue there, no comparison is possible and the file is
      // written. Example: original Modified T1 and server Modified T2 differ, so the row is marked
      // skipped and true is returned.
      DateTime originalModified = DateTime.MinValue;
      if (row.HasVersion(DataRowVersion.Original))
      {
        originalModified = (DateTime)row[CommonColumn.Modified, DataRowVersion.Original];
      }

      if (originalModified != DateTime.MinValue && originalModified != Item.Modified)
      {
        Logger.Write(LoggingLevel.Warning, "The file '{0}' has been changed externally during the synchronization process! File will be skipped.", Item.GetValue(CommonColumn.FilePath));
        row.SetSkipped("because the file was changed externally during synchronization");

        return true;
      }

      return false;
    }

    private bool HandleFolderChange()
    {
      bool oldIsFolder = (bool)Item.GetValue(CommonColumn.IsFolder);
      bool newIsFolder = IsFolder();
      if (oldIsFolder == newIsFolder)
      {
        return false;
      }

      // A changed folder flag is handled by deleting the old item and reinserting through an
      // InsertCommand with this connection and these parameters; the old ID is then recorded as a
      // column error on the ID column.
      int oldId = Item.Id;
      Item.Delete();

      var insertCommand = new InsertCommand
      {
        Connection = Connection,
      };

      insertCommand.Parameters.AddRange(Parameters.Cast<DbParameter>().ToArray());
      insertCommand.ExecuteNonQuery();


      string errorMessage = string.Format("ID changed from {0}", oldId);
      ((DataRow)Parameters["Row"].Value).SetColumnError(CommonColumn.Id, errorMessage);
      return true;
    }

    protected bool IsFolder()
    {
      // A null, DBNull or false value all count as not a folder.
      object obj = ((DataRow)Parameters["Row"].Value)[CommonColumn.IsFolder];
      return obj != null && obj != DBNull.Value && (bool)obj;
    }
  }
}
