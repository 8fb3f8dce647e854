/*
 * Collects items breadth-first from a folder and, for recursive queries, its subfolders, stopping
 * once an item limit is reached. FindItems keeps a queue of folders. Each round takes one folder
 * from the queue, adds its children through the folder finder when recursion is on, and appends
 * that folder's items. LoadItems pages through a folder, fetching IDs only, and hands each batch
 * to PropertyLoader for the requested fields. The limit is checked between folders and between
 * batches, so the total can overshoot, and RemoveExcessItems trims it at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Exchange
{
	/// <summary>
	/// Loads items and their properties from exchange server.
	/// </summary>
	internal class ExchangeItemLoader
	{
		private readonly ExchangeAccess _service;
		private readonly ExchangeFolderFinder _exchangeFolderFinder;
		private readonly PropertyLoader _propertyLoader;

		public ExchangeItemLoader(ExchangeAccess service,
			ExchangeFolderFinder exchangeFolderFinder,
			PropertyLoader propertyLoader)
		{
			_service = service;
			_exchangeFolderFinder = exchangeFolderFinder;
			_propertyLoader = propertyLoader;
		}

		/// <summary>
		/// Write-only; it is handed to the property loader before each batch, so a callback set
		/// after construction still takes effect.
		/// </summary>
		public Action<int> ItemsLoadedCallback { private get; set; }

		public Item GetItem(string id, IExchangeItemTypeDefinition itemTypeDefinition, IEnumerable<string> propertyNames)
		{
			ErrorHandling.CheckForNull("propertyNames", propertyNames);
			ErrorHandling.CheckForNull("itemTypeDefinition", itemTypeDefinition);
			ErrorHandling.CheckForNull("id", id);
			var propertySet = PropertyLoader.GetPropertySet(itemTypeDefinition, propertyNames);
			return _service.BindItem(id, propertySet);
		}

		public IEnumerable<Item> FindItems(Folder folder, ExchangeQuery query)
		{
			// An AQS filter needs Exchange2010 or later; a null or empty filter is allowed on any
			// version.
			CheckAqsSupport(_service.RequestedServerVersion, query.Filter);
			var items = new List<Item>();
			var folders = new Queue<Folder>();
			folders.Enqueue(folder);

			while (folders.Any() && !ItemLimitReached(query.ItemLimit, items))
			{
				CollectItems(query, folders, items);
			}

			// Example: with a limit of 150, folder A yields 100 items and folder B a page of 150,
			// giving 250 in total, which is cut to the first 150.
			return RemoveExcessItems(query.ItemLimit, items);
		}

		public void LoadProperties(Item item, IEnumerable<string> fields)
		{
			_propertyLoader.LoadProperties(item, fields);
		}

		private static void CheckAqsSupport(ExchangeVersion serviceVersion, string filter)
		{
			if (string.IsNullOrEmpty(filter) || (int)serviceVersion >= (int)ExchangeVersion.Exchange2010)
			{
				return;
			}
			throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.QueryUnsupportedErrorMessage, filter, serviceVersion));
		}

		private static bool ItemLimitReached(int itemLimit, System.Collections.ICollection items)
		{
			// An ItemLimit of zero or less means no limit.
			return itemLimit > 0 && (items.Count >= itemLimit);
		}

		private void CollectItems(
			ExchangeQuery query,
			Queue<Folder> folders,
			List<Item> items)
		{
			Folder currentFolder = folders.Dequeue();
			if (query.IsRecursive)
			{
				foreach (var folder in _exchangeFolderFinder.GetChildFolders(currentFolder))
				{
					folders.Enqueue(folder);
				}
			}
			items.AddRange(GetFolderItems(currentFolder, query));
		}

		private IEnumerable<Item> GetFolderItems(Folder folder, ExchangeQuery query)
		{
			var pageSize = query.PageSize;
			if (query.ItemLimit > 0)
			{
				// Example: PageSize 1000 with ItemLimit 50 requests pages of 50.
				pageSize = Math.Min(query.PageSize, query.ItemLimit);
			}
			// IdOnly keeps the search response small; PropertyLoader loads the actual properties
			// afterwards.
			var view = new ItemView(pageSize, 0, OffsetBasePoint.Beginning) {PropertySet = PropertySet.IdOnly};
			return LoadItems(folder, query, view);
		}

		private IEnumerable<Item> LoadItems(Folder folder, ExchangeQuery query, PagedView view)
		{
			// Reset view offset to enable proper query continuation after multiple calls
			view.Offset = 0;
			FindItemsResults<Item> fetchedItems;
			var allItems = new List<Item>();
			int batch = 0;
			do
			{
				fetchedItems = _service.FindItems(folder.Id, query.Filter, view);
				// Advancing by the number received makes the next call continue right after this
				// batch.
				view.Offset += fetchedItems.Count();

				// Load all mandatory and requested properties for the current batch of item IDs
				_propertyLoader.ItemsLoadedCallback = ItemsLoadedCallback;
				allItems.AddRange(_propertyLoader.LoadProperties(fetchedItems, query.Fields));

				batch++;
				Logger.Write(LoggingLevel.Debug, "Batch {0} containing {1} items loaded from folder '{2}' which contains a total of {3} items.", batch, fetchedItems.Items.Count, folder.DisplayName, fetchedItems.TotalCount);
			} while (fetchedItems.MoreAvailable && !ItemLimitReached(query.ItemLimit, allItems));
			return allItems;
		}

		private static IEnumerable<Item> RemoveExcessItems(int itemLimit, List<Item> items)
		{
			if (!ItemLimitReached(itemLimit, items))
			{
				return items;
			}
			// Take is lazy, so the trimmed sequence is produced when the caller enumerates it.
			return items.Take(itemLimit);
		}
	}
}
