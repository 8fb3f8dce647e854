/*
 * Allows a retry only for results whose error is a RequestSkippedException.
 */
namespace Syrilix.Http
{
	internal class SkippedRequestRetryCondition : IRetryRequestCondition
	{
		public bool CanRetry(RequestExecutionResult result)
		{
			return result.Error is RequestSkippedException;
		}
	}
}
