/*
 * Typed client for the backend's v1 REST API. Each public method maps to one path and one HTTP
 * method and funnels into a small set of private helpers. PrepareRequest builds the request, and
 * the shared RetryingOperation configured in the constructor sends it. ExecuteApiRequest checks
 * the response against an expected status code, and the body is then deserialized with the same
 * content type that was used to send it. When the retrying operation fails, ErrorOccurred is
 * raised and its handler may ask for one final attempt; otherwise the failure surfaces as an
 * ApiCallException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Syrilix.Common;
using Syrilix.Diagnostics;
using RestSharp;

namespace Syrilix.Data.Synchronization.Api.Client
{
    public class Client
    {
        private readonly RestClient _restClient;
        /// <summary>
        /// Retry policy shared by every call that goes through ExecuteRestCall; it is configured
        /// once, in the constructor.
        /// </summary>
        private readonly RetryingOperation _retryingOperation = new RetryingOperation();

        /// <summary>
        /// Defaults: maxRetries 5, a waiting period of 1000 and a two-minute request timeout.
        /// </summary>
        public Client(string basePath)
            : this(basePath, 5, 1000, TimeSpan.FromMinutes(2))
        {
        }

        public Client(string basePath, int maxRetries, int retryWaitingPeriod, TimeSpan requestTimeout)
        {
            // Every request path below is appended after the base path plus /v1.
            basePath += "/v1";
            // RestSharp's Timeout is in milliseconds, so the default two minutes becomes 120000.
            _restClient = new RestClient(new Uri(basePath)) { Timeout = (int)requestTimeout.TotalMilliseconds };
            _retryingOperation.MaximumAttempts = maxRetries;
            _retryingOperation.WaitingPeriod = retryWaitingPeriod;
            _retryingOperation.AddNetworkExceptions();
            // ApiCallExceptions are registered as retryable only for statuses 500, 502, 503, 504
            // and 408; other statuses such as 400 or 404 are not registered.
            _retryingOperation.AddException<ApiCallException>(ex => ex.StatusCode.IsIn(
                HttpStatusCode.ServiceUnavailable,
                HttpStatusCode.GatewayTimeout,
                HttpStatusCode.RequestTimeout,
                HttpStatusCode.BadGateway,
                HttpStatusCode.InternalServerError));
            // The empty handler keeps the event non-null, so ExecuteRestCall can invoke it without
            // a null check. Outside code cannot remove it because it has no reference to this
            // lambda.
            ErrorOccurred += (s, e) => { };
        }

        public event EventHandler<ApiCallErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// Probes the log-level endpoint directly on the RestClient, bypassing retries and
        /// ErrorOccurred; any status other than 200 yields false.
        /// </summary>
        public async Task<bool> IsConnected()
        {
            var request = new RestRequest("/server/globalLogLevel", Method.GET);
            request.AddHeader("Accept", new JsonContentType().ContentType);
            var response = await _restClient.ExecuteAsync(request);
            return response.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Sends no body and expects 201 Created; a 200 reply is still returned but logged as a
        /// warning.
        /// </summary>
        public async Task<ConnectionModel> CreateConnection()
            => await ExecutePost<ConnectionModel>("/connections", null, HttpStatusCode.Created);

        public async Task<ConnectionModel> CreateConnection(ConnectionModel connectionModel)
            => await ExecutePost<ConnectionModel>("/connections", connectionModel, HttpStatusCode.Created);

        /// <summary>
        /// The side's string form is joined to Entity in the path. The code string is sent as a
        /// JSON string literal, quoted and escaped by JsonContentType.
        /// </summary>
        public async Task<DynamicColumnModel> CreateDynamicColumn(string connectionName,
            SideModel entitySideModel, string dynamicColumnName, string dynamicColumnCode)
            => await ExecutePost<DynamicColumnModel>(
                $"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/{dynamicColumnName}",
                dynamicColumnCode);

        public async Task<ServerInfoModel> GetServerInfo() => await ExecuteGet<ServerInfoModel>("/server");

        /// <summary>
        /// The response must be a JSON string literal, because it goes through JSON deserialization
        /// like every other result.
        /// </summary>
        public async Task<string> GetLicense() => await ExecuteGet<string>("/server/license");

        public async Task<LogLevelModel> GetGlobalLogLevel()
            => await ExecuteGet<LogLevelModel>("/server/globalLogLevel");

        public async Task<IEnumerable<DataProviderModel>> GetProviders()
            => await ExecuteGet<IEnumerable<DataProviderModel>>("/providers");

        public async Task<IEnumerable<ConnectionModel>> GetConnections()
            => await ExecuteGet<IEnumerable<ConnectionModel>>("/connections");

        public async Task<ConnectionModel> GetConnection(string connectionName)
            => await ExecuteGet<ConnectionModel>("/connections/" + connectionName);

        public async Task<IEnumerable<SynchronizationResultModel>> GetConnectionHistory(string connectionName)
            => await ExecuteGet<IEnumerable<SynchronizationResultModel>>($"/connections/{connectionName}/history");

        public async Task<IDictionary<string, IEnumerable<SynchronizationResultModel>>> GetAllConnectionHistories(
            MaximumNumber count)
            => await ExecuteGet<IDictionary<string, IEnumerable<SynchronizationResultModel>>>(
                $"/connections/histories?count={count}");

        public async Task<IDictionary<string, ConnectionStatusModel>> GetExecutingConnectionsStatus()
            => await ExecuteGet<IDictionary<string, ConnectionStatusModel>>("/connections/executingStatus");

        /// <summary>
        /// The log is fetched with POST, not GET. The since value uses the sortable format with all
        /// fractional digits, for example 2020-01-31T13:45:00.1234567, with no time zone.
        /// </summary>
        public async Task<IEnumerable<LogEntryContractModel>> GetConnectionLog(string connectionName,
            DateTime? since = null)
        {
            var url = $"/connections/{connectionName}/log";
            if (since != null)
            {
                // The invariant culture keeps the timestamp format independent of the current
                // thread's culture.
                url += "?since=" + since.Value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff", global::System.Globalization.CultureInfo.InvariantCulture);
            }

            return await ExecuteApiCall<IEnumerable<LogEntryContractModel>>(
                url, Method.POST, null, new JsonContentType(), HttpStatusCode.OK);
        }

        public async Task<ConnectionStatusModel> GetConnectionStatus(string connectionName)
            => await ExecuteGet<ConnectionStatusModel>($"/connections/{connectionName}/status");

        public async Task<DataEntityModel> GetDataEntity(string connectionName, SideModel entitySideModel)
            => await ExecuteGet<DataEntityModel>($"/connections/{connectionName}/{entitySideModel}Entity");

        public async Task<string> GetDataEntitySchema(string connectionName, DataEntityModel entity)
            => await ExecutePost<string>($"/connections/{connectionName}/schema", entity);

        public async Task<DynamicColumnModel> GetDynamicColumn(string connectionName, SideModel entitySideModel,
            string dynamicColumnName)
            => await ExecuteGet<DynamicColumnModel>(
                $"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/{dynamicColumnName}");

        /// <summary>
        /// The whole package is read into memory before the stream is returned.
        /// </summary>
        public async Task<Stream> GetSupportPackageContent(string connectionName)
            => await ExecuteApiCallWithStream($"/connections/{connectionName}/supportPackage");

        public async Task<Stream> GetGlobalSupportPackageContent()
            => await ExecuteApiCallWithStream("/server/globalSupportPackage");

        /// <summary>
        /// top is sent as a query parameter. The overload below posts an entity definition in the
        /// body instead of naming a side.
        /// </summary>
        public async Task<DataTableModel> ReadFromDataEntity(string connectionName, SideModel entitySideModel, int top)
            => await ExecuteGet<DataTableModel>(
                $"/connections/{connectionName}/{entitySideModel}Entity/data?top={top}");

        public async Task<DataTableModel> ReadFromDataEntity(string connectionName, DataEntityModel entity, int top)
            => await ExecutePost<DataTableModel>($"/connections/{connectionName}/data?top={top}", entity);

        public async Task UpdateLicense(string license) => await ExecutePost("/server/license", license);

        /// <summary>
        /// The level travels in the path as its string form, sent with PUT and expecting status
        /// 200.
        /// </summary>
        public async Task UpdateGlobalLogLevel(LogLevelModel logLevelModel)
            => await ExecuteApiCall($"/server/globalLogLevel/{logLevelModel}", Method.PUT, string.Empty,
                new JsonContentType(), HttpStatusCode.OK);

        /// <summary>
        /// PATCH goes to the collection path, which carries no connection name.
        /// </summary>
        public async Task<ConnectionModel> UpdateConnection(ConnectionModel connectionModel)
            => await ExecuteApiCall<ConnectionModel>("/connections", Method.PATCH, connectionModel);

        public async Task<DataEntityModel> UpdateDataEntity(string connectionName, SideModel entitySideModel,
            DataEntityModel dataEntity)
            => await ExecuteApiCall<DataEntityModel>(
                $"/connections/{connectionName}/{entitySideModel}Entity", Method.PATCH, dataEntity);

        public async Task<DynamicColumnModel> UpdateDynamicColumn(string connectionName,
            SideModel entitySideModel, string dynamicColumnName, string dynamicColumnCode)
            => await ExecuteApiCall<DynamicColumnModel>(
                $"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/{dynamicColumnName}",
                Method.PUT, dynamicColumnCode);

        public async Task DeleteConnection(string connectionName)
            => await ExecuteDelete("/connections/" + connectionName);

        public async Task DeleteConnectionLog(string connectionName)
            => await ExecuteDelete("/connections/" + connectionName + "/log");

        public async Task<ValidationModel> ValidateLicense()
            => await ExecuteGet<ValidationModel>("/server/license/validate");

        public async Task<ConnectionValidationModel> ValidateConnection(ConnectionModel connectionModel)
            => await ExecutePost<ConnectionValidationModel>("/connections/validate", connectionModel);

        public async Task<EntityValidationModel> ValidateDataEntity(string connectionName, DataEntityModel entity)
            => await ExecutePost<EntityValidationModel>($"/connections/{connectionName}/validateEntity", entity);

        public async Task<EntityValidationModel> ValidateDataEntity(DataEntityModel entity)
            => await ExecutePost<EntityValidationModel>("/dataEntity/validate", entity);

        public async Task<IEnumerable<DynamicColumnValidationModel>> ValidateDynamicColumn(string connectionName,
            SideModel entitySideModel, string dynamicColumnName)
            => await ExecuteGet<IEnumerable<DynamicColumnValidationModel>>(
                $"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/{dynamicColumnName}/validate");

        public async Task<IEnumerable<DynamicColumnValidationModel>> ValidateExpression(string connectionName,
            SideModel entitySideModel, string expression)
            => await ExecutePost<IEnumerable<DynamicColumnValidationModel>>(
                $"/connections/{connectionName}/{entitySideModel}Entity/dynamicColumns/validateExpression",
                expression);

        /// <summary>
        /// Expects 201 Created, like CreateConnection.
        /// </summary>
        public async Task<ConnectionModel> CopyConnection(string connectionName, string newName)
            => await ExecutePost<ConnectionModel>($"/connections/{connectionName}/copy?newName=" + newName, null,
                HttpStatusCode.Created);

        [SuppressMessage("ReSharper", "AsyncConverter.AsyncWait")]
        public async Task RenameConnection(string connectionName, string newName)
        {
            // Names that are equal after trimming, compared with EqualsIgnoreCase, send no
            // request; for example 'Orders ' and 'Orders'. The URL itself uses the untrimmed
            // names.
            if (connectionName.Trim().EqualsIgnoreCase(newName.Trim()))
            {
                return;
            }

            var url = $"/connections/{connectionName}/rename?newName=" + newName;
            await ExecutePost(url);
        }

        public async Task StartSync(string connectionName) => await ExecutePost($"/connections/{connectionName}/startSync");

        /// <summary>
        /// A bool formats as True or False, so the query reads ignoreDeletionProtection=True.
        /// </summary>
        public async Task StartSync(string connectionName, bool ignoreDeletionProtection) => await ExecutePost($"/connections/{connectionName}/startSync?ignoreDeletionProtection=" + ignoreDeletionProtection);

        public async Task AbortSync(string connectionName) => await ExecutePost($"/connections/{connectionName}/abortSync");

        public async Task<GlobalSettingsModel> GetGlobalSettings() =>
            await ExecuteGet<GlobalSettingsModel>("/server/globalSettings");

        /// <summary>
        /// Saves with PUT to /server, which is a different path from the /server/globalSettings
        /// read above.
        /// </summary>
        public async Task<GlobalSettingsModel> SaveGlobalSettings(GlobalSettingsModel globalSettingsModel)
            => await ExecuteApiCall<GlobalSettingsModel>("/server", Method.PUT, globalSettingsModel);

        /// <summary>
        /// Accept is set to the same content type the body is serialized with, and the response is
        /// parsed with it too. A null body adds no request body at all.
        /// </summary>
        private static RestRequest PrepareRequest(string path, Method method, object body,
            IContentType bodyContentType)
        {
            var request = new RestRequest(path, method);
            request.AddHeader("Accept", bodyContentType.ContentType);
            if (body != null)
            {
                request.AddParameter(bodyContentType.ContentType, bodyContentType.Serialize(body), ParameterType.RequestBody);
            }

            return request;
        }

        private async Task ExecuteGet(string path)
            => await ExecuteApiCall<object>(path, Method.GET, null, new JsonContentType(), HttpStatusCode.OK);

        private async Task<T> ExecuteGet<T>(string path)
            => await ExecuteApiCall<T>(path, Method.GET, null, new JsonContentType(), HttpStatusCode.OK);

        private async Task ExecuteApiCall(string path, Method method, object body, IContentType contentType,
            HttpStatusCode expectedStatusCode)
            => await ExecuteApiCall<object>(path, method, null, contentType, expectedStatusCode);

        /// <summary>
        /// An empty response body yields default(T) instead of a deserialization error: null for a
        /// model, 0 for an int.
        /// </summary>
        private async Task<T> ExecuteApiCall<T>(string path, Method method, object body, IContentType contentType,
            HttpStatusCode expectedStatusCode)
        {
            var response = await ExecuteRestCall(path, method, body, contentType, expectedStatusCode);
            var result = response.Content.Length == 0 ? default(T) : contentType.Deserialize<T>(response.Content);
            return result;
        }

        private async Task ExecutePost(string path) => await ExecutePost(path, null);

        /// <summary>
        /// These posts expect 200 OK; the three-argument overloads below take another code.
        /// </summary>
        private async Task<T> ExecutePost<T>(string path, object body) => await ExecuteApiCall<T>(path, Method.POST, body);
        private async Task ExecutePost(string path, object body) => await ExecuteApiCall<object>(path, Method.POST, body);

        private async Task<T> ExecuteApiCall<T>(string path, Method method, object body)
            => await ExecuteApiCall<T>(path, method, body, new JsonContentType(), HttpStatusCode.OK);

        private async Task ExecuteDelete(string path)
            => await ExecuteApiCall(path, Method.DELETE, null, new JsonContentType(), HttpStatusCode.OK);

        private async Task<T> ExecutePost<T>(string path, object body, HttpStatusCode expectedStatusCode)
            => await ExecuteApiCall<T>(path, Method.POST, body, new JsonContentType(), expectedStatusCode);
        private async Task ExecutePost(string path, object body, HttpStatusCode expectedStatusCode)
            => await ExecuteApiCall(path, Method.POST, body, new JsonContentType(), expectedStatusCode);

        /// <summary>
        /// The request is built once and reused for every attempt, including the extra attempt
        /// after the event.
        /// </summary>
        private async Task<IRestResponse> ExecuteRestCall(string path, Method method, object body,
            IContentType contentType, HttpStatusCode expectedStatusCode)
        {
            RestRequest request = PrepareRequest(path, method, body, contentType);
            try
            {
                return await _retryingOperation.ExecuteAsync("Calling backend-method '" + path + "'",
                    async () => await ExecuteApiRequest(expectedStatusCode, request));
            }
            catch (Exception ex)
            {
                // Reached when the retrying operation ends in an exception; subscribers see the
                // path and the error and may set CanRetry.
                var errorEventArgs = new ApiCallErrorEventArgs(path, ex);
                ErrorOccurred(this, errorEventArgs);
                if (errorEventArgs.CanRetry)
                {
                    // A single extra attempt outside the retry policy. If it fails, its exception
                    // propagates as is, without raising the event again and without being wrapped.
                    return await ExecuteApiRequest(expectedStatusCode, request);
                }

                if (ex is ApiCallException)
                {
                    // A bare throw keeps the original stack; only exceptions of other types are
                    // wrapped.
                    throw;
                }

                throw new ApiCallException(ex);
            }
        }

        private async Task<IRestResponse> ExecuteApiRequest(HttpStatusCode expectedStatusCode, RestRequest request)
        {
            var response = await _restClient.ExecuteAsync(request);
            // A successful but unexpected status is tolerated: if 201 is expected and 200 arrives,
            // a warning is logged and the response is still used.
            if (response.StatusCode != expectedStatusCode)
            {
                if (response.IsSuccessful)
                {
                    Logger.Write(LoggingLevel.Warning, $"Expected status code {expectedStatusCode}, but was {response.StatusCode}.");
                }
                else
                {
                    if (response.ErrorException != null)
                    {
                        // A transport failure captured by RestSharp is rethrown with its own type;
                        // any wrapping happens later, in ExecuteRestCall.
                        throw response.ErrorException;
                    }

                    // Carries the status code that the constructor's retry rule inspects.
                    throw new ApiCallException(response);
                }
            }

            return response;
        }

        private async Task<Stream> ExecuteApiCallWithStream(string path)
        {
            // Asks for octet-stream and takes RawBytes, so the body is never deserialized.
            var rawBytes = (await ExecuteRestCall(path, Method.GET, null, new SimpleContentType("application/octet-stream"), HttpStatusCode.OK)).RawBytes;
            return new MemoryStream(rawBytes);
        }
    }
}
