using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Represents a class that retrieves objects of type StatementChargeQuery from Reckon.
    /// </summary>
    internal class StatementChargeQuery : StatementChargeCommand, IStoredProcedure {

		/// <summary>
		/// Builds the outgoing request, sets its warning codes option, then fetches by id.
		/// </summary>
		public void Execute(Request request) {
			StatementChargeRequest recordRequest = new StatementChargeRequest(request);
			recordRequest.Set("WarningCodes=500");
			Fetch(request, recordRequest);
		}


		public string GetSchema() {
			string selfPath = "";
			return selfPath;
		}

        /// <summary>
        /// Retrieves statement charges from Reckon based on the specified statement charge ID.
        /// </summary>
        /// <param name="request">The current request.</param>
        /// <param name="recordRequest">The request sent to Reckon.</param>
        /// <exception cref="ProviderException">Thrown by the inner provider in the event of an error.</exception>
        private void Fetch(Request request, StatementChargeRequest recordRequest) {
            string id = request.Get("id");
			// An id is required; statement charges cannot be looked up by name here.
			bool hasId = !Utilities.IsNullOrEmpty(id);
            if (!hasId) {
                throw ProviderErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "StatementCharge");
            }
			// The result block is labelled "ChargeQuery", not the class name, and the logging call
			// below uses the same label.
			WriteResults(request, "ChargeQuery", null);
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
            this.LogResults(request, "ChargeQuery", null);
            FinalizeOperation(request, recordRequest);
        }
    }
}
