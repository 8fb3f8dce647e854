using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLog;
using NLog.Config;

namespace Syrilix.Diagnostics
{
    /// <summary>
    /// The members of the logging facade that LoggerImpl forwards to: the level-less Write, Write
    /// with custom data, loading an NLog configuration file and the NewLogEntry event.
    /// </summary>
    public static partial class Logger
    {
        private const string EVENT_TARGET_NAME = "Logger_NewLogEntry";
        private static EventHandler<LogEventArgs> _newLogEntry;
        private static EventTarget _eventTarget;

        /// <summary>
        /// Raised for every entry that NLog delivers, once a handler is attached.
        /// </summary>
        public static event EventHandler<LogEventArgs> NewLogEntry
        {
            add
            {
                lock (_createLoggerLock)
                {
                    _newLogEntry += value;
                    AttachEventTarget(LogManager.Configuration ?? new LoggingConfiguration());
                }
            }
            remove
            {
                lock (_createLoggerLock)
                {
                    _newLogEntry -= value;
                }
            }
        }

        /// <summary>
        /// Writes a Trace entry.
        /// </summary>
        public static void Write(string message, params object[] args)
        {
            Write(LoggingLevel.Trace, message, args);
        }

        /// <summary>
        /// Writes an entry whose custom data goes into the NLog event properties.
        /// </summary>
        public static void Write(LoggingLevel level, IDictionary<string, string> customData, string message, params object[] args)
        {
            if (level < MinLoggingLevel)
                return;

            try
            {
                if (args.Any()) message = String.Format(message, args);

                var logEventInfo = new LogEventInfo(GetLogLevel(level), "", message);
                logEventInfo.Properties.Add("ThreadContextIdentifier", ThreadContextIdentifier);
                foreach (KeyValuePair<string, string> pair in customData ?? new Dictionary<string, string>())
                    logEventInfo.Properties[pair.Key] = pair.Value;

                GetLogger().Log(logEventInfo);
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Replaces the NLog configuration with the one in the given file.
        /// </summary>
        public static void LoadConfiguration(string fileName)
        {
            lock (_createLoggerLock)
            {
                var configuration = new XmlLoggingConfiguration(fileName);
                if (_eventTarget != null)
                {
                    _eventTarget = null;
                    AttachEventTarget(configuration);
                }
                LogManager.Configuration = configuration;
                _logger = null;
            }
        }

        private static void AttachEventTarget(LoggingConfiguration configuration)
        {
            if (_eventTarget != null && configuration.AllTargets.Contains(_eventTarget))
                return;

            _eventTarget = new EventTarget { Name = EVENT_TARGET_NAME };
            // NLog's level ordinals run Trace..Fatal like LoggingLevel.
            _eventTarget.NewLogEntry += (sender, e) => _newLogEntry?.Invoke(null,
                new LogEventArgs((LoggingLevel)e.LogEvent.Level.Ordinal, e.LogEvent.TimeStamp, e.LogEvent.FormattedMessage, e.LogEvent.LoggerName));
            configuration.AddTarget(_eventTarget);
            configuration.LoggingRules.Add(new LoggingRule("*", LogLevel.Trace, _eventTarget));
            if (LogManager.Configuration != configuration)
                LogManager.Configuration = configuration;
            else
                LogManager.ReconfigExistingLoggers();
        }
    }
}
