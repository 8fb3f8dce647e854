using NLog;
using System;

namespace Syrilix.Diagnostics
{
    /// <summary>
    /// EventArgs der Protokolleinträge enthält.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        /// <summary>
        /// Legt fest, um was für eine Art von Protokolleintrag es sich handelt.
        /// </summary>
        /// <param name="logLevel">Loglevel des Eintrages.</param>
        /// <param name="timeStamp">DateTime des Eintrages.</param>
        /// <param name="message">Protokollmeldung.</param>
        /// <param name="source">Quelle des Eintrages.</param>
        public LogEventArgs(LoggingLevel logLevel, DateTime timeStamp, string message, string source)
        {
            // All four values are stored as given, without null checks; message and source may be
            // null.
            LogLevel = logLevel;
            TimeStamp = timeStamp;
            // Message is stored as already formatted text, not as a format string with arguments.
            Message = message;
            Source = source;
        }

        /// <summary>
        /// Ruft den LoggingLevel des Protokolleintrages ab.
        /// </summary>
        public LoggingLevel LogLevel { get; private set; }

        /// <summary>
        /// Ruft die Protokollmeldung ab.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Ruft die Source des Eintrags ab, wenn verfügbar.
        /// </summary>
        public string Source { get; private set; }

        /// <summary>
        /// Ruft die DateTime des Eintrags ab.
        /// </summary>
        public DateTime TimeStamp { get; private set; }
    }
}
