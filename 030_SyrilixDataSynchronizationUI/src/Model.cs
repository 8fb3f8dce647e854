/*
 * A process-wide facade between the UI and the synchronization system, reached through Current,
 * which creates it on first use over SynchronizationManager.CurrentSystem. Most members forward to
 * that system. On top of that it picks unique names for new and copied connections, raises events
 * for creation, deletion and duplication, and caches providers by invariant name. Before loading,
 * testing, validating or synchronizing, it runs client-side authentication for data entities that
 * need it. Static members manage the scheduler and backend Windows services, the license dates,
 * the global log level and a configuration flag.
 */
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.System.Client;
using Syrilix.Web;
using System.Data;
using System.Linq;
using System.ServiceProcess;
using Syrilix.CloudConnector.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Syrilix.Diagnostics;
using LogEntry = Syrilix.Data.Synchronization.Common.LogEntry;

namespace Syrilix.Data.Synchronization.UI
{
    /// <remarks>This class should be thread safe at least to the point,
    /// just one thread is accessing it at any given time.</remarks>
    internal class Model
    {
        /// <summary>
        /// Milliseconds (30 s) the worker thread waits, after a synchronization request, for the
        /// system to report the connection as running.
        /// </summary>
        private const int SYNCHRONIZATION_START_TIMEOUT = 30000;

        public event EventHandler<TypedEventArgs<IConnectionDefinition>> ConnectionCreated;
        public event EventHandler<TypedEventArgs<string>> ConnectionDeleted;
        public event EventHandler<TypedEventArgs<IConnectionDefinition>> ConnectionDuplicated;

        public IEnumerable<IConnectionDefinition> Connections
        {
            get {
                return _synchronizationSystem.GetConnections();
            }
        }

        public static Model Current
        {
            // Created from the current synchronization system on first access and reused after
            // that.
            get { return _model ?? (_model = new Model(SynchronizationManager.CurrentSystem)); }
        }

        /// <summary>
        /// Client-side authentication tries an ADAL-based factory and a dynamic factory through one
        /// aggregate, and both share the same persistence handler factory.
        /// </summary>
        private Model(ISynchronizationSystem synchronizationSystem)
        {
            _synchronizationSystem = synchronizationSystem;

            var fileSystem = new SafeIOFileSystem();
            var persistenceHandlerFactory = AuthenticationPersistence.GetHandlerFactory();
            var adalAuthenticationFactory = new AdalAuthenticationFactory(persistenceHandlerFactory, true);
            var dynamicAuthenticationFactory = new DynamicAuthenticationFactory(AuthenticationPersistence.AuthenticationsPath, true, fileSystem, persistenceHandlerFactory);
            var authenticationFactory = new AggregatedAuthenticationFactory(new IAuthenticationFactory[] { adalAuthenticationFactory, dynamicAuthenticationFactory });

            _clientSideAuthentication = new ClientSideAuthentication(authenticationFactory);
        }

        public static LoggingLevel GlobalLogLevel
        {
            get
            {
                // The system returns the level as an enum member name. Enum.Parse throws
                // ArgumentException when that name is not a LoggingLevel member. The setter stores
                // value.ToString(), which parses back.
                return (LoggingLevel)Enum.Parse(typeof(LoggingLevel), SynchronizationManager.CurrentSystem.GetGlobalLogLevel());
            }
            set
            {
                SynchronizationManager.CurrentSystem.UpdateGlobalLogLevel(value.ToString());
            }
        }
        
        public static LicenseExpirationInfo LicenseExpirationInfo
        {
            get
            {
                // Read from the system on every access; a null date gives an info with both dates
                // null.
                return LicenseExpirationInfo.Create(SynchronizationManager.CurrentSystem.GetLicenseExpirationDate());
            }
        }

        public IEnumerable<IInvalidConnectionDefinition> InvalidConnections
        {
            get
            {
                return _synchronizationSystem.GetInvalidConnections();
            }
        }

        public static bool ShowEnterpriseFeatures
        {
            get
            {
                return ConfigurationUtility.GetConfigurationSetting<bool>("CloudConnector", "ShowEnterpriseFeatures", true);
            }
            set
            {
                ConfigurationUtility.SetConfigurationSetting<bool>("CloudConnector", "ShowEnterpriseFeatures", value);
            }
        }

