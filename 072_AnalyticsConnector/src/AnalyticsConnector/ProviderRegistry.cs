/*
 * Resolves a provider alias to a new provider wrapped in a ProviderHandle. FindProvider looks the
 * alias up in ProviderAliases ignoring case, takes the key at the same index in providerKeys, and
 * CreateProvider turns that key into a fresh instance, so each call creates a new object. A miss
 * at either step gives null.
 */
using System;
using AnalyticsConnector;

namespace AnalyticsConnector
{
	internal class ProviderRegistry
	{
		public static ProviderHandle FindProvider(string c)
		{
			int num = -1;
			// Linear search that stops at the first match; num stays -1 when no alias matches.
			for (int i = 0; i < ProviderRegistry.ProviderAliases.Length; i++)
			{
				bool flag = ProviderRegistry.ProviderAliases[i].Equals(c, StringComparison.CurrentCultureIgnoreCase);
				if (flag)
				{
					num = i;
					break;
				}
			}
			bool flag2 = num == -1;
			ProviderHandle result;
			if (flag2)
			{
				result = null;
			}
			else
			{
				// The two arrays are parallel: alias "cloudhub" at index 1 maps to key "datahubh",
				// which CreateProvider turns into a DataHubProvider.
				ProviderBase provider = ProviderRegistry.CreateProvider(ProviderRegistry.providerKeys[num]);
				bool flag3 = provider == null;
				if (flag3)
				{
					result = null;
				}
				else
				{
					result = new ProviderHandle(provider);
				}
			}
			return result;
		}

		/// <summary>
		/// Compares c against each known key ignoring case and returns a new provider for the first
		/// match, or null for any other key.
		/// </summary>
		private static ProviderBase CreateProvider(string c)
		{
			bool flag = "ado".Equals(c, StringComparison.CurrentCultureIgnoreCase);
			ProviderBase result;
			if (flag)
			{
				result = new AdoProvider();
			}
			else
			{
				flag = "datahubh".Equals(c, StringComparison.CurrentCultureIgnoreCase);
				if (flag)
				{
					result = new DataHubProvider();
				}
				else
				{
					flag = "odatah".Equals(c, StringComparison.CurrentCultureIgnoreCase);
					if (flag)
					{
						result = new ODataProvider();
					}
					else
					{
						flag = "synch".Equals(c, StringComparison.CurrentCultureIgnoreCase);
						if (flag)
						{
							result = new ConnectionPropertyCatalog();
						}
						else
						{
							flag = "connector".Equals(c, StringComparison.CurrentCultureIgnoreCase);
							if (flag)
							{
								result = new ConnectionPropertyCatalog2();
							}
							else
							{
								flag = "xls".Equals(c, StringComparison.CurrentCultureIgnoreCase);
								if (flag)
								{
									result = new XlsProvider();
								}
								else
								{
									flag = "rssis".Equals(c, StringComparison.CurrentCultureIgnoreCase);
									if (flag)
									{
										result = new RssProvider();
									}
									else
									{
										flag = "bt".Equals(c, StringComparison.CurrentCultureIgnoreCase);
										if (flag)
										{
											result = new BtProvider();
										}
										else
										{
											result = null;
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		public static readonly string[] ProviderAliases = new string[]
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
		/// Must keep the same length and order as ProviderAliases, since FindProvider indexes it
		/// with the alias position.
		/// </summary>
		private static readonly string[] providerKeys = new string[]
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
	}
}
