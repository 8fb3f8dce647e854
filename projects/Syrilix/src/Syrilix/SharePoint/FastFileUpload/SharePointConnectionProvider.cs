/*
 * Hands out connections that all report back to this provider. Each finished request adds to the
 * request count and to the total duration. Each throttling response raises the overload count and
 * fires OverloadDetected. All connections from one provider get the same DominatorCriticalSection
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Syrilix.Common;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// Opens the connections of one upload run to the document library; they share one overload section, so a
    /// throttled server is waited out once for all of them, and it counts their client requests.
    /// </summary>
    internal class SharePointConnectionProvider : ISharePointConnectionProvider
    {
        private readonly SharePointConnectionConfiguration _configuration;
        private readonly DominatorCriticalSection _overloadCriticalSection = new DominatorCriticalSection();
        private readonly Metric _requests = new Metric("CSOM requests", "Number of client requests sent");
        private readonly Metric _requestDuration = new Metric("CSOM request duration", "Total duration of the client requests in ms");
        private readonly Metric _overloads = new Metric("Overloads", "Number of times the server throttled the requests");

        public SharePointConnectionProvider(SharePointConnectionConfiguration configuration)
        {
            _configuration = configuration;
        }

        public event EventHandler OverloadDetected;

        public int WritingBatchSize => _configuration.WritingBatchSize;

        public IEnumerable<IMetric> Metrics => new IMetric[] { _requests, _requestDuration, _overloads };

        public ISharePointConnection Open(CancellationToken cancellationToken)
        {
            return new SharePointConnection(_configuration, OnOverload, OnRequestFinished, _overloadCriticalSection, cancellationToken);
        }

        private void OnOverload()
        {
            // Value++ is not atomic, and several workers share one provider, so the metric object
            // itself is locked.
            lock (_overloads) _overloads.Value++;
            // Raised after the count has been updated; the handlers run on the thread of the
            // connection that reported the overload.
            OverloadDetected?.Invoke(this, EventArgs.Empty);
        }

        private void OnRequestFinished(long milliseconds)
        {
            // A single lock covers both metrics, so the count and the total duration stay in step.
            lock (_requests)
            {
                _requests.Value++;
                _requestDuration.Value += milliseconds;
            }
        }
    }
}
