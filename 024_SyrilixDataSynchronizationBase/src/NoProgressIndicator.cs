/*
 * Progress indicator whose processed count is always -1.
 */
using Syrilix.CloudConnector.Common;

namespace Syrilix.Data.Synchronization.Base
{
	internal class NoProgressIndicator : IProgressIndicator
	{
		public int ElementsProcessed
		{
			get
			{
				return -1;
			}
		}
	}
}
