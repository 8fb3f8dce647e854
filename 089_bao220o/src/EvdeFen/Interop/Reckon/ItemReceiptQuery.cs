using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Represents a class that retrieves objects of type ItemReceiptQuery from Reckon.
    /// </summary>
    internal class ItemReceiptQuery : ItemReceiptCommand, IStoredProcedure {

		/// <summary>
		/// Line items are requested so the receipt comes back with its lines included.
		/// </summary>
		public void Execute(Request request) {
			ItemReceiptRequest recordRequest = new ItemReceiptRequest(request);
			recordRequest.Set("WarningCodes=500");
			recordRequest.SetIncludeLineItems(true);
			Fetch(request, recordRequest);
		}


		public string GetSchema() {
			string selfPath = "";
			return selfPath;
		}

        /// <summary>
        /// Retrieves item receipts from Reckon based on the specified item receipt ID.
        /// </summary>
        /// <param name="request">The current request.</param>
        /// <param name="recordRequest">The request sent to Reckon.</param>
        /// <exception cref="ProviderException">Thrown by the inner provider in the event of an error.</exception>
        private void Fetch(Request request, ItemReceiptRequest recordRequest) {
            string id = request.Get("id");
			// An id is required; receipts cannot be looked up by name here.
			bool hasId = !Utilities.IsNullOrEmpty(id);
            if (!hasId) {
                throw ProviderErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "ItemReceipt");
            }
			// Written only after validation passes, so a missing id produces no result block.
			WriteResults(request, "ItemReceiptQuery", null);
            try {
				Fetch(request, recordRequest, id);
            } catch (Exception ex) {
                throw new ProviderException(ex);
            } finally {
				// Runs even when the lookup throws, so the end marker always pairs with the header
				// written above.
				WriteResultsEnd(request, null, recordRequest.GetResultCount());
            }
            // Logging and finalizing are skipped when the lookup fails, because the wrapped
            // exception leaves the method first.
            this.LogResults(request, "ItemReceiptQuery", null);
            FinalizeOperation(request, recordRequest);
        }
    }
}
