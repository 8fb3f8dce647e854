/*
 * Wraps a SharePoint list and loads its items lazily, in batches, through a SharePointListView.
 * Loaded wrappers are kept both in load order (InternalItems) and by ID (_itemsById). The indexer
 * and Items call LoadItems to pull batches until the requested index exists, while GetItem fetches
 * a single item by ID on demand. Handlers attached to each wrapper keep DirtyItemCount in step
 * with item state, and CommitChanges sends all pending updates in one ExecuteQuery. Dispose
 * releases the context only for the constructors that own it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Web;
using Microsoft.SharePoint.Client;
using Newtonsoft.Json;

namespace Syrilix.SharePoint
{
    public class BaseSharePointList : IDisposable
    {
        /// <summary>
        /// Server error codes that LoadSingleItem can raise for an ID that does not exist; GetItem
        /// turns either one into UnknownListItemException.
        /// </summary>
        private const int UNKNOWN_LIST_ITEM_ERROR_CODE_ONE = -2147024809;
        private const int UNKNOWN_LIST_ITEM_ERROR_CODE_TWO = -2130575338;
        /// <summary>
        /// Timeout given to the item-count cache by the constructor that takes a List; the internal
        /// constructor passes the literal 3.
        /// </summary>
        private const int ITEM_COUNT_CACHE_TIMEOUT = 3;

        #region fields

        /// <summary>
        /// True for the two public constructors, which create or take over the context; the
        /// internal constructor leaves it false, so Dispose does not release a context its caller
        /// owns.
        /// </summary>
        private readonly bool _disposeContext;
        private readonly SharePointClientContext _context;
        /// <summary>
        /// ID index of loaded wrappers: LoadItems uses it to skip items it already holds, and
        /// GetItem checks it first.
        /// </summary>
        private readonly Dictionary<int, SharePointListItem> _itemsById = new Dictionary<int, SharePointListItem>();
        private readonly SharePointListView _view;
        /// <summary>
        /// Set once the view returns an empty batch or MaxItemCount is reached; from then on
        /// ItemCount is InternalItems.Count instead of the view's count.
        /// </summary>
        private bool _allItemsLoaded;
        /// <summary>
        /// Built on LoadItemCount; CommitChanges resets it after a successful commit.
        /// </summary>
        private readonly SingleItemCache<int> _itemCountSingleItemCache;

        #endregion

        #region .ctor

        /// <summary>
        /// Builds its own context from the URL, chains to the internal constructor, and only
        /// afterwards marks the context as owned.
        /// </summary>
        public BaseSharePointList(string url, IHttpWebRequestAuthentication authentication,
            string listName, string viewName, int readingBatchSize, string folder, int requestTimeout)
            : this(SharePointContextFactory.Create(url, authentication, requestTimeout),
                listName, viewName, readingBatchSize, folder)
        {
            _disposeContext = true;
        }

        public BaseSharePointList(List list, IHttpWebRequestAuthentication authentication)
        {
            // The cast throws InvalidCastException if the list belongs to a runtime context that
            // is not a ClientContext.
            var context = (ClientContext)list.Context;
            _disposeContext = true;
            _context = new SharePointClientContext(context, authentication);
            InternalList = list;

            // Whole-list view: no view name, RecursiveAll scope, batches of 5000, no folder filter
            // and no file name unescaping.
            _view = new SharePointListView(_context, InternalList, string.Empty, "RecursiveAll", 5000, string.Empty, false, FileExists);
            _itemCountSingleItemCache = new SingleItemCache<int>(LoadItemCount, ITEM_COUNT_CACHE_TIMEOUT);
        }

        internal BaseSharePointList(SharePointClientContext context,
            string listName, string viewName, int readingBatchSize, string folder,
            string scope = "RecursiveAll",
            bool unescapeFileNames = false)
        {
            _context = context;
            var listManager = new ListManager(_context);
            // The view fragment is only added to the log messages when a view name is given.
            var viewMessageFragment = string.IsNullOrEmpty(viewName)
                ? string.Empty
                : string.Format(Texts.ViewMessageFragment, viewName);

            Logger.Write(LoggingLevel.Information, Texts.ReadingSharePointListMessage, listName, viewMessageFragment);

            InternalList = listManager.LoadList(listName);
            if (InternalList.IsDocumentLibrary())
            {
                ListType = ListType.DocumentLibrary;
            }

            _view = new SharePointListView(context, InternalList, viewName, scope, readingBatchSize, folder,
                unescapeFileNames, FileExists);
            _itemCountSingleItemCache = new SingleItemCache<int>(LoadItemCount, 3);

            Logger.Write(LoggingLevel.Information, Texts.ListDefinitionReadMessage, listName, viewMessageFragment);
        }

        #endregion

        #region properties and events

        public event EventHandler LoadedItemCountChanged;
        public event Action<SharePointListItem> ItemCommitted;

        public int DirtyItemCount { get; private set; }

        public FieldDefinitionCollection Fields => _view.Fields;
        public int LoadedItemCount => InternalItems.Count;
        public ListType ListType { get; set; }
        /// <summary>
        /// -1 means no limit; LoadItems checks for -1 before applying the cap, and the value is
        /// also handed to LoadNextBatch.
        /// </summary>
        public int MaxItemCount { get; set; } = -1;
        public Version ServerLibraryVersion => _context.ServerLibraryVersion;
        public bool CanWriteToAdminFields => _context.Web.IsUserSiteAdmin;
        public System.Globalization.CultureInfo Culture => InternalList.GetCulture();
        public bool CheckoutRequired => InternalList.ForceCheckout;
        protected List<SharePointListItem> InternalItems { get; } = new List<SharePointListItem>();
        protected List InternalList { get; }

        /// <summary>
        /// Until every item is loaded, the count is the view's count plus net pending inserts. For
        /// example, a view count of 100 with 3 Inserted and 1 Deleted wrappers, while
        /// DirtyItemCount &gt; 0, gives 102. Once everything is loaded, InternalItems.Count is
        /// returned and that adjustment is not used.
        /// </summary>
        public int ItemCount
        {
            get
            {
                var newItemsToReturn = 0;
                if (DirtyItemCount > 0)
                {
                    var newItemCount = InternalItems.Count(x => x.State == ItemState.Inserted);
                    var deletedItemCount = InternalItems.Count(x => x.State == ItemState.Deleted);
                    newItemsToReturn = newItemCount - deletedItemCount;
                }

                if (_allItemsLoaded)
                {
                    return InternalItems.Count;
                }

                return _view.GetListItemCount() + newItemsToReturn;
            }
        }

        public IEnumerable<SharePointListItem> Items
        {
            get
            {
                // ItemCount is evaluated again on each pass, so the loop follows batch loading and
                // stops early at the first null from the indexer.
                for (var i = 0; i < ItemCount; i++)
                {
                    var item = this[i];
                    if (item == null)
                    {
                        break;
                    }
                    yield return item;
                }
            }
        }

        public SharePointListItem this[int index]
        {
            get
            {
                // Indexes past ItemCount return null without loading anything.
                if (index > ItemCount - 1)
                {
                    return null;
                }

                // Loads batches until this index exists; if the view runs out first, the check
                // below still yields null.
                LoadItems(index);

                if (index <= InternalItems.Count - 1)
                {
                    return InternalItems[index];
                }

                return null;
            }
        }

        #endregion

        #region methods

        public void Dispose()
        {
            if (_disposeContext)
            {
                _context?.Dispose();
            }
        }

        public void CommitChanges()
        {
            // Detached wrappers are dropped before committing; ToList takes a copy so that Remove
            // does not change the sequence being enumerated.
            foreach (var item in InternalItems.Where(item => item.State == ItemState.Detached).ToList())
            {
                InternalItems.Remove(item);
            }

            var itemCount = DirtyItemCount;
            // With no dirty items, no round trip to the server is made.
            if (itemCount == 0)
            {
                return;
            }

            Logger.Write(LoggingLevel.Information,
                "Committing a batch of {0} list operations to SharePoint list '{1}'...", itemCount, InternalList.Title);

            try
            {
                _context.ExecuteQuery();
                // The item-count cache is reset only after the query succeeds.
                _itemCountSingleItemCache.Reset();
            }
            catch (ServerException exception)
            {
                throw ErrorHandling.CreateException(exception, $"Error committing batch: {exception.Message}");
            }
        }

        public SharePointListItem GetItem(int id)
        {
            if (_itemsById.ContainsKey(id))
            {
                return _itemsById[id];
            }

            // Wrappers added through RegisterItem are not in _itemsById, so this scan matches them
            // by the text of their ID field; for example, ID 42 is compared with "42".
            var itemToReturn = InternalItems.FirstOrDefault(currentItem => (currentItem.GetValue("ID") as string) == id.ToString(CultureInfo.InvariantCulture));
            if (itemToReturn == null)
            {
                var spItem = InternalList.GetItemById(id);

                try
                {
                    _context.LoadSingleItem(spItem);
                }
                catch (ServerException exception)
                {
                    //since ListItem.GetById() might NOT throw a FileNotFoundException or other, we do not have a reliable error code for that situation so far.
                    //so we have to use the different error codes
                    if (exception.ServerErrorCode == UNKNOWN_LIST_ITEM_ERROR_CODE_ONE ||
                        exception.ServerErrorCode == UNKNOWN_LIST_ITEM_ERROR_CODE_TWO)
                    {
                        throw ErrorHandling.CreateException<UnknownListItemException>(exception,
                            Texts.ListItemNotFoundErrorMessage, id, InternalList.Title ?? "", InternalList.ParentWebUrl);
                    }

                    throw;
                }

                // The fetched item is wrapped as an existing item and stored in both collections,
                // so the next call for this ID is answered from _itemsById.
                itemToReturn = CreateWrapperItem(spItem, false);

                _itemsById.Add(id, itemToReturn);
                InternalItems.Add(itemToReturn);
            }

            return itemToReturn;
        }

        public void LoadAllItems()
        {
            // Retries the full load only for a FormatException with that exact message. The
            // attempt count comes from the SPReadRetryAttempts setting (default 3), and 5000 is
            // passed as the waiting period between attempts.
            var operation = new RetryingOperation();
            operation.AddException<FormatException>(exception => exception.Message.EqualsIgnoreCase("Not well formatted JSON stream."));
            operation.MaximumAttempts = CloudConnector.Common.ConfigurationUtility.GetConfigurationSetting(string.Empty, "SPReadRetryAttempts", 3);
            operation.WaitingPeriod = 5000;
            operation.Execute($"Loading all items from SharePoint", () =>
            {
                // Each attempt starts from an empty state, so items from a failed partial load are
                // not kept twice.
                ResetItemLoading();
                LoadItems(int.MaxValue);
            });
        }

        private void ResetItemLoading()
        {
            _view.ResetPosition();
            _itemsById.Clear();

            foreach (var item in InternalItems)
            {
                // Unsubscribing stops discarded wrappers from changing DirtyItemCount or raising
                // ItemCommitted.
                item.StateChanged -= ItemStateChanged;
                item.Committed -= OnItemCommitted;
            }

            InternalItems.Clear();
            _allItemsLoaded = false;
        }

        /// <summary>
        /// New items are registered with the context for update and counted as dirty straight away;
        /// existing ones are only added to InternalItems.
        /// </summary>
        protected SharePointListItem RegisterItem(ListItem item, bool isNew)
        {
            var listItem = CreateWrapperItem(item, isNew);
            InternalItems.Add(listItem);

            if (isNew)
            {
                _context.RegisterForUpdate(listItem);
                DirtyItemCount++;
            }

            return listItem;
        }

        private int LoadItemCount()
        {
            return _view.LoadItemCount();
        }

        /// <summary>
        /// Loads batches until InternalItems reaches minimumIndex, the view returns nothing, or
        /// MaxItemCount is reached. For example, with MaxItemCount 10, 8 items loaded and a batch
        /// of 5 new items, 2 are added and the method returns with _allItemsLoaded set. In that
        /// case LoadedItemCountChanged is not raised.
        /// </summary>
        private void LoadItems(int minimumIndex)
        {
            if (InternalItems.Count >= MaxItemCount && MaxItemCount != -1)
            {
                return;
            }

            while (minimumIndex >= InternalItems.Count)
            {
                var newItems = _view.LoadNextBatch(MaxItemCount);

                if (!newItems.Any())
                {
                    _allItemsLoaded = true;
                    return;
                }

                foreach (var newItem in newItems)
                {
                    // Items already loaded under the same ID are skipped, so overlapping batches
                    // do not create duplicates.
                    if (!_itemsById.ContainsKey(newItem.Id))
                    {
                        if (InternalItems.Count >= MaxItemCount && MaxItemCount != -1)
                        {
                            _allItemsLoaded = true;
                            return;
                        }
                        AttachEventHandlers(newItem);
                        _itemsById.Add(newItem.Id, newItem);
                        InternalItems.Add(newItem);
                    }
                }
                // Raised once for each batch that is processed to its end.
                LoadedItemCountChanged?.Invoke(this, new EventArgs());
            }
        }

        private void AttachEventHandlers(SharePointListItem newItem)
        {
            newItem.StateChanged += ItemStateChanged;
            newItem.Committed += OnItemCommitted;
        }

        /// <summary>
        /// Counts transitions into and out of dirty states, so an item that moves between two dirty
        /// states is counted only once.
        /// </summary>
        private void ItemStateChanged(object sender, StateChangedEventArgs e)
        {
            if (!e.OldState.IsDirtyState() && e.NewState.IsDirtyState())
            {
                DirtyItemCount++;
            }

            if (e.OldState.IsDirtyState() && !e.NewState.IsDirtyState())
            {
                DirtyItemCount--;
            }

            var item = (SharePointListItem)sender;
            // Detached wrappers leave InternalItems straight away; CommitChanges also removes any
            // that are left.
            if (e.NewState == ItemState.Detached && InternalItems.Contains(item))
            {
                InternalItems.Remove(item);
            }
        }

        /// <summary>
        /// Handed to the view as a callback; the base class reports no file as existing, and
        /// subclasses can override this.
        /// </summary>
        public virtual bool FileExists(string fileRef)
        {
            return false;
        }

        private SharePointListItem CreateWrapperItem(ListItem item, bool isNew)
        {
            // Wrappers share this list's field definitions and view name.
            var listItem = new SharePointListItem(_context, item, Fields, _view.Name, isNew);

            AttachEventHandlers(listItem);

            return listItem;
        }

        private void OnItemCommitted(SharePointListItem item)
        {
            ItemCommitted?.Invoke(item);
        }

        #endregion
    }
}
