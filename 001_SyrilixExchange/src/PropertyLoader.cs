/*
 * Loads chosen fields for a set of items from Exchange in one request and retries the items that
 * failed. The property set joins the requested fields with the item type's mandatory fields,
 * expanded into their Exchange schema properties with duplicates removed. After each round, the
 * number of items loaded is passed to an optional callback. Items that failed are retried for as
 * long as at least one item succeeded in the previous round.
 */
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Diagnostics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Exchange
{
    internal class PropertyLoader
    {
        private readonly ExchangeAccess _service;
        private readonly IExchangeItemTypeDefinition _itemType;

        public PropertyLoader(ExchangeAccess service, IExchangeItemTypeDefinition itemType)
        {
            _service = service;
            _itemType = itemType;
        }

        /// <summary>
        /// Optional. It may be called several times per load, once per retry round, each time with
        /// that round's success count.
        /// </summary>
        public Action<int> ItemsLoadedCallback
        {
            private get;
            set;
        }

        public IEnumerable<Item> LoadProperties(Item item, IEnumerable<string> fields)
        {
            return LoadProperties(new[] { item }, fields);
        }

        public IEnumerable<Item> LoadProperties(IEnumerable<Item> items, IEnumerable<string> fields)
        {
            ErrorHandling.CheckForNull("items", items);

            var itemArray = items.ToArray();

            // An empty input returns at once, without a server call or a log entry.
            if (!itemArray.Any())
            {
                return itemArray;
            }

            var propertySet = GetPropertySet(_itemType, fields);

            Logger.Write(LoggingLevel.Verbose, "Loading property contents for {0} properties of {1} items.", propertySet.Count, itemArray.Count());
            Stopwatch loadWatch = Stopwatch.StartNew();
            LoadPropertyBatch(itemArray, propertySet);
            Logger.Write(LoggingLevel.Verbose, "Finished loading property contents for {0} properties of {1} items in {2:#} sec.", propertySet.Count, itemArray.Count(), loadWatch.Elapsed.TotalSeconds);

            return itemArray;
        }

        public static PropertySet GetPropertySet(IExchangeItemTypeDefinition itemTypeDefinition, IEnumerable<string> fields)
        {
            var definitions = itemTypeDefinition.GetProperties(fields);

            IEnumerable<ExchangePropertyDefinition> mandatoryDefinitions = Array.Empty<ExchangePropertyDefinition>();

            if (itemTypeDefinition.MandatoryProperties.Any())
            {
                mandatoryDefinitions = itemTypeDefinition.GetProperties(itemTypeDefinition.MandatoryProperties);
            }

            var propertySet = new PropertySet(
                definitions.Concat(mandatoryDefinitions)
                .SelectMany(x => x.PropertiesToLoad)
                .Distinct().ToArray());

            return propertySet;
        }

        /// <summary>
        /// Each round either throws or retries a strictly smaller set of failed items, so the
        /// recursion ends. Example: 10 items with 3 failures report 7 and retry those 3. If all 3
        /// fail again, the count is 0 and the first failure is thrown.
        /// </summary>
        private void LoadPropertyBatch(IEnumerable<Item> itemsToLoad, PropertySet propertySet)
        {
            itemsToLoad = itemsToLoad.ToArray();

            var unsuccessfulResponses = ExchangeServiceUtil.GetUnsuccessfulResponses(_service.LoadPropertiesForItems(itemsToLoad, propertySet)).ToArray();

            var successfulItemsCount = itemsToLoad.Count() - unsuccessfulResponses.Count();

            ReportSuccessfullyLoadedItems(successfulItemsCount);

            HandleBatchErrors(propertySet, unsuccessfulResponses, successfulItemsCount);
        }

        private void ReportSuccessfullyLoadedItems(int count)
        {
            if (ItemsLoadedCallback != null)
            {
                ItemsLoadedCallback(count);
            }
        }

        private void HandleBatchErrors(PropertySet propertySet,
            GetItemResponse[] unsuccessfulResponses, int successfulItemsCount)
        {
            var singleErrorResponse = unsuccessfulResponses.FirstOrDefault();

            if (singleErrorResponse == null)
            {
                return;
            }

            // CreateServiceException always throws, so a round in which nothing loaded ends here
            // and is not retried.
            if (successfulItemsCount == 0)
            {
                ExchangeServiceUtil.CreateServiceException(singleErrorResponse);
            }

            var errorItens = unsuccessfulResponses.Select(errorResponse => errorResponse.Item);

            LoadPropertyBatch(errorItens, propertySet);
        }
    }
}