        /// <summary>
        /// Creates the connection under a free name, then reads it back so the event carries the
        /// stored definition.
        /// </summary>
        public void CreateNewConnection()
        {
            var connectionName = GetConnectionName();
            _synchronizationSystem.CreateConnection(connectionName);
            var connection = _synchronizationSystem.GetConnection(connectionName);
            OnConnectionCreated(connection);
        }

        public void DuplicateConnection(IConnectionDefinition connection)
        {
            // The copy is named as in GetCopyConnectionName and read back by that name for the
            // event.
            var connectionName = GetCopyConnectionName(connection.Name);

            _synchronizationSystem.DuplicateConnection(connection, connectionName);
            var newconnection = _synchronizationSystem.GetConnection(connectionName);
            OnConnectionDuplicated(newconnection);
        }

        public void DeleteConnection(string connectionName)
        {
            _synchronizationSystem.DeleteConnection(connectionName);
            OnConnectionDeleted(connectionName);
        }

        public bool NeedsClientSideAuthentication(IDataEntityDefinition entity)
        {
            return _clientSideAuthentication.NeedsClientAuthentication(entity.ProviderInvariantName, entity.ConnectionString);
        }

        public void ExecuteClientSideAuthentication(IDataEntityDefinition entity, bool forceNewAuth)
        {
            _clientSideAuthentication.Authenticate(entity.ProviderInvariantName, entity.ConnectionString, forceNewAuth);
        }

        public DataTable LoadData(IConnectionDefinition connection, IDataEntityDefinition entity, int recordCount, bool includeDynamicColumns = true)
        {
            // Authentication comes first, so the load runs with credentials already in place.
            ExecuteClientSideAuthenticationIfNeeded(entity, false);

            if (!includeDynamicColumns)
            {
                // Works on a copy, so the caller's entity keeps its dynamic columns and primary
                // key.
                var entityWithoutDynamicColumns = new DataEntityDefinition();
                entity.CopyTo(entityWithoutDynamicColumns);

                RemoveDynamicColumns(entityWithoutDynamicColumns);

                entity = entityWithoutDynamicColumns;
            }

            return _synchronizationSystem.LoadData(connection.Name, entity, recordCount);
        }

        public void Save(IConnectionDefinition connection)
        {
            SetEntityNamesToMapping(connection);
            _synchronizationSystem.UpdateConnection(connection);
        }

        private static void SetEntityNamesToMapping(IConnectionDefinition connection)
        {
            // Each mapping takes its left and right entity names from entity definitions 0 and 1.
            // When mappings exist, both of those definitions must be present for the indexing to
            // succeed.
            foreach (var mapping in connection.MappingDefinition.Mappings)
            {
                mapping.LeftDataEntity = connection.DataEntityDefinitions[0].Name;
                mapping.RightDataEntity = connection.DataEntityDefinitions[1].Name;
            }
        }

        public void Synchronize(IConnectionDefinition connection)
        {
            Synchronize(connection, () => _synchronizationSystem.Synchronize(connection.Name));
        }

        public void Synchronize(IConnectionDefinition connection, bool ignoreDeletionProtection)
        {
            Synchronize(connection, () => _synchronizationSystem.Synchronize(connection.Name, ignoreDeletionProtection));
        }

