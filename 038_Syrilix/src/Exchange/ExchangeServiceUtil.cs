/*
 * Reports failed EWS GetItem responses. GetUnsuccessfulResponses keeps only the responses whose
 * result is not Success. CreateServiceException turns one such response into an
 * InvalidOperationException whose message includes its error details and error properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal static class ExchangeServiceUtil
	{
		public static IEnumerable<GetItemResponse> GetUnsuccessfulResponses(IEnumerable<ServiceResponse> responses)
		{
			var errors = new List<GetItemResponse>();
			foreach (var response in responses)
			{
				var getItemResponse = response as GetItemResponse;
				// Any response that is not a GetItemResponse ends the scan with an exception, even
				// when the earlier responses were valid.
				if (getItemResponse == null)
					throw new InvalidOperationException(
						string.Format("Unexpected service-response type '{0}'! Expected was 'GetItemResponse'", response));
				if (getItemResponse.Result == ServiceResult.Success)
					continue;
				errors.Add(getItemResponse);
			}
			return errors;
		}

		/// <summary>
		/// This method never returns normally: it builds the message and throws it.
		/// </summary>
		public static void CreateServiceException(GetItemResponse response)
		{
			string errorDetails = FormatErrorCollection(
				response.ErrorDetails,
				"Details",
				x => string.Format("{0}={1}, ", x.Key, x.Value));
			string propertyInformation = FormatErrorCollection(
				response.ErrorProperties,
				"AvailableProperties",
				x => $"{x}, ");
			throw new InvalidOperationException(
				$"Error loading item '{response.Item.Id}' of type '{response.Item.GetType()}': '{response.ErrorMessage}', ErrorCode: {response.ErrorCode}{errorDetails}{propertyInformation}");
		}

		private static string FormatErrorCollection<TItem>(
			IEnumerable<TItem> collection,
			string collectionName,
			Func<TItem, string> formatItem)
		{
			var items = collection.ToArray();

			string methodResult = string.Empty;
			if (!items.Any())
				return methodResult;
			// For example, details {A=1, B=2} build ", Details: A=1, B=2, ", and the trim leaves
			// ", Details: A=1, B=2". An empty collection returns "" earlier, so no section is
			// added.
			methodResult = items.Aggregate(
				string.Format(", {0}: ", collectionName),
				(current, item) => current + formatItem(item));
			methodResult = methodResult.TrimEnd(',', ' ');
			return methodResult;
		}
	}
}
