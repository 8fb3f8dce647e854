/*
 * Startup helpers for a hosted service. They attach a process-wide handler for unhandled
 * exceptions, log initialization failures, warn when no license file is present, report the
 * process bitness and flag debug builds. Output goes through Logger and EventLogLogger.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using global::System.Configuration;
    using Syrilix.Diagnostics;
    using global::System.IO;
    using global::System.Runtime.InteropServices;
    using global::System;
    using global::System.Diagnostics;

    #endregion

    public static class ServiceUtility
    {
        public static void InitializeGlobalErrorHandling()
        {
            // The event log logger is initialized before the handler that writes to it is
            // attached.
            EventLogLogger.Initialize();

            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                var message = e.ExceptionObject.ToString();
                var exception = e.ExceptionObject as Exception;
                // Exceptions go to both the event log and Logger. A thrown object that is not an
                // Exception goes only to the event log, as its ToString text.
                if (exception != null)
                {
                    EventLogLogger.WriteException(exception);
                    Logger.Write(
                        LoggingLevel.Warn,
                        "Unhandled exception catched. Details follow."
                    );
                    Logger.LogException(exception);
                }
                else
                {
                    EventLogLogger.Write(
                        EventLogEntryType.Error,
                        message
                    );
                }
            };
        }

        public static void HandleInitializationError(Exception ex)
        {
            // If the ServiceName setting is absent, string.Format inserts an empty string in its
            // place. The original exception stays attached as the inner exception.
            var serviceName = ConfigurationManager.AppSettings["ServiceName"];
            Logger.LogException(new ApplicationException(
                string.Format("The {0} could not be initialized: '{1}'", serviceName, ex.Message), ex));
        }

        public static void LogLicenseInfo(string licensePath)
        {
            // Only a missing file is logged; an existing file produces no message.
            if (!File.Exists(licensePath))
            {
                Logger.Write(LoggingLevel.Warn, "No license file exists at path '{0}'. Application is running in shareware mode", licensePath);
            }
        }

        public static string GetApplicationPlatform()
        {
            // Pointer size decides the result: 4 bytes means a 32-bit process, and any other size
            // is reported as "64".
            return Marshal.SizeOf(typeof(IntPtr)) == 4 ? "32" : "64";
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from callers compiled without the
        /// DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        public static void WriteDebugBuildWarning()
        {
            Logger.Write(LoggingLevel.Info, "This is a debug-build which is not intended to be used in a productive environment nor being released to the public!");
        }
    }
}
