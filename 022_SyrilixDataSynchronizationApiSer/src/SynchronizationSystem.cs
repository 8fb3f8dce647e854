/*
 * Exposes the synchronization manager's current system as a static service that starts itself on
 * first use. Initialize reads the data directory and license path from app settings and starts the
 * manager. It then sets the logger's minimum level from the stored global log level. Connection
 * calls pass straight through, except that a cached name list lets ConnectionExists skip reloading
 * on a hit.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.MainSystem;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Api.Server
{
    internal static class SynchronizationSystem
    {
        /// <summary>
        /// Starts empty, so the first ConnectionExists call always reloads; only GetConnections
        /// replaces this list.
        /// </summary>
        private static IEnumerable<IConnectionDefinition> _connections = new IConnectionDefinition[] { };

        public static ISynchronizationSystem SyncService
        {
            get
            {
                // Any access while the manager has no current system runs Initialize first.
                if (SynchronizationManager.CurrentSystem == null)
                {
                    Initialize();
                }

                return SynchronizationManager.CurrentSystem;
            }
        }

        public static void Initialize()
        {
            var dataDirectory = ConfigurationManager.AppSettings["DataDirectory"];
            var licenseFile = ConfigurationManager.AppSettings["LicenseFilePath"];
            SynchronizationManager.Initialize(dataDirectory, licenseFile);
            // Enum.Parse throws if the stored level name matches no LoggingLevel member, which
            // aborts initialization.
            Logger.MinLoggingLevel = (LoggingLevel) Enum.Parse(typeof(LoggingLevel), SynchronizationManager.CurrentSystem.GetGlobalLogLevel());
            Logger.Write(LoggingLevel.Fatal, "Syrilix Synchronization Backend Service version {0} running in {1} bit mode on CLR {2} with log level {3} and security protocol {4}",
                SynchronizationManager.CurrentSystem.GetVersion(), SynchronizationManager.CurrentSystem.GetBackendServerArchitecture(),
                global::System.Reflection.Assembly.GetExecutingAssembly().ImageRuntimeVersion, Logger.MinLoggingLevel, global::System.Net.ServicePointManager.SecurityProtocol);
        }

        public static bool ConnectionExists(string name)
        {
            // reload the cached connections only if the name is not among them
            if (_connections.All(x => x.Name != name))
            {
                GetConnections();
            }
            // Rechecks against the reloaded list: with cache [A], asking for B reloads and returns
            // true only if the service now lists B.
            return _connections.Select(x => x.Name).Contains(name);
        }

        public static IEnumerable<IConnectionDefinition> GetConnections()
        {
            _connections = SyncService.GetConnections();
            return _connections;
        }

        public static IEnumerable<IInvalidConnectionDefinition> GetInvalidConnections()
        {
            return SyncService.GetInvalidConnections();
        }

        public static IConnectionDefinition GetConnection(string name)
        {
            return SyncService.GetConnection(name);
        }

        public static void DeleteConnection(string name)
        {
            SyncService.DeleteConnection(name);
        }

        /// <summary>
        /// Looks up the definition by name first, because the service duplicates from a definition
        /// object.
        /// </summary>
        public static void DuplicateConnection(string name, string newName)
        {
            var connection = GetConnection(name);
            SyncService.DuplicateConnection(connection, newName);
        }
    }
}
