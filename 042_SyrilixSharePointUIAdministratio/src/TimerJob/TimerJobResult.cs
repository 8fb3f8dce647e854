/*
 * Carries a batch result and a duration; the default value has a null Result and a zero Duration.
 */
using Syrilix.SharePoint.UI.Administration.Lists.Batch;
namespace Syrilix.SharePoint.UI.Administration.Lists.TimerJob
{
    public struct TimerJobResult
    {
        public int Duration;

        public BatchResult Result;

        public TimerJobResult(BatchResult batchResult, int duration)
        {
            Result = batchResult;
            Duration = duration;
        }
    }
}
