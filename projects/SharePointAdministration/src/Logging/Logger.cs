/*
 * Defines the categories that log entries are filed under and a static logger that turns each
 * message or error into one Trace.WriteLine call, with "BDLC" as the trace category. Every
 * LogError overload ends in LogMessage, which adds the exception's type name and message in
 * brackets when there is an exception. LogToFile works apart from the trace listeners, writes to a
 * fixed file path and swallows its own failures.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Microsoft.SharePoint.Administration;

namespace Syrilix.SharePoint.UI.Administration.Lists.Logging
{
    /// <summary>Areas the log entries are filed under.</summary>
    public enum LogCategory
    {
        Batch,
        ConfigList,
        Debug,
        Internal,
        License,
        Mapping,
        Security,
        Settings,
        TimerJob,
        UnknownError,
        Update,
        WriteBack
    }

    /// <summary>
    /// Writes the product's diagnostics to the trace listeners as "BDLC/category severity: text".
    /// LogToFile appends to the product's log file only when that file already exists.
    /// </summary>
    public static class Logger
    {
        public static void LogMessage(LogCategory category, string message)
        {
            // Messages that give no severity are logged as Medium.
            LogMessage(category, message, TraceSeverity.Medium);
        }

        public static void LogMessage(LogCategory category, string message, TraceSeverity severity)
        {
            // With a TextWriterTraceListener, category Update and "Job started" print "BDLC:
            // Medium Update: Job started". InvariantCulture keeps the line independent of the
            // thread's culture.
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}: {2}", severity, category, message), "BDLC");
        }

        public static void LogError(LogCategory category, string message, Exception exception)
        {
            // Errors that give no severity are logged as Unexpected.
            LogError(category, message, TraceSeverity.Unexpected, exception);
        }

        public static void LogError(LogCategory category, string message, TraceSeverity severity, Exception exception)
        {
            // Example: "Load failed" with an IOException whose message is "Denied" becomes "Load
            // failed [IOException: Denied]". A null exception adds nothing.
            LogMessage(category, message + (exception != null ? " [" + exception.GetType().Name + ": " + exception.Message + "]" : string.Empty), severity);
        }

        public static void LogError(LogCategory category, Exception exception)
        {
            // With the empty message, the logged text is only the bracketed exception part.
            LogError(category, string.Empty, exception);
        }

        public static void LogError(LogCategory category, string message)
        {
            // The null exception leaves the message without a bracketed suffix.
            LogError(category, message, null);
        }

        public static void LogError(Exception exception)
        {
            LogError(LogCategory.UnknownError, exception);
        }

        public static void LogToFile(string message)
        {
            try
            {
                // The file is never created here, so nothing is written until the file exists.
                if (!File.Exists(Constants.BDLC_PATH_LOG))
                    return;
                // Each entry is the local time in the current culture's format, a tab, dashes and
                // the message, ending in CRLF.
                File.AppendAllText(Constants.BDLC_PATH_LOG, $"{DateTime.Now}\t  ----- {message}\r\n");
            }
            catch (Exception)
            {
                // logging never throws
            }
        }
    }
}
