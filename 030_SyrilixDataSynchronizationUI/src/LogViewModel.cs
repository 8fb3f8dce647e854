/*
 * View model for the log entries of one connection, read through the shared Model when it is built
 * and read again by ReloadLog or UpdateLog. Both of those replace the cached entries and raise
 * LogChanged. Log applies the level filter each time it is read, so setting Filter reloads the
 * entries and listeners then read Log again. The delete command clears the connection's logs
 * through Model and then reloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Syrilix.UI.Common;
using LogEntry = Syrilix.Data.Synchronization.Common.LogEntry;

namespace Syrilix.Data.Synchronization.UI
{
    public class LogViewModel : ViewModelBase
    {
        private readonly IConnectionDefinition _connection;
        private IEnumerable<LogEntry> _logEntries = new List<LogEntry>();
        private IList<LoggingLevel> _logFilter;

        public LogViewModel(IConnectionDefinition connection) 
        {
            _connection = connection;
            _logEntries = Model.Current.GetLog(_connection.Name);

            DeleteLogsCommand = new Command(Texts.DeleteLogsTitle, Texts.DeleteLogsDescription, OnDeleteLogs);
            OpenLogFileCommand = new Command(Texts.OpenLogFileTitle,Texts.OpenLogFileDescription); 
            OpenLogsFolderCommand = new Command(Texts.OpenLogsFolderTitle, Texts.OpenLogsFolderDescription);
        }

        public IConnectionDefinition Connection 
        {
            get { return _connection;}
        }

        public IEnumerable<LogEntry> Log
        {
            get
            {
                // A null or empty filter returns every entry. Otherwise only entries whose level
                // is in the list are returned, and this is evaluated when the result is
                // enumerated.
                if (Filter != null &&Filter.Count()>0)
                {
                    return _logEntries.Where(x => Filter.Contains(x.LoggingLevel));
                }
                return _logEntries;
            }
        }

        public IList<LoggingLevel> Filter
        {
            get { return _logFilter; }
            set
            {
                // Compares references only, so assigning the same list instance after changing its
                // contents does not reload.
                if(_logFilter == value) return;
                _logFilter = value;
                ReloadLog();
            }
        }

        public ICommand DeleteLogsCommand { get; private set; }

        public ICommand OpenLogFileCommand { get; set; }

        public ICommand OpenLogsFolderCommand { get; set; }


        public event EventHandler LogChanged;

        private void OnDeleteLogs()
        {
            Model.Current.DeleteLogs(_connection.Name);
            ReloadLog();
        }

        /// <summary>
        /// When Model returns null or the read throws IOException, the previous entries stay and
        /// LogChanged is not raised.
        /// </summary>
        public void ReloadLog()
        {
            try
            {
                var logEntries = Model.Current.GetLog(_connection.Name);
                if (logEntries != null)
                {
                    _logEntries = logEntries;
                    OnLogChanged();
                }
            }
            catch (IOException)
            {
                //ignore
            }
        }

        private void OnLogChanged() 
        {
            if(LogChanged == null) return;
            LogChanged(this, new EventArgs());
        }

        /// <summary>
        /// Works like ReloadLog, except that an IOException reaches the caller.
        /// </summary>
        public void UpdateLog() 
        {
            var logEntries = Model.Current.GetLog(_connection.Name);
            if (logEntries != null)
            {
                _logEntries = logEntries;
                OnLogChanged();
            }
        }
    }
}
