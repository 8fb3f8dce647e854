/*
 * Turns each item of an object listing into a RemoteEntry, collected in one list that is shared by
 * every page List fetches.
 */
using System;
using System.Runtime.CompilerServices;
using System.Resources;

namespace Connection.Validation
{
	internal partial class GCloudFileStore
	{
		private sealed class ObjectListVisitor : ItemVisitor
		{
			private readonly HostConfig hostConfig;

			private readonly RemoteEntryList entries;

			public ObjectListVisitor(SettingsBag settings)
			{
				this.hostConfig = settings.O();
				this.entries = ResultFactory.i(settings);
			}

			public void AddItem(ListItemInfo json)
			{
				JsonNode val = json.QU();
				string text = val.po("name");
				int num = text.LastIndexOf("/");
				// Names ending in a slash are flagged false. For "a/b/c.txt" the last slash is at
				// index 3, so 4 is passed to StringSlicer.i; a name with no slash is used whole.
				bool flag = !text.EndsWith("/");
				string name = ((num != -1) ? StringSlicer.i(text, num + 1) : text);
				// Each timestamp is -1 when TextUtil.jY holds for the field, and otherwise is
				// parsed by DateParser.
				long lastUpdated = ((!TextUtil.jY(val.po("updated"))) ? DateParser.R(val.po("updated")).jU() : (-1));
				long created = ((!TextUtil.jY(val.po("timeCreated"))) ? DateParser.R(val.po("timeCreated")).jU() : (-1));
				this.entries.Add(new RemoteEntry(this.hostConfig, text, name, flag, lastUpdated, created));
			}

			public RemoteEntryList GetEntries()
			{
				return this.entries;
			}
		}
	}
}
