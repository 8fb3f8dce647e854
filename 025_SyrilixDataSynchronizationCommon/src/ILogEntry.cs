/*
 * Read-only contract for one log record: its text, severity level, time and originating source.
 */
using System;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Common
{
    public interface ILogEntry
    {
        string Message { get; }
        LoggingLevel LoggingLevel { get; }
        DateTime Timestamp { get; }
        string Source { get; }
    }
}
