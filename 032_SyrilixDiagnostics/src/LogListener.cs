/*
 * Attaches a LogEntryTarget to NLog's global configuration with a catch-all rule and keeps it
 * attached. RefreshConfiguration re-adds the target and the rule if either is missing. It runs
 * once at construction, on every ConfigurationReloaded or ConfigurationChanged event, and on each
 * timer tick. Entries and Metrics read from the target, and Dispose unsubscribes and detaches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using NLog;
using NLog.Config;
using Timer = System.Timers.Timer;

namespace Syrilix.Diagnostics
{
    public class LogListener : IDisposable
    {
        private const int DEFAULT_MAX_LOG_ITEMS_COUNT = 5000;
        private const int DEFAULT_REATTACH_INTERVAL = 10000;
        /// <summary>
        /// Static, so refreshes from all listeners are serialized against each other while they
        /// edit the shared LogManager.Configuration.
        /// </summary>
        private static object _lock = new object();

        private LoggingRule _rule;
        private readonly LogEntryTarget _target;
        private readonly LogListenerMetrics _metrics = new LogListenerMetrics();
        private readonly Timer _reattachTimer = new Timer();
        private readonly EventHandler<LoggingConfigurationReloadedEventArgs> _reloadedHandler;
        private readonly EventHandler<LoggingConfigurationChangedEventArgs> _changedHandler;

        public LogListener()
            : this(x => true)
        {
        }

        public LogListener(int maxLogItemsCount)
            : this(x => true, maxLogItemsCount)
        {
        }

        public LogListener(Func<LogEntry, bool> filter)
            : this(filter, DEFAULT_MAX_LOG_ITEMS_COUNT)
        {
        }

        /// <summary>
        /// Each listener gets a fresh GUID as its name, so targets from separate instances do not
        /// share a name; the reattach interval defaults to 10000 ms.
        /// </summary>
        public LogListener(Func<LogEntry, bool> filter, int maxLogItemsCount)
            : this(Guid.NewGuid().ToString(), filter, maxLogItemsCount, TimeSpan.FromMilliseconds(DEFAULT_REATTACH_INTERVAL))
        {
        }

        public LogListener(string name, Func<LogEntry, bool> filter, int maxLogItemsCount, TimeSpan reattachInterval)
        {
            _target = new LogEntryTarget($"LogListener_{name}", filter, maxLogItemsCount);
            _reattachTimer.Interval = reattachInterval.TotalMilliseconds;
            _reattachTimer.Elapsed += (sender, args) => RefreshConfiguration();
            _reloadedHandler = (sender, args) =>
            {
                Metrics.ConfigurationReloadedEvent++;
                RefreshConfiguration();
            };
            _changedHandler = (sender, args) =>
            {
                Metrics.ConfigurationChangedEvent++;
                RefreshConfiguration();
            };
            LogManager.ConfigurationReloaded += _reloadedHandler;
            LogManager.ConfigurationChanged += _changedHandler;
            // The first refresh attaches the target immediately. The timer then repeats the check
            // every interval, so the target is re-attached even when no configuration event fires.
            RefreshConfiguration();
            _reattachTimer.Start();
        }

        public IEnumerable<LogEntry> Entries => _target.LogEntries;

        public string TargetName => _target.Name;

        public LogListenerMetrics Metrics
        {
            get
            {
                // Each read copies the target's counters and calls LogEntries, which trims the
                // buffer and copies it. Even the single increments inside RefreshConfiguration pay
                // that cost.
                _metrics.EntriesCaptured = _target.EntriesCaptured;
                _metrics.EntriesFiltered = _target.EntriesFiltered;
                _metrics.EntriesReceived = _target.EntriesReceived;
                _metrics.LogEntries = _target.LogEntries.Count();
                return _metrics;
            }
        }

        public void Dispose()
        {
            // Handlers are removed before detaching, so later configuration events no longer
            // trigger refreshes.
            LogManager.ConfigurationReloaded -= _reloadedHandler;
            LogManager.ConfigurationChanged -= _changedHandler;
            if (RuleExists()) RemoveRule();
            if (TargetExists()) RemoveTarget();
            _reattachTimer.Dispose();
        }

        public void Clear()
        {
            _target.Clear();
        }

        private void RemoveTarget()
        {
            // Removal goes by name, while TargetExists checks for this exact instance.
            LogManager.Configuration.RemoveTarget(_target.Name);
        }

        private void RemoveRule()
        {
            LogManager.Configuration.LoggingRules.Remove(_rule);
        }

        private bool TargetExists()
        {
            return LogManager.Configuration.AllTargets.Contains(_target);
        }

        private bool RuleExists()
        {
            return LogManager.Configuration.LoggingRules.Contains(_rule);
        }

        private bool _isConfiguring = false;
        private void RefreshConfiguration()
        {
            lock (_lock)
            {
                // Setting LogManager.Configuration raises ConfigurationChanged, whose handler
                // calls back into this method on the same thread. The lock is re-entrant, so this
                // flag makes such nested calls return at once.
                if (_isConfiguring) return;
                Metrics.ConfigurationRefreshed++;
                _isConfiguring = true;
                try
                {
                    if (LogManager.Configuration == null)
                    {
                        Metrics.ConfigurationRecreated++;
                        LogManager.Configuration = new LoggingConfiguration();
                    }

                    if (!TargetExists())
                    {
                        // A rule left pointing at a removed target is dropped first, so the rule
                        // check below recreates it along with the target.
                        if (RuleExists()) RemoveRule();
                        LogManager.Configuration.AddTarget(_target);
                    }

                    if (!RuleExists())
                    {
                        Metrics.RuleRecreated++;
                        // The "*" pattern with minimum level Trace routes every logger at every
                        // level to the target. ReconfigExistingLoggers makes loggers that already
                        // exist pick up the new rule.
                        _rule = new LoggingRule("*", LogLevel.Trace, _target);
                        LogManager.Configuration.LoggingRules.Add(_rule);
                        LogManager.ReconfigExistingLoggers();
                    }
                }
                finally
                {
                    _isConfiguring = false;
                }
            }
        }
    }
}
