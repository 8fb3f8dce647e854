/*
 * Caches newest-first run statistics per connection name so repeated history requests avoid
 * reloading from persistence. GetHistories first tops up the cache through UpdateCache, then
 * returns each cached list cut to the requested count, and records the largest count ever served.
 * That maximum decides reloads: a larger request reloads every named connection, while a smaller
 * one only loads names not yet cached. UpdateHistory replaces one entry with pushed statistics
 * trimmed to that maximum, and Reset clears both. The dictionary is static and shared by all
 * instances, while each instance keeps its own maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.MainSystem
{
	public class HistoriesCache
	{
		private static IDictionary<string, IEnumerable<ISynchronizationStatistics>> _cachedHistories = new Dictionary<string, IEnumerable<ISynchronizationStatistics>>();

		private readonly IPersistenceProvider _persistenceProvider;

		/// <summary>
		/// This is zero until the first request. A request for MaximumNumber.All is stored as
		/// int.MaxValue through GetValue.
		/// </summary>
		private int _maximumEverLoadedCount;

		public HistoriesCache(IPersistenceProvider persistenceProvider)
		{
			_persistenceProvider = persistenceProvider;
		}

		public IDictionary<string, IEnumerable<ISynchronizationStatistics>> GetHistories(IEnumerable<string> connectionNames, MaximumNumber requestedCount)
		{
			if (connectionNames == null)
			{
				return new Dictionary<string, IEnumerable<ISynchronizationStatistics>>();
			}
			UpdateCache(connectionNames, requestedCount);
			Dictionary<string, IEnumerable<ISynchronizationStatistics>> dictionary = new Dictionary<string, IEnumerable<ISynchronizationStatistics>>();
			// Every cached key is returned, not only the requested names, so names cached by
			// earlier calls also appear.
			foreach (string key in _cachedHistories.Keys)
			{
				dictionary[key] = Take(_cachedHistories[key], requestedCount).ToArray();
			}
			// This is set after UpdateCache so that the comparison there sees the previous
			// maximum. For example, with a previous maximum of 10, a request for 20 reloads each
			// name with 20 entries and then raises the maximum to 20.
			_maximumEverLoadedCount = Math.Max(GetValue(requestedCount), _maximumEverLoadedCount);
			return dictionary;
		}

		public void UpdateHistory(string key, IEnumerable<ISynchronizationStatistics> history)
		{
			// Each entry is wrapped as a SynchronizationResult with SynchronizationDetails.None.
			// With a maximum of 0, before any GetHistories call or after Reset, the stored list is
			// empty.
			_cachedHistories[key] = history.OrderByDescending((ISynchronizationStatistics x) => x.StartTime).Select((ISynchronizationStatistics y) => new SynchronizationResult(y, SynchronizationDetails.None)).Take(_maximumEverLoadedCount)
				.ToList();
		}

		public void Reset()
		{
			_cachedHistories = new Dictionary<string, IEnumerable<ISynchronizationStatistics>>();
			_maximumEverLoadedCount = 0;
		}

		private void UpdateCache(IEnumerable<string> connectionNames, MaximumNumber requestedCount)
		{
			foreach (string connectionName in connectionNames)
			{
				if (GetValue(requestedCount) > _maximumEverLoadedCount)
				{
					LoadHistoryIntoCache(connectionName, requestedCount);
				}
				else if (!_cachedHistories.ContainsKey(connectionName))
				{
					// Missing names load as many entries as ever served, so later larger requests stay covered.
					LoadHistoryIntoCache(connectionName, (MaximumNumber)_maximumEverLoadedCount);
				}
			}
		}

		private void LoadHistoryIntoCache(string connectionName, MaximumNumber requestedCount)
		{
			try
			{
				ISynchronizationStatistics[] value = Take(from x in _persistenceProvider.GetHistory(connectionName)
					orderby x.StartTime descending
					select x, requestedCount).ToArray();
				_cachedHistories[connectionName] = value;
			}
			catch (Exception ex)
			{
				// If loading fails, any existing cache entry for the name is kept and only a
				// warning is logged.
				Logger.Write(LoggingLevel.Warning, "Unable to load histories for connection '" + connectionName + "': " + ex.Message);
			}
		}

		/// <summary>
		/// MaximumNumber.All passes the whole sequence through; any other value is cast to int and
		/// used as the count.
		/// </summary>
		private IEnumerable<T> Take<T>(IEnumerable<T> list, MaximumNumber maximumNumber)
		{
			if (maximumNumber == MaximumNumber.All)
			{
				return list;
			}
			return list.Take((int)maximumNumber);
		}

		private static int GetValue(MaximumNumber maximumNumber)
		{
			return GetValue(maximumNumber, int.MaxValue);
		}

		/// <summary>
		/// All maps to allValue, which is int.MaxValue by default, so it compares greater than any
		/// finite count.
		/// </summary>
		private static int GetValue(MaximumNumber maximumNumber, int allValue)
		{
			if (maximumNumber == MaximumNumber.All)
			{
				return allValue;
			}
			return (int)maximumNumber;
		}
	}
}
