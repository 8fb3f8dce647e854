namespace Syrilix.Common
{
    internal static class ArrayExtender
    {
        /// <summary>
        /// A new array holding the items followed by the given one; the original array stays unchanged.
        /// </summary>
        public static T[] With<T>(this T[] items, T item)
        {
            var result = new T[items.Length + 1];
            items.CopyTo(result, 0);
            result[items.Length] = item;
            return result;
        }
    }
}
