/*
 * Entry-point model for the scheduler. Initialize builds the run mode list, sets up global error
 * handling and prepares the synchronization system, and on any failure reports it through
 * ServiceUtility and returns false. Run optionally launches a debugger, then hands the arguments
 * to the first run mode whose CanHandleArguments accepts them. Initialize must succeed before Run,
 * because Run uses the list it creates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.System.Client;
using Syrilix.Data.Synchronization.System.Common;

using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Scheduler
{
    class ProgramModel
    {
        private const string LAUNCH_DEBUGGER_ARGUMENT = "-launchDebugger";

        private IEnumerable<RunMode> _runModes;

        public bool Initialize()
        {
            try
            {
                InitializeRunModes();
                ServiceUtility.InitializeGlobalErrorHandling();
                InitializeSynchronizationManager();
                return true;
            }
            catch (Exception ex)
            {
                ServiceUtility.HandleInitializationError(ex);
                return false;
            }
        }

        private void InitializeRunModes()
        {
            // Order sets precedence because the first match wins. Arguments accepted by both
            // InteractiveRunMode and ExecuteSpecificConnectionRunMode go to the interactive mode.
            _runModes = new RunMode[]
                {
                    new ServiceRunMode(), 
                    new ServiceSimulationRunMode(), 
                    new InteractiveRunMode(),
                    new ExecuteScheduledConnectionsRunMode(),
                    new ExecuteSpecificConnectionRunMode(),
                    new InvalidArgumentsRunMode(),
                };
        }

        private static void InitializeSynchronizationManager()
        {
            // The all-users data path comes from configuration, defaulting to the common
            // application data folder. It is exported as an environment variable before
            // CurrentSystem is used below.
            var allUsersProfile = ConfigurationUtility.GetConfigurationSetting<string>("CloudConnector", "AllUsersProfile_AppData", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE_APPDATA", allUsersProfile);

            // Debug is the lowest level set here, so all log levels are written from this point
            // on.
            Logger.MinLoggingLevel = LoggingLevel.Debug;
            Logger.Write(LoggingLevel.Info, "Syrilix Scheduling Service version {0} running in {1} bit mode on CLR {2}", SynchronizationManager.CurrentSystem.GetVersion(), ServiceUtility.GetApplicationPlatform(), global::System.Reflection.Assembly.GetExecutingAssembly().ImageRuntimeVersion);
        }

        public void Run(string[] args)
        {
            if (args.Contains(LAUNCH_DEBUGGER_ARGUMENT, StringComparer.InvariantCultureIgnoreCase))
            {
                Debugger.Launch();
            }

            // First throws when nothing matches, which the always-true fallback prevents.
            var runner = _runModes.First(x => x.CanHandleArguments(args));

            runner.Run(args);
        }
    }
}
