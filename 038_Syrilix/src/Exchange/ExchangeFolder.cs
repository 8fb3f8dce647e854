/*
 * Wraps one bound Exchange folder together with the item-type definition chosen for it and the
 * loader that fetches its items, and hands items out as ExchangeItem wrappers. Creating an item
 * builds a new instance from the type definition, saves it into this folder, then reloads its
 * properties through the loader. Reading items first sets the loader's shared progress callback,
 * then runs the query through the loader and keeps only the results that the type definition
 * accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class ExchangeFolder
    {
        private readonly ExchangeItemLoader _exchangeItemLoader;
        private readonly Folder _folder;
        private readonly IExchangeItemTypeDefinition _itemTypeDefinition;

        internal ExchangeFolder(ExchangeItemLoader exchangeItemLoader, Folder folder,
                                IExchangeItemTypeDefinition itemTypeDefinition)
        {
            _exchangeItemLoader = exchangeItemLoader;
            _folder = folder;
            _itemTypeDefinition = itemTypeDefinition;
        }

        public ItemType ItemType
        {
            get
            {
                return _itemTypeDefinition.ItemType;
            }
        }

        public IExchangeItem CreateItem()
        {
            Logger.Write(LoggingLevel.Verbose, "Creating new item of type '{0}' in folder '{1}'", _itemTypeDefinition, _folder.DisplayName);
            var item = _itemTypeDefinition.CreateNew();
            _itemTypeDefinition.Save(_folder.Id, item);

            // The item is reloaded through the loader only after Save, and the wrapper is built
            // over that same instance.
            _exchangeItemLoader.LoadProperties(item);
            Logger.Write(LoggingLevel.Verbose, "New item of type '{0}' in folder '{1}' successfully created.", _itemTypeDefinition, _folder.DisplayName);

            return new ExchangeItem(item, _itemTypeDefinition, _exchangeItemLoader);
        }

        public IExchangeItem GetItem(string id, IEnumerable<string> propertyNames)
        {
            return new ExchangeItem(_exchangeItemLoader.GetItem(id, _itemTypeDefinition, propertyNames), _itemTypeDefinition, _exchangeItemLoader);
        }

        public IEnumerable<IExchangePropertyDefinition> GetPropertyDefinitions(IEnumerable<string> propertyNames)
        {
            // Definitions whose IsPublic flag is false are dropped before the cast.
            return _itemTypeDefinition.GetProperties(propertyNames).Where(x => x.IsPublic).Cast<IExchangePropertyDefinition>();
        }

        public IEnumerable<IExchangeItem> GetItems(ExchangeQuery query)
        {
            // A no-op callback is passed so the loader's shared callback is overwritten instead of
            // keeping one from an earlier call.
            return GetItems(query, x => {});
        }

        public IEnumerable<IExchangeItem> GetItems(ExchangeQuery query, Action<int> progressCallback)
        {
            Syrilix.Diagnostics.Logger.Write(LoggingLevel.Verbose, "Reading items from folder '{0}'{1}{2}. Fields to load: '{3}'.", _folder.DisplayName, string.IsNullOrEmpty(query.Filter) ? "" : $" with query '{query}'", query.IsRecursive ? " recursively" : string.Empty, query.Fields.Any() ? query.Fields.ToHumanReadable() : "*");

            // This callback is stored on the loader instance shared by every item of this folder,
            // so the next GetItems call replaces it.
            _exchangeItemLoader.ItemsLoadedCallback = progressCallback;
            // ToArray runs the whole search here, so the logged count is exact; it still includes
            // items that IsOfType drops below.
            var items = _exchangeItemLoader.FindItems(_folder, query).ToArray();
            Syrilix.Diagnostics.Logger.Write(LoggingLevel.Info, "Successfully read {0} items from folder '{1}'{2}.", items.Length, _folder.DisplayName, string.IsNullOrEmpty(query.Filter) ? "" : $" with query '{query}'");
            // Select is lazy, so each enumeration of the result builds fresh ExchangeItem wrappers
            // over the same array.
            return items.Where(x => _itemTypeDefinition.IsOfType(x)).Select(x => new ExchangeItem(x, _itemTypeDefinition, _exchangeItemLoader));
        }
    }
}
