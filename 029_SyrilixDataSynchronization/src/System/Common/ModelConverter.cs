/*
 * Translates between the backend synchronization types (connection and entity definitions,
 * providers, run results, status, settings, log entries and DataTables) and the client API models,
 * in both directions. Public extension methods are the entry points, and they delegate to private
 * Convert overloads chosen by parameter type. Backend flags and enums usually travel as strings,
 * either enum member names or fixed literals, and the opposite direction rebuilds them by exact
 * name, so both sides must change together. Most converters reject null through
 * ErrorHandling.CheckForNull, while a few map null to a default or to null. DataTables are
 * flattened to string pairs by Convert and rebuilt by Fill, which re-parses each value to the
 * target column's type.
 */
using Syrilix.Common;
using Syrilix.Diagnostics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace Syrilix.Data.Synchronization.System.Common
{
	/// <summary>
	/// Holds no fields, so every method is stateless. Many overloads share the name Convert and C#
	/// binds each call by the argument's static type, so a new overload with an overlapping
	/// parameter type can change which one existing calls use.
	/// </summary>
	public static class ModelConverter
    {
        /// <summary>
        /// Mode is sent as its enum member name, and Convert(ConflictResolutionModel) parses that
        /// name back ignoring case, so renaming a ConflictResolutionMode member changes the wire
        /// value. FocusedEntity passes through unchanged.
        /// </summary>
        private static Api.Client.ConflictResolutionModel Convert(Data.Synchronization.Common.IConflictResolutionDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            return new Api.Client.ConflictResolutionModel(backendModel.Mode.ToString(), backendModel.FocusedEntity);
        }

        private static Api.Client.NotificationSettingsModel Convert(Data.Synchronization.Common.INotificationSettingsDefinition backendModel)
        {
            // With no settings defined, the model gets false and true in the positions that
            // otherwise take IncludeInDailyMail and IncludeInErrorMail: daily mail off, error mail
            // on.
            if (backendModel == null)
            {
                return new Api.Client.NotificationSettingsModel(false, true);
            }

            return new Api.Client.NotificationSettingsModel(backendModel.IncludeInDailyMail, backendModel.IncludeInErrorMail);
        }

        /// <summary>
        /// The stage goes through the switch in Convert(ExecutionStage). Left and right statuses go
        /// through Convert(IEntityStatus), which turns a null status into null instead of throwing.
        /// </summary>
        public static Api.Client.ConnectionStatusModel Convert(this Data.Synchronization.Common.IExecutionInformation backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            return new Api.Client.ConnectionStatusModel(Convert(backendModel.Stage), backendModel.SynchronizationProgressOverview, Convert(backendModel.LeftStatus), Convert(backendModel.RightStatus));
        }

        /// <summary>
        /// Maps each backend stage to the model value of the same name. Any ExecutionStage value
        /// without a case here falls to default and throws ArgumentOutOfRangeException, so
        /// extending that enum requires a matching case.
        /// </summary>
        private static Api.Client.SynchronizationStageModel Convert(Data.Synchronization.Common.ExecutionStage stage)
        {
            switch (stage)
            {
                case Data.Synchronization.Common.ExecutionStage.ReadingLeft:
                    return Api.Client.SynchronizationStageModel.ReadingLeft;

                case Data.Synchronization.Common.ExecutionStage.ReadingRight:
                    return Api.Client.SynchronizationStageModel.ReadingRight;

                case Data.Synchronization.Common.ExecutionStage.WritingLeft:
                    return Api.Client.SynchronizationStageModel.WritingLeft;

                case Data.Synchronization.Common.ExecutionStage.None:
                    return Api.Client.SynchronizationStageModel.None;

                case Data.Synchronization.Common.ExecutionStage.Preparing:
                    return Api.Client.SynchronizationStageModel.Preparing;

                case Data.Synchronization.Common.ExecutionStage.WrappingUp:
                    return Api.Client.SynchronizationStageModel.WrappingUp;

                case Data.Synchronization.Common.ExecutionStage.WritingRight:
                    return Api.Client.SynchronizationStageModel.WritingRight;

                case Data.Synchronization.Common.ExecutionStage.Aborting:
                    return Api.Client.SynchronizationStageModel.Aborting;

                case Data.Synchronization.Common.ExecutionStage.Synchronizing:
                    return Api.Client.SynchronizationStageModel.Synchronizing;

                default:
                    throw new ArgumentOutOfRangeException(nameof(stage), stage, null);
            }
        }

        /// <summary>
        /// The whole connection's direction is derived from the left entity alone. Left Source
        /// gives "LeftToRight", left Destination gives "RightToLeft", and any other value,
        /// Bidirectional included, gives "TwoWay". These literals must match the ones
        /// GetLeftEntityDirection and GetRightEntityDirection compare against.
        /// </summary>
        private static string GetConnectionDirectionFromLeftEntity(Data.Synchronization.Common.EntityDirection entityDirection)
        {
            ErrorHandling.CheckForNull(nameof(entityDirection), entityDirection);
            switch (entityDirection)
            {
                case Data.Synchronization.Common.EntityDirection.Source:
                    return "LeftToRight";

                case Data.Synchronization.Common.EntityDirection.Destination:
                    return "RightToLeft";
            }

            return "TwoWay";
        }

        /// <summary>
        /// Inverse of GetConnectionDirectionFromLeftEntity for the left side. The switch compares
        /// strings ordinally and case-sensitively, so "lefttoright" or any unknown string, not only
        /// "TwoWay", yields Bidirectional. Example: "LeftToRight" gives Source here and Destination
        /// in GetRightEntityDirection, which restores the pair that produced it.
        /// </summary>
        public static Data.Synchronization.Common.EntityDirection GetLeftEntityDirection(string connectionDirection)
        {
            ErrorHandling.CheckForNull(nameof(connectionDirection), connectionDirection);
            switch (connectionDirection)
            {
                case "LeftToRight":
                    return Data.Synchronization.Common.EntityDirection.Source;

                case "RightToLeft":
                    return Data.Synchronization.Common.EntityDirection.Destination;
            }

            return Data.Synchronization.Common.EntityDirection.Bidirectional;
        }

        /// <summary>
        /// Mirror of GetLeftEntityDirection: the same string gives the opposite role to the right
        /// entity. For example, "RightToLeft" makes the right entity Source, and unknown strings
        /// again give Bidirectional.
        /// </summary>
        public static Data.Synchronization.Common.EntityDirection GetRightEntityDirection(string connectionDirection)
        {
            ErrorHandling.CheckForNull(nameof(connectionDirection), connectionDirection);
            switch (connectionDirection)
            {
                case "LeftToRight":
                    return Data.Synchronization.Common.EntityDirection.Destination;

                case "RightToLeft":
                    return Data.Synchronization.Common.EntityDirection.Source;
            }

            return Data.Synchronization.Common.EntityDirection.Bidirectional;
        }

        /// <summary>
        /// Encodes four provider flags as a list of CapabilityModel names, which
        /// Convert(DataProviderModel) decodes by membership. Read is added only when the entity is
        /// not write-only, so a missing Read means write-only. Example: select supported,
        /// write-only, KeepBoth supported, no JSON schema metadata gives ["SelectStatement",
        /// "KeepBoth"].
        /// </summary>
        public static Api.Client.DataProviderModel Convert(this Data.Synchronization.Common.IProviderDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            var capabilities = new List<string>();
            if (backendModel.IsSelectStatementSupported)
            {
                capabilities.Add(Api.Client.CapabilityModel.SelectStatement.ToString());
            }

            if (!backendModel.IsWriteOnlyEntity)
            {
                capabilities.Add(Api.Client.CapabilityModel.Read.ToString());
            }

            if (backendModel.SupportsConflictResolution(Data.Synchronization.Common.ConflictResolutionMode.KeepBoth))
            {
                capabilities.Add(Api.Client.CapabilityModel.KeepBoth.ToString());
            }

            // The JsonSchema capability depends only on the provider listing the exact string
            // "JsonSchema" among its extended metadata.
            if (backendModel.ProvidedExtendedMetadata.Contains("JsonSchema"))
            {
                capabilities.Add(Api.Client.CapabilityModel.JsonSchema.ToString());
            }

            var documentationModel = new Api.Client.DataProviderDocumentationModel(backendModel.IsExplicitlyDocumented, backendModel.FaqLink, backendModel.HelpLink);

            return new Api.Client.DataProviderModel(backendModel.InvariantName, backendModel.Description, backendModel.Tags, backendModel.IsEnterpriseOnly, capabilities, documentationModel);
        }

        public static Api.Client.DataTableModel Convert(this DataTable backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            // LINQ Select is deferred, so rows are read when the records sequence is enumerated,
            // not during this call.
            var records = backendModel.Rows.Cast<DataRow>().Select(Convert);
            // Extended properties are flattened to string key/value pairs as well; Fill adds them
            // to the target table's ExtendedProperties.
            var extendedProperties = Convert(backendModel.ExtendedProperties);

            return new Api.Client.DataTableModel(records, extendedProperties);
        }

        /// <summary>
        /// Emits one pair per column, in the table's column order, keyed by column name. Every
        /// value, DBNull included, goes through ExtendedConvert.Convert&lt;string&gt;, so the
        /// column type is not carried and Fill re-derives it from the target table.
        /// </summary>
        private static Api.Client.RecordModel Convert(DataRow backendModel)
        {
            var result = new Api.Client.RecordModel();
            foreach (DataColumn dataColumn in backendModel.Table.Columns)
            {
                result.Add(new Api.Client.KeyValuePairModel(dataColumn.ColumnName, ExtendedConvert.Convert<string>(backendModel[dataColumn.ColumnName])));
            }

            return result;
        }

        /// <summary>
        /// Items are cast to DictionaryEntry, which matches Hashtable-based collections such as
        /// DataTable.ExtendedProperties. An item of any other type makes Cast throw
        /// InvalidCastException when enumerated. Keys and values both become strings.
        /// </summary>
        private static Api.Client.RecordModel Convert(IEnumerable extendedProperties)
        {
            var result = new Api.Client.RecordModel();
            result.AddRange(extendedProperties.Cast<DictionaryEntry>().Select(entry => new Api.Client.KeyValuePairModel(ExtendedConvert.Convert<string>(entry.Key), ExtendedConvert.Convert<string>(entry.Value))));

            return result;
        }

        /// <summary>
        /// Select throws ArgumentNullException on a null sequence, so the backend result must
        /// supply a skipped list; the API-to-backend overload treats null differently.
        /// </summary>
        private static IEnumerable<Api.Client.SkippedModel> Convert(IEnumerable<Data.Synchronization.Common.ISkippedItems> skippedItems)
            => skippedItems.Select(Convert);

        private static Api.Client.SkippedModel Convert(Data.Synchronization.Common.ISkippedItems skippedItems)
            => new Api.Client.SkippedModel(skippedItems.Reason, skippedItems.Count);

        /// <summary>
        /// A missing skipped list becomes an empty array, so the backend result receives a sequence
        /// rather than null.
        /// </summary>
        private static IEnumerable<Data.Synchronization.Common.ISkippedItems> Convert(IEnumerable<Api.Client.SkippedModel> skipped)
            => skipped?.Select(Convert) ?? Array.Empty<Data.Synchronization.Common.ISkippedItems>();

        /// <summary>
        /// Count is nullable in the API model; null becomes 0 through default.
        /// </summary>
        private static Data.Synchronization.Common.ISkippedItems Convert(Api.Client.SkippedModel skipped)
            => new Data.Synchronization.Common.SkippedItems { Reason = skipped.Reason, Count = skipped.Count ?? default };

        /// <summary>
        /// The aborting error becomes an ErrorModel chain via CreateError. Record errors are mapped
        /// lazily through Select, and the constructor's last argument is always null here.
        /// </summary>
        private static Api.Client.EntitySummaryModel Convert(Data.Synchronization.Common.IEntityStatistics backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            var error = backendModel.AbortingError != null ? CreateError(backendModel.AbortingError) : null;

            return new Api.Client.EntitySummaryModel(backendModel.RecordsAdded, backendModel.RecordsChanged, backendModel.RecordsDeleted, backendModel.Errors.Select(Convert), error, backendModel.DeletionProtectionThresholdExceeded, null);
        }

        /// <summary>
        /// The exception itself goes to the ErrorModel constructor, which decides what is taken
        /// from it.
        /// </summary>
        public static Api.Client.ErrorModel Convert(this Exception ex)
        {
            ErrorHandling.CheckForNull(nameof(ex), ex);

            return new Api.Client.ErrorModel(ex);
        }

        /// <summary>
        /// Copies type, message and stack, then recurses into InnerError so the whole chain is
        /// kept; recursion depth equals chain length. Convert(ErrorModel) rebuilds the chain in the
        /// opposite direction.
        /// </summary>
        private static Api.Client.ErrorModel CreateError(Data.Synchronization.Common.IError error)
        {
            var model = new Api.Client.ErrorModel
            {
                Type = error.Type,
                Message = error.Message,
                Stack = error.Stack
            };

            if (error.InnerError != null)
            {
                model.InnerError = CreateError(error.InnerError);
            }

            return model;
        }

        private static Api.Client.MappingModel Convert(Data.Synchronization.Common.IMappingDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            // Each mapping entry becomes a left/right field name pair; the entry sequence is
            // mapped lazily.
            return new Api.Client.MappingModel(backendModel.IsAutoMappingEnabled, backendModel.Mappings.Select(Convert));
        }

        private static Api.Client.MappingEntryModel Convert(Data.Synchronization.Common.IMappingEntry backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            return new Api.Client.MappingEntryModel(backendModel.LeftFieldName, backendModel.RightFieldName);
        }

        private static Api.Client.RecordErrorModel Convert(Data.Synchronization.Common.IRecordError backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            // The record's Error must be set, because CreateError reads its properties without a
            // null check.
            return new Api.Client.RecordErrorModel(backendModel.RecordKey, CreateError(backendModel.Error));
        }

        /// <summary>
        /// The backend keeps the enabled flag, interval and first run directly on the connection;
        /// here they are grouped into one schedule model.
        /// </summary>
        private static Api.Client.ScheduleModel ConvertSchedule(Data.Synchronization.Common.IConnectionDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            return new Api.Client.ScheduleModel(backendModel.IsEnabled, backendModel.Interval, backendModel.FirstRun);
        }

        /// <summary>
        /// Statistics can exist for any number of entities keyed by EntityName; only the two named
        /// entities are picked out. A name with no match leaves that summary null, and two
        /// statistics with the same name make Single throw InvalidOperationException.
        /// </summary>
        public static Api.Client.SynchronizationResultModel Convert(Data.Synchronization.Common.ISynchronizationResult backendModel, string leftEntityName, string rightEntityName)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            Api.Client.EntitySummaryModel leftEntitySummary = null;
            Api.Client.EntitySummaryModel rightEntitySummary = null;

            if (backendModel.EntityStatistics != null)
            {
                if (backendModel.EntityStatistics.Any(x => x.EntityName == leftEntityName))
                {
                    leftEntitySummary = Convert(backendModel.EntityStatistics.Single(x => x.EntityName == leftEntityName));
                }

                if (backendModel.EntityStatistics.Any(x => x.EntityName == rightEntityName))
                {
                    rightEntitySummary = Convert(backendModel.EntityStatistics.Single(x => x.EntityName == rightEntityName));
                }
            }

            // Details equal to SynchronizationDetails.None become null in the model; other details
            // are copied row by row.
            var synchronizationDetails = Convert(backendModel.SynchronizationDetails);
            var skipped = Convert(backendModel.SkippedItems);

            var error = backendModel.AbortingError != null ? CreateError(backendModel.AbortingError) : null;
            return new Api.Client.SynchronizationResultModel(backendModel.StartTime, backendModel.EndTime, error, backendModel.SuccessfulCount, skipped, backendModel.SkippedDueToErrorCount, backendModel.WarningCount, backendModel.UnchangedCount, leftEntitySummary, rightEntitySummary, backendModel.IsAborted, backendModel.ProductVersion, synchronizationDetails);
        }

        /// <summary>
        /// Requires at least two entity definitions: index 0 is the left entity and index 1 the
        /// right, and fewer makes the indexing throw.
        /// </summary>
        public static Api.Client.ConnectionModel Convert(this Data.Synchronization.Common.IConnectionDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            // Example: a left entity of Type Destination gives "RightToLeft" for the whole
            // connection, whatever the right entity's Type is.
            var direction = GetConnectionDirectionFromLeftEntity(backendModel.DataEntityDefinitions[0].Type);

            var schedule = ConvertSchedule(backendModel);
            var leftEntity = Convert(backendModel.DataEntityDefinitions[0]);
            var rightEntity = Convert(backendModel.DataEntityDefinitions[1]);
            var mapping = Convert(backendModel.MappingDefinition);
            var conflictResolution = Convert(backendModel.ConflictResolution);
            // Null notification settings become daily mail off and error mail on, whereas a null
            // mapping or conflict resolution throws through CheckForNull.
            var notificationSettings = Convert(backendModel.NotificationSettingsDefinition);

            return new Api.Client.ConnectionModel(backendModel.Name, backendModel.MaximumConsecutiveErrors, direction, schedule, leftEntity, rightEntity, mapping, conflictResolution, notificationSettings, null);
        }

        /// <summary>
        /// An invalid definition keeps only its name and error, with every other slot null;
        /// ConvertInvalidConnection reverses this and requires both.
        /// </summary>
        public static Api.Client.ConnectionModel Convert(this Data.Synchronization.Common.IInvalidConnectionDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            var error = CreateError(backendModel.Error);

            return new Api.Client.ConnectionModel(backendModel.Name, null, null, null, null, null, null, null, null, error);
        }

        /// <summary>
        /// Encodes backend flags as string lists for the API model. When a replication key is set,
        /// it replaces the primary key and GenerateId is set, so the API sees a single key field
        /// plus a flag.
        /// </summary>
        public static Api.Client.DataEntityModel Convert(this Data.Synchronization.Common.IDataEntityDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            var primaryKey = backendModel.PrimaryKey;
            var replicationKey = backendModel.ReplicationKey;
            var generateId = false;
            // Example: PrimaryKey ["Id","Region"] with no replication key gives "Id;Region" and
            // generateId false. ReplicationKey "RowGuid" gives primaryKey "RowGuid" and generateId
            // true, and replicationKey is still sent separately.
            if (!string.IsNullOrEmpty(backendModel.ReplicationKey))
            {
                primaryKey = new[] { backendModel.ReplicationKey };
                generateId = true;
            }

            // Operations start complete and then lose entries. Each of "insert", "delete" and
            // "update" found in DisabledOperations (lowercase, exact match) removes one, and
            // WriteOnly removes Read. Example: DisabledOperations ["delete"] with WriteOnly false
            // leaves Read, Insert and Update.
            var operations = new List<string> { Api.Client.OperationModel.Read.ToString(), Api.Client.OperationModel.Delete.ToString(), Api.Client.OperationModel.Insert.ToString(), Api.Client.OperationModel.Update.ToString() };

            if (backendModel.DisabledOperations.Contains("insert"))
            {
                operations.Remove(Api.Client.OperationModel.Insert.ToString());
            }

            if (backendModel.DisabledOperations.Contains("delete"))
            {
                operations.Remove(Api.Client.OperationModel.Delete.ToString());
            }

            if (backendModel.DisabledOperations.Contains("update"))
            {
                operations.Remove(Api.Client.OperationModel.Update.ToString());
            }

            if (backendModel.WriteOnly)
            {
                operations.Remove(Api.Client.OperationModel.Read.ToString());
            }

            // Names which settings are stored encrypted, using SettingKeyModel names;
            // Convert(DataEntityModel) tests for the same four names.
            var encryptions = new List<string>();

            if (backendModel.IsConnectionStringEncrypted)
            {
                encryptions.Add(Api.Client.SettingKeyModel.ConnectionString.ToString());
            }

            if (backendModel.IsSelectStatementEncrypted)
            {
                encryptions.Add(Api.Client.SettingKeyModel.SelectStatement.ToString());
            }

            if (backendModel.IsPrimaryKeyEncrypted)
            {
                encryptions.Add(Api.Client.SettingKeyModel.PrimaryKey.ToString());
            }

            if (backendModel.IsReplicationKeyEncrypted)
            {
                encryptions.Add(Api.Client.SettingKeyModel.ReplicationKey.ToString());
            }

            return new Api.Client.DataEntityModel(backendModel.Name, backendModel.ProviderInvariantName, backendModel.ConnectionString, backendModel.SelectStatement, string.Join(";", primaryKey), replicationKey, generateId, operations, encryptions, backendModel.DynamicColumns.Select(Convert), backendModel.DeletionProtectionThreshold);
        }

        public static Api.Client.DynamicColumnModel Convert(this Data.Synchronization.Common.IDynamicColumnDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            return new Api.Client.DynamicColumnModel(backendModel.Name, backendModel.Expression);
        }

        /// <summary>
        /// Severity crosses by enum member name, ignoring case. A backend severity with no
        /// ErrorSeverityModel member that TryParse can match throws through
        /// ErrorHandling.CreateException.
        /// </summary>
        public static Api.Client.DynamicColumnValidationModel Convert(this Data.Synchronization.Common.IDynamicColumnValidation backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            Api.Client.ErrorSeverityModel targetSeverity;
            var severity = backendModel.Severity.ToString();
            if (!Enum.TryParse(severity, ignoreCase: true, out targetSeverity))
            {
                throw ErrorHandling.CreateException($"Could not parse ErrorSeverity '{severity}'.");
            }

            return new Api.Client.DynamicColumnValidationModel(targetSeverity, backendModel.Line, backendModel.Character, backendModel.Message);
        }

        /// <summary>
        /// Only Progress and a running flag come back, so the exact stage is lost. A running
        /// connection is reported as Preparing, and anything else, including IsRunning null, as
        /// None. Left and right statuses are not restored.
        /// </summary>
        public static Data.Synchronization.Common.IExecutionInformation Convert(this Api.Client.ConnectionStatusModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var isRunning = apiModel.IsRunning.GetValueOrDefault();
            return new Data.Synchronization.Common.ExecutionInformation(apiModel.Progress, isRunning ? Data.Synchronization.Common.ExecutionStage.Preparing : Data.Synchronization.Common.ExecutionStage.None);
        }

        /// <summary>
        /// Never returns null: a null API model gives an empty GlobalSettings. Only
        /// NotificationEmailAddress is carried.
        /// </summary>
        public static Data.Synchronization.Common.IGlobalSettings Convert(this Api.Client.GlobalSettingsModel apiModel)
        {
            var result = apiModel != null ? new Data.Synchronization.Common.GlobalSettings { NotificationEmailAddress = apiModel.NotificationEmailAddress } : new Data.Synchronization.Common.GlobalSettings();

            return result;
        }

        /// <summary>
        /// Never returns null either; a null backend model gives an empty GlobalSettingsModel.
        /// </summary>
        public static Api.Client.GlobalSettingsModel Convert(this Data.Synchronization.Common.IGlobalSettings backendModel)
        {
            var result = backendModel != null ? new Api.Client.GlobalSettingsModel { NotificationEmailAddress = backendModel.NotificationEmailAddress } : new Api.Client.GlobalSettingsModel();

            return result;
        }

        /// <summary>
        /// Inverse of Convert(IProviderDefinition): each flag is rebuilt from whether its
        /// capability name is in the list, so the names must match exactly, and a missing Read
        /// makes the provider write-only. Documentation must be non-null because its members are
        /// read directly; a null IsExplicitlyDocumented becomes false.
        /// </summary>
        public static Data.Synchronization.Common.IProviderDefinition Convert(this Api.Client.DataProviderModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var capabilities = apiModel.Capabillities.ToList();
            return new Data.Synchronization.Common.ProviderDefinition(apiModel.Id, apiModel.Description, capabilities.Contains(Api.Client.CapabilityModel.SelectStatement.ToString()), !capabilities.Contains(Api.Client.CapabilityModel.Read.ToString()), apiModel.EnterpriseOnly, capabilities.Contains(Api.Client.CapabilityModel.KeepBoth.ToString()), capabilities.Contains(Api.Client.CapabilityModel.JsonSchema.ToString()), apiModel.Documentation.IsExplicitlyDocumented.GetValueOrDefault(), apiModel.Documentation.FaqLink, apiModel.Documentation.HelpLink, apiModel.Tags);
        }

        /// <summary>
        /// Builds the definition from the name and the two required entities, then overlays only
        /// the values that are present. Absent schedule fields and a missing error limit keep
        /// whatever ConnectionDefinition sets. The Schedule object itself must be non-null.
        /// </summary>
        public static Data.Synchronization.Common.IConnectionDefinition Convert(this Api.Client.ConnectionModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel.Schedule);

            var leftEntity = Convert(apiModel.LeftEntity);
            var rightEntity = Convert(apiModel.RightEntity);
            var model = new Data.Synchronization.Common.ConnectionDefinition(apiModel.Name, leftEntity, rightEntity);

            // A null Direction leaves entity types as the entity conversions and constructor set
            // them. Otherwise both sides are set from the one string, so they stay consistent; for
            // example, "RightToLeft" makes left Destination and right Source.
            if (apiModel.Direction != null)
            {
                model.DataEntityDefinitions[0].Type = GetLeftEntityDirection(apiModel.Direction);
                model.DataEntityDefinitions[1].Type = GetRightEntityDirection(apiModel.Direction);
            }

            if (apiModel.Schedule.Start.HasValue)
            {
                model.FirstRun = apiModel.Schedule.Start.Value;
            }

            if (apiModel.Schedule.Interval.HasValue)
            {
                model.Interval = apiModel.Schedule.Interval.Value;
            }

            if (apiModel.Schedule.Enabled.HasValue)
            {
                model.IsEnabled = apiModel.Schedule.Enabled.Value;
            }

            if (apiModel.ConsecutiveErrors.HasValue)
            {
                model.MaximumConsecutiveErrors = apiModel.ConsecutiveErrors.Value;
            }

            // Conflict resolution must be converted before the mapping because each mapping entry
            // is added with it. The mapping also reads the entity names from the constructed
            // model, so the entities must already be in place.
            model.ConflictResolution = Convert(apiModel.ConflictResolution);
            model.MappingDefinition = Convert(apiModel.Mapping, model.DataEntityDefinitions[0].Name, model.DataEntityDefinitions[1].Name, model.ConflictResolution);
            model.NotificationSettingsDefinition = Convert(apiModel.NotificationSettings);

            return model;
        }

        /// <summary>
        /// Parses Name into ConflictResolutionMode ignoring case, e.g. "keepboth" gives KeepBoth.
        /// An unknown name throws via ErrorHandling.CreateException, and a null model throws too,
        /// so every converted connection needs a conflict resolution.
        /// </summary>
        private static Data.Synchronization.Common.IConflictResolutionDefinition Convert(Api.Client.ConflictResolutionModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            Data.Synchronization.Common.ConflictResolutionMode conflictResolutionMode;

            if (!Enum.TryParse(apiModel.Name, ignoreCase: true, result: out conflictResolutionMode))
            {
                throw ErrorHandling.CreateException($"Could not parse conflict resolution mode '{apiModel.Name}'.");
            }

            return new Data.Synchronization.Common.ConflictResolutionDescription(conflictResolutionMode)
            {
                FocusedEntity = apiModel.Entity
            };
        }

        /// <summary>
        /// Null API settings give a NotificationSettingsDefinition with that class's own defaults;
        /// the opposite direction fills in false and true explicitly.
        /// </summary>
        private static Data.Synchronization.Common.INotificationSettingsDefinition Convert(Api.Client.NotificationSettingsModel apiModel)
        {
            var result = apiModel != null
                ? new Data.Synchronization.Common.NotificationSettingsDefinition { IncludeInDailyMail = apiModel.IncludeInDailyMail, IncludeInErrorMail = apiModel.IncludeInErrorMail }
                : new Data.Synchronization.Common.NotificationSettingsDefinition();

            return result;
        }

        /// <summary>
        /// Each API entry becomes one mapping between the named left and right entities, sharing
        /// the given conflict resolution. Entries must be non-null, and Auto null means
        /// auto-mapping off.
        /// </summary>
        private static Data.Synchronization.Common.IMappingDefinition Convert(Api.Client.MappingModel apiModel, string leftEntityName, string rightEntityName, Data.Synchronization.Common.IConflictResolutionDefinition conflictResolution)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var model = new Data.Synchronization.Common.MappingDefinition();
            foreach (var mapping in apiModel.Entries)
            {
                model.AddMapping(leftEntityName, mapping.Left, rightEntityName, mapping.Right, conflictResolution);
            }

            model.IsAutoMappingEnabled = apiModel.Auto.GetValueOrDefault();

            return model;
        }

        public static Data.Synchronization.Common.IDataEntityDefinition Convert(this Api.Client.DataEntityModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            // PrimaryKey starts as an empty array and is filled from the API's single key string
            // according to GenerateId.
            var result = new Data.Synchronization.Common.DataEntityDefinition { Name = apiModel.Name, ProviderInvariantName = apiModel.ProviderInvariantName, ConnectionString = apiModel.ConnectionString, SelectStatement = apiModel.SelectStatement, PrimaryKey = Array.Empty<string>() };

            // With GenerateId false or null, the string is split on ';' and empty parts are
            // dropped, e.g. "Id;;Region;" gives ["Id","Region"]. With GenerateId true, the whole
            // string becomes ReplicationKey and PrimaryKey stays empty, undoing the replacement
            // made in Convert(IDataEntityDefinition).
            if (!apiModel.GenerateId.HasValue || !apiModel.GenerateId.Value)
            {
                result.PrimaryKey = apiModel.PrimaryKey.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                result.ReplicationKey = apiModel.PrimaryKey;
            }

            // A missing list leaves DisabledOperations and WriteOnly as the new definition has
            // them. A present list disables each write operation whose name is absent; for
            // example, ["Read","Update"] disables delete and insert and leaves WriteOnly false.
            if (apiModel.Operations != null)
            {
                var disabledOperations = new List<string>();

                if (!apiModel.Operations.Contains(Api.Client.OperationModel.Delete.ToString()))
                {
                    disabledOperations.Add("delete");
                }

                if (!apiModel.Operations.Contains(Api.Client.OperationModel.Insert.ToString()))
                {
                    disabledOperations.Add("insert");
                }

                if (!apiModel.Operations.Contains(Api.Client.OperationModel.Update.ToString()))
                {
                    disabledOperations.Add("update");
                }

                result.DisabledOperations = disabledOperations.ToArray();
                result.WriteOnly = !apiModel.Operations.Contains(Api.Client.OperationModel.Read.ToString());
            }

            // A null list leaves all four flags at their defaults. Otherwise each flag is set by
            // exact name membership, so an empty list clears all four.
            if (apiModel.Encryptions != null)
            {
                result.IsConnectionStringEncrypted = apiModel.Encryptions.Contains(Api.Client.SettingKeyModel.ConnectionString.ToString());
                result.IsSelectStatementEncrypted = apiModel.Encryptions.Contains(Api.Client.SettingKeyModel.SelectStatement.ToString());
                result.IsPrimaryKeyEncrypted = apiModel.Encryptions.Contains(Api.Client.SettingKeyModel.PrimaryKey.ToString());
                result.IsReplicationKeyEncrypted = apiModel.Encryptions.Contains(Api.Client.SettingKeyModel.ReplicationKey.ToString());
            }

            if (apiModel.DynamicColumns != null)
            {
                // Dynamic columns are replaced only when the API sends a list. The deletion
                // protection threshold below is copied in every case.
                result.DynamicColumns = apiModel.DynamicColumns.Select(Convert).ToArray();
            }
            result.DeletionProtectionThreshold = apiModel.DeletionProtectionThreshold;

            return result;
        }

        /// <summary>
        /// A null status stays null instead of throwing; item and operation counts pass through
        /// unchanged.
        /// </summary>
        private static Api.Client.EntityStatusModel Convert(Data.Synchronization.Common.IEntityStatus status)
        {
            if (status == null)
            {
                return null;
            }

            return new Api.Client.EntityStatusModel(status.ItemsRead, status.Inserts, status.Updates, status.Deletes, status.ElementsProcessed);
        }
        private static Data.Synchronization.Common.IDynamicColumnDefinition Convert(Api.Client.DynamicColumnModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            return new Data.Synchronization.Common.DynamicColumnDefinition(apiModel.Name, apiModel.Expression);
        }

        /// <summary>
        /// Recurses through InnerError to rebuild the whole chain, mirroring CreateError.
        /// </summary>
        private static Data.Synchronization.Common.Error Convert(Api.Client.ErrorModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var innerError = apiModel.InnerError != null ? Convert(apiModel.InnerError) : null;
            return new Data.Synchronization.Common.Error(apiModel.Type, apiModel.Message, apiModel.Stack, innerError);
        }

        /// <summary>
        /// The API model carries no entity names, so the caller supplies them. Each present summary
        /// becomes a statistics entry under that name, matching how the backend-to-API Convert
        /// picked them out. The result counts as aborted if the API flag is true or any entity
        /// statistics reports IsAborted.
        /// </summary>
        public static Data.Synchronization.Common.ISynchronizationResult Convert(this Api.Client.SynchronizationResultModel apiModel, string leftDataEntityName, string rightDataEntityName)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var abortingError = apiModel.AbortingError != null ? Convert(apiModel.AbortingError) : null;

            var entityStat = new List<Data.Synchronization.Common.IEntityStatistics>();

            if (apiModel.LeftEntitySummary != null)
            {
                entityStat.Add(Convert(apiModel.LeftEntitySummary, leftDataEntityName));
            }

            if (apiModel.RightEntitySummary != null)
            {
                entityStat.Add(Convert(apiModel.RightEntitySummary, rightDataEntityName));
            }

            var synchronizationDetails = Convert(apiModel.SynchronizationDetails);

            var skipped = Convert(apiModel.Skipped);

            var synchronizationStatistics = new Data.Synchronization.Common.SynchronizationStatistics(apiModel.Start, apiModel.End, abortingError, apiModel.SuccessfulCount, skipped, apiModel.ErrorCount, apiModel.WarningCount, apiModel.UnchangedCount, entityStat, apiModel.IsAborted.GetValueOrDefault() || entityStat.Any(x => x.IsAborted), apiModel.ProductVersion);

            return new Data.Synchronization.Common.SynchronizationResult(synchronizationStatistics, synchronizationDetails);
        }

        /// <summary>
        /// Null details map to the shared None instance. Each row error keeps its key and side but
        /// only its message, wrapped in SimpleError, so type and stack are not carried.
        /// SynchronizationRowErrors and each row's Error must be non-null.
        /// </summary>
        private static Data.Synchronization.Common.SynchronizationDetails Convert(Api.Client.SynchronizationDetailsModel apiSynchronizationDetails)
        {
            if (apiSynchronizationDetails == null)
            {
                return Data.Synchronization.Common.SynchronizationDetails.None;
            }

            return new Data.Synchronization.Common.SynchronizationDetails
            {
                SynchronizationRowErrors = apiSynchronizationDetails
                    .SynchronizationRowErrors
                    .Select(x => new Data.Synchronization.Common.SynchronizationRowError
                    {
                        Key = x.Key,
                        Side = x.Side,
                        Error = new Data.Synchronization.Common.SimpleError(x.Error.Message)
                    })
                    .ToArray()
            };
        }

        /// <summary>
        /// The None instance maps to null, matching the opposite direction. Any other instance is
        /// copied row by row into the model's list, again keeping only each error's message.
        /// </summary>
        private static Api.Client.SynchronizationDetailsModel Convert(Data.Synchronization.Common.ISynchronizationDetails synchronizationDetails)
        {
            if (synchronizationDetails == Data.Synchronization.Common.SynchronizationDetails.None)
            {
                return null;
            }

            var synchronizationDetailsModel = new Api.Client.SynchronizationDetailsModel();
            foreach (var error in synchronizationDetails.SynchronizationRowErrors)
            {
                synchronizationDetailsModel.SynchronizationRowErrors.Add(new Api.Client.SynchronizationRowErrorModel
                {
                    Key = error.Key,
                    Side = error.Side,
                    Error = new Api.Client.SimpleErrorModel(error.Error.Message)
                });
            }

            return synchronizationDetailsModel;
        }

        /// <summary>
        /// The entity name comes from the caller, and the final constructor argument is always
        /// false here.
        /// </summary>
        private static Data.Synchronization.Common.IEntityStatistics Convert(Api.Client.EntitySummaryModel apiModel, string entityName)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var abortingError = apiModel.AbortingError != null ? Convert(apiModel.AbortingError) : null;

            return new Data.Synchronization.Common.EntityStatistics(entityName, apiModel.Inserted, apiModel.Updated, apiModel.Deleted, abortingError, apiModel.Errors.Select(Convert), apiModel.DeletionProtectionThresholdExceeded, false);
        }

        private static Data.Synchronization.Common.IRecordError Convert(Api.Client.RecordErrorModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            // A null API error stays null in the record error instead of throwing.
            var error = apiModel.Error != null ? Convert(apiModel.Error) : null;
            return new Data.Synchronization.Common.RecordError(apiModel.RecordKey, error);
        }

        /// <summary>
        /// Level and timestamp are both required and are checked before any parsing.
        /// </summary>
        public static Data.Synchronization.Common.LogEntry Convert(this Api.Client.LogEntryContractModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);
            if (!apiModel.LogLevel.HasValue)
            {
                throw ErrorHandling.CreateException("Could not convert LogEntryContract due to missing log level.");
            }

            if (!apiModel.TimeStamp.HasValue)
            {
                throw ErrorHandling.CreateException("Could not convert LogEntryContract due to missing timestamp.");
            }

            // The level is mapped by member name with case-sensitive Enum.Parse, which throws
            // ArgumentException if LoggingLevel has no member of that name.
            var targetLevel = (LoggingLevel)Enum.Parse(typeof(LoggingLevel), apiModel.LogLevel.Value.ToString());

            return new Data.Synchronization.Common.LogEntry(targetLevel, apiModel.TimeStamp.Value, apiModel.Message, null);
        }

        /// <summary>
        /// Appends one new row per record, then copies the extended properties. Each record key
        /// must name an existing column, because Columns[name] returns null otherwise and DataType
        /// is then read from it. Columns absent from a record keep the new row's defaults.
        /// </summary>
        public static void Fill(this Api.Client.DataTableModel sourceRecords, DataTable dataTable)
        {
            ErrorHandling.CheckForNull("apiModel", sourceRecords);

            foreach (var sourceRecord in sourceRecords.Records)
            {
                var row = dataTable.NewRow();

                foreach (var sourceRecordKeyValue in sourceRecord)
                {
                    var targetColumn = dataTable.Columns[sourceRecordKeyValue.Key];
                    var targetType = targetColumn.DataType;
                    var isNullable = targetColumn.AllowDBNull;
                    row[sourceRecordKeyValue.Key] = Parse(sourceRecordKeyValue.Value, targetType, isNullable);
                }

                // The row is added only after all its values are set, so the table never holds a
                // half-filled row from this loop.
                dataTable.Rows.Add(row);
            }

            foreach (var extendedProperty in sourceRecords.ExtendedProperties)
            {
                // ExtendedProperties is a Hashtable, so adding a key it already holds throws
                // ArgumentException; filling the same table twice with the same properties stops
                // here.
                dataTable.ExtendedProperties.Add(extendedProperty.Key, extendedProperty.Value);
            }
        }

        /// <summary>
        /// A null or empty string becomes DBNull only for columns that allow it. For a non-nullable
        /// column, e.g. an int column, "" goes to ExtendedConvert.Convert unchanged and the outcome
        /// depends on that converter.
        /// </summary>
        private static object Parse(string stringValue, Type targetType, bool isNullable)
        {
            if (string.IsNullOrEmpty(stringValue) && isNullable)
            {
                return DBNull.Value;
            }

            return ExtendedConvert.Convert(stringValue, targetType);
        }

        /// <summary>
        /// A null severity stays null. Otherwise it is parsed by name ignoring case, and Enum.Parse
        /// throws ArgumentException if no Severity member matches; line, character and message are
        /// copied unchanged.
        /// </summary>
        public static Data.Synchronization.Common.IDynamicColumnValidation Convert(this Api.Client.DynamicColumnValidationModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            Data.Synchronization.Common.Severity? severity = null;
            if (apiModel.Severity.HasValue)
            {
                severity = (Data.Synchronization.Common.Severity)Enum.Parse(typeof(Data.Synchronization.Common.Severity), apiModel.Severity.Value.ToString(), true);
            }

            return new Data.Synchronization.Common.DynamicColumnValidation(severity, apiModel.Line, apiModel.Character, apiModel.Message);
        }

        /// <summary>
        /// Reverse of Convert(IInvalidConnectionDefinition): requires the model, its Error and a
        /// non-empty name, and ignores every other connection field.
        /// </summary>
        public static Data.Synchronization.Common.IInvalidConnectionDefinition ConvertInvalidConnection(Api.Client.ConnectionModel apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);
            ErrorHandling.CheckForNull("apiModel.Error", apiModel.Error);

            if (string.IsNullOrEmpty(apiModel.Name))
            {
                throw ErrorHandling.CreateException("Could not convert InvalidConnectionDefinition due to missing name.");
            }

            return new Data.Synchronization.Common.InvalidConnection(apiModel.Name, Convert(apiModel.Error));
        }
    }
}
