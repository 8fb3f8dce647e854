/*
 * Implements ISynchronizationSystem as a thin adapter over an API Client to a local backend
 * service. Most public methods forward one call to _client and pass the returned API models
 * through ModelConverter into the interface types the rest of the program uses. The constructor
 * first makes sure the Windows backend service is running, then picks a base address by trying a
 * fixed local address and falling back to the configured one. One error handler, attached to the
 * client, reacts to web-level failures by stopping the service (or killing its process) and
 * starting it again, then marks the failed call as retryable. The validation methods turn server
 * validation results into thrown exceptions.
 */
namespace Syrilix.Data.Synchronization.Api.Client
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Data;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Net;
    using global::System.ServiceProcess;
    using global::System.Text;

    using Syrilix.Common;
    using Syrilix.Common.Interfaces;

    using Syrilix.Data.Synchronization.Api.Common;
    using Syrilix.Data.Synchronization.Common;

    using LogLevel = Syrilix.Diagnostics.LoggingLevel;

    public class SynchronizationSystem : ISynchronizationSystem
    {
        /// <summary>
        /// One limit of 60 000 ms (60 s) shared by every wait: as a TimeSpan for service status
        /// waits, and as raw milliseconds when waiting for a killed process to exit.
        /// </summary>
        private const int SERVICE_RESTART_TIMEOUT = 60 * 1000;

        /// <summary>
        /// Name passed to ServiceController; it differs from the process name below, which is used
        /// only to find and kill the process directly.
        /// </summary>
        private const string BACKEND_SERVICE_NAME = "Layer2CloudConnectorBackendService";

        private const string BACKEND_SERVICE_PROCESS_NAME = "Syrilix.Data.Synchronization.BackendService";

        /// <summary>
        /// Set in the constructor and never replaced afterwards; every API call in this class goes
        /// through it, and its ErrorOccurred event is what triggers service restarts.
        /// </summary>
        private readonly Client _client;

        public SynchronizationSystem()
        {
            // Runs before any client is built, so the connection check below has a service to
            // reach; if the service does not reach Running within 60 s, WaitForStatus throws and
            // construction fails.
            EnsureBackendService();

            // Read from section CloudConnector, key ApiUrl, falling back to local port 20537 when
            // the setting is absent.
            var configuredBaseAddress = ConfigurationUtility.GetConfigurationSetting("CloudConnector", "ApiUrl", "http://localhost:20537");

            // A fixed alternative address on the same port is tried first; it is replaced by the
            // configured address only when IsConnected reports false, so it wins whenever it
            // answers.
            _client = new Client("http://localhost.fiddler:20537");

            if (!_client.IsConnected())
            {
                _client = new Client(configuredBaseAddress);
            }

            // Attached only to the client that is kept, so errors from the discarded first client
            // are never handled here.
            _client.ErrorOccurred += HandleError;
        }

        public void AbortSynchronization(string connectionName)
        {
            _client.AbortSync(connectionName);
        }

        public void CreateConnection(string name)
        {
            _client.CreateConnection(new Connection(name));
        }

        public void DeleteConnection(string connectionName)
        {
            _client.DeleteConnection(connectionName);
        }

        public void RenameConnection(string oldName, string newName)
        {
            _client.RenameConnection(oldName, newName);
        }

        public void DuplicateConnection(IConnectionDefinition connectionToDuplicate, string newConnectionName)
        {
            // Only the name of the given definition is used; its other properties play no part in
            // the copy request.
            _client.CopyConnection(connectionToDuplicate.Name, newConnectionName);
        }

        public void DeleteLogs(string connectionName)
        {
            _client.DeleteConnectionLog(connectionName);
        }

        public IEnumerable<IProviderDefinition> GetAvailableProviders()
        {
            return _client.GetProviders().Select(ModelConverter.Convert);
        }

        public IExecutionInformation GetExecutionState(string connectionName)
        {
            var executionInformation = _client.GetConnectionStatus(connectionName);

            return ModelConverter.Convert(executionInformation);
        }

        public bool HasHistory(string connectionName)
        {
            // True when the server returns at least one history record; an empty history gives
            // false.
            return _client.GetConnectionHistory(connectionName).Any();
        }

        public IEnumerable<ISynchronizationStatistics> GetHistory(string connectionName)
        {
            // Fetched once so every history record can be labelled with this connection's left and
            // right entity names.
            var connection = _client.GetConnection(connectionName);

            return _client.GetConnectionHistory(connectionName).Select(x => ModelConverter.Convert(x, connection.LeftEntity.Name, connection.RightEntity.Name));
        }

        public IDictionary<string, IExecutionInformation> GetExecutingConnectionsStatus()
        {
            var results = new Dictionary<string, IExecutionInformation>();

            // Copies the server map entry by entry, converting each status and keeping its key
            // unchanged.
            foreach (var status in _client.GetExecutingConnectionsStatus())
            {
                var result = ModelConverter.Convert(status.Value);

                results.Add(status.Key, result);
            }

            return results;
        }

        public IDictionary<string, IList<ISynchronizationStatistics>> GetAllHistories()
        {
            // Materialised into a list because it is searched twice for each history key below.
            var connections = _client.GetConnections().ToList();

            var histories = _client.GetAllConnectionHistories();

            var results = new Dictionary<string, IList<ISynchronizationStatistics>>();

            foreach (var connectionName in histories.Keys)
            {
                // Histories whose key matches no returned connection are dropped from the result
                // instead of being converted.
                if (connections.All(x => x.Name != connectionName))
                {
                    continue;
                }

                // First cannot fail here because the check above guarantees a match.
                var currentConnection = connections.First(c => c.Name == connectionName);

                var result = histories[connectionName].Select(x => ModelConverter.Convert(x, currentConnection.LeftEntity.Name, currentConnection.RightEntity.Name));

                // ToList both fits the IList value type and converts the records at once, rather
                // than leaving a lazy query.
                results.Add(connectionName, result.ToList());
            }

            return results;
        }

        public IEnumerable<IInvalidConnectionDefinition> GetInvalidConnections()
        {
            // Complement of GetConnections: only entries carrying an Error are returned, and the
            // client cache is not reset first.
            var results = _client.GetConnections().Where(x => x.Error != null).Select(ModelConverter.ConvertInvalidConnection);

            return results;
        }

        public IEnumerable<ILogEntry> GetLog(string connectionName, bool forceRefresh, DateTime? since = null)
        {
            // forceRefresh plays no part in the result; since is forwarded as given, null
            // included.
            var logEntries = _client.GetConnectionLog(connectionName, since);

            return logEntries.Select(ModelConverter.Convert);
        }

        public string GetProductEdition()
        {
            // Each server-info getter makes its own GetServerInfo call; nothing is cached in this
            // class.
            var info = _client.GetServerInfo();
            return info.Edition;
        }

        public int GetBackendServerArchitecture()
        {
            var info = _client.GetServerInfo();
            return info.BackendServerArchitecture;
        }

        public IEnumerable<IConnectionDefinition> GetConnections()
        {
            // Clears the client's connection cache first so the list reflects the server's current
            // state; entries with an Error are left to GetInvalidConnections.
            _client.ResetConnectionsCache();

            return _client.GetConnections().Where(x => x.Error == null).Select(ModelConverter.Convert);
        }

        public global::System.Version GetVersion()
        {
            var info = _client.GetServerInfo();

            // info.Version must be a string System.Version can parse, such as "2.1.0"; otherwise
            // the constructor throws.
            return new System.Version(info.Version);
        }

        public IConnectionDefinition GetConnection(string connectionName)
        {
            var result = ModelConverter.Convert(_client.GetConnection(connectionName));

            return result;
        }

        public global::System.Data.DataTable LoadData(string connectionName, IDataEntityDefinition entityDefinition, int maxRecordCount)
        {
            // Schema and rows come from two separate calls: the schema text builds the table's
            // columns, then the rows are filled into them.
            var schemaString = _client.GetDataEntitySchema(connectionName, ModelConverter.Convert(entityDefinition));

            var result = _client.ReadFromDataEntity(connectionName, ModelConverter.Convert(entityDefinition), maxRecordCount);

            var dataTable = new System.Data.DataTable(entityDefinition.Name);

            ModelUtility.FillSchema(dataTable, schemaString);

            // Only the first column typed as IFileReference is handled; it is retyped to String
            // and tagged with OriginalTypeName so its original type stays recorded.
            var column = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(x => x.DataType == typeof(IFileReference));

            if (column != null)
            {
                // DataType may only change while the column holds no data, so this step has to
                // come after FillSchema and before Fill.
                column.DataType = typeof(String);
                column.ExtendedProperties["OriginalTypeName"] = "IFileReference";
            }

            ModelConverter.Fill(result, dataTable);

            return dataTable;
        }

        public void Synchronize(string connectionName)
        {
            _client.StartSync(connectionName);
        }

        private static void ThrowErrorForFailedValidation(IEnumerable<Validation> validations)
        {
            // IsValid != true also catches a null IsValid; an entry counts only when it has an
            // Error, and only the first such message is thrown.
            var firstFailedValidationErrorMessage = validations.FirstOrDefault(x => x.IsValid != true && x.Error != null)?.Error;

            if (firstFailedValidationErrorMessage != null)
            {
                throw new ValidationException(firstFailedValidationErrorMessage.Message);
            }
        }

        public void ValidateEntity(string connectionName, IDataEntityDefinition entityDefinition)
        {
            var entityValidation = _client.ValidateDataEntity(connectionName, ModelConverter.Convert(entityDefinition));

            // Checks run in this order and the first Error throws, so a bad connection string
            // hides any key or select-statement problems.
            CheckValidation<InvalidConnectionStringException>(entityValidation.ConnectionString);

            CheckValidation<InvalidKeyFieldException>(entityValidation.PrimaryKey);

            CheckValidation<InvalidSelectStatementException>(entityValidation.SelectStatement);
        }

        private static void CheckValidation<T>(Validation validation)
            where T : Exception
        {
            // A null validation, or one without an Error, passes; IsValid itself is not consulted,
            // so any Error throws even when IsValid is true.
            var result = validation?.Error;

            if (result != null)
            {
                throw ErrorHandling.CreateException<T>(result.Message);
            }
        }

        public void UpdateConnection(IConnectionDefinition connectionDefinition)
        {
            var connection = ModelConverter.Convert(connectionDefinition);

            _client.UpdateConnection(connection);
        }

        public void ValidateConnection(IConnectionDefinition connectionDefinition)
        {
            var connectionValidation = _client.ValidateConnection(ModelConverter.Convert(connectionDefinition));

            // Left entity, then right entity, then mapping: this order decides which message
            // surfaces when several checks fail.
            var validations = new List<Validation>
            {
                connectionValidation.LeftEntity.ConnectionString,
                connectionValidation.LeftEntity.SelectStatement,
                connectionValidation.LeftEntity.PrimaryKey,
                connectionValidation.RightEntity.ConnectionString,
                connectionValidation.RightEntity.SelectStatement,
                connectionValidation.RightEntity.PrimaryKey,
                connectionValidation.Mapping
            };

            ThrowErrorForFailedValidation(validations);
        }

        public IEnumerable<IDynamicColumnValidation> ValidateDynamicColumn(string connectionName, EntitySide entitySide, IDynamicColumnDefinition dynamicColumn)
        {
            // The side is sent as its enum name in lower case.
            var validationResults = _client.ValidateExpression(connectionName, entitySide.ToString().ToLower(), dynamicColumn.Expression);

            return validationResults.Select(ModelConverter.Convert);
        }

        public void InstallLicense(byte[] license)
        {
            // The license bytes are decoded as UTF-8 text before upload.
            _client.UpdateLicense(Encoding.UTF8.GetString(license));
        }

        public bool IsLicenseInstalled()
        {
            var validation = _client.ValidateLicense();

            // An undetermined result (IsValid null) counts as not installed.
            if (validation.IsValid.HasValue)
            {
                return validation.IsValid.Value;
            }
            return false;
        }

        public string ValidateLicense()
        {
            var validation = _client.ValidateLicense();

            if (validation.IsValid.HasValue)
            {
                if (validation.IsValid.Value)
                {
                    // An empty string means valid; a null or false IsValid falls through to the
                    // message built from validation.Error.
                    return string.Empty;
                }
            }
            return $"Invalid license installed: {validation.Error.Message}";
        }

        public void AbortAllSynchronizations()
        {
            // Goes through GetConnections, so the cache is reset and connections carrying an Error
            // are not aborted.
            foreach (var connection in GetConnections())
            {
                _client.AbortSync(connection.Name);
            }
        }

        public Stream GetSupportFilesPackageContent(string connectionName)
        {
            return _client.GetSupportPackageContent(connectionName);
        }

        public void UpdateGlobalLogLevel(string logLevel)
        {
            // Parsed case-insensitively against the API LogLevel enum; an unknown name makes
            // Enum.Parse throw ArgumentException.
            _client.UpdateGlobalLogLevel((Api.Common.LogLevel)Enum.Parse(typeof(Api.Common.LogLevel), logLevel, true));
        }

        public string GetGlobalLogLevel()
        {
            return _client.GetGlobalLogLevel().ToString();
        }

        private static void EnsureBackendService()
        {
            var timeout = TimeSpan.FromMilliseconds(SERVICE_RESTART_TIMEOUT);

            using (var serviceController = new ServiceController(BACKEND_SERVICE_NAME))
            {
                // Any status other than Running leads to Start and a wait of up to 60 s; a timeout
                // surfaces as an exception from WaitForStatus.
                if (serviceController.Status != ServiceControllerStatus.Running)
                {
                    serviceController.Start();
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
                }
            }
        }

        private static void HandleError(object sender, ApiCallErrorEventArgs eventArgs)
        {
            // Errors for which GetInnerOfType<WebException> finds nothing are ignored here and
            // leave CanRetry untouched.
            if (eventArgs.Error.GetInnerOfType<WebException>() == null)
            {
                return;
            }

            Diagnostics.Logger.Write(LogLevel.Error, $"Call to '{eventArgs.Url}' failed: '{eventArgs.Error.Message}'. Trying to restart the backend-service.");

            try
            {
                // Any exception from the restart, including a start timeout, is logged and leaves
                // CanRetry unset.
                RestartService();
            }
            catch (Exception)
            {
                Diagnostics.Logger.Write(LogLevel.Error, "Backend-service could not be restarted!");

                return;
            }

            Diagnostics.Logger.Write(LogLevel.Info, "Backend-service successfully restarted.");

            // Set only after a successful restart, telling the client that the failed call may be
            // repeated.
            eventArgs.CanRetry = true;
        }

        private static void RestartService()
        {
            var timeout = TimeSpan.FromMilliseconds(SERVICE_RESTART_TIMEOUT);

            using (var serviceController = new ServiceController(BACKEND_SERVICE_NAME))
            {
                // A running or pending service is stopped first; if the stop or the 60 s wait
                // throws, the process is killed instead.
                if (serviceController.Status != ServiceControllerStatus.Stopped)
                {
                    Diagnostics.Logger.Write(LogLevel.Verbose, "Trying to stop the backend-service.");

                    try
                    {
                        serviceController.Stop();
                        serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    }
                    catch (Exception)
                    {
                        AbortBackendProcess();
                    }
                }
                else
                {
                    Diagnostics.Logger.Write(LogLevel.Verbose, "Backend-service was not running.");

                    // Even when the service reports Stopped, a leftover process with the backend
                    // name is killed before starting again.
                    AbortBackendProcess();
                }

                // Start and its wait are not guarded here, so their exceptions reach the catch in
                // HandleError.
                serviceController.Start();
                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
        }

        private static void AbortBackendProcess()
        {
            var backendProcesses = Process.GetProcessesByName(BACKEND_SERVICE_PROCESS_NAME);
            // Only the first process with that name is killed; when none is found, nothing is
            // done.
            var backendProcess = backendProcesses.FirstOrDefault();

            if (backendProcess == null)
            {
                return;
            }

            Diagnostics.Logger.Write(LogLevel.Verbose, "Trying to abort the backend-service process.");

            backendProcess.Kill();
            // Waits up to 60 000 ms for the exit; the result is not checked, so RestartService
            // goes on to Start either way.
            backendProcess.WaitForExit(SERVICE_RESTART_TIMEOUT);
        }
    }
}
