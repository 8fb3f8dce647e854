/*
 * Implements IVersionDependentSharePointApi for the oldest SharePoint versions through client
 * object model calls for adding files, folders and items, fetching files and folders, and moving
 * files. It also reports the naming limits that apply to them. Every member is virtual so that
 * version-specific subclasses can override single operations or limits.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class SharePointApiBefore2013 : IVersionDependentSharePointApi
    {
        /// <summary>
        /// Only queues the add on the client context; nothing reaches the server until the caller
        /// executes the query, and Overwrite replaces an existing file at the same URL.
        /// </summary>
        public virtual void AddFile(List list, string path, System.IO.Stream content)
        {
            var fci = new FileCreationInformation
                          {
                              Url = path,
                              Overwrite = true,
                              ContentStream = content
                          };
            list.RootFolder.Files.Add(fci);
        }

        /// <summary>
        /// Folders are created as list items of folder type under absoluteParentPath, with the leaf
        /// name passed through SubstringOrAll(0, 100).
        /// </summary>
        public virtual ListItem AddFolder(List list, string absoluteParentPath, string folderName)
        {
            var itemCreateInfo = new ListItemCreationInformation
            {
                UnderlyingObjectType = FileSystemObjectType.Folder,
                FolderUrl = absoluteParentPath,
                LeafName = folderName.SubstringOrAll(0, 100)
            };

            return list.AddItem(itemCreateInfo);
        }

        /// <summary>
        /// The new item is placed in the folder named by itemPath; like the other adds it is not
        /// sent until the query runs.
        /// </summary>
        public virtual ListItem AddItem(List list, string itemPath)
        {
            var itemCreateInfo = new ListItemCreationInformation
            {
                FolderUrl = itemPath
            };

            return list.AddItem(itemCreateInfo);
        }

        /// <summary>
        /// Returns true regardless of file size.
        /// </summary>
        public virtual bool UploadFilesViaHttp(long fileSize)
        {
            return true;
        }

        public virtual bool DownloadFilesViaDownloadAspx(long fileSize)
        {
            return true;
        }

        public virtual File GetFile(ClientContext context, string fileRef)
        {
            return context.Web.GetFileByServerRelativeUrl(fileRef);
        }

        public virtual void MoveTo(File file, string targetPath)
        {
            file.MoveTo(targetPath, MoveOperations.Overwrite);
        }

        public virtual Folder GetFolder(Microsoft.SharePoint.Client.Web web, string url)
        {
            return web.GetFolderByServerRelativeUrl(url);
        }

        /// <summary>
        /// Limits for these versions: names of up to 128 characters and URLs of up to 259.
        /// </summary>
        public virtual int MaxNameLength => 128;

        public virtual int MaxUrlLength => 259;

        public virtual bool AllowsSuffixes => false;

        /// <summary>
        /// Entries are substrings, so ".." forbids two consecutive dots, not a single one.
        /// </summary>
        public virtual IEnumerable<string> ProhibitedCharacters
                                            => new[] {"~", "#", "%", "&", "{", "}", "..", "*", @"\", ":", "<", ">", "?", "|", "\""};

        /// <summary>
        /// Names may not start with a space or a dot.
        /// </summary>
        public virtual IEnumerable<string> ProhibitedPrefixes => new[] {" ", "."};

        /// <summary>
        /// Version 0.0 places no lower bound on the server version.
        /// </summary>
        public virtual Version MinVersion => new Version(0, 0);

        /// <summary>
        /// The whole URL counts toward MaxUrlLength here, unlike the 2016 override which drops the
        /// scheme and host.
        /// </summary>
        public virtual string GetUrlPartSignificantForMaxLength(string url)
        {
            return url;
        }

        public virtual bool SupportsFastFileUpload => false;

        public virtual bool AllowsAllFileTypes => false;

        public virtual bool CanWriteToCreatedAndModified => false;
    }
}
