using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Licensing;
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.Persistence;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.MainSystem
{
    /// <summary>
    /// Provides access to the synchronization system.
    /// </summary>
    public static class SynchronizationManager
    {
        private const string REGISTRATION_CODE_REGISTRY_PATH = @"HKEY_LOCAL_MACHINE\SOFTWARE\01XE\RegistrationCode";
        /// <summary>
        /// The default priority for the system synchronization thread. The default is below normal.
        /// </summary>
        /// <remarks>This value can be changed by providing a setting with the key <c>SynchronizationThreadPriority</c> in the configuration file.</remarks>
        private const ThreadPriority DEFAULT_THREAD_PRIORITY = ThreadPriority.BelowNormal;
        /// <summary>
        /// The default time to wait for a thread abort before reporting an error to the caller.
        /// </summary>
        /// <remarks>This value can be changed by providing a setting with the key <c>SynchronizationAbortTimeout</c> in the configuration file.</remarks>
        private const int DEFAULT_ABORT_TIMEOUT = 50;

        /// <summary>
        /// The default memory used before connections in execution get aborted to free up memory.
        /// </summary>
        /// <remarks>This value can be changed by providing a setting with the key <c>MemoryWatchdogThresholdInMb</c> in the configuration file.</remarks>
        private const int DEFAULT_MEMORY_WATCHDOG_THRESHOLD_IN_MB = 100;

        /// <summary>
        /// The default interval in which the avilable memory is checked.
        /// </summary>
        /// <remarks>This value can be changed by providing a setting with the key <c>MemoryWatchdogPollingIntervalInMilliseconds</c> in the configuration file.</remarks>
        private const int DEFAULT_MEMORY_WATCHDOG_INTERVAL_IN_MILLISECONDS = 500;

        private static ISynchronizationSystem _system;
        private static ILicense _license;
        private static MemoryWatchdog _watchdog;

        /// <summary>
        /// Gets a reference to the running synchronization system implementation.
        /// </summary>
        [CLSCompliant(false)]
        public static ISynchronizationSystem CurrentSystem
        {
            get
            {
                if (_system == null)
                {
                    // Any access before Initialize has assigned _system throws here instead of
                    // returning null.
                    throw new NotInitializedException();
                }

                return _system;
            }
        }

        /// <summary>
        /// Initializes the synchronization system included in the synchronization tool package.
        /// </summary>
        /// <param name="dataDirectory">The directory to store configuration files in.</param>
        /// <param name="licenseFilePath">The path to the license file.</param>
        public static void Initialize(string dataDirectory, string licenseFilePath)
        {
            // A missing registry value falls back to an empty string, so initialization continues
            // without a registration code.
            var registrationCode = RegistryUtility.ReadValue<string>(REGISTRATION_CODE_REGISTRY_PATH, string.Empty);
            _license = new Data.Licensing.License(licenseFilePath, GetProductVersion());

            // Variables such as %ProgramData% in the data directory are expanded before the
            // persistence provider and entity factory receive the path.
            dataDirectory = Environment.ExpandEnvironmentVariables(dataDirectory);
            var synchronizationTracker = new SynchronizationTracker(new GeneralEventData(_license, registrationCode, GetProductVersion()));
            // The tracker is notified through this callback whenever the persistence provider
            // reports a changed connection.
            var persistanceProvider = new FilePersistenceProvider(dataDirectory, synchronizationTracker.TrackConnectionChanged);

            var factory = new EntityFactory(dataDirectory, _license);

            var synchronizationThreadPriority = ConfigurationUtility.GetConfigurationSetting("CloudConnector", "SynchronizationThreadPriority", DEFAULT_THREAD_PRIORITY);
            var abortTimeout = ConfigurationUtility.GetConfigurationSetting("CloudConnector", "SynchronizationAbortTimeout", DEFAULT_ABORT_TIMEOUT);

            // The system must exist before the watchdog is created, because the watchdog's abort
            // callback reads _system.
            _system = new SynchronizationSystem(persistanceProvider, _license, factory, synchronizationThreadPriority, abortTimeout, synchronizationTracker);

            var memoryWatchdogThreshold = ConfigurationUtility.GetConfigurationSetting("CloudConnector", "MemoryWatchdogThresholdInMb", DEFAULT_MEMORY_WATCHDOG_THRESHOLD_IN_MB);
            var memoryWatchdogPollingInterval = ConfigurationUtility.GetConfigurationSetting("CloudConnector", "MemoryWatchdogPollingIntervalInMilliseconds", DEFAULT_MEMORY_WATCHDOG_INTERVAL_IN_MILLISECONDS);
            _watchdog = new MemoryWatchdog(AbortConnectionsToFreeMemory, memoryWatchdogThreshold, memoryWatchdogPollingInterval);

            // A failed license check is logged as critical but does not stop initialization. The
            // watchdog still starts and the system stays usable.
            var validationError = _system.ValidateLicense();
            if (!string.IsNullOrEmpty(validationError))
            {
                Logger.Write(LoggingLevel.Critical, validationError);
            }

            var runtimeVersion = Assembly.GetExecutingAssembly().ImageRuntimeVersion;

            // The watchdog starts last, once the system and license are in place. A second
            // Initialize call replaces the static fields without stopping the earlier watchdog.
            _watchdog.Start();

            Logger.Write(LoggingLevel.Info, "-> System successfully initialized. Current product version: {0} (CRL {1}), Edition {2}",
                GetProductVersion(), runtimeVersion, _license.ProductEdition);
        }

        private static void AbortConnectionsToFreeMemory()
        {
            // The watchdog starts only after _system is assigned in Initialize, so _system is set
            // whenever this callback runs.
            var connections = _system.GetConnections();
            var executionStates = _system.GetExecutingConnectionsStatus();
            // Only the first running connection in the order of GetConnections is aborted per
            // watchdog callback. If memory stays low, later polls abort the next running one.
            var candidate = connections.Where(x => executionStates.ContainsKey(x.Name) && executionStates[x.Name].IsRunning)
                .FirstOrDefault();

            if (candidate == null)
            {
                // When no connection is running there is nothing to free, so low memory is only
                // logged.
                Logger.Write(LoggingLevel.Critical, $"Low available memory detected (less than {_watchdog.ThresholdInMb} MB).");
                return;
            }

            Logger.Write(LoggingLevel.Critical, $"Aborting the connection '{candidate.Name}' due to low available memory (less than {_watchdog.ThresholdInMb} MB).");
            _system.AbortSynchronization(candidate.Name);
        }

        /// <summary>
        /// Gets the version of the current synchronization product.
        /// </summary>
        /// <returns>Version of the synchronization product.</returns>
        public static Version GetProductVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
