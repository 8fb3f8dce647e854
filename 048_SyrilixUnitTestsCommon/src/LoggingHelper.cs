using Syrilix.Diagnostics;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Syrilix.UnitTests.Common
{
    public static class LoggingHelper
    {
        //NLog does NOT support multiple configurations, the last initialization wins
        // therefore we have to synchronize the test initialization to avoid configuration conflicts
        private static readonly object _lock = new object();

        /// <summary>
        /// Setup logging with the given targets.
        /// </summary>
        public static void SetupLogging(params Target[] targets)
        {
            // Test runs can call this from several threads, and each call changes the single
            // global configuration.
            lock (_lock)
            {
                Syrilix.Diagnostics.Logger.MinLoggingLevel = LoggingLevel.Crumbs;

                // The existing configuration is extended rather than replaced, so targets from
                // earlier calls stay active.
                if (LogManager.Configuration == null)
                {
                    LogManager.Configuration = new NLog.Config.LoggingConfiguration();
                }

                foreach (var target in targets)
                {
                    AddLogger(target.Name, target);
                }
                // Without this, loggers created before the change keep their old rules.
                LogManager.ReconfigExistingLoggers();
            }
        }

        /// <summary>
        /// Activates the default debugger and console logger.
        /// </summary>
        public static void SetupLogging()
        {
            SetupLogging(CreateDebuggerTarget(), CreateConsoleTarget());
        }

        /// <summary>
        /// Activates the default debugger, console and file logger.
        /// </summary>
        public static void SetupLogging(string filename)
        {
            // The file name gets a ".log" extension appended, so the caller passes only the base
            // name.
            SetupLogging(CreateDebuggerTarget(), CreateConsoleTarget(), new FileTarget("File") { FileName = @"C:\ProgramData\Syrilix Cloud Connector\Logs\"+filename+".log" });
        }

        private static DebuggerTarget CreateDebuggerTarget()
        {
            return new DebuggerTarget("Visual Studio")
            {
                Layout = @"${level}: ${message}"
            };
        }

        private static ConsoleTarget CreateConsoleTarget()
        {
            return new ConsoleTarget("Console")
            {
                Layout = @"${level}: ${message}"
            };
        }

        private static void AddLogger(string name, Target target)
        {
            //if target already exists -> reuse
            if (LogManager.Configuration.FindTargetByName(name) != null)
            {
                return;
            }
            // Trace and above go to every logger name.
            LoggingRule rule = new LoggingRule("*", LogLevel.Trace, target);
            LogManager.Configuration.AddTarget(name, target);
            LogManager.Configuration.LoggingRules.Add(rule);
        }
    }
}
