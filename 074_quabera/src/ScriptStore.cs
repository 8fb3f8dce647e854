using System;
using System.Collections.Generic;
using System.Text;
namespace quabera
{
	/// <summary>
	/// A read-only view over one script set. The constructor is private, so instances come only
	/// from C and the parameterless static I. Each instance refers either to one inner dictionary
	/// of scriptSets or to its own empty dictionary when the requested set name is unknown. Lookups
	/// on an unknown set therefore miss quietly instead of throwing.
	/// </summary>
	class ScriptStore
	{
		/// <summary>
		/// Maps a set name to that set's script dictionary. The static constructor fills it once
		/// and nothing shown replaces it later. Outer keys are upper-cased with current-culture
		/// ToUpper, the same way C builds its lookup key. The default Dictionary comparer is
		/// ordinal and case-sensitive, so a key stored in any other case would never be found by C.
		/// </summary>
		static Dictionary<string, Dictionary<string, string>> scriptSets;

		/// <summary>
		/// Maps script names to script text for this instance. The initializer gives every new
		/// store an empty dictionary, and C keeps it when the set is missing. Otherwise C swaps it
		/// for the shared inner dictionary, so the instance then reads the very object the static
		/// map holds. Any change made to it through one store would show in every store of that
		/// set.
		/// </summary>
		Dictionary<string, string> scripts = new Dictionary<string, string>();

		private ScriptStore()
		{
		}

