/*
 * Surrogate selector that returns a new ExceptionSurrogate for any Exception-derived type without
 * the Serializable flag, and null for every other type. On each call it reports the chained
 * selector as the next one, so a formatter can continue down the chain.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Persistence
{
    internal class ExceptionSurrogateSelector : ISurrogateSelector
    {
        ISurrogateSelector _chainedSelector;

        public void ChainSelector(ISurrogateSelector selector)
        {
            _chainedSelector = selector;
        }

        public ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
        {
            selector = _chainedSelector;
            if (typeof(global::System.Exception).IsAssignableFrom(type) && !type.IsSerializable)
            {
                return new ExceptionSurrogate();
            }
            return null;
        }

        public ISurrogateSelector GetNextSelector()
        {
            return _chainedSelector;
        }
    }
}
