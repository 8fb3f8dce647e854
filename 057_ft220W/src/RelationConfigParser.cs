using EvdeFen.Sql;

namespace ft220W {
	/// <summary>
	/// Maps each child table to its parent table and key column; any other table has no relations.
	/// </summary>
	internal class RelationConfigParser : RestrictionDataAccess {
		public RelationConfigParser(IDataConnection connection, IDataAccess dataAccess) : base(connection, dataAccess) {
		}
		public override dQC<RestrictionDataAccess.Bw> dr(string tableName) {
			dQC<RestrictionDataAccess.Bw> relations = new dQC<RestrictionDataAccess.Bw>();
			tableName = tableName.ToUpperInvariant();
			if (tableName.Equals("ACTIVITYCOMPANIES")) {
				relations.Add(new RestrictionDataAccess.Bw("ActivityID", "Activities", "Id"));
			} else if (tableName.Equals("COMPANYCONTACTS") || tableName.Equals("COMPANYNOTES")) {
				relations.Add(new RestrictionDataAccess.Bw("CompanyId", "Companies", "Id"));
			} else if (tableName.Equals("CONTACTACTIVITIES") || tableName.Equals("CONTACTGROUPS") || tableName.Equals("CONTACTNOTES")) {
				relations.Add(new RestrictionDataAccess.Bw("ContactId", "Contacts", "Id"));
			} else if (tableName.Equals("GROUPCONTACTS") || tableName.Equals("GROUPNOTES")) {
				relations.Add(new RestrictionDataAccess.Bw("GroupID", "Groups", "Id"));
			} else if (tableName.Equals("OPPORTUNITYCOMPANIES") || tableName.Equals("OPPORTUNITYCONTACTS") || tableName.Equals("OPPORTUNITYGROUPS") || tableName.Equals("OPPORTUNITYNOTES") || tableName.Equals("OPPORTUNITYPRODUCTS")) {
				relations.Add(new RestrictionDataAccess.Bw("OpportunityId", "Opportunities", "Id"));
			}
			return relations;
		}
	}
}
