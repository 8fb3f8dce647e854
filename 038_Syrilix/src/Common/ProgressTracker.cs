/*
 * Counter of processed elements. Step adds one, Add adds a batch, Set overwrites the value and
 * Reset returns it to zero; the value has no bounds check and no thread synchronization.
 */
using Syrilix.Common.Interfaces;

namespace Syrilix.Common
{
	internal class ProgressTracker : IProgressIndicator
	{
		public int ElementsProcessed { get; private set; }

		public void Reset()
		{
			ElementsProcessed = 0;
		}

		public void Step()
		{
			ElementsProcessed++;
		}

		public void Set(int elementsProcessed)
		{
			ElementsProcessed = elementsProcessed;
		}

		public void Add(int elementCount)
		{
			ElementsProcessed += elementCount;
		}
	}
}
