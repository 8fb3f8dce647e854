namespace bg220w {
	internal class TableForeignKeys : ForeignKeyAccessBase {
		public TableForeignKeys(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess dataAccess) : base(connection, dataAccess) { }

		/// <summary>
		/// Declares foreign keys linking each child table's column to its parent table's key.
		/// </summary>
		public override pKY<ForeignKeyAccessBase.ForeignKeyReference> xq(string tableName) {
			pKY<ForeignKeyAccessBase.ForeignKeyReference> relations = new pKY<ForeignKeyAccessBase.ForeignKeyReference>();

			if (TextHelpers.CB(tableName, "Schedules")) {
				relations.Add (new ForeignKeyAccessBase.ForeignKeyReference("MarketingCampaignId", "MarketingCampaigns", "Id"));
			} else if (TextHelpers.CB(tableName, "GroupSuppressions")) {
				relations.Add (new ForeignKeyAccessBase.ForeignKeyReference("GroupId", "UnsubscribeGroups", "Id"));
			} else if (TextHelpers.CB(tableName, "CategoryStats")) {
				relations.Add (new ForeignKeyAccessBase.ForeignKeyReference("Name", "Categories", "Name"));
			} else if (TextHelpers.CB(tableName, "MessageEvents")) {
				relations.Add (new ForeignKeyAccessBase.ForeignKeyReference("MessageId", "Messages", "Id"));
			}

			return relations;
		}
	}
}
