/*
 * Keeps a capped list of at most 100 synchronization statistics, dropping items from the front of
 * the list when it grows past the cap. It finds the newest run, or the newest successful run, by
 * start time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
	internal class SynchronizationHistory
	{

		private const int MAX_HISTORY_ITEMS = 100;
		private readonly IList<ISynchronizationStatistics> _historyItems;

		public SynchronizationHistory() : this(new List<ISynchronizationStatistics>())
		{
		}

		public SynchronizationHistory(IList<ISynchronizationStatistics> historyItems)
		{
			_historyItems = historyItems;
			NormalizeToMaxHistorySize();
		}

		public ISynchronizationStatistics LastSuccessfulRun => GetNewestHistoryItem(true);

		public ISynchronizationStatistics LastRun => GetNewestHistoryItem(false);

		internal IEnumerable<ISynchronizationStatistics> Items => _historyItems;

		/// <summary>
		/// Picks the newest by StartTime, not by position in the list, and returns null when no
		/// item qualifies.
		/// </summary>
		private ISynchronizationStatistics GetNewestHistoryItem(bool onlySuccessful)
		{
			return _historyItems
				.Where(x => IsSuccessful(x) || !onlySuccessful)
				.OrderByDescending(x => x.StartTime)
				.FirstOrDefault();
		}

		internal void Add(SynchronizationStatistics historyItem)
		{
			_historyItems.Add(historyItem);
			NormalizeToMaxHistorySize();
		}

		/// <summary>
		/// Treats the front of the list as oldest; for example, 103 items lose their first 3. The
		/// list passed to the constructor is stored, not copied, so the caller's list is trimmed
		/// too.
		/// </summary>
		private void NormalizeToMaxHistorySize()
		{
			int numberOfItemsToDelete = _historyItems.Count - MAX_HISTORY_ITEMS;
			if (numberOfItemsToDelete <= 0)
			{
				return;
			}
			for (int i = 0; i < numberOfItemsToDelete; i++)
			{
				_historyItems.RemoveAt(0); // always remove the oldest item
			}
		}

		/// <summary>
		/// A run counts as successful when it has no aborting error and an end time later than
		/// DateTime.MinValue.
		/// </summary>
		internal static bool IsSuccessful(ISynchronizationStatistics x)
		{
			return x.AbortingError == null && x.EndTime > DateTime.MinValue;
		}

	}
}
