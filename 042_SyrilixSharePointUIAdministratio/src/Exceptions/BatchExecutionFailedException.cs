/*
 * Exception that only carries a BatchResult, exposed through the public readonly Result field set
 * by its single constructor.
 */
using Syrilix.SharePoint.UI.Administration.Lists.Batch;
using System;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	[Serializable]
	public class BatchExecutionFailedException : Exception
	{
		public readonly BatchResult Result;

		public BatchExecutionFailedException(BatchResult result)
		{
			Result = result;
		}
	}
}
