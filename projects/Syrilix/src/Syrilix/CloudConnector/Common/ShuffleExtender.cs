using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.CloudConnector.Common
{
    /// <summary>
    /// Puts the items of a sequence in random order.
    /// </summary>
    public static class ShuffleExtender
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// Returns a new list with the items in random order; the sequence itself is left as it is.
        /// </summary>
        public static IList<T> Shuffle<T>(this IEnumerable<T> items)
        {
            var list = items.ToList();
            lock (_random)
            {
                for (var i = list.Count - 1; i > 0; i--)
                {
                    var j = _random.Next(i + 1);
                    var item = list[i];
                    list[i] = list[j];
                    list[j] = item;
                }
            }
            return list;
        }
    }
}
