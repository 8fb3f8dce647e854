namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// A snapshot of a connection's run: the stage, the progress text and the state of both entities.
    /// A connection runs while its stage is not None.
    /// </summary>
    public class ExecutionInformation : IExecutionInformation
    {
        public ExecutionInformation(string synchronizationProgressOverview, ExecutionStage stage, IEntityStatus leftStatus = null, IEntityStatus rightStatus = null)
        {
            SynchronizationProgressOverview = synchronizationProgressOverview;
            Stage = stage;
            LeftStatus = leftStatus;
            RightStatus = rightStatus;
        }

        public bool IsRunning => Stage != ExecutionStage.None;

        public string SynchronizationProgressOverview { get; }

        public IEntityStatus LeftStatus { get; }

        public IEntityStatus RightStatus { get; }

        public ExecutionStage Stage { get; }
    }
}
