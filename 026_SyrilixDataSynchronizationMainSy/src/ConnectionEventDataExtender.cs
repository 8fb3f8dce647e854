/*
 * Compares two ConnectionEventData objects across every public property found by reflection and
 * describes each property that differs. It uses object.Equals, so boxed values and strings compare
 * by value and two nulls count as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Data.Synchronization.Base;

namespace Syrilix.Data.Synchronization.MainSystem
{
	public static class ConnectionEventDataExtender
	{
		public static string GetDifferencesTo(this ConnectionEventData me, ConnectionEventData otherObject)
		{
			List<string> source = (from e in (from property in typeof(ConnectionEventData).GetProperties()
					select new
					{
						property, 
						value = property.GetValue(me)
					}).Select(e => new
					{
						property1 = e, 
						Property2 = e.property.GetValue(otherObject)
					})
				where !object.Equals(e.property1.value, e.Property2)
				select $"{e.property1.property.Name} ('{e.property1.value}' vs '{e.Property2}')").ToList();
			// Entries are joined with "; ", as in IsScheduled ('True' vs 'False'); an empty string
			// means no property differs.
			return string.Join("; ", source);
		}
	}
}