        /// <summary>
        /// Authentication runs on the calling thread. A worker thread named after the connection
        /// then starts the run and waits until the system reports it as running. Join blocks the
        /// caller until the worker ends, and any exception the worker hit is thrown again from
        /// here.
        /// </summary>
        private void Synchronize(IConnectionDefinition connection, Action runSync)
        {
            Exception synchronizationException = null;

            //client-side authentication (if needed) must be started from the same thread which runs the synchronization (GUI thread)

            ExecuteClientSideAuthenticationIfNeeded(connection, EntitySide.Left, false);
            ExecuteClientSideAuthenticationIfNeeded(connection, EntitySide.Right, false);

            var thread = new Thread(() =>
            {
                try
                {
                    runSync();

                    var timer = Stopwatch.StartNew(); 
                    
                    // Polls without pausing, so each pass is one status call to the system until
                    // IsRunning is true or the timeout passes.
                    while (!_synchronizationSystem.GetExecutionState(connection.Name).IsRunning)
                    {
                        var elapsed = timer.ElapsedMilliseconds;
                        if (elapsed > SYNCHRONIZATION_START_TIMEOUT)
                        {
                            // Reached once more than 30 000 ms have passed without the system
                            // reporting a run; the message states the timeout.
                            throw new global::System.TimeoutException(string.Format(SYNCHRONIZATION_TIMEOUT_MESSAGE, SYNCHRONIZATION_START_TIMEOUT));
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Stored and read only after Join, so the calling thread sees the value the
                    // worker wrote.
                    synchronizationException = ex;
                }
            }) {Name = connection.Name};
            thread.Start();
            thread.Join();


            if (synchronizationException != null)
                throw synchronizationException;
        }

        private const string SYNCHRONIZATION_TIMEOUT_MESSAGE = "The synchronization system did not respond to a synchronization request within the timeout of {0} milliseconds!";

        public static string GetServiceState()
        {
            return ServiceHelper.GetServiceState(SERVICE_NAME);
        }

        public static StartMode GetServiceStartMode()
        {
            return ServiceHelper.GetSchedulingServiceStartMode();
        }

        public static bool IsBackendServiceRunMode32()
        {
            return ServiceHelper.GetBackendServiceRunMode() == 32;
        }

        public int GetBackendServerArchitecture()
        {
            return _synchronizationSystem.GetBackendServerArchitecture();
        }

        public IEnumerable<LogEntry> GetLog(string connectionName)
        {
            return _synchronizationSystem.GetLog(connectionName);
        }

        public void DeleteLogs(string connectionName)
        {
            _synchronizationSystem.DeleteLogs(connectionName);
        }

        public IExecutionInformation GetExecutionState(string connectionName)
        {
            return _synchronizationSystem.GetExecutionState(connectionName);
        }

        public IEnumerable<ISynchronizationResult> GetHistory(string connectionName)
        {
            return _synchronizationSystem.GetHistory(connectionName);
        }

        public IDictionary<string, IEnumerable<ISynchronizationResult>> GetAllHistories(MaximumNumber count)
        {
            return _synchronizationSystem.GetAllHistories(count);
        }

        public IDictionary<string, IExecutionInformation> GetExecutingConnectionsStatus()
        {
            return _synchronizationSystem.GetExecutingConnectionsStatus();
        }

        public void AbortSynchronization(string connectionName)
        {
            _synchronizationSystem.AbortSynchronization(connectionName);
        }


        public string GetLicenseError()
        {
            return _synchronizationSystem.ValidateLicense();
        }

        public bool IsLicenseInstalled()
        {
            return _synchronizationSystem.IsLicenseInstalled();
        }

		public static void StartService()
        {
            ServiceHelper.StartService(SERVICE_NAME, timeoutMilliseconds:SERVICE_STATE_TIMEOUT);
        }

        /// <summary>
        /// Both sides are authenticated where needed before the system checks the mapping.
        /// </summary>
        public void ValidateMapping(IConnectionDefinition connection)
        {
            ExecuteClientSideAuthenticationIfNeeded(connection, EntitySide.Left, false);
            ExecuteClientSideAuthenticationIfNeeded(connection, EntitySide.Right, false);
            _synchronizationSystem.ValidateMapping(connection);
        }

		public static void StopService()
        {
            ServiceHelper.StopService(SERVICE_NAME, timeoutMilliseconds:SERVICE_STATE_TIMEOUT);
        }

        public static void SetServiceStartMode(StartMode mode)
        {
            ServiceHelper.ChangeSchedulingServiceStartMode(mode);
        }

        public static void SetServiceRunMode32(bool backendServiceRunMode32)
        {
            ServiceHelper.SetBackendServiceRunMode(BACKEND_SERVICE_NAME, backendServiceRunMode32, SERVICE_STATE_TIMEOUT);
        }

        public IEnumerable<IProviderDefinition> GetAvailableProviders()
        {
            // Providers are fetched once and then served from the cache until ReloadProviders is
            // called.
            LoadProviders();

            return _providers.Values;
        }

        public bool ProviderExists(string invariantName)
        {
            LoadProviders();

            return _providers.ContainsKey(invariantName);
        }

        public IProviderDefinition GetProvider(string invariantName)
        {
            LoadProviders();

            if (_providers.ContainsKey(invariantName))
                return _providers[invariantName];

            // An unknown invariant name throws instead of returning null.
            throw new ArgumentOutOfRangeException(string.Format(Texts.ProviderNotAvailableMessage, invariantName));
        }

        private void LoadProviders()
        {
            if (_providers != null)
                return;

            ReloadProviders();
        }

        public void ReloadProviders()
        {
            // Rebuilds the cache from scratch. Dictionary.Add throws ArgumentException if two
            // providers share an invariant name.
            var providers = _synchronizationSystem.GetAvailableProviders();
            _providers = new Dictionary<string, IProviderDefinition>();
            foreach (var provider in providers)
                _providers.Add(provider.InvariantName, provider);
        }

        public void InstallLicense(string licensePath)
        {
            // Decodes the file as text (UTF-8 unless a byte order mark says otherwise) and passes
            // it on as UTF-8 bytes without a byte order mark.
            using (var reader = new StreamReader(File.OpenRead(licensePath)))
            {
                _synchronizationSystem.InstallLicense(Encoding.UTF8.GetBytes(reader.ReadToEnd()));
            }
        }

        public IConnectionDefinition RenameConnection(string name, string newName)
        {
            // Returns the definition read back under the new name.
            _synchronizationSystem.RenameConnection(name, newName);

            return _synchronizationSystem.GetConnection(newName);
        }

        public void CreateSupportFilesPackage(string connectionName, string zipFilePath)
        {
            // A null or empty connection name or path throws ArgumentNullException before any
            // content is requested.
            if (string.IsNullOrEmpty(connectionName))
            {
                throw ErrorHandling.CreateException<ArgumentNullException>("connectionName");
            }
            
            if (string.IsNullOrEmpty(zipFilePath))
            {
                throw ErrorHandling.CreateException<ArgumentNullException>("zipFilePath");
            }

            using (var supportFilesPackageContent = _synchronizationSystem.GetSupportFilesPackageContent(connectionName))
            using (var fileStream = new FileStream(zipFilePath, FileMode.Create, FileAccess.Write))
            {
                // Rewinds first, so the whole content is written wherever the system left the
                // stream position; this needs a seekable stream.
                supportFilesPackageContent.Position = 0;
                supportFilesPackageContent.CopyTo(fileStream);
            }
        }

        public IEnumerable<IDynamicColumnValidation> ValidateDynamicColumn(string connectionName, EntitySide entitySide, IDynamicColumnDefinition dynamicColumn)
        {
            return _synchronizationSystem.ValidateDynamicColumn(connectionName, entitySide, dynamicColumn);
        }

        public void TestConnection(string connectionName, IDataEntityDefinition dataEntity)
        {
            // Only the given entity is authenticated, not both sides of the connection.
            ExecuteClientSideAuthenticationIfNeeded(dataEntity, false);

            _synchronizationSystem.ValidateEntity(connectionName, dataEntity);
        }

        internal Version GetVersion()
        {
            return _synchronizationSystem.GetVersion();
        }

        internal string GetProductEdition()
        {
            return _synchronizationSystem.GetProductEdition();
        }

        internal string GetLicenseOrderNumber()
        {
            return _synchronizationSystem.GetLicenseOrderNumber();
        }
        
        internal string GetProductName()
        {
            var productName = _synchronizationSystem.GetProductName();

            if (!string.IsNullOrEmpty(productName))
                return productName;

            // Fallback used when the system reports a null or empty product name.
            return "CloudConnector";
        }

        private string GetConnectionName()
        {
            // Example: if "New Connection" is taken, the loop tries "New Connection(1)". If that
            // is taken too, it strips "(1)" and tries "New Connection(2)", and so on until a name
            // is free.
            var defaultName = "New Connection";
            var defaultPostfix = 1;
            while (ConnectionNameExists(defaultName))
            {
                var newName = defaultName;
                // The previous suffix is found and removed, so suffixes replace each other and do
                // not pile up as "(1)(2)".
                var negPostfix = $"({defaultPostfix - 1})";
                if (defaultName.IndexOf(negPostfix, StringComparison.Ordinal) >= 0)
                    newName = defaultName.Substring(0, defaultName.IndexOf(negPostfix, StringComparison.Ordinal));
                defaultName = newName + "(" + defaultPostfix + ")";
                defaultPostfix++;
            }

            return defaultName;
        }

        private string GetCopyConnectionName(string sourceName)
        {
            // Example: for "Sales", tries "Copy of Sales", then "Copy of(1) Sales", "Copy of(2)
            // Sales" and onward, returning the first free name.
            if (!ConnectionNameExists("Copy of " + sourceName))
            {
                return "Copy of " + sourceName;
            }

            var counter = 1;
            while (ConnectionNameExists($"Copy of({counter}) " + sourceName))
            {
                counter++;
            }

            return $"Copy of({counter}) " + sourceName;
        }

        private bool ConnectionNameExists(string name)
        {
            // An exact, case-sensitive match. Each check fetches the full connection list from the
            // system again.
            return Connections.Where(item => item.Name == name).Any();
        }

        private void OnConnectionCreated(IConnectionDefinition connection) 
		{	
			// Raised only when a handler is attached and events are not suspended. The suspend
			// flag is static, so it applies to every instance.
			if (ConnectionCreated == null || _suspendEvents) return;
			ConnectionCreated(this, new TypedEventArgs<IConnectionDefinition>(connection));
		}

        private void OnConnectionDeleted(string connectionName) 
		{	
			if (ConnectionDeleted == null || _suspendEvents) return;
			ConnectionDeleted(this, new TypedEventArgs<string>(connectionName));
		}

        private void OnConnectionDuplicated(IConnectionDefinition connection) 
		{	
			if (ConnectionDuplicated == null || _suspendEvents) return;
			ConnectionDuplicated(this, new TypedEventArgs<IConnectionDefinition>(connection));
		}

        private void ExecuteClientSideAuthenticationIfNeeded(IDataEntityDefinition entity, bool forceNewAuth)
        {
            if (NeedsClientSideAuthentication(entity))
            {
                ExecuteClientSideAuthentication(entity, forceNewAuth);
            }
        }

        private void ExecuteClientSideAuthenticationIfNeeded(IConnectionDefinition connection, EntitySide entitySide, bool forceNewAuth)
        {
            // Authenticates the entity on the requested side of the connection.
            var entity = connection.GetDataEntity(entitySide);

            ExecuteClientSideAuthenticationIfNeeded(entity, forceNewAuth);
        }

        private static void RemoveDynamicColumns(IDataEntityDefinition entityWithoutDynamicColumns)
        {
            // If any primary key column is a dynamic column, the whole key is cleared, because it
            // would name a column that is being removed. Example: key {"Id","Calc"} with dynamic
            // column "Calc" becomes an empty key. Names are matched case-sensitively.
            foreach (var key in entityWithoutDynamicColumns.PrimaryKey)
            {
                if (entityWithoutDynamicColumns.DynamicColumns.Any(x => x.Name.Equals(key)))
                {
                    entityWithoutDynamicColumns.PrimaryKey = new string[0];
                    break;
                }
            }

            // Every dynamic column is removed, whether or not the key was cleared.
            entityWithoutDynamicColumns.DynamicColumns = new IDynamicColumnDefinition[0];
        }

        private readonly ISynchronizationSystem _synchronizationSystem;
        private static bool _suspendEvents;

        private const string SERVICE_NAME = "Layer2CloudConnectorScheduler";
        private const string BACKEND_SERVICE_NAME = "Layer2CloudConnectorBackendService";
        /// <summary>
        /// Milliseconds (60 s) allowed for service start, stop and run-mode changes.
        /// </summary>
        private const int SERVICE_STATE_TIMEOUT = 60 * 1000;

        private static Model _model;

        private readonly ClientSideAuthentication _clientSideAuthentication;
        /// <summary>
        /// Null until first needed; keyed by provider invariant name.
        /// </summary>
        private Dictionary<string, IProviderDefinition> _providers;
    }
}
