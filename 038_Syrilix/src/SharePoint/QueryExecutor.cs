/*
 * Collects CSOM objects to load and update and sends them through an IClientContext in batches,
 * with retries, throttling waits and adaptive splitting. Callers register items, then call
 * ExecuteQuery, which runs one batch and then reloads any updateables that are also loadable in a
 * load-only batch. It notifies committed updateables and clears all registrations and the failure
 * set, even on error. ExecuteBatch splits batches above the current maximum size, and it halves
 * that maximum when the server reports an oversized request or a version conflict. On network, 429
 * and 503 errors a request is sent at most MaximumRetryAttempts times when that value is positive;
 * only loads are re-sent, except after throttling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Syrilix.Common;
using Microsoft.SharePoint.Client;
using System.Diagnostics;
using System.Threading;

namespace Syrilix.SharePoint
{
    internal class QueryExecutor
    {
        /// <summary>
        /// This is compared with ServerErrorTypeName, so a version conflict takes the same halving
        /// path as an oversized request.
        /// </summary>
        private const string VERSION_CONFLICT_ERROR_TYPE_NAME = "Microsoft.SharePoint.Client.VersionConflictException";

        private readonly IClientContext _context;
        private readonly ExceptionFilter _exceptionFilter;
        private readonly Action _beforeExecute;
        private readonly Action _afterExecute;

        private readonly IList<ILoadable> _loadables = new List<ILoadable>();
        private readonly IList<IUpdateable> _updateables = new List<IUpdateable>();
        /// <summary>
        /// Holds updateables whose write was abandoned during a retry, so that ExecuteQuery skips
        /// OnUpdateCommitted for them.
        /// </summary>
        private readonly HashSet<IUpdateable> _failedUpdateables = new HashSet<IUpdateable>();

        /// <summary>
        /// Starts unlimited and is only lowered by HandleRequestSizeError. The reduced value
        /// carries over to later ExecuteQuery and LoadSingleItem calls on this instance.
        /// </summary>
        private int _maximumBatchSize = Int32.MaxValue;

        public int MaximumRetryAttempts { get; set; } = 3;
        /// <summary>
        /// Milliseconds slept before a retry after a transient error that is not throttling.
        /// </summary>
        public int RetryWaitingPeriod { get; set; } = 3000;

        public QueryExecutor(IClientContext context) : this(context, () => {}, () => {}) { }

        public QueryExecutor(IClientContext context, Action beforeExecute, Action afterExecute)
        {
            _context = context;
            _exceptionFilter = new ExceptionFilter();
            _exceptionFilter.AddNetworkExceptions();
            // Statuses 429 and 503 count as transient; with the null-conditional, a WebException
            // without an HTTP response fails both checks.
            _exceptionFilter.AddException<WebException>(x => (x.Response as HttpWebResponse)?.StatusCode == (HttpStatusCode)429);
            _exceptionFilter.AddException<WebException>(x => (x.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.ServiceUnavailable);

            _beforeExecute = beforeExecute;
            _afterExecute = afterExecute;
        }

        public void RegisterForUpdate(IUpdateable updateable)
        {
            // Contains uses the item's Equals, so an equal item is registered only once.
            if (_updateables.Contains(updateable)) return;
            Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, String.Format("Registering item '{0}' for update in CSOM-context.", updateable));
            _updateables.Add(updateable);
        }

        public void RegisterForLoad(ILoadable loadable)
        {
            if (_loadables.Contains(loadable)) return;
            Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, String.Format("Registering item '{0}' for load into CSOM-context.", loadable));
            _loadables.Add(loadable);
        }

        public void ExecuteQuery()
        {
            // With nothing registered and nothing pending, it returns without calling either hook.
            if (!_updateables.Any() && !_loadables.Any() && !_context.HasPending)
                return;
            _beforeExecute();
            // The lists are copied into arrays, so the batch keeps its items when the lists are
            // cleared in finally.
            var batch = new ItemBatch(_loadables.ToArray(), _updateables.ToArray());
            try
            {
                ExecuteQueryInternal(batch);
                // Updateables that are also loadable are loaded again in a separate load-only
                // request after the write request completes.
                var loadablesInUpdateables = batch.ItemsToUpdate.OfType<ILoadable>().ToArray();
                if (loadablesInUpdateables.Any())
                    ExecuteQueryInternal(new ItemBatch(loadablesInUpdateables, new IUpdateable[0]));
                // Updateables marked failed during retries are not reported as committed.
                foreach (var updateable in batch.ItemsToUpdate.Where(x => !_failedUpdateables.Contains(x)))
                    updateable.OnUpdateCommitted();
            }
            finally
            {
                _loadables.Clear();
                _updateables.Clear();
                _failedUpdateables.Clear();
            }
            // Runs only after success; an exception skips this hook, although the lists are still
            // cleared.
            _afterExecute();
        }

        /// <summary>
        /// Sends one loadable at once, bypassing the registration lists and hooks, but still with
        /// size and retry handling.
        /// </summary>
        public void LoadSingleItem(ILoadable loadable)
        {
            var batch = new ItemBatch(new[]{ loadable }, new IUpdateable[0]);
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
                // On a final failure every updateable in the batch is notified, including any
                // already notified during a retry.
                foreach (var updateable in batch.ItemsToUpdate)
                    updateable.OnUpdateFailed(ex);
                throw;
            }
        }

        private void ExecuteBatch(IClientContext context, ItemBatch batch)
        {
            if (batch.Count > _maximumBatchSize)
            {
                ExecuteQueryOnSplittedBatches(context, batch);
                return;
            }

            try
            {
                ExecuteQueryWithRetry(context, batch);
            }
            catch (ServerException ex)
            {
                // Only size or version-conflict server errors lower the maximum; all other server
                // errors propagate.
                if (IsRequestSizeError(ex))
                    HandleRequestSizeError(context, batch, ex);
                else
                    throw;
            }
        }

        private void ExecuteQueryOnSplittedBatches(IClientContext context, ItemBatch batch)
        {
            Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, String.Format("The current CSOM-batch contains {0} items while the current maximum size is {1}. Batch will be splitted.", batch.Count, _maximumBatchSize));
            foreach (var splitted in batch.Split(_maximumBatchSize))
            {
                // Each sub-batch is recovered before it is sent, as is also done before a
                // throttled retry.
                splitted.Recover();
                ExecuteBatch(context, splitted);
            }
        }

        private void ExecuteQueryWithRetry(IClientContext context, ItemBatch batch)
        {
            // The counter holds the retries left: the default of 3 gives a first try plus at most
            // two retries.
            ExecuteQueryWithRetry(context, batch, MaximumRetryAttempts - 1);
        }

        private void ExecuteQueryWithRetry(IClientContext context, ItemBatch batch, int attempts)
        {
            // Every recursive attempt starts here, so the batch is loaded into the request again
            // before each send.
            batch.LoadIntoRequest();
            try
            {
                var stopWatch = Stopwatch.StartNew();
                Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, "Executing CSOM-request...");
                context.ExecuteQuery();
                Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, String.Format("CSOM-request completed in {0}ms.", stopWatch.ElapsedMilliseconds));
            }
            catch (Exception ex)
            {
                // Errors outside the filter, or a transient error with no retries left, propagate
                // unchanged.
                if (!_exceptionFilter.IsMatch(ex) || attempts == 0)
                    throw;
                Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Warning, String.Format("Transient error occurred sending CSOM batch of {0} items: {1}", batch.Count, ex.Message));
                var webException = ex as WebException;
                // After throttling, the context waits for the overload to clear and the whole
                // batch, writes included, is sent again.
                if (webException != null && webException.Response.IsThrottled())
                {
                    context.WaitUntilOverloadResolved();
                    batch.Recover();
                    Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Debug, String.Format("Retrying to send CSOM batch of {0} items after overload (throttling).", batch.Count));
                    ExecuteQueryWithRetry(context, batch, attempts - 1);
                    return;
                }
                Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Debug, String.Format("Waiting {0}ms before retrying to send batch.", RetryWaitingPeriod));
                Thread.Sleep(RetryWaitingPeriod);
                // Writes are not re-sent after other transient errors: each is marked failed and
                // notified at once.
                Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, String.Format("{0} items in the CSOM batch are write-operations and cannot be retried.", batch.ItemsToUpdate.Count()));
                foreach (var updateable in batch.ItemsToUpdate)
                {
                    _failedUpdateables.Add(updateable);
                    updateable.OnUpdateFailed(ex);
                }
                // The batch is rebuilt from its loads alone; if none remain, the method returns
                // without a retry.
                batch = new ItemBatch(batch.ItemsToLoad, new IUpdateable[0]);
                // A batch of writes only ends here without a retry and without rethrowing; its
                // writes stay failed and are not reported as committed.
                if (batch.Count > 0)
                {
                    Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Debug, String.Format("Retrying to send CSOM batch of {0} loadable items after error: {1}", batch.ItemsToLoad.Count(), ex.Message));
                    ExecuteQueryWithRetry(context, batch, attempts - 1);
                }
            }
        }

        private static bool IsRequestSizeError(ServerException ex)
        {
            return
                ex.Message.ContainsCaseInsensitive("request message is too big") ||
                ex.Message.ContainsCaseInsensitive("Anforderungsnachricht ist zu groß") ||
                ex.ServerErrorTypeName == VERSION_CONFLICT_ERROR_TYPE_NAME;
        }

        private void HandleRequestSizeError(IClientContext context, ItemBatch batch, Exception ex)
        {
            // Once the maximum is already one, a further size error is wrapped and thrown rather
            // than retried.
            if (_maximumBatchSize == 1)
                throw ErrorHandling.CreateException(ex,
                    "The server indicated an exceedance of the request-size limit. Maximum batch size has already been " +
                    "reduced to one. Original error: " + ex.Message);

            // Halves the failing batch's count using Math.Round's default round-half-to-even: 5
            // gives 2.5 and then 2, 7 gives 3.5 and then 4, and 1 gives 0, which is clamped to 1.
            _maximumBatchSize = Math.Max(1, (int) Math.Round((double) batch.Count / 2));
            Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Warning, String.Format("The server indicated an exceedance of the request-size limit. Maximum batch size is reduced to {0}", _maximumBatchSize));
            // The same batch goes back through ExecuteBatch; a batch of two or more items now
            // exceeds the new maximum and is split.
            ExecuteBatch(context, batch);
        }
    }
}
