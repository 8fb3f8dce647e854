using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Represents a class that retrieves objects of type SalesOrderQuery from Reckon.
    /// </summary>
    internal class SalesOrderQuery : SalesOrderCommand, IStoredProcedure {

		/// <summary>
		/// Line items are requested so each order comes back with its lines included.
		/// </summary>
		public void Execute(Request request) {
			SalesOrderRequest recordRequest = new SalesOrderRequest(request);
			recordRequest.Set("WarningCodes=500");
			recordRequest.SetIncludeLineItems(true);
			Fetch(request, recordRequest);
		}


		public string GetSchema() {
			string selfPath = "";
			return selfPath;
		}

        /// <summary>
        /// Retrieves sales orders from Reckon based on the specified sales order ID.
        /// </summary>
        /// <param name="request">The current request.</param>
        /// <param name="recordRequest">The request sent to Reckon.</param>
        /// <exception cref="ProviderException">Thrown by the inner provider in the event of an error.</exception>
        private void Fetch(Request request, SalesOrderRequest recordRequest) {
            string id = request.Get("id");
			// An id is required; sales orders cannot be looked up by name here.
			bool hasId = !Utilities.IsNullOrEmpty(id);
            if (!hasId) {
                throw ProviderErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "SalesOrder");
            }
			// Written only after validation passes, so a missing id produces no result block.
			WriteResults(request, "SalesOrderQuery", null);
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
            this.LogResults(request, "SalesOrderQuery", null);
            FinalizeOperation(request, recordRequest);
        }
    }
}
