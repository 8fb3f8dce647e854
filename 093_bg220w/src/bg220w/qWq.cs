/*
 * Declares table links: Schedules.MarketingCampaignId to MarketingCampaigns.Id,
 * GroupSuppressions.GroupId to UnsubscribeGroups.Id, CategoryStats.Name to Categories.Name and
 * MessageEvents.MessageId to Messages.Id. Other tables get an empty list.
 */
namespace bg220w {
	internal class qWq : WmC {
		public qWq(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess dataAccess) : base(connection, dataAccess) { }

		public override pKY<WmC.YI> xq(string tableName) {
			pKY<WmC.YI> relations = new pKY<WmC.YI>();

			if (OD.CB(tableName, "Schedules")) {
				relations.Add (new WmC.YI("MarketingCampaignId", "MarketingCampaigns", "Id"));
			} else if (OD.CB(tableName, "GroupSuppressions")) {
				relations.Add (new WmC.YI("GroupId", "UnsubscribeGroups", "Id"));
			} else if (OD.CB(tableName, "CategoryStats")) {
				relations.Add (new WmC.YI("Name", "Categories", "Name"));
			} else if (OD.CB(tableName, "MessageEvents")) {
				relations.Add (new WmC.YI("MessageId", "Messages", "Id"));
			}

			return relations;
		}
	}
}
