using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Results;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.System.Common;
using Swashbuckle.Swagger.Annotations;

namespace Syrilix.Data.Synchronization.Api.Server
{
    /// <summary>
    /// Provides the REST endpoints for managing synchronization connections.
    /// </summary>
    public class ConnectionController : BaseController
    {
        /// <summary>
        /// Returns all configured connection definitions.
        /// <remarks>No authentication necessary.</remarks>
        /// </summary>
        /// <returns>
        /// Array of Connection-definitions.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK - All connections.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.InternalServerError - A problem occurred while
        /// loading the connection-configuration.
        /// </list>
        /// </returns>
        [HttpGet]
        [Route("v1/connections")]
        [SwaggerResponse(HttpStatusCode.OK, "All connections.", typeof(IEnumerable<ConnectionModel>))]
        [SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ErrorModel))]
        public IHttpActionResult GetConnections()
        {
            //
            // get all connections from the synchronization server.
            //
            try
            {
                // Valid definitions are loaded first. Invalid ones are appended after them, so a
                // failure loading either list yields 500 and no partial result.
                IEnumerable<IConnectionDefinition> connections = SynchronizationSystem.GetConnections();
                IEnumerable<IInvalidConnectionDefinition> invalidConnections = SynchronizationSystem.GetInvalidConnections();

            // Both lists are converted into ConnectionModel, so clients get one array, with valid
            // connections ahead of invalid ones.
            List<ConnectionModel> models = connections.Select(ModelConverter.Convert).ToList();
                models.AddRange(invalidConnections.Select(ModelConverter.Convert));
            
            return this.Ok(models);
        }
        catch (Exception exception)
        {
            return CreateContent(HttpStatusCode.InternalServerError, exception);
        }
    }

    /// <summary>
    /// Returns the specified connection definition.
    /// <remarks>No authentication necessary.</remarks>
    /// </summary>
    /// <param name="name">Name of the connection to be retrieved.</param>
    /// <returns>Connection-definition.
    /// <list type="bullet">
    /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK - The requested connection.
    /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
    /// </list></returns>
    [HttpGet]
    [Route("v1/connections/{name}")]
    [SwaggerResponse(HttpStatusCode.OK, "The requested connection.", typeof(ConnectionModel))]
    [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(Common.Error))]
    [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
    public IHttpActionResult GetConnection([FromUri] string name)
    {
        // The lookup happens before the try, so an exception from it is not turned into a 400.
        CheckConnectionExists(name);

        try
        {
            return this.Ok(ModelConverter.Convert(SynchronizationSystem.GetConnection(name)));
        }
        catch (Exception e)
        {
            return CreateContent(HttpStatusCode.BadRequest, e);
        }
    }

    /// <summary>
    /// Deletes the specified connection.
    /// <remarks>Please make sure that the active user is authenticated when invoking this method.</remarks>
    /// </summary>
    /// <param name="name">Name of the connection to be deleted.</param>
    /// <returns>Required status information.
    /// <list type="bullet">
    /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK - The connection has successfully been deleted.
    /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
    /// </list></returns>
    [HttpDelete]
    [Route("v1/connections/{name}")]
    [SwaggerResponse(HttpStatusCode.OK, "The connection has successfully been deleted", typeof(string))]
    [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, an unexpected error occurred.", typeof(Common.Error))]
    [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
    public IHttpActionResult DeleteConnection([FromUri] string name)
    {
        // An empty name is answered with 400 before any lookup. An unknown name is answered with
        // 404, and only an existing connection reaches the delete.
        if (string.IsNullOrEmpty(name))
        {
            return CreateContent(HttpStatusCode.BadRequest, new ArgumentException("No name specified for connection to be deleted."));
        }
        else if (!SynchronizationSystem.ConnectionExists(name))
        {
            return this.NotFound();
        }
        else
        {
            try
            {
                SynchronizationSystem.DeleteConnection(name);
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }

            // The name is echoed into the message exactly as received.
            return this.Ok("The connection '" + name + "' has been successfully deleted.");
        }
    }

        /// <summary>
        /// Creates a copy of an existing connection.
        /// </summary>
        /// <param name="name">Name of the connection to be copied.</param>
        /// <param name="newName"> Name of the new copied connection.</param>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.Created – The created connection copy.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.BadRequest - The new connection name already exists or an unexpected error occurred.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpPost]
        [Route("v1/connections/{name}/copy")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(HttpStatusCode.Created, "The created connection copy.", typeof(ConnectionModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if \r\n- The provided new name already exists \r\n- >n unexpected error occurred", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult CopyConnectionViaUri([FromUri] string name, string newName)
        {
            return CopyConnectionInternal(name, newName);
        }

        /// <summary>
        /// Creates a copy of an existing connection.
        /// </summary>
        /// <param name="connection">The model of a connection which should be copied.</param>
        /// <param name="newName"> Name of the new copied connection.</param>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.Created – The created connection copy.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.BadRequest - The new connection name already exists or an unexpected error occurred.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpPost]
        [Route("v1/connections/{name}/copy")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(HttpStatusCode.Created, "The created connection copy.", typeof(ConnectionModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if \r\n- The provided new name already exists \r\n- >n unexpected error occurred", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the body does not exist on the server.")]
        public IHttpActionResult CopyConnectionViaBody([FromBody] ConnectionModel connection, string newName)
        {
            // Only the Name of the body model is used; every other field is ignored. The route's
            // {name} is not read by this action.
            return CopyConnectionInternal(connection.Name, newName);
        }

        /// <summary>
        /// Renames an existing connection.
        /// </summary>
        /// <param name="name">Name of the connection to be renamed.</param>
        /// <param name="newName"> New name of the connection.</param>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – The renamed connection.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.BadRequest - The new connection name is missing, invalid or already exists, or an unexpected error occurred.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpPost]
        [Route("v1/connections/{name}/rename")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(HttpStatusCode.OK, "The renamed connection.", typeof(ConnectionModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult RenameConnectionViaUri([FromUri] string name, string newName)
        {
            return RenameConnectionInternal(name, newName);
        }

        /// <summary>
        /// Renames a connection.
        /// </summary>
        /// <param name="connection">The connection model which should be renamed.</param>
        /// <param name="newName"> New name of the connection.</param>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – The renamed connection.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.BadRequest - The new connection name is missing, invalid or already exists, or an unexpected error occurred.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpPost]
        [Route("v1/connections/{name}/rename")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(HttpStatusCode.OK, "The renamed connection.", typeof(ConnectionModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the body does not exist on the server.")]
        public IHttpActionResult RenameConnectionViaBody([FromBody] ConnectionModel connection, string newName)
        {
            // As with copy via body, only the body's Name selects the connection.
            return RenameConnectionInternal(connection.Name, newName);
        }


        /// <summary>
        /// Starts a synchronization run.
        /// <remarks>
        /// This method will start a synchronization run if no synchronization is already in progress. If currently a synchronization is in progress, the request will be rejected.
        /// </remarks>
        /// </summary>
        /// <param name="name">Name of the connection to be synchronized.</param>
        /// <param name="ignoreDeletionProtection">States if deletion protection should be ignored for this synchronization.</param>
        /// <returns> Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – The request is currently being processed.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpPost]
        [Route("v1/connections/{name}/startSync/{ignoreDeletionProtection?}")]
        [SwaggerResponse(HttpStatusCode.OK, "The request for starting a synchronization run has been processed successfully. This will be the response, if \r\n- The synchronization run for the connection has been started successfully and it is running now \r\n- The request for starting the synchronization run has been queued and the synchronization will start within the next 10 seconds \r\n- A synchronization run has already been in progress", typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult StartSync([FromUri] string name, [FromUri] bool? ignoreDeletionProtection = null)
        {
            // check if connection exists
            CheckConnectionExists(name);

            try
            {
                // Reading the running state and starting the run are separate calls, so two
                // requests arriving close together can both see the connection as idle. Either way
                // the client gets 200, with a different message.
                if (SynchronizationSystem.SyncService.GetExecutionState(name).IsRunning)
                {
                    return this.Ok("Connection '" + name + "' is already running.");
                }
                else
                {
                    // Without the route parameter, the overload without a flag is used, so the
                    // service's own default for deletion protection applies. Passing false
                    // explicitly is a different call.
                    if (!ignoreDeletionProtection.HasValue)
                    {
                        SynchronizationSystem.SyncService.Synchronize(name);
                    }
                    else
                    {
                        SynchronizationSystem.SyncService.Synchronize(name, ignoreDeletionProtection.Value);
                    }
                }
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }

            // This reads "started" even when the service has only queued the run, as the Swagger
            // text allows.
            return this.Ok("Connection '" + name + "' has been started.");
        }

        /// <summary>
        /// Deletes all log entries of one connection.
        /// </summary>
        /// <param name="name">Name of the connection to have the log deleted.</param>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – The log has been successfully deleted.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpDelete]
        [Route("v1/connections/{name}/log")]
        [SwaggerResponse(HttpStatusCode.OK, "This will be the response, if all log entries have successfully been deleted.", typeof(void))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult DeleteConnectionsLog([FromUri] string name)
        {
            // Checked before the try, so a missing connection is not reported as 400 by the catch.
            CheckConnectionExists(name);
            try
            {
                SynchronizationSystem.SyncService.DeleteLogs(name);
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }

            return this.Ok();
        }

        /// <summary>
        /// Returns the log of one connection.
        /// </summary>
        /// <param name="name">Name of the connection whose log should be returned.</param>
        /// <param name="since"> (Optional) Time to get entries since.</param>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – Array of log entries.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpPost]
        [Route("v1/connections/{name}/log")]
        [SwaggerResponse(HttpStatusCode.OK, "Array of log entries.", typeof(IEnumerable<LogEntryContractModel>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult GetConnectionsLog([FromUri] string name, DateTime? since = null)
        {
            CheckConnectionExists(name);

            IHttpActionResult result;
            try
            {
                // ToArray fetches the log inside the try, so errors from GetLog become a 400. With
                // since left null, the service gets null and applies its own meaning.
                var logEntriesArray = SynchronizationSystem.SyncService.GetLog(name, since).ToArray();
                // Levels are mapped by name. Enum.Parse needs every LoggingLevel name to exist in
                // LogLevelModel, and throws an ArgumentException for any name that does not.
                IEnumerable<LogEntryContractModel> logEntries = logEntriesArray.Select(logEntry => new LogEntryContractModel(logEntry.Timestamp, (LogLevelModel)Enum.Parse(typeof(LogLevelModel), logEntry.LoggingLevel.ToString()), logEntry.Message));
                result = this.Ok(logEntries);
            }
            catch (Exception e)
            {
                result = CreateContent(HttpStatusCode.BadRequest, e);
            }
            return result;
        }

        /// <summary>
        /// Aborts the synchronization run.
        /// <remarks>Please make sure that the active user is authenticated when invoking this method.</remarks>
        /// </summary>
        /// <param name="name">Name of the connection whose synchronization should be aborted.</param>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – The synchronization has been aborted/the aborting of the synchronization is currently in process.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpPost]
        [Route("v1/connections/{name}/abortSync")]
        [SwaggerResponse(HttpStatusCode.OK, "The request for aborting a synchronization run has been processed successfully. This will be the response, if \r\n- The synchronization run for the connection has been aborted successfully and it is not running anymore \r\n- The request for aborting the synchronization run has been queued and the synchronization will be aborted within the next 10 seconds \r\n- No synchronization run has been in progress for the connection", typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult AbortSync([FromUri] string name)
        {
            CheckConnectionExists(name);

            try
            {
                // When the connection is idle, the endpoint answers 200 with a "not running"
                // message, not an error, so aborting is harmless to repeat.
                if (SynchronizationSystem.SyncService.GetExecutionState(name).IsRunning == false)
                {
                    return this.Ok("Connection '" + name + "' was not running.");
                }
                else
                {
                    SynchronizationSystem.SyncService.AbortSynchronization(name);
                }
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }

            // The abort may still be in progress when this reply is sent.
            return this.Ok("Connection '" + name + "' has been aborted.");
        }

        /// <summary>
        /// Update a connection.
        /// <remarks>Please make sure that the active user is authenticated when invoking this method.</remarks>
        /// </summary>
        /// <param name="connection">Data from a client corresponding to a connection model.</param>
        /// <returns> Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – The connection was successfully updated.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.BadRequest - The body is empty or an unexpected error occurred, the connection has not been updated.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpPatch]
        [Route("v1/connections")]
        [SwaggerResponse(HttpStatusCode.OK, "The connection has successfully been updated.", typeof(ConnectionModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if \r\n- The body is empty \r\n- The connection in the body does not contain a name \r\n- An unexpected error occurred", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the body does not exist on the server.")]
        public IHttpActionResult UpdateConnection([FromBody] ConnectionModel connection)
        {
            //
            // check, whether the connection does exist
            //
            if (connection == null)
            {
                return CreateContent(HttpStatusCode.BadRequest, new ArgumentException("No body information."));
            }
            else
            {
                // A null body is rejected with 400 before the existence check, so connection.Name
                // is never read from null.
                CheckConnectionExists(connection.Name);
            }

            //
            // update connection in the sync service
            //
            try
            {
                // A fresh definition gets the stored values first and the client's model second.
                // Where both set a value, the client's one is applied last.
                var newConnection = new ConnectionDefinition(connection.Name);
                SynchronizationSystem.GetConnection(connection.Name).CopyTo(newConnection);
                connection.CopyTo(newConnection);
                SynchronizationSystem.SyncService.UpdateConnection(newConnection);
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }

            // The response is re-read from SynchronizationSystem after the update, not built from
            // the request model.
            return new NegotiatedContentResult<ConnectionModel>(HttpStatusCode.OK, ModelConverter.Convert(SynchronizationSystem.GetConnection(connection.Name)), this);
        }

        /// <summary>
        /// Create a connection.
        /// <remarks>Please make sure that the active user is authenticated when invoking this method.</remarks>
        /// </summary>
        /// <param name="connection">Data from a client corresponding to a connection model.</param>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.Created – The connection has successfully been created.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.BadRequest - No default name is left or an unexpected error occurred.
        /// </list></returns>
        [HttpPost]
        [Route("v1/connections")]
        [SwaggerResponse(HttpStatusCode.Created, "The connection has successfully been created.", typeof(ConnectionModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if \r\n- A connection with the provided name already exists \r\n- No name has been specified and there are already 50 connections with default-names \r\n- The body is not empty and does not contain a connection-definition \r\n- An unexpected error occurred", typeof(ErrorModel))]
        public IHttpActionResult CreateConnection([FromBody] ConnectionModel connection)
        {
            // Prohibited characters are checked only when the client gives a name. Generated
            // default names skip this check.
            if (!string.IsNullOrEmpty(connection?.Name))
            {
                CheckConnectionNameProhibitedCharacters(connection.Name);
            }

            //
            // create new name, if necessary
            //
            if (string.IsNullOrEmpty(connection?.Name))
            {
                // The loop tries up to 51 names: "New Connection", then "New Connection (1)"
                // through "New Connection (50)". For example, if the plain name and "(1)" to "(3)"
                // are taken, the first free one is "New Connection (4)". When i becomes 51 the
                // loop ends before checking "(51)".
                string name = "New Connection";
                int i = 0;
                while (i <= 50)
                {
                    if (!SynchronizationSystem.ConnectionExists(name))
                    {
                        // The model is replaced with one that carries only the generated name.
                        connection = new ConnectionModel(name);
                        break;
                    }
                    else
                    {
                        i++;
                        name = string.Format("New Connection ({0})", i);
                    }
                }
            }
            
            
            // Reached with an empty name only when all 51 default names are taken, because a
            // client-given name was already non-empty. The connection is then still null or
            // nameless, and the request is rejected without creating anything.
            if (string.IsNullOrEmpty(connection?.Name))
            {
                return CreateContent(HttpStatusCode.BadRequest, "There are already too many connections with default names - please rename some of them so that new default names can be created.");
            }
            else
            {
                try
                {
                    // The order matters. The connection is first created empty under its name,
                    // then read back, then overlaid with the client's fields, then saved. If a
                    // later step fails, the catch answers 400, but the connection created by the
                    // first call is not removed here.
                    SynchronizationSystem.SyncService.CreateConnection(connection.Name);
                    IConnectionDefinition newConnection = SynchronizationSystem.SyncService.GetConnection(connection.Name);
                    connection.CopyTo(newConnection);
                    SynchronizationSystem.SyncService.UpdateConnection(newConnection);
                }
                catch (Exception e)
                {
                    return CreateContent(HttpStatusCode.BadRequest, e);
                }

                // The stored connection is read back, so the 201 body shows the saved state.
                return new NegotiatedContentResult<ConnectionModel>(HttpStatusCode.Created, ModelConverter.Convert(SynchronizationSystem.GetConnection(connection.Name)), this);
            }
        }

        /// <summary>
        /// Returns the history of the specified connection.
        /// </summary>
        /// <param name="name">Name of the connection.</param>
        /// <returns>Array of Synchronization-results or error.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – All synchronization summaries of the connection.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpGet]
        [Route("v1/connections/{name}/history")]
        [SwaggerResponse(HttpStatusCode.OK, "Array of synchronization-summaries of the connection.", typeof(IEnumerable<SynchronizationDetailsModel>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(ErrorModel))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult GetConnectionHistory([FromUri] string name)
        {
            CheckConnectionExists(name);

            IHttpActionResult result;
            try
            {
                // A connection without history answers with an empty array, not 404, and never
                // touches its entity definitions.
                if (!SynchronizationSystem.SyncService.HasHistory(name))
                {
                    result = Ok(new SynchronizationDetailsModel[] { });
                }
                else
                {
                    var backendConnection = SynchronizationSystem.SyncService.GetConnection(name);
                    IEnumerable<ISynchronizationResult> historyEntries = SynchronizationSystem.SyncService.GetHistory(name);
                    // The entity names are read by position, 0 and then 1, so the connection must
                    // have at least two DataEntityDefinitions.
                    var historyEntriesModels = historyEntries.Select(historyEntry => ModelConverter.Convert(historyEntry, backendConnection.DataEntityDefinitions[0].Name, backendConnection.DataEntityDefinitions[1].Name));
                    result = Ok(historyEntriesModels);
                }
            }
            catch (Exception e)
            {
                result = CreateContent(HttpStatusCode.BadRequest, e);
            }

            return result;
        }

        /// <summary>
        /// Returns the history of all connections.
        /// </summary>
        /// <param name="count"> (Optional) Number of entries to retrieve per connection.</param>
        /// <returns>Dictionary of connection specific synchronization-summaries or error.</returns>
        [HttpGet]
        [Route("v1/connections/histories")]
        [ApiExplorerSettings(IgnoreApi = false)]
        [SwaggerResponse(HttpStatusCode.OK, "Dictionary of connection specific arrays of synchronization-summaries.", typeof(IDictionary<string, IEnumerable<SynchronizationDetailsModel>>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(ErrorModel))]
        public IHttpActionResult GetAllConnectionHistories([FromUri] string count)
        {
            IHttpActionResult result;
            try
            {
                // The query string is cast to MaximumNumber. How a missing or non-numeric count is
                // read depends on that conversion, and any exception it raises ends as a 400.
                var histories = SynchronizationSystem.SyncService.GetAllHistories((MaximumNumber)count);

                var convertedHistories = new Dictionary<string, IEnumerable<SynchronizationResultModel>>();
                foreach (var history in histories)
                {
                    // Connections whose history value is null, or that report no history, are left
                    // out of the result. They do not appear as empty entries.
                    if (history.Value == null)
                        continue;

                    if (!SynchronizationSystem.SyncService.HasHistory(history.Key))
                    {
                        continue;
                    }

                    var connection = SynchronizationSystem.SyncService.GetConnection(history.Key);
                    IEnumerable<ISynchronizationResult> syncResults = history.Value;
                    // Side1 and Side2 give the two entity names passed to the converter, in that
                    // order.
                    var converted = syncResults.Select(x => ModelConverter.Convert(x, connection.GetDataEntity(EntitySide.Left).Name, connection.GetDataEntity(EntitySide.Right).Name));
                    // The key is the name of the stored connection, not history.Key.
                    // Dictionary.Add throws if two entries resolve to the same name, and the catch
                    // turns that into a 400.
                    convertedHistories.Add(connection.Name, converted);
                }

                result = this.Ok(convertedHistories);
            }
            catch (Exception e)
            {
                result = CreateContent(HttpStatusCode.BadRequest, e);
            }

            return result;
        }

        /// <summary>
        /// Returns the status of all currently executing connections.
        /// </summary>
        /// <returns>Dictionary that contains a status for each connection that is still executing</returns>
        [HttpGet]
        [Route("v1/connections/executingStatus")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(HttpStatusCode.OK, "Dictionary of connection execution information.", typeof(IDictionary<string, ConnectionStatusModel>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(ErrorModel))]
        public IHttpActionResult GetExecutingConnectionsStatus()
        {
            IHttpActionResult result;
            try
            {
                var runningConnectionsStatus = SynchronizationSystem.SyncService.GetExecutingConnectionsStatus();

                // Only connections the service reports as executing appear, so an empty dictionary
                // means nothing is running.
                var convertedExecutionStates = runningConnectionsStatus.ToDictionary(connectionStatus => connectionStatus.Key, connectionStatus => ModelConverter.Convert(connectionStatus.Value));
                result = Ok(convertedExecutionStates);
            }
            catch (Exception e)
            {
                result = CreateContent(HttpStatusCode.BadRequest, e);
            }

            return result;
        }

        /// <summary>
        /// Get the current status of the sync connection.
        /// </summary>
        /// <param name="name">Name of the connection to be examined.</param>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – The current status of the synchronization.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - Connection with given name not found.
        /// </list></returns>
        [HttpGet]
        [Route("v1/connections/{name}/status")]
        [SwaggerResponse(HttpStatusCode.OK, "Current synchronization-status of the connection.", typeof(ConnectionStatusModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(ErrorModel))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult GetConnectionStatus([FromUri] string name)
        {
            CheckConnectionExists(name);

            try
            {
                IExecutionInformation actualState = SynchronizationSystem.SyncService.GetExecutionState(name);

                return this.Ok(ModelConverter.Convert(actualState));
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }
        }


        /// <summary>
        /// Validate the given connection.
        /// </summary>
        /// <param name="connection">Connection to be validated.</param>
        /// <returns>
        /// A <see cref="ConnectionValidationModel"/> object containing the validation result.
        /// </returns>
        [HttpPost]
        [Route("v1/connections/validate")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(HttpStatusCode.OK, "The connection has been validated successfully. This does not mean, that the connection is valid, but that the validation has been executed and a validation result is provided.", typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(ErrorModel))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult ValidateConnection([FromBody] ConnectionModel connection)
        {
            try
            {
                // The model is validated as sent; it need not exist on the server. The 200 reply
                // holds the result, which may still describe an invalid connection.
                ConnectionValidationModel connectionValidation = Validator.Validate(connection);
                return this.Ok(connectionValidation);
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Provides a list of available providers.
        /// </summary>
        /// <returns>Required status information.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – Returns array of provider descriptions, which are available within the synchronization framework.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.BadRequest - There was a problem with the request.
        /// </list></returns>
        [HttpGet]
        [Route("v1/providers")]
        [SwaggerResponse(HttpStatusCode.OK, "Array of provider-descriptions", typeof(IEnumerable<DataProviderModel>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(ErrorModel))]
        public IHttpActionResult GetProviders()
        {
            try
            {
                IEnumerable<IProviderDefinition> providers = SynchronizationSystem.SyncService.GetAvailableProviders();
                IEnumerable<DataProviderModel> models = providers.Select(ModelConverter.Convert);
                // ToArray forces conversion inside the try, so conversion errors become 400 here,
                // not during serialization.
                return this.Ok(models.ToArray());
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Creates a zip file containing information that might help identifying a problem on site.
        /// </summary>
        /// <param name="name">The name of the connection to create the support pack for.</param>
        /// <returns>
        /// A zipfile containing all logs and information needed to identify a problem.
        /// <list type="bullet">
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.OK – OK The zip file is successfully created.
        /// <see cref="SwaggerResponseAttribute"/> HttpStatusCode.NotFound - The connection was not found.
        /// </list></returns>
        [HttpGet]
        [Route("v1/connections/{name}/supportPackage")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(HttpStatusCode.OK, "A zip file is returned containing all the logs and necessary information for support.", typeof(ResponseMessageResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, "This will be the response, if an unexpected error occurred.", typeof(Common.Error))]
        [SwaggerResponse(HttpStatusCode.NotFound, "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult SupportPackage([FromUri] string name)
        {
            // Checked before the package is built, so no work is done for an unknown name.
            CheckConnectionExists(name);

            try
            {
                var stream = SynchronizationSystem.SyncService.GetSupportFilesPackageContent(name);
                // The stream and the connection name are passed on to build the zip reply.
                return CreateZipFileResult(stream,name);
            }
            catch (Exception exception)
            {
                return CreateContent(HttpStatusCode.BadRequest, exception);
            }
        }

        /// <summary>
        /// Shared by both rename endpoints. The checks run in a fixed order: the source must exist,
        /// the new name must be non-empty, it must hold no prohibited character, and it must be
        /// unused. Only after all four does the service rename anything, so a rejected request
        /// leaves the connection untouched.
        /// </summary>
        private IHttpActionResult RenameConnectionInternal(string name, string newName)
        {
            // This runs outside the try, so an exception it throws is not turned into the generic
            // BadRequest by the catch below.
            CheckConnectionExists(name);

            // check if all required parameters have been set
            if (string.IsNullOrEmpty(newName))
            {
                return CreateContent(HttpStatusCode.BadRequest, new ArgumentException("No new name specified."));
            }
            else
            {
                // This throws an HttpResponseException rather than returning a result. Web API
                // sends that exception's 400 response as it stands, and this call is outside the
                // try, so the message reaches the client unchanged.
                CheckConnectionNameProhibitedCharacters(newName);
            }

            // check if new name is already in use
            if (SynchronizationSystem.ConnectionExists(newName))
            {
                return CreateContent(HttpStatusCode.BadRequest, new ArgumentException("A connection '" + newName + "' already exists."));
            }

            try
            {
                SynchronizationSystem.SyncService.RenameConnection(name, newName);
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }

            // The connection is reloaded under its new name, so the response shows what the
            // service stored, not what the client sent.
            return new NegotiatedContentResult<ConnectionModel>(HttpStatusCode.OK, ModelConverter.Convert(SynchronizationSystem.GetConnection(newName)), this);
        }


        /// <summary>
        /// The name is checked against PathUtility.ProhibitedCharacters. For a name holding several
        /// such characters, only the first listed character found is reported. An empty set lets
        /// every name through.
        /// </summary>
        private void CheckConnectionNameProhibitedCharacters(string name)
        {
            foreach (char character in PathUtility.ProhibitedCharacters)
            {
                if (name.Contains(character))
                {
                    string message = $"The connection name '{name}' contains the character '{character}', which is not allowed in connection names!";
                    // Throwing here stops the calling action at once, so no rename, copy or create
                    // goes ahead.
                    throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.BadRequest, message));
                }
            }
        }

        /// <summary>
        /// Shared by both copy endpoints. It applies the same order of checks as the rename path,
        /// but answers 201 Created instead of 200 OK.
        /// </summary>
        private IHttpActionResult CopyConnectionInternal(string name, string newName)
        {
            // As in the rename path, this sits outside the try, so its exception is not caught
            // here.
            CheckConnectionExists(name);

            // check if all required parameters have been set
            if (string.IsNullOrEmpty(newName))
            {
                return CreateContent(HttpStatusCode.BadRequest, new ArgumentException("No name specified for the copy of the connection to be created."));
            }
            else
            {
                CheckConnectionNameProhibitedCharacters(newName);
            }

            // check if new name is already in use
            if (SynchronizationSystem.ConnectionExists(newName))
            {
                return CreateContent(HttpStatusCode.BadRequest, new ArgumentException("A connection '" + newName + "' already exists."));
            }

            try
            {
                // The copy is made by SynchronizationSystem itself, not through SyncService,
                // unlike create and rename.
                SynchronizationSystem.DuplicateConnection(name, newName);
            }
            catch (Exception e)
            {
                return CreateContent(HttpStatusCode.BadRequest, e);
            }

            // The copy is read back under its new name, so the body describes the stored
            // duplicate.
            return new NegotiatedContentResult<ConnectionModel> (HttpStatusCode.Created, ModelConverter.Convert(SynchronizationSystem.GetConnection(newName)), this);

        }
    }
}
