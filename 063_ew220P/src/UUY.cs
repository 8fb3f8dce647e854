/*
 * Resolves a product name to a settings object wrapped in a Gr. Q finds the name's index in O,
 * takes the code at the same index in productCodes, and CreateSettings maps that code to one
 * concrete Gf type, so the two arrays must keep the same length and matching order.
 */
namespace ew220P
{
	using System;

    internal class UUY
	{
		public static readonly string[] O = new string[]
		{
			"ado",
			"cloudhub",
			"apiserver",
			"sync",
			"arcesb",
			"xls",
			"rssis",
			"bt"
		};

		/// <summary>
		/// Parallel to O by position: entry i is the code used when O[i] matches.
		/// </summary>
		private static readonly string[] productCodes = new string[]
		{
			"ado",
			"datahubh",
			"odatah",
			"synch",
			"connector",
			"xls",
			"rssis",
			"bt"
		};

		public static Gr Q(string productName)
		{
			int index = -1;
			// First match wins, compared ignoring case under the current culture; for example
			// "CloudHub" hits index 1, giving code "datahubh" and a UUj. A null name matches
			// nothing and yields null.
			for (int i = 0; i < UUY.O.Length; i++)
			{
				if (UUY.O[i].Equals(productName, StringComparison.CurrentCultureIgnoreCase))
				{
					index = i;
					break;
				}
			}
			if (index == -1)
			{
				return null;
			}
			Gf settings = UUY.CreateSettings(UUY.productCodes[index]);
			if (settings == null)
			{
				return null;
			}
			return new Gr(settings);
		}

		private static Gf CreateSettings(string productCode)
		{
			if ("ado".Equals(productCode, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UUm();
			}
			if ("datahubh".Equals(productCode, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UUj();
			}
			if ("odatah".Equals(productCode, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UUe();
			}
			if ("synch".Equals(productCode, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UUl();
			}
			if ("connector".Equals(productCode, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UUq();
			}
			if ("xls".Equals(productCode, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UUh();
			}
			if ("rssis".Equals(productCode, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UUG();
			}
			if ("bt".Equals(productCode, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UUB();
			}
			return null;
		}
	}
}
