/*
 * Holds the settings for one run. The defaults allow all operations on both sides, use the
 * bidirectional type and a fail-and-abort conflict strategy, and build a converter and comparer
 * that share one SynchronizationParameters instance. MaxConsecutiveErrors starts at 0.
 */
using System;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
	internal class SynchronizationConfiguration
	{
		public SynchronizationConfiguration()
		{
			OperationsLeft = TableOperations.All;
			OperationsRight = TableOperations.All;
			GlobalConflictResolution = new ConflictFailAndAbort();
			SynchronizationParameters synchronizationParameters = new SynchronizationParameters();
			Converter = new DataColumnConverter(synchronizationParameters);
			Comparer = new DataColumnComparer(Converter, synchronizationParameters);
			SynchronizationType = SynchronizationType.Bidirectional;
		}

		public int MaxConsecutiveErrors { get; set; }

		public IConflictResolutionStrategy GlobalConflictResolution { get; set; }

		public IDataColumnComparer Comparer { get; set; }

		public IDataColumnConverter Converter { get; set; }

		public TableOperations OperationsLeft { get; set; }

		public TableOperations OperationsRight { get; set; }

		public SynchronizationType SynchronizationType { get; set; }

		public TableOperations GetOperations(TableRole role)
		{
			TableOperations result;
			switch (role)
			{
			case TableRole.Left:
				result = OperationsLeft;
				break;
			case TableRole.Right:
				result = OperationsRight;
				break;
			// Any role other than Left or Right is allowed every operation.
			default:
				result = TableOperations.All;
				break;
			}
			return result;
		}

		/// <summary>
		/// Only RightToLeft makes Right the source; every other type, including Bidirectional, uses
		/// Left as source and Right as target.
		/// </summary>
		public TableRole GetSourceRole()
		{
			if (SynchronizationType == SynchronizationType.RightToLeft)
			{
				return TableRole.Right;
			}
			return TableRole.Left;
		}

		public TableRole GetTargetRole()
		{
			if (SynchronizationType == SynchronizationType.RightToLeft)
			{
				return TableRole.Left;
			}
			return TableRole.Right;
		}

		public bool IsEnabled(TableRole role, TableOperations operation)
		{
			// For example, Update is enabled for Right only when OperationsRight contains Update.
			return GetOperations(role).Contains(operation);
		}

		public bool IsUpdateEnabled(TableRole role)
		{
			return IsEnabled(role, TableOperations.Update);
		}

		public bool IsDeleteEnabled(TableRole role)
		{
			return IsEnabled(role, TableOperations.Delete);
		}
	}
}
