/*
 * Describes one kind of Exchange item for the managed EWS API: the properties it offers and
 * requires, how to create, recognise, save to a folder or update its items, and how to read values
 * and dirty state.
 */
using System.Collections.Generic;

using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    interface IExchangeItemTypeDefinition
    {
        IEnumerable<ExchangePropertyDefinition> AvailableProperties { get; }
        IEnumerable<string> MandatoryProperties { get; }
        ItemType ItemType { get; }

        void SetPropertyValue(ExchangeItem item, string name, object value);
        object GetPropertyValue(ExchangeItem item, string name);

        Item CreateNew();
        IEnumerable<ExchangePropertyDefinition> GetProperties(IEnumerable<string> propertyNames);
        bool IsOfType(Item item);
        void Save(FolderId folderId, Item item);
        void Update(Item item);
        bool IsPropertyDirty(ExchangeItem exchangeItem, string propertyName);
    }
}
