/*
 * Registers, for each table name, the key column array used for splitting queries. Top-level
 * tables use Id, and child tables use their parent's id column, such as ActivityId for
 * activitycompanies.
 */
namespace ft220W {
	internal class ActRelationInfo : KeyColumnQuerySplitter {
		public override void MS() {
			Y.R("activities", new string[]{"Id"});
			Y.R("activitycompanies", new string[]{"ActivityId"});
			Y.R("companycontacts", new string[]{"CompanyId"});
			Y.R("companynotes", new string[]{"CompanyId"});
			Y.R("contactactivities", new string[]{"ContactId"});
			Y.R("contactgroups", new string[]{"ContactId"});
			Y.R("contactnotes", new string[]{"ContactId"});
			Y.R("contacts", new string[]{"Id"});
			Y.R("groupcontacts", new string[]{"GroupId"});
			Y.R("groupnotes", new string[]{"GroupId"});
			Y.R("groups", new string[]{"Id"});
			Y.R("notes", new string[]{"Id"});
			Y.R("opportunities", new string[]{"Id"});
			Y.R("opportunitycompanies", new string[]{"OpportunityId"});
			Y.R("opportunitygroups", new string[]{"OpportunityId"});
			Y.R("opportunitynotes", new string[]{"OpportunityId"});
			Y.R("opportunityproducts", new string[]{"OpportunityId"});
			Y.R("opportunitycontacts", new string[]{"OpportunityId"});
			Y.R("products", new string[]{"Id"});
			Y.R("companies", new string[]{"Id"});
			// Groups and Opportunities are also registered under capitalised names, next to their
			// lower-case keys.
			Y.R("Groups", new string[]{"Id"});
			Y.R("Opportunities", new string[]{"Id"});
		}
	}
}
