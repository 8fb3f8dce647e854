/*
 * Reduces one run's statistics to counts, a duration and a three-way outcome for the SyncFinish
 * telemetry event.
 */
using System.Linq;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.MainSystem
{
	public class SyncResultEventConverter
	{
		public SyncResultEventData Convert(ISynchronizationStatistics synchronizationStatistics)
		{
			if (synchronizationStatistics == null)
			{
				// Null statistics give an object with zero counts, zero duration and the default
				// outcome.
				return new SyncResultEventData();
			}
			SyncResultEventData syncResultEventData = new SyncResultEventData
			{
				Duration = synchronizationStatistics.EndTime - synchronizationStatistics.StartTime
			};
			SyncResultEventData obj = syncResultEventData;
			global::System.Collections.Generic.IEnumerable<ISkippedItems> skippedItems = synchronizationStatistics.SkippedItems;
			// Sums the Count of each skipped-items group, giving 0 when there are no groups.
			obj.SkippedIntentionally = skippedItems?.Sum((ISkippedItems item) => item.Count) ?? 0;
			syncResultEventData.SuccessfullySynchronized = synchronizationStatistics.SuccessfulCount;
			syncResultEventData.SkippedDueToError = synchronizationStatistics.SkippedDueToErrorCount;
			syncResultEventData.WarningCount = synchronizationStatistics.WarningCount;
			syncResultEventData.Unchanged = synchronizationStatistics.UnchangedCount;
			syncResultEventData.SynchronizationResult = GetSynchronizationResult(synchronizationStatistics);
			return syncResultEventData;
		}

		/// <summary>
		/// An abort with no aborting error is Cancelled and no error at all is Success. Any
		/// aborting error is Error, even when the run is also marked aborted.
		/// </summary>
		private static ShortSynchronizationResult GetSynchronizationResult(ISynchronizationStatistics synchronizationStatistics)
		{
			if (synchronizationStatistics.IsAborted && synchronizationStatistics.AbortingError == null)
			{
				return ShortSynchronizationResult.Cancelled;
			}
			if (synchronizationStatistics.AbortingError == null)
			{
				return ShortSynchronizationResult.Success;
			}
			return ShortSynchronizationResult.Error;
		}
	}
}
