using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SharePoint.Client;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// A list or document library read and written by the provider: adds items and folders, finds and
    /// uploads files (zipping blocked file types when asked), and reports the items a commit left dirty
    /// or failed.
    /// </summary>
    public class SharePointList : BaseSharePointList
    {
        private readonly SharePointClientContext _context;
        private readonly bool _autoZipping;
        private readonly IEnumerable<string> _neverBlockedExtensions;
        private readonly bool _autoRenaming;
        private readonly PathUtility _pathUtility = PathUtility.Url;
        private readonly HashSet<string> _elementsInTransfer = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal SharePointList(SharePointClientContext context, string listName, string viewName, int listThrottlingLimit, string folder,
            string scope, bool autoZipping, IEnumerable<string> neverBlockedExtensions, bool autoRenaming)
            : base(context, listName, viewName, listThrottlingLimit, folder, string.IsNullOrEmpty(scope) ? "RecursiveAll" : scope, autoRenaming)
        {
            _context = context;
            _autoZipping = autoZipping;
            _neverBlockedExtensions = neverBlockedExtensions ?? new string[0];
            _autoRenaming = autoRenaming;
        }

        public IEnumerable<SharePointListItem> DirtyItems => InternalItems.Where(x => x.State.IsDirtyState()).ToList();

        public IEnumerable<SharePointListItem> ItemsWithError => InternalItems.Where(x => x.CommitError != null).ToList();

        private string RootUrl => InternalList.RootFolder.ServerRelativeUrl;

        private string ToServerRelative(string path, bool serverRelativeUrl)
        {
            return serverRelativeUrl ? path : _pathUtility.Combine(RootUrl, path);
        }

        /// <summary>Adds a new item in the given folder (relative to the list root); it is created on the next commit.</summary>
        public SharePointListItem AddItem(string itemFolderPath)
        {
            var folderUrl = _pathUtility.Combine(RootUrl, itemFolderPath ?? string.Empty);
            return RegisterItem(VersionDependentSharePointApi.AddItem(InternalList, folderUrl), true);
        }

        /// <summary>Creates the missing folders of the path at once and returns the folder's item.</summary>
        public SharePointListItem EnsureFolder(string folderPath)
        {
            new FolderManager(_context, InternalList).EnsureFolderPath(folderPath);
            return LoadFileListItem(folderPath, false);
        }

        public SharePointListItem GetFileListItem(string filePath, bool serverRelativeUrl)
        {
            var fileRef = ToServerRelative(filePath, serverRelativeUrl);
            var loaded = InternalItems.FirstOrDefault(x => x.State != ItemState.Inserted && _pathUtility.AreEqual(x.GetValue("FileRef") as string, fileRef));
            return loaded ?? LoadFileListItem(filePath, serverRelativeUrl);
        }

        /// <summary>Reads the item of a file or folder from the server; null when there is none.</summary>
        public SharePointListItem LoadFileListItem(string fileRef, bool serverRelativeUrl)
        {
            var url = ToServerRelative(fileRef, serverRelativeUrl);
            var listItem = VersionDependentSharePointApi.GetFile((ClientContext)InternalList.Context, url).ListItemAllFields;
            try
            {
                _context.LoadSingleItem(listItem);
            }
            catch (ServerException)
            {
                return null;
            }
            return RegisterItem(listItem, false);
        }

        /// <summary>Uploads the file's content (to the item's place when it exists) and returns its item as now stored.</summary>
        public SharePointListItem InsertOrUpdateFile(SharePointListItem item, string filePath, Stream content)
        {
            IUploader uploader = new ContentStreamUploader(InternalList);
            if (_autoZipping)
                uploader = new AutoZippingUploader(uploader, x => x, _neverBlockedExtensions);
            var storedPath = uploader.UploadFile(filePath, content);
            return LoadFileListItem(storedPath, true) ?? item;
        }

        public override bool FileExists(string fileRef)
        {
            return _elementsInTransfer.Contains(fileRef) || GetFileListItem(fileRef, true) != null;
        }

        /// <summary>Paths that are being added by the running transfer count as existing when names are made unique.</summary>
        public void ReportElementsInTransfer(IEnumerable<string> paths)
        {
            foreach (var path in paths)
                _elementsInTransfer.Add(path);
        }
    }
}
