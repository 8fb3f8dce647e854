using System;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
	/// <summary>
	/// Parses a lookup string of the form "id;#value". If the ID is missing or not a number, -1 is
	/// used.
	/// </summary>
	public class BdlcLookupValue
	{
		private const string Separator = ";#";
		public int LookupId;
		public string LookupValue;

		public BdlcLookupValue(string value)
		{
			// Empty entries are removed, so ";#Name" yields a single part, "Name", which is taken
			// as the value while the ID becomes -1.
			var parts = value.Split(new string[] {Separator}, StringSplitOptions.RemoveEmptyEntries);

			if (parts.Length == 0)
			{
				LookupId = -1;
				LookupValue = string.Empty;
				return;
			}

			if (value.StartsWith(Separator, StringComparison.Ordinal))
			{
				LookupId = -1;
				LookupValue = parts[0];
				return;
			}

			if (!int.TryParse(parts[0], out LookupId))
				LookupId = -1;

			if (parts.Length > 1)
				LookupValue = parts[1];
		}

		public void ResetId()
		{
			LookupId = -1;
		}
	}
}
