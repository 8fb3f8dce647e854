/*
 * Keeps a bounded in-memory buffer of NLog events converted to LogEntry values. Write turns each
 * event into an entry and counts it, then either drops it when the filter rejects it or appends it
 * to a locked list. The list is trimmed from the oldest end whenever it grows past 1.5 times the
 * configured size. Reading LogEntries trims it to the exact size before returning a copied array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using NLog;
using NLog.Targets;

namespace Syrilix.Diagnostics
{
    internal class LogEntryTarget : Target
    {
        private const string INVALID_LOG_LEVEL_MESSAGE = "The logging level '{0}' is unknown!";
        /// <summary>
        /// Lets the buffer grow past the limit between reads, so trimming does not run on every
        /// write: with a limit of 5000, writes trim only above 7500 entries, and a read cuts the
        /// list back to 5000.
        /// </summary>
        private const double CLEANUP_THRESHOLD = 1.5;
        private static readonly string _processName;
        private readonly Func<LogEntry, bool> _filter;
        private readonly IList<LogEntry> _logEvents = new List<LogEntry>();
        private readonly int _maxLogItemsCount;

        /// <summary>
        /// The process name is looked up once per process and stamped on every entry.
        /// </summary>
        static LogEntryTarget() => _processName = Process.GetCurrentProcess().ProcessName;

        public LogEntryTarget(string name, Func<LogEntry, bool> filter, int maxLogItemsCount)
        {
            Name = name;
            _filter = filter;
            _maxLogItemsCount = maxLogItemsCount;
        }

        public int EntriesReceived { get; private set; }
        public int EntriesFiltered { get; private set; }
        public int EntriesCaptured { get; private set; }

        public IEnumerable<LogEntry> LogEntries
        {
            get
            {
                lock (_logEvents)
                {
                    // Trimming here, under the same lock as the copy, means callers never see more
                    // than the configured count.
                    Cleanup(_maxLogItemsCount);
                    return _logEvents.ToArray();
                }
            }
        }

        protected override void Write(LogEventInfo logEvent)
        {
            // Every event counts as received and then as either filtered or captured, so those two
            // counters add up to this one unless the conversion or the filter throws.
            EntriesReceived++;
            LogEntry entry = CreateLogEntry(logEvent);
            if (!_filter(entry))
            {
                EntriesFiltered++;
                return;
            }

            lock (_logEvents)
            {
                EntriesCaptured++;
                _logEvents.Add(entry);
            }

            Cleanup((int) (_maxLogItemsCount * CLEANUP_THRESHOLD));
        }

        private void Cleanup(int threshold)
        {
            // Removes index 0, the oldest entry, one at a time until the count is at or below the
            // threshold.
            lock (_logEvents)
                while (_logEvents.Count > threshold)
                    _logEvents.RemoveAt(0);
        }

        private static LogEntry CreateLogEntry(LogEventInfo logEvent)
        {
            return new LogEntry(
                GetLoggingLevel(logEvent.Level),
                logEvent.TimeStamp,
                logEvent.FormattedMessage,
                _processName,
                Diagnostics.Logger.ThreadContextIdentifier);
        }

        private static LoggingLevel GetLoggingLevel(LogLevel logLevel)
        {
            if (logLevel == LogLevel.Debug)
                return LoggingLevel.Debug;

            if (logLevel == LogLevel.Warn)
                return LoggingLevel.Warn;

            if (logLevel == LogLevel.Trace)
                return LoggingLevel.Trace;

            if (logLevel == LogLevel.Fatal)
                return LoggingLevel.Fatal;

            if (logLevel == LogLevel.Error)
                return LoggingLevel.Error;

            if (logLevel == LogLevel.Info)
                return LoggingLevel.Info;

            // Any level other than the six listed raises ArgumentOutOfRangeException, which
            // propagates out of Write through CreateLogEntry.
            throw new ArgumentOutOfRangeException(
                string.Format(CultureInfo.CurrentCulture, INVALID_LOG_LEVEL_MESSAGE, logLevel));
        }

        public void Clear()
        {
            lock (_logEvents)
                _logEvents.Clear();
        }
    }
}
