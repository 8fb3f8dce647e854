using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Represents a class that retrieves objects of type ReceivePaymentQuery from Reckon.
    /// </summary>
    internal class ReceivePaymentQuery : ReceivePaymentCommand, IStoredProcedure {

		/// <summary>
		/// Builds the outgoing request, sets its warning codes option, then fetches by id.
		/// </summary>
		public void Execute(Request request) {
			ReceivePaymentRequest recordRequest = new ReceivePaymentRequest(request);
			recordRequest.Set("WarningCodes=500");
			Fetch(request, recordRequest);
		}


		public string GetSchema() {
			string selfPath = "";
			return selfPath;
		}

        /// <summary>
        /// Retrieves receive payments from Reckon based on the specified receive payments ID.
        /// </summary>
        /// <param name="request">The current request.</param>
        /// <param name="recordRequest">The request sent to Reckon.</param>
        /// <exception cref="ProviderException">Thrown by the inner provider in the event of an error.</exception>
        private void Fetch(Request request, ReceivePaymentRequest recordRequest) {
            string id = request.Get("id");
			// An id is required; payments cannot be looked up by name here.
			bool hasId = !Utilities.IsNullOrEmpty(id);
            if (!hasId) {
                throw ProviderErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "ReceivePayment");
            }
			// Written only after validation passes, so a missing id produces no result block.
			WriteResults(request, "ReceivePaymentQuery", null);
            try {
				Fetch(request, recordRequest, id);
            } catch (Exception ex) {
                throw new ProviderException(ex);
            } finally {
				// Runs even when the lookup throws, so the end marker always pairs with the header
				// written above.
				WriteResultsEnd(request, null, recordRequest.GetResultCount());
            }
            this.LogResults(request, "ReceivePaymentQuery", null);
            // Finalization passes a success message, and it is reached only when the lookup did
            // not throw.
            FinalizeOperation(request, recordRequest, "Get ReceivePayment Success.");
        }
    }
}
