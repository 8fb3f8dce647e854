/*
 * Represents one Exchange folder together with the item-type definition that decides how its items
 * are created, filtered and wrapped. Reading and creating items goes through a shared
 * ExchangeItemLoader, and each result is returned as an ExchangeItem that carries the same
 * definition and loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Exchange
{
    public class ExchangeFolder
    {
        private readonly ExchangeItemLoader _exchangeItemLoader;
        private readonly Microsoft.Exchange.WebServices.Data.Folder _folder;
        private readonly IExchangeItemTypeDefinition _itemTypeDefinition;

        internal ExchangeFolder(ExchangeItemLoader exchangeItemLoader, Microsoft.Exchange.WebServices.Data.Folder folder, IExchangeItemTypeDefinition itemTypeDefinition)
        {
            _exchangeItemLoader = exchangeItemLoader;
            _folder = folder;
            _itemTypeDefinition = itemTypeDefinition;
        }

        public ItemType ItemType
        {
            get { return _itemTypeDefinition.ItemType; }
        }

        public IExchangeItem CreateItem(IEnumerable<string> fields)
        {
            Logger.Write(LoggingLevel.Call, "Creating new item of type '{0}' in folder '{1}'", _itemTypeDefinition, _folder.DisplayName);
 
            // The new item is first saved into this folder, then the requested fields are loaded
            // onto that saved item, and the result is what gets wrapped.
            var item = _itemTypeDefinition.CreateNew();
            _itemTypeDefinition.Save(_folder.Id, item);
            _exchangeItemLoader.LoadProperties(item, fields);

            Logger.Write(LoggingLevel.Call, "New item of type '{0}' in folder '{1}' successfully created.", _itemTypeDefinition, _folder.DisplayName);
            return new ExchangeItem(item, _itemTypeDefinition, _exchangeItemLoader);
        }

        public IExchangeItem GetItem(string id, IEnumerable<string> propertyNames)
        {
            return new ExchangeItem(_exchangeItemLoader.GetItem(id, _itemTypeDefinition, propertyNames), _itemTypeDefinition, _exchangeItemLoader);
        }

        public IEnumerable<IExchangePropertyDefinition> GetPropertyDefinitions(IEnumerable<string> propertyNames)
        {
            // Only definitions flagged IsPublic are returned; the type's other properties stay
            // hidden from callers.
            return _itemTypeDefinition.GetProperties(propertyNames).Where(x => x.IsPublic).Cast<IExchangePropertyDefinition>();
        }

        public IEnumerable<IExchangeItem> GetItems(ExchangeQuery query)
        {
            // Passes a no-op callback, so a callback left on the shared loader by an earlier call
            // is replaced.
            return GetItems(query, x => { });
        }

        public IEnumerable<IExchangeItem> GetItems(ExchangeQuery query, Action<int> progressCallback)
        {
            Logger.Write(LoggingLevel.Call, "Reading items from folder '{0}'{1}{2}. Fields to load: '{3}'.", _folder.DisplayName, 
                string.IsNullOrEmpty(query.Filter)?"":string.Format(" with query '{0}'", query), query.IsRecursive?" recursively":string.Empty,
                query.Fields.Any()?query.Fields.ToHumanReadable():"*");

            // The callback is stored on the loader rather than passed per call, so it stays set
            // until the next GetItems replaces it.
            _exchangeItemLoader.ItemsLoadedCallback = progressCallback;

            // ToArray loads every match before logging, so the logged count includes items that
            // the type filter below then drops.
            var result = _exchangeItemLoader.FindItems(_folder, query).ToArray();

            Logger.Write(LoggingLevel.Result, "Successfully read {0} items from folder '{1}'{2}.", result.Length, _folder.DisplayName, 
                string.IsNullOrEmpty(query.Filter)?"":string.Format(" with query '{0}'", query));

            // Items the definition does not recognise as its type are skipped; wrapping is lazy
            // and runs again on each enumeration.
            return result
                .Where(x => _itemTypeDefinition.IsOfType(x))
                .Select(x => new ExchangeItem(x, _itemTypeDefinition, _exchangeItemLoader));
        }
    }
}
