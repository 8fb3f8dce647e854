/*
 * Pairs a synchronization status with an optional description; the one-argument constructor leaves
 * Description null.
 */
using Syrilix.Data.Synchronization.Api.Common;

namespace Syrilix.Data.Synchronization.UI
{
	public class ExecutionResult
	{
		public ExecutionResult(SynchronizationStatusEnum status) {
			Status = status;
		}

		public ExecutionResult(SynchronizationStatusEnum status, string description) {
			Status = status;
			Description = description;
		}

		public SynchronizationStatusEnum Status { get; }
		public string Description { get; }

	}
}
