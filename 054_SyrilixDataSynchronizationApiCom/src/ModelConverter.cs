/*
 * Converts in both directions between the API's serializable models and the synchronization
 * backend's definition interfaces, plus ADO.NET DataTables. Backend-to-API overloads flatten flags
 * into string tokens (capabilities, operations, encryptions) and primary keys into a ';'-joined
 * string, and API-to-backend overloads decode the same tokens. Nested objects are converted by
 * recursion through the Convert overloads, which the compiler picks by parameter type. Connection
 * conversion relies on the entity definitions sitting at index 0 (left) and index 1 (right). Fill
 * and Parse carry table data back, parsing string cells into the DataTable's column types.
 */
using Syrilix.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Data.Synchronization.Api.Common.Models;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Api.Common
{
    public static class ModelConverter
    {
        /// <summary>
        /// The mode enum travels as its name. The reverse overload parses that name back into
        /// ConflictResolutionMode.
        /// </summary>
        private static ConflictResolution Convert(
            IConflictResolutionDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);
            return new ConflictResolution(
                backendModel.Mode.ToString(),
                backendModel.FocusedEntity);
        }

        public static ConnectionStatus Convert(
            IExecutionInformation backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);
            return new ConnectionStatus(
                backendModel.IsRunning,
                backendModel.SynchronizationProgressOverview);
        }

        /// <summary>
        /// Provider flags are encoded as capability tokens, and Convert(DataProvider) decodes them
        /// with Contains. For example, a provider that supports select statements, is not
        /// write-only, lacks KeepBoth and auto-increment, and has no JsonSchema metadata yields
        /// ["SelectStatement", "Read"].
        /// </summary>
        public static DataProvider Convert(
            IProviderDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);
            var capabillities = new List<string>();
            if (backendModel.IsSelectStatementSupported)
                capabillities.Add("SelectStatement");
            // "Read" is the inverse of IsWriteOnlyEntity. On the way back, a missing "Read" token
            // means the entity is write-only.
            if (!backendModel.IsWriteOnlyEntity)
                capabillities.Add("Read");
            if (backendModel.SupportsConflictResolution(
                ConflictResolutionMode.KeepBoth))
                capabillities.Add(ConflictResolutionMode.KeepBoth.ToString());
            if (backendModel.IsAutoIncrementSupported)
                capabillities.Add("AutoIncrement");

            // Only the "JsonSchema" entry of the extended metadata is surfaced as a capability.
            if (backendModel.ProvidedExtendedMetadata.Contains("JsonSchema"))
                capabillities.Add("JsonSchema");

            var documentation = new DataProviderDocumentation(
                backendModel.IsExplicitlyDocumented,
                backendModel.FaqLink,
                backendModel.HelpLink);

            var apiModel = new DataProvider(
                backendModel.InvariantName,
                backendModel.Description,
                capabillities,
                documentation);

            return apiModel;
        }

        public static DataTable Convert(
            global::System.Data.DataTable backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            // Select is deferred, so each row is converted only when the records sequence is
            // enumerated.
            var records = backendModel.Rows.Cast<System.Data.DataRow>().Select(Convert);
            return new DataTable(records);
        }

        /// <summary>
        /// Every column of the row's table becomes one name/value entry, and the value is converted
        /// to string with ExtendedConvert. This overload does no null check of its own and is
        /// reached only through the table converter.
        /// </summary>
        private static Record Convert(
            global::System.Data.DataRow backendModel)
        {
            var record = new Record();
            foreach (System.Data.DataColumn item
                in backendModel.Table.Columns)
            {
                record.Add(new
                    KeyValuePair(item.ColumnName, ExtendedConvert.Convert<string>(
                    backendModel[item.ColumnName])));
            }
            return record;
        }

        private static EntitySummary Convert(
            global::Syrilix.Data.Synchronization.Common.IEntityStatistics backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);
            // The aborting exception is wrapped only when present. Record errors are mapped lazily
            // through the IRecordError overload.
            var abortingError = backendModel.AbortingError == null
                ? null
                : new Error(backendModel.AbortingError);

            return new EntitySummary(
                backendModel.RecordsAdded,
                backendModel.RecordsChanged,
                backendModel.RecordsDeleted,
                backendModel.Errors.Select(Convert),
                abortingError);
        }

        public static Error Convert(Exception ex)
        {
            ErrorHandling.CheckForNull(nameof(ex), ex);
            return new Error(ex);
        }

        private static Mapping Convert(
            IMappingDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);
            return new Mapping(
                backendModel.IsAutoMappingEnabled,
                backendModel.Mappings.Select(Convert));
        }

        private static MappingEntry Convert(
            IMappingEntry backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);
            return new MappingEntry(
                backendModel.LeftFieldName,
                backendModel.RightFieldName);
        }

        private static RecordError Convert(
            global::Syrilix.Data.Synchronization.Common.IRecordError backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            return new RecordError(
                backendModel.RecordKey,
                new Error(backendModel.Error));
        }

        private static Schedule ConvertSchedule(IConnectionDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);
            return new Schedule(
                backendModel.IsEnabled,
                backendModel.Interval,
                backendModel.FirstRun);
        }

        /// <summary>
        /// Per-entity statistics are matched by entity name. The Any guard leaves a summary null
        /// when no entry has that name, while Single still throws if two entries share it. If
        /// EntityStatistics is null, both summaries stay null. If leftEntityName equals
        /// rightEntityName, both sides receive the same statistics.
        /// </summary>
        public static SynchronizationSummary Convert(
            global::Syrilix.Data.Synchronization.Common.ISynchronizationStatistics backendModel,
            string leftEntityName,
            string rightEntityName)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);
            EntitySummary leftEntity = null;
            EntitySummary rightEntity = null;
            if (backendModel.EntityStatistics != null)
            {
                if (backendModel.EntityStatistics.Any(x => x.EntityName == leftEntityName))
                    leftEntity = Convert(
                        backendModel.EntityStatistics
                        .Single(x => x.EntityName == leftEntityName));
                if (backendModel.EntityStatistics.Any(x => x.EntityName == rightEntityName))
                    rightEntity = Convert(
                        backendModel.EntityStatistics
                        .Single(x => x.EntityName == rightEntityName));
            }

            var abortingError = backendModel.AbortingError == null
                ? null
                : new Error(backendModel.AbortingError);
            return new SynchronizationSummary(
                backendModel.StartTime,
                backendModel.EndTime,
                abortingError,
                backendModel.SuccessfulCount,
                backendModel.SkippedCount,
                backendModel.SkippedDueToErrorCount,
                backendModel.WarningCount,
                backendModel.UnchangedCount,
                leftEntity,
                rightEntity);
        }

        /// <summary>
        /// Requires at least two entity definitions, left at index 0 and right at index 1. The
        /// direction string is derived from the left entity's Type alone. Error is passed as null
        /// because this is a valid definition.
        /// </summary>
        public static Connection Convert(
            IConnectionDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            string direction = ModelUtility.GetConnectionDirectionFromLeftEntity(backendModel.DataEntityDefinitions[0].Type);

            Schedule schedule = ConvertSchedule(backendModel);
            var leftEntity = Convert(backendModel.DataEntityDefinitions[0]);
            var rightEntity = Convert(backendModel.DataEntityDefinitions[1]);
            var mapping = Convert(backendModel.MappingDefinition);
            // ConflictResolution and MappingDefinition must be non-null, because their converters
            // reject null.
            var conflictResolution = Convert(backendModel.ConflictResolution);

            return new Connection(
                backendModel.Name,
                backendModel.MaximumConsecutiveErrors,
                backendModel.InitialOverwrite,
                direction,
                schedule,
                leftEntity,
                rightEntity,
                mapping,
                conflictResolution,
                null);
        }

        /// <summary>
        /// An invalid definition carries only its name and error, so every other Connection member
        /// is null.
        /// </summary>
        public static Connection Convert(
            IInvalidConnectionDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            var error = new Error(backendModel.Error);
            return new Connection(backendModel.Name, null, null, null, null, null, null, null, null, error);
        }

        /// <summary>
        /// A non-empty ReplicationKey replaces the primary keys and sets generateIds. For example,
        /// PrimaryKey ["Id", "Region"] with no replication key becomes "Id;Region" with generateIds
        /// false, while a ReplicationKey of "RowId" becomes "RowId" with generateIds true.
        /// </summary>
        public static DataEntity Convert(
            IDataEntityDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            string[] primaryKeys = backendModel.PrimaryKey;
            string replicationKey = backendModel.ReplicationKey;
            bool generateIds = false;
            if (!string.IsNullOrEmpty(backendModel.ReplicationKey))
            {
                primaryKeys = new[] { backendModel.ReplicationKey };
                generateIds = true;
            }

            // All four operations start enabled, and each lower-case disabled name removes its
            // capitalized token. For example, DisabledOperations ["delete"] with WriteOnly false
            // leaves Read, Insert and Update.
            var operations = new List<string> { "Read", "Delete", "Insert", "Update" };
            if (backendModel.DisabledOperations.Contains("insert"))
                operations.Remove("Insert");
            if (backendModel.DisabledOperations.Contains("delete"))
                operations.Remove("Delete");
            if (backendModel.DisabledOperations.Contains("update"))
                operations.Remove("Update");
            if (backendModel.WriteOnly)
                operations.Remove("Read");

            // Encryption tokens are the names of DataEntity properties, taken via nameof. The
            // reverse converter uses the same nameof calls, so renaming one of these properties
            // changes the token on both sides.
            var encryptions = new List<string>();
            if (backendModel.IsConnectionStringEncrypted)
                encryptions.Add(nameof(DataEntity.ConnectionString));
            if (backendModel.IsSelectStatementEncrypted)
                encryptions.Add(nameof(DataEntity.SelectStatement));
            if (backendModel.IsPrimaryKeyEncrypted)
                encryptions.Add(nameof(DataEntity.PrimaryKey));
            if (backendModel.IsReplicationKeyEncrypted)
                encryptions.Add(nameof(DataEntity.ReplicationKey));

            return new DataEntity(
                backendModel.Name,
                backendModel.ProviderInvariantName,
                backendModel.ConnectionString,
                backendModel.SelectStatement,
                string.Join(";", primaryKeys),
                replicationKey,
                generateIds,
                operations,
                encryptions,
                backendModel.DynamicColumns.Select(Convert));
        }

        public static DynamicColumn Convert(
            IDynamicColumnDefinition backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            return new DynamicColumn(backendModel.Name,
                backendModel.Expression);
        }

        /// <summary>
        /// Severity crosses between the two enums by its name.
        /// </summary>
        public static DynamicColumnValidation Convert(
            IDynamicColumnValidation backendModel)
        {
            ErrorHandling.CheckForNull(nameof(backendModel), backendModel);

            ErrorSeverity severity;
            string severityValue = backendModel.Severity.ToString();
            if (!severityValue.TryParse(
                true, out severity))
                ErrorHandling.CreateException(
                    $"Could not parse ErrorSeverity '{severityValue}'.");

            return new DynamicColumnValidation(severity,
                backendModel.Line,
                backendModel.Character,
                backendModel.Message);
        }

        /// <summary>
        /// A missing IsRunning is treated as not running.
        /// </summary>
        public static IExecutionInformation Convert(
            ConnectionStatus apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            return new ExecutionInformation(
                apiModel.IsRunning ?? false,
                apiModel.Progress);
        }

        /// <summary>
        /// Decoding mirrors the capability tokens from the backend-to-API overload. Capabillities
        /// and Documentation are dereferenced without a check, so both must be present.
        /// </summary>
        public static IProviderDefinition Convert(
            DataProvider apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var capabillities = apiModel.Capabillities.ToList();
            return new ProviderDefinition(
                apiModel.Id,
                apiModel.Description,
                capabillities.Contains("SelectStatement"),
                capabillities.Contains("AutoIncrement"),
                !capabillities.Contains("Read"),
                capabillities.Contains(
                    ConflictResolutionMode.KeepBoth.ToString()),
                capabillities.Contains("JsonSchema"),
                apiModel.Documentation.IsExplicitlyDocumented ?? false,
                apiModel.Documentation.FaqLink,
                apiModel.Documentation.HelpLink);
        }

        /// <summary>
        /// Schedule is required and is null-checked explicitly; a missing Schedule is reported
        /// under the name apiModel. The entities are converted first so the definition can be
        /// constructed. After that, direction, schedule fields and the error limit overwrite the
        /// constructor's values only when supplied.
        /// </summary>
        public static IConnectionDefinition Convert(
            Connection apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel.Schedule);

            var leftEntity = Convert(apiModel.LeftEntity);
            var rightEntity = Convert(apiModel.RightEntity);

            var backendModel = new ConnectionDefinition(
                                apiModel.Name,
                                leftEntity,
                                rightEntity);

            // Without a Direction, the entity Types keep whatever the entity converter and the
            // constructor produced.
            if (apiModel.Direction != null)
            {
                backendModel.DataEntityDefinitions[0].Type = ModelUtility.GetLeftEntityDirection(apiModel.Direction);
                backendModel.DataEntityDefinitions[1].Type = ModelUtility.GetRightEntityDirection(apiModel.Direction);
            }

            if (apiModel.Schedule.Start != null)
                backendModel.FirstRun = apiModel.Schedule.Start.Value;
            if (apiModel.Schedule.Interval != null)
                backendModel.Interval = apiModel.Schedule.Interval.Value;
            if (apiModel.Schedule.Enabled != null)
                backendModel.IsEnabled = apiModel.Schedule.Enabled.Value;
            if (apiModel.ConsecutiveErrors != null)
                backendModel.MaximumConsecutiveErrors = apiModel.ConsecutiveErrors.Value;

            // Conflict resolution must be assigned before the mapping, because the mapping
            // converter hands it to every mapping entry it adds.
            backendModel.ConflictResolution = Convert(apiModel.ConflictResolution);
            backendModel.MappingDefinition = Convert(apiModel.Mapping,
                backendModel.DataEntityDefinitions[0].Name,
                backendModel.DataEntityDefinitions[1].Name,
                backendModel.ConflictResolution);

            return backendModel;
        }

        /// <summary>
        /// Name must parse into a ConflictResolutionMode, otherwise an exception is thrown. Entity
        /// becomes the focused entity.
        /// </summary>
        private static IConflictResolutionDefinition Convert(
            ConflictResolution apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            ConflictResolutionMode mode;

            if (!apiModel.Name.TryParse(true, out mode))
            {
                throw ErrorHandling.CreateException(
                    $"Could not parse conflict resolution mode '{apiModel.Name}'.");
            }

            return new ConflictResolutionDescription(mode)
            {
                FocusedEntity = apiModel.Entity,
            };
        }

        /// <summary>
        /// Each API entry is added as a left/right field pair, tagged with both entity names and
        /// the shared conflict resolution. Entries must not be null, and a missing Auto flag means
        /// auto-mapping is off.
        /// </summary>
        private static IMappingDefinition Convert(
            Mapping apiModel,
            string leftEntityName,
            string rightEntityName,
            IConflictResolutionDefinition conflictResolution)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);
            var backendModel = new global::Syrilix.Data.Synchronization.Common.MappingDefinition();
            foreach (var entry in apiModel.Entries)
            {
                backendModel.AddMapping(
                    leftEntityName,
                    entry.Left,
                    rightEntityName,
                    entry.Right,
                    conflictResolution);
            }

            backendModel.IsAutoMappingEnabled = apiModel.Auto ?? false;

            return backendModel;
        }

        public static IDataEntityDefinition Convert(
            DataEntity apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            // PrimaryKey starts as an empty array, so it is never null when the generate-id branch
            // below assigns only ReplicationKey.
            var backendModel = new DataEntityDefinition
            {
                Name = apiModel.Name,
                ProviderInvariantName = apiModel.ProviderInvariantName,
                ConnectionString = apiModel.ConnectionString,
                SelectStatement = apiModel.SelectStatement,
                PrimaryKey = new string[0]
            };

            // For example, with no GenerateId, "Id;;Region" splits into ["Id", "Region"] because
            // empty parts are dropped. With GenerateId true, the whole string becomes the
            // ReplicationKey, which reverses the backend-to-API encoding. In both branches
            // PrimaryKey is dereferenced, so it must not be null.
            if (apiModel.GenerateId == null || !apiModel.GenerateId.Value)
            {
                backendModel.PrimaryKey = apiModel.PrimaryKey.Split(
                    new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                backendModel.ReplicationKey = apiModel.PrimaryKey;
            }

            // Without an Operations list, DisabledOperations and WriteOnly keep the definition's
            // defaults. With one, every missing capitalized token becomes a lower-case disabled
            // name.
            if (apiModel.Operations != null)
            {
                var disabledOperations = new List<string>();
                if (!apiModel.Operations.Contains("Delete"))
                    disabledOperations.Add("delete");
                if (!apiModel.Operations.Contains("Insert"))
                    disabledOperations.Add("insert");
                if (!apiModel.Operations.Contains("Update"))
                    disabledOperations.Add("update");

                backendModel.DisabledOperations = disabledOperations.ToArray();
                backendModel.WriteOnly = !apiModel.Operations.Contains("Read");
            }

            if (apiModel.Encryptions != null)
            {
                backendModel.IsConnectionStringEncrypted = apiModel.Encryptions.Contains(nameof(DataEntity.ConnectionString));
                backendModel.IsSelectStatementEncrypted = apiModel.Encryptions.Contains(nameof(DataEntity.SelectStatement));
                backendModel.IsPrimaryKeyEncrypted = apiModel.Encryptions.Contains(nameof(DataEntity.PrimaryKey));
                backendModel.IsReplicationKeyEncrypted = apiModel.Encryptions.Contains(nameof(DataEntity.ReplicationKey));
            }

            if (apiModel.DynamicColumns != null)
            {
                backendModel.DynamicColumns = apiModel.DynamicColumns.Select(Convert).ToArray();
            }

            return backendModel;
        }

        private static IDynamicColumnDefinition Convert(
            DynamicColumn apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var backendModel = new DynamicColumnDefinition(
                apiModel.Name, apiModel.Expression);

            return backendModel;
        }

        /// <summary>
        /// Inner errors are converted recursively, so the whole chain is rebuilt one level at a
        /// time.
        /// </summary>
        private static global::Syrilix.Common.Error Convert(Error apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            global::Syrilix.Common.Error innerError = null;
            if (apiModel.InnerError != null)
            {
                innerError = Convert(apiModel.InnerError);
            }

            var error = new global::Syrilix.Common.Error(
                apiModel.Type,
                apiModel.Message,
                apiModel.Stack,
                innerError);

            return error;
        }

        /// <summary>
        /// Entity summaries become statistics named with the caller-supplied entity names, and only
        /// present summaries are added, so the list holds zero to two entries. The backend-to-API
        /// overload finds statistics by these same names.
        /// </summary>
        public static global::Syrilix.Data.Synchronization.Common.ISynchronizationStatistics Convert(
            SynchronizationSummary apiModel,
            string leftDataEntityName,
            string rightDataEntityName)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var abortingError = apiModel.AbortingError == null ? null : Convert(apiModel.AbortingError);

            var entityStatistics = new List<global::Syrilix.Data.Synchronization.Common.IEntityStatistics>();
            if (apiModel.LeftEntitySummary != null)
                entityStatistics.Add(Convert(apiModel.LeftEntitySummary, leftDataEntityName));
            if (apiModel.RightEntitySummary != null)
                entityStatistics.Add(Convert(apiModel.RightEntitySummary, rightDataEntityName));

            return new SynchronizationStatistics(
                apiModel.Start,
                apiModel.End,
                abortingError,
                apiModel.SuccessfulCount,
                apiModel.SkippedCount,
                apiModel.ErrorCount,
                apiModel.WarningCount,
                apiModel.UnchangedCount,
                entityStatistics);
        }

        /// <summary>
        /// Errors is dereferenced without a check, so an entity summary must carry a (possibly
        /// empty) error list.
        /// </summary>
        private static global::Syrilix.Data.Synchronization.Common.IEntityStatistics Convert(
            EntitySummary apiModel,
            string entityName)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);
            var abortingError = apiModel.AbortingError == null ? null : Convert(apiModel.AbortingError);
            return new EntityStatistics(
                entityName,
                apiModel.Inserted,
                apiModel.Updated,
                apiModel.Deleted,
                abortingError,
                apiModel.Errors.Select(Convert));
        }

        /// <summary>
        /// A record with no error keeps a null error here.
        /// </summary>
        private static global::Syrilix.Data.Synchronization.Common.IRecordError Convert(
            RecordError apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            var error = apiModel.Error == null ? null : Convert(apiModel.Error);

            return new global::Syrilix.Data.Synchronization.Common.RecordError(
                apiModel.RecordKey, error);
        }

        /// <summary>
        /// Log level and timestamp are required. The level crosses enums by name using Enum.Parse
        /// without ignoreCase, and an empty string fills the final constructor argument.
        /// </summary>
        public static ILogEntry Convert(
            LogEntry apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            if (apiModel.LogLevel == null)
                throw ErrorHandling.CreateException("Could not convert LogEntry due to missing log level.");
            if (apiModel.TimeStamp == null)
                throw ErrorHandling.CreateException("Could not convert LogEntry due to missing timestamp.");

            return new global::Syrilix.Data.Synchronization.Common.LogEntry(
                (LoggingLevel)Enum.Parse(typeof(LoggingLevel),
                apiModel.LogLevel.Value.ToString()), apiModel.TimeStamp.Value,
                apiModel.Message, string.Empty);
        }

        /// <summary>
        /// Each record becomes a new row appended to dataTable. Every record key must name an
        /// existing column, and each value is parsed into that column's DataType. Only
        /// sourceRecords is null-checked, and its check reports the name "apiModel".
        /// </summary>
        public static void Fill(
            DataTable sourceRecords,
            global::System.Data.DataTable dataTable)
        {
            ErrorHandling.CheckForNull("apiModel", sourceRecords);

            foreach (var record in sourceRecords.Records)
            {
                var dataRow = dataTable.NewRow();
                foreach (var item in record)
                {
                    var targetType = dataTable.Columns[item.Key].DataType;

                    dataRow[item.Key] = Parse(item.Value, targetType);
                }
                dataTable.Rows.Add(dataRow);
            }
        }

        /// <summary>
        /// A null cell yields the target type's default value. An empty string also yields the
        /// default unless the column is a string column, which keeps "". Any other value goes
        /// through ExtendedConvert into targetType.
        /// </summary>
        private static object Parse(string stringValue, Type targetType)
        {
            if (stringValue == null)
            {
                return targetType.GetDefaultValue();
            }
            else if (targetType != typeof(string) && string.IsNullOrEmpty(stringValue))
            {
                return targetType.GetDefaultValue();
            }
            else
            {
                return ExtendedConvert.Convert((object)stringValue, targetType);
            }
        }

        /// <summary>
        /// A missing severity stays null. Otherwise the name is parsed into Severity ignoring case.
        /// </summary>
        public static IDynamicColumnValidation Convert(
            DynamicColumnValidation apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);

            Severity? targetSeverity = null;

            if (apiModel.Severity != null)
            {
                targetSeverity = (Severity)Enum.Parse(typeof(Severity),
                    apiModel.Severity.Value.ToString(), true);
            }

            return new global::Syrilix.Data.Synchronization.Common.DynamicColumnValidation(
                targetSeverity, apiModel.Line, apiModel.Character, apiModel.Message);
        }

        /// <summary>
        /// Both Error and a non-empty Name are required, which matches the shape produced from an
        /// invalid backend definition.
        /// </summary>
        public static IInvalidConnectionDefinition ConvertInvalidConnection(
            Connection apiModel)
        {
            ErrorHandling.CheckForNull(nameof(apiModel), apiModel);
            ErrorHandling.CheckForNull($"{nameof(apiModel)}.{nameof(apiModel.Error)}", apiModel.Error);
            if (string.IsNullOrEmpty(apiModel.Name))
                throw ErrorHandling.CreateException("Could not convert InvalidConnectionDefinition due to missing name.");

            return new InvalidConnection(apiModel.Name, Convert(apiModel.Error));
        }
    }
}
