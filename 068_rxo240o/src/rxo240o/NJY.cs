/*
 * Generic wrapper over a Dictionary: m tests for a key, and y adds a value or overwrites the
 * existing one.
 */
using EvdeFen.Sql;
using System.Collections.Generic;

namespace rxo240o
{
	internal class NJY<NJe, NJD>
	{
		private Dictionary<NJe, NJD> items;

		public NJY()
		{
			items = new Dictionary<NJe, NJD>();
		}

		public bool m(NJe key)
		{
			bool value;

			value = items.ContainsKey(key);

			return value;
		}

		public void y(NJe key, NJD value)
		{
			items[key] = value;
		}
	}
}
