/*
 * Makes sure a folder path exists under a list's root folder. EnsureFolderPath walks the segments
 * from the root, loading each folder and its subfolders through the client context, until one
 * segment is missing. CreateMissingFolders then queues every folder from that segment to the end
 * and sends them in one ExecuteQuery. Loaded folders are cached per instance by server-relative
 * URL. The result is the list item of the deepest folder created, or null when the whole path
 * already existed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
	internal class FolderManager
	{
	    /// <summary>
	    /// Server error code that EnsureFolderPath turns into the reserved-folder-name message;
	    /// every other ServerException is rethrown unchanged.
	    /// </summary>
	    private const int INVALID_FOLDER_NAME_ERROR_CODE = -2130575312;
        private const string FILE_NOT_FOUND_EXCEPTION_TYPE = "System.IO.FileNotFoundException";

        private readonly SharePointClientContext _context;
        private readonly List _list;
        private readonly Syrilix.Common.PathUtility _pathUtility = PathUtility.Url;
        /// <summary>
        /// Never cleared, and folders created by CreateMissingFolders are not added, so cached
        /// Folders collections can lack folders this instance made later.
        /// </summary>
        private readonly IDictionary<string, Folder> _folderCache = new Dictionary<string, Folder>();

        public FolderManager(SharePointClientContext context, List list)
        {
            _context = context;
            _list = list;
        }

        public ListItem EnsureFolderPath(string fullPath)
	    {
	        try
	        {
	            Logger.Write(LoggingLevel.Debug, "Ensuring itemPath path '{0}'", fullPath);

	            var pathParts = _pathUtility.GetPathSegments(fullPath).ToArray();
	            int firstEmptyFolder = GetFirstMissingFolderIndex(pathParts);

	            if (firstEmptyFolder == -1)
	            {
	                return null;
	            }

	            // Example: segments [A, B, C] with only A present give index 1, so B and then C
	            // are created and C's item is returned.
	            return CreateMissingFolders(pathParts, firstEmptyFolder);
	        }
	        catch (ServerException e)
	        {
	            if (e.ServerErrorCode != INVALID_FOLDER_NAME_ERROR_CODE)
	            {
	                throw;
	            }

	            throw ErrorHandling.CreateException(e, Texts.SharePointReservedFolderNameErrorMessage, fullPath);
	        }
	    }

        private int GetFirstMissingFolderIndex(string[] folderNames)
	    {
	        Folder folder = _list.RootFolder;

	        for (int i = 0; i < folderNames.Length; i++)
	        {
                folder = LoadFolder(folder.ServerRelativeUrl);

                var subFolder = LoadFolder(folder, folderNames[i]);

                if (subFolder == null)
	            {
	                return i;
	            }

	            folder = subFolder;
	        }

	        return -1;
	    }

        private Folder LoadFolder(string serverRelativeFolderUrl)
	    {
	        if (_folderCache.ContainsKey(serverRelativeFolderUrl))
	        {
	            return _folderCache[serverRelativeFolderUrl];
	        }

	        return LoadFolderFromSp(serverRelativeFolderUrl);
	    }

        private Folder LoadFolder(Folder parentFolder, string folderName)
	    {
            var folderUrl = _pathUtility.Combine(parentFolder.ServerRelativeUrl, folderName);

	        if (_folderCache.ContainsKey(folderUrl))
	        {
	            return _folderCache[folderUrl];
	        }

	        // Searches the already loaded subfolders case-insensitively. When none matches,
	        // LoadFolder(folderUrl) asks the server by URL, which also finds folders created after
	        // the parent's collection was cached. It yields null only when the server reports the
	        // folder missing.
	        var subFolder = parentFolder.Folders.ToList().FirstOrDefault(x => string.Equals(x.Name, folderName, StringComparison.CurrentCultureIgnoreCase));

            if (subFolder == null)
	        {
	            return LoadFolder(folderUrl);
	        }

	        return LoadFolderFromSp(folderUrl, subFolder);
	    }

        private Folder LoadFolderFromSp(string serverRelativeFolderUrl, Folder folder = null)
	    {
	        // Sends any operations already queued on the shared context first, so the catch below
	        // sees only errors from loading this folder.
	        _context.ExecuteQuery();

	        if (folder == null)
	        {
	            folder = _context.Web.GetFolder(serverRelativeFolderUrl);
	        }

	        Logger.Write(LoggingLevel.Debug, "Loading itemPath '{0}' from SharePoint-server.", serverRelativeFolderUrl);
	        _context.Load(folder);
	        _context.Load(folder.Folders);

	        try
	        {
	            _context.ExecuteQuery();
	        }
	        catch (ServerException e)
	        {
	            if (e.ServerErrorTypeName == FILE_NOT_FOUND_EXCEPTION_TYPE)
	            {
	                // A missing folder gives null and is not cached, so later calls ask the server
	                // again.
	                return null;
	            }

	            throw;
	        }

	        _folderCache[serverRelativeFolderUrl] = folder;
	        return _folderCache[serverRelativeFolderUrl];
	    }

        private ListItem CreateMissingFolders(ICollection<string> folderNames, int firstMissingFolderIndex)
	    {
	        ListItem listItem = null;
	        for (int i = firstMissingFolderIndex; i < folderNames.Count; i++)
	        {
	            var baseUrl = _pathUtility.Merge(_list.Context.Url, _list.RootFolder.ServerRelativeUrl);
	            // For i = 1 and segments [A, B, C]: fullPath is A/B and the parent path is A, so B
	            // is added under the root folder URL combined with A.
	            var fullPath = _pathUtility.Combine(folderNames.Take(i + 1).ToArray());
                var folderOnlyPath = _pathUtility.RemoveLastSegment(fullPath);
	            var serverRelativeFolderUrl = _pathUtility.Combine(baseUrl, folderOnlyPath);
	            var folderName = folderNames.ElementAt(i);

                Logger.Write(LoggingLevel.Debug, "Creating folder '{0}' on SharePoint.", fullPath);

                ListItem newFolderItem = VersionDependentSharePointApi.AddFolder(_list, serverRelativeFolderUrl, folderName);

                newFolderItem["FileLeafRef"] = folderName;

                _context.RegisterForUpdate(newFolderItem);

                listItem = newFolderItem;
	        }

	        // The items queued in the loop, parents before their children, are sent together in
	        // this single call.
	        _context.ExecuteQuery();
	        return listItem;
	    }
	}
}
