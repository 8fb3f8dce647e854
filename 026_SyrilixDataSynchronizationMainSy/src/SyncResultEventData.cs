/*
 * Carries the outcome of one synchronization run as plain values for telemetry;
 * SyncResultEventConverter fills it.
 */
using System;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.MainSystem
{
	public class SyncResultEventData
	{
		/// <summary>
		/// End time minus start time of the run.
		/// </summary>
		public TimeSpan Duration
		{
			get;
			set;
		}

		public int SkippedIntentionally
		{
			get;
			set;
		}

		public int SuccessfullySynchronized
		{
			get;
			set;
		}

		public int SkippedDueToError
		{
			get;
			set;
		}

		public int WarningCount
		{
			get;
			set;
		}

		public int Unchanged
		{
			get;
			set;
		}

		public ShortSynchronizationResult SynchronizationResult
		{
			get;
			set;
		}
	}
}
