/*
 * Combines retry conditions so a result may be retried when any one of them allows it; an empty
 * collection never allows a retry. The input is copied at construction, and Add appends to that
 * copy.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Http
{
	internal class RetryRequestConditionCollection : IRetryRequestCondition
	{
		private readonly IList<IRetryRequestCondition> _retryRequestConditions;

		public RetryRequestConditionCollection(IEnumerable<IRetryRequestCondition> retryRequestConditions)
		{
			_retryRequestConditions = new List<IRetryRequestCondition>(retryRequestConditions);
		}

		public bool CanRetry(RequestExecutionResult result)
		{
			return _retryRequestConditions.Any(x => x.CanRetry(result));
		}

		public void Add(IRetryRequestCondition retryRequestCondition)
		{
			_retryRequestConditions.Add(retryRequestCondition);
		}
	}
}
