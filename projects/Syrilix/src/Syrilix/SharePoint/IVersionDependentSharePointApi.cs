/*
 * Declares what changes with the server version. That covers how files, folders and items are
 * created, found and moved, the limits on names and URLs, and whether HTTP upload or download.aspx
 * is used for a file of a given size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    /// <summary>The calls and limits that differ between SharePoint versions; the newest one whose MinVersion the server reaches is used.</summary>
    public interface IVersionDependentSharePointApi
    {
        Version MinVersion { get; }
        void AddFile(List list, string path, Stream content);
        ListItem AddFolder(List list, string absoluteParentPath, string folderName);
        ListItem AddItem(List list, string itemPath);
        Microsoft.SharePoint.Client.File GetFile(ClientContext context, string fileRef);
        void MoveTo(Microsoft.SharePoint.Client.File file, string targetPath);
        Folder GetFolder(Microsoft.SharePoint.Client.Web web, string url);
        string GetUrlPartSignificantForMaxLength(string url);
        /// <summary>
        /// Takes the file size, so the choice can differ between small and large files on the same
        /// server.
        /// </summary>
        bool UploadFilesViaHttp(long fileSize);
        bool DownloadFilesViaDownloadAspx(long fileSize);
        int MaxNameLength { get; }
        int MaxUrlLength { get; }
        bool AllowsSuffixes { get; }
        IEnumerable<string> ProhibitedCharacters { get; }
        IEnumerable<string> ProhibitedPrefixes { get; }
        bool SupportsFastFileUpload { get; }
        bool AllowsAllFileTypes { get; }
        bool CanWriteToCreatedAndModified { get; }
    }
}
