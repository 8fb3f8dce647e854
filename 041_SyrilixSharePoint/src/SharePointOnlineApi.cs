/*
 * Adapts file, folder and item operations to SharePoint Online. Every target is addressed through
 * ResourcePath.FromDecodedUrl and the matching UsingPath or ByServerRelativePath client calls.
 * These take decoded paths, so names containing characters such as % or # can be used. The class
 * also sets the transfer choices, the minimum server version and the prohibited name characters.
 */
using System.Collections.Generic;
using System.IO;
using Syrilix.Common;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class SharePointOnlineApi : SharePoint2016Api
    {
        public override void AddFile(List list, string path,Stream content)
        {
            var resourcePath = ResourcePath.FromDecodedUrl(path);
            // Overwrite = true replaces a file already at that path instead of failing.
            var fileCreationInformation = new FileCollectionAddParameters{Overwrite = true};

            list.RootFolder.Files.AddUsingPath(resourcePath, fileCreationInformation, content);
        }

        public override ListItem AddFolder(List list, string absoluteParentPath, string folderName)
        {
            var listItemCreationInformationUsingPath = new ListItemCreationInformationUsingPath
            {
                UnderlyingObjectType = FileSystemObjectType.Folder,
                FolderPath = ResourcePath.FromDecodedUrl(absoluteParentPath),
                LeafName = ResourcePath.FromDecodedUrl(folderName.SubstringOrAll(0, 100))
            };
            return list.AddItemUsingPath(listItemCreationInformationUsingPath);
        }

        public override Microsoft.SharePoint.Client.File GetFile(ClientContext context, string fileRef)
        {
            var resourcePath = ResourcePath.FromDecodedUrl(fileRef);
            return context.Web.GetFileByServerRelativePath(resourcePath);
        }

        public override ListItem AddItem(List list, string itemPath)
        {
            var listItemCreationInformationUsingPath = new ListItemCreationInformationUsingPath
            {
                FolderPath = ResourcePath.FromDecodedUrl(itemPath),
            };
            var listItem = list.AddItemUsingPath(listItemCreationInformationUsingPath);
            return listItem;
        }

        public override void MoveTo(Microsoft.SharePoint.Client.File file, string targetPath)
        {
            var resourcePath = ResourcePath.FromDecodedUrl(targetPath);
            // MoveOperations.Overwrite lets the move replace an existing file at the target path.
            file.MoveToUsingPath(resourcePath, MoveOperations.Overwrite);
        }

        public override Folder GetFolder(Microsoft.SharePoint.Client.Web web, string url)
        {
            var resourcePath = ResourcePath.FromDecodedUrl(url);
            return web.GetFolderByServerRelativePath(resourcePath);
        }

        public override bool UploadFilesViaHttp(long fileSize)
        {
            // Uploads never go over plain HTTP for this version, whatever the file size.
            return false;
        }

        public override bool DownloadFilesViaDownloadAspx(long fileSize)
        {
            // Only files above 2 GiB use download.aspx: a file of exactly 2,147,483,648 bytes
            // returns false, and one byte more returns true.
            return fileSize > (2L * 1024 * 1024 * 1024);
        }

        public override System.Version MinVersion
        {
            // GetApi takes the APIs whose MinVersion is at most the server version and picks the
            // one with the highest MinVersion.
            get { return new System.Version(16, 0, 8405, 1236); }
        }

        /// <summary>
        /// Prohibited characters in a SharePoint-Online folder or file name.
        /// </summary>
        public override IEnumerable<string> ProhibitedCharacters
        {
            // A new array is built on every read.
            get { return new[] { "*", "\\", ":", "<", ">", "?", "|", "\"" }; }
        }
    }
}
