/*
 * Defines two virtual columns computed from each item's system fields: FilePath, derived from
 * FileRef relative to the list's synchronized folder, and the read-only IsFolder, derived from
 * FSObjType. Each IsLoaded checks that the system field its value depends on was fetched with the
 * item.
 */
using System;
using Microsoft.SharePoint.Client;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// The virtual "FilePath" column: an item's path below the synchronized folder of the list. Writing a
    /// different path moves the item there.
    /// </summary>
    internal class FilePathField : FieldDefinition
    {
        private readonly List _list;
        private readonly string _folder;
        private readonly PathUtility _pathUtility = PathUtility.Url;

        public FilePathField(List list, string folder)
        {
            _list = list;
            _folder = folder;
        }

        public override Type DataType => typeof(string);

        public override string Name => "FilePath";

        /// <summary>
        /// Recomputed on each use from the list's root folder URL and the configured folder.
        /// </summary>
        private string FolderServerRelativeUrl => _pathUtility.Combine(_list.RootFolder.ServerRelativeUrl, _folder);

        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            // A missing or non-string FileRef becomes an empty string before the folder part is
            // removed.
            var fileRef = listItem["FileRef"] as string ?? string.Empty;
            return _pathUtility.RemoveSubPathFromStart(FolderServerRelativeUrl, fileRef);
        }

        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            var path = value as string;
            // Values that are not strings, null or empty are ignored, as are items whose FileRef
            // was not loaded; for these, Move is never called.
            if (string.IsNullOrEmpty(path) || !listItem.FieldValues.ContainsKey("FileRef"))
                return;
            listItem.Move(_pathUtility.Combine(FolderServerRelativeUrl, path));
        }

        public override bool IsLoaded(ListItem listItem)
        {
            return listItem.FieldValues.ContainsKey("FileRef");
        }
    }

    /// <summary>The virtual, read-only "IsFolder" column: true for folder items.</summary>
    internal class IsFolderField : FieldDefinition
    {
        public override Type DataType => typeof(bool);

        public override string Name => "IsFolder";

        public override bool IsReadOnly => true;

        public override object GetValue(SharePointListItemChangeTracker listItem) => listItem.IsFolder();

        public override bool IsLoaded(ListItem listItem) => listItem.FieldValues.ContainsKey("FSObjType");
    }

    internal static class SharePointListItemChangeTrackerExtender
    {
        /// <summary>True for folders: their FSObjType is 1.</summary>
        public static bool IsFolder(this SharePointListItemChangeTracker listItem)
        {
            // Convert.ToString makes a numeric 1 and the string "1" compare equal. A null field
            // gives an empty string, so it reads as false.
            return Convert.ToString(listItem["FSObjType"]) == "1";
        }
    }
}
