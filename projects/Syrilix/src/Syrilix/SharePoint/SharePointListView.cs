using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Reads a list through a view: the fields it shows (the list's own fields and, for document libraries,
    /// the file path and name columns) and its items in batches of readingBatchSize, scoped to a folder.
    /// </summary>
    internal class SharePointListView
    {
        private readonly SharePointClientContext _context;
        private readonly List _list;
        private readonly string _scope;
        private readonly int _readingBatchSize;
        private readonly string _folder;
        private ListItemCollectionPosition _position;
        private bool _endReached;

        public SharePointListView(SharePointClientContext context, List list, string viewName, string scope, int readingBatchSize,
            string folder, bool unescapeFileNames, Func<string, bool> fileExists)
        {
            _context = context;
            _list = list;
            Name = viewName ?? string.Empty;
            _scope = string.IsNullOrEmpty(scope) ? "RecursiveAll" : scope;
            _readingBatchSize = readingBatchSize > 0 ? readingBatchSize : 5000;
            _folder = folder ?? string.Empty;
            Fields = CreateFields(unescapeFileNames);
        }

        public string Name { get; }

        public FieldDefinitionCollection Fields { get; }

        private FieldDefinitionCollection CreateFields(bool unescapeFileNames)
        {
            var factory = new SharePointFieldFactory(_list, new SharePointFieldConverter(_context), _context);
            var fields = new FieldDefinitionCollection(_list.GetFieldCollectionSafely().Select(factory.Create).Where(x => x != null));
            var filePath = new FilePathField(_list, _folder);
            fields.Add(filePath);
            fields.Add(new IsFolderField());
            if (_list.IsDocumentLibrary())
            {
                fields.Add(new FileNameField(_context, _list, _folder, unescapeFileNames));
                fields.Add(new FileExtensionField(_context, _list, _folder, unescapeFileNames));
            }
            return fields;
        }

        private string FolderServerRelativeUrl => Common.PathUtility.Url.Combine(_list.RootFolder.ServerRelativeUrl, _folder);

        private CamlQuery CreateQuery(int rowLimit)
        {
            return new CamlQuery
            {
                ViewXml = "<View Scope=\"" + _scope + "\"><Query><OrderBy><FieldRef Name=\"ID\" /></OrderBy></Query><RowLimit>" + rowLimit + "</RowLimit></View>",
                FolderServerRelativeUrl = FolderServerRelativeUrl,
                ListItemCollectionPosition = _position
            };
        }

        public void ResetPosition()
        {
            _position = null;
            _endReached = false;
        }

        /// <summary>The next batch of items; empty once the view is read to its end. maxItemCount -1 means no limit.</summary>
        public IList<SharePointListItem> LoadNextBatch(int maxItemCount)
        {
            if (_endReached)
                return new List<SharePointListItem>();
            var rowLimit = maxItemCount > 0 ? Math.Min(_readingBatchSize, maxItemCount) : _readingBatchSize;
            var items = _list.GetItems(CreateQuery(rowLimit));
            _context.Load(items);
            _context.ExecuteQuery();
            _position = items.ListItemCollectionPosition;
            _endReached = _position == null;
            return items.AsEnumerable().Select(x => new SharePointListItem(_context, x, Fields, Name, false)).ToList();
        }

        /// <summary>Counts the items of the view by reading their IDs.</summary>
        public int LoadItemCount()
        {
            var count = 0;
            ListItemCollectionPosition position = null;
            do
            {
                var query = CreateQuery(5000);
                query.ListItemCollectionPosition = position;
                var items = _list.GetItems(query);
                _context.Load(items);
                _context.ExecuteQuery();
                count += items.Count;
                position = items.ListItemCollectionPosition;
            } while (position != null);
            return count;
        }

        /// <summary>The item count the list reports; the view may show fewer, which reading to the end reveals.</summary>
        public int GetListItemCount()
        {
            return _list.ItemCount;
        }
    }
}
