/*
 * Queues loadable and updateable items and sends them to a SharePoint client context as CSOM
 * batches, retrying network errors and 429 or 503 responses. ExecuteQuery copies the registered
 * items into an ItemBatch and sends it. It then reloads the updated items in a second request and
 * notifies the updates that succeeded, clearing the registrations even when sending fails. When
 * the server reports a request-size error or a version conflict, the maximum batch size is halved,
 * and oversized batches are then split recursively. Write items whose request fails transiently
 * are not resent: they are marked failed and only the loads are retried.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.SharePoint.Client;
using Syrilix.Common;
using WebException = System.Net.WebException;
using Thread = System.Threading.Thread;
using WebExceptionStatus = System.Net.WebExceptionStatus;
using HttpWebResponse = System.Net.HttpWebResponse;
using Logger = Syrilix.Diagnostics.Logger;
using LogSource = Syrilix.Diagnostics.LoggingLevel;

namespace Syrilix.SharePoint {
	internal class QueryExecutor {
        private const string VERSION_CONFLICT_ERROR_TYPE_NAME = "Microsoft.SharePoint.Client.VersionConflictException";
		private readonly IClientContext _context;
	    private readonly ExceptionFilter _exceptionFilter;
	    private readonly Action _beforeExecute;
	    private readonly Action _afterExecute;

	    public QueryExecutor(IClientContext context)
            : this(context, () => {}, () => {})
        {
        }

        private readonly IList<ILoadable> _loadables = new List<ILoadable>();
		private readonly IList<IUpdateable> _updateables = new List<IUpdateable>();
		/// <summary>
		/// Updateables marked failed during a retry; they are skipped when commits are announced
		/// and cleared after each ExecuteQuery.
		/// </summary>
		private readonly HashSet<IUpdateable> _failedUpdateables = new HashSet<IUpdateable>();
		/// <summary>
		/// Starts unbounded and is only ever lowered by HandleRequestSizeError, so a reduction
		/// carries over to every later batch on this instance.
		/// </summary>
		private Int32 _maximumBatchSize = Int32.MaxValue;

		/// <summary>
		/// Counts the first send too: with 3, the retry method starts at 2 and rethrows once it
		/// reaches 0, giving three sends in total.
		/// </summary>
		public Int32 MaximumRetryAttempts { get; set; } = 3;
		/// <summary>
		/// Milliseconds passed to Thread.Sleep before a non-throttling retry.
		/// </summary>
		public Int32 RetryWaitingPeriod { get; set; } = 3000;

		public QueryExecutor(IClientContext context, Action beforeExecute, Action afterExecute) {
			_context = context;
		    _exceptionFilter = new ExceptionFilter();
		    _exceptionFilter.AddNetworkExceptions();
		    // 429 is compared as a raw number, so the check does not depend on a named
		    // HttpStatusCode member.
		    _exceptionFilter.AddException<WebException>
		        (x => (x.Response as HttpWebResponse)?.StatusCode == (System.Net.HttpStatusCode) 429);
		    _exceptionFilter.AddException<WebException>
		        (x => (x.Response as HttpWebResponse)?.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable);
		    _beforeExecute = beforeExecute;
		    _afterExecute = afterExecute;
		}

		public void RegisterForUpdate(IUpdateable updateable) {
			// Duplicates are dropped by an equality lookup in the list, so each item is sent once
			// per batch.
			if (_updateables.Contains(updateable))
				return;

			Logger.Write(LogSource.Verbose, String.Format("Registering item '{0}' for update in CSOM-context.", updateable));
			_updateables.Add(updateable);
		}

		public void RegisterForLoad(ILoadable loadable) {
			if (_loadables.Contains(loadable))
				return;

			Logger.Write(LogSource.Verbose, String.Format("Registering item '{0}' for load into CSOM-context.", loadable));
			
			_loadables.Add(loadable);
		}

		public void ExecuteQuery() {
			// With nothing queued, neither callback runs.
			if (!_updateables.Any() && !_loadables.Any() && !_context.HasPending)
				return;

		    _beforeExecute();

            var itemBatch = new ItemBatch(_loadables.ToArray(), _updateables.ToArray());

		    try
		    {
		        ExecuteQueryInternal(itemBatch);

		        // Updated items that are also loadable are read back in a second request, except
		        // SharePointListItems that recorded a CommitError.
		        var loadablesToLoad = itemBatch.ItemsToUpdate.OfType<ILoadable>()
		            .Where(x =>
		            {
		                var item = x as SharePointListItem;
		                return item == null || item.CommitError == null;
		            })
		            .Select(x => x).ToArray();

		        if (loadablesToLoad.Any())
		            ExecuteQueryInternal(new ItemBatch(loadablesToLoad, new IUpdateable[0]));

		        foreach (var updateable in itemBatch.ItemsToUpdate.Where(x => !_failedUpdateables.Contains(x)))
		            updateable.OnUpdateCommitted();
            }
		    finally
		    {
		        // Clearing in finally stops a failed run from resending stale items, but
		        // _afterExecute runs only after success.
		        _loadables.Clear();
		        _updateables.Clear();
		        _failedUpdateables.Clear();
		    }

		    _afterExecute();
        }

		/// <summary>
		/// Sends one load straight away, bypassing the registration lists and both callbacks.
		/// </summary>
		public void LoadSingleItem(ILoadable loadable)
		{
		    var batch = new ItemBatch(new [] { loadable }, new IUpdateable[0]);
		    ExecuteQueryInternal(batch);
		}

		private void ExecuteQueryInternal(ItemBatch batch)
		{
		    try
		    {
		        ExecuteBatch(_context, batch);
		    }
		    catch (Exception ex)
		    {
		        // Any failure, including one after splitting, reports OnUpdateFailed to every
		        // update in this batch before rethrowing.
		        foreach (var item in batch.ItemsToUpdate)
		            item.OnUpdateFailed(ex);

		        throw;
		    }
		}

		private void ExecuteBatch(IClientContext context, ItemBatch batch) {
			if (batch.Count > _maximumBatchSize) {
				ExecuteQueryOnSplitBatches(context, batch);
				return;
			}

			try {
				ExecuteQueryWithRetry(context, batch);
			} catch (ServerException ex) {
				if (IsRequestSizeError(ex))
					HandleRequestSizeError(context, batch, ex);
				else
					throw;
			}
		}

		private void ExecuteQueryOnSplitBatches(IClientContext context, ItemBatch batch) {
			Logger.Write(LogSource.Verbose, string.Format("The current CSOM-batch contains {0} items while the current maximum size is {1}. Batch will be split.", batch.Count, _maximumBatchSize));
			var splitbatches = batch.Split(_maximumBatchSize);
			foreach (var currentBatch in splitbatches) {
				// Each sub-batch is recovered before it is sent, and ExecuteBatch may split it
				// again if the limit drops further.
				currentBatch.Recover();
				ExecuteBatch(context, currentBatch);
			}
		}

		private void ExecuteQueryWithRetry(IClientContext context, ItemBatch batch) {
			ExecuteQueryWithRetry(context, batch, MaximumRetryAttempts - 1);
		}

		private void ExecuteQueryWithRetry(IClientContext context, ItemBatch batch, Int32 attempts) {
			// The batch is loaded into the request on every attempt, because each retry builds a
			// fresh request.
			batch.LoadIntoRequest();
			try {
				var stopwatch = Stopwatch.StartNew();
				Logger.Write(LogSource.Verbose, "Executing CSOM-request...");
				context.ExecuteQuery();
				Logger.Write(LogSource.Verbose, $"CSOM-request completed in {stopwatch.ElapsedMilliseconds}ms.");
			} catch (Exception ex) {
				// Errors outside the filter, or a last attempt, propagate unchanged.
				if (!_exceptionFilter.IsMatch(ex) || attempts == 0)
					throw;

				Logger.Write(LogSource.Information, string.Format("Transient error occurred sending CSOM batch of {0} items: {1}", batch.Count, ex.Message));

				var webEx = ex as WebException;

				// Throttled responses are the only case where the whole batch, writes included, is
				// sent again after the context's wait.
				if (webEx != null
					&& webEx.Response.IsThrottled()) {
					context.WaitUntilOverloadResolved(webEx.Response);
					batch.Recover();
					Logger.Write(LogSource.Warning, string.Format("Retrying to send CSOM batch of {0} items after overload (throttling).", batch.Count));
					ExecuteQueryWithRetry(context, batch, attempts - 1);
				} else {
				    //write operations cannot be retried...
					Logger.Write(LogSource.Warning, string.Format("Waiting {0}ms before retrying to send batch.", RetryWaitingPeriod));

                    Thread.Sleep(RetryWaitingPeriod);

                    Logger.Write(LogSource.Verbose, $"{batch.ItemsToUpdate.Count()} items in the CSOM batch are write-operations and cannot be retried.");


                    foreach (var updateable in batch.ItemsToUpdate)
                    {
                        _failedUpdateables.Add(updateable);
                        updateable.OnUpdateFailed(ex);
                    }
                    
					// Only loads are resent; if none remain, the method returns without
					// rethrowing, leaving the writes marked failed.
					batch = new ItemBatch(batch.ItemsToLoad, new IUpdateable[0]);
				    if(batch.Count > 0)
					{
						Logger.Write(LogSource.Warning, $"Retrying to send CSOM batch of {batch.ItemsToLoad.Count()} loadable items after error: {ex.Message}");
						ExecuteQueryWithRetry(context, batch, attempts - 1);
					}
				}
			}
		}

		private static Boolean IsRequestSizeError(ServerException ex) {
			// Matches the size message in English and German; a version conflict is routed the
			// same way, so it also triggers a smaller batch.
			return ex.Message.ContainsCaseInsensitive("request message is too big")
				|| ex.Message.ContainsCaseInsensitive("Anforderungsnachricht ist zu groß")
			    || ex.ServerErrorTypeName == VERSION_CONFLICT_ERROR_TYPE_NAME;
		}

		private void HandleRequestSizeError(IClientContext context, ItemBatch batch, Exception ex) {
			if (_maximumBatchSize == 1)
				throw ErrorHandling.CreateException(ex, "The server indicated an exceedance of the request-size limit. Maximum batch size has already been reduced to one. Original error: " + ex.Message);
			// A batch of 7 gives 3.5, rounded away from zero to 4; a single item gives 1, so a
			// second failure then throws.
			_maximumBatchSize = (Int32) Math.Round(batch.Count/2.0, MidpointRounding.AwayFromZero);
			Logger.Write(LogSource.Information, string.Format("The server indicated an exceedance of the request-size limit. Maximum batch size is reduced to {0}", _maximumBatchSize));
			// Re-entering ExecuteBatch sends a batch above the new limit down the split path.
			ExecuteBatch(context, batch);
		}
	}
}
