using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Represents a class that retrieves objects of type VendorQuery from Reckon.
    /// </summary>
    internal class VendorQuery : VendorCommand, IStoredProcedure {

		/// <summary>
		/// Builds the outgoing request, sets its warning codes option, then looks the vendor up by
		/// id or by name.
		/// </summary>
		public void Execute(Request request) {
			VendorRequest recordRequest = new VendorRequest(request);
			recordRequest.Set("WarningCodes=500");
            Fetch(request, recordRequest);
		}


		public string GetSchema() {
			string selfPath = "";
			return selfPath;
		}

        /// <summary>
        /// Retrieves vendors from Reckon based on the specified vendor ID or vendor name.
        /// </summary>
        /// <param name="request">The current request.</param>
        /// <param name="recordRequest">The request sent to Reckon.</param>
        /// <exception cref="ProviderException">Thrown by the inner provider in the event of an error.</exception>
        private void Fetch(Request request, VendorRequest recordRequest) {
            string id = request.Get("id");
            string name = request.Get("name");
            bool hasId = !Utilities.IsNullOrEmpty(id);
            bool hasName = !Utilities.IsNullOrEmpty(name);
            // A request with neither an id nor a name is rejected before any result block is
            // written.
            if (!hasId && !hasName) {
                throw ProviderErrors.Create("500", "Either id or name must be provided.");
            }
            WriteResults(request, "VendorQuery", null);
            try {
                hasId = !Utilities.IsNullOrEmpty(id);
                // When both are given the id wins and the name is ignored.
                if (hasId) {
					Fetch(request, recordRequest, id);
				} else {
					FetchByName(request, recordRequest, name);
				}
            } catch (Exception ex) {
                throw new ProviderException(ex);
            } finally {
				// Runs even when the lookup throws, so the end marker always pairs with the header
				// written above.
				WriteResultsEnd(request, null, recordRequest.GetResultCount());
            }
            // Logging and finalizing are skipped when the lookup fails, because the wrapped
            // exception leaves the method first.
            this.LogResults(request, "VendorQuery", null);
            FinalizeOperation(request, recordRequest);
        }
    }
}
