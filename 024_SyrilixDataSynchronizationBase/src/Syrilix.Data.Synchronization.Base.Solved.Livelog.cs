/*
 * Collects progress lines behind one lock and renders them as text, prefixing each added line with
 * "-> ". StartProgressReporting launches a background thread that, about once a second, reads
 * ElementsProcessed from the given entity and overwrites the last line with the formatted message.
 * StopProgressReporting clears the flag and waits up to two seconds for that thread to end.
 */
namespace Syrilix.Data.Synchronization.Base
{
   using global::System;
   using global::System.Collections.Generic;
   using global::System.Linq;
   using global::System.Threading;

   internal class Livelog
   {
      private readonly object _lock = new object();
      private readonly IList<string> _logList = new List<string>();
      private const string PREFIX = "-> ";

      private Thread _progressLoggingThread;
      private IDataEntity _dataEntity;
      /// <summary>
      /// The flag is volatile so the polling thread sees the cleared value written by
      /// StopProgressReporting.
      /// </summary>
      private volatile bool _isActive;
      private Func<int, string> _messageFormatting;

      public void StartProgressReporting(
         IDataEntity dataEntity,
         Func<int, string> messageFormatting)
      {
         _dataEntity = dataEntity;
         _messageFormatting = messageFormatting;

         _isActive = true;

         _progressLoggingThread = new Thread(LogProgress);
         _progressLoggingThread.Start();
      }

      public void StopProgressReporting()
      {
         lock (_lock)
         {
            _isActive = false;
            if (_progressLoggingThread != null)
            {
               _progressLoggingThread.Join(2000);
            }
         }
      }

      private void LogProgress()
      {
         while (_isActive)
         {
            var count = _dataEntity.ElementsProcessed;
            // Zero or negative counts write nothing, so the last line keeps its text until
            // processing starts.
            if (count <= 0)
            {
               Thread.Sleep(1000);
            }
            else
            {
               var message = _messageFormatting(count);
               // A null from the formatter skips that update.
               if (message != null)
               {
                  Set(message);
               }
               Thread.Sleep(1000);
            }
         }
      }

      public void Add(string message, params object[] args)
      {
         lock (_lock)
         {
            // The args are format arguments for the message, so any braces in it must form valid
            // format items.
            _logList.Add(string.Format(PREFIX + message, args));
         }
      }

      public void Append(string message, params object[] args)
      {
         lock (_lock)
         {
            // Extends the last line without the prefix. Like Set, this needs at least one line,
            // because on an empty list the index -1 throws ArgumentOutOfRangeException.
            _logList[_logList.Count - 1] += string.Format(message, args);
         }
      }

      public void NewLine()
      {
         lock (_lock)
         {
            _logList.Add(string.Empty);
         }
      }

      public void Set(string message, params object[] args)
      {
         lock (_lock)
         {
            _logList[_logList.Count - 1] = string.Format(PREFIX + message, args);
         }
      }

      public override string ToString()
      {
         lock (_lock)
         {
            // Every line, including the last, ends with Environment.NewLine, and an empty list
            // yields an empty string.
            return _logList.Aggregate(string.Empty, (complete, current) => complete + current + Environment.NewLine);
         }
      }

      public void Clear()
      {
         lock (_lock)
         {
            _logList.Clear();
         }
      }
   }
}
