/*
 * Holds a static vzr of string vzrs and one string vzr per instance.
 */
using bp220M;

namespace bp220M
{
	internal partial class eeQ
	{
		private static vzr<string, vzr<string, string>> sharedTables;

		private vzr<string, string> entries = new vzr<string, string>();

		/// <summary>
		/// Private, so only eeQ's own code can create instances.
		/// </summary>
		private eeQ()
		{
		}
	}
}
