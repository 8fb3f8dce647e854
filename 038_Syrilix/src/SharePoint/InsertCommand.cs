using System;
using System.Data;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Inserts folders, plain list items or library files. Once the item cap is hit, the command
    /// does nothing for the rest of its life.
    /// </summary>
    public class InsertCommand : SharePointCommand
    {
        private readonly PathUtility _pathUtility = PathUtility.Url;

        private bool _enabled = true;

        private int _maxItems = -1;

        public override int ExecuteNonQuery()
        {
            try
            {
                if (!_enabled)
                    return 0;

                SharePointList list = ((DataConnection) Connection).List;
                // Returns 0 instead of 1 so the caller can tell that the row was not inserted.
                if (IsNumberOfMaxItemsReached(list))
                    return 0;

                DataRow row = (DataRow) Parameters["Row"].Value;
                // The order matters: folders are handled first, then items in a plain list, and
                // everything else as a library file.
                if (!HandleFolder(row, list) && !HandleListItem(row, list))
                    // ExecuteDocLibraryCommand also inserts regular list items in a list with content type 'document'
                    ExecuteDocLibraryCommand(list, true);

                // ATTENTION!!! This AcceptChanges call overrules the row's error and makes it
                // leading to exceptions in the BaseProvider's "foreach row if row.HasErrors"
                // -> MUST BE THE LAST CALL IN THIS METHOD!!!
                row.AcceptChanges();
                return 1;
            }
            catch (Exception ex)
            {
                // SYSTEM-EXCEPTIONS, i.e. API problems etc., must be thrown into upper layers to allow a retry
                if (!ex.IsSystemException())
                {
                    throw;
                }
                throw new ApplicationException("Error while inserting new element: " + ex.Message, ex);
            }
        }

        private bool IsNumberOfMaxItemsReached(SharePointList list)
        {
            // The check uses equality, so a list that already holds more items than the cap is not
            // stopped. A value of zero or less means there is no cap.
            if (_maxItems > 0 && list.ItemCount == _maxItems)
            {
                Logger.Write(LoggingLevel.Warning, "The number of items in a SharePoint list is currently limited to a maximum of {0} items. Further insertions will be ignored.", _maxItems, list.ItemCount);
                _enabled = false;
                return true;
            }
            return false;
        }

        private bool HandleFolder(DataRow row, SharePointList list)
        {
            if (!IsFolder())
                return false;
            CreateFolder(row, list);
            return true;
        }

        private void CreateFolder(DataRow row, SharePointList list)
        {
            string filePath = (string)row["FilePath"];
            Item = list.EnsureFolder(filePath);
            ExecuteRegularListCommand();

            // ATTENTION!!! This AcceptChanges call overrules the row's error and makes it
            // leading to exceptions in the BaseProvider's "foreach row if row.HasErrors"
            // -> MUST BE THE LAST CALL IN THIS METHOD!!!
            row.AcceptChanges();
        }

        private void ExecuteRegularListCommand()
        {
            DataRow row = (DataRow)Parameters["Row"].Value;
            AttachItemCommittedHandler(row, Item);

            // also insert special columns ContentType & FSObjType if present
            UpdateListItem();
        }

        private bool HandleListItem(DataRow row, SharePointList list)
        {
            if (list.ListType != ListType.List)
                return false;
            // The item is created in the parent folder of FilePath, for example "/a/b/item" goes
            // into "/a/b".
            string itemFolderPath = row["FilePath"] as string;
            itemFolderPath = _pathUtility.RemoveLastSegment(itemFolderPath);
            Item = list.AddItem(itemFolderPath);
            ExecuteRegularListCommand();
            return true;
        }

        public void SetMaxItems(int maxItems)
        {
            _maxItems = maxItems;
        }
    }
}
