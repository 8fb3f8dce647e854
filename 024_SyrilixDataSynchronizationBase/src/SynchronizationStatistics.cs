using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.Persistence;
using SkippedItems = Syrilix.Data.Synchronization.Persistence.SkippedItems;

namespace Syrilix.Data.Synchronization.Base
{
	internal class SynchronizationStatistics : ISynchronizationStatistics
	{
		/// <summary>
		/// Per-entity results, exposed only as a snapshot array so callers cannot change the list.
		/// </summary>
		private IList<IEntityStatistics> _items = new List<IEntityStatistics>();

		private IList<SkippedItems> _skippedItems = new List<SkippedItems>();

		public IEnumerable<IEntityStatistics> EntityStatistics
		{
			get
			{
				return _items.ToArray();
			}
		}

		public DateTime EndTime { get; set; }

		public DateTime StartTime { get; set; }

		public IError AbortingError { get; set; }

		public int SuccessfulCount { get; set; }

		public int SkippedDueToErrorCount { get; set; }

		public int UnchangedCount { get; set; }

		public int WarningCount { get; set; }

		public Version ProductVersion { get; set; }

		public IEnumerable<ISkippedItems> SkippedItems => _skippedItems;

		public bool IsAborted { get; set; }

		/// <summary>
		/// The last added entity with an aborting error sets the overall aborting error; later
		/// entities without one leave it as it is.
		/// </summary>
		public void AddItem(IEntityStatistics statistics)
		{
			ErrorHandling.CheckForNull("statistics", statistics);
			_items.Add(statistics);
			if (statistics.AbortingError != null)
			{
				AbortingError = statistics.AbortingError;
			}
		}

		/// <summary>
		/// The copy gets new per-entity and skip-count objects, so changing the copy's counts
		/// leaves this instance alone.
		/// </summary>
		public SynchronizationStatistics Clone()
		{
			return new SynchronizationStatistics
			{
				AbortingError = AbortingError,
				EndTime = EndTime,
				_items = EntityStatistics.Select((IEntityStatistics x) => new TableWriteStatistics(x)).Cast<IEntityStatistics>().ToList(),
				StartTime = StartTime,
				SkippedDueToErrorCount = SkippedDueToErrorCount,
				_skippedItems = SkippedItems.Select((ISkippedItems x) => new SkippedItems
				{
					Reason = x.Reason,
					Count = x.Count
				}).ToList(),
				SuccessfulCount = SuccessfulCount,
				UnchangedCount = UnchangedCount,
				WarningCount = WarningCount,
				ProductVersion = ProductVersion,
				IsAborted = IsAborted
			};
		}

		/// <summary>
		/// Skip reasons are grouped case-insensitively, e.g. "Locked" then "locked" gives one entry
		/// with Count 2.
		/// </summary>
		public void AddSkip(string reason)
		{
			SkippedItems skippedItems = _skippedItems.FirstOrDefault((SkippedItems x) => x.Reason.EqualsIgnoreCase(reason));
			if (skippedItems == null)
			{
				skippedItems = new SkippedItems
				{
					Reason = reason
				};
				_skippedItems.Add(skippedItems);
			}
			skippedItems.Count++;
		}
	}
}
