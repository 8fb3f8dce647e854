using System;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Before updating, makes sure the parent folder exists. Folders and items in a plain list are
    /// updated by ID; files are updated through the document-library path.
    /// </summary>
    public class UpdateCommand : SharePointCommand
    {
        private readonly Common.PathUtility _pathUtility = Common.PathUtility.Url;

        public override int ExecuteNonQuery()
        {
            var row = (System.Data.DataRow) Parameters["Row"].Value;
            var list = ((DataConnection) Connection).List;
            // Only a boxed true counts; null and DBNull are treated as false.
            var isFolder = GetBool(row["IsFolder"]);
            var filePath = row["FilePath"] as string;
            filePath = _pathUtility.RemoveLastSegment(filePath);
            // The root has no folder to create.
            if (!String.IsNullOrEmpty(filePath) && filePath != "/")
            {
                list.EnsureFolder(filePath);
            }
            if (list.ListType == ListType.List || isFolder)
                ExecuteListCommand(list);
            else
                ExecuteDocLibraryCommand(list, false);

            // ATTENTION!!! This AcceptChanges call overrules the row's error and makes it
            // leading to exceptions in the BaseProvider's "foreach row if row.HasErrors"
            // -> MUST BE THE LAST CALL IN THIS METHOD!!!
            row.AcceptChanges();
            return 1;
        }

        private static bool GetBool(object value)
        {
            return value is bool && (bool) value;
        }
    }
}
