namespace Syrilix.Data.Synchronization.Api.Server
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Data;
    using global::System.Linq;
    using global::System.Net;
    using global::System.Net.Http;
    using global::System.Web.Http;
    using global::System.Web.Http.Description;
    using global::System.Web.Http.Results;
    using Syrilix.Data.Synchronization.Api.Client;
    using Syrilix.Data.Synchronization.Common;
    using Syrilix.Data.Synchronization.System.Common;
    using Swashbuckle.Swagger.Annotations;

    /// <summary>
    /// Each action checks the connection first, then resolves the side and validates the arguments,
    /// and only then touches the synchronization service inside a try block. Exceptions thrown by
    /// the service become BadRequest with the exception as the body.
    /// </summary>
    public class DataEntityController : BaseController
    {
        #region Data entity actions

        /// <summary>
        /// Updates the specified data entity of an existing connection.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) which includes the data entity to update.</param>
        /// <param name="leftOrRight">
        /// Specifies whether the left or the right data entity of the connection should be updated. Use "left" for
        /// <see cref="ConnectionModel.LeftDataEntityDefinition"/>, "right" for <see cref="ConnectionModel.RightDataEntityDefinition"/>
        /// (case insensitive).
        /// </param>
        /// <param name="dataEntity">Definition of the data entity. Only the name of the data entity must be provided.</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the updated data entity definition, if the
        /// action has been marked successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpPatch]
        [Route("v1/connections/{name}/{leftOrRight}Entity")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "The entity has successfully been updated.",
            Type = typeof(DataEntityModel))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if " +
                "\r\n" +
                "- The body is empty " +
                "\r\n" +
                "- No data entity name has been specified in the body " +
                "\r\n" +
                "- An unexpected error occurred.",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult UpdateDataEntity(
            [FromUri] string name,
            [FromUri] string leftOrRight,
            [FromBody] DataEntityModel dataEntity)
        {
            // The connection check runs before the body is inspected, so an unknown connection is
            // reported even when the body is also missing.
            this.CheckConnectionExists(name);

            if (dataEntity == null)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, new ArgumentException("No body information."));
            }

            if (string.IsNullOrEmpty(dataEntity.Name))
            {
                return this.CreateContent(HttpStatusCode.BadRequest, new ArgumentException("DataEntity name is missing."));
            }

            try
            {
                IConnectionDefinition connection = SynchronizationSystem.GetConnection(name);
                // GetDataEntityIndex rejects any value other than "left" or "right"; inside this
                // try block that rejection is caught below and reported as BadRequest.
                int index = GetDataEntityIndex(leftOrRight);
                // CopyTo writes the request model onto the definition already held by the
                // connection, so the change only lasts once UpdateConnection below stores the
                // connection.
                dataEntity.CopyTo(connection.DataEntityDefinitions[index]);
                SynchronizationSystem.SyncService.UpdateConnection(connection);
            }
            catch (Exception e)
            {
                // Any failure during lookup, copying or storing becomes BadRequest. If the failure
                // happens after CopyTo, the in-memory definition may already be changed while the
                // stored one is not.
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }

            // Responds with the request model exactly as it was received, not the stored
            // definition, and uses the Created status code.
            return new NegotiatedContentResult<DataEntityModel>(HttpStatusCode.Created, dataEntity, this);
        }

        /// <summary>
        /// Loads the data of the specified data entity of an existing connection. Only use this route if the service API is version 1.0.2 or lower.
        /// If the service API version is higher than 1.0.2 use the POST counterpart.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) the data entity of which should be loaded.</param>
        /// <param name="leftOrRight">Specifies, which data entity of the connection should be loaded (<see cref="GetDataEntityIndex"/>).</param>
        /// <param name="top">Specifies how many records should be loaded. If it is not specified, only one row is loaded.</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the loaded data, if the
        /// action has been executed successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpGet]
        [Route("v1/connections/{name}/{leftOrRight}Entity/data")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "The records have been loaded successfully from the data entity.",
            Type = typeof(DataTableModel))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if an unexpected error occurred.",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult ReadFromDataEntity([FromUri] string name, [FromUri] string leftOrRight, int? top)
        {
            this.CheckConnectionExists(name);
            int index = GetDataEntityIndex(leftOrRight);

            try
            {
                IConnectionDefinition connection = SynchronizationSystem.GetConnection(name);
                IDataEntityDefinition dataEntityDefinition = connection.DataEntityDefinitions[index];
                // When top is omitted, exactly one record is requested. The value is passed
                // through unchanged, so zero or negative counts are handled by LoadData.
                DataTable tempTable = SynchronizationSystem.SyncService.LoadData(name, dataEntityDefinition, top ?? 1);
                DataTableModel result = ModelConverter.Convert(tempTable);

                // The response is created inside the try block, so conversion failures are also
                // reported as BadRequest and not as a server error.
                return this.Ok(result);
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Loads the data of the specified data entity of an existing connection or the data that corresponds to the provided data entity.
        /// Use this route if service API version is higher than 1.0.2.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) the data entity of which should be loaded.</param>
        /// <param name="entity">
        /// Optional definition of the data entity. If no data entity is provided, the data from the existing connection will be loaded.
        /// The name attribute of the entity model is not used.
        /// </param>
        /// <param name="top">Specifies how many records should be loaded. If it is not specified, only one row is loaded.</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the loaded data, if the
        /// action has been executed successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpPost]
        [Route("v1/connections/{name}/data")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "The records have been loaded successfully from the data entity.",
            Type = typeof(DataTableModel))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if an unexpected error occurred.",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult ReadFromDataEntity([FromUri] string name, [FromBody] DataEntityModel entity, int? top)
        {
            this.CheckConnectionExists(name);

            try
            {
                // The body model is converted before loading. The parameter documentation says an
                // omitted body falls back to the stored entity; that behavior depends on
                // ModelConverter and LoadData.
                DataTable tempTable = SynchronizationSystem.SyncService.LoadData(name, ModelConverter.Convert(entity), top ?? 1);
                DataTableModel result = ModelConverter.Convert(tempTable);

                return this.Ok(result);
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        #endregion

        #region Dynamic column actions
        
        /// <summary>
        ///  Gets the specified dynamic column of an existing connection.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) which includes the dynamic column.</param>
        /// <param name="leftOrRight">
        /// Specifies whether the dynamic column should be looked for on the left or the right data entity of the connection. Use "left" for
        /// <see cref="ConnectionModel.LeftDataEntityDefinition"/>, "right" for <see cref="ConnectionModel.RightDataEntityDefinition"/>
        /// (case insensitive).
        /// </param>
        /// <param name="dynamicColumnName">Name of the dynamic column.</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the defintion of the dynamic column if the
        /// action has been marked successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpGet]
        [Route("v1/connections/{name}/{leftOrRight}Entity/dynamicColumns/{dynamicColumnName}")]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "Dynamic column.",
            Type = typeof(DynamicColumnModel))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if an unexpected error occurred.",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name or the dynamic column name provided in the URL do not exist on the server.")]
        public IHttpActionResult GetDynamicColumn([FromUri] string name, [FromUri] string leftOrRight, [FromUri] string dynamicColumnName)
        {
            this.CheckConnectionExists(name);
            int index = GetDataEntityIndex(leftOrRight);

            // Only null is rejected. An empty name falls through to the lookup and normally ends
            // in NotFound.
            if (dynamicColumnName == null)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, new ArgumentException("Name of dynamic column is missing."));
            }

            try
            {
                DataEntityModel dataEntity = ModelConverter.Convert(
                    SynchronizationSystem.SyncService.GetConnection(name).DataEntityDefinitions[index]);

                // Matching is exact and case-sensitive. If several columns share the name, First
                // below returns the earliest one.
                if (dataEntity.DynamicColumns.All(x => x.Name != dynamicColumnName))
                {
                    return this.NotFound();
                }

                // The result is the converted model, so callers see the same shape as in
                // GetDataEntity.
                return this.Ok(dataEntity.DynamicColumns.First(x => x.Name == dynamicColumnName));
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        ///  Validates the specified dynamic column of an existing connection. Only use this route if the service API is version 1.0.2 or lower.
        /// If the service API version is higher than 1.0.2 use the POST counterpart.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) which includes the dynamic column to validate.</param>
        /// <param name="leftOrRight">
        /// Specifies whether the dynamic column should be looked for on the left or the right data entity of the connection. Use "left" for
        /// <see cref="ConnectionModel.LeftDataEntityDefinition"/>, "right" for <see cref="ConnectionModel.RightDataEntityDefinition"/>
        /// (case insensitive).
        /// </param>
        /// <param name="dynamicColumnName">Name of the dynamic column</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the dynamic column validation result if the
        /// action has been marked successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpGet]
        [Route("v1/connections/{name}/{leftOrRight}Entity/dynamicColumns/{dynamicColumnName}/validate")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "This will be the response, if the column has been successfully validated. This does not mean " +
            "the dynamic column is valid, but that the validation has been executed and a validation result is provided.",
            Type = typeof(IEnumerable<DynamicColumnValidationModel>))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response if " +
                "\r\n" +
                "- No name has been provided in the URL for the dynamic column " +
                "\r\n" +
                "- An unexpected error occurred",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name or the dynamic column name provided in the URL do not exist on the server.")]
        public IHttpActionResult ValidateDynamicColumn([FromUri] string name, [FromUri] string leftOrRight, [FromUri] string dynamicColumnName)
        {
            this.CheckConnectionExists(name);
            int index = GetDataEntityIndex(leftOrRight);

            if (dynamicColumnName == null)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, new ArgumentException("Name of dynamic column is missing."));
            }

            try
            {
                IConnectionDefinition connection = SynchronizationSystem.SyncService.GetConnection(name);
                IDataEntityDefinition dataEntity = connection.DataEntityDefinitions[index];

                // Same exact-name rule as in GetDynamicColumn. The lookup runs on the stored
                // definition, so the version that was saved last is validated.
                if (dataEntity.DynamicColumns.All(x => x.Name != dynamicColumnName))
                {
                    return this.NotFound();
                }

                IDynamicColumnDefinition columnDefinition = dataEntity.DynamicColumns.First(x => x.Name == dynamicColumnName);

                // GetEntitySide derives the side from the connection, so the index chosen from the
                // route and the side passed to the service refer to the same entity.
                IEnumerable<IDynamicColumnValidation> result =
                    SynchronizationSystem.SyncService.ValidateDynamicColumn(connection.Name, dataEntity.GetEntitySide(connection), columnDefinition);

                // The results are converted and collected into a list so the response body is
                // fully built before serialization.
                return this.Ok(result.Select(ModelConverter.Convert).ToList());
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Validates the provided expression of a dynamic column for an existing data entity of a connection. This can for example be used to find
        /// out, if an expression is valid.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) which includes the dynamic column to validate.</param>
        /// <param name="leftOrRight">
        /// Specifies whether the validation should be executed on the left or the right data entity of the connection. Use "left" for
        /// <see cref="ConnectionModel.LeftDataEntityDefinition"/>, "right" for <see cref="ConnectionModel.RightDataEntityDefinition"/>
        /// (case insensitive).
        /// </param>
        /// <param name="body">The expression to evaluate.</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the dynamic column validation result if the
        /// action has been marked successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpPost]
        [Route("v1/connections/{name}/{leftOrRight}Entity/dynamicColumns/validateExpression")]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "This will be the response, if the expression has been successfully validated. This does not mean " +
                "the expression is valid, but that the validation has been executed and a validation result is provided.",
            Type = typeof(IEnumerable<DynamicColumnValidationModel>))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response if " +
                "\r\n" +
                "- No expression has been provided " +
                "\r\n" +
                "- An unexpected error occurred",
            Type = typeof(ErrorModel))]
        public IHttpActionResult ValidateExpression([FromUri] string name, [FromUri] string leftOrRight, [FromBody]string body)
        {
            this.CheckConnectionExists(name);
            int index = GetDataEntityIndex(leftOrRight);

            // Empty and null expressions are both rejected here. Only the expression text comes
            // from the body, which is bound as a plain string.
            if (string.IsNullOrEmpty(body))
            {
                return this.CreateContent(HttpStatusCode.BadRequest, new ArgumentException("No expression was given."));
            }

            try
            {
                IConnectionDefinition connection = SynchronizationSystem.SyncService.GetConnection(name);
                IDataEntityDefinition dataEntity = connection.DataEntityDefinitions[index];
                
                // Use dummy name to test.
                DynamicColumnDefinition columnDefinition = new DynamicColumnDefinition("ExpressionValidation", body);

                // Validation always runs against the stored entity of the connection, so unsaved
                // edits to that entity are not taken into account.
                IEnumerable<IDynamicColumnValidation> result =
                    SynchronizationSystem.SyncService.ValidateDynamicColumn(
                        connection.Name, dataEntity.GetEntitySide(connection), columnDefinition);

                return this.Ok(result.Select(ModelConverter.Convert).ToList());
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Creates a dynamic column in the specified data entity of an existing connection.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) which includes the data entity.</param>
        /// <param name="leftOrRight">
        /// Specifies whether the connection that should be updated belongs to the left or the right data entity. Use "left" for
        /// <see cref="ConnectionModel.LeftDataEntityDefinition"/>, "right" for <see cref="ConnectionModel.RightDataEntityDefinition"/>
        /// (case insensitive).
        /// </param>
        /// <param name="dynamicColumnName">Name of the new dynamic column. Must be unique in the given data entity.</param>
        /// <param name="body">Expression of the new column.</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the updated data entity definition, if the
        /// action has been marked successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpPost]
        [Route("v1/connections/{name}/{leftOrRight}Entity/dynamicColumns/{dynamicColumnName}")]
        [SwaggerResponse(
            HttpStatusCode.Created,
            "This will be the response, if the column has been successfully created.",
            Type = typeof(DynamicColumnModel))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response if " +
            "\r\n" +
            "- No name has been specified in the URL for the dynamic column " +
            "\r\n" +
            "- A dynamic column with the given name already exists " +
            "\r\n" +
            "- An unexpected error occurred ",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult CreateDynamicColumn(
            [FromUri] string name,
            [FromUri] string leftOrRight,
            [FromUri] string dynamicColumnName,
            [FromBody] string body)
        {
            this.CheckConnectionExists(name);
            int index = GetDataEntityIndex(leftOrRight);

            if (dynamicColumnName == null)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, new ArgumentException("Name of dynamic column is missing."));
            }

            try
            {
                IConnectionDefinition definition = SynchronizationSystem.SyncService.GetConnection(name);
                IDataEntityDefinition entity = definition.DataEntityDefinitions[index];

                // Name comparison is ordinal and case-sensitive, so "Total" and "total" count as
                // different columns.
                if (entity.DynamicColumns.Any(x => x.Name == dynamicColumnName))
                {
                    return this.CreateContent(
                        HttpStatusCode.BadRequest,
                        $"Dynamic column '{dynamicColumnName}' already exists in data entity '{entity.Name}' of connection '{name}'.");
                }

                // DynamicColumns is replaced as a whole array rather than appended to in place.
                // The new column goes last, so existing columns keep their order.
                List<IDynamicColumnDefinition> list = entity.DynamicColumns.ToList();
                // The body is stored as the expression without a null or empty check, and the
                // column is not validated before it is saved.
                DynamicColumnDefinition newColumn = new DynamicColumnDefinition(dynamicColumnName, body);
                list.Add(newColumn);
                entity.DynamicColumns = list.ToArray();

                // Only this call stores the change. The changed entity is part of the connection
                // fetched above, so the whole connection is written back.
                SynchronizationSystem.SyncService.UpdateConnection(definition);

                // Returns status OK with the new column model, built from the local instance and
                // not read back from storage.
                return this.Ok(ModelConverter.Convert(newColumn));
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Updates a dynamic column in the specified data entity of an existing connection. The whole object defined in the body
        /// replaces the existing dynamic column. So <see cref="DynamicColumnModel.Name"/> and <see cref="DynamicColumnModel.Expression"/>
        /// are required.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) to which the data entity belongs.</param>
        /// <param name="leftOrRight">
        /// Specifies whether the rename connection that should be updated belongs to the left or the right data entity. Use "left" for
        /// <see cref="ConnectionModel.LeftDataEntityDefinition"/>, "right" for <see cref="ConnectionModel.RightDataEntityDefinition"/>
        /// (case insensitive).
        /// </param>
        /// <param name="dynamicColumnName">Name of the dynamic column that should be updated.</param>
        /// <param name="body">Object that represents the new definition of the dynamic column.</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the updated data entity definition, if the
        /// action has been marked successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpPut]
        [Route("v1/connections/{name}/{leftOrRight}Entity/dynamicColumns/{dynamicColumnName}")]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "This will be the response, if the column has been successfully updated.",
            Type = typeof(DynamicColumnModel))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if an unexpected error occurred.",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name or the dynamic column name provided in the URL do not exist on the server.")]
        public IHttpActionResult UpdateDynamicColumn([FromUri] string name, [FromUri] string leftOrRight, [FromUri] string dynamicColumnName,[FromBody] DynamicColumnModel body)
        {
            this.CheckConnectionExists(name);
            int index = GetDataEntityIndex(leftOrRight);

            if (dynamicColumnName == null)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, new ArgumentException("Name of dynamic column is missing."));
            }

            try
            {
                IConnectionDefinition definition = SynchronizationSystem.SyncService.GetConnection(name);
                IDataEntityDefinition entity = definition.DataEntityDefinitions[index];

                // The existence check uses the name from the URL, not body.Name, so a rename is
                // found by its old name.
                if (entity.DynamicColumns.All(x => x.Name != dynamicColumnName))
                {
                    return this.NotFound();
                }

                // Rebuilds the whole array: every column becomes a new DynamicColumnDefinition
                // carrying only Name and Expression. The column matching the URL name takes both
                // values from the body, so its name can change. For example, with columns A and B,
                // a URL name of B and a body named C, the result is A and C.
                entity.DynamicColumns = entity.DynamicColumns.Select(
                    dynamicColumnDefinition => dynamicColumnDefinition.Name != dynamicColumnName ?
                                                   new DynamicColumnDefinition(dynamicColumnDefinition.Name, dynamicColumnDefinition.Expression) :
                                                   new DynamicColumnDefinition(body.Name, body.Expression)).Cast<IDynamicColumnDefinition>().ToArray();

                SynchronizationSystem.SyncService.UpdateConnection(definition);
                // Looks the column up again by its new name from the body, because after a rename
                // the URL name no longer matches. If another column already had that name, First
                // returns whichever comes earlier in the array.
                DynamicColumnModel resultingColumn = ModelConverter.Convert(entity.DynamicColumns.First(x => x.Name == body.Name));
                return this.Ok(resultingColumn);
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        #endregion

        #region Data entity

        /// <summary>
        /// Gets the specified data entity of an existing connection.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) which includes the data entity.</param>
        /// <param name="leftOrRight">Specifies, which data entity of the connection should be returned (<see cref="GetDataEntityIndex"/>).</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the data entity definition, if the
        /// action has been executed successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpGet]
        [Route("v1/connections/{name}/{leftOrRight}Entity")]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "The data entity.",
            Type = typeof(DataEntityModel))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if an unexpected error occurred.",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult GetDataEntity([FromUri] string name, [FromUri] string leftOrRight)
        {
            this.CheckConnectionExists(name);
            int index = GetDataEntityIndex(leftOrRight);

            try
            {
                // The definition is converted to its API model before returning, so the response
                // never exposes the internal definition instance.
                DataEntityModel entity = ModelConverter.Convert(
                    SynchronizationSystem.SyncService.GetConnection(name).DataEntityDefinitions[index]);

                return this.Ok(entity);
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Validates the provided data entity for an existing connection.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) that will be used for validation.</param>
        /// <param name="entity">
        ///  Data entity that will be replaced by the data entity defined by the body for validation purposes. For example, this can be used to check dynamic
        ///  columns of an entity that has been modified by this data entity.
        /// </param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the validation result, if the
        /// action has been executed successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpPost]
        [Route("v1/connections/{name}/validateEntity")]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "The entity has been validated successfully. This does not mean, that the entity is valid, but that the validation has been executed and a validation result is provided.",
            Type = typeof(EntityValidationModel))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if an unexpected error occurred.",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult ValidateDataEntity([FromUri] string name, [FromBody] DataEntityModel entity)
        {
            this.CheckConnectionExists(name);

            try
            {
                // Validation uses the named connection together with the entity from the body.
                // Nothing is saved, so the stored connection stays as it is.
                EntityValidationModel result = Validator.Validate(name, entity);
                return this.Ok(result);
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Validates the provided entity.
        /// </summary>
        /// <param name="entity">Data entity that should be validated.</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the validation result, if the
        /// action has been executed successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpPost]
        [Route("v1/dataEntity/validate")]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "The entity has been validated successfully. This does not mean, that the entity is valid, but that the validation has been executed and a validation result is provided.",
            Type = typeof(EntityValidationModel))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if an unexpected error occurred.",
            Type = typeof(ErrorModel))]
        public IHttpActionResult ValidateDataEntityOnly([FromBody] DataEntityModel entity)
        {
            try
            {
                // This variant has no connection context, so there is no existence check and no
                // NotFound response. Every failure becomes BadRequest.
                EntityValidationModel result = Validator.Validate(entity);
                return this.Ok(result);
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        #endregion

        #region Schema

        /// <summary>
        /// Loads the data schema of a data entity of an existing connection in JSON Schema format.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) the data entity of which should be loaded.</param>
        /// <param name="leftOrRight">Specifies, whether the left or the right data entity should be used.</param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the loaded schema, if the
        /// action has been executed successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpGet]
        [Route("v1/connections/{name}/{leftOrRight}Entity/schema")]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "Returns a Json-schema",
            Type = typeof(string))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if an unexpected error occurred.",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        public IHttpActionResult GetDataEntitySchema(
            [FromUri] string name,
            [FromUri] string leftOrRight)
        {
            this.CheckConnectionExists(name);

            try
            {
                // Because the index is resolved inside the try block, the HttpResponseException
                // for an unknown side is caught below and goes through CreateContent, unlike in
                // the other actions.
                int index = GetDataEntityIndex(leftOrRight);

                IConnectionDefinition temp = SynchronizationSystem.SyncService.GetConnection(name);
                IDataEntityDefinition dataEntityDefinition = temp.DataEntityDefinitions[index];

                // One row is enough to describe the columns, so only a single record is loaded to
                // derive the schema.
                DataTable table = SynchronizationSystem.SyncService.LoadData(name, dataEntityDefinition, 1);
                // The schema is returned as a string, so the client receives JSON Schema text
                // inside the response body.
                string schema = ModelUtility.GetSchema(table);

                return this.Ok(schema);
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        /// <summary>
        /// Loads the data schema of a data entity of an existing connection in JSON Schema format.
        /// </summary>
        /// <param name="name">Name of the connection (<see cref="ConnectionModel.Name"/>) the data entity of which should be loaded.</param>
        /// <param name="entity">
        /// Optional definition of the data entity. If no data entity is provided, the data from the existing connection will be loaded.
        /// The name attribute of the entity model is not used.
        /// </param>
        /// <returns>
        /// The result. It is set to <see cref="HttpStatusCode.OK"/> and includes the loaded schema, if the
        /// action has been executed successfully.
        /// In the case of failure, the status code is <see cref="HttpStatusCode.BadRequest"/> and the response body includes
        /// a more detailed error message.
        /// </returns>
        [HttpPost]
        [Route("v1/connections/{name}/schema")]
        [SwaggerResponse(
            HttpStatusCode.OK,
            "Returns a Json-schema",
            Type = typeof(string))]
        [SwaggerResponse(
            HttpStatusCode.BadRequest,
            "This will be the response, if an unexpected error occurred.",
            Type = typeof(ErrorModel))]
        [SwaggerResponse(
            HttpStatusCode.NotFound,
            "This will be the response, if the connection name provided in the URL does not exist on the server.")]
        [ApiExplorerSettings(IgnoreApi = true)]
        public IHttpActionResult GetDataEntitySchema(
            [FromUri] string name,
            [FromBody] DataEntityModel entity)
        {
            this.CheckConnectionExists(name);

            try
            {
                // Uses the same single-row load as the GET variant, but from the entity described
                // in the body instead of the stored one.
                DataTable table = SynchronizationSystem.SyncService.LoadData(name, ModelConverter.Convert(entity), 1);
                string schema = ModelUtility.GetSchema(table);

                return this.Ok(schema);
            }
            catch (Exception e)
            {
                return this.CreateContent(HttpStatusCode.BadRequest, e);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Maps the route segment to a position in DataEntityDefinitions: "left" (any casing) is 0
        /// and "right" is 1. Any other value ends the request with BadRequest by throwing
        /// HttpResponseException, which Web API turns into that response when it escapes the
        /// action. A null segment fails in ToLower before the switch.
        /// </summary>
        private int GetDataEntityIndex(string leftOrRight)
        {
            // ToLower uses the current culture, so comparing against the lowercase literals only
            // works for casings that lower to exactly these spellings.
            switch (leftOrRight.ToLower())
            {
                case "left":
                    return 0;
                case "right":
                    return 1;
                default:
                    // Throwing instead of returning lets callers use the result directly as an
                    // index, but it only becomes the intended 400 response when called outside a
                    // try block that catches Exception.
                    throw new HttpResponseException(
                        this.Request.CreateErrorResponse(
                            HttpStatusCode.BadRequest,
                            $"'{leftOrRight}' is an invalid specification - please use 'left' or 'right'."));
            }
        }

        #endregion
    }
}
