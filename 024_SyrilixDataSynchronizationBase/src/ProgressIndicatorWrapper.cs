/*
 * Forwards ElementsProcessed to a replaceable indicator. It starts as a NoProgressIndicator
 * reporting -1, and Reset restores one. Set rejects null.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
	internal class ProgressIndicatorWrapper : IProgressIndicator
	{
		private IProgressIndicator _progressIndicator = new NoProgressIndicator();

		public int ElementsProcessed
		{
			get
			{
				return _progressIndicator.ElementsProcessed;
			}
		}

		public void Reset()
		{
			_progressIndicator = new NoProgressIndicator();
		}

		public void Set(IProgressIndicator progressIndicator)
		{
			ErrorHandling.CheckForNull("progressIndicator", progressIndicator);
			_progressIndicator = progressIndicator;
		}
	}
}
