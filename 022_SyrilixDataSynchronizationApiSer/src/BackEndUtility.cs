/*
 * Validates API-layer connection and data-entity models against live data sources through
 * SynchronizationSystem.SyncService, and merges those models onto backend definitions. Each
 * validation method converts the API model, runs sync-service checks (validating the entity or
 * loading one row), and turns any exception into a failed Validation result rather than letting it
 * escape. The CopyTo extensions treat the API model as a partial update: most null fields leave
 * the backend value unchanged. Backend connection definitions are addressed by index, with
 * DataEntityDefinitions[0] as the left entity and [1] as the right.
 */
using Syrilix.Data.Synchronization.Api.Common;
using Syrilix.Data.Synchronization.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Data.Synchronization.Api.Server
{
    public static class BackEndUtility
    {
        #region Mapping

        /// <summary>
        /// Success means the sync service accepted the converted connection without throwing; any
        /// exception becomes a failed Validation carrying the converted exception.
        /// </summary>
        public static Api.Common.Validation ValidateMapping(Connection connection)
        {
            try
            {
                SynchronizationSystem.SyncService.ValidateConnection(ModelConverter.Convert(connection));
                return new Api.Common.Validation(true);
            }
            catch (Exception ex)
            {
                return new Api.Common.Validation(false, ModelConverter.Convert(ex));
            }
        }

        /// <summary>
        /// Both public overloads feed the private overload: this one converts an API connection,
        /// the next looks one up by name in the sync service.
        /// </summary>
        public static EntityValidation ValidateDataEntity(Connection connection, DataEntity entity)
        {
            return ValidateDataEntity(ModelConverter.Convert(connection), entity);
        }

        public static Api.Common.EntityValidation ValidateDataEntity(string connectionName, DataEntity entity)
        {
            return ValidateDataEntity(SynchronizationSystem.SyncService.GetConnection(connectionName), entity);
        }

        /// <summary>
        /// Runs three independent checks, each with its own try/catch, so one failing check does
        /// not stop the others and every check gets its own Validation in the result. The first two
        /// ignore InvalidKeyFieldException, so key-field problems are reported only through the
        /// primary-key result.
        /// </summary>
        private static Api.Common.EntityValidation ValidateDataEntity(Synchronization.Common.IConnectionDefinition connection, DataEntity entity)
        {
            var backendEntity = ModelConverter.Convert(entity);

            Api.Common.Validation connectionValidation = new Api.Common.Validation(true);
            try
            {
                VerifyConnectionString(connection, backendEntity);
            }
            catch (InvalidKeyFieldException)
            {
            }
            catch (Exception ex)
            {
                connectionValidation = new Api.Common.Validation(false, ModelConverter.Convert(ex));
            }

            Api.Common.Validation selectStatementValidation = new Api.Common.Validation(true);
            try
            {
                VerifySelectStatement(connection, backendEntity);
            }
            catch (InvalidKeyFieldException)
            {
            }
            catch (Exception ex)
            {
                selectStatementValidation = new Api.Common.Validation(false, ModelConverter.Convert(ex));
            }

            Api.Common.Validation primaryKeyValidation = new Api.Common.Validation(true);
            try
            {
                // This check has no InvalidKeyFieldException handler, so the key-field rule thrown
                // by VerifyPrimaryKey marks the primary-key validation as failed.
                VerifyPrimaryKey(connection, backendEntity);
            }
            catch (Exception ex)
            {
                primaryKeyValidation = new Api.Common.Validation(false, ModelConverter.Convert(ex));
            }

            return new Api.Common.EntityValidation(connectionValidation, selectStatementValidation, primaryKeyValidation);
        }

        public static void CopyTo(this DataEntity dataEntity, Synchronization.Common.IDataEntityDefinition backendDataEntity)
        {
            // The null-coalescing keeps the existing backend value whenever the API model omits a
            // field.
            backendDataEntity.Name = dataEntity.Name ?? backendDataEntity.Name;
            backendDataEntity.ProviderInvariantName = dataEntity.ProviderInvariantName ?? backendDataEntity.ProviderInvariantName;
            backendDataEntity.ConnectionString = dataEntity.ConnectionString ?? backendDataEntity.ConnectionString;
            backendDataEntity.SelectStatement = dataEntity.SelectStatement ?? backendDataEntity.SelectStatement;

            if (dataEntity.ReplicationKey != null)
            {
                backendDataEntity.ReplicationKey = dataEntity.ReplicationKey;
            }

            //Ids
            if (dataEntity.PrimaryKey != null)
            {
                // With GenerateId unset or false, PrimaryKey is a semicolon-separated list:
                // "Id;Version;" becomes ["Id", "Version"], with empty segments dropped. With
                // GenerateId true, the value is stored as ReplicationKey instead, overriding any
                // ReplicationKey copied above, and the backend PrimaryKey is left as it was.
                if (dataEntity.GenerateId == null || !dataEntity.GenerateId.Value)
                {
                    backendDataEntity.PrimaryKey = dataEntity.PrimaryKey.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                { 
                    backendDataEntity.ReplicationKey = dataEntity.PrimaryKey;
                }
            }

            //Operations
            if (dataEntity.Operations != null)
            {
                // Operations acts as an allow-list, and every operation not named is disabled. For
                // example, ["Read", "Insert"] gives DisabledOperations = ["delete", "update"] and
                // WriteOnly = false. Input names are capitalized; the backend names are lowercase.
                var disabledOperations = new List<string>();

                if (!dataEntity.Operations.Contains("Delete"))
                    disabledOperations.Add("delete");

                if (!dataEntity.Operations.Contains("Insert"))
                    disabledOperations.Add("insert");

                if (!dataEntity.Operations.Contains("Update"))
                    disabledOperations.Add("update");

                backendDataEntity.DisabledOperations = disabledOperations.ToArray();

                backendDataEntity.WriteOnly = !dataEntity.Operations.Contains("Read");
            }

            //Encryptions
            if (dataEntity.Encryptions != null)
            {
                // Each flag is set to true or false from its presence, so supplying any
                // Encryptions list clears the flags it does not name.
                backendDataEntity.IsConnectionStringEncrypted = dataEntity.Encryptions.Contains("ConnectionString");
                backendDataEntity.IsSelectStatementEncrypted = dataEntity.Encryptions.Contains("SelectStatement");
                backendDataEntity.IsPrimaryKeyEncrypted = dataEntity.Encryptions.Contains("PrimaryKey");
                backendDataEntity.IsReplicationKeyEncrypted = dataEntity.Encryptions.Contains("ReplicationKey");
            }

            //DynamicColumns
            if (dataEntity.DynamicColumns != null)
            {
                // The whole dynamic-column array is replaced rather than merged.
                backendDataEntity.DynamicColumns = dataEntity.DynamicColumns.Select(dynamicColumn => new Synchronization.Common.DynamicColumnDefinition(dynamicColumn.Name, dynamicColumn.Expression)).ToArray();
            }
        }

        /// <summary>
        /// Requires DataEntityDefinitions to hold at least two entries, because index 0 and index 1
        /// are used directly as the left and right entities.
        /// </summary>
        public static void CopyTo(this Connection connection, Synchronization.Common.IConnectionDefinition backendConnection)
        {
            if (connection.ConsecutiveErrors != null)
                backendConnection.MaximumConsecutiveErrors = connection.ConsecutiveErrors.Value;

            if (connection.InitialOverwrite != null)
                backendConnection.InitialOverwrite = connection.InitialOverwrite.Value;

            if (connection.Direction != null)
            {
                // Both sides are derived from the single Direction value, so the two entity types
                // are always updated together.
                backendConnection.DataEntityDefinitions[0].Type = ModelUtility.GetLeftEntityDirection(connection.Direction);
                backendConnection.DataEntityDefinitions[1].Type = ModelUtility.GetRightEntityDirection(connection.Direction);
            }

            if (connection.Schedule != null)
            {
                if (connection.Schedule.Start != null)
                {
                    backendConnection.FirstRun = connection.Schedule.Start.Value;
                }

                if (connection.Schedule.Interval != null)
                {
                    backendConnection.Interval = connection.Schedule.Interval.Value;
                }

                if (connection.Schedule.Enabled != null)
                {
                    backendConnection.IsEnabled = connection.Schedule.Enabled.Value;
                }
            }

            if (connection.LeftEntity != null)
            {
                connection.LeftEntity.CopyTo(backendConnection.DataEntityDefinitions[0]);
            }

            if (connection.RightEntity != null)
            {
                connection.RightEntity.CopyTo(backendConnection.DataEntityDefinitions[1]);
            }

            if (connection.ConflictResolution != null && connection.ConflictResolution.Name != null)
            {
                ConflictResolutionMode newMode;
                // An unparsable name leaves Mode unchanged, but FocusedEntity is still updated.
                // Enum.TryParse without the ignoreCase argument matches names case-sensitively.
                if (Enum.TryParse(connection.ConflictResolution.Name, out newMode))
                {
                    backendConnection.ConflictResolution.Mode = newMode;
                }
                backendConnection.ConflictResolution.FocusedEntity = connection.ConflictResolution.Entity ?? backendConnection.ConflictResolution.FocusedEntity;
            }

            if (connection.Mapping != null)
            {
                // The mapping is rebuilt rather than merged: it is cleared, auto mapping falls
                // back to false when Auto is missing, and the entries are re-added. This runs
                // after the entity and conflict-resolution updates, so the entries use the new
                // entity names and the new ConflictResolution.
                backendConnection.MappingDefinition.Clear();

                backendConnection.MappingDefinition.IsAutoMappingEnabled = connection.Mapping.Auto != null ? connection.Mapping.Auto.Value : false;

                foreach (var mapping in connection.Mapping.Entries ?? Enumerable.Empty<MappingEntry>())
                {
                    backendConnection.MappingDefinition.AddMapping(
                         backendConnection.DataEntityDefinitions[0].Name,
                         mapping.Left,
                         backendConnection.DataEntityDefinitions[1].Name,
                         mapping.Right,
                         backendConnection.ConflictResolution);
                }
            }
        }
        /// <summary>
        /// Loads one row to get the table schema, then looks at only the first auto-increment
        /// primary-key column. It returns without error if there is no such column, if that column
        /// is not in the entity's key list, if the entity Type is neither Left nor Right, or if the
        /// provider supports auto increment. Otherwise it throws InvalidKeyFieldException.
        /// </summary>
        private static void VerifyPrimaryKey(Synchronization.Common.IConnectionDefinition connection, Synchronization.Common.IDataEntityDefinition dataEntity)
        {
            var columns = GetAutoIncrementKeyColumns(SynchronizationSystem.SyncService.LoadData(connection.Name, dataEntity, 1));

            var autoIncrementColumn = columns.FirstOrDefault();
            if (autoIncrementColumn == null)
            {
                return;
            }

            // PrimaryKey is the string array built in CopyTo, so this is an exact match on the
            // column name.
            if (!dataEntity.PrimaryKey.Contains(autoIncrementColumn.ColumnName))
            {
                return;
            }

            if (!(dataEntity.Type == Synchronization.Common.EntityDirection.Right || dataEntity.Type == Synchronization.Common.EntityDirection.Left))
            {
                return;
            }

            var provider = GetProvider(dataEntity.ProviderInvariantName, false);
            if (provider != null && provider.IsAutoIncrementSupported)
            {
                return;
            }

            throw new InvalidKeyFieldException($"Column '{autoIncrementColumn.ColumnName}' used as a key field in entity '{dataEntity.Name}'." +
                $"For provider type '{dataEntity.ProviderInvariantName}' auto increment key fields is not supported in synchronization. Please use a writable id fields(e.g.Guid) for this provider type. See documentaion for detailed information.");
        }

        /// <summary>
        /// Only InvalidKeyFieldException is absorbed here; other connection errors propagate to
        /// ValidateDataEntity, which records them as a failed connection validation.
        /// </summary>
        private static void VerifyConnectionString(Synchronization.Common.IConnectionDefinition connection, Synchronization.Common.IDataEntityDefinition dataEntity)
        {
            try
            {
                ConnectToDataEntity(connection, dataEntity);
            }
            catch (InvalidKeyFieldException)
            {
            }
        }

        private static void VerifySelectStatement(Synchronization.Common.IConnectionDefinition connection, Synchronization.Common.IDataEntityDefinition dataEntity)
        {
            try
            {
                SynchronizationSystem.SyncService.LoadData(connection.Name, dataEntity, 1);
            }
            catch (InvalidKeyFieldException)
            {
            }
        }

        /// <summary>
        /// The provider's ConnectionStringValidation setting chooses how the connection is tested.
        /// An unknown provider or OpenConnection goes through ValidateEntity, and LoadEmptyTable
        /// loads one row. Any other setting runs no check, so the connection counts as valid.
        /// </summary>
        private static void ConnectToDataEntity(Synchronization.Common.IConnectionDefinition connection, Synchronization.Common.IDataEntityDefinition dataEntity)
        {
            var provider = SynchronizationSystem.SyncService.GetAvailableProviders().FirstOrDefault(x => x.InvariantName == dataEntity.ProviderInvariantName);

            if (provider == null || provider.ConnectionStringValidation == Synchronization.Common.ConnectionStringValidation.OpenConnection)
            {
                SynchronizationSystem.SyncService.ValidateEntity(connection.Name, dataEntity);
            }
            else if (provider.ConnectionStringValidation == Synchronization.Common.ConnectionStringValidation.LoadEmptyTable)
            {
                SynchronizationSystem.SyncService.LoadData(connection.Name, dataEntity, 1);
            }
        }

        /// <summary>
        /// Returns null when the table is null. A column qualifies only if it is auto-increment and
        /// also part of the table's PrimaryKey.
        /// </summary>
        private static IEnumerable<DataColumn> GetAutoIncrementKeyColumns(global::System.Data.DataTable table)
        {
            return table
                ?.Columns.Cast<DataColumn>()
                .Where(column => column.AutoIncrement && table.PrimaryKey.Contains(column));
        }

        /// <summary>
        /// Returns the first provider whose invariant name matches exactly, or null if none does.
        /// </summary>
        private static Synchronization.Common.IProviderDefinition GetProvider(string invariantName, bool throwError = false)
        {
            return SynchronizationSystem.SyncService.GetAvailableProviders().FirstOrDefault(x => x.InvariantName == invariantName);
        }
        #endregion
    }
}
