/*
 * When xY runs, registers one key column for each of six tables through k.jZ.
 */
namespace bg220w {
	internal class TableKeyColumns : KeyColumnsBase {
		public override void xY() {
			k.jZ("messages", new string[] { "Id" });
			k.jZ("teammates", new string[] { "Username" });
			k.jZ("groupsuppressions", new string[] { "GroupId" });
			k.jZ("schedules", new string[] { "MarketingCampaignId" });
			k.jZ("categorystats", new string[] { "Name" });
			k.jZ("messageevents", new string[] { "MessageId" });
		}
	}
}
