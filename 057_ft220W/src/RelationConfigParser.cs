using EvdeFen.Sql;

namespace ft220W {
	/// <summary>
	/// Maps each child table to its parent table and key column; any other table has no relations.
	/// </summary>
	internal class RelationConfigParser : EzQ {
		public RelationConfigParser(IDataConnection connection, IDataAccess dataAccess) : base(connection, dataAccess) {
		}
		public override dQC<EzQ.Bw> dr(string tableName) {
			dQC<EzQ.Bw> relations = new dQC<EzQ.Bw>();
			tableName = tableName.ToUpperInvariant();
			if (tableName.Equals("ACTIVITYCOMPANIES")) {
				relations.Add(new EzQ.Bw("ActivityID", "Activities", "Id"));
			} else if (tableName.Equals("COMPANYCONTACTS") || tableName.Equals("COMPANYNOTES")) {
				relations.Add(new EzQ.Bw("CompanyId", "Companies", "Id"));
			} else if (tableName.Equals("CONTACTACTIVITIES") || tableName.Equals("CONTACTGROUPS") || tableName.Equals("CONTACTNOTES")) {
				relations.Add(new EzQ.Bw("ContactId", "Contacts", "Id"));
			} else if (tableName.Equals("GROUPCONTACTS") || tableName.Equals("GROUPNOTES")) {
				relations.Add(new EzQ.Bw("GroupID", "Groups", "Id"));
			} else if (tableName.Equals("OPPORTUNITYCOMPANIES") || tableName.Equals("OPPORTUNITYCONTACTS") || tableName.Equals("OPPORTUNITYGROUPS") || tableName.Equals("OPPORTUNITYNOTES") || tableName.Equals("OPPORTUNITYPRODUCTS")) {
				relations.Add(new EzQ.Bw("OpportunityId", "Opportunities", "Id"));
			}
			return relations;
		}
	}
}
