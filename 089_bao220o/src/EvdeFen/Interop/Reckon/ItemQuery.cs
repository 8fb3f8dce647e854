using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Represents a class that retrieves objects of type ItemQuery from Reckon.
    /// </summary>
    internal class ItemQuery : ItemCommand, IStoredProcedure {

		/// <summary>
		/// Builds the outgoing request, sets its warning codes option, then looks the item up by id
		/// or by name.
		/// </summary>
		public void Execute(Request request) {
			ItemRequest recordRequest = new ItemRequest(request);
			recordRequest.Set("WarningCodes=500");
            Fetch(request, recordRequest);
		}


		public string GetSchema() {
			string selfPath = "";
			return selfPath;
		}

        /// <summary>
        /// Retrieves items from Reckon based on the specified item ID or item name.
        /// </summary>
        /// <param name="request">The current request.</param>
        /// <param name="recordRequest">The request sent to Reckon.</param>
        /// <exception cref="ProviderException">Thrown by the inner provider in the event of an error.</exception>
        private void Fetch(Request request, ItemRequest recordRequest) {
            string id = request.Get("id");
            string name = request.Get("name");
            bool hasId = !Utilities.IsNullOrEmpty(id);
            bool hasName = !Utilities.IsNullOrEmpty(name);
            if (!hasId && !hasName) {
                throw ProviderErrors.Create("500", "Either id or name must be provided.");
            }
            // The result header is written only after validation passes, so a request with neither
            // id nor name produces no result block at all.
            WriteResults(request, "ItemQuery", null);
            try {
                hasId = !Utilities.IsNullOrEmpty(id);
                // When both id and name are given, the id wins and the name is ignored.
                if (hasId) {
					Fetch(request, recordRequest, id);
				} else {
					FetchByName(request, recordRequest, name);
				}
            } catch (Exception ex) {
                throw new ProviderException(ex);
            } finally {
				// Runs even when the lookup throws, so every header written above gets a matching
				// end marker with the count fetched so far.
				WriteResultsEnd(request, null, recordRequest.GetResultCount());
            }
            // Logging and finalizing are skipped when the lookup fails, because the wrapped
            // exception leaves the method first.
            this.LogResults(request, "ItemQuery", null);
            FinalizeOperation(request, recordRequest);
        }
    }
}
