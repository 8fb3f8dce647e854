/*
 * Event data for a finished connection, carrying the statistics history item and the
 * synchronization details; both are set once in the constructor and are read-only.
 */
using System;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
	public class ConnectionFinishedEventArgs : EventArgs
	{
		public SynchronizationDetails SynchronizationDetails { get; }

		public ISynchronizationStatistics HistoryItem { get; }

		public ConnectionFinishedEventArgs(ISynchronizationStatistics historyItem, SynchronizationDetails synchronizationDetails)
		{
			SynchronizationDetails = synchronizationDetails;
			HistoryItem = historyItem;
		}
	}
}
