/*
 * Turns a connection definition into flat telemetry records. Convert fills a ConnectionEventData
 * with the name, schedule flag, direction, both providers, sync kind, filter use, disabled
 * operations and conflict mode. ConvertLegacy builds a two-entry string dictionary instead. Both
 * read the first data entity definition as the left side and the second as the right, so a
 * definition needs at least two.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.MainSystem
{
	public class ConnectionEventConverter
	{
		public ConnectionEventData Convert(IConnectionDefinition connectionDefinition)
		{
			ErrorHandling.CheckForNull("ConnectionDefinition", connectionDefinition);
			return new ConnectionEventData
			{
				Name = connectionDefinition.Name, 
				IsScheduled = connectionDefinition.IsEnabled, 
				Direction = GetSynchronizationType(connectionDefinition), 
				ProviderLeft = connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName, 
				ProviderRight = connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName, 
				SyncType = GetSyncType(connectionDefinition), 
				FiltersUsed = connectionDefinition.DataEntityDefinitions.Any(entity => !string.IsNullOrWhiteSpace(entity.SelectStatement)), 
				DisabledOperationsLeft = string.Join(",", connectionDefinition.DataEntityDefinitions[0].DisabledOperations), 
				DisabledOperationsRight = string.Join(",", connectionDefinition.DataEntityDefinitions[1].DisabledOperations), 
				ConflictResolution = connectionDefinition.ConflictResolution.Mode
			};
		}

		/// <summary>
		/// Bidirectional is tested first; only a one-way connection is then split by IsLeftToRight
		/// into left-to-right or right-to-left.
		/// </summary>
		private SynchronizationType GetSynchronizationType(IConnectionDefinition connectionDefinition)
		{
			if (!connectionDefinition.IsBiDirectional())
			{
				if (!connectionDefinition.IsLeftToRight())
				{
					return SynchronizationType.RightToLeft;
				}
				return SynchronizationType.LeftToRight;
			}
			return SynchronizationType.Bidirectional;
		}

		/// <summary>
		/// Trial is "yes" when the order number matches "trial" through EqualsIgnoreCase, else
		/// "no"; Providers joins the left and right provider names with a comma.
		/// </summary>
		public static Dictionary<string, string> ConvertLegacy(IConnectionDefinition connectionDefinition, string orderNumber)
		{
			ErrorHandling.CheckForNull("ConnectionDefinition", connectionDefinition);
			ErrorHandling.CheckForNull("OrderNumber", orderNumber);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("Trial", orderNumber.EqualsIgnoreCase("trial") ? "yes" : "no");
			dictionary.Add("Providers", string.Join(",", connectionDefinition.DataEntityDefinitions[0].ProviderInvariantName, connectionDefinition.DataEntityDefinitions[1].ProviderInvariantName));
			return dictionary;
		}

		/// <summary>
		/// Reports "File" when any data entity is file-only according to
		/// ProviderConfiguration.IsFileOnly, and "Data" only when none is.
		/// </summary>
		private static string GetSyncType(IConnectionDefinition connectionDefinition)
		{
			if (!connectionDefinition.DataEntityDefinitions.Any((IDataEntityDefinition x) => ProviderConfiguration.IsFileOnly(x.ProviderInvariantName, x.ConnectionString)))
			{
				return "Data";
			}
			return "File";
		}
	}
}
