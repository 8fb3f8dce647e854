/*
 * Keeps a bounded, per-connection list of log entries, seeded from existing entries and extended
 * by a handler on the global Logger event once AttachToNewLogEvent is called. Only messages raised
 * on a thread whose name equals the connection name are kept. Warnings are counted for callers to
 * read and reset, and DetachFromLogEvent removes the handler.
 */
namespace Syrilix.Data.Synchronization.Base
{
   using global::System;
   using global::System.Collections;
   using global::System.Collections.Generic;
   using global::System.Linq;
   using global::System.Threading;
   using Syrilix.Diagnostics;
   using Syrilix.Data.Synchronization.Common;

   internal class ConnectionLog : IEnumerable<ILogEntry>
   {
      private const int LOG_ITEMS_COUNT_CLEANUP_THRESHOLD = 1000;
      private const int MAX_LOG_ITEMS = 250;

      private readonly string _connectionName;
      private IList<ILogEntry> _logEntries;

      public ConnectionLog(
         string connectionName,
         IEnumerable<ILogEntry> logEntries)
      {
         if (connectionName == null)
         {
            throw new ArgumentNullException("connectionName");
         }

         _connectionName = connectionName;
         // The given entries are copied into a new list, and a null sequence makes the List
         // constructor throw.
         _logEntries = new List<ILogEntry>(logEntries);
      }

      public int WarningCount { get; private set; }

      public IEnumerator<ILogEntry> GetEnumerator()
      {
         return _logEntries.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      public void ResetWarningCount()
      {
         WarningCount = 0;
      }

      private void LoggerNewLogEntry(object sender, LogEventArgs e)
      {
         if (Thread.CurrentThread.Name != _connectionName)
         {
            return;
         }

         // Warnings whose message starts with four spaces are stored but not counted.
         if (e.LogLevel == LoggingLevel.Warning && !e.Message.StartsWith("    "))
         {
            WarningCount++;
         }

         // Once 1000 entries exist, only the newest 250 are kept before the new one is added, so
         // the count goes 1000, then 250, then 251.
         if (_logEntries.Count >= LOG_ITEMS_COUNT_CLEANUP_THRESHOLD)
         {
            _logEntries = new List<ILogEntry>(_logEntries.Reverse().Take(MAX_LOG_ITEMS).Reverse());
         }

         var logEntry = new Common.LogEntry(e.LogLevel, e.TimeStamp, e.Message, e.Source);
         _logEntries.Add(logEntry);
      }

      public void AttachToNewLogEvent()
      {
         Logger.NewLogEntry += LoggerNewLogEntry;
      }

      public void DetachFromLogEvent()
      {
         Logger.NewLogEntry -= LoggerNewLogEntry;
      }

      public void ClearRuntimeLog()
      {
         _logEntries.Clear();
      }
   }
}
