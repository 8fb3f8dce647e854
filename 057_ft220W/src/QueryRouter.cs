/*
 * Maps a table name to the REST route templates available for each SQL operation. GetTable turns
 * the name into a Table value, and GetRoutes builds a fresh map from the upper-case statement
 * names SELECT, INSERT, UPDATE and DELETE to path templates, wrapped in TableRoutes. An operation
 * missing from a table's map is one that table does not support. ActQueryParser.Md reads these
 * entries.
 */
namespace ft220W {
	internal class QueryRouter {
		/// <summary>
		/// One value per routed table; GetTable selects it from the table name.
		/// </summary>
		private enum Table {
			Activities,
			ActivityCompanies,
			Companies,
			CompanyContacts,
			CompanyNotes,
			ContactActivities,
			ContactGroups,
			ContactNotes,
			Contacts,
			GroupContacts,
			GroupNotes,
			Groups,
			Notes,
			Opportunities,
			OpportunityCompanies,
			OpportunityContacts,
			OpportunityGroups,
			OpportunityNotes,
			OpportunityProducts,
			Products
		}
		/// <summary>
		/// The name is upper-cased with the invariant culture, so 'contacts' and 'Contacts' both
		/// match CONTACTS. table starts as Activities, so any unmatched name, such as 'Foo', gets
		/// the Activities routes rather than an error. A null name throws at ToUpperInvariant.
		/// </summary>
		private static Table GetTable(string tableName) {
			Table table = Table.Activities;
			tableName = tableName.ToUpperInvariant();
			if (tableName.Equals("ACTIVITIES")) {
				table = Table.Activities;
			} else if (tableName.Equals("ACTIVITYCOMPANIES")) {
				table = Table.ActivityCompanies;
			} else if (tableName.Equals("COMPANIES")) {
				table = Table.Companies;
			} else if (tableName.Equals("COMPANYCONTACTS")) {
				table = Table.CompanyContacts;
			} else if (tableName.Equals("COMPANYNOTES")) {
				table = Table.CompanyNotes;
			} else if (tableName.Equals("CONTACTACTIVITIES")) {
				table = Table.ContactActivities;
			} else if (tableName.Equals("CONTACTGROUPS")) {
				table = Table.ContactGroups;
			} else if (tableName.Equals("CONTACTNOTES")) {
				table = Table.ContactNotes;
			} else if (tableName.Equals("CONTACTS")) {
				table = Table.Contacts;
			} else if (tableName.Equals("GROUPCONTACTS")) {
				table = Table.GroupContacts;
			} else if (tableName.Equals("GROUPNOTES")) {
				table = Table.GroupNotes;
			} else if (tableName.Equals("GROUPS")) {
				table = Table.Groups;
			} else if (tableName.Equals("NOTES")) {
				table = Table.Notes;
			} else if (tableName.Equals("OPPORTUNITIES")) {
				table = Table.Opportunities;
			} else if (tableName.Equals("OPPORTUNITYCOMPANIES")) {
				table = Table.OpportunityCompanies;
			} else if (tableName.Equals("OPPORTUNITYCONTACTS")) {
				table = Table.OpportunityContacts;
			} else if (tableName.Equals("OPPORTUNITYGROUPS")) {
				table = Table.OpportunityGroups;
			} else if (tableName.Equals("OPPORTUNITYNOTES")) {
				table = Table.OpportunityNotes;
			} else if (tableName.Equals("OPPORTUNITYPRODUCTS")) {
				table = Table.OpportunityProducts;
			} else if (tableName.Equals("PRODUCTS")) {
				table = Table.Products;
			}
			return table;
		}
		/// <summary>
		/// A new map is built on each call, so a caller can change the returned Operations without
		/// affecting later lookups. Placeholders in braces, such as {id} or {companyid}, are
		/// lower-case, like the keys UI stores in base.W.
		/// </summary>
		public static TableRoutes GetRoutes(string tableName) {
			switch (GetTable(tableName)) {
			case Table.Activities:
				// Top-level tables support all four operations. Their SELECT entry holds two
				// ';'-separated templates, a collection path and a path for one id.
				dQB<string, string> activityRoutes = new dQB<string, string>();
				activityRoutes.R("SELECT", "activities;activities/{id}");
				activityRoutes.R("INSERT", "activities");
				activityRoutes.R("UPDATE", "activities/{id}");
				activityRoutes.R("DELETE", "activities/{id}");
				return new TableRoutes(activityRoutes);
			case Table.ActivityCompanies:
				// Child tables are read through their parent's path, with the parent id as the
				// placeholder.
				dQB<string, string> activityCompanyRoutes = new dQB<string, string>();
				activityCompanyRoutes.R("SELECT", "activities/{activityid}/companies");
				return new TableRoutes(activityCompanyRoutes);
			case Table.Companies:
				dQB<string, string> companyRoutes = new dQB<string, string>();
				companyRoutes.R("SELECT", "companies;companies/{id}");
				companyRoutes.R("INSERT", "companies");
				companyRoutes.R("UPDATE", "companies/{id}");
				companyRoutes.R("DELETE", "companies/{id}");
				return new TableRoutes(companyRoutes);
			case Table.CompanyContacts:
				dQB<string, string> companyContactRoutes = new dQB<string, string>();
				companyContactRoutes.R("SELECT", "companies/{companyid}/contacts");
				// Child tables that allow DELETE take both the parent id and {id} of the related
				// row.
				companyContactRoutes.R("DELETE", "companies/{companyid}/contacts/{id}");
				return new TableRoutes(companyContactRoutes);
			case Table.CompanyNotes:
				dQB<string, string> companyNoteRoutes = new dQB<string, string>();
				companyNoteRoutes.R("SELECT", "companies/{companyid}/notes");
				return new TableRoutes(companyNoteRoutes);
			case Table.ContactActivities:
				dQB<string, string> contactActivityRoutes = new dQB<string, string>();
				contactActivityRoutes.R("SELECT", "contacts/{contactid}/activities");
				return new TableRoutes(contactActivityRoutes);
			case Table.ContactGroups:
				dQB<string, string> contactGroupRoutes = new dQB<string, string>();
				contactGroupRoutes.R("SELECT", "contacts/{contactid}/groups");
				return new TableRoutes(contactGroupRoutes);
			case Table.ContactNotes:
				dQB<string, string> contactNoteRoutes = new dQB<string, string>();
				contactNoteRoutes.R("SELECT", "contacts/{contactid}/notes");
				contactNoteRoutes.R("DELETE", "contacts/{contactid}/notes/{id}");
				return new TableRoutes(contactNoteRoutes);
			case Table.Contacts:
				dQB<string, string> contactRoutes = new dQB<string, string>();
				contactRoutes.R("SELECT", "contacts;contacts/{id}");
				contactRoutes.R("INSERT", "contacts");
				contactRoutes.R("UPDATE", "contacts/{id}");
				contactRoutes.R("DELETE", "contacts/{id}");
				return new TableRoutes(contactRoutes);
			case Table.GroupContacts:
				dQB<string, string> groupContactRoutes = new dQB<string, string>();
				groupContactRoutes.R("SELECT", "groups/{groupid}/contacts");
				groupContactRoutes.R("DELETE", "groups/{groupid}/contacts/{id}");
				return new TableRoutes(groupContactRoutes);
			case Table.GroupNotes:
				dQB<string, string> groupNoteRoutes = new dQB<string, string>();
				groupNoteRoutes.R("SELECT", "groups/{groupid}/notes");
				return new TableRoutes(groupNoteRoutes);
			case Table.Groups:
				dQB<string, string> groupRoutes = new dQB<string, string>();
				groupRoutes.R("SELECT", "groups;groups/{id}");
				groupRoutes.R("INSERT", "groups");
				groupRoutes.R("UPDATE", "groups/{id}");
				groupRoutes.R("DELETE", "groups/{id}");
				return new TableRoutes(groupRoutes);
			case Table.Notes:
				dQB<string, string> noteRoutes = new dQB<string, string>();
				// Notes has no collection path for SELECT, so it can be read only by id. Md also
				// returns the bare path for Notes.
				noteRoutes.R("SELECT", "notes/{id}");
				noteRoutes.R("INSERT", "notes");
				noteRoutes.R("UPDATE", "notes/{id}");
				noteRoutes.R("DELETE", "notes/{id}");
				return new TableRoutes(noteRoutes);
			case Table.Opportunities:
				dQB<string, string> opportunityRoutes = new dQB<string, string>();
				opportunityRoutes.R("SELECT", "opportunities;opportunities/{id}");
				opportunityRoutes.R("INSERT", "opportunities");
				opportunityRoutes.R("UPDATE", "opportunities/{id}");
				opportunityRoutes.R("DELETE", "opportunities/{id}");
				return new TableRoutes(opportunityRoutes);
			case Table.OpportunityCompanies:
				dQB<string, string> opportunityCompanyRoutes = new dQB<string, string>();
				opportunityCompanyRoutes.R("SELECT", "opportunities/{opportunityid}/companies");
				opportunityCompanyRoutes.R("DELETE", "opportunities/{opportunityid}/companies/{id}");
				return new TableRoutes(opportunityCompanyRoutes);
			case Table.OpportunityContacts:
				dQB<string, string> opportunityContactRoutes = new dQB<string, string>();
				opportunityContactRoutes.R("SELECT", "opportunities/{opportunityid}/contacts");
				opportunityContactRoutes.R("DELETE", "opportunities/{opportunityid}/contacts/{id}");
				return new TableRoutes(opportunityContactRoutes);
			case Table.OpportunityGroups:
				dQB<string, string> opportunityGroupRoutes = new dQB<string, string>();
				opportunityGroupRoutes.R("SELECT", "opportunities/{opportunityid}/groups");
				opportunityGroupRoutes.R("DELETE", "opportunities/{opportunityid}/groups/{id}");
				return new TableRoutes(opportunityGroupRoutes);
			// OpportunityNotes supports SELECT only; Md adds format=auto to its URL.
			case Table.OpportunityNotes:
				dQB<string, string> opportunityNoteRoutes = new dQB<string, string>();
				opportunityNoteRoutes.R("SELECT", "opportunities/{opportunityid}/notes");
				return new TableRoutes(opportunityNoteRoutes);
			case Table.OpportunityProducts:
				dQB<string, string> opportunityProductRoutes = new dQB<string, string>();
				opportunityProductRoutes.R("SELECT", "opportunities/{opportunityid}/products");
				// OpportunityProducts is the only child table with an UPDATE route.
				opportunityProductRoutes.R("UPDATE", "opportunities/{opportunityid}/products/{id}");
				opportunityProductRoutes.R("DELETE", "opportunities/{opportunityid}/products/{id}");
				return new TableRoutes(opportunityProductRoutes);
			case Table.Products:
				dQB<string, string> productRoutes = new dQB<string, string>();
				productRoutes.R("SELECT", "products;products/{id}");
				productRoutes.R("INSERT", "products");
				productRoutes.R("UPDATE", "products/{id}");
				productRoutes.R("DELETE", "products/{id}");
				return new TableRoutes(productRoutes);
			// An empty map means no operation is supported.
			default:
				return new TableRoutes(new dQB<string, string>());
			}
		}
		/// <summary>
		/// Holds the operation map in the public Operations field, which callers read by statement
		/// name.
		/// </summary>
		public sealed class TableRoutes {
			public dQB<string, string> Operations;
			public TableRoutes(dQB<string, string> operations) {
				Operations = operations;
			}
		}
	}
}
