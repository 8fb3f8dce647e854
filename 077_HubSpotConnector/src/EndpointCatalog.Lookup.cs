/*
 * Serves a catalog of endpoint definitions kept in two static maps keyed by an uppercased catalog
 * name: NestedLookup holds each name's settings and RowsByKey holds its endpoint rows. Load and
 * GetHubSpot build an instance by copying the two entries for one name into the instance fields,
 * and GetSetting, HasSetting, GetValues and GetEndpoints then read only those fields. Load returns
 * rows for a name only after RegisterDefinitions has stored them, with one fresh list per name.
 * Each row is a string array whose first element is VIEW or TABLE and whose remaining elements
 * alternate between a property name and its value.
 */
using System.Collections.Generic;

namespace HubSpotConnector
{
    internal partial class EndpointCatalog
    {
        // (declared in EndpointCatalog.cs) private static LookupDictionary<string, LookupDictionary<string, string>> NestedLookup;

        // (declared in EndpointCatalog.cs) private static LookupDictionary<string, List<string[]>> RowsByKey;

        // (declared in EndpointCatalog.cs) private LookupDictionary<string, string> settings;

        // (declared in EndpointCatalog.cs) private List<string[]> endpoints;

        public string GetSetting(string name)
        {
            // The result starts as null, so both the empty-name guard and the missing-key path
            // return it unchanged; only a found key overwrites it.
            string value = null;
            if (string.IsNullOrEmpty(name))
                return value;
            // The name is uppercased with the invariant culture, so "hubspot", "HubSpot" and
            // "HUBSPOT" all produce the lookup key "HUBSPOT" and callers may pass any casing.
            string key = name.ToUpperInvariant();
            // The key is checked before it is read, so a missing setting returns null and does not
            // throw. Settings are null on a catalog that Load built for an unknown name, and
            // calling this method on such a catalog also returns null.
            if (settings != null && settings.ContainsKey(key))
                value = settings.C(key);
            return value;
        }

        /// <summary>
        /// Load assigns this field only when the name is known; for an unknown name it keeps
        /// whatever value the instance was constructed with.
        /// </summary>
        public List<string[]> GetEndpoints() { return endpoints; }

        public bool HasSetting(string name)
        {
            // Presence is judged by the value, so a setting stored with a null value reads as
            // absent, and a null or empty name gives false because GetSetting returns null for it.
            return this.GetSetting(name) != null;
        }

        public string[] GetValues()
        {
            // Unlike GetSetting, this reads settings with no null check, so it needs a catalog
            // whose settings were assigned, such as one Load built for a known name.
            MapEntryEnumerator enumerator = settings.C();
            // The array is sized from settings.j() before the loop runs, and the loop then fills
            // it from index 0 upward.
            string[] values = new string[settings.j()];
            int index = 0;
            // Each step that enumerator.SU() allows writes one enumerator.Sf() result, cast to
            // string, into the next slot; only these values are returned, with no keys, in the
            // order the enumerator yields them.
            while (enumerator.SU())
                values[index++] = (string) enumerator.Sf();
            return values;
        }

        public static EndpointCatalog GetHubSpot()
        {
            // Load uppercases the name, so this reads the "HUBSPOT" entry of both static maps; in
            // RowsByKey that key holds the rows added by AddStandardEndpoints.
            return EndpointCatalog.Load("HubSpot");
        }

        public static bool Exists(string name)
        {
            // The name must be non-null because ToUpperInvariant is called on it directly, with no
            // empty-name guard as in GetSetting.
            string key = name.ToUpperInvariant();
            // Only NestedLookup is consulted, so a name that has rows in RowsByKey but no settings
            // entry reports false, matching the check Load uses to decide whether to fill a
            // catalog.
            return EndpointCatalog.NestedLookup.ContainsKey(key);
        }

        public static EndpointCatalog Load(string name)
        {
            // Same uppercasing as Exists; for example Load("HubSpotV3") looks up "HUBSPOTV3".
            string key = name.ToUpperInvariant();
            // A new instance is returned on every call, including for an unknown name, so the
            // result is never null; callers can use Exists first to tell a known name from an
            // unknown one.
            EndpointCatalog catalog = new EndpointCatalog();
            // The settings map alone decides whether a name is known; endpoints are then read from
            // RowsByKey under the same key with no separate ContainsKey check, so every name in
            // NestedLookup needs a matching entry in RowsByKey.
            if (EndpointCatalog.NestedLookup.ContainsKey(key))
            {
                catalog.settings = EndpointCatalog.NestedLookup.C(key);
                catalog.endpoints = EndpointCatalog.RowsByKey.C(key);
            }
            return catalog;
        }

