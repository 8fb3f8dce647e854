using System;
using System.Collections.Generic;

namespace Syrilix.Common
{
    /// <summary>
    /// An enumerator that allows the values from another enumerator to be converted during enumeration. Useful for situations where the entire enumerable would be too big to fit in memory.
    /// </summary>
    /// <typeparam name="TSource">The type of the source.</typeparam>
    /// <typeparam name="TTarget">The type of the target.</typeparam>
    internal sealed class ConvertingEnumerator<TSource, TTarget> : IEnumerator<TTarget>
    {
        /// <summary>
        /// The converter related to the current instance.
        /// </summary>
        private readonly Func<TSource, TTarget> _converter;

        /// <summary>
        /// The source enumerator related to the actual instance.
        /// </summary>
        private readonly IEnumerator<TSource> _sourceEnumerator;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertingEnumerator{TSource,TTarget}"/> class.
        /// </summary>
        /// <param name="sourceEnumerator">The source enumerator.</param>
        /// <param name="converter">The converter.</param>
        public ConvertingEnumerator(IEnumerator<TSource> sourceEnumerator, Func<TSource, TTarget> converter)
        {
            // Neither argument is checked, so a null source or converter fails only on first use.
            _converter = converter;
            _sourceEnumerator = sourceEnumerator;
        }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        public TTarget Current
        {
            // The converter runs on every read of Current, so reading it twice converts the same
            // item twice and nothing is cached.
            get { return _converter(_sourceEnumerator.Current); }
        }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException">The enumerator is positioned before the first element of the collection or after the last element. </exception>
        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>
        /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The collection was modified after the enumerator was created. </exception>
        public bool MoveNext()
        {
            return _sourceEnumerator.MoveNext();
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException">The collection was modified after the enumerator was created. </exception>
        public void Reset()
        {
            // Depends on the source supporting Reset; many enumerators, including those from
            // iterator methods, throw NotSupportedException here.
            _sourceEnumerator.Reset();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization afterwards means the finalizer, which does nothing when
            // called with false, is skipped for disposed instances.
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of the current instance.
        /// </summary>
        /// <param name="dispose">If set to <c>true</c>, will fully dispose of the instance.</param>
        private void Dispose(bool dispose)
        {
            // The finalizer path must not touch the source enumerator, because it may already have
            // been finalized.
            if (!dispose)
            {
                return;
            }

            _sourceEnumerator.Dispose();
        }

        /// <summary>
        /// Deconstructs an instance of the <see cref="ConvertingEnumerator{TSource,TTarget}"/> class.
        /// </summary>
        ~ConvertingEnumerator()
        {
            Dispose(false);
        }
    }
}
