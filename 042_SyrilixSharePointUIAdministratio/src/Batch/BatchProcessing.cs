/*
 * Holds the queued batch XML strings and sends each one, in the order it was added, through
 * SPWeb.ProcessBatchData. The response strings are concatenated and wrapped in one surrounding
 * format when returned. Execute is the only step that reaches the server, so every batch must be
 * queued before it runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Syrilix.SharePoint.UI.Administration.Lists.Batch
{
    /// <summary>
    /// This class collects the batch xml strings and sends them one after another to the web,
    /// collecting the results of all calls.
    /// </summary>
    class BatchProcessing
    {
        private readonly SPWeb _web;
        private readonly SPList _list;
        private readonly ListSettings _listSettings;

        private readonly List<string> _batchXml;
        /// <summary>
        /// Exposed so the result parser can match each response to the XML that was sent.
        /// </summary>
        internal List<string> BatchXmlList { get { return _batchXml; } }

        private readonly StringBuilder _batchResult = new StringBuilder();

        internal BatchProcessing(SPWeb web, SPList list, ListSettings listSettings)
        {
            _web = web;
            _list = list;
            _listSettings = listSettings;
            _batchXml = new List<string>();
        }

        internal void AddBatchXml(string batchXml)
        {
            _batchXml.Add(batchXml);
        }

        internal string Execute()
        {
            // With write-back, HandleSyncEventReceivers is called with false before sending and
            // with true in the finally block, so the second call runs even when a batch throws.
            if (_listSettings.UseWriteBack)
            {
                _web.AllowUnsafeUpdates = true;
                EventBinding.HandleSyncEventReceivers(false, _web, _list);
            }
            try
            {
                try
                {
                    _web.AllowUnsafeUpdates = true;
                    foreach (string batchXml in this._batchXml)
                    {
                        ExecuteSingle(batchXml);
                        // After each batch, once any response text has been collected, the loop
                        // pauses 500 ms before the next batch.
                        if (this._batchResult.Length > 1)
                            Thread.Sleep(500);
                    }

                }
                catch (Exception)
                {
                    throw;
                }
            }
            finally
            {
                if (_listSettings.UseWriteBack)
                {
                    _web.AllowUnsafeUpdates = true;
                    EventBinding.HandleSyncEventReceivers(true, _web, _list);
                }
            }

            return string.Format(Constants.BATCH_SURROUNDING, _batchResult);
        }

        private void ExecuteSingle(string batchXml)
        {
            try
            {
                string batchResult = this._web.ProcessBatchData(batchXml);

                LogResult(batchResult);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Batch, "Error while batch updating", ex);
                Logger.LogToFile(batchXml);

                Logger.LogToFile(ex.Message);
                Logger.LogToFile(ex.StackTrace);

                // Rethrowing stops the remaining batches, while Execute's finally block still
                // runs.
                throw;
            }
        }

        private void LogResult(string batchResult)
        {
            _batchResult.Append(batchResult);
        }


    }
}
