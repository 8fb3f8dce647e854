/*
 * Lists the stages of a synchronization run as reported through IExecutionInformation.Stage,
 * including Aborting and a final None.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public enum ExecutionStage
    {
        Preparing,
        ReadingLeft,
        ReadingRight,
        Synchronizing,
        WritingLeft,
        WritingRight,
        WrappingUp,
        Aborting,
        None
    }
}
