using Syrilix.Common;
using Syrilix.Diagnostics;
using System;

namespace Syrilix.Web
{
    /// <summary>
    /// Action that write a log entry.
    /// </summary>
    public class LogAction : IValueStoreAction
    {
        private readonly Action<string, string> _log;

        /// <summary>
        /// Gets or sets the condition.
        /// </summary>
        /// <value>
        /// The condition.
        /// </value>
        public string Condition { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the log level.
        /// </summary>
        public string LogLevel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogAction"/> class.
        /// </summary>
        public LogAction()
            : this((logLevel, message) =>
            {
                LoggingLevel loggingLevel;
                // Level names are parsed ignoring case, so "warning" and "Warning" both work; an
                // unknown name throws instead of logging.
                if (!Enum.TryParse(logLevel, true, out loggingLevel))
                {
                    throw ErrorHandling.CreateException("Could not parse this log level: '{0}'", logLevel);
                }

                Logger.Write(loggingLevel, message);
            })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogAction" /> class.
        /// </summary>
        /// <param name="log">The log.</param>
        public LogAction(Action<string, string> log)
        {
            _log = log;
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="valueStore">The value store.</param>
        public void Execute(IValueStore valueStore)
        {
            // Returns early, without logging, when the condition holds.
            if (ValueStoreActionHelper.ConditionIsTrue(Condition))
            {
                return;
            }

            // A null message throws even at a level where nothing would be written.
            ErrorHandling.CheckForNull(nameof(Message), Message);

            var logLevel = LogLevel;
            if (string.IsNullOrEmpty(logLevel))
            {
                // With no level given the entry is written at Debug.
                logLevel = "Debug";
            }

         _log.Invoke(logLevel, Message);
        }
    }
}
