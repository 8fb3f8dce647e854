/*
 * Runs item searches over a folder, optionally breadth-first through its subfolders, and loads the
 * requested properties for the results. FindItems keeps a queue of folders and collects items
 * until the queue is empty or the item limit is reached. Each folder is paged with an id-only
 * view, and every page goes to the property loader, which receives the current progress callback
 * before each page. Single items are bound by id with a property set built from the type
 * definition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class ExchangeItemLoader
    {
        private readonly ExchangeService _service;
        private readonly ExchangeFolderFinder _exchangeFolderFinder;
        private readonly PropertyLoader _propertyLoader;

        public ExchangeItemLoader(ExchangeService service, ExchangeFolderFinder exchangeFolderFinder,

                                  PropertyLoader propertyLoader)
        {
            _service = service;
            _exchangeFolderFinder = exchangeFolderFinder;
            _propertyLoader = propertyLoader;
        }

        /// <summary>
        /// Set by ExchangeFolder.GetItems and forwarded to the property loader for each page; it
        /// stays null if it was never set.
        /// </summary>
        public Action<int> ItemsLoadedCallback { private get; set; }

        public Item GetItem(string id, IExchangeItemTypeDefinition itemTypeDefinition, IEnumerable<string> propertyNames)
        {
            ErrorHandling.CheckForNull(nameof(propertyNames), propertyNames);
            ErrorHandling.CheckForNull(nameof(itemTypeDefinition), itemTypeDefinition);
            ErrorHandling.CheckForNull(nameof(id), id);

            var propertySet = PropertyLoader.GetPropertySet(itemTypeDefinition, propertyNames);

            return Item.Bind(_service, id, propertySet);
        }

        public IEnumerable<Item> FindItems(Folder folder, ExchangeQuery query)
        {
            // A non-empty filter needs Exchange2010 or later, and the check runs before any folder
            // is read.
            CheckAqsSupport(_service.RequestedServerVersion, query.Filter);
            
            var items = new List<Item>();
            var folders = new Queue<Folder>();

            folders.Enqueue(folder);
            // The limit is checked only between folders and pages, so the total can overshoot it;
            // RemoveExcessItems trims the list afterwards.
            while (folders.Any() && !ItemLimitReached(query.ItemLimit, items))
            {
                CollectItems(query, folders, items);
            }

            return RemoveExcessItems(query.ItemLimit, items);
        }

        private static void CheckAqsSupport(ExchangeVersion serviceVersion, string filter)
        {
            if (string.IsNullOrEmpty(filter) || (int) serviceVersion >= (int) ExchangeVersion.Exchange2010)
            {
                return;
            }

            throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.QueryUnsupportedErrorMessage, filter, serviceVersion));
        }

        private static bool ItemLimitReached(int itemLimit, ICollection items)
        {
            // A limit of zero or below means no limit.
            return (itemLimit > 0) && (items.Count >= itemLimit);
        }

        private void CollectItems(ExchangeQuery query, Queue<Folder> folders, List<Item> items)
        {
            Folder currentFolder = folders.Dequeue();
            
            // Children are enqueued before the current folder's items are loaded, which gives a
            // breadth-first walk.
            if (query.IsRecursive)
            {
                foreach (Folder folder in _exchangeFolderFinder.GetChildFolders(currentFolder))
                {
                    folders.Enqueue(folder);
                }
            }

            items.AddRange(GetFolderItems(currentFolder, query));
        }

        private IEnumerable<Item> GetFolderItems(Folder folder, ExchangeQuery query)
        {
            int pageSize = query.PageSize;

            if (query.ItemLimit > 0)
            {
                // Example: PageSize 100 with ItemLimit 30 gives pages of 30; with no limit the
                // page size stays 100.
                pageSize = Math.Min(query.PageSize, query.ItemLimit);
            }

            var view = new ItemView(pageSize, 0) {PropertySet = PropertySet.IdOnly};

            return LoadItems(folder, query, view);
        }

        private IEnumerable<Item> LoadItems(Folder folder, ExchangeQuery query, PagedView view)
        {
            // Each folder's paging starts at offset 0.
            view.Offset = 0;
            FindItemsResults<Item> findItemsResults;
            var items = new List<Item>();
            int batchCount = 0;

            // At least one page is always requested, even for an empty folder; the loop continues
            // while the server reports more results and the limit is not reached.
            do
            {
                findItemsResults = _service.FindItems(folder.Id, query.Filter, view);
                
                // The offset advances by the number of items returned, so the next FindItems call
                // fetches the following page.
                view.Offset += findItemsResults.Count();
                // Copied on every page so the property loader reports to whatever callback the
                // folder set last.
                _propertyLoader.ItemsLoadedCallback = ItemsLoadedCallback;

                items.AddRange(_propertyLoader.LoadProperties(findItemsResults, query.Fields));
                batchCount++;

                Logger.Write(LoggingLevel.Debug, "Batch {0} containing {1} items loaded from folder '{2}' which contains a total of {3} items.", batchCount,
                             findItemsResults.Items.Count, folder.DisplayName, findItemsResults.TotalCount);
            } while (findItemsResults.MoreAvailable && !ItemLimitReached(query.ItemLimit, items));

            return items;
        }

        private static IEnumerable<Item> RemoveExcessItems(int itemLimit, List<Item> items)
        {
            if (!ItemLimitReached(itemLimit, items))
            {
                return items;
            }

            // Example: a limit of 30 with 45 items collected returns the first 30, in collection
            // order.
            return items.Take(itemLimit);
        }

        public void LoadProperties(Item item)
        {
            _propertyLoader.LoadProperties(item);
        }
    }
}
