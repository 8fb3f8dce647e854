/*
 * Static front end that formats messages, drops those below MinLoggingLevel and sends the rest to
 * one lazily created NLog logger, tagging each event with the caller's ThreadContextIdentifier.
 * Exceptions are written as a headline at the chosen level followed by Debug lines with machine
 * details and a recursive dump of the exception chain. Failures inside Write go to
 * HandleException, whose behaviour LoggingExceptionHandling selects.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using NLog;

namespace Syrilix.Diagnostics
{
    public static partial class Logger
    {
        private const string INVALID_LOG_LEVEL_MESSAGE = "The logging level '{0}' is unknown!";
        private const string LOGGER_CONFIG_NAME = "L2Logger";
        private static readonly object _createLoggerLock = new object();

        private static NLog.ILogger _logger;

        /// <summary>
        /// Compared by the enum order of LoggingLevel, so with the default Warn, Trace, Debug and
        /// Info messages are dropped before reaching NLog.
        /// </summary>
        public static LoggingLevel MinLoggingLevel { get; set; } = LoggingLevel.Warn;

        /// <summary>
        /// Defaults to Ignore, the first enum member, so logging errors are swallowed unless set
        /// otherwise.
        /// </summary>
        public static ExceptionHandling LoggingExceptionHandling { get; set; }

        public static string ThreadContextIdentifier
        {
            get { return ThreadContextStorage.Get(); }
            set { ThreadContextStorage.Set(value); }
        }

        /// <summary>
        /// String.Format runs only when args are passed, so a message without args keeps any braces
        /// literally; with args, a malformed format throws inside the try and goes to
        /// HandleException.
        /// </summary>
        public static void Write(LoggingLevel level, string message, params object[] args)
        {
            if (level < MinLoggingLevel)
                return;

            try
            {
                NLog.ILogger logger = GetLogger();
                LogLevel logLevel = GetLogLevel(level);

                if (args.Any()) message = String.Format(message, args);

                var logEventInfo = new LogEventInfo(logLevel, "", message);

                // Also attached as an event property; LogEntryTarget reads the identifier straight
                // from ThreadContextIdentifier instead.
                logEventInfo.Properties.Add("ThreadContextIdentifier", ThreadContextIdentifier);

                logger.Log(logEventInfo);
            }
            catch (ThreadAbortException)
            {
                //Application is shutting down, ignore this exception
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public static void LogException(Exception ex)
        {
            LogException(LoggingLevel.Fatal, ex);
        }

        /// <summary>
        /// The message is written at the given level, but the detail lines are always written at
        /// Debug, so with the default Warn minimum only the message appears.
        /// </summary>
        public static void LogException(LoggingLevel level, Exception ex)
        {
            Write(level, ex.Message);
            LogExceptionDetails(ex);
        }

        private static void LogExceptionDetails(Exception ex)
        {
            Write(LoggingLevel.Debug, "    Detailed error information");
            DumpInfo(LoggingLevel.Debug, "Machine", Environment.MachineName);
            DumpInfo(LoggingLevel.Debug, "OS-Version", Environment.OSVersion);
            DumpInfo(LoggingLevel.Debug, "CPU count", Environment.ProcessorCount);
            DumpInfo(LoggingLevel.Debug, "Domain", Environment.UserDomainName);
            DumpInfo(LoggingLevel.Debug, "User", Environment.UserName);
            DumpInfo(LoggingLevel.Debug, "Thread", $"{Thread.CurrentThread.ManagedThreadId} ({Thread.CurrentThread.Name})");
            DumpInfo(LoggingLevel.Debug, "Assembly-Version", Assembly.GetExecutingAssembly().GetName().Version);
            DumpInfo(LoggingLevel.Debug, "CLR-Version", Assembly.GetExecutingAssembly().ImageRuntimeVersion);
            // A pointer size of 4 bytes means a 32-bit process; anything else is reported as 64.
            DumpInfo(LoggingLevel.Debug, "Architecture", Marshal.SizeOf(typeof(IntPtr)) == 4 ? "32" : "64");

            LogExceptionDetails(LoggingLevel.Debug, ex, "Exception details", 1);
        }

        public static void DumpInfo(string caption, object data)
        {
            DumpInfo(LoggingLevel.Trace, caption, data);
        }

        /// <summary>
        /// Skips null data and empty strings; otherwise the caption gets a colon and is padded to
        /// 15 characters, so a CPU count of 8 prints as "    CPU count:     8".
        /// </summary>
        public static void DumpInfo(LoggingLevel level, string caption, object data)
        {
            if ((data as string) == string.Empty) return;

            if (data == null) return;

            Write(level, "    {0}{1}", (caption + ":").PadRight(15), data);
        }

        private static LogLevel GetLogLevel(LoggingLevel level)
        {
            switch (level)
            {
                case LoggingLevel.Trace:
                    return LogLevel.Trace;
                case LoggingLevel.Debug:
                    return LogLevel.Debug;
                case LoggingLevel.Warn:
                    return LogLevel.Warn;
                case LoggingLevel.Fatal:
                    return LogLevel.Fatal;
                case LoggingLevel.Info:
                    return LogLevel.Info;
                case LoggingLevel.Error:
                    return LogLevel.Error;
            }

            throw new ArgumentOutOfRangeException(
                string.Format(CultureInfo.CurrentCulture, INVALID_LOG_LEVEL_MESSAGE, level));
        }

        /// <summary>
        /// Created once under the lock and reused; every later call returns the cached logger.
        /// </summary>
        private static NLog.ILogger GetLogger()
        {
            lock (_createLoggerLock)
            {
                if (_logger == null)
                    _logger = LogManager.GetLogger(LOGGER_CONFIG_NAME);
            }

            return _logger;
        }

        /// <summary>
        /// Throw rethrows the exception to the caller of Write; Log wraps it in a LoggingException
        /// and writes it through LogException with NLog's ThrowExceptions off, setting it back to
        /// true afterwards whatever it was before.
        /// </summary>
        private static void HandleException(Exception ex)
        {
            if (LoggingExceptionHandling == ExceptionHandling.Ignore)
                return;

            if (LoggingExceptionHandling == ExceptionHandling.Throw)
                throw ex;

            var loggingException = new LoggingException($"Error during logging: {ex.Message}", ex);
            LogManager.ThrowExceptions = false;
            try
            {
                LogException(loggingException);
            }
            catch (Exception)
            {
                // Ignoring
            }
            finally
            {
                LogManager.ThrowExceptions = true;
            }
        }


        /// <summary>
        /// Walks the InnerException chain recursively, numbering each level: the outer exception is
        /// titled by the caller, its inner one "Inner exception 1 details", the next "Inner
        /// exception 2 details", until InnerException is null.
        /// </summary>
        private static void LogExceptionDetails(LoggingLevel level,
            Exception ex,
            string title,
            int innerExceptionLevel)
        {
            Write(level, "    ");
            Write(level, "    {0}:", title);

            DumpInfo(level, "Message", ex.Message);
            DumpInfo(level, "Type", ex.GetType());
            DumpInfo(level, "Help-Link", ex.HelpLink);
            DumpInfo(level, "Source", ex.Source);

            // Each Data entry is printed with its key as the caption.
            foreach (string key in ex.Data.Keys)
                DumpInfo(level, key, ex.Data[key]);

            Write(level, "    Stack-trace: {0}{1}", Environment.NewLine, ex.StackTrace);

            if (ex.InnerException == null)
                return;

            string title2 = $"Inner exception {innerExceptionLevel} details";
            LogExceptionDetails(level, ex.InnerException, title2, innerExceptionLevel + 1);
        }
    }
}
