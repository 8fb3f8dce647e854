using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Represents a class that retrieves objects of type TimeTrackingQuery from Reckon.
    /// </summary>
    internal class TimeTrackingQuery : TimeTrackingCommand, IStoredProcedure {

		/// <summary>
		/// Builds the outgoing request, sets its warning codes option, then fetches by id.
		/// </summary>
		public void Execute(Request request) {
			TimeTrackingRequest recordRequest = new TimeTrackingRequest(request);
			recordRequest.Set("WarningCodes=500");
			Fetch(request, recordRequest);
		}


		public string GetSchema() {
			string selfPath = "";
			return selfPath;
		}

        /// <summary>
        /// Retrieves time trackings from Reckon based on the specified time tracking ID.
        /// </summary>
        /// <param name="request">The current request.</param>
        /// <param name="recordRequest">The request sent to Reckon.</param>
        /// <exception cref="ProviderException">Thrown by the inner provider in the event of an error.</exception>
        private void Fetch(Request request, TimeTrackingRequest recordRequest) {
            string id = request.Get("id");
			// An id is required; time entries cannot be looked up by name here.
			bool hasId = !Utilities.IsNullOrEmpty(id);
            if (!hasId) {
                throw ProviderErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "TimeTracking");
            }
			// Written only after validation passes, so a missing id produces no result block.
			WriteResults(request, "TimeTrackingQuery", null);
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
            this.LogResults(request, "TimeTrackingQuery", null);
            FinalizeOperation(request, recordRequest);
        }
    }
}
