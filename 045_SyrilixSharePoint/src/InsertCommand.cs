/*
 * Inserts one row into a SharePoint list, trying a folder first, then a generic list item, and
 * otherwise a document-library file with isNew true, and then accepts the row's changes. Folder
 * and list-item paths set Item, attach a read-back handler and copy parameter values onto it. A
 * cap set through SetMaxItems turns the command off for the rest of its life once the list's item
 * count equals the cap, and every later call returns 0.
 */
using Syrilix.Common;
using Syrilix.Diagnostics;
using System;
using System.Data;

namespace Syrilix.SharePoint
{
  public class InsertCommand : SharePointCommand
  {
    private readonly PathUtility _pathUtility = PathUtility.Url;
    private bool _enabled = true;
    /// <summary>
    /// The default of -1, like any value of zero or less, means no cap, since the check requires a
    /// positive value.
    /// </summary>
    private int _maxItems = -1;

    public override int ExecuteNonQuery()
    {
      try
      {
        if (!_enabled)
        {
          return 0;
        }

        var list = (SharePointList)((DataConnection)Connection).List;

        if (IsNumberOfMaxItemsReached(list))
        {
          return 0;
        }


        DataRow row = (DataRow)Parameters["Row"].Value;
        if (!HandleFolder(row, list) && !HandleListItem(row, list))
        {
          ExecuteDocLibraryCommand(list, true);
        }

        row.AcceptChanges();

        return 1;
      }
      catch (Exception exc)
      {
        // Only exceptions the extension classifies as system exceptions are wrapped with the
        // insertion message; all others propagate unchanged.
        if (!exc.IsSystemException())
        {
          throw;
        }

        throw new ApplicationException("Error while inserting new element: " + exc.Message, exc);
      }
    }

    private bool IsNumberOfMaxItemsReached(SharePointList list)
    {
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
      {
        return false;
      }

      CreateFolder(row, list);
      return true;
    }

    private void CreateFolder(DataRow row, SharePointList list)
    {
      var itemFolderPath = (string)row[CommonColumn.FilePath];
      Item = list.EnsureFolder(itemFolderPath);
      ExecuteRegularListCommand();
      row.AcceptChanges();
    }

    private void ExecuteRegularListCommand()
    {
      DataRow row = (DataRow)Parameters["Row"].Value;

      AttachItemCommittedHandler(row, Item);
      UpdateListItem();
    }

    private bool HandleListItem(DataRow row, SharePointList list)
    {
      if (list.ListType == ListType.GenericList)
      {
        var path = row[CommonColumn.FilePath] as string;
        // The last path segment is dropped, so AddItem receives the containing folder path.
        path = _pathUtility.RemoveLastSegment(path);

        Item = list.AddItem(path);
        ExecuteRegularListCommand();
        return true;
      }

      return false;
    }

    public void SetMaxItems(int maxItems)
    {
      _maxItems = maxItems;
    }
  }
}
