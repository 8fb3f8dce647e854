/*
 * Holds one connection's settings as flat values for telemetry; ConnectionEventConverter fills it
 * and GetDifferencesTo compares it property by property.
 */
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.MainSystem
{
	public class ConnectionEventData
	{
		public string Name
		{
			get;
			set;
		}

		public bool IsScheduled
		{
			get;
			set;
		}

		public SynchronizationType Direction
		{
			get;
			set;
		}

		public string ProviderLeft
		{
			get;
			set;
		}

		public string ProviderRight
		{
			get;
			set;
		}

		/// <summary>
		/// Either "Data" or "File", as set by ConnectionEventConverter.
		/// </summary>
		public string SyncType
		{
			get;
			set;
		}

		public bool FiltersUsed
		{
			get;
			set;
		}

		/// <summary>
		/// Comma-joined disabled operations of the first (left) data entity.
		/// </summary>
		public string DisabledOperationsLeft
		{
			get;
			set;
		}

		public string DisabledOperationsRight
		{
			get;
			set;
		}

		public ConflictResolutionMode ConflictResolution
		{
			get;
			set;
		}
	}
}