        /// <summary>
        /// Registers one endpoint list per catalog name in RowsByKey under four keys, each list
        /// built by its own population method.
        /// </summary>
        private static void RegisterDefinitions()
        {
            List<string[]> rows;
            // Each name gets a new list, so the four registrations never share a list.
            rows = new List<string[]>();
            // The first key comes from StringHelper.jL instead of a literal, and this list is
            // stored before AddCoreEndpoints runs on it, whereas the later lists are filled first
            // and stored afterwards.
            EndpointCatalog.RowsByKey.t(StringHelper.jL("HubSpot"), rows);
            EndpointCatalog.AddCoreEndpoints(rows);
            rows = new List<string[]>();
            EndpointCatalog.AddStandardEndpoints(rows);
            // The literal keys are uppercase to match the uppercased names that Load and Exists
            // look up, so Load("HubSpot") reaches this list.
            EndpointCatalog.RowsByKey.t("HUBSPOT", rows);
            rows = new List<string[]>();
            EndpointCatalog.PopulateV3Tables(rows);
            EndpointCatalog.RowsByKey.t("HUBSPOTV3", rows);
            rows = new List<string[]>();
            EndpointCatalog.PopulateV4Tables(rows);
            EndpointCatalog.RowsByKey.t("HUBSPOTV4", rows);
        }

        private static void AddCoreEndpoints(List<string[]> rows) { }

