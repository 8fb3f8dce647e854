using Syrilix.Common.Interfaces;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Common
{
    /// <summary>
    /// Track the processing progress of a method or function.
    /// </summary>
    public class ProgressTracker : IProgressIndicator
    {
        /// <see cref="IProgressIndicator"/>
        public void Reset()
        {
            // The count is a plain field and is not guarded against concurrent calls.
            ElementsProcessed = 0;
        }

        /// <see cref="IProgressIndicator"/>
        public void Step()
        {
            ElementsProcessed++;
        }

        /// <see cref="IProgressIndicator"/>
        public void Set(int elementsProcessed)
        {
            // Set and Add take any value, including negatives.
            ElementsProcessed = elementsProcessed;
        }

        /// <see cref="IProgressIndicator"/>
        public int ElementsProcessed { get; private set; }

        /// <see cref="IProgressIndicator"/>
        public void Add(int elementCount)
        {
            ElementsProcessed += elementCount;
        }
    }
}
