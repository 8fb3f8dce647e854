/*
 * Static startup helpers for a service that route conditions to the event log or the application
 * logger; they share no state, and InitializeGlobalErrorHandling initializes the event log writer
 * before subscribing the handler that uses it.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.System.Common
{
    public static class ServiceUtility
    {
        public static void InitializeGlobalErrorHandling()
        {
            EventLogLogger.Initialize();

            // Exception objects go to both the event log and the logger; any other thrown object
            // reaches only the event log, as its string form.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                var errMsg = e.ExceptionObject.ToString();

                if (e.ExceptionObject is Exception exception)
                {
                    EventLogLogger.WriteException(exception);
                    Logger.Write(LoggingLevel.Warning, "Unhandled exception catched. Details follow.");
                    Logger.LogException(exception);
                }
                else
                {
                    EventLogLogger.Write(EventLogEntryType.Error, errMsg);
                }
            };
        }

        public static void HandleInitializationError(Exception ex)
        {
            // A missing ServiceName setting is null and just drops out of the message.
            var serviceName = ConfigurationManager.AppSettings["ServiceName"];

            var msg = "The " + serviceName + " could not be initialized: '" + ex.Message + "'";

            // The original exception stays as InnerException.
            var exception = new ApplicationException(msg, ex);
            Logger.LogException(exception);
        }

        public static void LogLicenseInfo(string licensePath)
        {
            if (!File.Exists(licensePath))
            {
                Logger.Write(LoggingLevel.Warning,
                    "No license file exists at path '{0}'. Application is running in shareware mode", licensePath);
            }
        }

        public static string GetApplicationPlatform()
        {
            // IntPtr is 4 bytes in a 32-bit process, so this reports the process, not the OS.
            var is32Bit = Marshal.SizeOf(typeof(IntPtr)) == 4;

            var platform = is32Bit ? "32" : "64";

            return platform;
        }

        /// <summary>
        /// Calls to this method vanish from callers compiled without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public static void WriteDebugBuildWarning()
        {
            Logger.Write(LoggingLevel.Info,
                "This is a debug-build which is not intended to be used in a productive " +
                "environment nor being released to the public!");
        }
    }
}
