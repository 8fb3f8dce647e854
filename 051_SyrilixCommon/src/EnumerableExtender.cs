/*
 * Adds small sequence helpers: turning characters into single-character strings, and counting that
 * stops early.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Syrilix.Common
{
    public static class EnumerableExtender
    {
        public static IEnumerable<string> GetStringEnumerable(this IEnumerable<char> value)
        {
            return value.Select(invalidChar => invalidChar.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Stops reading after number + 1 elements. Example: number 2 over five elements returns
        /// true on the third. The checked addition throws on overflow.
        /// </summary>
        public static bool HasMoreThan<T>(this IEnumerable<T> elements, int number)
        {
            var counter = 0;

            foreach (var element in elements)
            {
                counter = checked(counter + 1);

                if (counter <= number)
                {
                    continue;
                }

                return true;
            }

            return false;
        }
    }
}
