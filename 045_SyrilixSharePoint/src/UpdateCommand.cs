/*
 * Updates the row's item on SharePoint after making sure its parent folder exists, except when the
 * parent is empty or the root. Non-folder rows in lists other than generic lists go through the
 * document-library path with isNew false; folders and generic list items go through
 * ExecuteListCommand.
 */
using Syrilix.Common;
using System.Data;

namespace Syrilix.SharePoint
{
  public class UpdateCommand : SharePointCommand
  {
    private readonly PathUtility _pathUtility = PathUtility.Url;

    public override int ExecuteNonQuery()
    {
      DataRow row = (DataRow)Parameters["Row"].Value;
      var list = (SharePointList)((DataConnection)Connection).List;

      bool isFolder = GetBool(row[CommonColumn.IsFolder]);
      var itemFolderPath = row[CommonColumn.FilePath] as string;
      itemFolderPath = _pathUtility.RemoveLastSegment(itemFolderPath);

      if (!string.IsNullOrEmpty(itemFolderPath) && itemFolderPath != "/")
      {
        list.EnsureFolder(itemFolderPath);
      }

      if (list.ListType != ListType.GenericList & isFolder == false)
      {
        ExecuteDocLibraryCommand(list, false);
      }
      else
      {
        ExecuteListCommand(list);
      }

      row.AcceptChanges();

      return 1;
    }

    private static bool GetBool(object value)
    {
      // Null, DBNull and any non-bool value yield false.
      return value is bool && (bool)value;
    }
  }
}
