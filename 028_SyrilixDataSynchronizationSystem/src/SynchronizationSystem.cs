/*
 * Exposes a backend synchronization service through a synchronous HTTP client. It covers
 * connections, runs, histories, logs, validation, licensing, settings and server info, and
 * converts the service's models into the interfaces this layer returns. The constructor reads its
 * settings and makes sure the Windows service is running. It then picks a reachable client URL and
 * subscribes HandleError. When a call fails with a web error, HandleError restarts the service
 * through RestartService and AbortBackendProcess, then marks the call as retryable. The service
 * name, the process name and the client are the only instance state, and every public method goes
 * through the client.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.System.Common;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.Api.Server;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.ServiceProcess;
using System.Text;
using LogEntry = Syrilix.Data.Synchronization.Common.LogEntry;

namespace Syrilix.Data.Synchronization.System.Client
{
    /// <summary>
    /// Provides the default implementation of <see cref="ISynchronizationSystem"/>.
    /// </summary>
    public class SynchronizationSystem : ISynchronizationSystem
    {
        #region Constants

        /// <summary>
        /// Caps each wait for the service to start or stop and for a killed process to exit; a wait
        /// on the service that exceeds it throws.
        /// </summary>
        private const int SERVICE_RESTART_TIMEOUT = 60000; // 60 seconds

        #endregion

        #region Fields

        /// <summary>
        /// Names the service for every ServiceController used by the start, stop and restart logic.
        /// </summary>
        private readonly string _backendServiceName;
        /// <summary>
        /// Names the process to kill when the service cannot be stopped normally or is already
        /// stopped.
        /// </summary>
        private readonly string _backendServiceProcessName;
        private readonly SynchronousClient _client;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationSystem"/> class.
        /// </summary>
        public SynchronizationSystem()
        {
            _backendServiceName = ConfigurationUtility.GetConfigurationSetting<string>(
                "CloudConnector",
                "BackendServiceName",
                "Layer2CloudConnectorBackendService");

            _backendServiceProcessName = ConfigurationUtility.GetConfigurationSetting<string>(
                "CloudConnector",
                "BackendServiceProcessName",
                "Syrilix.Data.Synchronization.BackendService");

            int maxRetries = ConfigurationUtility.GetConfigurationSetting<int>(
                "CloudConnector",
                "ApiCalls_MaxRetries",
                5);

            int waitBetweenRetries = ConfigurationUtility.GetConfigurationSetting<int>(
                "CloudConnector",
                "ApiCalls_WaitBetweenRetries",
                1000);

            string urlFromConfiguration = ConfigurationUtility.GetConfigurationSetting<string>(
                "CloudConnector",
                "ApiUrl",
                "http://localhost:20537");

            // With the default, the host changes and port 20537 is kept; a configured URL not
            // starting with this prefix stays unchanged, so both clients target the same address.
            string fiddlerUrl = urlFromConfiguration.Replace("http://localhost", "http://localhost.fiddler");

            // Runs before any client exists, so the connection probe below reaches a started
            // service; a start that times out makes the constructor throw.
            EnsureBackendService();

            // int.MaxValue milliseconds is roughly 24.8 days, so individual calls effectively
            // never time out.
            int timeoutInMilliseconds = int.MaxValue;
            _client = new SynchronousClient(fiddlerUrl, maxRetries, waitBetweenRetries, TimeSpan.FromMilliseconds(timeoutInMilliseconds));

            // If the alternate address does not answer, the client is rebuilt on the configured
            // URL; the discarded client never had HandleError attached.
            if (!_client.IsConnected())
            {
                _client = new SynchronousClient(urlFromConfiguration, maxRetries, waitBetweenRetries, TimeSpan.FromMilliseconds(timeoutInMilliseconds));
            }
            
            // Subscribed after the probe, so a failed IsConnected check never triggers a service
            // restart.
            _client.ErrorOccurred += HandleError;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public void AbortSynchronization(string connectionName)
        {
            _client.AbortSync(connectionName);
        }

        /// <inheritdoc />
        public void CreateConnection(string name)
        {
            _client.CreateConnection(new ConnectionModel(name));
        }
        
        /// <inheritdoc />
        public void DeleteConnection(string connectionName)
        {
            _client.DeleteConnection(connectionName);
        }

        /// <inheritdoc />
        public void RenameConnection(string oldName, string newName)
        {
            _client.RenameConnection(oldName, newName);
        }

        /// <inheritdoc />
        public void DuplicateConnection(IConnectionDefinition connectionToDuplicate, string newConnectionName)
        {
            // Only the source connection's name is passed; the backend performs the copy itself.
            _client.CopyConnection(connectionToDuplicate.Name, newConnectionName);
        }

        /// <inheritdoc />
        public void DeleteLogs(string connectionName)
        {
            _client.DeleteConnectionLog(connectionName);
        }

        /// <inheritdoc />
        public IEnumerable<IProviderDefinition> GetAvailableProviders()
        {
            IEnumerable<DataProviderModel> providers = _client.GetProviders();
            // The conversion is deferred and runs while the caller enumerates, though the provider
            // list is fetched only once.
            return providers.Select(ModelConverter.Convert);
        }

        /// <inheritdoc />
        public IExecutionInformation GetExecutionState(string connectionName)
        {
            ConnectionStatusModel model = _client.GetConnectionStatus(connectionName);
            return model.Convert();
        }

        /// <inheritdoc />
        public bool HasHistory(string connectionName)
        {
            IEnumerable<SynchronizationResultModel> histories = _client.GetConnectionHistory(connectionName);
            // True as soon as at least one result exists for the connection.
            return histories.Any();
        }

        /// <inheritdoc />
        public IEnumerable<ISynchronizationResult> GetHistory(string connectionName)
        {
            // Fetched only to supply the left and right entity names that label each converted
            // result.
            var connection = _client.GetConnection(connectionName);
            IEnumerable<SynchronizationResultModel> history = _client.GetConnectionHistory(connectionName);

            // Returned lazily, so conversion happens when the caller enumerates the history.
            return history.Select(x => x.Convert(connection.LeftEntity.Name, connection.RightEntity.Name));
        }

        /// <inheritdoc />
        public IDictionary<string, IExecutionInformation> GetExecutingConnectionsStatus()
        {
            var result = new Dictionary<string, IExecutionInformation>();
            IDictionary<string, ConnectionStatusModel> statuses = _client.GetExecutingConnectionsStatus();
            foreach (var status in statuses)
            {
                IExecutionInformation name = status.Value.Convert();
                result.Add(status.Key, name);
            }

            return result;
        }

        /// <inheritdoc />
        public IGlobalSettings GetGlobalSettings()
        {
            return _client.GetGlobalSettings().Convert();
        }

        /// <inheritdoc />
        public void SaveGlobalSettings(IGlobalSettings globalSettings)
        {
            var model = globalSettings.Convert();
            _client.SaveGlobalSettings(model);
        }

        /// <inheritdoc />
        public IDictionary<string, IEnumerable<ISynchronizationResult>> GetAllHistories(MaximumNumber count)
        {
            var allConnections = _client.GetConnections().ToList();
            // Histories are keyed by connection name; connections deleted since the history was
            // written still appear here and are filtered below.
            IDictionary<string, IEnumerable<SynchronizationResultModel>> models = _client.GetAllConnectionHistories(count);

            var result = new Dictionary<string, IEnumerable<ISynchronizationResult>>();
            foreach (string connectionName in models.Keys)
            {
                // Skipping unknown names keeps the First call below from throwing.
                if (allConnections.All(x => x.Name != connectionName))
                {
                    // Connection no longer exists
                    continue;
                }

                var currentConnection = allConnections.First(c => c.Name == connectionName);
                IEnumerable<ISynchronizationResult> results = models[connectionName].Select(x => x.Convert(currentConnection.LeftEntity.Name, currentConnection.RightEntity.Name));
                // ToList converts now, so the dictionary holds finished results instead of
                // deferred queries.
                result.Add(connectionName, results.ToList());
            }

            return result;
        }

        /// <inheritdoc />
        public IEnumerable<IInvalidConnectionDefinition> GetInvalidConnections()
        {
            IEnumerable<ConnectionModel> rawConnections = _client.GetConnections();
            // Complements GetConnections: a model whose Error is set appears here and nowhere
            // else.
            return rawConnections.Where(x => x.Error != null).Select(ModelConverter.ConvertInvalidConnection);
        }

        /// <inheritdoc />
        public IEnumerable<LogEntry> GetLog(string connectionName, DateTime? since = null)
        {
            IEnumerable<LogEntryContractModel> entries = _client.GetConnectionLog(connectionName, since);

            return entries.Select(ModelConverter.Convert);
        }

        /// <inheritdoc />
        public string GetProductName()
        {
            ServerInfoModel info = _client.GetServerInfo();
            return info.ProductName;
        }

        /// <inheritdoc />
        public string GetProductEdition()
        {
            ServerInfoModel info = _client.GetServerInfo();
            return info.Edition;
        }

        /// <inheritdoc />
        public int GetBackendServerArchitecture()
        {
            ServerInfoModel info = _client.GetServerInfo();
            return info.BackendServerArchitecture;
        }

        /// <inheritdoc />
        public DateTime GetLicenseExpirationDate()
        {
            ServerInfoModel info = _client.GetServerInfo();
            // A missing expiration is reported as DateTime.MaxValue, which callers comparing dates
            // treat as never expiring.
            return info.Expiration ?? DateTime.MaxValue;
        }

        /// <inheritdoc />
        public string GetLicenseOrderNumber()
        {
            ServerInfoModel info = _client.GetServerInfo();
            // A missing order number is returned as an empty string rather than null.
            return info.OrderNumber ?? string.Empty;
        }

        /// <inheritdoc />
        public IEnumerable<IConnectionDefinition> GetConnections()
        {
            IEnumerable<ConnectionModel> models = _client.GetConnections();
            // Connections that carry an Error are left out; GetInvalidConnections returns those.
            return models.Where(x => x.Error == null).Select(ModelConverter.Convert);
        }

        /// <inheritdoc />
        public Version GetVersion()
        {
            ServerInfoModel info = _client.GetServerInfo();
            // The version string from the server is parsed with System.Version, which throws when
            // it is malformed.
            return new Version(info.Version);
        }

        /// <inheritdoc />
        public IConnectionDefinition GetConnection(string connectionName)
        {
            ConnectionModel model = _client.GetConnection(connectionName);
            return model.Convert();
        }

        /// <inheritdoc />
        public DataTable LoadData(string connectionName, IDataEntityDefinition entityDefinition, int maxRecordCount)
        {
            // The entity definition is converted separately for each of the two calls.
            string schema = _client.GetDataEntitySchema(connectionName, entityDefinition.Convert());
            DataTableModel dataTableModel = _client.ReadFromDataEntity(connectionName, entityDefinition.Convert(), maxRecordCount);

            var dataTable = new DataTable(entityDefinition.Name);
            dataTable.FillSchema(schema);

            // ToList copies the matching columns first, so changing their DataType does not
            // disturb the query.
            var columnsWithTypeStream = dataTable.Columns.Cast<DataColumn>().Where(x => x.DataType == typeof(IStreamSource)).ToList();
            foreach (var column in columnsWithTypeStream)
            {
                // Stream-valued columns are switched to string before filling; the extended
                // property keeps a record that the column was binary.
                column.DataType = typeof(string);
                column.ExtendedProperties["OriginalTypeName"] = "Binary";
            }

            // Rows are filled only after the schema and column types are final.
            dataTableModel.Fill(dataTable);

            return dataTable;
        }

        /// <inheritdoc />
        public void Synchronize(string connectionName)
        {
            _client.StartSync(connectionName);
        }

        /// <inheritdoc />
        public void Synchronize(string connectionName, bool ignoreDeletionProtection)
        {
            _client.StartSync(connectionName, ignoreDeletionProtection);
        }

        private static void ThrowErrorForFailedValidation(IEnumerable<ValidationModel> validations)
        {
            // Picks the first model that is not valid (IsValid null or false) and carries an
            // Error. A model marked valid with an Error set is ignored. The list order decides
            // which message wins.
            var firstError = validations
                .FirstOrDefault(x => (x.IsValid == null
                                      || !x.IsValid.Value)
                                     && x.Error != null)
                ?.Error;

            if (firstError != null)
            {
                // Only the first failure is reported; later failures in the list are not surfaced.
                throw new Api.Client.ValidationException(firstError.Message);
            }
        }

        /// <inheritdoc />
        public void ValidateEntity(string connectionName, IDataEntityDefinition entityDefinition)
        {
            EntityValidationModel validationModel = _client.ValidateDataEntity(connectionName, entityDefinition.Convert());

            // The checks run in this order and stop at the first thrown exception, so a bad
            // connection string hides problems in the select statement or key.
            CheckValidation<InvalidConnectionStringException>(validationModel.ConnectionString);
            CheckValidation<InvalidSelectStatementException>(validationModel.SelectStatement);
            CheckValidation<InvalidKeyFieldException>(validationModel.PrimaryKey);
        }

        private static void CheckValidation<T>(ValidationModel validation)
            where T : Exception
        {
            // Unlike ThrowErrorForFailedValidation, IsValid is not consulted here. A null model
            // passes, and any model with an Error throws the exception type chosen by the caller.
            var error = validation?.Error;
            if (error != null)
            {
                throw ErrorHandling.CreateException<T>(error.Message);
            }
        }

        /// <inheritdoc />
        public void UpdateConnection(IConnectionDefinition connectionDefinition)
        {
            var connectionModel = connectionDefinition.Convert();
            _client.UpdateConnection(connectionModel);
        }

        /// <inheritdoc />
        public void ValidateMapping(IConnectionDefinition connectionDefinition)
        {
            var validation = _client.ValidateConnection(connectionDefinition.Convert());
            // The order sets the priority of the reported error: the left entity first, then the
            // right one, then the mapping.
            var models = new List<ValidationModel>
            {
                validation.LeftEntity.ConnectionString,
                validation.LeftEntity.SelectStatement,
                validation.LeftEntity.PrimaryKey,
                validation.RightEntity.ConnectionString,
                validation.RightEntity.SelectStatement,
                validation.RightEntity.PrimaryKey,
                validation.Mapping
            };

            ThrowErrorForFailedValidation(models);
        }

        /// <inheritdoc />
        public IEnumerable<IDynamicColumnValidation> ValidateDynamicColumn(string connectionName, EntitySide entitySide, IDynamicColumnDefinition dynamicColumn)
        {
            // The interface's left and right sides map one to one onto the model's sides.
            IEnumerable<DynamicColumnValidationModel> result = _client.ValidateExpression(
                connectionName,
                entitySide == EntitySide.Left ? SideModel.Left : SideModel.Right,
                dynamicColumn.Expression);
            return result.Select(ModelConverter.Convert);
        }

        /// <inheritdoc />
        public void InstallLicense(byte[] license)
        {
            // The license bytes are decoded as UTF-8 text before they are sent.
            _client.UpdateLicense(Encoding.UTF8.GetString(license));
        }

        /// <inheritdoc />
        public bool IsLicenseInstalled()
        {
            ValidationModel validation = _client.ValidateLicense();
            // A null IsValid counts as not installed.
            return validation.IsValid.HasValue && validation.IsValid.Value;
        }

        /// <inheritdoc />
        public string ValidateLicense()
        {
            ValidationModel validation = _client.ValidateLicense();

            // A valid license yields an empty string; any other state returns the server's error
            // message.
            if (validation.IsValid.HasValue && validation.IsValid.Value)
            {
                return string.Empty;
            }

            return validation.Error.Message;
        }

        /// <inheritdoc />
        public void AbortAllSynchronizations()
        {
            // Goes through GetConnections, so connections that carry an Error are not aborted.
            var connections = GetConnections();
            foreach (IConnectionDefinition connection in connections)
            {
                _client.AbortSync(connection.Name);
            }
        }

        /// <inheritdoc />
        public Stream GetSupportFilesPackageContent(string connectionName)
        {
            return _client.GetSupportPackageContent(connectionName);
        }

        /// <inheritdoc />
        public Stream GetGlobalSupportFilesPackageContent()
        {
            return _client.GetGlobalSupportPackageContent();
        }

        /// <inheritdoc />
        public void UpdateGlobalLogLevel(string logLevel)
        {
            // The name is parsed without regard to case, for example "debug" or "Debug";
            // Enum.Parse throws ArgumentException for an unknown name.
            _client.UpdateGlobalLogLevel((LogLevelModel)Enum.Parse(typeof(LogLevelModel), logLevel, true));
        }

        /// <inheritdoc />
        public string GetGlobalLogLevel()
        {
            return _client.GetGlobalLogLevel().ToString();
        }

        #region Private Methods

        /// <summary>
        /// Ensures that the backend-service is running.
        /// </summary>
        /// <remarks>
        /// This is a workaround for a design problem that is meant to be removed in a later version.
        /// </remarks>
        private void EnsureBackendService()
        {
            var timeout = TimeSpan.FromMilliseconds(SERVICE_RESTART_TIMEOUT);
            using (var controller = new ServiceController(_backendServiceName))
            {
                ServiceControllerStatus status;
                try
                {
                    // Reading Status is guarded so that platforms without service control still
                    // construct the client.
                    status = controller.Status;
                }
                catch (NotImplementedException)
                {
                    // Mono has no service control manager on Unix: the back end is started by hand there.
                    return;
                }

                // A service in any state other than Running, including paused or pending states,
                // gets a Start call followed by a wait for Running.
                if (status != ServiceControllerStatus.Running)
                {
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, timeout);
                }
            }
        }

        /// <summary>
        /// Attempts to handle a service error.
        /// </summary>
        private void HandleError(object sender, ApiCallErrorEventArgs eventArgs)
        {
            // Only errors that yield a WebException lead to a restart; any other failure leaves
            // CanRetry untouched, so the call's failure stands.
            var webException = eventArgs.Error.GetInnerOfType<WebException>();

            // Retry only when the call to the backend service failed with a web error.
            if (webException == null)
            {
                return;
            }

            Logger.Write(LoggingLevel.Error, $"Call to '{eventArgs.Url}' failed: '{eventArgs.Error.Message}'. Trying to restart the backend-service.");
            try
            {
                // Any exception during restart, including a timeout while waiting for status, ends
                // here without requesting a retry.
                RestartService();
            }
            catch (Exception)
            {
                Logger.Write(LoggingLevel.Error, "Backend-service could not be restarted!");

                // We can't recover.
                return;
            }

            Logger.Write(LoggingLevel.Information, "Backend-service successfully restarted.");

            // Retry.
            eventArgs.CanRetry = true;
        }

        /// <summary>
        /// Stops the service gracefully where possible and kills its process if that fails, then
        /// starts the service and waits for it to run.
        /// </summary>
        private void RestartService()
        {
            var timeout = TimeSpan.FromMilliseconds(SERVICE_RESTART_TIMEOUT);
            using (var controller = new ServiceController(_backendServiceName))
            {
                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    Logger.Write(LoggingLevel.Debug, "Trying to stop the backend-service.");
                    try
                    {
                        // If stopping throws or takes longer than 60000 ms, the process is killed
                        // instead.
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    }
                    catch (Exception)
                    {
                        AbortBackendProcess();
                    }
                }
                else
                {
                    Logger.Write(LoggingLevel.Debug, "Backend-service was not running.");
                    // The process is also killed when the service already reports Stopped, since a
                    // process with that name may still be alive.
                    AbortBackendProcess();
                }

                // Start runs in every branch. Exceptions from it or from the wait propagate to
                // HandleError, which then does not retry.
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
        }

        private void AbortBackendProcess()
        {
            var processes = Process.GetProcessesByName(_backendServiceProcessName);
            // Only the first process with the configured name is killed; if none exists, nothing
            // happens.
            var backendProcess = processes.FirstOrDefault();
            if (backendProcess == null)
            {
                return;
            }

            Logger.Write(LoggingLevel.Debug, "Trying to abort the backend-service process.");
            backendProcess.Kill();
            // Waits up to 60000 ms for the exit, so the restart that follows does not overlap the
            // old process.
            backendProcess.WaitForExit(SERVICE_RESTART_TIMEOUT);
        }
        
        #endregion

        #endregion
    }
}
