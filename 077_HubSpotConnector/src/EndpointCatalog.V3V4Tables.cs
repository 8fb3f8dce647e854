/*
 * Builds the connector's endpoint catalog for two schema versions by appending descriptor rows to
 * a list the caller supplies. Each row is a string array: the first element is the kind, VIEW or
 * TABLE, and alternating key and value strings follow. A row therefore always has odd length, with
 * every key at an odd index and its value right after it. PopulateV3Tables and PopulateV4Tables
 * only call Add on the list, never clearing or reading it, so rows accumulate in call order. Seven
 * titles appear in both methods; six differ in their other:schema value, and SharedColumns is
 * identical in both.
 */
using HubSpotConnector;
using System.Collections.Generic;

namespace HubSpotConnector
{
  internal partial class EndpointCatalog
  {
  	/// <summary>
  	/// Appends the V3 rows to b, in alphabetical order of title ignoring case. Every local such as
  	/// e, f or ab is just another reference to b, so each Add lands in the same list. A null b
  	/// throws NullReferenceException at the first Add. Nothing checks for duplicates, so a second
  	/// call adds every row again.
  	/// </summary>
  	private static void PopulateV3Tables(List<string[]> b)
  	{
  		// The schema value is written HubSpotV3 here, while the property rows use hubspotv3, and
  		// the select key is spelled selectXPaths rather than selectxpaths.
  		List<string[]> e = b;
  		e.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"AssociationsTypes",
  			"other:schema",
  			"HubSpotV3",
  			"description",
  			"Retrieve all available association types between a pair of CRM objects.",
              "other:version",
              "20",
  			"other:selectXPaths",
  			"/json/results"
  		});
  		// The insert path here is /json/properties/ rather than the /json/ used by the other
  		// insert-capable rows. It is the only row with supportsprojection, useCustomBaseURL and
  		// commonBatchEndpoint. Its two select paths are separated by a comma with no space, the
  		// second nested under the first.
  		List<string[]> f = b;
  		f.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"Campaigns",
  			"other:catalog",
  			"EvdeFen",
  			"other:schema",
  			"HubSpotV3",
  			"description",
  			"Retrieve the available marketing Campaigns in HubSpot",
  			"other:insertxpath",
  			"/json/properties/",
  			"other:selectxpaths",
  			"/json/results,/json/results/properties",
  			"other:supportsprojection",
  			"true",
  			"other:useCustomBaseURL",
  			"true",
  			"other:commonBatchEndpoint",
  			"/marketing/v3/campaigns/batch/"
  		});
  		// Template for every properties-history VIEW: other:parent names the object (Companies
  		// here), hubspottabletype is properties_history, isobjectsapitable is false and version is
  		// 20. Like most of them, it sets no selectxpaths.
  		List<string[]> g = b;
  		g.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"CompanyPropertiesHistory",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Company properties history in HubSpot.",
  			"other:parent",
  			"Companies",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Template for every property-group TABLE: inserts at /json/, selects /json/results,
  		// hubspottabletype properties_group, isobjectsapitable false, and = as the only supported
  		// operator.
  		List<string[]> h = b;
  		h.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"CompanyPropertyGroups",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Companypropertygroups in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"properties_group",
  			"other:isobjectsapitable",
  			"false",
  			"other:supportedoperators",
  			"=",
              "other:version",
              "20"
  		});
  		// Same keys and values as the Company history row, with parent Contacts.
  		List<string[]> i = b;
  		i.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"ContactPropertiesHistory",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Contact properties history in HubSpot.",
  			"other:parent",
  			"Contacts",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Same shape as CompanyPropertyGroups.
  		List<string[]> j = b;
  		j.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"ContactPropertyGroups",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Contactpropertygroups in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"properties_group",
  			"other:isobjectsapitable",
  			"false",
  			"other:supportedoperators",
  			"=",
              "other:version",
              "20"
  		});
  		// Has no schema or version key. It selects each result and the associations nested inside
  		// it.
  		List<string[]> l = b;
  		l.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"CustomObjectAssociations",
  			"description",
  			"Retrieve and manage associations between Custom object types in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:selectxpaths",
  			"/json/results,/json/results/associations"
  		});
  		// Read-only row that selects each result and its nested properties.
  		List<string[]> o = b;
  		o.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"CustomObjectProperties",
  			"description",
  			"Retrieve the available Custom Objects Properties in HubSpot.",
  			"other:selectxpaths",
  			"/json/results,/json/results/properties"
  		});
  		List<string[]> u = b;
  		u.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"CustomObjects",
  			"description",
  			"Retrieve the available Custom Objects in HubSpot.",
  			"other:selectxpaths",
  			"/json/results"
  		});
  		// Template for pipeline rows. other:objecttype names the object, and hubspottabletype
  		// Pipelines equals the title of the internal Pipelines VIEW added later. The objecttype is
  		// lowercase deals here, while the lead and order rows capitalise theirs.
  		List<string[]> v = b;
  		v.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"DealPipelines",
  			"description",
  			"Pipelines of deals in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:objecttype",
  			"deals",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"Pipelines"
  		});
  		// Stage rows add the nested /json/results/stages path after a comma and a space.
  		// hubspottabletype PipelineStages equals the internal PipelineStages VIEW's title.
  		List<string[]> x = b;
  		x.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"DealPipelineStages",
  			"description",
  			"Pipeline stages of deals in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:objecttype",
  			"deals",
  			"other:selectxpaths",
  			"/json/results, /json/results/stages",
  			"other:hubspottabletype",
  			"PipelineStages"
  		});
  		// Same shape as the Company history row, with parent Deals.
  		List<string[]> y = b;
  		y.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"DealPropertiesHistory",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Deal properties history in HubSpot.",
  			"other:parent",
  			"Deals",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Same shape as CompanyPropertyGroups.
  		List<string[]> z = b;
  		z.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"DealPropertyGroups",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Dealpropertygroups in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"properties_group",
  			"other:isobjectsapitable",
  			"false",
  			"other:supportedoperators",
  			"=",
              "other:version",
              "20"
  		});
  		// Read-only row with supportsurlparameters true. The description states the scope the call
  		// needs.
  		List<string[]> ab = b;
  		ab.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"Files",
  			"description",
  			"Search through files in the file manager. Does not display hidden or archived files. Requires files or files.ui_hidden.read as a scope.",
  			"other:supportsurlparameters",
  			"true",
  			"other:selectxpaths",
  			"/json/results"
  		});
  		// Same keys and values as Files apart from title and description.
  		List<string[]> ac = b;
  		ac.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"Folders",
  			"description",
  			"Search for folders. Does not contain hidden or archived folders. Requires files or files.ui_hidden.read as a scope.",
  			"other:supportsurlparameters",
  			"true",
  			"other:selectxpaths",
  			"/json/results"
  		});
  		// The URL-parameter key is spelled supportsUrlParameters here, while Files and Folders use
  		// all lowercase. This row also lists = as its only operator.
  		List<string[]> ad = b;
  		ad.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"Forms",
  			"description",
  			"Retrieve HubSpot forms used to collect lead information about your visitors and contacts.",
  			"other:supportedoperators",
  			"=",
  			"other:insertxpath",
  			"/json/",
  			"other:selectxpaths",
  			"/json/results",
  			"other:supportsUrlParameters",
  			"true"
  		});
  		// Unlike the deal, order and ticket pipeline rows, this one is a VIEW with no insertxpath.
  		List<string[]> ae = b;
  		ae.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"LeadPipelines",
  			"description",
  			"Pipelines of Leads in HubSpot.",
  			"other:objecttype",
  			"Leads",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"Pipelines"
  		});
  		// Same shape as DealPipelineStages, with objecttype Leads.
  		List<string[]> af = b;
  		af.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"LeadPipelineStages",
  			"description",
  			"Pipeline stages of Leads in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:objecttype",
  			"Leads",
  			"other:selectxpaths",
  			"/json/results, /json/results/stages",
  			"other:hubspottabletype",
  			"PipelineStages"
  		});
  		// Same shape as the Company history row, with parent Leads.
  		List<string[]> ag = b;
  		ag.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"LeadPropertiesHistory",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Lead properties history in HubSpot.",
  			"other:parent",
  			"Leads",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Same shape as CompanyPropertyGroups.
  		List<string[]> ah = b;
  		ah.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"LeadPropertyGroups",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Lead property groups in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"properties_group",
  			"other:isobjectsapitable",
  			"false",
  			"other:supportedoperators",
  			"=",
              "other:version",
              "20"
  		});
  		// The only TABLE row in either method with no insertxpath key.
  		List<string[]> aj = b;
  		aj.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"ListMemberships",
  			"description",
  			"Represents the relationships between HubSpot lists and CRM objects (contacts, companies, deals, etc.). Each record defines a single object's membership in a specific list, enabling segmentation and targeted marketing activities.",
  			"other:selectxpaths",
  			"/json/results"
  		});
  		// Selects /json/lists rather than /json/results.
  		List<string[]> al = b;
  		al.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"Lists",
  			"description",
  			"Retrieves and describes all lists in your HubSpot account.",
  			"other:selectxpaths",
  			"/json/lists",
  			"other:insertxpath",
  			"/json/"
  		});
  		// objecttype emails and hubspottabletype MarketingEmails appear only in this row. It also
  		// enables URL parameters.
  		List<string[]> au = b;
  		au.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"MarketingEmails",
  			"description",
  			"Marketing emails in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:objecttype",
  			"emails",
  			"other:supportsurlparameters",
  			"true",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"MarketingEmails"
  		});
  		// Same keys as DealPipelines, listed in a different order, with objecttype Orders.
  		List<string[]> aw = b;
  		aw.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"OrderPipelines",
  			"description",
  			"Pipelines of Orders in HubSpot.",
  			"other:objecttype",
  			"Orders",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"Pipelines",
  			"other:insertxpath",
  			"/json/"
  		});
  		// Same shape as DealPipelineStages, with objecttype Orders.
  		List<string[]> ax = b;
  		ax.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"OrderPipelineStages",
  			"description",
  			"Pipeline stages of Orders in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:objecttype",
  			"Orders",
  			"other:selectxpaths",
  			"/json/results, /json/results/stages",
  			"other:hubspottabletype",
  			"PipelineStages"
  		});
  		// The only properties-history row that sets selectxpaths. Both paths end in a slash, and
  		// the second reaches propertiesWithHistory under each result.
  		List<string[]> ba = b;
  		ba.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"OrderPropertiesHistory",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Order properties history in HubSpot.",
  			"other:selectxpaths",
  			"/json/results/, /json/results/propertiesWithHistory/",
  			"other:parent",
  			"Orders",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Same shape as CompanyPropertyGroups.
  		List<string[]> bb = b;
  		bb.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"OrderPropertyGroups",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Order property groups in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"properties_group",
  			"other:isobjectsapitable",
  			"false",
  			"other:supportedoperators",
  			"=",
              "other:version",
              "20"
  		});
  		// Read-only row that enables URL parameters and lists = as its only operator.
  		List<string[]> bc = b;
  		bc.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"Owners",
  			"description",
  			"HubSpot uses owners to assign CRM objects to specific people in your organization. The endpoints described here are used to get a list of the owners that are available for an account.",
  			"other:supportsurlparameters",
  			"true",
  			"other:supportedoperators",
  			"=",
  			"other:selectxpaths",
  			"/json/results"
  		});
  		// Selects /json, the response root itself, rather than a results array.
  		List<string[]> bd = b;
  		bd.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"PerformanceWorkflows",
  			"description",
  			"Get a breakdown of the performance of a workflow based on the specified time period.",
  			"other:selectxpaths",
  			"/json"
  		});
  		// Marked isinternal true and given no select path. Its title is the hubspottabletype value
  		// carried by the Deal, Lead, Order and Ticket pipeline rows.
  		List<string[]> be = b;
  		be.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"Pipelines",
  			"other:isinternal",
  			"true",
  			"description",
  			"This table is for internal purposes only."
  		});
  		// Internal counterpart of the PipelineStages hubspottabletype used by the stage rows.
  		List<string[]> bf = b;
  		bf.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"PipelineStages",
  			"other:isinternal",
  			"true",
  			"description",
  			"This table is for internal purposes only."
  		});
  		// The shortest row here, five elements long: kind, then title and isinternal pairs, with
  		// no description.
  		List<string[]> bg = b;
  		bg.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"PropertiesColumnsInternal",
  			"other:isinternal",
  			"true"
  		});
  		// supportsurlparameters is explicitly false, and hubspottabletype settings is shared only
  		// with Teams.
  		List<string[]> bh = b;
  		bh.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"Roles",
  			"description",
  			"Retrieves details about an account's roles.",
  			"other:supportsurlparameters",
  			"false",
  			"other:hubspottabletype",
  			"settings",
  			"other:selectxpaths",
  			"/json/results"
  		});
  		// Also added, unchanged, by PopulateV4Tables.
  		List<string[]> bi = b;
  		bi.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"SharedColumns",
  			"other:isinternal",
  			"true",
  			"description",
  			"This table is for internal purposes only."
  		});
  		// Same keys and values as Roles apart from title and description.
  		List<string[]> bj = b;
  		bj.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"Teams",
  			"description",
  			"Returns details about an account's teams.",
  			"other:supportsurlparameters",
  			"false",
  			"other:hubspottabletype",
  			"settings",
  			"other:selectxpaths",
            "/json/results"
        });
        // Selects both /json and /json/results, and lists = as its only operator.
        List<string[]> bl = b;
  		bl.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"ThreadMessages",
  			"description",
  			"Retrieve the entire message history in a Thread",
  			"other:supportedoperators",
  			"=",
  			"other:selectxpaths",
  			"/json, /json/results"
  		});
  		// Uses the camel-cased keys supportsUrlParameters and insertXPath rather than the
  		// lowercase spellings.
  		List<string[]> bm = b;
  		bm.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"Threads",
  			"description",
  			"Retrieve the available Threads in a Conversation in HubSpot.",
  			"other:supportsUrlParameters",
  			"true",
  			"other:selectxpaths",
  			"/json/results",
  			"other:insertXPath",
  			"/json/"
  		});
  		// objecttype is lowercase tickets, like deals.
  		List<string[]> bn = b;
  		bn.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"TicketPipelines",
  			"description",
  			"Discover pipelines that a ticket goes through in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:objecttype",
  			"tickets",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"Pipelines"
  		});
  		// Same shape as DealPipelineStages, with objecttype tickets.
  		List<string[]> bo = b;
  		bo.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"TicketPipelineStages",
  			"description",
  			"Pipeline stages of tickets in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:objecttype",
  			"tickets",
  			"other:selectxpaths",
  			"/json/results, /json/results/stages",
  			"other:hubspottabletype",
  			"PipelineStages"
  		});
  		// Same shape as the Company history row, with parent Tickets.
  		List<string[]> bp = b;
  		bp.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"TicketPropertiesHistory",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Ticket properties history in HubSpot.",
  			"other:parent",
  			"Tickets",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Same shape as CompanyPropertyGroups.
  		List<string[]> bq = b;
  		bq.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"TicketPropertyGroups",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieve the available Ticketpropertygroups in HubSpot.",
  			"other:insertxpath",
  			"/json/",
  			"other:selectxpaths",
  			"/json/results",
  			"other:hubspottabletype",
  			"properties_group",
  			"other:isobjectsapitable",
  			"false",
  			"other:supportedoperators",
  			"=",
              "other:version",
              "20"
  		});
  		// Carries schema hubspotv3 but no version key. Like ThreadMessages, it selects both /json
  		// and /json/results.
  		List<string[]> br = b;
  		br.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"UserProvisioning",
  			"other:schema",
  			"hubspotv3",
  			"description",
  			"Retrieves details about users in the account, along with their permissions.",
  			"other:supportsurlparameters",
  			"false",
  			"other:selectxpaths",
  			"/json, /json/results",
  			"other:supportedoperators",
  			"="
  		});
  		// Read-only row with URL parameters enabled and a single select path.
  		List<string[]> bs = b;
  		bs.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"WebAnalytics",
  			"description",
  			"The Web Analytics endpoint allows developers to find and filter events associated with a CRM object of any type.",
  			"other:supportsurlparameters",
  			"true",
  			"other:selectxpaths",
  			"/json/results"
  		});
  		// The only row with an xmlns:other pair, which declares the namespace behind the other:
  		// prefix that every other key carries. It selects /json/workflows.
  		List<string[]> bt = b;
  		bt.Add(new string[]
  		{
  			"TABLE",
  			"title",
  			"Workflows",
  			"description",
  			"Select and manage HubSpot workflows.",
  			"xmlns:other",
  			"http://apiscript.com/ns?v1",
  			"other:hubspottabletype",
  			"workflows",
  			"other:insertXPath",
  			"/json/",
  			"other:selectxpaths",
  			"/json/workflows",
  			"other:supportsUrlParameters",
  			"false"
  		});
  	}
  	/// <summary>
  	/// Appends eight V4 rows to b: six properties-history VIEWs that differ from their V3
  	/// counterparts only in schema hubspotv4, plus AssociationsLabels and SharedColumns. Each row
  	/// is a new array, so editing a row here leaves the V3 rows unchanged. The aliasing, null and
  	/// repeat-call behaviour match PopulateV3Tables.
  	/// </summary>
  	private static void PopulateV4Tables(List<string[]> b)
  	{
  		// The schema is HubSpotV4 in capitals, the select key is spelled selectXPaths, and the
  		// description repeats the V3 AssociationsTypes text.
  		List<string[]> e = b;
  		e.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"AssociationsLabels",
  			"other:schema",
  			"HubSpotV4",
  			"description",
  			"Retrieve all available association types between a pair of CRM objects.",
              "other:version",
              "20",
  			"other:selectXPaths",
  			"/json/results"
  		});
  		// Matches the V3 Company history row except for schema hubspotv4.
  		List<string[]> f = b;
  		f.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"CompanyPropertiesHistory",
  			"other:schema",
  			"hubspotv4",
  			"description",
  			"Retrieve the available Company properties history in HubSpot.",
  			"other:parent",
  			"Companies",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Matches the V3 Contact history row except for schema hubspotv4.
  		List<string[]> g = b;
  		g.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"ContactPropertiesHistory",
  			"other:schema",
  			"hubspotv4",
  			"description",
  			"Retrieve the available Contact properties history in HubSpot.",
  			"other:parent",
  			"Contacts",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Matches the V3 Deal history row except for schema hubspotv4.
  		List<string[]> h = b;
  		h.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"DealPropertiesHistory",
  			"other:schema",
  			"hubspotv4",
  			"description",
  			"Retrieve the available Deal properties history in HubSpot.",
  			"other:parent",
  			"Deals",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Matches the V3 Lead history row except for schema hubspotv4.
  		List<string[]> i = b;
  		i.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"LeadPropertiesHistory",
  			"other:schema",
  			"hubspotv4",
  			"description",
  			"Retrieve the available Lead properties history in HubSpot.",
  			"other:parent",
  			"Leads",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Keeps the same two slash-terminated select paths as the V3 Order history row.
  		List<string[]> j = b;
  		j.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"OrderPropertiesHistory",
  			"other:schema",
  			"hubspotv4",
  			"description",
  			"Retrieve the available Order properties history in HubSpot.",
  			"other:selectxpaths",
  			"/json/results/, /json/results/propertiesWithHistory/",
  			"other:parent",
  			"Orders",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  		// Identical to the V3 SharedColumns row, with no schema key to tell the two apart.
  		List<string[]> l = b;
  		l.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"SharedColumns",
  			"other:isinternal",
  			"true",
  			"description",
  			"This table is for internal purposes only."
  		});
  		// Matches the V3 Ticket history row except for schema hubspotv4.
  		List<string[]> o = b;
  		o.Add(new string[]
  		{
  			"VIEW",
  			"title",
  			"TicketPropertiesHistory",
  			"other:schema",
  			"hubspotv4",
  			"description",
  			"Retrieve the available Ticket properties history in HubSpot.",
  			"other:parent",
  			"Tickets",
  			"other:hubspottabletype",
  			"properties_history",
  			"other:isobjectsapitable",
  			"false",
              "other:version",
              "20"
  		});
  	}
  }
}
