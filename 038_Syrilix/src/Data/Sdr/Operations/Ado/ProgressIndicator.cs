using System;
using Syrilix.Common.Interfaces;

namespace Syrilix.Data.Sdr.Operations.Ado
{
    internal class ProgressIndicator : IProgressIndicator, IProgress<int>
    {
        /// <summary>
        /// Gets the elements processed.
        /// </summary>
        public int ElementsProcessed { get; private set; }

        /// <summary>
        /// The progress callback method.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void Report(int value)
        {
            ElementsProcessed = value;
        }

        /// <summary>
        /// Increments the <see cref="ElementsProcessed"/> by one.
        /// </summary>
        public void Increment()
        {
            ElementsProcessed++;
        }
    }
}