        /// <summary>
        /// Appends the rows stored under "HUBSPOT"; it adds to the list it is given without
        /// clearing it, so any rows already there stay ahead of these.
        /// </summary>
        private static void AddStandardEndpoints(List<string[]> rows)
        {
            // Every row here keeps one layout: element 0 is VIEW or TABLE, then "title" and
            // "description" pairs, optionally followed by "other:parent" and "other:childtable"
            // pairs. A row with just the two pairs has 5 elements, so here the title value
            // "AnalyticsBreakdowns" is at index 2 and the description at index 4.
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "AnalyticsBreakdowns",
                "description",
                "Get analytics data broken down by the specified category."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "AnalyticsContents",
                "description",
                "Get analytics data for your HubSpot hosted content. This would include your website and landing pages, as well as any blog pages hosted on HubSpot."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "AnalyticsEventCompletions",
                "description",
                "Get analytics data for event completion objects."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "AnalyticsForms",
                "description",
                "Get analytics data for form objects."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "AnalyticsSessions",
                "description",
                "Get analytics data broken down by sessions."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "AnalyticsSocialAssists",
                "description",
                "Get analytics data for social assist objects."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "AnalyticsViews",
                "description",
                "Get the details for the analytics views set up in the portal."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "BlogAuthors",
                "description",
                "Retrieve the available blog authors in HubSpot."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "BlogPosts",
                "description",
                "Retrieve the available blog posts in HubSpot."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "Blogs",
                "description",
                "Retrieve the available blogs in HubSpot."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "BlogTopics",
                "description",
                "Retrieve the available blog topics in HubSpot."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "Comments",
                "description",
                "Retrieve the available comments from your blog in HubSpot."
            });
            // TABLE and VIEW rows share one list, so the first element is the only place a row's
            // kind is recorded.
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "CompanyProperties",
                "description",
                "Company properties are the standard and custom pieces of field data that appear in HubSpot."
            });
            // This row extends the layout to 9 elements: "other:parent" at index 5 with
            // "Companies" at 6, and "other:childtable" at 7 with "true" at 8. No row in this list
            // has the title Companies, so the parent named here is not one of these entries.
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "CompanyPropertiesHistory",
                "description",
                "A list of the historical values of the property.",
                "other:parent",
                "Companies",
                "other:childtable",
                "true"
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "CompanyPropertyGroups",
                "description",
                "Company property groups in HubSpot offer a way of organizing individual types of properties for companies. Each company property must belong to a property group."
            });
            // A row may carry "other:childtable" without "other:parent", giving 7 elements with
            // that pair at indexes 5 and 6.
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "ContactFormSubmissions",
                "description",
                "List of Contact's Form Submissions.",
                "other:childtable",
                "true"
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "ContactIdentityProfiles",
                "description",
                "List of Contact's Identity profiles",
                "other:childtable",
                "true"
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "ContactProperties",
                "description",
                "Contact properties are the standard and custom pieces of field data that appear in HubSpot."
            });
            // Same 9-element shape as CompanyPropertiesHistory, with "Contacts" as the parent
            // value; the pairs keep the same order, parent before childtable.
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "ContactPropertiesHistory",
                "description",
                "A list of the historical values of the property.",
                "other:parent",
                "Contacts",
                "other:childtable",
                "true"
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "ContactPropertyGroups",
                "description",
                "Contact property groups in HubSpot offer a way of organizing individual types of properties for contacts. Each contact property must belong to a property group."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "ContactStatistics",
                "description",
                "Basic contact statistics that can be retrieved from HubSpot such as the total number and when the last new contact was created."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "CrmAssociations",
                "description",
                "Query the available CRM Associations in HubSpot."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "DealAssociations",
                "description",
                "Deal associations can be used to insert or delete individual associations with Deals."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "DealPipelines",
                "description",
                "Deal pipelines may be used to organize what stages a given deal is on."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "DealPipelineStages",
                "description",
                "The stages for a given Deal Pipeline."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "DealProperties",
                "description",
                "Deal properties are the standard and custom pieces of field data that appear in HubSpot."
            });
            // Same 9-element shape again, here with "Deals" as the parent value.
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "DealPropertiesHistory",
                "description",
                "A list of the historical values of the property.",
                "other:parent",
                "Deals",
                "other:childtable",
                "true"
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "DealPropertyGroups",
                "description",
                "Contact property groups in HubSpot offer a way of organizing individual types of properties for contacts. Each contact property must belong to a property group."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "DealStages",
                "description",
                "The stages for a given Deal."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "Domains",
                "description",
                "Retrieve the available domains in HubSpot."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "EmailCampaignEvents",
                "description",
                "The events associated with an email campaign or a recipient."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "EmailCampaigns",
                "description",
                "Email campaigns in HubSpot allow you to keep track of email marketing campaigns."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "EmailSubscriptions",
                "description",
                "The subscription types a given email is subscribed to. An email must be specified to return results. Subscriptions may be removed by deleting them."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "EmailSubscriptionTypes",
                "description",
                "A list of email subscription types for a HubSpot hub."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "Engagements",
                "description",
                "Engagements represent any of a number of different types of engagements you have in HubSpot."
            });
            // Like ContactFormSubmissions and ContactIdentityProfiles, this row is marked as a
            // child table but names no parent.
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "EngagementScheduledTasks",
                "description",
                "List of tasks scheduled for an engagement.",
                "other:childtable",
                "true"
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "Enrollments",
                "description",
                "Get workflows a contact is currently enrolled in."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "Events",
                "description",
                "Returns all of the event definitions in a given portal."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "Files",
                "description",
                "Retrieves information about the available files in HubSpot."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "Folders",
                "description",
                "Retrieves information about the available folders in HubSpot."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "FormFields",
                "description",
                "Get fields of HubSpot Forms."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "Forms",
                "description",
                "Create and manage HubSpot Forms."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "FormSubmissions",
                "description",
                "Get the submissions for the specified form."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "LineItemProperties",
                "description",
                "Get all of the properties for the line item object type, along with the property definitions."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "MarketingEmails",
                "description",
                "Create and manage HubSpot Marketing Emails."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "Pages",
                "description",
                "Retrieve the available pages in HubSpot."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "ProductProperties",
                "description",
                "Get all of the properties for the product object type, along with the property definitions."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "SocialMediaChannels",
                "description",
                "List available social media channels in HubSpot"
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "SocialMediaMessages",
                "description",
                "Create and manage HubSpot social media messages."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "Templates",
                "description",
                "Retrieve the available templates in HubSpot."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "TicketProperties",
                "description",
                "Get all of the properties for the ticket object type, along with the property definitions."
            });
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "TicketPropertyGroups",
                "description",
                "Get all of the property groups for the specified Ticket object type."
            });
            rows.Add(new string[]
            {
                "VIEW",
                "title",
                "UrlMappings",
                "description",
                "Retrieve the available url mappings in HubSpot."
            });
            // Like every TABLE row in this list, this last row carries only title and description,
            // so all the optional "other:" pairs here appear on VIEW rows.
            rows.Add(new string[]
            {
                "TABLE",
                "title",
                "Workflows",
                "description",
                "Select and manage HubSpot workflows."
            });
        }
    }
}
