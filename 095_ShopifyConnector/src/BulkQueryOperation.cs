using System;
using EvdeFen.Sql;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	internal class BulkQueryOperation : 
			IActionHandler
	{
		private int pageSize;
		private IteratorState iterator;
		private IRequestContext context;

		public void Execute(IRequestContext nlc)
		{
			ConnectionInfo connection = (ConnectionInfo) nlc.Wr("connection");
			context = nlc;
			/* Create a Record Item of the Container type that will represent the structure of the RecordSet columns */
			DataRecord recordItem = nlc.WH();
			StringUtil.Le(nlc.Wr(), recordItem, false);
			
			// bulk is disabled
			if (!StringUtil.xf(connection.GetConnectionProperty("UseBulkApi"), false)) {
				nlc.Cs(new BulkJobRunner(), recordItem);
				return;
			}
			

			pageSize = StringUtil.xq(nlc.Wv("BulkPageSize"), 1000);
			
			/* Get the Persistent Container */
			ResultSet persistentContainer = ColumnInfoHelper.QJ(nlc);

			/* Iterator storage for paging between calls */
			iterator = (IteratorState) persistentContainer.ME("ITERATOR");
			// A stored iterator means this is a later page of a bulk query already started; only
			// fetch more rows if it still has any.
			if (iterator != null)
			{
				if (iterator.J.ra())
					getRecords(persistentContainer);
			}
			else
			{
				QueryContext iDispatch = new QueryContext(nlc);

				// if the client asked for these fields, let's query for them, to throttle our reqs down if needed
				ThrottleRequests(connection, iDispatch.GetStateStore());

				PagedBulkQuery bulkQueryWrapper = new PagedBulkQuery(iDispatch);
				bulkQueryWrapper.d();
				String bulkOperationRequestBody = new BulkQueryRunner(bulkQueryWrapper.GetQueryBuilder().ToString()).Execute(context);

				int timeout=StringUtil.xq(nlc.Wv("Timeout"), 300);

				iterator = new IteratorState();
				iterator.J=nlc.CU(new JsonlDownloader(bulkOperationRequestBody, bulkQueryWrapper), nlc.Wr());
				iterator.J.rp(timeout);
				
				// let s allow multiplying the number of pages for the second req because the resulting criteria might actually span more pages than one.
				iterator.J.rC(pageSize * 5);
				iterator.J.rv(1);

				// Set the iterator back into the persistent container
				persistentContainer.kW("ITERATOR", iterator);
	
				/* Now get the Records for the Iterator */
				getRecords(persistentContainer);
			}
		}

		private void getRecords(ResultSet pPersistentContainer) {
			try {
				int lReturnSize = 0;
				// Reads at most pageSize rows per call, so a page never goes over the requested
				// size.
				while (iterator.J.ra() && lReturnSize < pageSize) {
					iterator.J.rQ(context);
					lReturnSize++;
				}

				// A full page signals another page; the last page may also land exactly on
				// pageSize, which then asks for one more page that comes back empty.
				if (lReturnSize == pageSize) {
					/* There are more rows, set the next page */
					((PageProvider) context.Wr("pageprovider")).gx(StringUtil.j());
				}
			} catch (ApiException) {
				/* Destroy the ITERATOR */
				pPersistentContainer.MH("ITERATOR");
				throw;
			}
		}

		/// <summary>
		/// Sleeps only when the points wanted exceed the points available; a missing state or a -1
		/// in availablePoints or restoreRate means no throttling at all.
		/// </summary>
		public static void ThrottleRequests(EvdeFen.Sql.IDataConnection pConnection, ResultSet stateStore) {
			ThrottleInfo queryCostAndThrottleStatus = (ThrottleInfo) StateStoreHelper.GetState(stateStore, "QueryCostAndThrottleStatus");
			if (queryCostAndThrottleStatus != null // if we need to decide about throttling
                && queryCostAndThrottleStatus.availablePoints != -1 // fields have been provided
                && queryCostAndThrottleStatus.restoreRate != -1d // fields have been provided
            ) {
				if (queryCostAndThrottleStatus.recordedAt != -1L) { // valid operationStartTime
					long currentTime = DateUtil.S().EO();
					// Points restored since recordedAt, in whole seconds times restoreRate. For
					// example 4500 ms elapsed at 50 points per second: 4500/1000 is 4, so 200
					// points are added, and the partial second is dropped.
					int restoredPoints = (int)((currentTime-queryCostAndThrottleStatus.recordedAt)/1000L*queryCostAndThrottleStatus.restoreRate);

					queryCostAndThrottleStatus.availablePoints += restoredPoints;
				}

				// The cost assumed for the next call is MaxPointsPerCall, 50 when unset, capped by
				// requestedCost when that was recorded.
				int maxPoints = StringUtil.xq(pConnection.GetConnectionProperty("MaxPointsPerCall"), 50);

				if (queryCostAndThrottleStatus.requestedCost != -1) {
					maxPoints = Math.Min(queryCostAndThrottleStatus.requestedCost, maxPoints);
				}

				// add delayms iff necessary throttling - that is currentAvailablePoints < nPointsRequired
				if (maxPoints > queryCostAndThrottleStatus.availablePoints) {
					// pointsToRestore/nPointsRestoredPerSecond * 1000
					int ms = (int)((maxPoints - queryCostAndThrottleStatus.availablePoints) / queryCostAndThrottleStatus.restoreRate * 1000d);
					StringUtil.P(new object(), ms);
				}
			}
		}

		public string GetTag(){
			String pOut = null;
			
			return pOut;
		}
		
	}
}
