/*
 * NLog target whose Logged flag turns true once either Write overload receives an event, before
 * the base write runs.
 */
using NLog;
using NLog.Common;
using NLog.Config;
using NLog.Targets;
using System;

namespace Syrilix.UnitTests.Common
{
    public class TestLogTarget : TargetWithLayout
    {
        public bool Logged { get; set; }

        public TestLogTarget()
        {
            // A fresh GUID name keeps LoggingHelper's AddLogger from treating this target as one
            // already configured.
            Name = Guid.NewGuid().ToString();
        }

        protected override void Write(AsyncLogEventInfo logEvent)
        {
            Logged = true;
            base.Write(logEvent);
        }

        protected override void Write(LogEventInfo logEvent)
        {
            Logged = true;
            base.Write(logEvent);
        }
    }
}
