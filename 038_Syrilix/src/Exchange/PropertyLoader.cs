/*
 * Fetches the contents of selected properties for a batch of EWS items in one server call and
 * retries the items that failed. The property set combines the requested fields with the item
 * type's mandatory properties, expanded to the EWS definitions each one needs. After each round,
 * the number of items that loaded successfully goes to an optional callback. Failed items are then
 * loaded again with the same property set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Syrilix.Common;
using Syrilix.Diagnostics;

using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Loads property information for an item collection.
    /// Information is retrieved from the corresponding <see cref="ExchangeService" />.
    /// </summary>
    internal class PropertyLoader
    {
        private readonly ExchangeService _service;
        private readonly IExchangeItemTypeDefinition _itemType;

        /// <summary>
        /// Optional progress hook, called once per load round with that round's success count; when
        /// it is null, no progress is reported.
        /// </summary>
        public Action<int> ItemsLoadedCallback { private get; set; }

        public PropertyLoader(ExchangeService service, IExchangeItemTypeDefinition itemType)
        {
            _service = service;
            _itemType = itemType;
        }

        /// <summary>
        /// The service call fills the item in place, so the returned sequence is not needed here.
        /// </summary>
        public void LoadProperties(Item item)
        {
            LoadProperties(new[] { item }, new string[] { });
        }

        public IEnumerable<Item> LoadProperties(IEnumerable<Item> items, IEnumerable<string> fields)
        {
            ErrorHandling.CheckForNull("items", items);

            // Materialised once so the input is not enumerated repeatedly; an empty input returns
            // at once without contacting the server.
            var itemsArray = items.ToArray();
            if (!itemsArray.Any())
                return itemsArray;

            PropertySet propertySet = PropertyLoader.GetPropertySet(_itemType, fields);
            Logger.Write(LoggingLevel.Debug, "Loading property contents for {0} properties of {1} items.", propertySet.Count, itemsArray.Count());

            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            LoadPropertyBatch(itemsArray, propertySet);

            // The {2:#} format rounds the elapsed seconds to a whole number, e.g. 2.6 s is logged
            // as 3.
            Logger.Write(LoggingLevel.Debug, "Finished loading property contents for {0} properties of {1} items in {2:#} sec.", propertySet.Count, itemsArray.Count(), stopwatch.Elapsed.TotalSeconds);
            return itemsArray;
        }

        public static PropertySet GetPropertySet(IExchangeItemTypeDefinition itemTypeDefinition, IEnumerable<string> fields)
        {
            IEnumerable<ExchangePropertyDefinition> selectedProperties = itemTypeDefinition.GetProperties(fields);
            IEnumerable<ExchangePropertyDefinition> mandatoryProperties = itemTypeDefinition.GetProperties(itemTypeDefinition.MandatoryProperties);

            // Requested and mandatory definitions are flattened into their EWS property
            // definitions, and Distinct drops a schema property that two definitions both list.
            return new PropertySet(selectedProperties
                                .Concat(mandatoryProperties)
                                .SelectMany(x => x.PropertiesToLoad)
                                .Distinct());
        }

        private void LoadPropertyBatch(IEnumerable<Item> itemsToLoad, PropertySet propertySet)
        {
            itemsToLoad = itemsToLoad.ToArray();

            var responseToErrorResponses = _service
                .LoadPropertiesForItems(itemsToLoad, propertySet)
                .GetUnsuccessfulResponses()
                .ToArray();

            // Every response that is not an error counts as a success, e.g. 10 items with 3 error
            // responses report 7.
            var successfulItemsCount = itemsToLoad.Count() - responseToErrorResponses.Count();

            ReportSuccessfullyLoadedItems(successfulItemsCount);
            HandleBatchErrors(propertySet, responseToErrorResponses, successfulItemsCount);
        }

        private void ReportSuccessfullyLoadedItems(int count)
        {
            if (ItemsLoadedCallback != null)
                ItemsLoadedCallback(count);
        }

        private void HandleBatchErrors(PropertySet propertySet, GetItemResponse[] unsuccessfulResponses,
                                       int successfulItemsCount)
        {
            var firstResponse = unsuccessfulResponses.FirstOrDefault();
            if (firstResponse == null)
                return;

            if (successfulItemsCount == 0)
                ExchangeServiceUtil.CreateServiceException(firstResponse);

            IEnumerable<Item> failedItems =
                unsuccessfulResponses.Select(errorResponse => errorResponse.Item);
            // Retries only the items behind the error responses, recursing with the same property
            // set; each round reports its own successes through the callback.
            LoadPropertyBatch(failedItems, propertySet);
        }
    }
}
