/*
 * Helpers that sort Exchange GetItem responses and turn a failed one into an exception carrying
 * its message, error code, error details and properties. PropertyLoader uses them to detect and
 * report items that failed to load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal static class ExchangeServiceUtil
    {
        /// <summary>
        /// Returns the failed responses in their input order and throws if any response is not a
        /// GetItemResponse, because callers depend on its Item property.
        /// </summary>
        public static IEnumerable<GetItemResponse> GetUnsuccessfulResponses(IEnumerable<ServiceResponse> responses)
        {
            var result = new List<GetItemResponse>();

            foreach (var response in responses)
            {
                var getItemResponse = response as GetItemResponse;
                if (getItemResponse == null)
                {
                    throw new InvalidOperationException(string.Format("Unexpected service-response type '{0}'! Expected was 'GetItemResponse'", response));
                }
                if (getItemResponse.Result != ServiceResult.Success)
                {
                    result.Add(getItemResponse);
                }
            }

            return result;
        }

        /// <summary>
        /// Despite its name, this never returns a value: it always throws an
        /// InvalidOperationException built from the response.
        /// </summary>
        public static void CreateServiceException(GetItemResponse response)
        {

            var propertyDetails = FormatErrorCollection(response.ErrorDetails, "Details", x => string.Format("{0}={1}, ", x.Key, x.Value));

            var availableProperties = FormatErrorCollection(response.ErrorProperties, "AvailableProperties", x => string.Format("{0}, ", x));

            throw new InvalidOperationException(string.Format("Error loading item '{0}' of type '{1}': '{2}', ErrorCode: {3}{4}{5}", response.Item.Id, response.Item.GetType(), response.ErrorMessage, response.ErrorCode, propertyDetails, availableProperties));
        }

        /// <summary>
        /// Returns an empty string for an empty collection. Otherwise it gives a labelled,
        /// comma-separated list. For details {A=1, B=2}, the seed ", Details: " becomes ", Details:
        /// A=1, B=2, " and TrimEnd turns it into ", Details: A=1, B=2".
        /// </summary>
        private static string FormatErrorCollection<TItem>(IEnumerable<TItem> collection, string collectionName, Func<TItem, string> formatItem)
        {
            var items = collection.ToArray();
            string result = string.Empty;

            if (!items.Any())
            {
                return result;
            }

            result = items.Aggregate(string.Format(", {0}: ", collectionName), (current, item) => current + formatItem(item));

            result = result.TrimEnd(',', ' ');

            return result;
        }
    }
}
