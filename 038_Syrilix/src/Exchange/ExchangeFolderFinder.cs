/*
 * Resolves a textual folder path to an ExchangeFolder. The first path segment must name a
 * well-known folder; otherwise the path is re-rooted under the information store's top folder and
 * resolved again. The well-known folder is bound, in a delegated mailbox if one is given, then
 * each further segment is matched against the display names of the current folder's children, with
 * aliases as a fallback for the top-of-store name. The final folder gets an item-type definition
 * from the factory and a loader that reuses this finder's GetChildFolders for recursive searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.Exchange.WebServices.Data;
using Exception = System.Exception;
using XmlException = System.Xml.XmlException;

namespace Syrilix.Exchange
{
    internal class ExchangeFolderFinder
    {
        /// <summary>
        /// Prefix for re-rooted paths; its first segment is the well-known Root folder, so a
        /// re-rooted path binds Root and then walks down to the top-of-store folder.
        /// </summary>
        private const string ROOT_TOP_OF_INFORMATION_STORE_PATH = @"Root\Top of Information Store\";

        /// <summary>
        /// Alternative display names, tried for a segment only when no child carries that exact
        /// name; the key lookup is case-sensitive, while the alias values are compared
        /// case-insensitively.
        /// </summary>
        private static readonly IDictionary<string, IEnumerable<string>> _folderAliases = new Dictionary<string, IEnumerable<string>>
                                                                                          {
                                                                                              {
                                                                                                  "Top of Information Store",
                                                                                                  new[]
                                                                                                  {
                                                                                                      "IPM_SUBTREE", "Oberste Ebene des Informationsspeichers", "Höchste Hierarchiestufe des IS", "Top of Outlook data file", "Top of Personal Folders"
                                                                                                  }
                                                                                                  }
                                                                                          };

        private readonly ExchangeService _service;
        private readonly ExchangeItemTypeFactory _itemTypeFactory;
        private readonly PathUtility _pathUtility = new PathUtility(false, false, '\\', '/');

        public ExchangeFolderFinder(ExchangeService service, ExchangeItemTypeFactory itemTypeFactory)
        {
            _service = service;
            _itemTypeFactory = itemTypeFactory;
        }

        public ExchangeFolder GetFolder(string path, string delegatedMailbox)
        {
            Logger.Write(LoggingLevel.Verbose, "Searching for exchange-folder at '{0}'.", path);
            var pathSegments = _pathUtility.GetPathSegments(path).ToList();

            if (!pathSegments.Any())
            {
                // A path with no segments cannot name a folder, so the error lists the valid
                // well-known names.
                throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.EmptyPathErrorMessage, path, GetValidWellKnownFolders()));
            }

            // Example: "Projects\Q1" does not start with a well-known name, so the call recurses
            // with "Root\Top of Information Store\Projects\Q1"; that path starts with the prefix,
            // so the second call does not recurse again. "Inbox\Sub" passes through unchanged.
            if (!GetWellKnownFolderNames().Contains(pathSegments[0], StringComparer.InvariantCultureIgnoreCase)
                && !path.StartsWith(ROOT_TOP_OF_INFORMATION_STORE_PATH, StringComparison.InvariantCultureIgnoreCase))
            {
                return GetFolder(ROOT_TOP_OF_INFORMATION_STORE_PATH + path, delegatedMailbox);
            }

            WellKnownFolderName folderName = GetWellKnownFolderName(pathSegments[0]);
            // A non-empty delegatedMailbox binds the folder in that mailbox; null or empty uses
            // the service's own mailbox.
            var folderId = string.IsNullOrEmpty(delegatedMailbox) ? new FolderId(folderName) : new FolderId(folderName, new Mailbox(delegatedMailbox));
            try
            {
                var folder = Folder.Bind(_service, folderId);

                PropertySet propertySet = PropertySet.FirstClassProperties;
                // The WellKnownFolderName property is added only when the requested server version
                // is at or above that property's own version.
                if (_service.RequestedServerVersion >= FolderSchema.WellKnownFolderName.Version)
                {
                    propertySet = new PropertySet(BasePropertySet.FirstClassProperties, FolderSchema.WellKnownFolderName);
                }

                folder.Load(propertySet);

                // FindFolder receives the full path, including the first segment that is already
                // bound.
                return FindFolder(folder, path);
            }
            catch (ServiceRequestException ex)
            {
                // HandleServiceRequestException throws on its own; this throw only passes along
                // whatever it produces.
                throw HandleServiceRequestException(ex);
            }
        }

        private static string GetValidWellKnownFolders()
        {
            return GetWellKnownFolderNames().ToHumanReadable();
        }

        private static IEnumerable<string> GetWellKnownFolderNames()
        {
            // Names of all WellKnownFolderName values, used both for the well-known check and in
            // error messages.
            return Enum.GetValues(typeof (WellKnownFolderName)).Cast<object>().Select(x => x.ToString());
        }

        private static WellKnownFolderName GetWellKnownFolderName(string folderName)
        {
            try
            {
                return (WellKnownFolderName) Enum.Parse(typeof (WellKnownFolderName), folderName, true);
            }
            catch (ArgumentException ex)
            {
                throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.InvalidWellKnownFolderNameErrorMessage, folderName, GetValidWellKnownFolders()), ex);
            }
        }

        private ExchangeFolder FindFolder(Folder currentFolder, string path)
        {
            var pathSegments = _pathUtility.GetPathSegments(path).ToArray();

            // Starts at 1 because segment 0 is the well-known folder already bound; each step
            // replaces currentFolder with the matching child or throws.
            for (var i = 1; i < pathSegments.Length; i++)
            {
                currentFolder = GetChildFolder(currentFolder, pathSegments, i);
            }
            // The final folder is loaded, even when it is the bound root itself, before its
            // FolderClass selects the item type.
            currentFolder.Load();

            IExchangeItemTypeDefinition itemTypeDefinition = _itemTypeFactory.Create(path, currentFolder);
            var propertyLoader = new PropertyLoader(_service, itemTypeDefinition);

            // The loader receives this finder so recursive queries can list child folders.
            return new ExchangeFolder(new ExchangeItemLoader(_service, this, propertyLoader), currentFolder, itemTypeDefinition);
        }

        private Folder GetChildFolder(Folder parentFolder, IList<string> pathSegments, int childSegment)
        {
            IEnumerable<Folder> folders = GetChildFolders(parentFolder);

            var pathSegment = pathSegments[childSegment];
            var folder = FindFolder(folders, pathSegment);
            if (folder != null)
            {
                return folder;
            }

            // Example: segments [Inbox, A, B] failing on "B" at index 2 give the lowercased path
            // of Inbox, A and B; removing its last segment leaves the parent path that was
            // searched.
            string childPath = GetChildPath(pathSegments, childSegment);
            throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.FolderNotFoundErrorMessage, pathSegment, _pathUtility.RemoveLastSegment(childPath)));
        }

        private static Folder FindFolder(IEnumerable<Folder> folders, string folderName)
        {
            // Materializes once so the name match and the alias match don't enumerate the
            // FindFolders result twice.
            var folderArray = folders as Folder[] ?? folders.ToArray();
            var foldersWithMatchingName = folderArray.FirstOrDefault(x => StringEquals(x.DisplayName, folderName));
            // An exact case-insensitive display-name match wins; aliases are consulted only when
            // there is none and the segment itself is an alias key such as "Top of Information
            // Store".
            if (_folderAliases.ContainsKey(folderName) && foldersWithMatchingName == null)
            {
                return folderArray.FirstOrDefault(x => _folderAliases[folderName].Contains(x.DisplayName, StringComparer.InvariantCultureIgnoreCase));
            }
            else
            {
                return foldersWithMatchingName;
            }
        }

        public IEnumerable<Folder> GetChildFolders(Folder parentFolder)
        {
            string parentFolderName = parentFolder.DisplayName;
            // The log label prefers the id's well-known name plus the display name, then the
            // WellKnownFolderName property when the server version provides it, else the display
            // name alone.
            if (parentFolder.Id.FolderName != null)
            {
                parentFolderName = $"{parentFolder.Id.FolderName} ({parentFolder.DisplayName})";
            }
            else if (_service.RequestedServerVersion >= FolderSchema.WellKnownFolderName.Version && parentFolder.WellKnownFolderName != null)
            {
                parentFolderName = parentFolder.WellKnownFolderName.ToString();
            }

            Logger.Write(LoggingLevel.Verbose, "Reading child-folders for '{0}'.", parentFolderName);

            try
            {
                // A view size of Int32.MaxValue requests every direct child in one call, with
                // first-class properties only.
                var folderView = new FolderView(Int32.MaxValue) {PropertySet = PropertySet.FirstClassProperties};
                var folders = _service.FindFolders(parentFolder.Id, folderView);

                Logger.Write(LoggingLevel.Verbose, "{0} child-folders found for '{1}'.", folders.Count(), parentFolderName);
                return folders;
            }
            catch (ServiceResponseException ex)
            {
                // Service errors while listing children become an InvalidOperationException that
                // names the parent folder.
                throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.LoadingFolderErrorMessage, parentFolder.DisplayName, ex.Message), ex);
            }
        }

        private string GetChildPath(IEnumerable<string> segments, int childSegment)
        {
            // Takes segments 0 through childSegment inclusive.
            IEnumerable<string> childPath = segments.Take(childSegment + 1);

            return _pathUtility.Combine(childPath.ToArray()).ToLower();
        }

        private static bool StringEquals(string string1, string string2)
        {
            return string1.Equals(string2, StringComparison.InvariantCultureIgnoreCase);
        }

        private Exception HandleServiceRequestException(Exception ex)
        {
            // Only an XmlException as the inner cause is translated, into an
            // InvalidOperationException naming the service URL; any other exception is rethrown.
            if (ex.InnerException is XmlException)
            {
                throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.InvalidServerResponseErrorMessage, _service.Url), ex);
            }

            throw ex;
        }
    }
}
