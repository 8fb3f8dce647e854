/*
 * Base for values that are computed once, on the first read of Value, and then cached.
 */
namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal abstract class LazyBase<T> : ILazy<T>
    {
        private T _value;

        /// <summary>
        /// A separate flag is needed so that a null or default result is also cached and not
        /// computed again.
        /// </summary>
        private bool _valueRetrieved;
        
        protected abstract T RetrieveValue();

        public T Value
        {
            get
            {
                // If RetrieveValue throws, the flag stays false and the next read tries again.
                if (!_valueRetrieved)
                {
                    _value = RetrieveValue();
                    _valueRetrieved = true;
                }
                return _value;
            }
        }
    }
}
