/*
 * Holds state for a partial class that only its own code can construct: two static lookups shared
 * by all instances, plus per-instance collections.
 */
using HubSpotConnector;
using System.Collections.Generic;

namespace HubSpotConnector
{
	internal partial class EndpointCatalog
	{
		private EndpointCatalog()
		{
		}

		private static LookupDictionary<string, LookupDictionary<string, string>> NestedLookup;

		private static LookupDictionary<string, List<string[]>> RowsByKey;

		/// <summary>
		/// Each instance starts with its own empty settings lookup and endpoint row list.
		/// </summary>
		private LookupDictionary<string, string> settings = new LookupDictionary<string, string>();

		private List<string[]> endpoints = new List<string[]>();
	}
}
