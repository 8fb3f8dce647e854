/*
 * Reads an object's public properties by reflection into a name-to-value dictionary, casting each
 * value to T, so one value of another type makes the cast throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace Syrilix.Data.Sdr.Extensions
{
	internal static class CommonFunctions
	{
		internal static Dictionary<string, T> ToDictionary<T>(this object obj)
		{
			return obj.GetType().GetProperties().ToDictionary(x => x.Name, x => (T)x.GetValue(obj, null));
		}
	}
}
