namespace Syrilix.Http
{
	/// <summary>
	/// Only a skipped request counts as retryable here; any other error, or none, yields false.
	/// </summary>
	public class SkippedRequestRetryCondition : IRetryRequestCondition
	{
		public bool CanRetry(RequestExecutionResult result)
		{
			return result.Error is RequestSkippedException;
		}
	}
}
