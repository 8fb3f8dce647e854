/*
 * Implements the ISynchronizationSystem facade: it creates, edits, validates, runs and aborts
 * connections, and serves their history, logs, license data and logging settings. Live Connection
 * objects come from a ConnectionCache, while definitions, history and logs come from an
 * IPersistenceProvider. A HistoriesCache, a SynchronizationDetails cache and a per-connection
 * ConnectionLog dictionary keep recent results in memory. A run starts in Synchronize, which
 * subscribes to the connection's Finished event; that handler then writes history and details back
 * to both persistence and the caches. Reads against data sources go through RunInThread so their
 * log lines carry the connection name, and rename, delete and status snapshots share one lock.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Licensing;
using Syrilix.Data.Sdr.CalculatedColumns;
using Syrilix.Data.Sdr.Operations.Ado;
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.MainSystem.Properties;
using Syrilix.Data.Synchronization.Persistence;
using Syrilix.Diagnostics;
using Syrilix.License.Base.Exceptions;
using Syrilix.Web;
using NLog;
using NLog.Config;
using Schema = Syrilix.Data.Sdr.Schema;
using Severity = Syrilix.Data.Synchronization.Common.Severity;
using SynchronizationDetails = Syrilix.Data.Synchronization.Common.SynchronizationDetails;
using EntityStatistics = Syrilix.Data.Synchronization.Common.EntityStatistics;
using SynchronizationStatistics = Syrilix.Data.Synchronization.Common.SynchronizationStatistics;
using LogEntry = Syrilix.Data.Synchronization.Common.LogEntry;
using ConnectionDefinition = Syrilix.Data.Synchronization.Common.ConnectionDefinition;
using Logger = Syrilix.Diagnostics.Logger;

namespace Syrilix.Data.Synchronization.MainSystem
{
    internal class SynchronizationSystem : ISynchronizationSystem
    {
        /// <summary>
        /// Together with LOG_CONFIG_FILE, GetConfigFilePath builds the path
        /// &lt;DataDirectory&gt;\Logs\nlog.config, which holds both the NLog setup and the
        /// GlobalLogLevel app setting.
        /// </summary>
        private const string LOG_FOLDER_NAME = "Logs";
        private const string LOG_CONFIG_FILE = "nlog.config";

        #region Fields (and Constants)

        /// <summary>
        /// Sentinel value of the license's MaxConnectionCount; CheckConnectionCountRestriction
        /// skips the limit check entirely when it sees it.
        /// </summary>
        private const int UNRESTRICTED_CONNECTIONS_COUNT = -1;
        /// <summary>
        /// Used twice: the constructor divides the configured abort timeout by it to get one wait
        /// interval, and WaitForSynchronizationsToFinish allows at most this many waits.
        /// </summary>
        private const int WAITING_RETRIES = 10;

        private readonly ConnectionCache _connectionCache;
        private readonly HistoriesCache _historiesCache;
        private readonly Version _currentVersion;

        private readonly ILicense _license;
        private readonly IPersistenceProvider _persistenceProvider;
        private readonly IEntityFactory _entityFactory;
        private readonly SynchronizationTracker _synchronizationTracker;

        /// <summary>
        /// Holds the last SynchronizationDetails per connection name. LoadSynchronizationDetails is
        /// the loader and one hour is the span passed to the cache. SaveSynchronizationDetails
        /// writes through to it after every finished run.
        /// </summary>
        private readonly Cache<string, SynchronizationDetails> _synchronizationDetailsCache =
            new Cache<string, SynchronizationDetails>(LoadSynchronizationDetails, TimeSpan.FromHours(1));

        /// <summary>
        /// In-memory log per connection name, filled lazily by GetLog from the persisted excerpt
        /// and emptied by DeleteLogs; it is not guarded by _lock.
        /// </summary>
        private readonly IDictionary<string, ConnectionLog> _logs = new Dictionary<string, ConnectionLog>();
        /// <summary>
        /// Serialises RenameConnection, DeleteConnection and GetExecutingConnectionsStatus, so a
        /// status snapshot never runs while a connection is renamed or deleted.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Func<Connection[]> _getConnectionArraySafely;
        /// <summary>
        /// Milliseconds to sleep per wait in WaitForSynchronizationsToFinish, not the total
        /// timeout.
        /// </summary>
        private readonly int _abortTimeout;

        #endregion

        #region Constructor and Initialization

        internal SynchronizationSystem(IPersistenceProvider persistenceProvider, ILicense license,
            IEntityFactory entityFactory, ThreadPriority threadPriority, int abortTimeout,
            SynchronizationTracker synchronizationTracker)
        {
            _persistenceProvider = persistenceProvider;
            _license = license;
            _entityFactory = entityFactory;
            _synchronizationTracker = synchronizationTracker;
            // The argument is in seconds and is split into WAITING_RETRIES slices; e.g.
            // abortTimeout 30 gives 30 * 1000 / 10 = 3000 ms per wait, so ten waits add up to
            // about the original 30 seconds.
            _abortTimeout = abortTimeout * 1000 / WAITING_RETRIES;
            _connectionCache = new ConnectionCache(_persistenceProvider, _license, _entityFactory, threadPriority);
            _historiesCache = new HistoriesCache(_persistenceProvider);
            _currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // Reading the cache may hit an InvalidOperationException, the exception .NET
            // collections throw when modified during enumeration. Such failures are retried up to
            // three attempts, passing 500 as the waiting period, before the error reaches
            // GetExecutingConnectionsStatus.
            RetryingOperation retryingOperation = new RetryingOperation
                                                  {
                                                      MaximumAttempts = 3,
                                                      WaitingPeriod = 500
                                                  };
            retryingOperation.AddException<InvalidOperationException>();
            _getConnectionArraySafely = () =>
                {
                    return retryingOperation
                        .Execute("Getting execution status", () => _connectionCache.ToArray());
                };

            ProviderConfiguration.WarnForNotInstalledProviders();
            AppDomainExtender.EnableExtendedProbing(AppDomain.CurrentDomain);
        }

        #endregion

        /// <summary>
        /// Looks the connection up in the cache and asks it to abort; an unknown name fails inside
        /// ConnectionCache.Get rather than being ignored.
        /// </summary>
        public void AbortSynchronization(string connectionName)
        {
            _connectionCache.Get(connectionName, false).Abort();
        }

        #region Connection Management

        /// <summary>
        /// A new connection gets two entity definitions, indexes 0 and 1, both set to the first
        /// available provider with empty select statement and connection string, and is persisted
        /// straight away without touching the connection cache.
        /// </summary>
        public void CreateConnection(string name)
        {
            Logger.Write(LoggingLevel.Debug, "Creating new connection '{0}'.", name);

            var connectionDefinition = new ConnectionDefinition(name);
            InitializeEntityDefinition(connectionDefinition, 0);
            InitializeEntityDefinition(connectionDefinition, 1);
            _persistenceProvider.SaveConnection(connectionDefinition);

            Logger.Write(LoggingLevel.Info, "New connection '{0}' successfully created.", name);
        }

        public void RenameConnection(string oldName, string newName)
        {
            // The lock keeps the duplicate-name check and the rename together, so two concurrent
            // renames cannot both pass the check for the same new name.
            lock (_lock)
            {
                Logger.Write(LoggingLevel.Debug, "Renaming connection '{0}' to '{1}'.", oldName, newName);
                // The comparison ignores case and includes the connection being renamed, so a
                // change only in letter case, e.g. "Sales" to "sales", is rejected as a duplicate.
                if (_persistenceProvider.Connections.Any(x => x.Name.EqualsIgnoreCase(newName)))
                {
                    throw ErrorHandling.CreateException(Resources.DuplicateConnectionNameErrorMessage,
                        oldName, newName);
                }

                _persistenceProvider.RenameConnection(oldName, newName);
                // Drops the cached object under the old name so a later Get builds one from the
                // renamed persisted definition.
                _connectionCache.InvalidateInactiveConnection(oldName, true);

                Logger.Write(LoggingLevel.Info, "Connection '{0}' successfully renamed to '{1}'.", oldName, newName);
            }
        }

        public void DuplicateConnection(IConnectionDefinition connectionToDuplicate, string newConnectionName)
        {
            Logger.Write(LoggingLevel.Debug, "Duplicating connection '{0}'. New connection: '{1}'",
                connectionToDuplicate.Name, newConnectionName);

            ConnectionDefinition newConnection = new ConnectionDefinition(newConnectionName);
            // CopyTo may carry over the source name, so the new name is assigned again after the
            // copy.
            connectionToDuplicate.CopyTo(newConnection);
            newConnection.Name = newConnectionName;
            // The copy starts disabled, and each of its entities gets a deletion protection
            // threshold of 30, whatever the source had.
            newConnection.IsEnabled = false;
            foreach (IDataEntityDefinition dataEntityDefinition in newConnection.DataEntityDefinitions)
            {
                dataEntityDefinition.DeletionProtectionThreshold = 30;
            }

            _persistenceProvider.SaveConnection(newConnection);

            Logger.Write(LoggingLevel.Info,
                "Successfully duplicated connection '{0}' and created new connection '{1}'.",
                connectionToDuplicate.Name, newConnectionName);
        }

        public void DeleteConnection(string connectionName)
        {
            lock (_lock)
            {
                Logger.Write(LoggingLevel.Debug, "Deleting connection '{0}'.", connectionName);

                // The connection is resolved through the cache first, so deleting an unknown name
                // fails in Get before persistence is touched.
                Connection connection = _connectionCache.Get(connectionName, false);
                _persistenceProvider.DeleteConnection(connection);

                Logger.Write(LoggingLevel.Info, "Connection '{0}' successfully deleted.", connectionName);
            }
        }

        #endregion

        public void DeleteLogs(string connectionName)
        {
            Logger.Write(LoggingLevel.Debug, "Deleting logs for connection '{0}'.", connectionName);
            Connection connection = _connectionCache.Get(connectionName, false);
            _persistenceProvider.DeleteLogs(connection);
            // Clearing the cached ConnectionLog as well keeps GetLog from serving entries whose
            // persisted log was just deleted.
            if (_logs.ContainsKey(connectionName))
            {
                _logs[connectionName].Clear();
            }
            Logger.Write(LoggingLevel.Info, "Logs for connection '{0}' successfully deleted.", connectionName);
        }

        public Stream GetSupportFilesPackageContent(string connectionName)
        {
            Logger.Write(LoggingLevel.Debug, "Get support files package content for connection '{0}'.", connectionName);

            // GetConnections forces a reload from persistence and refreshes Microsoft refresh
            // tokens, so the package reflects the current stored definitions.
            var connections = GetConnections(); 
            var supportFilesPackageContent =
                _persistenceProvider.GetSupportFilesPackageContent(connections, connectionName, _license);

            return supportFilesPackageContent;
        }

        public Stream GetGlobalSupportFilesPackageContent()
        {
            Logger.Write(LoggingLevel.Debug, "Get support files package content for all connections.");

            var connections = GetConnections();
            var supportFilesPackageContent =
                _persistenceProvider.GetSupportFilesPackageContent(connections, _license);

            return supportFilesPackageContent;
        }

        public void UpdateGlobalLogLevel(string logLevel)
        {
            // The log config file is created from the template first if missing, because the level
            // is stored as an app setting inside that same nlog.config file.
            EnsureLoggingConfiguration();

            var config = GetConfiguration();
            var logLevelSetting = GetLogLevelSetting(config);
            logLevelSetting.Value = logLevel;
            // The file is saved before the value is parsed, so a name that is not a LoggingLevel
            // member is written to disk and only then makes Enum.Parse throw.
            config.Save(ConfigurationSaveMode.Full);

            Logger.MinLoggingLevel = (LoggingLevel) Enum.Parse(typeof(LoggingLevel), logLevel);
        }

        private static KeyValueConfigurationElement GetLogLevelSetting(Configuration config)
        {
            // The indexer returns null when the key is absent; callers then fail on .Value, which
            // GetGlobalLogLevel catches.
            return config.AppSettings.Settings["GlobalLogLevel"];
        }

        private static Configuration GetConfiguration()
        {
            // Opens nlog.config as if it were an exe .config file so its appSettings section can
            // be read and written with the standard Configuration API.
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap {ExeConfigFilename = GetConfigFilePath()};
            return ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
        }

        public string GetGlobalLogLevel()
        {
            EnsureLoggingConfiguration();

            // Any failure here, including a missing GlobalLogLevel key or malformed XML, is logged
            // as critical and falls back to "Warning" instead of propagating.
            try
            {
                var config = GetConfiguration();
                var setting = GetLogLevelSetting(config);
                return setting.Value;
            }
            catch (Exception e)
            {
                Logger.Write(LoggingLevel.Critical, 
                    "Invalid log configuration file. {0}. If you delete existing one, system will create new file " +
                    "from template.", e.Message);
            }

            return LoggingLevel.Warning.ToString();
        }

        public IEnumerable<IProviderDefinition> GetAvailableProviders()
        {
            // The setting defaults to true. Providers are filtered to non-enterprise ones only
            // when it is explicitly false and the license edition is not exactly "Enterprise";
            // otherwise the full list is returned.
            bool showEnterpriseFeaturesSetting = ConfigurationUtility.GetConfigurationSetting<bool>("CloudConnector", "ShowEnterpriseFeatures", true);
            if (!showEnterpriseFeaturesSetting && _license.ProductEdition != "Enterprise")
            {
                return ProviderRepository.Get(_license).Where(x => !x.IsEnterpriseOnly);
            }

            IEnumerable<IProviderDefinition> providers = ProviderRepository.Get(_license);

            return providers;
        }

        public IConnectionDefinition GetConnection(string connectionName)
        {
            return _connectionCache.GetDefinition(connectionName, false);
        }

        public IExecutionInformation GetExecutionState(string connectionName)
        {
            var connection = _connectionCache.Get(connectionName, false);
            return connection.ReadExecutionInformation();
        }

        public bool HasHistory(string connectionName)
        {
            // Exists is checked first so GetHistory, which resolves the connection through the
            // cache, is not called for unknown names.
            return _connectionCache.Exists(connectionName) && GetHistory(connectionName) != null;
        }

        public IEnumerable<ISynchronizationResult> GetHistory(string connectionName)
        {
            // Every persisted statistics item is wrapped with SynchronizationDetails.None; only
            // the last item in the list then gets the cached details of the latest run.
            var synchronizationStatistics = GetSynchronizationStatistics(connectionName)
                .ToList()
                .Select(x => new SynchronizationResult(x, SynchronizationDetails.None)).ToList();

            SynchronizationDetails synchronizationDetails =
                _synchronizationDetailsCache.Get(connectionName);

            if (synchronizationStatistics.Any())
            {
                synchronizationStatistics.ElementAt(synchronizationStatistics.Count - 1)
                    .SynchronizationDetails = synchronizationDetails;
            }

            return synchronizationStatistics;
        }

        public IDictionary<string, IEnumerable<ISynchronizationResult>> GetAllHistories(MaximumNumber count)
        {
            // Goes through the current system's GetConnections, which reloads persistence, and
            // then reads histories for those names from the HistoriesCache rather than from
            // persistence directly.
            IEnumerable<IConnectionDefinition> connections = SynchronizationManager.CurrentSystem.GetConnections();

            IDictionary<string, IEnumerable<ISynchronizationStatistics>> histories =
                _historiesCache.GetHistories(connections.Select(x => x.Name), count);

            IDictionary<string, IEnumerable<ISynchronizationResult>> result =
                new Dictionary<string, IEnumerable<ISynchronizationResult>>();
            foreach (var key in histories.Keys)
            {
                // Each entry is wrapped with empty details; unlike GetHistory, the cached details
                // are attached to the first element of each list, and empty lists are left without
                // details.
                var filteredHistories = histories[key].Select(entry => new SynchronizationResult(entry, SynchronizationDetails.None))
                    .Cast<ISynchronizationResult>().ToList();
                var table = filteredHistories;
                result[key] = table;

                if (!result[key].Any())
                    continue;

                result[key].First().SynchronizationDetails = _synchronizationDetailsCache.Get(key);
            }

            return result;
        }

        private IEnumerable<ISynchronizationStatistics> GetSynchronizationStatistics(
            string connectionName)
        {
            var connection = _connectionCache.Get(connectionName, false);
            // Stored statistics keep the entity names from the time of the run; each item is
            // rebuilt with the connection's current entity names.
            var synchronizationStatistics = _persistenceProvider.GetHistory(connection.Name)
                .Select(x => CorrectEntityNames(x, connection));

            return synchronizationStatistics;
        }

        /// <summary>
        /// Returns a new statistics object that copies every field but replaces entity names by
        /// position: index 0 and index 1 take the names of the connection's first and second data
        /// entity definitions. With null EntityStatistics the input is returned as is; entries
        /// beyond the second are dropped.
        /// </summary>
        private static ISynchronizationStatistics CorrectEntityNames(ISynchronizationStatistics synchronizationStatistics,
            Connection connection)
        {
            if (synchronizationStatistics.EntityStatistics == null)
            {
                return synchronizationStatistics;
            }

            var entities = new List<IEntityStatistics>();
            if (synchronizationStatistics.EntityStatistics.Any())
            {
                entities.Add(CorrectEntityName(synchronizationStatistics, connection, 0));
            }

            if (synchronizationStatistics.EntityStatistics.Count() > 1)
            {
                entities.Add(CorrectEntityName(synchronizationStatistics, connection, 1));
            }

            return new SynchronizationStatistics(synchronizationStatistics.StartTime, synchronizationStatistics.EndTime,
                synchronizationStatistics.AbortingError, synchronizationStatistics.SuccessfulCount,
                synchronizationStatistics.SkippedItems, synchronizationStatistics.SkippedDueToErrorCount,
                synchronizationStatistics.WarningCount, synchronizationStatistics.UnchangedCount, entities,
                synchronizationStatistics.IsAborted, synchronizationStatistics.ProductVersion);
        }

        /// <summary>
        /// ElementAt throws if the connection has fewer entity definitions than the requested
        /// index.
        /// </summary>
        private static IEntityStatistics CorrectEntityName(ISynchronizationStatistics synchronizationStatistics,
            IConnectionDefinition connection, int index)
        {
            return CorrectEntityName(synchronizationStatistics.EntityStatistics.ElementAt(index),
                connection.DataEntityDefinitions.ElementAt(index).Name);
        }

        private static IEntityStatistics CorrectEntityName(IEntityStatistics entity, string correctEntityName)
        {
            return new EntityStatistics(correctEntityName, entity.RecordsAdded, entity.RecordsChanged,
                entity.RecordsDeleted, entity.AbortingError, entity.Errors, entity.DeletionProtectionThresholdExceeded,
                entity.IsAborted);
        }


        public IDictionary<string, IExecutionInformation> GetExecutingConnectionsStatus()
        {
            IDictionary<string, IExecutionInformation> executionStates = new Dictionary<string, IExecutionInformation>();

            // The lock keeps rename and delete from changing the cache while the snapshot array is
            // walked.
            lock (_lock)
            {
                foreach (Connection connection in _getConnectionArraySafely())
                {
                    try
                    {
                        AddExecutionState(executionStates, connection);
                    }
                    catch (UnknownConnectionDefinitionException)
                    {
                        // A cached connection whose definition no longer exists is evicted and
                        // left out of the result instead of failing the whole status call.
                        _connectionCache.InvalidateInactiveConnection(connection.Name, false);
                    }
                }
            }

            return executionStates;
        }

        public IGlobalSettings GetGlobalSettings()
        {
            // A new persistence object is created on every call, so nothing is cached between
            // reads and writes.
            var persistence = new GlobalSettingsPersistence();
            return persistence.Read();
        }

        public void SaveGlobalSettings(IGlobalSettings globalSettings)
        {
            var persistence = new GlobalSettingsPersistence();
            persistence.Write(globalSettings);
        }

        /// <summary>
        /// Looks the connection up again by name via GetExecutionState instead of using the passed
        /// object. Dictionary.Add throws if the same name appears twice.
        /// </summary>
        private void AddExecutionState(IDictionary<string, IExecutionInformation> executionStates,
            IConnectionDefinition connection)
        {
            IExecutionInformation connectionExecutionStatus = GetExecutionState(connection.Name);
            executionStates.Add(connection.Name, connectionExecutionStatus);
        }

        #region System Settings / Helper

        public IEnumerable<IInvalidConnectionDefinition> GetInvalidConnections()
        {
            return _persistenceProvider.InvalidConnections;
        }

        public IEnumerable<LogEntry> GetLog(string connectionName, DateTime? since = null)
        {
            // On first access the in-memory log is seeded from the persisted excerpt; later calls
            // reuse it.
            if (!_logs.ContainsKey(connectionName))
            {
                _logs[connectionName] = new ConnectionLog(connectionName,
                    _persistenceProvider.GetLogExcerpt(connectionName).Select(x => new Diagnostics.LogEntry(x.LoggingLevel, x.Timestamp, x.Message, x.Source, connectionName)));
            }

            // Take snapshot to guard against updates during evaluation.
            var logEntries = _logs[connectionName].Entries.Select(x => new LogEntry(x.LoggingLevel, x.Timestamp, x.Message, x.Source)).ToArray();
            // An empty in-memory log returns an empty array even when since is set, without asking
            // persistence.
            if (!logEntries.Any())
            {
                return new LogEntry[0];
            }

            // If the requested start is older than the oldest cached entry, the cache cannot cover
            // it, so the excerpt is read from persistence. E.g. cache starting 10:00 and since
            // 09:30 reads persistence; since 10:15 filters the snapshot to entries at or after
            // 10:15.
            if (since.HasValue && since < logEntries.First().Timestamp)
            {
                return _persistenceProvider.GetLogExcerpt(connectionName, since);
            }

            return since == null 
                ? logEntries 
                : logEntries.Where(logEntry => logEntry.Timestamp >= since);
        }

        public string GetProductName()
        {
            return _license.ProductName;
        }

        public string GetProductEdition()
        {
            return _license.ProductEdition;
        }

        public int GetBackendServerArchitecture()
        {
            // Reports the bitness of the operating system, not of the running process.
            if (Environment.Is64BitOperatingSystem)
            {
                return 64;
            }

            return 32;
        }

        public DateTime GetLicenseExpirationDate()
        {
            return _license.ExpirationDate;
        }

        public string GetLicenseOrderNumber()
        {
            return _license.OrderNumber;
        }

        public IEnumerable<IConnectionDefinition> GetConnections()
        {
            return GetConnectionsInternal(true);
        }

        /// <summary>
        /// With forceReload the provider reloads first. Either way, stored Microsoft refresh tokens
        /// are written into the returned definitions' connection strings before they are handed
        /// out.
        /// </summary>
        private IEnumerable<IConnectionDefinition> GetConnectionsInternal(bool forceReload = false)
        {
            if (forceReload)
            {
                _persistenceProvider.Reload(false);
            }
            IEnumerable<IConnectionDefinition> connectionDefinitions = _persistenceProvider.Connections;
            EnsureUpToDateAuthenticationData(connectionDefinitions);
            return connectionDefinitions;
        }

        public Version GetVersion()
        {
            return _currentVersion;
        }

        public DataTable LoadData(string connectionName, IDataEntityDefinition entityDefinition,
            int maxRecordCount)
        {
            // The entity is read inside RunInThread; the table is used right after, so the call
            // serves as a synchronous read tagged with the connection name.
            Connection connection = _connectionCache.Get(connectionName, false);
            IDataEntity entity = _entityFactory.Create(connection, entityDefinition);

            var table = new DataTable(entityDefinition.Name);
            RunInThread(connectionName, () => entity.Read(table, maxRecordCount));

            var primaryKey = new List<DataColumn>();
            // Key names are trimmed before lookup, so " Id " matches column "Id". A missing column
            // throws InvalidKeyFieldException naming the untrimmed key.
            foreach (string keyField in entityDefinition.PrimaryKey)
            {
                if (!table.Columns.Contains(keyField.Trim()))
                {
                    throw new InvalidKeyFieldException("The table returned by entity '" +
                                                       entityDefinition.Name +
                                                       "' does not contain a field with name '" +
                                                       keyField + "'!");
                }

                primaryKey.Add(table.Columns[keyField.Trim()]);
            }

            // A replication key, when set, must exist and be GUID-compatible, and it is appended
            // to the primary key columns after the configured keys.
            if (!string.IsNullOrEmpty(entityDefinition.ReplicationKey))
            {
                CheckReplicationKey(entityDefinition, table, primaryKey);
            }

            try
            {
                // An existing key from the data source wins; the built key is applied only when
                // the table has none and at least one key column was collected. Setting
                // DataTable.PrimaryKey throws when the read rows hold duplicate or null key
                // values, which is reported as an invalid primary key.
                if (!table.PrimaryKey.Any() && primaryKey.Any())
                {
                    table.PrimaryKey = primaryKey.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw new InvalidKeyFieldException("Primary key '" +
                                                   string.Join(",", entityDefinition.PrimaryKey) +
                                                   "' is not valid: " + ex.Message);
            }

            return table;
        }

        public void Synchronize(string connectionName)
        {
            Synchronize(connectionName, false);
        }

        public void Synchronize(string connectionName, bool ignoreDeletionProtection)
        {
            // Refreshes the in-process log level from the config file on every run, so a level
            // saved by UpdateGlobalLogLevel also takes effect here.
            Logger.MinLoggingLevel = (LoggingLevel) Enum.Parse(typeof(LoggingLevel), GetGlobalLogLevel());
            Logger.Write(LoggingLevel.Debug, "Starting execution of connection '{0}'.", connectionName);

            _license.Validate(false);

            // Evicting the idle cached connection makes the run use the latest saved definition.
            _connectionCache.InvalidateInactiveConnection(connectionName, true);
            var connection = _connectionCache.Get(connectionName, false);

            // Runs after the connection is fetched but before it starts. Because the check is on
            // the total number of defined connections, no connection can start while the count is
            // over the license limit.
            CheckConnectionCountRestriction();
            // The handler is attached before BeginSynchronize so a run that finishes quickly still
            // raises it; the handler detaches itself, so repeated runs do not stack subscriptions.
            connection.Finished += ConnectionSynchronizationFinished;
            connection.BeginSynchronize(ignoreDeletionProtection);
            _synchronizationTracker.TrackSyncStarted(connection);

            Logger.Write(LoggingLevel.Info, "Execution of connection '{0}' successfully started.", connectionName);
        }

        private void ConnectionSynchronizationFinished(object sender, ConnectionFinishedEventArgs e)
        {
            Connection connection = (Connection) sender;
            // Warnings are counted from the log since the run's start time, which may read
            // persistence if the in-memory log does not reach back that far.
            e.HistoryItem.WarningCount = GetLog(connection.Name, e.HistoryItem.StartTime)
                .Count(x => x.LoggingLevel == LoggingLevel.Warning);

            // History and details go both to persistence and to the in-memory caches, so the next
            // GetHistory or GetAllHistories sees this run without reloading.
            SaveConnectionHistory(connection);
            SaveSynchronizationDetails(connection.Name, e.SynchronizationDetails);
            _synchronizationTracker.TrackSyncFinished(connection, e.HistoryItem);
            connection.Finished -= ConnectionSynchronizationFinished;
            GC.Collect(); //Ensures COM-objects that should be released are released
            Logger.Write(LoggingLevel.Info, "Execution of connection '{0}' finished.", connection.Name);
        }

        private void SaveSynchronizationDetails(string connectionName,
            SynchronizationDetails synchronizationDetails)
        {
            // Persists first, then replaces the cache entry, so the cache never holds details that
            // were not written.
            new SynchronizationDetailsPersistence(connectionName).Write(synchronizationDetails);
            _synchronizationDetailsCache.Set(connectionName, synchronizationDetails);
        }

        private static SynchronizationDetails LoadSynchronizationDetails(string connectionName)
        {
            return new SynchronizationDetailsPersistence(connectionName).Read();
        }

        private void SaveConnectionHistory(Connection connection)
        {
            _persistenceProvider.SaveHistory(connection.History);
            _historiesCache.UpdateHistory(connection.Name, connection.History);
        }

        #endregion

        private void ValidateEntity(IConnectionDefinition connection, IDataEntityDefinition entityDefinition)
        {
            IDataEntity entity = _entityFactory.Create(connection, entityDefinition);

            // For providers that are unknown to the repository, or whose connection-string
            // validation is only syntactic, the connection is tested explicitly before any data is
            // read.
            bool isOpeningAConnection = IsProviderOpeningConnection(entityDefinition.ProviderInvariantName);
            if (isOpeningAConnection)
            {
                RunInThread(connection.Name, entity.TestConnection);
            }

            // Reads a single row through LoadData to check the select statement and the key
            // fields.
            try
            {
                LoadData(connection.Name, entityDefinition, 1);
            }
            catch (Exception e)
            {
                // When the connection itself was tested and passed, a load failure is rethrown as
                // InvalidSelectStatementException; otherwise the original exception propagates
                // unchanged.
                if (isOpeningAConnection)
                {
                    throw e.CreateException<InvalidSelectStatementException>();
                }

                throw;
            }
        }

        public void ValidateEntity(string connectionName, IDataEntityDefinition entityDefinition)
        {
            // Unlike the other lookups this one passes true as the second argument to
            // ConnectionCache.Get.
            Connection connection = _connectionCache.Get(connectionName, true);
            ValidateEntity(connection, entityDefinition);
        }

        #region Connection / Job Management

        public void UpdateConnection(IConnectionDefinition connectionDefinition)
        {
            ErrorHandling.CheckForNull("connectionDefinition", connectionDefinition);
            Logger.Write(LoggingLevel.Debug, "Updating configuration for connection '{0}'.",
                connectionDefinition.Name);

            _persistenceProvider.SaveConnection(connectionDefinition);
            // Only an idle cached connection is evicted, so the next Get rebuilds from the
            // definition just saved.
            _connectionCache.InvalidateInactiveConnection(connectionDefinition.Name, false);
            Logger.Write(LoggingLevel.Info, "Configuration for connection '{0}' successfully updated.",
                connectionDefinition.Name);
        }

        public void ValidateMapping(IConnectionDefinition connectionDefinition)
        {
            // A throwaway Connection with empty history is built straight from the given
            // definition, so unsaved mappings can be validated without touching the cache or
            // persistence.
            Connection connection = new Connection(connectionDefinition, new List<ISynchronizationStatistics>(), _license,
                _entityFactory);
            RunInThread(connection.Name, connection.ValidateMappings);
        }

        public IEnumerable<IDynamicColumnValidation> ValidateDynamicColumn(string connectionName,
            EntitySide entitySide, IDynamicColumnDefinition dynamicColumn)
        {
            Connection connection = _connectionCache.Get(connectionName, false);
            IDataEntityDefinition dataEntity = connection.GetDataEntity(entitySide);
            // Works on a copy of the entity definition with keys and dynamic columns cleared, so
            // the one-row sample read yields the raw source schema without key checks and without
            // the stored definition being changed.
            DataEntityDefinition entityDefinition = new DataEntityDefinition();
            dataEntity.CopyTo(entityDefinition);
            entityDefinition.PrimaryKey = new string[0];
            entityDefinition.DynamicColumns = new IDynamicColumnDefinition[0];

            IDataEntity entity = _entityFactory.Create(connection, entityDefinition);
            var table = new DataTable();
            RunInThread(connectionName, () => entity.Read(table, 1));
            Schema schema = table.ConvertSchema();

            // The expression is validated against the schema of that sample row; using disposes
            // the CalculatedColumn once the results are collected.
            using (var calculatedColumn = new CalculatedColumn {Schema = schema, Script = dynamicColumn.Expression})
            {
                ValidationResults results = calculatedColumn.Validate();
                List<DynamicColumnValidation> validationResults = results.Select(x =>
                        new DynamicColumnValidation(GetSeverity(x.Severity), x.Line, x.Character, x.Message))
                    .ToList();
                if (results.Success)
                {
                    validationResults.Add(new DynamicColumnValidation(Severity.Success, 0, 0,
                        "Verification successful!"));
                }

                return validationResults;
            }
        }

        private static Severity GetSeverity(Sdr.CalculatedColumns.Severity severity)
        {
            switch (severity)
            {
                case Sdr.CalculatedColumns.Severity.Warning:
                    return Severity.Warning;
                case Sdr.CalculatedColumns.Severity.Error:
                    return Severity.Error;
                case Sdr.CalculatedColumns.Severity.Information:
                    return Severity.Information;
                default:
                    // Any severity other than Warning, Error or Information throws, so a new value
                    // in the source enum surfaces here as an error.
                    throw ErrorHandling.CreateException("Unknown severity-level '{0}'!", severity);
            }
        }

        public void InstallLicense(byte[] license)
        {
            Logger.Write(LoggingLevel.Debug, "Installing new license.");
            _license.Install(license);
            Logger.Write(LoggingLevel.Info, "New license successfully installed.");
            // Cached connections were built with the license, so idle ones are evicted after an
            // install to be rebuilt under the new one.
            InvalidateConnectionsCache();
        }

        private void InvalidateConnectionsCache()
        {
            // Uses the definitions already loaded, without forcing a persistence reload.
            foreach (IConnectionDefinition connectionDefinition in GetConnectionsInternal(false))
            {
                _connectionCache.InvalidateInactiveConnection(connectionDefinition.Name, false);
            }
        }

        public bool IsLicenseInstalled()
        {
            return _license.IsInstalled;
        }

        public string ValidateLicense()
        {
            // An empty string means the license is valid. Only LicenseException is turned into a
            // message; any other exception propagates.
            try
            {
                _license.Validate(true);
            }
            catch (LicenseException e)
            {
                return string.Format(Resources.InvalidLicenseInstalledMessage, e.Message);
            }

            return string.Empty;
        }

        #endregion

        #region Utility / Private Methods

        public void AbortAllSynchronizations()
        {
            Logger.Write(LoggingLevel.Info, "Sending shutdown signal to all active synchronizations.");
            // Every connection gets an abort request, running or not, and the method then blocks
            // until they stop or the wait budget runs out.
            foreach (IConnectionDefinition connection in SynchronizationManager.CurrentSystem.GetConnections())
            {
                SynchronizationManager.CurrentSystem.AbortSynchronization(connection.Name);
            }

            WaitForSynchronizationsToFinish();
        }

        private static string GetConfigFilePath()
        {
            // Side effect on each call: the ALLUSERSPROFILE_APPDATA environment variable is set
            // from the setting, or from the common application data folder, before the path is
            // built.
            string allUsersProfile = ConfigurationUtility.GetConfigurationSetting<string>("CloudConnector",
                "AllUsersProfile_AppData",
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE_APPDATA", allUsersProfile);

            var dataDirectory = ConfigurationUtility.GetConfigurationSetting<string>("CloudConnector",
                "DataDirectory",
                @"C:\ProgramData\Syrilix Cloud Connector");

            var folder = Path.Combine(dataDirectory, LOG_FOLDER_NAME);

            return Path.Combine(folder, LOG_CONFIG_FILE);
        }

        private static void EnsureLoggingConfiguration()
        {
            var path = GetConfigFilePath();
            // A missing file is recreated from the embedded NLog template.
            if (!File.Exists(path))
            {
                Logger.Write(LoggingLevel.Notice,
                    "Log config file could not be found on default path '{0}'. " +
                    "Creating new one from template.", path);
                File.WriteAllText(path, Resources.Nlog);
            }

            // NLog is configured from this file only when no configuration is loaded yet; an
            // existing configuration is left untouched.
            if (LogManager.Configuration == null)
            {
                LogManager.Configuration = new XmlLoggingConfiguration(path);
                LogManager.ReconfigExistingLoggers();
            }
        }

        private void InitializeEntityDefinition(IConnectionDefinition connectionDefinition, int index)
        {
            // ElementAt(0) throws if GetAvailableProviders returns nothing.
            string providerInvariantName = GetAvailableProviders().ElementAt(0).InvariantName;
            IDataEntityDefinition entity = connectionDefinition.DataEntityDefinitions[index];
            entity.ProviderInvariantName = providerInvariantName;
            entity.SelectStatement = string.Empty;
            entity.ConnectionString = string.Empty;
        }

        private void WaitForSynchronizationsToFinish()
        {
            string retryText = string.Empty;
            int retries = 1;
            var runningTime = Stopwatch.StartNew();
            IEnumerable<string> connectionNames;
            while (true)
            {
                // This query is deferred, so each Any, Count and First below re-evaluates every
                // connection's execution state, and consecutive calls may see different sets.
                connectionNames = GetConnectionsInternal(false)
                    .Where(x => GetExecutionState(x.Name).IsRunning)
                    .Select(x => x.Name);

                if (!connectionNames.Any())
                {
                    Logger.Write(LoggingLevel.Debug,
                        "All active synchronizations stopped within {0:0} seconds.",
                        runningTime.ElapsedMilliseconds/1000);
                    return;
                }

                // retries starts at 1 and rises after each sleep, so at most WAITING_RETRIES
                // sleeps of _abortTimeout happen; with 10 and 3000 ms the loop gives up after
                // about 30 seconds.
                if (retries > WAITING_RETRIES)
                {
                    break;
                }

                if (retries > 1)
                {
                    // The "try n of m" suffix is shown from the second wait on.
                    retryText = $"(try {retries} of {WAITING_RETRIES} )";
                }

                Logger.Write(LoggingLevel.Debug, 
                    "Waiting {0:0} seconds for {1} synchronization{2} to stop {3}...",
                    _abortTimeout/1000,
                    connectionNames.Count(), connectionNames.Count() == 1 ? string.Empty : "s",
                    retryText);

                Thread.Sleep(_abortTimeout);
                retries++;
            }

            // Reached only when connections are still running after the last wait; the warning
            // names the connection when there is exactly one.
            string connections = $"{connectionNames.Count()} connections are";
            if (connectionNames.Count() == 1)
            {
                connections = "The connection '" + connectionNames.First() + "' is";
            }
            Logger.Write(LoggingLevel.Warning,
                "Active synchronizations could not be stopped properly within {0:0} seconds: {1} still " +
                "executing and will be aborted." +
                "All synchronization-operations that have not been written to the data-source yet will be " +
                "executed again on the next run.",
                     runningTime.ElapsedMilliseconds/1000, connections);
        }

        private void CheckReplicationKey(IDataEntityDefinition entityDefinition, DataTable table,
            ICollection<DataColumn> primaryKey)
        {
            // The replication key must be a column of the read table and, per IsGuidCompatible and
            // the message, a GUID or a text type of at least length 38.
            if (!string.IsNullOrEmpty(entityDefinition.ReplicationKey) &&
                !table.Columns.Contains(entityDefinition.ReplicationKey))
            {
                throw new InvalidKeyFieldException("Replication key not found. The table returned by entity '" +
                                                   entityDefinition.Name +
                                                   "' does not contain a field with name '" +
                                                   entityDefinition.ReplicationKey + "'!");
            }

            if (!table.Columns[entityDefinition.ReplicationKey].IsGuidCompatible())
            {
                throw new InvalidKeyFieldException("The replication key field '" + entityDefinition.ReplicationKey + "' " +
                                                   "returned entity '" + entityDefinition.Name +
                                                   "' is not guid compatible field! Field must be guid or text type which has minimum length 38");
            }

            // Mutates the caller's list, so the replication key becomes the last primary key
            // column.
            primaryKey.Add(table.Columns[entityDefinition.ReplicationKey]);
        }

        private void CheckConnectionCountRestriction()
        {
            if (_license.MaxConnectionCount == UNRESTRICTED_CONNECTIONS_COUNT)
            {
                return;
            }

            // Only a count strictly above the limit fails; e.g. a limit of 2 passes with 2
            // connections and throws with 3.
            if (_persistenceProvider.Connections.Count() > _license.MaxConnectionCount)
            {
                throw ErrorHandling.CreateException<ConnectionLimitExceededException>(
                    Resources.ConnectionLimitExceededErrorMessage,
                    _license.ProductEdition, _license.MaxConnectionCount, _persistenceProvider.Connections.Count());
            }
        }

        private static void RunInThread(string threadName, Action action)
        {
            // The Task is created unstarted so the thread-context identifier is set inside it
            // before the action runs; every log line from the action then carries the given name.
            var task = new Task(() =>
            {
                Logger.ThreadContextIdentifier = threadName;
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // The exception is logged on the worker and rethrown, so the task faults and
                    // WaitFor sees the failure.
                    Logger.LogException(LoggingLevel.Error, e);
                    throw;
                }               
            });

            task.Start();
            task.WaitFor();
        }

        private bool IsProviderOpeningConnection(string invariantName)
        {
            IProviderDefinition providerDefinition = ProviderRepository.Get(invariantName, _license);
            // A provider missing from the repository is treated like one with syntactic-only
            // validation, so its connection gets tested.
            return providerDefinition == null ||
                   providerDefinition.ConnectionStringValidation == ConnectionStringValidation.Syntactic;
        }

        private static void EnsureUpToDateAuthenticationData(IEnumerable<IConnectionDefinition> connectionDefinitions)
        {
            IPersistenceHandlerFactory persistenceHandlerFactory = AuthenticationPersistence.GetHandlerFactory();
            foreach (var connectionDefinition in connectionDefinitions)
            {
                // Assumes each definition has entity definitions at indexes 0 and 1; both sides
                // are updated in place on the objects held by persistence.
                UpdateMicrosoftRefreshToken(connectionDefinition.DataEntityDefinitions[0], persistenceHandlerFactory);
                UpdateMicrosoftRefreshToken(connectionDefinition.DataEntityDefinitions[1], persistenceHandlerFactory);
            }
        }

        private static void UpdateMicrosoftRefreshToken(IDataEntityDefinition dataEntityDefinition,
            IPersistenceHandlerFactory persistenceHandlerFactory)
        {
            var parser = ConnectionStringParser.Parse(dataEntityDefinition.ConnectionString);

            // Only connection strings with Authentication=MicrosoftRefreshToken are touched; all
            // others return unchanged.
            if (!parser.HasValue("Authentication") || parser.GetValue("Authentication") != "MicrosoftRefreshToken")
            {
                return;
            }

            var user = parser.GetValue("user", "");
            var refreshToken = parser.GetValue("RefreshToken", "");
            // The storage is looked up with the user, the stored refresh token and its creation
            // date; a missing date is passed as DateTime.MinValue in text form. Tokens are
            // requested for the connection string's Url.
            var tokens = new RefreshTokenStorage(user, refreshToken, parser.GetValue("RefreshTokenCreationDate", DateTime.MinValue.ToString()), persistenceHandlerFactory)
                .GetTokens(parser.GetValue("Url"));

            // With no tokens found the stored connection string is kept as it was.
            if (!tokens.Any())
            {
                return;
            }

            // The first returned token replaces RefreshToken and the connection string is rebuilt,
            // keeping the other parsed values.
            parser.SetValue("RefreshToken", tokens.First());
            dataEntityDefinition.ConnectionString = parser.CreateConnectionString();
        }
    }

    #endregion
}
