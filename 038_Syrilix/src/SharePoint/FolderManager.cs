/*
 * Makes sure a folder path exists in a list, creating any missing part. The path is split into
 * segments and walked from the root folder down to find the first segment without a folder. Every
 * folder from that point on is then created and committed in a single ExecuteQuery. Folders
 * already loaded are cached by server-relative URL, so checking the same path again avoids round
 * trips. A reserved-folder-name server error becomes an exception that names the full path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class FolderManager
    {
        #region fields

        private const int NOT_FOUND = -1;
        private const int INVALID_FOLDER_NAME_ERROR_CODE = -2130575312;
        private const string FILE_NOT_FOUND_EXCEPTION_TYPE = "System.IO.FileNotFoundException";
        private readonly SharePointClientContext _context;
        private readonly List _list;
        private readonly PathUtility _pathUtility = PathUtility.Url;
        private readonly IDictionary<string, Folder> _folderCache = new Dictionary<string, Folder>();

        #endregion

        #region .ctor+methods+properties
        

        public FolderManager(SharePointClientContext context, List list)
        {
            _context = context;
            _list = list;
        }

        /// <summary>
        /// Returns null when every folder already exists; otherwise it returns the list item of the
        /// deepest folder it created.
        /// </summary>
        public ListItem EnsureFolderPath(string fullPath)
        {
            try
            {
                Logger.Write(LoggingLevel.Debug, "Ensuring itemPath path '{0}'",fullPath);
                var folderNames = _pathUtility.GetPathSegments(fullPath).ToArray();
                var firstMissingFolderIndex = GetFirstMissingFolderIndex(folderNames);

                return firstMissingFolderIndex == NOT_FOUND ? null : CreateMissingFolders(folderNames, firstMissingFolderIndex);
            }
            catch (ServerException exception)
            {
                if (exception.ServerErrorCode != INVALID_FOLDER_NAME_ERROR_CODE)
                {
                    throw;
                }

                throw ErrorHandling.CreateException(exception, Texts.SharePointReservedFolderNameErrorMessage, fullPath);
            }
        }

        /// <summary>
        /// Example: for "a/b/c", where "a" exists but "b" does not, this returns 1, and creation
        /// starts with "a/b".
        /// </summary>
        private int GetFirstMissingFolderIndex(string[] folderNames)
        {
            var parentFolder = _list.RootFolder;
            for (var i = 0; i < folderNames.Length; i++)
            {
                // The parent is reloaded (from the cache or the server) so that its Folders
                // collection is loaded before it is searched.
                parentFolder = LoadFolder(parentFolder.ServerRelativeUrl);

                var folderFound = LoadFolder(parentFolder, folderNames[i]);
                if (folderFound == null)
                {
                    return i;
                }

                parentFolder = folderFound;
            }

            return NOT_FOUND;
        }

        private Folder LoadFolder(string serverRelativeFolderUrl)
        {
            if (_folderCache.ContainsKey(serverRelativeFolderUrl))
            {
                return _folderCache[serverRelativeFolderUrl];
            }
            return LoadFolderFromSp(serverRelativeFolderUrl);
        }

        /// <summary>
        /// Child names are compared ignoring case under the current culture. If no child matches,
        /// the folder is looked up by URL, which returns null when the server reports it missing.
        /// </summary>
        private Folder LoadFolder(Folder parentFolder, string folderName)
        {
            var fullServerRelativeFolderUrl = _pathUtility.Combine(parentFolder.ServerRelativeUrl, folderName);

            if (_folderCache.ContainsKey(fullServerRelativeFolderUrl))
            {
                return _folderCache[fullServerRelativeFolderUrl];
            }
            
            // use ToList due to a bug with the FirstOrDefault function, which would not return folders with umlaut-chars
            var folderInSp = parentFolder.Folders.ToList()
                .FirstOrDefault(x => string.Equals(x.Name, folderName, StringComparison.CurrentCultureIgnoreCase));

            if (folderInSp == null)
            {
                return LoadFolder(fullServerRelativeFolderUrl);
            }
            
            return LoadFolderFromSp(fullServerRelativeFolderUrl, folderInSp);
        }

        private Folder LoadFolderFromSp(string serverRelativeFolderUrl, Folder folder = null)
        {
            // Runs any requests already queued on the context before the folder load is queued.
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
            catch (ServerException exception)
            {
                // A missing folder gives null instead of an exception; null results are not stored
                // in the cache.
                if (exception.ServerErrorTypeName == FILE_NOT_FOUND_EXCEPTION_TYPE)
                {
                    return null;
                }

                throw;
            }

            _folderCache[serverRelativeFolderUrl] = folder;

            return _folderCache[serverRelativeFolderUrl];
        }

        /// <summary>
        /// For "a/b/c" starting at index 1, the first pass creates "b" under the list root URL plus
        /// "a", and the second creates "c" under ".../a/b". The parent URL is rebuilt each time
        /// from the context URL and the root folder's server-relative URL.
        /// </summary>
        private ListItem CreateMissingFolders(ICollection<string> folderNames, int firstMissingFolderIndex)
        {
            ListItem folderToReturn = null;
            for (var i = firstMissingFolderIndex; i < folderNames.Count; i++)
            {
                var absoluteWebPublicUrl = _pathUtility.Merge(_list.Context.Url, _list.RootFolder.ServerRelativeUrl);

                var folderPath = _pathUtility.Combine(folderNames.Take(i + 1).ToArray());
                var parentFolderPath = _pathUtility.RemoveLastSegment(folderPath);

                var absoluteParentFolder = _pathUtility.Combine(absoluteWebPublicUrl, parentFolderPath);

                var newFolderName = folderNames.ElementAt(i);

                Logger.Write(LoggingLevel.Debug, "Creating folder '{0}' on SharePoint.", folderPath);

                var folder = VersionDependentSharePointApi.AddFolder(_list, absoluteParentFolder, newFolderName);

                // The leaf name is also written to FileLeafRef before the item is registered for
                // update.
                folder["FileLeafRef"] = newFolderName;
                _context.RegisterForUpdate(folder);
                folderToReturn = folder;
            }
            // One query commits every queued folder; the item returned is the last one created,
            // which is the deepest.
            _context.ExecuteQuery();
            return folderToReturn;
        }
        #endregion
    }
}
