namespace Syrilix.Http
{
    /// <summary>
    /// Decides whether a request may be sent again after its result.
    /// </summary>
    internal interface IRetryRequestCondition
    {
        bool CanRetry(RequestExecutionResult result);
    }
}
