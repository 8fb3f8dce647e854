using System.Linq;

namespace Syrilix.Common
{
    internal static class ObjectExtender
    {
        /// <summary>
        /// Whether the value equals one of the given values.
        /// </summary>
        public static bool IsIn<T>(this T value, params T[] values)
        {
            return values.Any(x => Equals(x, value));
        }
    }
}
