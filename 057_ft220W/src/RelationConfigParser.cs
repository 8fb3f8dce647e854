/*
 * Gives the parent relation for each child table: the child column holding the parent id, the
 * parent table and the parent's Id column. The table name is upper-cased with the invariant
 * culture first, so matching ignores case. Top-level and unknown tables get an empty list. Child
 * column names keep their own casing, such as ActivityID and GroupID next to CompanyId.
 */
using EvdeFen.Sql;

namespace ft220W {
	internal class RelationConfigParser : RestrictionDataAccess {
		public RelationConfigParser(IDataConnection connection, IDataAccess dataAccess) : base(connection, dataAccess) {
		}
		public override dQC<RestrictionDataAccess.FilterColumn> dr(string tableName) {
			dQC<RestrictionDataAccess.FilterColumn> relations = new dQC<RestrictionDataAccess.FilterColumn>();
			tableName = tableName.ToUpperInvariant();
			if (tableName.Equals("ACTIVITYCOMPANIES")) {
				relations.Add(new RestrictionDataAccess.FilterColumn("ActivityID", "Activities", "Id"));
			} else if (tableName.Equals("COMPANYCONTACTS") || tableName.Equals("COMPANYNOTES")) {
				relations.Add(new RestrictionDataAccess.FilterColumn("CompanyId", "Companies", "Id"));
			} else if (tableName.Equals("CONTACTACTIVITIES") || tableName.Equals("CONTACTGROUPS") || tableName.Equals("CONTACTNOTES")) {
				relations.Add(new RestrictionDataAccess.FilterColumn("ContactId", "Contacts", "Id"));
			} else if (tableName.Equals("GROUPCONTACTS") || tableName.Equals("GROUPNOTES")) {
				relations.Add(new RestrictionDataAccess.FilterColumn("GroupID", "Groups", "Id"));
			} else if (tableName.Equals("OPPORTUNITYCOMPANIES") || tableName.Equals("OPPORTUNITYCONTACTS") || tableName.Equals("OPPORTUNITYGROUPS") || tableName.Equals("OPPORTUNITYNOTES") || tableName.Equals("OPPORTUNITYPRODUCTS")) {
				relations.Add(new RestrictionDataAccess.FilterColumn("OpportunityId", "Opportunities", "Id"));
			}
			return relations;
		}
	}
}
