using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.SharePoint.FastFileUpload;

namespace Syrilix.Data.Synchronization.MainSystem
{
    /// <summary>
    /// Provides functionality to retrieve the in-memory log of a particular synchronization connection.
    /// </summary>
    [SuppressMessage("ConfigPatterns.Configurationrules", "COPCS0002:Configurationrules_default", Justification = "These are no real configuration values.")]
    public class ConnectionLog : IDisposable
    {
        private const int DEFAULT_MAX_LOG_ITEMS_COUNT = 5000;
        private const int DEFAULT_REATTACH_INTERVAL = 10000;

        private readonly int _maxItems;
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        private LogEntry[] _olderLogEntries;
        private readonly LogListener _logListener;
        private readonly PerformanceCounterUpdater _performanceCounterUpdater;

        /// <summary>
        /// Creates a new <see cref="ConnectionLog"/> instance using <see cref="DEFAULT_MAX_LOG_ITEMS_COUNT"/> and <see cref="DEFAULT_REATTACH_INTERVAL"/> as the default values for <see cref="ConnectionLog(string, IEnumerable{LogEntry}, int)"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="connectionName"/> is <c>null</c>.</exception>
        /// <param name="connectionName">The name of the connection.</param>
        /// <param name="olderLogEntries">Log entries created by previous instances of the connection.</param>
        public ConnectionLog(string connectionName, IEnumerable<LogEntry> olderLogEntries)
            : this(connectionName, olderLogEntries, DEFAULT_MAX_LOG_ITEMS_COUNT)
        {
        }

        /// <summary>
        /// Creates a new <see cref="ConnectionLog"/> instance using <see cref="DEFAULT_REATTACH_INTERVAL"/> as the default value for <see cref="ConnectionLog(string, IEnumerable{LogEntry}, int, TimeSpan)"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="connectionName"/> is <c>null</c>.</exception>
        /// <param name="connectionName">The name of the connection.</param>
        /// <param name="olderLogEntries">Log entries created by previous instances of the connection.</param>
        /// <param name="maxItems">The maximum number of log entries that the log will contain.</param>
        public ConnectionLog(string connectionName, IEnumerable<LogEntry> olderLogEntries, int maxItems)
            : this(connectionName, olderLogEntries, maxItems, TimeSpan.FromMilliseconds(DEFAULT_REATTACH_INTERVAL))
        {
        }

        /// <summary>
        /// Creates a new <see cref="ConnectionLog"/> instance.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="connectionName"/> is <c>null</c>.</exception>
        /// <param name="connectionName">The name of the connection.</param>
        /// <param name="olderLogEntries">Log entries created by previous instances of the connection.</param>
        /// <param name="maxItems">The maximum number of log entries that the log will contain.</param>
        /// <param name="reattachInterval">The interval in which the log listener is reattached to the logging system.</param>
        public ConnectionLog(string connectionName, IEnumerable<LogEntry> olderLogEntries, int maxItems, TimeSpan reattachInterval)
        {
            // This field is assigned before the null check, but the throw still means no instance
            // is created.
            _maxItems = maxItems;
            if (connectionName == null)
            {
                throw new ArgumentNullException("connectionName");
            }

            _performanceCounterUpdater = new PerformanceCounterUpdater("In memory logging", "Performance counters for the Syrilix Synchronization in memory logging.", connectionName, TimeSpan.FromSeconds(1));

            // Keeps only the newest maxItems entries by timestamp, so with maxItems 5000 and 7000
            // older entries the 2000 oldest are dropped. A null olderLogEntries is not checked
            // here and fails at this call.
            _olderLogEntries = olderLogEntries.OrderBy(x => x.Timestamp).TakeLast(maxItems).ToArray();
            // The filter keeps only entries whose context equals the connection name, so other
            // connections' entries never reach this log.
            _logListener = new LogListener(connectionName, x => x.Context == connectionName, maxItems, reattachInterval);

            AddMetric("ConfigurationChanged", "Number of times that a changed logging configuration was signaled.", x => x.Metrics.ConfigurationChangedEvent);
            AddMetric("ConfigurationRefreshed", "Number of times a refresh of the log-listener configuration was requested.", x => x.Metrics.ConfigurationRefreshed);
            AddMetric("ConfigurationRecreated", "Number of times the configuration-object was re-created.", x => x.Metrics.ConfigurationRecreated);
            AddMetric("ConfigurationReloadedEvent", "Number of times that a reload of the logging configuration was signaled.", x => x.Metrics.ConfigurationReloadedEvent);
            AddMetric("EntriesCaptured", "Number of entries captured by the target.", x => x.Metrics.EntriesCaptured);
            AddMetric("EntriesFiltered", "Number of entries filtered by the target.", x => x.Metrics.EntriesFiltered);
            AddMetric("EntriesReceived", "Number of entries received by the target.", x => x.Metrics.EntriesReceived);
            AddMetric("RuleRecreated", "Number of times the logging-rule was re-created.", x => x.Metrics.RuleRecreated);

            // The updater runs on a pool thread until Dispose cancels the token. The metrics must
            // be added before this call so the updater sees them from its first tick.
            Task.Run(() => _performanceCounterUpdater.Start(_cancellationTokenSource.Token));
        }

        private void AddMetric(string name, string description, Func<LogListener, int> retrieveMetric)
        {
            // The callback reads the listener on every update, so the counters always show current
            // values and are not a snapshot taken at registration.
            _performanceCounterUpdater.AddMetric(new CallbackMetric(name, description, () => retrieveMetric(_logListener)));
        }

        /// <summary>
        /// All log entries of the connection, including the older ones that were provided in the constructor.
        /// </summary>
        public IEnumerable<LogEntry> Entries
        {
            get
            {
                // The older entries shrink lazily on each read rather than when the listener
                // receives entries, so the total returned stays within maxItems.
                ShrinkOldEntries();

                // The listener entries are copied to an array so the returned sequence does not
                // change while the caller enumerates it. Older entries always come first, so the
                // result runs roughly from oldest to newest.
                return _olderLogEntries.Concat(_logListener.Entries.ToArray());
            }
        }

        private void ShrinkOldEntries()
        {
            // The older entries fill only the room the listener leaves: with maxItems 5000 and
            // 4200 captured entries, at most 800 older ones stay. Once trimmed they are gone for
            // good, even if the listener later holds fewer entries.
            _olderLogEntries = _olderLogEntries.TakeLast(_maxItems - _logListener.Entries.Count()).ToArray();
        }

        /// <summary>
        /// Removes all older log entries. All log entries in the memory log listener are cleared.
        /// </summary>
        public void Clear()
        {
            // An empty array is used here rather than null, because ShrinkOldEntries and Entries
            // call LINQ on this field.
            _olderLogEntries = new LogEntry[0];
            _logListener.Clear();
        }

        /// <summary>
        /// Releases the reference to the synchronization log in the <see cref="Logger"/> infrastructure.
        /// </summary>
        public void Dispose()
        {
            // The updater is stopped before the listener is disposed, so it stops polling metrics
            // from the listener.
            _cancellationTokenSource.Cancel();
            _logListener?.Dispose();
        }
    }
}
