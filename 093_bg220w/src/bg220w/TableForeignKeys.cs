namespace bg220w {
	internal class TableForeignKeys : ForeignKeyAccessBase {
		public TableForeignKeys(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess dataAccess) : base(connection, dataAccess) { }

		/// <summary>
		/// Declares foreign keys linking each child table's column to its parent table's key.
		/// </summary>
		public override pKY<ForeignKeyAccessBase.YI> xq(string tableName) {
			pKY<ForeignKeyAccessBase.YI> relations = new pKY<ForeignKeyAccessBase.YI>();

			if (TextHelpers.CB(tableName, "Schedules")) {
				relations.Add (new ForeignKeyAccessBase.YI("MarketingCampaignId", "MarketingCampaigns", "Id"));
			} else if (TextHelpers.CB(tableName, "GroupSuppressions")) {
				relations.Add (new ForeignKeyAccessBase.YI("GroupId", "UnsubscribeGroups", "Id"));
			} else if (TextHelpers.CB(tableName, "CategoryStats")) {
				relations.Add (new ForeignKeyAccessBase.YI("Name", "Categories", "Name"));
			} else if (TextHelpers.CB(tableName, "MessageEvents")) {
				relations.Add (new ForeignKeyAccessBase.YI("MessageId", "Messages", "Id"));
			}

			return relations;
		}
	}
}
