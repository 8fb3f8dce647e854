/*
 * Provides a value-store action that writes Message to the log at a level named by the LogLevel
 * string, defaulting to "Debug" when it is empty. By default the level name is parsed into
 * LoggingLevel and an unparsable name throws. The second constructor accepts any delegate in place
 * of that default.
 */
using System;
using System.Web;

using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web
{
    internal class LogAction : IValueStoreAction
    {
        private readonly Action<string, string> _log;

        public string Condition { get; set; }
        public string Message { get; set; }
        public string LogLevel { get; set; }

        public LogAction()
            : this(
                (logLevel, message) =>
                {
                    LoggingLevel logging;
                    if ( !logLevel.TryParse(true, out logging))
                    {
                        throw ErrorHandling.CreateException("Could not parse this log level: '{0}'", logLevel);
                    }
                    Logger.Write(logging, message);
                })
        {
        }

        public LogAction( Action<string, string> log )
        {
            _log = log;
        }

        public void Execute(IValueStore valueStore)
        {
            if ( ValueStoreActionHelper.ConditionIsTrue( Condition )) return;

            // A null Message throws before anything is logged.
            ErrorHandling.CheckForNull( "Message", Message );

            var logLevel = LogLevel;
            if ( string.IsNullOrEmpty(logLevel) )
            {
                logLevel = "Debug";
            }

            _log( logLevel, Message );
        }
    }
}