		/// <summary>
		/// Runs once, before the first use of any static member, and builds the only script set
		/// defined here. If any Add inside throws, for example because two scripts were given the
		/// same key, the runtime wraps the error in a TypeInitializationException. Every later use
		/// of the class then fails the same way, so the keys added below must stay unique.
		/// </summary>
		static ScriptStore()
		{
			// The outer map is created before anything is added, so the first scriptSets.Add below
			// has a target. The brace block that follows only limits the scope of the local
			// scriptSet and builder variables.
			scriptSets = new Dictionary<string, Dictionary<string, string>>();
			{
				// One dictionary holds the whole set. It is registered in scriptSets before any
				// script is added to it. That order works because the outer map stores the
				// reference, so every script added afterwards is visible through scriptSets
				// without being added again.
				Dictionary<string, string> scriptSet = new Dictionary<string, string>();
				scriptSets.Add("GoogleContacts".ToUpper(), scriptSet);
				// Declared once and reused for each long script. The variable is pointed at a
				// fresh StringBuilder before each script, so the text of one script never carries
				// into the next.
				StringBuilder builder = null;
				// A new builder per script matters because ToString below returns a snapshot while
				// the builder keeps its content. Appending the next script to the same builder
				// would put the whole previous script in front of it.
				builder = new StringBuilder();
				// Opening element of the ContactGroups script. The api, xs and other prefixes
				// declared on it are the ones this script's later elements and attributes use, and
				// the api and other prefixes are bound to the same namespace. Append adds no
				// separator, so this element and the leading spaces of the next fragment run
				// straight into each other.
				builder.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/ns?v1\">");
				// The info element describes the table. other:select holds three
				// semicolon-separated templates: contactGroups, contactGroups/{resourceName} and
				// contactGroups:batchGet. This fragment ends with a space and the next one starts
				// directly with the insert attribute, so that space is the only separator between
				// the two attributes once the fragments are joined.
				builder.Append("    <api:info title=\"ContactGroups\" desc=\"Create, update, delete and query Contact Groups.\" other:select=\"contactGroups;contactGroups/{resourceName};contactGroups:batchGet\" ");
				// Insert and update templates. Append puts nothing between fragments, so the
				// whitespace that separates attributes has to live inside the string literals.
				// Here the tab at the start of the next fragment keeps this update value apart
				// from the delete attribute.
				builder.Append("other:insert=\"contactGroups\" other:update=\"contactGroups/{resourceName}\"");
				// Delete uses the same single-group template as update and the second select path.
				// All three address one group through the {resourceName} placeholder.
				builder.Append("\tother:delete=\"contactGroups/{resourceName}\"");
				builder.Append("\tother:relativexpath=\"/json/contactGroups;/json/*/contactGroup\" other:singlerelativexpath=\"/json\"");
				// The three bulk flags are all false for this table. The closing angle bracket at
				// the end of this fragment finishes the info start tag begun in the fragment with
				// the title, so the attribute list of info spans five Append calls.
				builder.Append(" other:supportsbulkinsert=\"false\" other:supportsbulkupdate=\"false\" other:supportsbulkdelete=\"false\">");
				// Id is the key column, marked read-only and filterable. Its definition continues
				// over the next three fragments, where the runs of spaces only separate
				// attributes. The element closes with the self-closing slash in the desc fragment.
				builder.Append("    <attr name=\"Id\"                     xs:type=\"string\"        readonly=\"true\"     key=\"true\"      other:filterable=\"true\"    ");
				builder.Append("                                             ");
				// filterName pairs a parameter name with each supported operator, separated by
				// semicolons: resourceName with = and resourceNames with in. These match the two
				// operators listed next in supportedoperators.
				builder.Append("other:filterName=\"resourceName:=;resourceNames:in\"                                  ");
				builder.Append("other:supportedoperators=\"=,in\"                                                                                     desc=\"The Id of the contact group.\" />");
				// ResourceName has no filter attributes, only an internalName of resourceName. The
				// padding in the following fragment is spaces and tabs, which XML treats as
				// ordinary separators between attributes.
				builder.Append("    <attr name=\"ResourceName\"           xs:type=\"string\"      \treadonly=\"true\"     \t\t                                    ");
				builder.Append("other:internalName=\"resourceName\"           \t\t\t\t\t\t\t\t\t\t\t\t\t                                                                                                                                         ");
				builder.Append("           desc=\"The ResourceName of the contact group.\" />");
				// ETag reads internalName etag and, like ResourceName and FormattedName, carries
				// no supportsSelect. Its desc sits two fragments later, after a run of tabs.
				builder.Append("    <attr name=\"ETag\"            \t\txs:type=\"string\"   \t\treadonly=\"true\"  \t\t\t\t \t\t\t\t\t\t\t\tother:internalName=\"etag\"   ");
				builder.Append("                \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t   ");
				builder.Append(" desc=\"The HTTP entity tag of the resource.\" />");
				// Name is the first writable column here (readonly false). It adds supportsSelect
				// and an inupdateName of contactGroup/name, a slash path under a contactGroup
				// parent, while its internalName is the flat name.
				builder.Append("    <attr name=\"Name\"                   xs:type=\"string\"      \treadonly=\"false\"                    \t\t\t\t\t\t\tother:internalName=\"name\"   ");
				builder.Append("                                                                    other:supportsSelect=\"true\"\t \t\t\t\t\t\t\t\t\t\t\t\t  other:inupdateName=\"contactGroup/name\"");
				builder.Append("\t\t\t\t\t\t\t\tdesc=\"The name of the contact group.\" />");
				// GroupType is read-only but selectable, and maps to internalName groupType. The
				// desc that closes it is in the next fragment after a long tab run.
				builder.Append("    <attr name=\"GroupType\"              xs:type=\"string\"      \treadonly=\"true\"                     \t\t\t\t\t\t\tother:internalName=\"groupType\"   ");
				builder.Append("                                                                other:supportsSelect=\"true\"\t \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The contact group type.\" />");
				// FormattedName maps to formattedName and has neither supportsSelect nor any
				// filter or update attribute.
				builder.Append("    <attr name=\"FormattedName\"          xs:type=\"string\"      \treadonly=\"true\"                     \t\t\t\t\t\t\tother:internalName=\"formattedName\"     ");
				builder.Append("     \t \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        desc=\"The group name formatted in the viewer's account locale.\" />");
				// MemberCount is typed integer and is filterable. Its filterName is maxMembers, so
				// the filter parameter name differs from the column name, and supportedoperators
				// in the next fragment allows only =.
				builder.Append("    <attr name=\"MemberCount\"          \txs:type=\"integer\"      \treadonly=\"true\"                     other:filterable=\"true\"\t\tother:internalName=\"memberCount\"     ");
				builder.Append("     \tother:filterName=\"maxMembers\"                       other:supportsSelect=\"true\"\t \tother:supportedoperators=\"=\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The total number of contacts in the group irrespective of max members in specified in the request.\" />");
				// MemberResourceNames carries other:aggregate with the root-relative path
				// /memberResourceNames instead of a selectName. ClientData below uses the same
				// aggregate form.
				builder.Append("    <attr name=\"MemberResourceNames\"    xs:type=\"string\"      \treadonly=\"true\"                     \t\t\t\t\t\t\tother:internalName=\"memberResourceNames\"    \t\t\t\t\t\t\t\t                                                    other:aggregate=\"/memberResourceNames\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The list of contact person resource names that are members of the contact group.\" />");
				// MetadataUpdatedTime is the only datetime column in this script. It and
				// MetadataDeleted use dotted internalName paths, metadata.updateTime and
				// metadata.deleted, and both give metadata as selectName: one parent field, two
				// different children.
				builder.Append("    <attr name=\"MetadataUpdatedTime\"    xs:type=\"datetime\"    \treadonly=\"true\"                     \t\t\t\t\t\t\tother:internalName=\"metadata.updateTime\"    ");
				builder.Append("                                                    other:supportsSelect=\"true\"\t\t\t\t\t\t\t\t                      other:selectName=\"metadata\"\t \t\t\t\t\t\t\t\t\t\tdesc=\"The metadata of the contact group.\" />");
				// MetadataDeleted is typed boolean. Apart from its type and the last step of its
				// internalName path, its attributes match those of MetadataUpdatedTime.
				builder.Append("    <attr name=\"MetadataDeleted\"     \txs:type=\"boolean\"    \treadonly=\"true\"                     \t\t\t\t\t\t\tother:internalName=\"metadata.deleted\"    \t         ");
				builder.Append("                             other:supportsSelect=\"true\"\t\t\t\t\t\t\t\t                      other:selectName=\"metadata\"\t \t\t\t\t\t\t\t\t\t\tdesc=\"The metadata of the contact group.\" />");
				// ClientData is writable. It combines aggregate /clientData with an inupdateName
				// of contactGroup/clientData, and the two input elements that follow give key and
				// value paths beneath it.
				builder.Append("    <attr name=\"ClientData\"     \t\txs:type=\"string\"    \treadonly=\"false\"                     \t\t\t\t\t\t\tother:internalName=\"clientData\"     \t\t    ");
				builder.Append("                                other:supportsSelect=\"true\"\t\tother:aggregate=\"/clientData\"\t\t\t\t  other:inupdateName=\"contactGroup/clientData\"\t\t\t\t\t\t\tdesc=\"The group's client data.\" />");
				// Inputs are parameters rather than columns. ClientDataKey and ClientDataValue
				// share updateName clientData, and their inupdateName paths differ only in the
				// last step, key versus value, both under element 0 of contactGroup/clientData.
				builder.Append("    <input name=\"ClientDataKey\"     \txs:type=\"string\"    \t\t\t\t\t                     \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t    other:updateName=\"clientData\"\t");
				builder.Append("                              other:inupdateName=\"contactGroup/clientData[0]/key\"     \t\t\t\tdesc=\"The client specified key of the client data.\" />");
				// ClientDataValue matches ClientDataKey except for the final value step of its
				// update path and its desc.
				builder.Append("    <input name=\"ClientDataValue\"     \txs:type=\"string\"    \t\t\t\t\t                     \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t    other:updateName=\"clientData\"\t");
				builder.Append("                              other:inupdateName=\"contactGroup/clientData[0]/value\"    \t\t\t\tdesc=\"The client specified value of the client data.\" />");
				// Closes info. The spaces on either side of the tag are inside the literal and are
				// just whitespace between elements.
				builder.Append("  </api:info>  ");
				// The XML comment is text inside the script, not a C# comment. The nested
				// api:script blocks after it are per-method handlers. Each of the four sets
				// operationName and then pushes the same op name, so the operationName value is
				// what tells GET, POST, MERGE and DELETE apart.
				builder.Append("  <!-- Operation definitions -->");
				// GET maps to SelectOp. Inside the block the set comes before the push, so
				// operationName is already in place when the op named
				// googlecontactsv2adoProviderOperationCaller is reached.
				builder.Append("  <api:script method=\"GET\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"SelectOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				// POST maps to InsertOp. The info block above lists contactGroups as the insert
				// template alongside it.
				builder.Append("  <api:script method=\"POST\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"InsertOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				// MERGE is the method name used for updates here, and it maps to UpdateOp.
				builder.Append("  <api:script method=\"MERGE\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"UpdateOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				// DELETE maps to DeleteOp and pushes the same op as the other three. A new method
				// would need one more block of this shape with its own operationName value.
				builder.Append("  <api:script method=\"DELETE\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"DeleteOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				// Closes the outer api:script opened by the first fragment. The finished string
				// holds one root element with info and the four method blocks as children.
				builder.Append("</api:script>");
				scriptSet.Add("CONTACTGROUPS.RSD", builder.ToString());
				// Fresh builder for the ContactOrganizations script, so nothing from the
				// ContactGroups text carries over.
				builder = new StringBuilder();
				// Same root element and namespace declarations as ContactGroups, so the api, xs
				// and other prefixes mean the same thing in this script.
				builder.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/ns?v1\">");
				// ContactOrganizations is select-only. Its info lists no insert, update or delete
				// templates, and only a GET handler follows.
				builder.Append("    <api:info title=\"ContactOrganizations\" desc=\"This view specifies all the details of the Contact's Organizations\" ");
				// other:select lists people/{resourceName} and people:batchGet. relativexpath and
				// singlerelativexPath each give two semicolon-separated paths, a person node and
				// its organizations child. other:entity names Contacts, and the closing angle
				// bracket here ends the info start tag.
				builder.Append("other:select=\"people/{resourceName};people:batchGet\" other:relativexpath=\"/json/responses/person;/json/responses/person/organizations\" other:singlerelativexPath=\"/json;/json/organizations\" other:entity=\"Contacts\">");
				// Id is filterable with the same resourceName and resourceNames filter pair as
				// ContactGroups, but carries no key attribute here.
				builder.Append("    <attr name=\"Id\"                 xs:type=\"string\"      readonly=\"true\"       other:filterable=\"true\"  ");
				builder.Append("                                           other:filtername=\"resourceName:=;resourceNames:in\"                          other:supportedOperators=\"=,in\"                                 desc=\"The Id of the contact.\" />");
				// ResourceName maps to resourceName and is read-only. The long tab run in the next
				// fragment only pads the attribute list before desc.
				builder.Append("    <attr name=\"ResourceName\"      \txs:type=\"string\"      readonly=\"true\"     \t                          other:internalName=\"resourceName\"  ");
				builder.Append("                                        \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The resource name of the contact.\" />");
				// Each organization column from here on follows one pattern: internalName is the
				// field inside an organization entry, selectName is organizations, and the
				// writable ones add an inupdateName of organizations[0]/ plus that field. Current,
				// for instance, updates organizations[0]/current, so every update path in this
				// script targets element 0 of the array.
				builder.Append("    <attr name=\"Current\"      \t\txs:type=\"boolean\"     readonly=\"false\"     \t                          other:internalName=\"current\"   \t\t\tother:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/current\"   \t\t\t\tdesc=\"True if organization is the person's current organization.\" />");
				// Department follows the organization pattern: internalName department, selectName
				// organizations, update path organizations[0]/department.
				builder.Append("    <attr name=\"Department\"      \txs:type=\"string\"      readonly=\"false\"     \t                          other:internalName=\"department\"   \t\tother:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/department\"   \t\t\t\tdesc=\"The person's department at the organization.\" />");
				builder.Append("    <attr name=\"Domain\"      \t\txs:type=\"string\"      readonly=\"false\"     \t                          other:internalName=\"domain\"   \t\t\tother:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/domain\"   \t\t\t\t\tdesc=\"The domain name associated with the organization.\" />");
				// FormattedType is read-only, and it is the one organization-field column here
				// without an inupdateName.
				builder.Append("    <attr name=\"FormattedType\"      xs:type=\"string\"      readonly=\"true\"     \t                          other:internalName=\"formattedType\"    \tother:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  \t\t\tdesc=\"The type of the organization translated and formatted in the viewer's account locale.\" />");
				builder.Append("    <attr name=\"JobDescription\"     xs:type=\"string\"      readonly=\"false\"     \t                          other:internalName=\"jobDescription\"   \tother:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/jobDescription\" \t\t\tdesc=\"The person's job description at the organization.\" />");
				builder.Append("    <attr name=\"Location\"      \t\txs:type=\"string\"      readonly=\"false\"     \t                          other:internalName=\"location\"   \t\t    other:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/location\"   \t\t\t\tdesc=\"The location of the organization office the person works at.\" />");
				// The Name column of this view reads the organization's name field, not the
				// contact's name, because selectName is organizations and the update path is
				// organizations[0]/name.
				builder.Append("    <attr name=\"Name\"      \t\t\txs:type=\"string\"      readonly=\"false\"     \t                          other:internalName=\"name\"   \t\t\t    other:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/name\"   \t\t\t\t\tdesc=\"The name of the organization.\" />");
				builder.Append("    <attr name=\"PhoneticName\"      \txs:type=\"string\"      readonly=\"false\"     \t                          other:internalName=\"phoneticName\"   \t    other:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/phoneticName\"   \t\t\tdesc=\"The phonetic name of the organization.\" />");
				// StartDate and EndDate are the only columns in this script typed date. Current is
				// boolean, and the other columns are string.
				builder.Append("    <attr name=\"StartDate\"          xs:type=\"date\"        readonly=\"false\"                        other:internalName=\"startDate\"            other:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/startDate\"  \t\t\t    desc=\"The start date when the person joined the organization.\" />");
				builder.Append("    <attr name=\"EndDate\"           \txs:type=\"date\"        readonly=\"false\"                        other:internalName=\"endDate\"              other:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/endDate\"    \t\t\t    desc=\"The end date when the person left the organization.\" />");
				// Symbol, Title and Type close the column list, each writable with its own
				// organizations[0] update path.
				builder.Append("    <attr name=\"Symbol\"           \txs:type=\"string\"      readonly=\"false\"     \t                          other:internalName=\"symbol\"     \t\t    other:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/symbol\"     \t\t\t\tdesc=\"The symbol associated with the organization.\" />");
				builder.Append("    <attr name=\"Title\"           \txs:type=\"string\"      readonly=\"false\"     \t                          other:internalName=\"title\"     \t\t\tother:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/title\"     \t\t\t\tdesc=\"The contact's job title at the organization.\" />");
				builder.Append("    <attr name=\"Type\"           \txs:type=\"string\"      readonly=\"false\"     \t                          other:internalName=\"type\"     \t\t\tother:supportsSelect=\"true\"        other:selectName=\"organizations\"");
				builder.Append("\t\t\tother:inupdateName=\"organizations[0]/type\"     \t\t\t\t\tdesc=\"The type of the organization.\" />");
				// Closes info for ContactOrganizations; only one handler follows.
				builder.Append("  </api:info>  ");
				builder.Append("  <!-- Operation definitions -->");
				// This GET block is the only handler in the script, so POST, MERGE and DELETE have
				// no block here.
				builder.Append("  <api:script method=\"GET\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"SelectOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				// Closes the outer api:script. The leading spaces are whitespace only and do not
				// change the structure.
				builder.Append("  </api:script>");
				// Stored under CONTACTORGANIZATIONS.RSD, in the same upper-case-with-extension
				// form as the other keys.
				scriptSet.Add("CONTACTORGANIZATIONS.RSD", builder.ToString());
				// Fresh builder for the largest script, ContactsInternal. Its many Append calls
				// split attributes, and sometimes single words, across fragments.
				builder = new StringBuilder();
				// Opening element with the same three prefix declarations as the earlier table
				// scripts.
				builder.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/ns?v1\">");
				builder.Append("  <api:info title=\"ContactsInternal\" desc=\"Set the name of this table to any of your ContactGroups(GroupName) to create, update, delete, and query Google contacts.\" ");
				// ContactsInternal carries other:isinternal true, as do PeopleConnectionsInternal
				// and sys_extensionColumns. The templates mix plain paths with verbs after a
				// colon: people:createContact for insert, people/{resourceName}:updateContact for
				// update and people/{resourceName}:deleteContact for delete. subrelativexpath,
				// pointing at /json/responses/person, appears only in this script.
				builder.Append("other:isinternal=\"true\" other:select=\"people/{resourceName};people:batchGet\" other:insert=\"people:createContact\" other:update=\"people/{resourceName}:updateContact\" other:delete=\"people/{resourceName}:deleteContact\" other:relativexpath=\"/json\" other:singlerelativexpath=\"/json;/json/names\" other:subrelativexpath=\"/json/responses/person\">");
				// Id is the key and, as in ContactGroups, filters through resourceName with = and
				// resourceNames with in. The next several fragments are only tabs and spaces
				// before desc. Each attribute that starts a fragment still needs whitespace before
				// it, at the end of the previous fragment or at its own start.
				builder.Append("    <attr name=\"Id\"               \t\t\txs:type=\"string\"      readonly=\"true\"   key=\"true\"\t\t");
				builder.Append("other:filterable=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t   ");
				builder.Append(" other:filterName=\"resourceName:=;resourceNames:in\"\t\t\t\t\tother:supportedoperators=\"=,in\"");
				builder.Append("\t\t    ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                                   desc=\"The Id of the contact.\" />");
				builder.Append("    <attr name=\"ResourceName\"               xs:type=\"string\"      readonly=\"true\"   \t\t\t\t\t\t\t\t\t\t      \t");
				builder.Append("other:internalName=\"resourceName\"                   \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t    ");
				builder.Append("                            desc=\"The ResourceName of the contact.\" />");
				// Etag maps to etag and, like ResourceName, has no select or update attributes.
				builder.Append("    <attr name=\"Etag\"                       xs:type=\"string\"      readonly=\"true\"                    ");
				builder.Append("\t\t\t\t\t\t\t\t\tother:internalName=\"etag\"                           \t\t\t\t\t\t                               ");
				builder.Append("\t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                desc=\"The ETag of the resource. (Note that the quotation marks are part of the ETag.)\" />");
				// The name columns read element 0 of the names array in two notations.
				// internalName uses a dotted index, names.0.honorificPrefix, while inupdateName
				// uses brackets and slashes, names[0]/honorificPrefix, so a new name field must be
				// written in both forms. selectName and updateName are both names.
				builder.Append("    <attr name=\"NamePrefix\"                 xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.honorificPrefix\"            \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                    ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\tother:updateName=\"names\"            other:inupdateName=\"names[0]/honorificPrefix\"        ");
				builder.Append("                        \t\t                                        desc=\"The honorific prefixes, such as Mrs. or Dr.\" />");
				// FullName reads names.0.displayName and, unlike the neighbouring name columns,
				// has no updateName or inupdateName.
				builder.Append("    <attr name=\"FullName\"                   xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.displayName\"            \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t                                ");
				builder.Append("\t                                        \t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The display name formatted according to the locale specified by the viewer's account.\" />");
				// GivenName, MiddleName and FamilyName share one pattern: writable, internalName
				// names.0 plus the field, selectName and updateName names, and inupdateName
				// names[0]/ plus the field.
				builder.Append("    <attr name=\"GivenName\"                  xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.givenName\"             \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t");
				builder.Append("other:updateName=\"names\"         \tother:inupdateName=\"names[0]/givenName\"  \t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The given name of the contact.\" />");
				builder.Append("    <attr name=\"MiddleName\"                 xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.middleName\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t");
				builder.Append("other:updateName=\"names\"         \tother:inupdateName=\"names[0]/middleName\" \t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The middle name of the contact.\" />");
				builder.Append("    <attr name=\"FamilyName\"                 xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.familyName\"             \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                         ");
				builder.Append("               other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\tother:updateName=\"names\"         \tother:inupdateName=\"names[0]/familyName\" \t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The family name of the contact.\" />");
				// NameSuffix completes the plain name group with honorificSuffix in both path
				// forms. Its desc is in a separate fragment after a tab run.
				builder.Append("    <attr name=\"NameSuffix\"                 xs:type=\"string\"      readonly=\"false\"\t\t\t\t");
				builder.Append("                     \t\t\t\tother:internalName=\"names.0.honorificSuffix\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                    ");
				builder.Append("other:supportsSelect=\"true\"\t\tother:selectName=\"names\"     \t\t\t    other:updateName=\"names\"\t\t    other:inupdateName=\"names[0]/honorificSuffix\"     \t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("    desc=\"The honorific suffixes, such as Jr.\" />");
				// The phonetic name columns mirror the plain ones with phonetic-prefixed fields.
				// PhoneticGivenName, for example, reads names.0.phoneticGivenName and updates
				// names[0]/phoneticGivenName, and all of them share the names selectName and
				// updateName.
				builder.Append("    <attr name=\"PhoneticNamePrefix\"         xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.phoneticHonorificPrefix\"            \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                            ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\tother:updateName=\"names\"            other:inupdateName=\"names[0]/phoneticHonorificPrefix\"        ");
				builder.Append("                        \t\t                                desc=\"The Phonetic honorific prefixes, such as Mrs. or Dr.\" />");
				// PhoneticFullName is writable and reads phoneticFullName, with the same names
				// selectName and updateName as its neighbours.
				builder.Append("    <attr name=\"PhoneticFullName\"           xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.phoneticFullName\"            \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                    ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\tother:updateName=\"names\"           \tother:inupdateName=\"names[0]/phoneticFullName\"       ");
				builder.Append("                                \t\t\t\t\t\t\t\t    desc=\"The Phonetic display name formatted according to the locale specified by the viewer's account.\" />");
				builder.Append("    <attr name=\"PhoneticGivenName\"          xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.phoneticGivenName\"             \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\tother:updateName=\"names\"         \tother:inupdateName=\"names[0]/phoneticGivenName\"  \t\t\t\t      ");
				builder.Append("                                          \t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The Phonetic given name of the contact.\" />");
				builder.Append("    <attr name=\"PhoneticMiddleName\"         xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.phoneticMiddleName\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\tother:updateName=\"names\"         \tother:inupdateName=\"names[0]/phoneticMiddleName\" \t\t\t\t      ");
				builder.Append("                                          \t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The Phonetic middle name of the contact.\" />");
				builder.Append("    <attr name=\"PhoneticFamilyName\"         xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"names.0.phoneticFamilyName\"             \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\tother:updateName=\"names\"         \tother:inupdateName=\"names[0]/phoneticFamilyName\" \t\t\t\t      ");
				builder.Append("                                          \t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The Phonetic family name of the contact.\" />");
				builder.Append("    <attr name=\"PhoneticNameSuffix\"         xs:type=\"string\"      readonly=\"false\"\t\t\t\t");
				builder.Append("                     \t\t\t\tother:internalName=\"names.0.phoneticHonorificSuffix\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                            ");
				builder.Append("other:supportsSelect=\"true\"\t\tother:selectName=\"names\"     \t\t\t    other:updateName=\"names\"\t\t    other:inupdateName=\"names[0]/phoneticHonorificSuffix\"     \t\t\t\t\t\t\t\t\t\t\t\t\t            ");
				builder.Append("desc=\"The Phonetic honorific suffixes, such as Jr.\" />");
				// NickNames is the first column outside the names group, so its selectName and
				// updateName switch to nicknames. It reads nicknames.0.value and updates
				// nicknames[0]/value.
				builder.Append("    <attr name=\"NickNames\"                  xs:type=\"string\"      readonly=\"false\"\t\t\t\t");
				builder.Append("                     \t\t\t\tother:internalName=\"nicknames.0.value\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        ");
				builder.Append("other:supportsSelect=\"true\"\t\tother:selectName=\"nicknames\"     \t\t\tother:updateName=\"nicknames\"\t\tother:inupdateName=\"nicknames[0]/value\"     \t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The nickname of the contact.\" />");
				// Birthday is typed date. It reads birthdays.0.text but its inupdateName ends in
				// date, so the read path and the update path name different fields of the same
				// entry.
				builder.Append("    <attr name=\"Birthday\"                \txs:type=\"date\"        readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"birthdays.0.text\"           \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"birthdays\"  \t\t\t\tother:updateName=\"birthdays\"     \tother:inupdateName=\"birthdays[0]/date\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The birthday of the contact. The format of the date is yyyy-mm-dd.\" />");
				// GenderAddressMeAs and Gender share selectName and updateName genders, and read
				// the addressMeAs and value fields of element 0.
				builder.Append("    <attr name=\"GenderAddressMeAs\"          xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"genders.0.addressMeAs\"          \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"genders\"    \t\t\t\tother:updateName=\"genders\"       \tother:inupdateName=\"genders[0]/addressMeAs\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The type of pronoun that should be used to address the contact.\" />");
				builder.Append("    <attr name=\"Gender\"                     xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"genders.0.value\"                \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"genders\"    \t\t\t\tother:updateName=\"genders\"       \tother:inupdateName=\"genders[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The gender for the contact.\" />");
				// Photos is read-only with only a select path, photos.0.url, and no update
				// attributes. Photo changes appear further down as inputs of the
				// UpdateOrDeleteContactPhoto procedure.
				builder.Append("    <attr name=\"Photos\"                     xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"photos.0.url\"                         \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        ");
				builder.Append("other:supportsSelect=\"true\"\t   \tother:selectName=\"photos\"     \t\t\t\t\t\t\t\t\t\t        \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The contact's photo.\" />");
				// The email columns use an array form. internalName names the whole emailAddresses
				// array, isArray is true, valueType gives a field name (value here) and rel_type
				// carries a label such as home. UnlabeledEmailAddresses has no rel_type, which is
				// what sets it apart from the labelled columns.
				builder.Append("    <attr name=\"UnlabeledEmailAddresses\"    xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                     \t\t\t\tother:internalName=\"emailAddresses\"             \t                            \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"emailAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The unlabeled email addresses of the contact. Multiple email addresses should be separated by semi-colon.\" />");
				// HomeEmailAddresses differs from the unlabeled column only by rel_type home.
				// WorkEmailAddresses and OtherEmailAddresses change just that value.
				builder.Append("    <attr name=\"HomeEmailAddresses\"         xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                     \t\t\t\tother:internalName=\"emailAddresses\"             \tother:rel_type=\"home\"         \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"emailAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The home email addresses of the contact. Multiple email addresses should be separated by semi-colon.\" />");
				// WorkEmailAddresses uses rel_type work and the same emailAddresses[0]/value
				// update path as the other email value columns.
				builder.Append("    <attr name=\"WorkEmailAddresses\"         xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                     \t\t\t\tother:internalName=\"emailAddresses\"             \tother:rel_type=\"work\"         \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"emailAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The work email addresses of the contact. Multiple email addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherEmailAddresses\"        xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                     \t\t\t\tother:internalName=\"emailAddresses\"             \tother:rel_type=\"other\"        \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"emailAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The other email addresses of the contact. Multiple email addresses should be separated by semi-colon.\" />");
				// The name attribute's value is split across this fragment and the next. Append
				// joins them with nothing in between, giving CustomEmailAddressTypes, so any
				// whitespace added at either side of the split would end up inside the column
				// name.
				builder.Append("    <attr name=\"");
				// Second half of the split column name. Its opening quote is in the previous
				// fragment, and its closing quote starts this one.
				builder.Append("CustomEmailAddressTypes\"    xs:type=\"string\"      readonly=\"false\"");
				// Custom columns come in type and value pairs that share rel_type type and
				// iscustom true. The type half has no valueType and its inupdateName ends in
				// /type; the value half adds valueType value and ends in /value. Each half's desc
				// points at the other.
				builder.Append("\t\t\t\t                     \t\t\t\tother:internalName=\"emailAddresses\"                 other:rel_type=\"type\"                                                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"emailAddresses[0]/type\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("other:iscustom=\"true\"   desc=\"The custom type of the email address. This attribute should be used along with CustomEmailAddresses. Multiple custom types should be separated by semi-colon.\" />");
				// CustomEmailAddresses is the value half of the custom email pair, reading the
				// value field under rel_type type.
				builder.Append("    <attr name=\"CustomEmailAddresses\"   \txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                     \t\t\t\tother:internalName=\"emailAddresses\"           \t\tother:rel_type=\"type\"       \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"emailAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("other:iscustom=\"true\"   desc=\"The custom value of the email address. This attribute should be used along with CustomEmailAddressTypes. Multiple custom emailAddresses should be separated by semi-colon.\" />");
				// Phone columns use the same array form over phoneNumbers. Each labelled column
				// sets rel_type, reads valueType value and updates phoneNumbers[0]/value, like the
				// other phone value columns.
				builder.Append("    <attr name=\"UnlabeledPhoneNumbers\"      xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                                                   other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The unlabeled phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				// HomePhoneNumbers uses rel_type home. Work, mobile and other follow in the same
				// shape.
				builder.Append("    <attr name=\"HomePhoneNumbers\"          \txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"home\"       \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The home phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkPhoneNumbers\"          \txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"work\"       \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The work phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"MobilePhoneNumbers\"        \txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"mobile\"     \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The mobile phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherPhoneNumbers\"        \txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"other\"    \t    other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The homeFax phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				// Fax, pager, main and voice numbers live in the same phoneNumbers array and
				// differ only by rel_type: homeFax here, then workFax, otherFax, pager and so on.
				builder.Append("    <attr name=\"HomeFaxes\"        \t\t\txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"homeFax\"    \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The workFax phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkFaxes\"        \t\t\txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"workFax\"   \t    other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The otherFax phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherFaxes\"        \t\t\txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"otherFax\"      \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The pager phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				// Pagers uses rel_type pager and shares the phoneNumbers[0]/value update path.
				builder.Append("    <attr name=\"Pagers\"        \t\t\t\txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"pager\" \t        other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The workMobile phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkMobilePhoneNumbers\"     xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"workMobile\"  \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The workPager phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkPagers\"                 xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"workPager\"     \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The main phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				// MainPhoneNumbers uses rel_type main, and the next column uses googleVoice.
				builder.Append("    <attr name=\"MainPhoneNumbers\"           xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"main\"       \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The googleVoice phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				// GoogleVoicePhoneNumbers is the last labelled phone column before the custom
				// pair.
				builder.Append("    <attr name=\"GoogleVoicePhoneNumbers\"    xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"googleVoice\"    other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The other phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				// CustomPhoneNumberTypes is the type half of the custom phone pair, with no
				// valueType and an update path ending in /type.
				builder.Append("    <attr name=\"CustomPhoneNumberTypes\"     \txs:type=\"string\"      readonly=\"false\"");
				// The rel_type value type is split here: the literal ends right after type, and
				// its closing quote opens the next fragment, so the two must stay adjacent.
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"type");
				builder.Append("\"                                                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/type\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("other:iscustom=\"true\"   desc=\"The custom type of the phone number. This attribute should be used along with CustomPhoneNumbers. Multiple custom types should be separated by semi-colon.\" />");
				// CustomPhoneNumbers is the value half of the pair. Its whole attribute list,
				// through desc, fits in two fragments.
				builder.Append("    <attr name=\"CustomPhoneNumbers\"    \t\txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t                   \t\t\t\t\tother:internalName=\"phoneNumbers\"                   other:rel_type=\"type\"     \t    other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"phoneNumbers[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the phone number. This attribute should be used along with CustomPhoneNumberTypes. Multiple custom phone numbers should be separated by semi-colon.\" />");
				// Address columns read the addresses array with valueType formattedValue and
				// update addresses[0]/formattedValue. The country, city and other part columns
				// near the end of the script reuse the same array with other valueType values and
				// no inupdateName.
				builder.Append("    <attr name=\"UnlabeledAddresses\"         xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                                                      other:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"addresses[0]/formattedValue\"\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The unlabeled addresses of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// HomeAddresses uses rel_type home, and WorkAddresses and OtherAddresses below
				// change only that label.
				builder.Append("    <attr name=\"HomeAddresses\"              xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"home\"         \tother:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"addresses[0]/formattedValue\"\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The home addresses of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkAddresses\"              xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"work\"         \tother:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"addresses[0]/formattedValue\"\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The work addresses of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherAddresses\"             xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"other\"        \tother:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"addresses[0]/formattedValue\"\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                        desc=\"The other addresses of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// CustomAddressTypes is the type half of the custom address pair, with no
				// valueType and an update path of addresses[0]/type.
				builder.Append("    <attr name=\"CustomAddressTypes\"         xs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"type\"                                                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"addresses[0]/type\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("other:iscustom=\"true\"   desc=\"The custom type of the address. This attribute should be used along with CustomAddresses. Multiple custom types should be separated by semi-colon.\" />");
				// CustomAddresses is the value half, reading formattedValue under rel_type type.
				builder.Append("    <attr name=\"CustomAddresses\"        \txs:type=\"string\"      readonly=\"false\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"type\"       \tother:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"addresses[0]/formattedValue\"\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("other:iscustom=\"true\"   desc=\"The custom value of the address. This attribute should be used along with CustomAddressTypes. Multiple custom emailAddresses should be separated by semi-colon.\" />");
				// AgeRanges is read-only and reads ageRanges.0.ageRange with selectName ageRanges
				// and no update attributes.
				builder.Append("    <attr name=\"AgeRanges\"                  xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"ageRanges.0.ageRange\"           \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"ageRanges\"        \t\t                         \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"An age range of a contact.\" />");
				// Biography and BiographyContentType read the value and contentType of element 0
				// of biographies and share its selectName and updateName.
				builder.Append("    <attr name=\"Biography\"                  xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"biographies.0.value\"            \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"biographies\"\t\t\t\tother:updateName=\"biographies\"   \tother:inupdateName=\"biographies[0]/value\"      \t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The short biography of the contact.\" />");
				builder.Append("    <attr name=\"BiographyContentType\"       xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"biographies.0.contentType\"      \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        ");
				builder.Append("other:supportsSelect=\"true\"    \tother:selectName=\"biographies\"\t\t\t\tother:updateName=\"biographies\"   \tother:inupdateName=\"biographies[0]/contentType\"\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The content type of the biography of the contact.\" />");
				// The calendar URL columns are read-only, use valueType url and pick entries by
				// rel_type home, freeBusy or work. The desc of HomeCalendarUrls continues into the
				// next fragment.
				builder.Append("    <attr name=\"HomeCalendarUrls\"           xs:type=\"string\"      readonly=\"true\"                    ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"calendarUrls\"                   other:rel_type=\"home\"          \tother:valueType=\"url\"                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\tother:inupdateName=\"calendarUrls[0]/url\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The home calendar urls of the contact. Multiple calendar urls should be separated ");
				builder.Append("by semi-colon.\" />");
				// FreeBusyCalendarUrls uses rel_type freeBusy and the calendarUrls[0]/url update
				// path.
				builder.Append("    <attr name=\"FreeBusyCalendarUrls\"       xs:type=\"string\"      readonly=\"true\"                    ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"calendarUrls\"                   other:rel_type=\"freeBusy\"      \tother:valueType=\"url\"                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\tother:inupdateName=\"calendarUrls[0]/url\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The freeBusy calendar urls of the contact. Multiple calendar urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkCalendarUrls\"           xs:type=\"string\"      readonly=\"true\"                    ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"calendarUrls\"                   other:rel_type=\"work\"          \tother:valueType=\"url\"                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\tother:inupdateName=\"calendarUrls[0]/url\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The work calendar urls of the contact. Multiple calendar urls should be separated by semi-colon.\" />");
				// CustomCalendarUrlTypes starts with a tab rather than spaces, which XML treats
				// the same. It is the type half of the custom calendar pair.
				builder.Append("\t<attr name=\"CustomCalendarUrlTypes\"     xs:type=\"string\"      readonly=\"true\"                    ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"calendarUrls\"                   other:rel_type=\"type\"          ");
				builder.Append("\t                                        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\tother:inupdateName=\"calendarUrls[0]/type\"\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the address. This attribute should be used along with CustomCalendarUrls. Multiple custom types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomCalendarUrls\"    \t\txs:type=\"string\"      readonly=\"true\"                    ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"calendarUrls\"                   other:rel_type=\"type\"          \tother:valueType=\"url\"                   other:isArray=\"true\"");
				// The inupdateName value is split inside a word: calendar here and Urls[0]/url in
				// the next fragment join into calendarUrls[0]/url.
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\tother:inupdateName=\"calendar");
				builder.Append("Urls[0]/url\"\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the address. This attribute should be used along with CustomCalendarUrlTypes. Multiple custom calendar urls should be separated by semi-colon.\" />");
				// ClientData uses aggregate /clientData, as in ContactGroups. The key and value
				// inputs near the end of this info block write clientData[0]/key and
				// clientData[0]/value directly, without the contactGroup/ parent used in the group
				// script.
				builder.Append("    <attr name=\"ClientData\"              \txs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"clientData\"                                                  ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        \tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:aggregate=\"/clientData\"\t\t                        \tdesc=\"The group's client data.\" />");
				// CoverPhotos is read-only and reads coverPhotos.0.url with selectName
				// coverPhotos, the same single-element form as Photos.
				builder.Append("    <attr name=\"CoverPhotos\"                xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"coverPhotos.0.url\"                                              ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"coverPhotos\"             \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"A contact's cover photo.\" />");
				// Event columns use the array form over events. UnlabeledEvents reads the date
				// field while AnniversaryEvents and OtherEvents read formattedValue, yet all three
				// update through events[0]/date.
				builder.Append("    <attr name=\"UnlabeledEvents\"            xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"events\"                                                         other:valueType=\"date\"                  other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"events[0]/date\"");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The dates of unlabeled events. Multiple dates should be separated by semi-colon.\" />");
				// AnniversaryEvents uses rel_type anniversary.
				builder.Append("    <attr name=\"AnniversaryEvents\"          xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"events\"                         other:rel_type=\"anniversary\"    other:valueType=\"formattedValue\"        other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"events[0]/date\"");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The dates of anniversary events. Multiple dates should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherEvents\"                xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"events\"                         other:rel_type=\"other\"          other:valueType=\"formattedValue\"        other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"events[0]/date\"");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The dates of other events. Multiple dates should be separated by semi-colon.\" />");
				// CustomEventTypes and CustomEvents form a type and value pair on events. The type
				// half updates events[0]/type.
				builder.Append("    <attr name=\"CustomEventTypes\"           xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"events\"                         other:rel_type=\"type\"        \t                                        other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"events[0]/type\"");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of an event. Multiple types should be separated by semi-colon.\" />");
				// CustomEvents is the value half, reading the date field under rel_type type.
				builder.Append("    <attr name=\"CustomEvents\" \t\t        xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"events\"                         other:rel_type=\"type\"           other:valueType=\"date\"                  other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"events[0]/date\"");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of an event. Multiple custom event dates should be separated by semi-colon.\" />");
				// The external ID columns use externalIds with labels account, customer, loginId,
				// network and organization. Each reads valueType value and updates
				// externalIds[0]/value.
				builder.Append("    <attr name=\"AccountExternalIds\"         xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"externalIds\"                    other:rel_type=\"account\"        other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"externalIds[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The account externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				// CustomerExternalIds uses rel_type customer.
				builder.Append("    <attr name=\"CustomerExternalIds\"       \txs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"externalIds\"                    other:rel_type=\"customer\"       other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"externalIds[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The customer externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"LoginIdExternalIds\"        \txs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"externalIds\"                    other:rel_type=\"loginId\"        other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"externalIds[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The loginId externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"NetworkExternalIds\"        \txs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"externalIds\"                    other:rel_type=\"network\"        other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"externalIds[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The network externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OrganizationExternalIds\"    xs:type=\"string\"      readonly=\"false\"                     ");
				// The rel_type value organization is split across two fragments, and its closing
				// quote starts the next one.
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"externalIds\"                    other:rel_type=\"organization");
				builder.Append("\"   other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"externalIds[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The organization externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				// CustomExternalIdTypes and CustomExternalIds are the type and value pair for
				// external IDs.
				builder.Append("    <attr name=\"CustomExternalIdTypes\"      xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"externalIds\"                    other:rel_type=\"type\"                                                   other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"externalIds[0]/type\"\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the externalId. This attribute should be used along with CustomExternalIds. Multiple types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomExternalIds\"          xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"externalIds\"                    other:rel_type=\"type\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"externalIds[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the externalId. This attribute should be used along with CustomExternalIdTypes. Multiple externalIds should be separated by semi-colon.\" />");
				// FileAses is read-only and reads fileAses.0.value. Its desc continues in the next
				// fragment.
				builder.Append("    <attr name=\"FileAses\"                   xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"fileAses.0.value\"                                                  ");
				builder.Append("\t       \t\t\t                  \t                                    other:supportsSelect=\"true\"     other:selectName=\"fileAses\"                           \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                desc=\"The name that should be used to sort ");
				builder.Append("the contact in a list.\" />");
				// The two instant-messaging columns read the protocol and username fields of
				// imClients entries. Here rel_type equals the field name instead of a label such
				// as home.
				builder.Append("    <attr name=\"ImClientsProtocols\"         xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"imClients\"                      other:rel_type=\"protocol\"       other:valueType=\"protocol\"              other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"imClients[0]/protocol\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The semi-colon separated list of ImClients Protocols. Multiple protocols should be separated by semi-colon.\" />");
				// ImClientsUsernames uses username for both rel_type and valueType, and updates
				// imClients[0]/username.
				builder.Append("    <attr name=\"ImClientsUsernames\" \t    xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"imClients\"                      other:rel_type=\"username\"       other:valueType=\"username\"              other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"imClients[0]/username\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The semi-colon separated list of ImClients Usernames. Multiple usernames should be separated by semi-colon.\" />");
				// Interests sets rel_type value with no valueType or isArray, and updates
				// interests[0]/value.
				builder.Append("    <attr name=\"Interests\"                  xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"interests\"                      other:rel_type=\"value\"         ");
				builder.Append("\t\t\t\t\t\t                                        \t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"interests[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The contact's interests.\" />");
				// Locales matches Interests in form, over the locales array.
				builder.Append("    <attr name=\"Locales\"                    xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"locales\"                        other:rel_type=\"value\"     ");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"locales[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The contact's locales.\" />");
				// The location columns use labels desk and grewUp plus a custom type and value
				// pair, all over the locations array with valueType value.
				builder.Append("    <attr name=\"DeskLocations\"              xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"locations\"                      other:rel_type=\"desk\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"locations[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The desk locations of the contact. Multiple locations should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"GrewUpLocations\"            xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"locations\"                      other:rel_type=\"grewUp\"         other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"locations[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The grewUp locations of the contact. Multiple locations should be separated by semi-colon.\" />");
				// CustomLocationTypes is the type half of the custom location pair.
				builder.Append("    <attr name=\"CustomLocationTypes\"        xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"locations\"                      other:rel_type=\"type\"                                                   other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"locations[0]/type\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom types of the location. The attribute should be used along with CustomLocations. Multiple locations should be separated by semi-colon.\" />");
				// CustomLocations is the value half, updating locations[0]/value.
				builder.Append("    <attr name=\"CustomLocations\"            xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"locations\"                      other:rel_type=\"type\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t    ");
				builder.Append("                             \t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"locations[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the location. The attribute should be used along with CustomLocationsTypes. Multiple locations should be separated by semi-colon.\" />");
				// Memberships reads the whole memberships field with no valueType. Its update path
				// reaches two levels into element 0:
				// memberships[0]/contactGroupMembership/contactGroupResourceName.
				builder.Append("    <attr name=\"Memberships\"                xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"memberships\"                                                    ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"memberships[0]/contactGroupMembership/contactGroupResourceName\"\t\t\t\t                        desc=\"The resource name for the contact group, assigned by the server. Only contactGroupResourceName can be used for modifying memberships. Any contact group membership can be removed, but only user group or 'myContacts' or 'starred' system groups memberships can be added. A contact must always have at least one contact group membership.\" />");
				// MiscKeywordTypes is the type half of the miscellaneous keyword pair, with
				// iscustom true and rel_type type.
				builder.Append("    <attr name=\"MiscKeywordTypes\"           xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"miscKeywords\"                   other:rel_type=\"type\"                                                   other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				// This element carries a values attribute that lists the allowed type names, and
				// its desc repeats the same list. The values list is split between this fragment
				// and the next in the middle of one name, so both fragments must stay together.
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"miscKeywords[0]/type\"\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The miscellaneous keyword types. Multiple types should be separated by semi-colon. Allowed Values are : TYPE_UNSPECIFIED, OUTLOOK_BILLING_INFORMATION, OUTLOOK_DIRECTORY_SERVER, OUTLOOK_KEYWORD, OUTLOOK_MILEAGE, OUTLOOK_PRIORITY, OUTLOOK_SENSITIVITY, OUTLOOK_SUBJECT, OUTLOOK_USER, HOME, WORK, OTHER\"           values=\"TYPE_UNSPECIFIED, OUTLOOK_BILLING_INFORMATION, OUTLOOK_DIRECTORY_SERVER, OUTLOOK_KEYWORD, OUTLOOK_MILEAGE, OUTLOOK_PRIORITY, OUTLOOK_SENSITIVITY, OUTLOOK_SUBJECT, OUTLO");
				builder.Append("OK_USER, HOME, WORK, OTHER\" />");
				// MiscKeywordValues is the value half, updating miscKeywords[0]/value.
				builder.Append("    <attr name=\"MiscKeywordValues\"          xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"miscKeywords\"                   other:rel_type=\"type\"          \tother:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"miscKeywords[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The miscellaneous keywords. Multiple miscellaneous keywords should be separated by semi-colon.\" />");
				// Occupations sets rel_type value with no valueType or isArray, like Interests and
				// Locales.
				builder.Append("    <attr name=\"Occupations\"                xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"occupations\"                    other:rel_type=\"value\"                                                                                      other:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"occupations[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The contact's occupations\" />");
				// Organizations in this script reads the whole organizations field through
				// aggregate /organizations. The separate ContactOrganizations view defined earlier
				// gives one column per organization field.
				builder.Append("    <attr name=\"Organizations\"              xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"organizations\"                                                  ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:aggregate=\"/organizations\"\t\t                        desc=\"The organizations of the contact.\" />");
				// The relationship columns are read-only. RelationshipTypes uses rel_type type and
				// RelationshipValues uses rel_type person, with update paths relations[0]/type and
				// relations[0]/person.
				builder.Append("    <attr name=\"RelationshipTypes\"          xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"relations\"                      other:rel_type=\"type\"                                                   other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				// The desc text is split mid-word here and resumes in the next fragment.
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"relations[0]/type\"   \t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The contact's relation to the other person. This attribute sho");
				builder.Append("uld be used along with RelationValues. Multiple types should be separated by semi-colon.\" />");
				// RelationshipValues reads the person field of relations entries.
				builder.Append("    <attr name=\"RelationshipValues\"         xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"relations\"                      other:rel_type=\"person\"                                                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"relations[0]/person\"   \t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The name of the other person this relation refers to. This attribute should be used along with RelationTypes. Multiple names should be separated by semi-colon.\" />");
				// The SIP address columns follow the email pattern over sipAddresses, with labels
				// home, work, mobile and other and a custom type and value pair.
				builder.Append("    <attr name=\"UnlabeledSipAddresses\"      xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"sipAddresses\"                                                   other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"sipAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The dates of anniversary events. Multiple dates should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeSipAddresses\"           xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"sipAddresses\"                   other:rel_type=\"home\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"sipAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The home sipAddresses of the contact. Multiple sipAddresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkSipAddresses\"           xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"sipAddresses\"                   other:rel_type=\"work\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"sipAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The work sipAddresses of the contact. Multiple sipAddresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"MobileSipAddresses\"         xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"sipAddresses\"                   other:rel_type=\"mobile\"         other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"sipAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The mobile sipAddresses of the contact. Multiple sipAddresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherSipAddresses\"          xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"sipAddresses\"                   other:rel_type=\"other\"          other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"sipAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The other sipAddresses of the contact. Multiple sipAddresses should be separated by semi-colon.\" />");
				// CustomSipAddressTypes is the type half of the custom SIP pair. Its isArray
				// attribute starts the next fragment after a tab.
				builder.Append("    <attr name=\"CustomSipAddressTypes\"      xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"sipAddresses\"                   other:rel_type=\"type\"         ");
				builder.Append("\t                                        other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"sipAddresses[0]/type\"\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the sipAddress. This attribute should be used along with CustomSipAddresses. Multiple types should be separated by semi-colon.\" />");
				// The column name sits alone in this fragment; the space that starts the next one
				// separates it from xs:type.
				builder.Append("    <attr name=\"CustomSipAddresses\"         ");
				builder.Append("   xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"sipAddresses\"                   other:rel_type=\"type\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"sipAddresses[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the sipAddress. This attribute should be used along with CustomSipAddressTypes. Multiple sipAddresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"Skills\"                     xs:type=\"string\"      readonly=\"true\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"skills\"                                                         ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The skills that the contact has.\" />");
				// The URL columns follow the same pattern over urls, with labels home, work, blog,
				// profile, homePage, ftp, reservations, other and appInstallPage, each reading and
				// updating the value field.
				builder.Append("    <attr name=\"UnlabeledUrls\"              xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                                                           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The unlabeled website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeUrls\"                   xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"home\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				// The desc value is split after its first letter, and the rest of the sentence is
				// in the next fragment.
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"T");
				builder.Append("he home website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkUrls\"                   xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"work\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The work website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"BlogUrls\"                   xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"blog\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The blog website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"ProfileUrls\"                xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"profile\"        other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The profile website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				// HomePageUrls uses rel_type homePage. Its inupdateName and desc are spread over
				// two further fragments.
				builder.Append("    <attr name=\"HomePageUrls\"               xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"homePage\"       other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The homePage website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"FtpUrls\"                   \txs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"ftp\"            other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The ftp website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"ReservationsUrls\"           xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"reservations\"   other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The reservations website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherUrls\"                  xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"other\"          other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The appInstall Page website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"AppInstallPageUrls\"         xs:type=\"string\"      readonly=\"false\"                     ");
				// The isArray value is split: tru here and e in the next fragment join into true.
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"appInstallPage\" other:valueType=\"value\"                 other:isArray=\"tru");
				builder.Append("e\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The other website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				// CustomUrlTypes and CustomUrls are the type and value pair for URLs.
				builder.Append("    <attr name=\"CustomUrlTypes\"             xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"type\"                                                   other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/type\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the website url.  This attribute values should be used along with CustomUrls. Multiple urls should be separated by semi-colon.\" />");
				// CustomUrls updates urls[0]/value under rel_type type.
				builder.Append("    <attr name=\"CustomUrls\"                 xs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\tother:internalName=\"urls\"                           other:rel_type=\"type\"           other:valueType=\"value\"                 other:isArray=\"true\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\tother:inupdateName=\"urls[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the website url. This attribute values should be used along with CustomUrlTypes. Multiple urls should be separated by semi-colon.\" />");
				// These XML comments mark groups of read-only address part columns. They sit
				// between attr elements as comments, not columns.
				builder.Append("    <!--    Unlabeled Address fields  -->");
				// Each address part column reads one field of each addresses entry, chosen by
				// valueType: country, city, countrycode, extendedaddress, postalcode, region or
				// streetaddress. The unlabeled group has no rel_type, and the home, work, other
				// and custom groups below add one.
				builder.Append("    <attr name=\"UnlabeledCountry\"           xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                               \t                    other:valueType=\"country\"               other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The unlabeled country of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// The column name UnlabeledCity is split after its first letter into this fragment
				// and the next, so they must stay adjacent.
				builder.Append("    <attr name=\"U");
				builder.Append("nlabeledCity\"              xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                               \t                    other:valueType=\"city\"                  other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The unlabeled city of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// UnlabeledCountryCode reads valueType countrycode.
				builder.Append("    <attr name=\"UnlabeledCountryCode\"       xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                               \t                    other:valueType=\"countrycode\"           other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                           \t\t\t\t\t\t\t\t\t\t\t\t                                desc=\"The unlabeled country code of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// UnlabeledExtendedAddress reads valueType extendedaddress.
				builder.Append("    <attr name=\"UnlabeledExtendedAddress\"   xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                               \t                    other:valueType=\"extendedaddress\"       other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The unlabeled extended address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// UnlabeledPostalCode reads valueType postalcode. Its desc is split across two
				// fragments.
				builder.Append("    <attr name=\"UnlabeledPostalCode\"        xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                               \t                    other:valueType=\"postalcode\"            other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The unlabeled postal code of the contact. Multiple addresses should be separated");
				builder.Append(" by semi-colon.\" />");
				// UnlabeledRegion reads valueType region.
				builder.Append("    <attr name=\"UnlabeledRegion\"            xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                               \t                    other:valueType=\"region\"                other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The unlabeled region of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// UnlabeledStreetAddress reads valueType streetaddress, the last of the seven
				// unlabeled parts.
				builder.Append("    <attr name=\"UnlabeledStreetAddress\"     xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                               \t                    other:valueType=\"streetaddress\"         other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The unlabeled street address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// The home group repeats the seven parts with rel_type home.
				builder.Append("    <!--    Home Address fields  -->");
				builder.Append("    <attr name=\"HomeCountry\"                xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"home\"         \tother:valueType=\"country\"               other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The home country of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeCity\"                   xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"home\"         \tother:valueType=\"city\"                  other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The home city");
				builder.Append(" of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeCountryCode\"            xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"home\"         \tother:valueType=\"countrycode\"           other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The home country code of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeExtendedAddress\"        xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"home\"         \tother:valueType=\"extendedaddress\"       other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The home extended address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomePostalCode\"             xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"home\"         \tother:valueType=\"postalcode\"            other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The home postal code of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeRegion\"                 xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"home\"         \tother:valueType=\"region\"                other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                 ");
				builder.Append("       desc=\"The home region of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeStreetAddress\"          xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"home\"         \tother:valueType=\"streetaddress\"         other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The home street address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// The work group repeats the seven parts with rel_type work.
				builder.Append("    <!--    Work Address fields  -->");
				builder.Append("    <attr name=\"WorkCountry\"                xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"work\"         \tother:valueType=\"country\"               other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The work country of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkCity\"                   xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"work\"         \tother:valueType=\"city\"                  other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The work city of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkCountryCode\"            xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"work\"         \tother:valueType=\"countrycode\"           other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                          ");
				builder.Append("                   \t\t\t\t\t\t\t\t\t\t\t\t                            desc=\"The work country code of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkExtendedAddress\"        xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"work\"         \tother:valueType=\"extendedaddress\"       other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The work extended address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkPostalCode\"             xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"work\"         \tother:valueType=\"postalcode\"            other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The work postal code of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkRegion\"                 xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"work\"         \tother:valueType=\"region\"                other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The work region of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkStreetAddress\"          xs:type=\"string\"      readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"work\"         \tother:valueType=\"streetaddress\"         other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                        desc=\"The work street address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// The other group repeats the seven parts with rel_type other.
				builder.Append("    <!--    Other Address fields  -->");
				builder.Append("    <attr name=\"OtherCountry\"                xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"other\"         \tother:valueType=\"country\"               other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The other country of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherCity\"                   xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"other\"         \tother:valueType=\"city\"                  other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t    ");
				builder.Append("                                                                            desc=\"The other city of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherCountryCode\"            xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"other\"         \tother:valueType=\"countrycode\"           other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                           ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t                                desc=\"The other country code of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherExtendedAddress\"        xs:type=\"string\"     readonly=\"true\"");
				// The attribute name isArray is split: ot here and her:isArray in the next
				// fragment join into other:isArray.
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"other\"         \tother:valueType=\"extendedaddress\"       ot");
				builder.Append("her:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The other extended address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherPostalCode\"             xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"other\"         \tother:valueType=\"postalcode\"            other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The other postal code of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherRegion\"                 xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"other\"         \tother:valueType=\"region\"                other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The other region of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherStreetAddress\"          xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"other\"         \tother:valueType=\"streetaddress\"         other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                        desc=\"The other street address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <!--    Custom Address fields  -->");
				// The custom address parts add rel_type type and iscustom true to the same seven
				// valueType fields.
				builder.Append("    <attr name=\"CustomCountry\"               xs:type=\"string\"     readonly=\"true\"");
				// The prefix of rel_type is split across this fragment and the next, o and ther,
				// which join into other:rel_type.
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      o");
				builder.Append("ther:rel_type=\"type\"         \tother:valueType=\"country\"               other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        other:iscustom=\"true\"                                           desc=\"The custom country of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomCity\"                  xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"type\"         \tother:valueType=\"city\"                  other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        other:iscustom=\"true\"                                           desc=\"The custom city of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomCountryCode\"           xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"type\"         \tother:valueType=\"countrycode\"           other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        other:iscustom=\"true\"                                           desc=\"The custom country code of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomExtendedAddress\"       xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"type\"         \tother:valueType=\"extendedaddress\"       other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        other:iscustom=\"true\"                                           desc=\"The custom extended address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomPostalCode\"            xs:type=\"string\"     readonly=\"true\"");
				// The attribute name internalName is split here, internalNa and me joining across
				// the fragment boundary.
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalNa");
				builder.Append("me=\"addresses\"                      other:rel_type=\"type\"         \tother:valueType=\"postalcode\"            other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        other:iscustom=\"true\"                                           desc=\"The custom postal code of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomRegion\"                xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"type\"         \tother:valueType=\"region\"                other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        other:iscustom=\"true\"                                           desc=\"The custom region of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomStreetAddress\"         xs:type=\"string\"     readonly=\"true\"");
				builder.Append("\t\t\t\t\t                   \t\t\t\tother:internalName=\"addresses\"                      other:rel_type=\"type\"         \tother:valueType=\"streetaddress\"         other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        other:iscustom=\"true\"                                           desc=\"The custom street address of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// SearchTerms is an input rather than a column and is filterable through the query
				// parameter. It is the only input in this script with filterable set.
				builder.Append("    <input name=\"SearchTerms\"               xs:type=\"string\"      readonly=\"false\"                 other:filterable=\"true\"          other:filterName=\"query\"       desc=\"The query matches on a contact's names, nickNames, emailAdd");
				builder.Append("resses, phoneNumbers, and organizations fields that are from the CONTACT source. Maximum 10 matching rows will be returned.\" />");
				// ClientDataKey and ClientDataValue share updateName clientData and write the key
				// and value of element 0 of clientData.
				builder.Append("    <input name=\"ClientDataKey\"         \txs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:updateName=\"clientData\"\t\tother:inupdateName=\"clientData[0]/key\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The client specified key of the client data.\" />");
				builder.Append("    <input name=\"ClientDataValue\"         \txs:type=\"string\"      readonly=\"false\"                     ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:updateName=\"clientData\"\t\tother:inupdateName=\"clientData[0]/value\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The client specified value of the client data.\" />");
				// Closes the ContactsInternal info block. The handlers that follow match those of
				// ContactGroups.
				builder.Append("  </api:info>  ");
				builder.Append("  <!-- Operation definitions -->");
				// GET maps to SelectOp, as in ContactGroups.
				builder.Append("  <api:script method=\"GET\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"SelectOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				// POST maps to InsertOp.
				builder.Append("  <api:script method=\"POST\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"InsertOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				// MERGE maps to UpdateOp.
				builder.Append("  <api:script method=\"MERGE\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"UpdateOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				// DELETE maps to DeleteOp.
				builder.Append("  <api:script method=\"DELETE\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"DeleteOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				// Closes the outer api:script for ContactsInternal.
				builder.Append("</api:script>");
				// Stored under CONTACTSINTERNAL.RSD. The next entry is built as a single
				// expression of literals joined with +, not with a builder, and gives the same
				// kind of string value.
				scriptSet.Add("CONTACTSINTERNAL.RSD", builder.ToString());
				// GroupMembers is a GET-only view over one contact group. Id filters through
				// resourceName with only the = operator, and ContactId reads memberResourceNames,
				// the field ContactGroups exposes as MemberResourceNames through aggregate.
				scriptSet.Add("GROUPMEMBERS.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/ns?v1\">" +
				"    <api:info title=\"GroupMembers\"    desc=\"Query contact group resource names\" other:select=\"contactGroups/{resourceName}\"" + 
				"   other:relativexpath=\"/json\"" + 
				"  other:singlerelativexPath=\"/json\">" + 
				"    <attr name=\"Id\"                     xs:type=\"string\"        readonly=\"true\"    other:filterable=\"true\"    " + 
				"                                             other:filterName=\"resourceName\"    " + 
				"                                             other:supportedoperators=\"=\"                                desc=\"The Id of the contact group.\" />" + 
				"    <attr name=\"MemberCount\"          \txs:type=\"integer\"      \treadonly=\"true\"    " + 
				"                                             other:internalName=\"memberCount\"          \t" + 
				"                                                  other:supportsSelect=\"true\"\t \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The total number of contacts in the group irrespective of max members in specified in the request.\" />" + 
				"    <attr name=\"ContactId\"              xs:type=\"string\"      \treadonly=\"true\"                             \t\t\t\t    other:internalName=\"memberResourceNames\"    \t\t\t\t\t\t\t\t             " + 
				"                                                                           \t\t\t\t\t\tdesc=\"The list of contact person resource names that are members of the contact group.\" />" + 
				"  </api:info>" + 
				"  <!-- Operation definitions -->" + 
				"  <api:script method=\"GET\">" + 
				"    <api:set attr=\"operationName\" value=\"SelectOp\"/>" + 
				"    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>" + 
				"  </api:script>" + 
				"</api:script>" 
				);
				// Fresh builder for OtherContacts, a view with only a GET handler.
				builder = new StringBuilder();
				// Same root element and prefix declarations as the earlier table scripts.
				builder.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/ns?v1\">");
				// other:select lists otherContacts and otherContacts:search.
				builder.Append("    <api:info title=\"OtherContacts\" desc=\"The view specifies all the details of Other Contacts \" other:select=\"otherContacts;otherContacts:search\" ");
				// relativexpath gives two semicolon-separated paths, and the closing angle bracket
				// ends the info start tag.
				builder.Append("other:relativexpath=\"/json/otherContacts;json/results/person\">");
				// Id is the key with no filter attributes. The only filterable entry in this
				// script is the SearchTerms input near the end.
				builder.Append("    <attr name=\"Id\"\t\t\t\t           \txs:type=\"string\"      readonly=\"true\"     key=\"true\"\t ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t                                                                             ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                                    desc=\"The Id of the contact.\" />");
				// ResourceName maps to resourceName. The next fragment is padding before desc.
				builder.Append("    <attr name=\"ResourceName\"           \txs:type=\"string\"      readonly=\"true\"     \t\t\t\t other:internalName=\"resourceName\"   ");
				builder.Append("                                                                          \t\t\t\t\t\t\t\t\t\t\t\t\t                                                                                    desc=\"The ResourceName of the contact.\" />");
				builder.Append("    <attr name=\"Etag\"                   \txs:type=\"string\"      readonly=\"true\"     \t\t\t\t other:internalName=\"etag\"   ");
				builder.Append("                                                                           \t\t\t\t\t\t\t\t\t\t\t\t\t                                                                                    desc=\"The ETag of the resource. (Note that the quotation marks are part of the ETag.)\" />");
				// The name columns in this view carry internalName, supportsSelect and selectName
				// only, with no updateName or inupdateName.
				builder.Append("    <attr name=\"NamePrefix\"                 xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"names.0.honorificPrefix\"            ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t other:supportsSelect=\"true\"    other:selectName=\"names\"      \t\t\t\t           \t                                desc=\"The honorific prefixes, such as Mrs. or Dr.\" />");
				builder.Append("    <attr name=\"FullName\"                   xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"names.0.displayName\"                     ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t other:supportsSelect=\"true\"    other:selectName=\"names\"         \t\t\t                                            desc=\"The display name formatted according to the locale specified by the viewer's account.\" />");
				builder.Append("    <attr name=\"GivenName\"                  xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"names.0.givenName\"                       other:supportsSelect=\"true\"    other:selectName=\"names\"         \t\t\t                                            desc=\"The given name of the contact.\" />");
				builder.Append("    <attr name=\"MiddleName\"                 xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"names.0.middleName\"                      other:supportsSelect=\"true\"    other:selectName=\"names\"         \t\t\t                                            desc=\"The middle name of the contact.\" />");
				builder.Append("    <attr name=\"FamilyName\"                 xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"names.0.familyName\"                      other:supportsSelect=\"true\"    other:selectName=\"names\"         \t\t\t                                            desc=\"The family name of the contact.\" />");
				// NameSuffix reads names.0.honorificSuffix and fits in a single fragment.
				builder.Append("    <attr name=\"NameSuffix\"                 xs:type=\"string\"      readonly=\"true\"\t\t\t\t     other:internalName=\"names.0.honorificSuffix\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t other:supportsSelect=\"true\"\tother:selectName=\"names\"     \t\t\t\t\t\t\t                                desc=\"The honorific suffixes, such as Jr.\" />");
				builder.Append("    <attr name=\"PhoneticNamePrefix\"         xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"names.0.phoneticHonorificPrefix\"            ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t other:supportsSelect=\"true\"    other:selectName=\"names\"      \t\t\t\t                               \t     ");
				builder.Append("                    desc=\"The Phonetic honorific prefixes, such as Mrs. or Dr.\" />");
				builder.Append("    <attr name=\"PhoneticFullName\"           xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"names.0.phoneticFullName\"            ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t         other:supportsSelect=\"true\"    other:selectName=\"names\"      ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The Phonetic display name formatted according to the locale specified by the viewer's account.\" />");
				// PhoneticGivenName is marked readonly false and, like the other name columns
				// here, carries only select attributes.
				builder.Append("    <attr name=\"PhoneticGivenName\"          xs:type=\"string\"      readonly=\"false\"                   other:internalName=\"names.0.phoneticGivenName\"             ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t other:supportsSelect=\"true\"    other:selectName=\"names\"      ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The Phonetic given name of the contact.\" />");
				builder.Append("    <attr name=\"PhoneticMiddleName\"         xs:type=\"string\"      readonly=\"false\"                   other:internalName=\"names.0.phoneticMiddleName\"              ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t other:supportsSelect=\"true\"    other:selectName=\"names\"      ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The Phonetic middle name of the contact.\" />");
				builder.Append("    <attr name=\"PhoneticFamilyName\"         xs:type=\"string\"      readonly=\"false\"                   other:internalName=\"names.0.phoneticFamilyName\"             ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t other:supportsSelect=\"true\"    other:selectName=\"names\"      ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The Phonetic family name of the contact.\" />");
				builder.Append("    <attr name=\"PhoneticNameSuffix\"         xs:type=\"string\"      readonly=\"false\"\t\t\t\t     other:internalName=\"names.0.phoneticHonorificSuffix\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t other:supportsSelect=\"true\"\tother:selectName=\"names\"     \t\t\t        \t\t\t\t\t\t\t\t\t    desc=\"The Phonetic honorific suffixes, such as Jr.\" />");
				// The email and phone columns use the array form seen in ContactsInternal, with
				// isArray true and rel_type labels, but without inupdateName. Their descs speak of
				// commas between several values.
				builder.Append("    <attr name=\"UnlabeledEmailAddresses\"    xs:type=\"string\"      readonly=\"true\"\t\t\t\t     other:internalName=\"emailAddresses\"                                                 other:valueType=\"value\"                 other:supportsSelect=\"true\"\t\t\t\t\t\t\t\tother:isArray=\"t");
				builder.Append("rue\"\t\t\t\t                        desc=\"The unlabeled email addresses of the contact. Multiple email addresses should be separated by comma.\" />");
				builder.Append("    <attr name=\"HomeEmailAddresses\"         xs:type=\"string\"      readonly=\"true\"\t\t\t\t     other:internalName=\"emailAddresses\"                 other:rel_type=\"home\"           other:valueType=\"value\"                 other:supportsSelect=\"true\"\t\t\t\t\t\t\t\tother:isArray=\"true\"\t\t\t\t                        desc=\"The home email addresses of the contact. Multiple email addresses should be separated by comma.\" />");
				builder.Append("    <attr name=\"WorkEmailAddresses\"         xs:type=\"string\"      readonly=\"true\"\t\t\t\t     other:internalName=\"emailAddresses\"                 other:rel_type=\"work\"           other:valueType=\"value\"                 other:supportsSelect=\"true\"\t\t\t\t\t\t\t\tother:isArray=\"true\"\t\t\t\t                        desc=\"The work email addresses of the contact. Multiple email addresses should be separated by comma.\" />");
				builder.Append("    <attr name=\"OtherEmailAddresses\"        xs:type=\"string\"      readonly=\"true\"\t\t\t\t     other:internalName=\"emailAddresses\"                 other:rel_type=\"other\"          other:valueType=\"value\"                 other:supportsSelect=\"true\"\t\t\t\t\t\t\t\tother:isArray=\"true\"\t\t\t\t                        desc=\"The other email addresses of the contact. Multiple email addresses should be separated by comma.\" />");
				builder.Append("    <attr name=\"CustomEmailAddressTypes\"    xs:type=\"string\"      readonly=\"true\"\t\t\t\t  \t other:internalName=\"emailAddresses\"                 other:rel_type=\"type\"                                                   other:supportsSelect=\"true\"\t\t\t\t\t\t\t\tother:isArray=\"true\"\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the email address. This attribute should be used along with CustomEmailAddresses. Multiple custom types should be separated by comma.\" />");
				// The internalName value is split mid-word here, emai and lAddresses joining into
				// emailAddresses.
				builder.Append("    <attr name=\"CustomEmailAddresses\"   \txs:type=\"string\"      readonly=\"true\"\t\t\t\t     other:internalName=\"emai");
				builder.Append("lAddresses\"                 other:rel_type=\"type\"         \t other:valueType=\"value\"                 other:supportsSelect=\"true\"\t\t\t\t\t\t\t\tother:isArray=\"true\"\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the email address. This attribute should be used along with CustomEmailAddressTypes. Multiple custom emailAddresses should be separated by comma.\" />");
				builder.Append("    <attr name=\"UnlabeledPhoneNumbers\"      xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                                                   other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The unlabeled phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				builder.Append("    <attr name=\"HomePhoneNumbers\"           xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"home\"           other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The home phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				builder.Append("    <attr name=\"WorkPhoneNumbers\"           xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"work\"           other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The work phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				builder.Append("    <attr name=\"MobilePhoneNumbers\"         xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"mobile\"         other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The mobile phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				builder.Append("    <attr name=\"HomeFaxes\"                  xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"homeFax\"        other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The homeFax phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				builder.Append("    <attr name=\"WorkFaxes\"                  xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"workFax\"        other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The workFax phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				builder.Append("    <attr name=\"OtherFaxes\"                 xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"otherFax\"       other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The otherFax phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				// The Pagers desc is split, and its ending is in the next fragment.
				builder.Append("    <attr name=\"Pagers\"                     xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"pager\"          other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The pager phone numbers of the contacts. Multiple phone numbers");
				builder.Append(" should be separated by comma.\" />");
				builder.Append("    <attr name=\"WorkMobilePhoneNumbers\"     xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"workMobile\"     other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The workMobile phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				builder.Append("    <attr name=\"WorkPagers\"                 xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"workPager\"      other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The workPager phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				builder.Append("    <attr name=\"MainPhoneNumbers\"           xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"main\"           other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The main phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				builder.Append("    <attr name=\"GoogleVoicePhoneNumbers\"    xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"googleVoice\"    other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The googleVoice phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				// The attribute name internalName is split across this fragment and the next.
				builder.Append("    <attr name=\"OtherPhoneNumbers\"          xs:type=\"string\"      readonly=\"true\"                    other:internalNa");
				builder.Append("me=\"phoneNumbers\"                   other:rel_type=\"other\"          other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\t                        desc=\"The other phone numbers of the contacts. Multiple phone numbers should be separated by comma.\" />");
				// CustomPhoneNumberTypes and CustomPhoneNumbers are the custom phone pair in this
				// view, both read-only.
				builder.Append("    <attr name=\"CustomPhoneNumberTypes\"     xs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"type\"                                                   other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\tother:iscustom=\"true\"   desc=\"The custom type of the phone number. This attribute should be used along with CustomPhoneNumbers. Multiple custom types should be separated by comma.\" />");
				builder.Append("    <attr name=\"CustomPhoneNumbers\"    \t\txs:type=\"string\"      readonly=\"true\"                    other:internalName=\"phoneNumbers\"                   other:rel_type=\"type\"         \t other:valueType=\"value\"                 other:supportsSelect=\"true\"                                other:isArray=\"true\"     \t\t\tother:iscustom=\"true\"   desc=\"The custom value of the phone number. This attribute should be used along with CustomPhoneNumberTypes. Multiple custom phone numbers should be separated by comma.\" />");
				// SearchTerms is the only filterable entry here, mapped to the query parameter.
				builder.Append("    <input name=\"SearchTerms\"               xs:type=\"string\"      other:filterable=\"true\"            other:filtername=\"query\"                                                                                                                                                                                                                           desc=\"The query matches on a contact's names, emailAddresses, and phoneNumbers fields that are from the OTHER_CONTACT source. Maximum 10 matching rows will be returned.\" />");
				// Closes info for OtherContacts; only a GET handler follows.
				builder.Append("  </api:info>  ");
				builder.Append("  <!-- Operation definitions -->");
				builder.Append("  <api:script method=\"GET\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"SelectOp\"/>");
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\"/>");
				builder.Append("  </api:script>");
				builder.Append("  </api:script>");
				// Stored under OTHERCONTACTS.RSD.
				scriptSet.Add("OTHERCONTACTS.RSD", builder.ToString());
				// Fresh builder for PeopleConnectionsInternal, which reads the fixed path
				// people/me/connections with no placeholder and has only a GET handler.
				builder = new StringBuilder();
				builder.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/ns?v1\">");
				// The info title is PeopleConnectionsInternal, and its attributes continue in the
				// next fragment.
				builder.Append("  <api:info title=\"PeopleConnectionsInternal\" desc=\"This view specifies all the details of People Connections\" ");
				// other:isinternal true, a single select path and a relativexPath of
				// /json/connections; no insert, update or delete templates are listed.
				builder.Append(" other:isinternal=\"true\" other:select=\"people/me/connections\" other:relativexPath=\"/json/connections\">");
				// Id is the key, with no filter attributes and no internalName.
				builder.Append("    <attr name=\"Id\"               \t\t\txs:type=\"string\"      readonly=\"true\"   key=\"true\"\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                                                                         ");
				builder.Append("                                                                                                                                 ");
				builder.Append("                                                                                                                                    desc=\"The Id of the contact.\" />");
				// ResourceName maps to resourceName; the next two fragments are padding before
				// desc.
				builder.Append("    <attr name=\"ResourceName\"               xs:type=\"string\"      readonly=\"true\"   \t\t\t\tother:internalName=\"resourceName\"   ");
				builder.Append("                                \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t    ");
				builder.Append("                                                            desc=\"The ResourceName of the contact.\" />");
				// Etag maps to etag and is read-only.
				builder.Append("    <attr name=\"Etag\"                       xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"etag\"                           ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                               \t                                 ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                desc=\"The ETag of the resource. (Note that the quotation marks are part of the ETag.)\" />");
				// The name columns here carry select attributes only, in the same dotted names.0
				// form as ContactsInternal.
				builder.Append("    <attr name=\"NamePrefix\"                 xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"names.0.honorificPrefix\"            ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                    other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t                         \t                                desc=\"The honorific prefixes, such as Mrs. or Dr.\" />");
				builder.Append("    <attr name=\"FullName\"                   xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"names.0.displayName\"            ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        ");
				builder.Append("                                other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The display name formatted according to the locale specified by the viewer's account.\" />");
				builder.Append("    <attr name=\"GivenName\"                  xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"names.0.givenName\"             ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The given name of the contact.\" />");
				builder.Append("    <attr name=\"MiddleName\"                 xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"names.0.middleName\"              ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The middle name of the contact.\" />");
				builder.Append("    <attr name=\"FamilyName\"                 xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"names.0.familyName\"             ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The family name of the contact.\" />");
				builder.Append("    <attr name=\"NameSuffix\"                 xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"names.0.honorificSuffix\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                    other:supportsSelect=\"true\"\t\tother:selectName=\"names\"     \t\t\t      \t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The honorific suffixes, such as Jr.\" />");
				builder.Append("    <attr name=\"PhoneticNamePrefix\"         xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"names.0.phoneticHonorificPrefix\"            ");
				// The desc value is split after its first letter and resumes in the next fragment.
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                            other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t                                \t                        desc=\"The P");
				builder.Append("honetic honorific prefixes, such as Mrs. or Dr.\" />");
				// PhoneticFullName is marked readonly false, and it, like the other name columns
				// in this view, carries no update attributes.
				builder.Append("    <attr name=\"PhoneticFullName\"           xs:type=\"string\"      readonly=\"false\"                  other:internalName=\"names.0.phoneticFullName\"            ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                    other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t    \t\t\t\t\t\t\t\t                        desc=\"The Phonetic display name formatted according to the locale specified by the viewer's account.\" />");
				builder.Append("    <attr name=\"PhoneticGivenName\"          xs:type=\"string\"      readonly=\"false\"                  other:internalName=\"names.0.phoneticGivenName\"             ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t    \t\t\t\t\t\t\t\t\t\t                desc=\"The Phonetic given name of the contact.\" />");
				builder.Append("    <attr name=\"PhoneticMiddleName\"         xs:type=\"string\"      readonly=\"false\"                  other:internalName=\"names.0.phoneticMiddleName\"              ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t    \t\t\t\t\t\t\t\t\t\t                desc=\"The Phonetic middle name of the contact.\" />");
				builder.Append("    <attr name=\"PhoneticFamilyName\"         xs:type=\"string\"      readonly=\"false\"                  other:internalName=\"names.0.phoneticFamilyName\"             ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                other:supportsSelect=\"true\"    \tother:selectName=\"names\"      \t\t\t\t    \t\t\t\t\t\t\t\t\t\t                desc=\"The Phonetic family name of the contact.\" />");
				builder.Append("    <attr name=\"PhoneticNameSuffix\"         xs:type=\"string\"      readonly=\"false\"\t\t\t\t    other:internalName=\"names.0.phoneticHonorificSuffix\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                            other:supportsSelect=\"true\"\t\tother:selectName=\"names\"     \t\t\t         \t\t\t\t\t\t\t\t\t\t\t\t\t    desc=\"The Phonetic honorific suffixes, such as Jr.\" />");
				// The attribute xs:type is cut right after its equals sign, and the quoted string
				// value starts the next fragment.
				builder.Append("    <attr name=\"NickNames\"                  xs:type=");
				builder.Append("\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"nicknames.0.value\"              \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"\t\t");
				builder.Append("other:selectName=\"nicknames\"     \t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The nickname of the contact.\" />");
				// Birthday is typed date and reads birthdays.0.text.
				builder.Append("    <attr name=\"Birthday\"                \txs:type=\"date\"        readonly=\"true\"                   other:internalName=\"birthdays.0.text\"           ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"birthdays\"  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The birthday of the contact. The format of the date is yyyy-mm-dd.\" />");
				builder.Append("    <attr name=\"GenderAddressMeAs\"          xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"genders.0.addressMeAs\"          ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"genders\"    \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The type of pronoun that should be used to address the contact.\" />");
				builder.Append("    <attr name=\"Gender\"                     xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"genders.0.value\"                ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"genders\"    \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                desc=\"The gender for the contact.\" />");
				// Photos reads photos.0.url with selectName photos.
				builder.Append("    <attr name=\"Photos\"                     xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"photos.0.url\"                         ");
				builder.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"\t   \tother:selectName=\"photos\"     \t\t\t\t\t\t\t\t\t\t        \t\t\t\t\t\t\tdesc=\"The contact's photo.\" />");
				// From here the column list repeats the ContactsInternal columns with no
				// updateName or inupdateName, so this view carries no update paths for its
				// columns.
				builder.Append("    <attr name=\"UnlabeledEmailAddresses\"    xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"emailAddresses\"             \t                            \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The unlabeled email addresses of the contact. Multiple email addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeEmailAddresses\"         xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"emailAddresses\"             \tother:rel_type=\"home\"         \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The home email addresses of the contact. Multiple email addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkEmailAddresses\"         xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"emailAddresses\"             \tother:rel_type=\"work\"         \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The work email addresses of the contact. Multiple email addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherEmailAddresses\"        xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"emailAddresses\"             \tother:rel_type=\"other\"        \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The other email addresses of the contact. Multiple email addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomEmailAddressTypes\"    xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"emailAddresses\"                 other:rel_type=\"type\"                                                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t    other:iscustom=\"true\"   desc=\"The custom type of the email address. This attribute should be used along with CustomEmailAddresses. Multiple custom types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomEmailAddresses\"   \txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"emailAddresses\"           \t\tother:rel_type=\"type\"       \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t    other:iscustom=\"true\"   desc=\"The custom value of the email address. This attribute should be used along with CustomEmailAddressTypes. Multiple custom emailAddresses should be separated by semi-colon.\" />");
				// The phone columns follow the phoneNumbers array form, differing by rel_type.
				builder.Append("    <attr name=\"UnlabeledPhoneNumbers\"      xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                                                   other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The unlabeled phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomePhoneNumbers\"          \txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"home\"       \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The home phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkPhoneNumbers\"          \txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"work\"       \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The work phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"MobilePhoneNumbers\"        \txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"mobile\"     \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The mobile phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherPhoneNumbers\"        \txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"other\"    \t    other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The homeFax phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				// HomeFaxes uses rel_type homeFax.
				builder.Append("    <attr name=\"HomeFaxes\"        \t\t\txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"homeFax\"    \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The workFax phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkFaxes\"        \t\t\txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"workFax\"   \t    other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The otherFax phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherFaxes\"        \t\t\txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"otherFax\"      \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The pager phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				// The attribute name valueType is split across this fragment and the next, va and
				// lueType.
				builder.Append("    <attr name=\"Pagers\"        \t\t\t\txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"pager\" \t        other:va");
				builder.Append("lueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The workMobile phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkMobilePhoneNumbers\"     xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"workMobile\"  \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The workPager phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkPagers\"                 xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"workPager\"     \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The main phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"MainPhoneNumbers\"           xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"main\"       \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The googleVoice phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"GoogleVoicePhoneNumbers\"    xs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"googleVoice\"    other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The other phone numbers of the contacts. Multiple phone numbers should be separated by semi-colon.\" />");
				// The boundary falls inside the whitespace before internalName, so no token is
				// cut.
				builder.Append("    <attr name=\"CustomPhoneNumberTypes\"    \txs:type=\"string\"      readonly=\"true\"\t\t\t\t ");
				builder.Append("   other:internalName=\"phoneNumbers\"                   other:rel_type=\"type\"                                                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the phone number. This attribute should be used along with CustomPhoneNumbers. Multiple custom types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomPhoneNumbers\"    \t\txs:type=\"string\"      readonly=\"true\"\t\t\t\t    other:internalName=\"phoneNumbers\"                   other:rel_type=\"type\"     \t    other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t");
				builder.Append("                                    other:iscustom=\"true\"   desc=\"The custom value of the phone number. This attribute should be used along with CustomPhoneNumberTypes. Multiple custom phone numbers should be separated by semi-colon.\" />");
				// The address columns read addresses with valueType formattedValue. This view has
				// no separate country or city part columns.
				builder.Append("    <attr name=\"UnlabeledAddresses\"         xs:type=\"string\"      readonly=\"true\"\t\t\t\t");
				builder.Append("\tother:internalName=\"addresses\"                                                      other:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The unlabeled addresses of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeAddresses\"              xs:type=\"string\"      readonly=\"true\"\t\t\t\t");
				builder.Append("\tother:internalName=\"addresses\"                      other:rel_type=\"home\"         \tother:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The home addresses of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkAddresses\"              xs:type=\"string\"      readonly=\"true\"\t\t\t\t");
				builder.Append("\tother:internalName=\"addresses\"                      other:rel_type=\"work\"         \tother:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The work addresses of the contact. Multiple addresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherAddresses\"             xs:type=\"string\"      readonly=\"true\"\t\t\t\t");
				builder.Append("\tother:internalName=\"addresses\"                      other:rel_type=\"other\"        \tother:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The other addresses of the contact. Multiple addresses should be separated by semi-colon.\" />");
				// CustomAddressTypes and CustomAddresses are the custom address pair here.
				builder.Append("    <attr name=\"CustomAddressTypes\"         xs:type=\"string\"      readonly=\"true\"\t\t\t\t");
				builder.Append("\tother:internalName=\"addresses\"                      other:rel_type=\"type\"                                                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the address. This attribute should be used along with CustomAddresses. Multiple custom types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomAddresses\"        \txs:type=\"string\"      readonly=\"true\"\t\t\t\t");
				builder.Append("\tother:internalName=\"addresses\"                      other:rel_type=\"type\"       \tother:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the address. This attribute should be used along with CustomAddressTypes. Multiple custom emailAddresses should be separated by semi-colon.\" />");
				// AgeRanges reads ageRanges.0.ageRange with selectName ageRanges.
				builder.Append("    <attr name=\"AgeRanges\"                  xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"ageRanges.0.ageRange\"           \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"ageRanges\"        \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"An age range of a contact.\" />");
				builder.Append("    <attr name=\"Biography\"                  xs:type=\"string\"      readonly=\"true\"           ");
				builder.Append("        other:internalName=\"biographies.0.value\"            \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"biographies\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The short biography of the contact.\" />");
				builder.Append("    <attr name=\"BiographyContentType\"       xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"biographies.0.contentType\"      \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"biographies\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The content type of the biography of the contact.\" />");
				// The calendar URL columns use valueType url with labels home, freeBusy and work.
				builder.Append("    <attr name=\"HomeCalendarUrls\"           xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"calendarUrls\"                   other:rel_type=\"home\"          \tother:valueType=\"url\"                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The home calendar urls of the contact. Multiple calendar urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"FreeBusyCalendarUrls\"       xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"calendarUrls\"                   other:rel_type=\"freeBusy\"      \tother:valueType=\"url\"                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The freeBusy calendar urls of the contact. Multiple calendar urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkCalendarUrls\"           xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"calendarUrls\"                   other:rel_type=\"work\"          \tother:valueType=\"url\"                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\t\t\t\t            desc=\"The work calendar urls of the contact. Multiple calendar urls should be separated by semi-colon.\" />");
				// The column name is split, Cus and tomCalendarUrlTypes joining across the
				// boundary.
				builder.Append("    <attr name=\"Cus");
				builder.Append("tomCalendarUrlTypes\"     xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"calendarUrls\"                   other:rel_type=\"type\"          \t                                        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the address. This attribute should be used along with CustomCalendarUrls. Multiple custom types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomCalendarUrls\"    \t\txs:type=\"string\"      readonly=\"true\"                   other:internalName=\"calendarUrls\"                   other:rel_type=\"type\"          \tother:valueType=\"url\"                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t\t\t\t\t\t\t\t            \t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the address. This attribute should be used along with CustomCalendarUrlTypes. Multiple custom calendar urls should be separated by semi-colon.\" />");
				// ClientData keeps aggregate /clientData but is read-only, and no ClientDataKey or
				// ClientDataValue inputs follow in this script.
				builder.Append("    <attr name=\"ClientData\"              \txs:type=\"string\"      readonly=\"true\"                   other:internalName=\"clientData\"                                                  ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        \tother:supportsSelect=\"true\"    \t                                 ");
				builder.Append("\t\tother:aggregate=\"/clientData\"\t\t                        \tdesc=\"The group's client data.\" />");
				// CoverPhotos reads coverPhotos.0.url with selectName coverPhotos.
				builder.Append("    <attr name=\"CoverPhotos\"                xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"coverPhotos.0.url\"                                              ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \tother:selectName=\"coverPhotos\"             \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"A contact's cover photo.\" />");
				// UnlabeledEvents reads valueType date, and its isArray attribute is in the next
				// fragment.
				builder.Append("    <attr name=\"UnlabeledEvents\"            xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"events\"                                                         other:valueType=\"date\"");
				builder.Append("                  other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The dates of unlabeled events. Multiple dates should be separated by semi-colon.\" />");
				// The attribute prefix is split, othe and r:internalName joining into
				// other:internalName.
				builder.Append("    <attr name=\"AnniversaryEvents\"          xs:type=\"string\"      readonly=\"true\"                   othe");
				builder.Append("r:internalName=\"events\"                         other:rel_type=\"anniversary\"    other:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The dates of anniversary events. Multiple dates should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherEvents\"                xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"events\"                         other:rel_type=\"other\"          other:valueType=\"formattedValue\"        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The dates of other events. Multiple dates should be separated by semi-colon.\" />");
				// CustomEventTypes and CustomEvents are the custom event pair.
				builder.Append("    <attr name=\"CustomEventTypes\"           xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"events\"                         other:rel_type=\"type\"        \t                                        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of an event. Multiple types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomEvents\" \t\t        xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"events\"                         other:rel_type=\"type\"           other:valueType=\"date\"                  other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of an event. Multiple custom event dates should be separated by semi-colon.\" />");
				// The column name is split, Acc and ountExternalIds joining into
				// AccountExternalIds.
				builder.Append("    <attr name=\"Acc");
				builder.Append("ountExternalIds\"         xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"externalIds\"                    other:rel_type=\"account\"        other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The account externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomerExternalIds\"       \txs:type=\"string\"      readonly=\"true\"                   other:internalName=\"externalIds\"                    other:rel_type=\"customer\"       other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The customer externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"LoginIdExternalIds\"        \txs:type=\"string\"      readonly=\"true\"                   other:internalName=\"externalIds\"                    other:rel_type=\"loginId\"        other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The loginId externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"NetworkExternalIds\"        \txs:type=\"string\"      readonly=\"true\"                   other:internalName=\"externalIds\"                    other:rel_type=\"network\"        other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The network externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				// The rel_type value is split, or and ganization joining into organization.
				builder.Append("    <attr name=\"OrganizationExternalIds\"    xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"externalIds\"                    other:rel_type=\"or");
				builder.Append("ganization\"   other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The organization externalIds of the contact. Multiple externalIds should be separated by semi-colon.\" />");
				// CustomExternalIdTypes and CustomExternalIds are the custom external ID pair.
				builder.Append("    <attr name=\"CustomExternalIdTypes\"      xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"externalIds\"                    other:rel_type=\"type\"                                                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the externalId. This attribute should be used along with CustomExternalIds. Multiple types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomExternalIds\"          xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"externalIds\"                    other:rel_type=\"type\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the externalId. This attribute should be used along with CustomExternalIdTypes. Multiple externalIds should be separated by semi-colon.\" />");
				// FileAses reads fileAses.0.value with selectName fileAses.
				builder.Append("    <attr name=\"FileAses\"                   xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"fileAses.0.value\"                                                    ");
				builder.Append("\t       \t\t\t                                 \t                other:supportsSelect=\"true\"     other:selectName=\"fileAses\"                                    \t\t\t    \t\t\t\t\t\t    desc=\"The name that should be used to sort the contact in a list.\" />");
				// The valueType value is split, pro and tocol joining into protocol.
				builder.Append("    <attr name=\"ImClientsProtocols\"         xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"imClients\"                      other:rel_type=\"protocol\"       other:valueType=\"pro");
				builder.Append("tocol\"              other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The semi-colon separated list of ImClients Protocols. Multiple protocols should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"ImClientsUsernames\" \t    xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"imClients\"                      other:rel_type=\"username\"       other:valueType=\"username\"              other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The semi-colon separated list of ImClients Usernames. Multiple usernames should be separated by semi-colon.\" />");
				// Interests uses rel_type value with no valueType.
				builder.Append("    <attr name=\"Interests\"                  xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"interests\"                      other:rel_type=\"value\"         ");
				builder.Append("\t\t\t\t\t\t                                        \t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The contact's interests.\" />");
				builder.Append("    <attr name=\"Locales\"                    xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"locales\"                        other:rel_type=\"value\"     ");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The contact's locales.\" />");
				builder.Append("    <attr name=\"DeskLocations\"              xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"locations\"                      other:rel_type=\"desk\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The desk locations of the contact. Multiple locations should be separated by semi-colon.\" />");
				// The attr tag name ends this fragment, and the space that opens the next one
				// separates it from the name attribute.
				builder.Append("    <attr");
				builder.Append(" name=\"GrewUpLocations\"            xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"locations\"                      other:rel_type=\"grewUp\"         other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                        desc=\"The grewUp locations of the contact. Multiple locations should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomLocationTypes\"        xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"locations\"                      other:rel_type=\"type\"                                                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom types of the location. The attribute should be used along with CustomLocations. Multiple locations should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomLocations\"            xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"locations\"                      other:rel_type=\"type\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the location. The attribute should be used along with CustomLocationsTypes. Multiple locations should be separated by semi-colon.\" />");
				// Memberships reads the memberships field. Its desc is split mid-word between this
				// fragment and the next.
				builder.Append("    <attr name=\"Memberships\"                xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"memberships\"                                                    ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The resource name for the contact group, assigned by the server. Only contactGroupResourceName can be used for modifying memberships. Any contact group me");
				builder.Append("mbership can be removed, but only user group or 'myContacts' or 'starred' system groups memberships can be added. A contact must always have at least one contact group membership.\" />");
				// MiscKeywordTypes is the type half of the miscellaneous keyword pair.
				builder.Append("    <attr name=\"MiscKeywordTypes\"           xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"miscKeywords\"                   other:rel_type=\"type\"                                                   other:isArray=\"true\"");
				// The values list is split in the middle of one name between this fragment and the
				// next.
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The miscellaneous keyword types. Multiple types should be separated by semi-colon. Allowed Values are : TYPE_UNSPECIFIED, OUTLOOK_BILLING_INFORMATION, OUTLOOK_DIRECTORY_SERVER, OUTLOOK_KEYWORD, OUTLOOK_MILEAGE, OUTLOOK_PRIORITY, OUTLOOK_SENSITIVITY, OUTLOOK_SUBJECT, OUTLOOK_USER, HOME, WORK, OTHER\"           values=\"TYPE_UNSPECIFIED, OUTLOOK_BILLING_INFORMATION, OUTLOOK_DIRECTORY_SERVER, OUTLOOK_KEYWORD, OUTLOOK_MILEAGE, OUTLOOK_PRIORITY, OUTLOOK_SENSITIVITY, OUTLOOK_SUBJECT, OUTLO");
				builder.Append("OK_USER, HOME, WORK, OTHER\" />");
				builder.Append("    <attr name=\"MiscKeywordValues\"          xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"miscKeywords\"                   other:rel_type=\"type\"          \tother:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The miscellaneous keywords. Multiple miscellaneous keywords should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"Occupations\"                xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"occupations\"                    other:rel_type=\"value\"                                                                                      other:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The contact's occupations\" />");
				// The xs:type value is split, stri and ng joining into string.
				builder.Append("    <attr name=\"Organizations\"              xs:type=\"stri");
				builder.Append("ng\"      readonly=\"true\"                   other:internalName=\"organizations\"                                                  ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \t                                 \t\tother:aggregate=\"/organizations\"\t\t                        desc=\"The organizations of the contact.\" />");
				// RelationshipTypes and RelationshipValues use rel_type type and person.
				builder.Append("    <attr name=\"RelationshipTypes\"          xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"relations\"                      other:rel_type=\"type\"                                                   other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The contact's relation to the other person. This attribute should be used along with RelationValues. Multiple types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"RelationshipValues\"         xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"relations\"                      other:rel_type=\"person\"                                                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The name of the other person this relation refers to. This attribute should be used along with RelationTypes. Multiple names should be separated by semi-colon.\" />");
				// The SIP columns follow the email pattern over sipAddresses.
				builder.Append("    <attr name=\"UnlabeledSipAddresses\"      xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"sipAddresses\"                                                   other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t        desc=\"The unlabeled sipAddresses of the contact. Multiple sipAddresses should be separated by semi-colon.\" />");
				// The internalName value is split, si and pAddresses joining into sipAddresses.
				builder.Append("    <attr name=\"HomeSipAddresses\"           xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"si");
				builder.Append("pAddresses\"                   other:rel_type=\"home\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The home sipAddresses of the contact. Multiple sipAddresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkSipAddresses\"           xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"sipAddresses\"                   other:rel_type=\"work\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The work sipAddresses of the contact. Multiple sipAddresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"MobileSipAddresses\"         xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"sipAddresses\"                   other:rel_type=\"mobile\"         other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The mobile sipAddresses of the contact. Multiple sipAddresses should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherSipAddresses\"          xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"sipAddresses\"                   other:rel_type=\"other\"          other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The other sipAddresses of the contact. Multiple sipAddresses should be separated by semi-colon.\" />");
				// CustomSipAddressTypes is the type half of the custom SIP pair.
				builder.Append("    <attr name=\"CustomSipAddressTypes\"      xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"sipAddresses\"                   other:rel_type=\"type\"         ");
				// The isArray value ends here without its closing quote, which opens the next
				// fragment.
				builder.Append("                                        other:isArray=\"true");
				builder.Append("\"\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t    other:iscustom=\"true\"   desc=\"The custom type of the sipAddress. This attribute should be used along with CustomSipAddresses. Multiple types should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomSipAddresses\"         xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"sipAddresses\"                   other:rel_type=\"type\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t    other:iscustom=\"true\"   desc=\"The custom value of the sipAddress. This attribute should be used along with CustomSipAddressTypes. Multiple sipAddresses should be separated by semi-colon.\" />");
				// Skills reads the whole skills field with no valueType.
				builder.Append("    <attr name=\"Skills\"                     xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"skills\"                                                         ");
				builder.Append("\t\t\t\t\t\t\t\t\t                                        other:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The skills that the contact has.\" />");
				// The URL columns follow the urls array pattern with their labels.
				builder.Append("    <attr name=\"UnlabeledUrls\"              xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                                                           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                  \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The unlabeled website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomeUrls\"                   xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"home\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				// The desc value is split after its first letter.
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"T");
				builder.Append("he home website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"WorkUrls\"                   xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"work\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The work website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"BlogUrls\"                   xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"blog\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The blog website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"ProfileUrls\"                xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"profile\"        other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The profile website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"HomePageUrls\"               xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"homePage\"       other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The homePage website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				// The xs:type value string ends here, and its closing quote opens the next
				// fragment.
				builder.Append("    <attr name=\"FtpUrls\"                   \txs:type=\"string");
				builder.Append("\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"ftp\"            other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The ftp website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"ReservationsUrls\"           xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"reservations\"   other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The reservations website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"OtherUrls\"                  xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"other\"          other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The appInstall Page website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"AppInstallPageUrls\"         xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"appInstallPage\" other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\t\t                    desc=\"The other website urls of the contact. Multiple urls should be separated by semi-colon.\" />");
				// CustomUrlTypes and CustomUrls are the custom URL pair.
				builder.Append("    <attr name=\"CustomUrlTypes\"             xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"type\"           ");
				builder.Append("                                        other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom type of the website url.  This attribute values should be used along with CustomUrls. Multiple urls should be separated by semi-colon.\" />");
				builder.Append("    <attr name=\"CustomUrls\"                 xs:type=\"string\"      readonly=\"true\"                   other:internalName=\"urls\"                           other:rel_type=\"type\"           other:valueType=\"value\"                 other:isArray=\"true\"");
				builder.Append("\t\t\t\tother:supportsSelect=\"true\"    \t                                 \t\t\t\t\t\t\t\t\t\t\t\tother:iscustom=\"true\"   desc=\"The custom value of the website url. This attribute values should be used along with CustomUrlTypes. Multiple urls should be separated by semi-colon.\" />");
				// Closes the info block. PeopleConnectionsInternal has no input elements, so
				// unlike ContactsInternal and OtherContacts it has no SearchTerms.
				builder.Append("  </api:info>  ");
				builder.Append("  <!-- Operation definitions -->");
				builder.Append("  <api:script method=\"GET\">");
				builder.Append("    <api:set attr=\"operationName\" value=\"SelectOp\"/>");
				// The push here has a space before the self-closing slash; XML treats both forms
				// the same.
				builder.Append("    <api:push op=\"googlecontactsv2adoProviderOperationCaller\" />");
				builder.Append("  </api:script>");
				// Closes the outer api:script, so the builder holds one complete root element when
				// ToString is called.
				builder.Append("</api:script>");
				// This is the last table-style script that uses the api prefix. The system scripts
				// below declare their own mirorel prefix and namespace, and each script's tags must
				// use the prefix that script declares.
				scriptSet.Add("PEOPLECONNECTIONSINTERNAL.RSD", builder.ToString());
				// Sys_Connect is a single literal with no method blocks. The set and push sit
				// directly under the root, and operationName is set to testconnection before the
				// shared op is pushed.
				scriptSet.Add("SYS_CONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"Sys_Connect\" description=\"This is a system table that allows you to test a connection.\"></mirorel:info><mirorel:set attr=\"operationName\" value=\"testconnection\"/> <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" /></mirorel:script>");
				// Sys_Data sets no operationName and passes input _input to the push in each of
				// its four method blocks. Its info declares a wildcard input and a required Table
				// input.
				scriptSet.Add("SYS_DATA.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"  <mirorel:info title=\"Sys_Data\" description=\"This is a system table that provides data " + 
				"from the specified SharePoint List. Normally you do not use this table directly. " + 
				"It is used when you access data from custom lists.\">" + 
				"    <input name=\"*\" desc=\"Input varies depending on the table.\" />" + 
				"    <input name=\"Table\" desc=\"The name of the table.\" required=\"true\" />" + 
				"  </mirorel:info>  " + 
				"  <mirorel:script method=\"GET\">" + 
				"    <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" input=\"_input\"/>" + 
				"  </mirorel:script>" + 
				"  <mirorel:script method=\"POST\">" + 
				"    <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" input=\"_input\"/>" + 
				"  </mirorel:script>" + 
				"  <mirorel:script method=\"MERGE\">" + 
				"    <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" input=\"_input\"/>" + 
				"  </mirorel:script>" + 
				"  " + 
				"  <mirorel:script method=\"DELETE\">" + 
				"    <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" input=\"_input\"/>" + 
				"  </mirorel:script>" + 
				"  </mirorel:script>");
				// Sys_Indexes lists index metadata columns and pushes coreListIndexes instead of
				// the provider op, without setting operationName. IsUnique and IsPrimary are its
				// only boolean columns.
				scriptSet.Add("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">" + 
				"    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />" + 
				"    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />" + 
				"    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />" + 
				"    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />" + 
				"    <attr name=\"TableName\"                    desc=\"The name of the table.\" />" + 
				"    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>" + 
				"    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />" + 
				"    <attr name=\"Type\"                         desc=\"The type of the column.\" />" + 
				"    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />" + 
				"        " + 
				"    <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />" + 
				"  </mirorel:info>" + 
				"  <mirorel:push op=\"coreListIndexes\" />" + 
				"</mirorel:script>");
				// Sys_TableColumns sets operationName listtablecolumnsop and pushes the provider
				// op. Its TableName input names the table to describe.
				scriptSet.Add("SYS_TABLECOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"  <mirorel:info title=\"Sys_TableColumns\" description=\"This is a system table that lists the metadata of the table columns.\">" + 
				"    <attr name=\"ColumnName\" desc=\"The name of the column.\" />" + 
				"    <attr name=\"IsKey\" desc=\"Whether or not the column is a key.\" xs:type=\"boolean\" />" + 
				"    <attr name=\"SystemDataType\" desc=\"The data type of the column.\" />" + 
				"    <attr name=\"IsReadOnly\" desc=\"Whether or not the column is read-only.\" xs:type=\"boolean\" />" + 
				"    <attr name=\"IsNullable\" desc=\"Whether or not the column is nullable.\" xs:type=\"boolean\" />" + 
				"    <attr name=\"IsDBGenerated\" desc=\"Whether or not the column will have a default value in Salesforce.\" xs:type=\"string\" />" + 
				"    <attr name=\"Description\" desc=\"The description of the column.\" />" + 
				"    <input name=\"TableName\" desc=\"The name of the table to describe.\" />" + 
				"  </mirorel:info>" + 
				"  <mirorel:set attr=\"operationName\" value=\"listtablecolumnsop\" />" + 
				"  <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" />" + 
				"</mirorel:script>");
				// Sys_Tables sets operationName listtablesop and pushes the provider op, with five
				// descriptive columns.
				scriptSet.Add("SYS_TABLES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" + 
				"  <mirorel:info title=\"Sys_Tables\" description=\"This is a system table that provides a list of tables.\">" + 
				"      <attr name=\"Id\" " + 
				"            desc=\"The id of the column.\" />" + 
				"    <attr name=\"SchemaName\"  desc=\"The name of the Schema.\" />" + 
				"    <attr name=\"CatalogName\" desc=\"The name of the Catalogue.\" />" + 
				"    <attr name=\"TableType#\"  desc=\"The type of the Table\"/>" + 
				"    <attr name=\"TableName\" desc=\"The name of the table.\" />" + 
				"  </mirorel:info>" + 
				"  <mirorel:set attr=\"operationName\" value=\"listtablesop\" />" + 
				"  <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" />" + 
				"</mirorel:script>");
				// Files ending in .MIROREL are stored procedures, and .RSD files are tables and views.
				// Both live in the same dictionary, so the extension is part of the lookup name.
				scriptSet.Add("COPYOTHERCONTACTSTOMYCONTACTS.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"  <mirorel:info title=\"CopyOtherContactsToMyContacts\" description=\"Copies an 'Other contact' to a new contact in the user's 'myContacts' group.\">" + 
				"  \t<input  name=\"Id\"     \t\t\trequired=\"true\"     desc=\"The Id of the 'Other contact' to copy.\"/>" + 
				"\t<input  name=\"FieldsToCopy\"     required=\"true\"    \tdesc=\"The fields to restrict which fields are copied into the new contact. Valid values are: emailAddresses,names,phoneNumbers\"/>" + 
				"\t<input  name=\"Sources\"\t\t\trequired=\"true\"\t\tdesc=\"A mask of what source types to return. Valid values are: READ_SOURCE_TYPE_UNSPECIFIED, READ_SOURCE_TYPE_PROFILE, READ_SOURCE_TYPE_CONTACT, READ_SOURCE_TYPE_DOMAIN_CONTACT\"        />" + 
				"    <output name=\"Success\"            \t\t\t\t\tdesc=\"Returns True if contact group has been modified.\" />" + 
				"  </mirorel:info>" + 
				"  <mirorel:set attr=\"operationName\"   value=\"CopyOtherContactsToMyContacts\" />" + 
				"  <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" />" + 
				"    " + 
				"  </mirorel:script>");
				// GetOAuthAccessToken sets grant_type CODE before operationName.
				// RefreshOAuthAccessToken further down uses the same operationName with grant_type
				// REFRESH, so grant_type is what tells the two calls apart. AuthMode, Prompt and
				// AccessType are required and default to WEB, SELECT_ACCOUNT and OFFLINE.
				scriptSet.Add("GETOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" + 
				"    <mirorel:info title=\"GetOAuthAccessToken\" description=\"Gets an authentication token from GoogleContactsV2.\">" + 
				"        <input name=\"AuthMode\"       desc=\"The type of authentication mode to use.\" values=\"APP, WEB\" default=\"WEB\" required=\"true\"/>" + 
				"        <input name=\"Verifier\"       desc=\"The verifier code returned by Google after permission for the app to connect has been granted.  WEB Authmode only.\" />" + 
				"        <input name=\"Scope\"          desc=\"The scope of access to Google APIs.  By default, access to all APIs used by this data provider will be specified. The default is: https://www.googleapis.com/auth/contacts https://www.googleapis.com/auth/contacts.other.readonly https://www.googleapis.com/auth/contacts.readonly https://www.googleapis.com/auth/user.gender.read https://www.googleapis.com/auth/user.emails.read https://www.googleapis.com/auth/user.birthday.read https://www.googleapis.com/auth/user.addresses.read https://www.googleapis.com/auth/profile.language.read https://www.googleapis.com/auth/profile.agerange.read https://www.googleapis.com/auth/user.organization.read https://www.googleapis.com/auth/user.phonenumbers.read\"/>" + 
				"        <input name=\"CallbackURL\"    desc=\"This field determines where the response is sent. The value of this parameter must exactly match one of the values registered in the APIs Console, including the HTTP or HTTPS schemes, capitalization, and trailing forward slash ('/').\" />" + 
				"        <input name=\"Prompt\"         desc=\"This field indicates the prompt to present the user. It accepts one of the following values: NONE, CONSENT, SELECT ACCOUNT. The default is SELECT_ACCOUNT, so a given user will be prompted to select the account to connect to. If it is set to CONSENT, the user will see a consent page every time, even if they have previously given consent to the application for a given set of scopes. Lastly, if it is set to NONE, no authentication or consent screens will be displayed to the user.\"  default=\"SELECT_ACCOUNT\" required=\"true\"/>" + 
				"        <input name=\"AccessType\"     desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to OFFLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" Values=\"ONLINE,OFFLINE\" default=\"OFFLINE\" required=\"true\" />" + 
				"        <input name=\"State\"          desc=\"This field indicates any state which may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to the Google authorization server and back. Uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" />" + 
				"        <output name=\"OAuthAccessToken\"  desc='The authentication token returned from Google. This can be used in subsequent calls to other operations for this particular service.'/>" + 
				"        <output name=\"OAuthRefreshToken\" desc='A token that may be used to obtain a new access token.'/>" + 
				"        <output name=\"ExpiresIn\"         desc='The remaining lifetime on the access token.'/>" + 
				"    </mirorel:info>" + 
				"    <mirorel:set attr=\"grant_type\" value=\"CODE\" />" + 
				"    <mirorel:set attr=\"operationName\"           value=\"GetOAuthAccessToken\" />" + 
				"    <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" />" + 
				"</mirorel:script>");
				// GetOAuthAuthorizationURL takes the Scope, CallbackURL, Prompt, AccessType and
				// State inputs of the token procedure, without AuthMode and Verifier. It returns
				// one URL output and sets no grant_type.
				scriptSet.Add("GETOAUTHAUTHORIZATIONURL.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"<mirorel:info title=\"GetOAuthAuthorizationURL\" description=\"Gets the authorization URL that must be opened separately by the user to grant access to your application. Only needed when developing Web apps. You will request the OAuthAccessToken from this URL.\">" + 
				"    <input name=\"Scope\"          desc=\"The scope of access to Google APIs.  By default, access to all APIs used by this data provider will be specified. Defaults to: https://www.googleapis.com/auth/contacts https://www.googleapis.com/auth/contacts.other.readonly https://www.googleapis.com/auth/contacts.readonly https://www.googleapis.com/auth/user.gender.read https://www.googleapis.com/auth/user.emails.read https://www.googleapis.com/auth/user.birthday.read https://www.googleapis.com/auth/user.addresses.read https://www.googleapis.com/auth/profile.language.read https://www.googleapis.com/auth/profile.agerange.read https://www.googleapis.com/auth/user.organization.read https://www.googleapis.com/auth/user.phonenumbers.read\"/>" + 
				"    <input name=\"CallbackURL\"    desc=\"This field determines where the response is sent. The value of this parameter must exactly match one of the values registered in the APIs Console, including the HTTP or HTTPS schemes, capitalization, and trailing forward slash, ('/').\" />" + 
				"    <input name=\"Prompt\"         desc=\"This field indicates the prompt to present the user. It accepts one of the following values: NONE, CONSENT, SELECT ACCOUNT. The default is SELECT_ACCOUNT, so a given user will be prompted to select the account to connect to. If it is set to CONSENT, the user will see a consent page every time, even if they have previously given consent to the application for a given set of scopes. Lastly, if it is set to NONE, no authentication or consent screens will be displayed to the user.\"  default=\"SELECT_ACCOUNT\" required=\"true\"/>" + 
				"    <input name=\"AccessType\"     desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to OFFLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" Values=\"ONLINE,OFFLINE\" default=\"OFFLINE\" required=\"true\" />" + 
				"    <input name=\"State\"          desc=\"This field indicates any state which may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to the Google authorization server and back. Uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" />" + 
				"    <output name=\"URL\" desc=\"The authorization URL, entered into a Web browser to obtain the verifier token and authorize your app.\"/>" + 
				"</mirorel:info>" + 
				"<mirorel:set attr=\"operationName\"           value=\"GetOAuthAuthorizationURL\" />" + 
				"<mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" />" + 
				"</mirorel:script>");
				// ModifyContactGroupMembers requires only Id. The add and remove lists are
				// optional comma-separated id lists, so a call may pass either, both or neither.
				scriptSet.Add("MODIFYCONTACTGROUPMEMBERS.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"  <mirorel:info title=\"ModifyContactGroupMembers\" description=\"Modify the members of a contact group owned by the authenticated user.\">" + 
				"  \t<input  name=\"Id\"       \t\t\t   required=\"true\"   desc=\"The Id of the contact group to modify.\"/>" + 
				"\t<input  name=\"ResourceIdsToAdd\"        required=\"false\"    desc=\"A comma separated list of ids of the contact people to add.\"/>" + 
				"\t<input  name=\"ResourceIdsToRemove\"     required=\"false\"    desc=\"A comma separated list of ids of the contact people to remove.\"/>" + 
				"\t\t" + 
				"      <output name=\"Success\"            desc=\"Returns True if contact group has been modified.\" />" + 
				"  </mirorel:info>" + 
				"  <mirorel:set attr=\"operationName\"   value=\"ModifyContactGroupMembers\" />" + 
				"  <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" />" + 
				"    " + 
				"  </mirorel:script>");
				// RefreshOAuthAccessToken requires OAuthRefreshToken and declares the same three
				// outputs as GetOAuthAccessToken.
				scriptSet.Add("REFRESHOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" + 
				"    <mirorel:info title=\"RefreshOAuthAccessToken\" description=\"Refreshes the OAuth access token used for authentication with GoogleContactsV2.\">" + 
				"        <input  name=\"OAuthRefreshToken\"    desc=\"Set this to the token value that expired.\" required=\"true\" />" + 
				"        <output name=\"OAuthAccessToken\"     desc='The authentication token returned from GoogleContactsV2. This can be used in subsequent calls to other operations for this particular service.'/>" + 
				"        <output name=\"OAuthRefreshToken\"    desc='This is the same as the access token.' />" + 
				"        <output name=\"ExpiresIn\"            desc='The remaining lifetime on the access token.'/>" + 
				"    </mirorel:info>" + 
				"    <mirorel:set attr=\"grant_type\"              value=\"REFRESH\" />" + 
				"    <mirorel:set attr=\"operationName\"           value=\"GetOAuthAccessToken\" />" + 
				"    <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" />" + 
				"</mirorel:script>");
				// UpdateOrDeleteContactPhoto requires Id and Action. FileSource and URL are both
				// optional in the declaration, and their descs ask for one of the two.
				scriptSet.Add("UPDATEORDELETECONTACTPHOTO.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"  <mirorel:info title=\"UpdateOrDeleteContactPhoto\" description=\"Update or Delete a contact's photo.\">" + 
				"  \t<input  name=\"Id\"     \t\t\trequired=\"true\"     desc=\"The Id of the contact.\"/>" + 
				"\t<input  name=\"Action\"     \t\trequired=\"true\"     desc=\"Update or Delete operation you want to perform on Contact Photo. Possible values: Update, Delete.\"/>" + 
				"\t<input  name=\"FileSource\"     \trequired=\"false\"    desc=\"The complete filepath of the photo to be uploaded. You need to specify either this field or URL.\"/>" + 
				"\t<input  name=\"URL\"     \t\t\trequired=\"false\"    desc=\"An accessible URL the image will be downloaded from and then posted to the target. You need to specify either this field or FileSource.\"/>" + 
				"\t\t" + 
				"      <output name=\"Success\"            \t\t\t\t\tdesc=\"Returns True if contact group has been modified.\" />" + 
				"  </mirorel:info>" + 
				"  <mirorel:set attr=\"operationName\"   value=\"UpdateOrDeleteContactPhoto\" />" + 
				"  <mirorel:push op=\"googlecontactsv2adoProviderOperationCaller\" />" + 
				"    " + 
				"  </mirorel:script>");
				// The license and cache procedures push core ops, coreInstallLicense or
				// coreClearMetadataCache, rather than the provider op, set no operationName, and
				// carry other:ishidden true.
				scriptSet.Add("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">" + 
				"    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>" + 
				"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" + 
				"  </mirorel:info>" + 
				"  <mirorel:push op=\"coreInstallLicense\"/>" + 
				"</mirorel:script>");
				// CacheType lists its allowed values in a values attribute, and Name picks one
				// table or procedure.
				scriptSet.Add("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">" + 
				"    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />" + 
				"    <input name=\"Name\" desc=\"The table or procedure name.\"/>" + 
				"  </mirorel:info>" + 
				"  <mirorel:push op=\"coreClearMetadataCache\"/>" + 
				"</mirorel:script>");
				// SYS_INSTALLTRIALLICENSE pushes the same coreInstallLicense op as
				// SYS_ACTIVATELICENSE. The two differ in their inputs, ProductKey against Name and
				// Email, with FileLocation in both.
				scriptSet.Add("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
				"  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">" + 
				"    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>" + 
				"    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>" + 
				"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" + 
				"  </mirorel:info>" + 
				"  <mirorel:push op=\"coreInstallLicense\"/>" + 
				"</mirorel:script>");
				// sys_extensionColumns is the last entry. It has no push or set, only an info
				// block marked isinternal with one NextPageToken column tagged other:extension
				// api_call. Its key ends in .RSD.
				scriptSet.Add("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\"> " + 
				"   <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </mirorel:info></mirorel:script>");
			}
		}

		/// <summary>
		/// Returns the script stored under name, or null when name is null or empty or when this
		/// store has no such key. The name is upper-cased before lookup, so contactgroups.rsd finds
		/// CONTACTGROUPS.RSD, but the extension is part of the key and ContactGroups alone returns
		/// null. On a store built by C for an unknown set, every call returns null.
		/// </summary>
		public string I(String name)
		{
			// Starts as null and stays null on each failing path, so null is the one not-found
			// signal that callers such as y rely on.
			string script = null;
			// key holds the upper-cased name; result is the single value returned at the end.
			string key, result;
			// flag is true when name has text. It is reassigned below with a different meaning.
			bool flag = !string.IsNullOrEmpty(name);
			// A null or empty name goes straight to null. This also keeps ToUpperInvariant from
			// being called on null, which would throw NullReferenceException.
			if (!flag){
				// script is still null here, so this branch returns null.
				result = script;
			}else{
			// Invariant upper-casing keeps the lookup independent of the current culture. Under a
			// Turkish culture, ToUpper would turn the i in contactsinternal.rsd into a dotted
			// capital and miss the stored key.
			key=name.ToUpperInvariant();
			// flag now means the key is absent. The check comes before the indexer because the
			// indexer alone throws KeyNotFoundException for a missing key.
			flag=!scripts.ContainsKey(key);
			// Taken only when the key exists, so the indexer below cannot throw.
			if(!flag){
				// The stored values in the shown set are non-empty strings, so a found script is
				// not null.
				script = scripts[key];
			}result = script;
			}
			// result holds either the script text or null.
			return result;
		}

		public bool y(String name)
		{
			return null != I(name);
		}


		/// <summary>
		/// Returns this store's script names as a new array in the dictionary's enumeration order,
		/// which Dictionary does not guarantee to be insertion order. For the GoogleContacts set it
		/// holds 21 names with their extensions; on an unknown set it is empty.
		/// </summary>
		public string[] j() {
		// An enumerator over Keys. Changing the dictionary while it runs would make MoveNext throw
		// InvalidOperationException, and this method changes nothing.
		var keys = scripts.Keys.GetEnumerator();
		// Sized to Count up front, so the loop fills exactly each slot without resizing.
		string[] names = new string[scripts.Count];
		// Next free slot; it ends equal to the array length.
		int index = 0;
		// Stops when MoveNext returns false after the last key.
		while (keys.MoveNext()) {
		// Post-increment writes the current slot and then advances, so the first key lands at
		// index 0.
		names[index++] = keys.Current;
		}
		// The caller gets its own array, and changing it leaves the store's keys untouched.
		return names;
		}

		/// <summary>
		/// A shortcut for C with the GoogleContacts set, the only set the static constructor
		/// registers, so the returned store sees every script above. Each call creates a new
		/// ScriptStore, but all of them share the same inner dictionary.
		/// </summary>
		public static ScriptStore I(){
		// The literal goes through C's ToUpper and becomes GOOGLECONTACTS, the key registered at
		// start-up.
		ScriptStore result = C("GoogleContacts");
		return result;
		}


		/// <summary>
		/// Builds a store for a named set. The name is upper-cased with current-culture ToUpper,
		/// the same way the set key was stored. An unknown set gives a store with an empty scripts
		/// dictionary, not null or an exception. name must not be null, since ToUpper is called on
		/// it directly.
		/// </summary>
		public static ScriptStore C(String name)
		{
			// Upper-casing before lookup lets callers pass the set name in any letter case.
			string key = name.ToUpper();
			// Created before the lookup so that a store comes back even when the set is missing;
			// its field initializer has already supplied an empty dictionary for that case.
			ScriptStore store = new ScriptStore();
			// result is the single value returned.
			ScriptStore result;
			// missing is true when no set has this key; only then does the store keep its own
			// empty dictionary.
			bool missing = !scriptSets.ContainsKey(key);
			// Taken only when the set exists.
			if (!missing)
			{
				// Assigns the shared dictionary itself, not a copy, so stores from repeated C
				// calls for the same set all read the one object built in the static constructor.
				store.scripts = scriptSets[key];
			}
			// The store is returned in both cases. A caller can only tell a missing set from an
			// empty one because j then returns no names.
			result = store;
			// The returned store is never null, so callers may use it without a null check.
			return result;
		}
	}
}
