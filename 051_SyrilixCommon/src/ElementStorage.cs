/*
 * Indexes item paths by their lower-cased parent folder, so that the other names in a folder can
 * be looked up. Two indexes are kept: items already in a list, and new items in a transfer. Get
 * keeps one instance in ThreadScope, split on '/' and '\\'. Initialize fills both indexes. Add and
 * Remove change only the list index, and Update changes only the transfer index. Rename takes the
 * old path out of both indexes and puts the new path into the transfer index.
 * GetOtherElementsInFolder merges the leaf names from both indexes for a path's folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Common
{
    public partial class ElementStorage
    {
        private const string THREAD_SCOPE_NAME = "Syrilix.SharePoint.ElementStorage";

        private readonly PathUtility _pathUtility;

        /// <summary>
        /// Keys are lower-cased folder paths, but the stored item paths keep their original case.
        /// </summary>
        private IDictionary<string, List<string>> _otherElementsInListByFolder = new Dictionary<string, List<string>>();

        private IDictionary<string, List<string>> _newElementsInTransferByFolder = new Dictionary<string, List<string>>();

        /// <summary>
        /// Builds a new flattened list on every read, so callers cannot change the index through
        /// it.
        /// </summary>
        public IEnumerable<string> ElementsInList
        {
            get
            {
                var output = new List<string>();

                foreach (var folder in _otherElementsInListByFolder.Keys)
                {
                    output.AddRange(_otherElementsInListByFolder[folder]);
                }

                return output;
            }
        }

        /// <summary>
        /// Adds transfer items after the list items without removing duplicates between the two.
        /// </summary>
        public IEnumerable<string> ElementsInListAndTransfer
        {
            get
            {
                var output = ElementsInList.ToList();

                foreach (var folder in _newElementsInTransferByFolder.Keys)
                {
                    output.AddRange(_newElementsInTransferByFolder[folder]);
                }

                return output;
            }
        }

        public static ElementStorage Get()
        {
            if (!ThreadScope.Contains(THREAD_SCOPE_NAME))
            {
                ThreadScope.Set(THREAD_SCOPE_NAME, new ElementStorage('/', '\\'));
            }

            return ThreadScope.Get<ElementStorage>(THREAD_SCOPE_NAME);
        }

        private ElementStorage(params char[] separators)
        {
            _pathUtility = new PathUtility(true, false, separators);
        }

        public void Initialize(string serverRelativeListUrl, IEnumerable<string> allItemsInList, IEnumerable<string> newItemsInTransfer)
        {
            // The Create methods add into the existing dictionaries and return them, so calling
            // Initialize again adds to earlier content instead of replacing it.
            _newElementsInTransferByFolder = CreateElementsInTransferByFolder(newItemsInTransfer.ToList());
            _otherElementsInListByFolder = CreateElementsInListByFolder(serverRelativeListUrl, allItemsInList);
        }

        private IDictionary<string, List<string>> CreateElementsInListByFolder(string serverRelativeListUrl, IEnumerable<string> allItemsInList)
        {
            foreach (var item in allItemsInList)
            {
                if (String.IsNullOrEmpty(item))
                {
                    continue;
                }

                // Strips the list URL by its length alone, assuming each item starts with it.
                // Example: list "/s/L" and item "/s/L/F/x.txt" give "/F/x.txt". An item shorter
                // than the list URL throws ArgumentOutOfRangeException.
                var relativeUrl = item.Substring(serverRelativeListUrl.Length);
                var folderUrl = _pathUtility.RemoveLastSegment(relativeUrl).ToLower();

                if (_otherElementsInListByFolder.ContainsKey(folderUrl))
                {
                    _otherElementsInListByFolder[folderUrl].Add(relativeUrl);
                }
                else
                {
                    _otherElementsInListByFolder.Add(folderUrl, new List<string> { relativeUrl });
                }
            }

            return _otherElementsInListByFolder;
        }

        private IDictionary<string, List<string>> CreateElementsInTransferByFolder(IEnumerable<string> newItemsInTransfer)
        {
            foreach (var item in newItemsInTransfer)
            {
                var folderUrl = _pathUtility.RemoveLastSegment(item).ToLower();

                if (_newElementsInTransferByFolder.ContainsKey(folderUrl))
                {
                    _newElementsInTransferByFolder[folderUrl].Add(item);
                }
                else
                {
                    _newElementsInTransferByFolder.Add(folderUrl, new List<string> { item });
                }
            }

            return _newElementsInTransferByFolder;
        }

        public IEnumerable<string> GetOtherElementsInFolder(string element)
        {
            var elementsInFolder = GetElementsInSharePointFolder(element).ToList();

            elementsInFolder.AddRange(GetElementsInTransferFolder(element));

            // The folder lists hold leaf names, and entries that PathUtility.AreEqual matches to
            // element are dropped.
            return elementsInFolder.Where(x => !_pathUtility.AreEqual(x, element));
        }

        public void Add(string itemPath)
        {
            AddDistinct(_otherElementsInListByFolder, itemPath);
        }

        public void Remove(string element)
        {
            Remove(_otherElementsInListByFolder, element);
        }

        public void Update(string oldFilePath, string newFilePath)
        {
            // The ordinal comparison means a change in case alone still moves the entry.
            if (oldFilePath == newFilePath)
            {
                return;
            }

            Remove(_newElementsInTransferByFolder, oldFilePath);
            AddDistinct(_newElementsInTransferByFolder, newFilePath);
        }

        public void Rename(string oldFilePath, string newFilePath)
        {
            if (oldFilePath == newFilePath)
            {
                return;
            }

            // Removes the old path from the list index and from the transfer index, but adds the
            // new path to the transfer index only.
            Remove(oldFilePath);
            Remove(_newElementsInTransferByFolder, oldFilePath);
            AddDistinct(_newElementsInTransferByFolder, newFilePath);
        }

        private void Remove(IDictionary<string, List<string>> listByFolder, string element)
        {
            var folderPath = _pathUtility.RemoveLastSegment(element).ToLower();

            if (!listByFolder.ContainsKey(folderPath))
            {
                return;
            }

            // List.Remove compares case-sensitively and removes one occurrence; the folder key
            // stays even when its list becomes empty.
            listByFolder[folderPath].Remove(element);
        }
        
        private void AddDistinct(IDictionary<string, List<string>> listByFolder, string element)
        {
            var folderPath = _pathUtility.RemoveLastSegment(element).ToLower();

            // Contains uses case-sensitive string equality, so paths that differ only in case are
            // stored side by side.
            if (listByFolder.ContainsKey(folderPath) && listByFolder[folderPath].Contains(element))
            {
                return;
            }

            if (listByFolder.ContainsKey(folderPath) && !listByFolder[folderPath].Contains(element))
            {
                listByFolder[folderPath].Add(element);
            }
            else
            {
                listByFolder.Add(folderPath, new List<string> { element });
            }
        }

        private IEnumerable<string> GetElementsInSharePointFolder(string path)
        {
            var folderPath = _pathUtility.RemoveLastSegment(path.ToLower());

            if (_otherElementsInListByFolder.ContainsKey(folderPath))
            {
                // Returns only leaf names, so callers cannot tell which subfolder an entry came
                // from.
                return _otherElementsInListByFolder[folderPath].Select(element => _pathUtility.GetLeafName(element));
            }

            return new List<string>();
        }

        private IEnumerable<string> GetElementsInTransferFolder(string path)
        {
            var folderPath = _pathUtility.RemoveLastSegment(path).ToLower();

            if (_newElementsInTransferByFolder.ContainsKey(folderPath))
            {
                // Leaves out the queried path itself, comparing case-insensitively, before taking
                // the leaf names.
                return _newElementsInTransferByFolder[folderPath]
                       .Where(elementInTransfer => !string.Equals(path, elementInTransfer, System.StringComparison.InvariantCultureIgnoreCase))
                       .Select(elementInTransfer => _pathUtility.GetLeafName(elementInTransfer));
            }

            return new List<string>();
        }
    }
}
