/*
 * Pulls items from a wrapped enumerator only as far as any caller has iterated, caches them in a
 * list and replays the cache to every later enumeration. The wrapped enumerator belongs to this
 * object: it is disposed and dropped once exhausted.
 */
using System.Collections;
using System.Collections.Generic;

namespace Syrilix.Common
{
    internal class LazyRepeatableEnumerable<T> : IEnumerable<T>
    {
        private readonly List<T> _innerList;

        private IEnumerator<T> _innerEnumerator;

        #region IEnumerable<T> Members

        public LazyRepeatableEnumerable(IEnumerator<T> innerEnumerator)
        {
            _innerList = new List<T>();
            _innerEnumerator = innerEnumerator;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The index reads the cache first and pulls a new item only past its end. For example,
            // after one loop stopped at two items, the next loop replays items 0 and 1 and then
            // calls MoveNext for the third.
            for (var index = 0; ; index++)
            {
                if (index < _innerList.Count)
                {
                    yield return _innerList[index];
                    continue;
                }

                if (_innerEnumerator == null)
                {
                    yield break;
                }
            
                if (!_innerEnumerator.MoveNext())
                {
                    _innerEnumerator.Dispose();
                    // Clearing the field makes later enumerations end at the null check instead of
                    // calling MoveNext on a disposed enumerator.
                    _innerEnumerator = null;
                    yield break;
                }

                var enumerableItem = _innerEnumerator.Current;

                // Caching before yielding lets another enumeration that is running at the same
                // time see this item by index.
                _innerList.Add(enumerableItem);
                
                yield return enumerableItem;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
