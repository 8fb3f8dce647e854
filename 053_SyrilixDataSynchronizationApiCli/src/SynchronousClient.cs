/*
 * Wraps the server's versioned REST API in blocking calls for connections, data entities, dynamic
 * columns, logs, licensing and server settings. Each public method builds a relative path and
 * hands it to a small set of private helpers that fix the HTTP method, body format and expected
 * status code. Apart from IsConnected, every call ends in ExecuteRestCall, which builds one
 * RestRequest and runs it through the shared RetryingOperation. The response status is checked
 * against the expected code, and the content is then deserialized, or for support packages
 * returned as raw bytes. Failures that remain after the retries are reported through ErrorOccurred
 * and then thrown as ApiCallException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Syrilix.Common;
using Syrilix.Diagnostics;
using RestSharp;

namespace Syrilix.Data.Synchronization.Api.Client
{
    public class SynchronousClient
    {
        /// <summary>
        /// One RestClient, rooted at the "/v1" base path, sends every request; paths passed to it
        /// are relative to that root.
        /// </summary>
        private readonly RestClient _restClient;
        /// <summary>
        /// Shared by every call through ExecuteRestCall, so the attempt count and waiting period
        /// set in the constructor apply to all endpoints.
        /// </summary>
        private readonly RetryingOperation _retryingOperation = new RetryingOperation();

        /// <summary>
        /// Defaults: 5 attempts, a waiting period of 1000 and a two-minute request timeout.
        /// </summary>
        public SynchronousClient(string basePath) : this(basePath, maxRetries: 5, retryWaitingPeriod: 1000, requestTimeout: TimeSpan.FromMinutes(2)) { }

        public SynchronousClient(string basePath, int maxRetries, int retryWaitingPeriod, TimeSpan requestTimeout)
        {
            // The API version segment is appended here, so basePath must be given without it; a
            // trailing slash on basePath would produce "//v1".
            basePath += "/v1";

            // RestClient takes its timeout in milliseconds, so two minutes becomes 120000.
            _restClient = new RestClient(new Uri(basePath))
            {
                Timeout = (int)requestTimeout.TotalMilliseconds
            };

            _retryingOperation.MaximumAttempts = maxRetries;
            _retryingOperation.WaitingPeriod = retryWaitingPeriod;

            // Registers the network exception types with the retrying operation, so those failures
            // are attempted again before ExecuteRestCall's catch block is reached.
            _retryingOperation.AddNetworkExceptions();

            // An empty handler keeps the event non-null, so ExecuteRestCall can raise it without a
            // null check even when no subscriber exists.
            ErrorOccurred += (s, e) => { };
        }

        /// <summary>
        /// Raised once for each call that still fails after the retries; a handler can set CanRetry
        /// on the event args to request one more attempt.
        /// </summary>
        public event EventHandler<ApiCallErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// Probes the server with a GET on the log-level endpoint, bypassing the retries and the
        /// ErrorOccurred event; only a 200 status counts as connected.
        /// </summary>
        public bool IsConnected()
        {
            var request = new RestRequest("/server/globalLogLevel", Method.GET);
            request.AddHeader("Accept", new JsonContentType().ContentType);
            var response = _restClient.Execute(request);
            return response.StatusCode == HttpStatusCode.OK;
        }

        public ConnectionModel CreateConnection()
        {
            return ExecutePost<ConnectionModel>("/connections", null, HttpStatusCode.Created);
        }

        public ConnectionModel CreateConnection(ConnectionModel connectionModel)
        {
            return ExecutePost<ConnectionModel>("/connections", connectionModel, HttpStatusCode.Created);
        }

        public DynamicColumnModel CreateDynamicColumn(string connectionName, SideModel entitySideModel, string dynamicColumnName, string dynamicColumnCode)
        {
            // Interpolating SideModel uses its member name, so Left gives the segment
            // "LeftEntity". The dynamic column code string is sent as the JSON body.
            return ExecutePost<DynamicColumnModel>($"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/{dynamicColumnName}", dynamicColumnCode);
        }

        public ServerInfoModel GetServerInfo()
        {
            return ExecuteGet<ServerInfoModel>("/server");
        }

        public string GetLicense()
        {
            return ExecuteGet<string>("/server/license");
        }

        public LogLevelModel GetGlobalLogLevel()
        {
            // An empty response body yields default(LogLevelModel), which is Error (0).
            return ExecuteGet<LogLevelModel>("/server/globalLogLevel");
        }

        public IEnumerable<DataProviderModel> GetProviders()
        {
            return ExecuteGet<IEnumerable<DataProviderModel>>("/providers");
        }

        public IEnumerable<ConnectionModel> GetConnections()
        {
            return ExecuteGet<IEnumerable<ConnectionModel>>("/connections");
        }

        public ConnectionModel GetConnection(string connectionName)
        {
            return ExecuteGet<ConnectionModel>("/connections/" + connectionName);
        }

        public IEnumerable<SynchronizationResultModel> GetConnectionHistory(string connectionName)
        {
            return ExecuteGet<IEnumerable<SynchronizationResultModel>>("/connections/" + connectionName + "/history");
        }

        public IDictionary<string, IEnumerable<SynchronizationResultModel>> GetAllConnectionHistories(MaximumNumber count)
        {
            // The count value is written into the query string through its string form.
            return ExecuteGet<IDictionary<string, IEnumerable<SynchronizationResultModel>>>($"/connections/histories?count={count}");
        }

        public IDictionary<string, ConnectionStatusModel> GetExecutingConnectionsStatus()
        {
            return ExecuteGet<IDictionary<string, ConnectionStatusModel>>("/connections/executingStatus");
        }

        public IEnumerable<LogEntryContractModel> GetConnectionLog(string connectionName, DateTime? since = null)
        {
            var path = "/connections/" + connectionName + "/log";

            if (since != null)
            {
                // The sortable format with all fractional digits and no offset, so the server reads it
                // without a time zone and returns no entry before this exact time.
                path += "?since=" + since.Value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff", global::System.Globalization.CultureInfo.InvariantCulture);
            }

            // Sent as a POST with no body, expecting 200 OK; the since filter travels only in the
            // query string.
            return ExecuteApiCall<IEnumerable<LogEntryContractModel>>(path, Method.POST, null, new JsonContentType(), HttpStatusCode.OK);
        }

        public ConnectionStatusModel GetConnectionStatus(string connectionName)
        {
            return ExecuteGet<ConnectionStatusModel>("/connections/" + connectionName + "/status");
        }

        public DataEntityModel GetDataEntity(string connectionName, SideModel entitySideModel)
        {
            return ExecuteGet<DataEntityModel>($"/connections/{connectionName}/{entitySideModel}Entity");
        }

        public string GetDataEntitySchema(string connectionName, DataEntityModel entity)
        {
            return ExecutePost<string>($"/connections/{connectionName}/schema", entity);
        }

        public DynamicColumnModel GetDynamicColumn(string connectionName, SideModel entitySideModel, string dynamicColumnName)
        {
            return ExecuteGet<DynamicColumnModel>($"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/{dynamicColumnName}");
        }

        public Stream GetSupportPackageContent(string connectionName)
        {
            // Support packages are binary, so they go through the octet-stream path rather than
            // JSON deserialization.
            return ExecuteApiCallWithStream("/connections/" + connectionName + "/supportPackage");
        }

        public Stream GetGlobalSupportPackageContent()
        {
            return ExecuteApiCallWithStream("/server/globalSupportPackage");
        }

        public DataTableModel ReadFromDataEntity(string connectionName, SideModel entitySideModel, int top)
        {
            return ExecuteGet<DataTableModel>($"/connections/{connectionName}/{entitySideModel}Entity/data?top={top}");
        }

        public DataTableModel ReadFromDataEntity(string connectionName, DataEntityModel entity, int top)
        {
            return ExecutePost<DataTableModel>($"/connections/{connectionName}/data?top={top}", entity);
        }

        public void UpdateLicense(string license)
        {
            ExecutePost("/server/license", license);
        }

        public void UpdateGlobalLogLevel(LogLevelModel logLevelModel)
        {
            // Interpolation writes the enum member name, for example "Warn", not its EnumMember
            // value "warn".
            ExecuteApiCall($"/server/globalLogLevel/{logLevelModel}", Method.PUT, string.Empty, new JsonContentType(), HttpStatusCode.OK);
        }

        public ConnectionModel UpdateConnection(ConnectionModel connectionModel)
        {
            // PATCH on the collection path: the connection to change is identified only by the
            // content of the body.
            return ExecuteApiCall<ConnectionModel>("/connections", Method.PATCH, connectionModel);
        }

        public DataEntityModel UpdateDataEntity(string connectionName, SideModel entitySideModel, DataEntityModel dataEntity)
        {
            return ExecuteApiCall<DataEntityModel>($"/connections/{connectionName}/{entitySideModel}Entity", Method.PATCH, dataEntity);
        }

        public DynamicColumnModel UpdateDynamicColumn(string connectionName, SideModel entitySideModel, string dynamicColumnName, string dynamicColumnCode)
        {
            return ExecuteApiCall<DynamicColumnModel>($"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/{dynamicColumnName}", Method.PUT, dynamicColumnCode);
        }

        public void DeleteConnection(string connectionName)
        {
            ExecuteDelete("/connections/" + connectionName);
        }

        public void DeleteConnectionLog(string connectionName)
        {
            ExecuteDelete("/connections/" + connectionName + "/log");
        }

        public ValidationModel ValidateLicense()
        {
            return ExecuteGet<ValidationModel>("/server/license/validate");
        }

        public ConnectionValidationModel ValidateConnection(ConnectionModel connectionModel)
        {
            return ExecutePost<ConnectionValidationModel>("/connections/validate", connectionModel);
        }

        public EntityValidationModel ValidateDataEntity(string connectionName, DataEntityModel entity)
        {
            return ExecutePost<EntityValidationModel>("/connections/" + connectionName + "/validateEntity", entity);
        }

        public EntityValidationModel ValidateDataEntity(DataEntityModel entity)
        {
            return ExecutePost<EntityValidationModel>("/dataEntity/validate", entity);
        }

        public IEnumerable<DynamicColumnValidationModel> ValidateDynamicColumn(string connectionName, SideModel entitySideModel, string dynamicColumnName)
        {
            return ExecuteGet<IEnumerable<DynamicColumnValidationModel>>($"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/{dynamicColumnName}/validate");
        }

        public IEnumerable<DynamicColumnValidationModel> ValidateExpression(string connectionName, SideModel entitySideModel, string expression)
        {
            return ExecutePost<IEnumerable<DynamicColumnValidationModel>>($"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/validateExpression", expression);
        }

        public ConnectionModel CopyConnection(string connectionName, string newName)
        {
            // Copying expects 201 Created. A 200 is still accepted but logs a warning (see
            // ExecuteApiRequest).
            return ExecutePost<ConnectionModel>("/connections/" + connectionName + "/copy?newName=" + newName, null, HttpStatusCode.Created);
        }

        public void RenameConnection(string connectionName, string newName)
        {
            // Renaming to the same name, after trimming both names and comparing them with
            // EqualsIgnoreCase, returns without contacting the server.
            if (connectionName.Trim().EqualsIgnoreCase(newName.Trim()))
            {
                return;
            }

            var path = "/connections/" + connectionName + "/rename?newName=" + newName;
            ExecutePost(path);
        }

        public void StartSync(string connectionName)
        {
            ExecutePost("/connections/" + connectionName + "/startSync");
        }

        public void StartSync(string connectionName, bool ignoreDeletionProtection)
        {
            // The bool is formatted as "True" or "False" in the query string.
            ExecutePost("/connections/" + connectionName + "/startSync?ignoreDeletionProtection=" + ignoreDeletionProtection);
        }

        public void AbortSync(string connectionName)
        {
            ExecutePost("/connections/" + connectionName + "/abortSync");
        }

        public GlobalSettingsModel GetGlobalSettings()
        {
            return ExecuteGet<GlobalSettingsModel>("/server/globalSettings");
        }

        public GlobalSettingsModel SaveGlobalSettings(GlobalSettingsModel globalSettingsModel)
        {
            return ExecuteApiCall<GlobalSettingsModel>("/server/globalSettings", Method.PUT, globalSettingsModel);
        }

        /// <summary>
        /// Builds the request once; the same object is resent on every attempt. Accept is always
        /// set to the body format. A null body adds no body parameter, and a non-null body is
        /// serialized by that format and added as the request body under its content type.
        /// </summary>
        private static RestRequest PrepareRequest(string path, Method method, object body, IContentType bodyContentType)
        {
            var request = new RestRequest(path, method);
            request.AddHeader("Accept", bodyContentType.ContentType);

            if (body != null)
            {
                request.AddParameter(bodyContentType.ContentType, bodyContentType.Serialize(body), ParameterType.RequestBody);
            }

            return request;
        }

        private void ExecuteGet(string path)
        {
            ExecuteApiCall<object>(path, Method.GET, null, new JsonContentType(), HttpStatusCode.OK);
        }

        private T ExecuteGet<T>(string path)
        {
            return ExecuteApiCall<T>(path, Method.GET, null, new JsonContentType(), HttpStatusCode.OK);
        }

        private void ExecuteApiCall(string path, Method method, object body, IContentType contentType, HttpStatusCode expectedStatusCode)
        {
            ExecuteApiCall<object>(path, method, null, contentType, expectedStatusCode);
        }

        /// <summary>
        /// An empty response body returns default(T), which is null for reference types and the
        /// zero member for enums; any other content is deserialized with the same content type used
        /// for the request.
        /// </summary>
        private T ExecuteApiCall<T>(string path, Method method, object body, IContentType contentType, HttpStatusCode expectedStatusCode)
        {
            var response = ExecuteRestCall(path, method, body, contentType, expectedStatusCode);

            return response.Content.Length == 0
                ? default(T)
                : contentType.Deserialize<T>(response.Content);
        }

        private void ExecutePost(string path)
        {
            ExecutePost(path, null);
        }

        private T ExecutePost<T>(string path, object body)
        {
            return ExecuteApiCall<T>(path, Method.POST, body);
        }

        private void ExecutePost(string path, object body)
        {
            ExecuteApiCall<object>(path, Method.POST, body);
        }

        /// <summary>
        /// Shorthand for a JSON call that expects 200 OK; used by POST, PATCH and PUT helpers
        /// alike.
        /// </summary>
        private T ExecuteApiCall<T>(string path, Method method, object body)
        {
            return ExecuteApiCall<T>(path, method, body, new JsonContentType(), HttpStatusCode.OK);
        }

        private void ExecuteDelete(string path)
        {
            ExecuteApiCall(path, Method.DELETE, null, new JsonContentType(), HttpStatusCode.OK);
        }

        private T ExecutePost<T>(string path, object body, HttpStatusCode expectedStatusCode)
        {
            return ExecuteApiCall<T>(path, Method.POST, body, new JsonContentType(), expectedStatusCode);
        }

        private void ExecutePost(string path, object body, HttpStatusCode expectedStatusCode)
        {
            ExecuteApiCall(path, Method.POST, body, new JsonContentType(), expectedStatusCode);
        }

        /// <summary>
        /// Runs the request under the retrying operation. If it still fails, ErrorOccurred is
        /// raised with the path and the exception; when a handler sets CanRetry, exactly one extra
        /// attempt is made outside the retry loop, and its result or exception is passed straight
        /// to the caller.
        /// </summary>
        private IRestResponse ExecuteRestCall(string path, Method method, object body, IContentType contentType, HttpStatusCode expectedStatusCode)
        {
            var request = PrepareRequest(path, method, body, contentType);
                
            try
            {
                return _retryingOperation.Execute($"Calling backend-method '{path}'", () => ExecuteApiRequest(expectedStatusCode, request));
            }
            catch (Exception exception)
            {
                var apiCallErrorEventArgs = new ApiCallErrorEventArgs(path, exception);
                ErrorOccurred(this, apiCallErrorEventArgs);

                if (apiCallErrorEventArgs.CanRetry)
                {
                    return ExecuteApiRequest(expectedStatusCode, request);
                }

                // Exceptions that are already ApiCallException, such as those thrown for
                // unsuccessful status codes, are rethrown unchanged so their stack is kept; any
                // other exception is wrapped.
                if (exception is ApiCallException)
                {
                    throw;
                }

                throw new ApiCallException(exception);
            }
        }

        /// <summary>
        /// Sends one request. A status that differs from the expected one is tolerated only when
        /// RestSharp marks the response successful: for example, expecting 201 but receiving 200
        /// logs a warning and returns the response, while 404 or 500 throws ApiCallException
        /// carrying the response.
        /// </summary>
        private IRestResponse ExecuteApiRequest(HttpStatusCode expectedStatusCode, RestRequest request)
        {
            var response = _restClient.Execute(request);

            if (response.StatusCode != expectedStatusCode)
            {
                if (response.IsSuccessful)
                {
                    Logger.Write(LoggingLevel.Warn, $"Expected status code {expectedStatusCode}, but was {response.StatusCode}.");
                }
                else
                {
                    throw new ApiCallException(response);
                }
            }

            return response;
        }

        /// <summary>
        /// The whole body is buffered in memory: RawBytes is wrapped in a MemoryStream, so the
        /// caller gets a seekable stream positioned at the start.
        /// </summary>
        private Stream ExecuteApiCallWithStream(string path)
        {
            var response = ExecuteRestCall(path, Method.GET, null, new SimpleContentType("application/octet-stream"), HttpStatusCode.OK);

            return new MemoryStream(response.RawBytes);
        }
    }
}
