/*
 * Polls the synchronization system's log for one connection and writes new entries to the Logger.
 * Each Update asks for entries from _latestTimeStamp onward and writes those not already written
 * in the previous batch. It then keeps the entries that share the newest timestamp, so the next
 * poll, which starts at that same timestamp, does not write them twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Syrilix.Diagnostics;

using Syrilix.Data.Synchronization.System.Client;
using LogEntry = Syrilix.Data.Synchronization.Common.LogEntry;

namespace Syrilix.Data.Synchronization.Scheduler
{
    class ConnectionLogger
    {
        private readonly string _connectionName;
        private int _errorCount = 0;
        private DateTime _latestTimeStamp;
        private IList<LogEntry> _latestLogEntries = new List<LogEntry>();

        public ConnectionLogger(string connectionName)
        {
            _connectionName = connectionName;
            _latestTimeStamp = DateTime.Now;
        }

        internal void Update()
        {
            var logEntries = new List<LogEntry>();

            try
            {
                logEntries = SynchronizationManager.CurrentSystem.GetLog(_connectionName, _latestTimeStamp).ToList();
            }
            catch (Api.Client.ApiCallException)
            {
                _errorCount++;
                // More than ten failed reads in a row rethrow the exception. Fewer are skipped,
                // and the count resets after the next successful read.
                if (_errorCount > 10)
                {
                    throw;
                }

                // If we've had an occasional error
                // reading the log, just wait for the next go around ...
                return;
            }

            _errorCount = 0;
            foreach (var logEntry in logEntries)
            {
                // Duplicates are detected with LogEntry's own equality, and only against the
                // previous batch.
                if (_latestLogEntries.Contains(logEntry) == false)
                {
                    Logger.Write(logEntry.LoggingLevel, logEntry.Message);
                    _latestTimeStamp = logEntry.Timestamp;
                }
            }

            // If nothing new arrived, the timestamp is unchanged and the previous boundary entries
            // are kept again.
            _latestLogEntries = logEntries.Where(x => x.Timestamp == _latestTimeStamp).ToList();
        }
    }
}
