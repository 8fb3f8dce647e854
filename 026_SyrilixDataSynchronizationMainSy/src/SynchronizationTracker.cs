/*
 * Sends synchronization telemetry events named SyncStart, SyncFinish and ConnectionChanged. Each
 * public method builds its payload, and TrackEvent flattens that payload and the shared
 * GeneralEventData with ToPropertyDictionary. It merges the two and passes the result to
 * ApplicationInsightsMetrics.Instance. SyncStart uses the legacy two-entry dictionary, while the
 * other events carry converted connection and result objects.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.MainSystem
{
	public class SynchronizationTracker
	{
		private readonly GeneralEventData _generalEventData;

		private readonly ConnectionEventConverter _connectionConverter;

		private readonly SyncResultEventConverter _syncResultConverter;

		public SynchronizationTracker(GeneralEventData generalEventData)
		{
			_generalEventData = generalEventData;
			_connectionConverter = new ConnectionEventConverter();
			_syncResultConverter = new SyncResultEventConverter();
		}

		public void TrackSyncStarted(IConnectionDefinition connection)
		{
			Dictionary<string, string> dictionary = ConnectionEventConverter.ConvertLegacy(connection, _generalEventData.OrderNumber);
			TrackEvent("SyncStart", dictionary);
		}

		public void TrackSyncFinished(IConnectionDefinition connection, ISynchronizationStatistics statistics)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>
			{
				{
					"Connection", 
					_connectionConverter.Convert(connection)
				}, 
				{
					"SyncResult", 
					_syncResultConverter.Convert(statistics)
				}
			};
			TrackEvent("SyncFinish", dictionary);
		}

		public void TrackConnectionChanged(IConnectionDefinition oldConnectionDefinition, IConnectionDefinition newConnectionDefinition)
		{
			// Both definitions go through the same converter, so GetDifferencesTo compares like
			// with like; no event is sent when nothing differs.
			ConnectionEventData connectionEventData = _connectionConverter.Convert(oldConnectionDefinition);
			ConnectionEventData connectionEventData2 = _connectionConverter.Convert(newConnectionDefinition);
			string differencesTo = connectionEventData.GetDifferencesTo(connectionEventData2);
			if (string.IsNullOrWhiteSpace(differencesTo))
			{
				return;
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>
			{
				{
					"oldConnectionConfiguration", 
					connectionEventData.ToPropertyDictionary()
				}, 
				{
					"newConnectionConfiguration", 
					connectionEventData2.ToPropertyDictionary()
				}, 
				{
					"ChangedProperties", 
					differencesTo
				}
			};
			TrackEvent("ConnectionChanged", dictionary);
		}

		private void TrackEvent(string name, object eventData)
		{
			IDictionary<string, string> data = Concat(_generalEventData.ToPropertyDictionary(), eventData.ToPropertyDictionary());
			ApplicationInsightsMetrics.Instance.TrackEvent(name, data);
		}

		/// <summary>
		/// Entries of dictionary2 come first and those of dictionary1 last, and each key keeps its
		/// last value. On a shared key the general-data value from dictionary1 therefore wins; an
		/// OrderNumber present in both keeps the one from dictionary1.
		/// </summary>
		private static IDictionary<string, string> Concat(IDictionary<string, string> dictionary1, IDictionary<string, string> dictionary2)
		{
			dictionary2 = dictionary2.Concat(dictionary1).GroupBy(pair => pair.Key).ToDictionary(group => group.Key, (IGrouping<string, KeyValuePair<string, string>> group) => group.Last().Value);
			return dictionary2;
		}
	}
}
