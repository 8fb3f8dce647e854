/*
 * Reads every public property of an object into a dictionary keyed by property name.
 */
namespace Syrilix.Data.Sdr.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    internal static class CommonFunctions
    {
        internal static Dictionary<string, T> ToDictionary<T>(this object obj)
        {
            var properties = obj.GetType().GetProperties();
            // The cast throws for any property value that is not a T.
            return properties.ToDictionary(x => x.Name, x => (T)x.GetValue(obj, null));
        }
    }
}
