/*
 * Provides flag-style enum helpers that convert both operands to Int64, combine their bits and
 * convert the result back to T, plus a TryParse built on Enum.Parse.
 */
using System;

namespace Syrilix.Common
{
    public static class EnumExtender
    {
        public static T Include<T>(this Enum value, T valueToAppend)
        {
            // Example: flags 1 and 2 give 1 | 2 = 3, converted back to T.
            return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value) | Convert.ToInt64(valueToAppend));
        }

        public static T Remove<T>(this Enum value, T valueToRemove)
        {
            return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value) & ~Convert.ToInt64(valueToRemove));
        }

        public static bool Contains<T>(this Enum value, T check)
        {
            // True when every bit of check is set in value, so a check of 0 is always true.
            return ((Convert.ToInt64(value) & Convert.ToInt64(check)) == Convert.ToInt64(check));
        }

        public static bool TryParse<T>(string value, bool ignoreCase, out T result) where T : struct
        {
            try
            {
                // Numeric strings parse even when no member has that value. ArgumentNullException
                // derives from ArgumentException and is caught, but OverflowException is not.
                result = (T)Enum.Parse(typeof(T), value, ignoreCase);

                return true;
            }
            catch (ArgumentException)
            {
                result = default(T);

                return false;
            }
        }
    }
}
