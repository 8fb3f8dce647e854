/*
 * Applies client-side connection and data-entity models to backend definitions as partial updates.
 * Null or absent model values leave the matching backend setting unchanged. The connection CopyTo
 * treats definition 0 as the left entity and definition 1 as the right, and it runs the entity
 * CopyTo on each before it rebuilds the mapping. That order lets the mapping pick up any entity
 * names that were just changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.System.Common
{
	public static class ConnectionExtensions
	{
		public static void CopyTo(this DataEntityModel dataEntity, IDataEntityDefinition backendDataEntity)
		{
			backendDataEntity.Name = dataEntity.Name ?? backendDataEntity.Name;
			backendDataEntity.ProviderInvariantName = dataEntity.ProviderInvariantName ?? backendDataEntity.ProviderInvariantName;
			backendDataEntity.ConnectionString = dataEntity.ConnectionString ?? backendDataEntity.ConnectionString;
			backendDataEntity.SelectStatement = dataEntity.SelectStatement ?? backendDataEntity.SelectStatement;
			backendDataEntity.ReplicationKey = dataEntity.ReplicationKey ?? backendDataEntity.ReplicationKey;

			// With GenerateId true, the primary key text is stored as the ReplicationKey instead.
			// This overrides the value set just above. Otherwise the text is split on ';' with
			// empty parts dropped: "Id;Region;" becomes ["Id","Region"].
			if (dataEntity.PrimaryKey != null)
			{
				if (dataEntity.GenerateId != true)
				{
					backendDataEntity.PrimaryKey = dataEntity.PrimaryKey.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				}
				else
				{
					backendDataEntity.ReplicationKey = dataEntity.PrimaryKey;
				}
			}

			// Operations works as an allow list: each write operation not named becomes disabled.
			// For example, {"Read","Update"} gives DisabledOperations ["delete","insert"] and
			// WriteOnly false.
			if (dataEntity.Operations != null)
			{
				var disabledOperations = new List<string>();

				if (!dataEntity.Operations.Contains("Delete"))
				{
					disabledOperations.Add("delete");
				}

				if (!dataEntity.Operations.Contains("Insert"))
				{
					disabledOperations.Add("insert");
				}

				if (!dataEntity.Operations.Contains("Update"))
				{
					disabledOperations.Add("update");
				}

				backendDataEntity.DisabledOperations = disabledOperations.ToArray();
				backendDataEntity.WriteOnly = !dataEntity.Operations.Contains("Read");
			}

			// Once Encryptions is given, every flag is reset, so a field not listed becomes
			// unencrypted.
			if (dataEntity.Encryptions != null)
			{
				backendDataEntity.IsConnectionStringEncrypted = dataEntity.Encryptions.Contains("ConnectionString");
				backendDataEntity.IsSelectStatementEncrypted = dataEntity.Encryptions.Contains("SelectStatement");
				backendDataEntity.IsPrimaryKeyEncrypted = dataEntity.Encryptions.Contains("PrimaryKey");
				backendDataEntity.IsReplicationKeyEncrypted = dataEntity.Encryptions.Contains("ReplicationKey");
			}

			if (dataEntity.DynamicColumns != null)
			{
				backendDataEntity.DynamicColumns = dataEntity.DynamicColumns.Select(dynamicColumn => new DynamicColumnDefinition(dynamicColumn.Name, dynamicColumn.Expression)).ToArray();
			}

			// This value is copied without a null check, unlike the other settings.
			backendDataEntity.DeletionProtectionThreshold = dataEntity.DeletionProtectionThreshold;
		}

		public static void CopyTo(this ConnectionModel connection, IConnectionDefinition backendConnection)
		{
			if (connection.ConsecutiveErrors.HasValue)
			{
				backendConnection.MaximumConsecutiveErrors = connection.ConsecutiveErrors.Value;
			}

			// The direction sets the Type on both entity definitions together, from the one value.
			if (connection.Direction != null)
			{
				backendConnection.DataEntityDefinitions[0].Type = ModelConverter.GetLeftEntityDirection(connection.Direction);
				backendConnection.DataEntityDefinitions[1].Type = ModelConverter.GetRightEntityDirection(connection.Direction);
			}
			
			if (connection.Schedule != null)
			{
				if (connection.Schedule.Start.HasValue)
				{
					backendConnection.FirstRun = connection.Schedule.Start.Value;
				}

				if (connection.Schedule.Interval.HasValue)
				{
					backendConnection.Interval = connection.Schedule.Interval.Value;
				}

				if (connection.Schedule.Enabled.HasValue)
				{
					backendConnection.IsEnabled = connection.Schedule.Enabled.Value;
				}
			}

			connection.LeftEntity?.CopyTo(backendConnection.DataEntityDefinitions[0]);
			connection.RightEntity?.CopyTo(backendConnection.DataEntityDefinitions[1]);

			// An unparseable name leaves the Mode unchanged, because Enum.TryParse here matches
			// case-sensitively. The focused entity is still updated. This block runs before the
			// mapping, so AddMapping receives the updated conflict resolution.
			if (connection.ConflictResolution?.Name != null)
			{
				if (Enum.TryParse(connection.ConflictResolution.Name, out ConflictResolutionMode conflictResolutionMode))
				{
					backendConnection.ConflictResolution.Mode = conflictResolutionMode;
				}
				backendConnection.ConflictResolution.FocusedEntity = connection.ConflictResolution.Entity ?? backendConnection.ConflictResolution.FocusedEntity;
			}

			// The mapping is replaced wholesale rather than merged. A null Auto turns automatic
			// mapping off.
			if (connection.Mapping != null)
			{
				backendConnection.MappingDefinition.Clear();
				backendConnection.MappingDefinition.IsAutoMappingEnabled = connection.Mapping.Auto.GetValueOrDefault();
				// A Mapping without Entries leaves no entries, as an empty list does.
				foreach(var entry in connection.Mapping.Entries ?? Enumerable.Empty<MappingEntryModel>())
				{
					// The entity names read here are the ones set by the CopyTo calls above.
					backendConnection.MappingDefinition.AddMapping(backendConnection.DataEntityDefinitions[0].Name, entry.Left, backendConnection.DataEntityDefinitions[1].Name, entry.Right, backendConnection.ConflictResolution);
				}
			}

			if (connection.NotificationSettings != null)
			{
				// This replaces the backend notification settings object outright, so both flags
				// come from the model.
				backendConnection.NotificationSettingsDefinition = new NotificationSettingsDefinition
				{
					IncludeInDailyMail = connection.NotificationSettings.IncludeInDailyMail,
					IncludeInErrorMail = connection.NotificationSettings.IncludeInErrorMail
				};
			}
		}
	}
}
