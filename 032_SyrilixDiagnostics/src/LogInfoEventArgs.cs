using NLog;
using System;

namespace Syrilix.Diagnostics
{
    //Internal

    /// <summary>
    /// EventArgs der Protokolleinträge enthält.
    /// </summary>
    class LogInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Legt fest, um was für eine Art von Protokolleintrag es sich handelt.
        /// </summary>
        /// <param name="logEvent">NLog-Ereignis des Protokolleintrages.</param>
        public LogInfoEventArgs(LogEventInfo logEvent)
        {
            // Holds the NLog event itself, so subscribers see every field NLog recorded, not only
            // level, time and message.
            LogEvent = logEvent;
        }


        /// <summary>
        /// Ruft das NLog-Ereignis des Protokolleintrages ab.
        /// </summary>
        public LogEventInfo LogEvent { get; private set; }
    }
}
