/*
 * State of a connection's run as returned by ISynchronizationSystem.GetExecutionState: whether it
 * is running, a progress text, the current stage and counters for the left and right sides.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface IExecutionInformation
    {
        bool IsRunning
        {
            get;
        }

        string SynchronizationProgressOverview
        {
            get;
        }

        IEntityStatus LeftStatus
        {
            get;
        }

        IEntityStatus RightStatus
        {
            get;
        }

        ExecutionStage Stage
        {
            get;
        }
    }
}
