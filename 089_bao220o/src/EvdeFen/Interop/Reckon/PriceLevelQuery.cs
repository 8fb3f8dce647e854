using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Represents a class that retrieves objects of type PriceLevelQuery from Reckon.
    /// </summary>
    internal class PriceLevelQuery : PriceLevelCommand, IStoredProcedure {

		public void Execute(Request request) {
			PriceLevelRequest recordRequest = new PriceLevelRequest(request);
			recordRequest.Set("WarningCodes=500");
			Fetch(request, recordRequest);
		}


		public string GetSchema() {
			string selfPath = "";
			return selfPath;
		}

        /// <summary>
        /// Retrieves price levels from Reckon based on the specified price level ID or name.
        /// </summary>
        /// <param name="request">The current request.</param>
        /// <param name="recordRequest">The request sent to Reckon.</param>
        /// <exception cref="ProviderException">Thrown by the inner provider in the event of an error.</exception>
        private void Fetch(Request request, PriceLevelRequest recordRequest) {
            string id = request.Get("id");
            string name = request.Get("name");
			bool hasId = !Utilities.IsNullOrEmpty(id);
			bool hasName = !Utilities.IsNullOrEmpty(name);
            // Either an id or a name is enough, although the error message asks only for an ID.
            if (!hasId && !hasName) {
                throw ProviderErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "PriceLevel");
            }
			// Written only after validation passes, so a request with neither value produces no
			// result block.
			WriteResults(request, "PriceLevelQuery", null);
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
            this.LogResults(request, "PriceLevelQuery", null);
            // Unlike the other queries, this one passes an explicit empty message to the finalize
            // step.
            FinalizeOperation(request, recordRequest, "");
        }
    }
}
