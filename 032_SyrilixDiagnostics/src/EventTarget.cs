/*
 * NLog target that raises NewLogEntry for each written event; when nobody is subscribed, the event
 * is dropped.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;

namespace Syrilix.Diagnostics
{
    //Internal

    class EventTarget : Target
    {
        public event EventHandler<LogInfoEventArgs> NewLogEntry;

        protected override void Write(LogEventInfo logEvent)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null invoke.
            EventHandler<LogInfoEventArgs> newLogEntry = NewLogEntry;
            if (newLogEntry == null)
                return;
            var args = new LogInfoEventArgs(logEvent);
            newLogEntry(this, args);
        }
    }
}
