/*
 * Builds the request URLs the connector sends to the api.hubapi.com REST API for each table and
 * statement type: select, single-row write, update and batch endpoints, plus OAuth scope lists and
 * record-link formats. GetSelectUrl passes the query builder's state to BuildSelectUrl. That
 * method picks a stored endpoint from the table's extra info or falls back to BuildEndpoint, then
 * adds key or email path segments and query parameters through AppendQueryParameters. GetWriteUrl,
 * GetUpdateUrl and GetBatchUrl also prefer an endpoint stored in extra info, and otherwise derive
 * one from the table name and the object type that GetObjectType resolves. Some steps change the
 * shared builder's state, such as its enabled and sort-applied flags, and later URL choices read
 * that state.
 */
using System;
using System.Linq;
using EvdeFen.Sql;

namespace HubSpotConnector {
	internal partial class HubSpotQueries {
		public static string ContactsTable = "Contacts";
		public static string LeadsTable = "Leads";
		public static string UserProvisioningTable = "UserProvisioning";
		public static string EnumerationDataType = "enumeration";
		public static string NumberDataType = "number";
		/// <summary>
		/// NumberDataType and EnumerationDataType are declared above this array, so they are
		/// initialized first and the array holds their values. Moving them below it would leave
		/// null entries. Because the fields are not readonly, assigning them later does not change
		/// what the array already holds.
		/// </summary>
		public static string[] DataTypes = new string[] {
			"string",
			NumberDataType,
			"date",
			EnumerationDataType,
			"datetime",
			"bool"
		};
		public static string[] FieldTypes = new string[] {
			"textarea",
			"text",
			"date",
			"file",
			"number",
			"select",
			"radio",
			"checkbox",
			"booleancheckbox",
			"calculation_equation",
			"phonenumber",
			"html"
		};
		/// <summary>
		/// These names are lowercase and run together (lineitems, postalmails), unlike the
		/// underscored keys in ObjectTypeIds (line_items, postal_mail).
		/// </summary>
		public static string[] ObjectTableNames = new string[] {
			"contacts",
			"leads",
			"companies",
			"tickets",
			"deals",
			"quotes",
			"products",
			"orders",
			"lineitems",
			"engagementstasks",
			"engagementsemails",
			"engagementsmeetings",
			"engagementscalls",
			"engagementsnotes",
			"postalmails",
			"communications",
			"campaigns",
			"appointments",
			"listings",
			"services",
			"courses"
		};
		public static string[] MetadataTableTypes = new string[] {
			"Pipelines",
			"PipelineStages",
			"properties_group",
			"workflows",
			"settings"
		};
		public static string[] SpecialTables = new string[] {
			"UserProvisioning",
			"Folders",
			"Files",
			"Campaigns",
			"Lists",
			"ListMemberships",
			"Communications",
			"PostalMails",
			"EngagementsNotes",
			"EngagementsMeetings",
			"EngagementsCalls"
		};
		/// <summary>
		/// Filled once, when the type is first used. Every key is written in lowercase, so
		/// GetObjectTypeId only finds a match when the key derived by StringHelper.js has that
		/// exact form.
		/// </summary>
		private static LookupDictionary<string, string> ObjectTypeIds = CreateObjectTypeIds();
		private static LookupDictionary<string, string> CreateObjectTypeIds() {
			LookupDictionary<string, string> ids = new LookupDictionary<string, string>();
			ids.t("contacts", "0-1");
			ids.t("companies", "0-2");
			ids.t("deals", "0-3");
			ids.t("tickets", "0-5");
			ids.t("appointments", "0-421");
			ids.t("calls", "0-48");
			ids.t("communications", "0-18");
			ids.t("courses", "0-410");
			ids.t("emails", "0-49");
			ids.t("feedback_submissions", "0-19");
			ids.t("invoices", "0-53");
			ids.t("leads", "0-136");
			ids.t("line_items", "0-8");
			ids.t("listings", "0-420");
			ids.t("marketing_events", "0-54");
			ids.t("meetings", "0-47");
			ids.t("notes", "0-46");
			ids.t("orders", "0-123");
			ids.t("payments", "0-101");
			ids.t("postal_mail", "0-116");
			ids.t("products", "0-7");
			ids.t("quotes", "0-14");
			ids.t("services", "0-162");
			ids.t("subscriptions", "0-69");
			ids.t("tasks", "0-27");
			ids.t("users", "0-115");
			return ids;
		}
		/// <summary>
		/// There are three outcomes: null when the first guard holds, the mapped id string for a
		/// known key, and an empty string for any other key. Callers can therefore tell a missing
		/// input from an unknown type. For example, a derived key of "deals" returns "0-3".
		/// </summary>
		public static string GetObjectTypeId(string objectType) {
			if (StringHelper.Qj(objectType))
				return null;
			string key = StringHelper.js(objectType);
			if (ObjectTypeIds.ContainsKey(key))
				return ObjectTypeIds.C(key);
			return "";
		}
		/// <summary>
		/// useRootUrl takes precedence over useV4. (true, true) gives the bare host, (false, true)
		/// gives the /crm/v4 base, and (false, false) gives the /crm/v3 base.
		/// </summary>
		public static string GetBaseUrl(bool useRootUrl, bool useV4) {
			return useRootUrl ? "https://api.hubapi.com" : useV4 ? "https://api.hubapi.com/crm/v4" : "https://api.hubapi.com/crm/v3";
		}
		/// <summary>
		/// The checks run in a fixed order: association tables, then property tables for any
		/// non-SELECT statement, then ListMemberships, then the generic object batch path. A table
		/// that matches an earlier check never reaches a later one.
		/// </summary>
		internal static string GetBatchUrl(HubSpotQueryBuilder builder, bool useRootUrl, TableInfo table, StatementType type, bool useTableAssociations, bool useV4) {
			if (AssociationTable.IsAssociationTable(table)) {
				string path = GetAssociationBatchPath(builder.IsEnabled(), type, useV4);
				// The target is either the table's associations extra info or the literal "@type".
				// The two values below are given in the order of the {0} and {1} slots in path,
				// with the object type first.
				string target = useTableAssociations ? table.GetExtraInfo("other:associations") : "@type";
				return StringHelper.ST(path, new string[] {
					GetObjectType(table),
					target
				});
			}
			// Only INSERT maps to create here. UPDATE, DELETE and UPSERT all end in archive. For
			// example, a DELETE on a LineItemProperties table puts line_items into the properties
			// path and ends with batch/archive.
			if (StringHelper.bY(HubSpotBatchConnector.StandardPropertyNames, table.GetTableName(), true) && type != StatementType.SELECT)
				return GetBaseUrl(useRootUrl, useV4) + StringHelper.Sk("/properties/{0}/batch/", GetPropertiesObjectName(table.GetTableName())) + (type == StatementType.INSERT ? "create" : "archive");
			// ListMemberships passes false for useV4, so the v3 base is used unless useRootUrl is
			// set. The {0} slot is left in the result, and any type other than INSERT or DELETE
			// returns null.
			if (StringHelper.oE(table.GetTableName(), "ListMemberships")) {
				switch (type) {
					case StatementType.INSERT:
						return GetBaseUrl(useRootUrl, false) + "/lists/{0}/memberships/add";
					case StatementType.DELETE:
						return GetBaseUrl(useRootUrl, false) + "/lists/{0}/memberships/remove";
					default:
						return null;
				}
			}
			// GetBatchAction supplies the final verb. When the path built from the object type is
			// used, an UPDATE on deals ends in /objects/deals/batch/update.
			return GetBaseUrl(useRootUrl, useV4) + StringHelper.ov(table.GetExtraInfo("other:commonBatchEndpoint"), "/objects/" + GetObjectType(table) + "/batch/") + GetBatchAction(type);
		}
		/// <summary>
		/// Wraps a bare table name and extra-info array in a temporary TableInfo so BuildEndpoint
		/// can be reused outside a query. No filters are passed, so the endpoint is chosen as if no
		/// filter were known.
		/// </summary>
		internal static string GetEndpoint(string tableName, string[] extraInfo, StatementType type, string schemaName) {
			ItemList<string> info = new ItemList<string>();
			if (extraInfo != null && extraInfo.Length > 0)
				StringHelper.Sm<string>(info, extraInfo);
			TableInfo table = new TableInfo(null, schemaName, tableName, null, null, null, false, info);
			return BuildEndpoint(table, type, null);
		}
		/// <summary>
		/// A stored update endpoint is relative, so it gets the base URL prefixed. The
		/// BuildEndpoint result already starts with the host, so nothing is prefixed on that path,
		/// and useRootUrl and useV4 have no effect there.
		/// </summary>
		internal static string GetUpdateUrl(TableInfo table, LookupDictionary<string, FilterEntry> filters, bool useRootUrl, bool useV4) {
			string endpoint = table.GetExtraInfo("other:updateEndpoint");
			if (!StringHelper.Qj(endpoint))
				return (GetBaseUrl(useRootUrl, useV4) + QueryTranslator.BuildQueryString(filters, new string[] { endpoint }, true, false, false, true));
			endpoint = BuildEndpoint(table, StatementType.UPDATE, filters);
			return QueryTranslator.BuildQueryString(filters, new string[] { endpoint }, true, false, false, true);
		}
		/// <summary>
		/// INSERT reads the insertEndpoint extra info. Every other type, UPDATE included, reads
		/// deleteEndpoint.
		/// </summary>
		internal static string GetWriteUrl(HubSpotQueryBuilder builder, TableInfo table, LookupDictionary<string, FilterEntry> filters, StatementType type, bool useRootUrl, bool useTableAssociations, bool useV4) {
			string endpoint = table.GetExtraInfo(type == StatementType.INSERT ? "other:insertEndpoint" : "other:deleteEndpoint");
			if (!StringHelper.Qj(endpoint))
				return (GetBaseUrl(useRootUrl, useV4) + QueryTranslator.BuildQueryString(filters, new string[] { endpoint }, true, false));
			if (AssociationTable.IsAssociationTable(table)) {
				// With neither a typeid nor a category filter, the builder is switched off, so
				// GetAssociationBatchPath gets useLabels false. On v4 an INSERT then ends in
				// associate/default. This changes the builder itself, so a later GetBatchUrl call
				// on the same builder also takes the unlabeled path.
				if ((!filters.ContainsKey("typeid")) && (!filters.ContainsKey("category")))
					builder.SetEnabled(false);
				string path = GetAssociationBatchPath(builder.IsEnabled(), type, useV4);
				// Without table associations, the target comes from the entry under "type", passed
				// through StringHelper.js and the builder's MapPropertyName.
				string target = useTableAssociations ? table.GetExtraInfo("other:associations") : builder.MapPropertyName(StringHelper.js(filters.C("type").GetValue()));
				endpoint = StringHelper.ST(path, new string[] {
					GetObjectType(table),
					target
				});
			}
			else {
				endpoint = BuildEndpoint(table, type, filters);
			}
			return QueryTranslator.BuildQueryString(filters, new string[] { endpoint }, true, false, false, true);
		}
		/// <summary>
		/// Gathers everything BuildSelectUrl needs from one builder. CanPushDown chooses the POST
		/// search form over GET, GetAfterCursor supplies the paging cursor, and IsLegacyMode is
		/// what is passed as the archived flag.
		/// </summary>
		internal static string GetSelectUrl(HubSpotQueryBuilder builder, bool useRootUrl, bool useV4) {
			return (BuildSelectUrl(builder, builder.GetTableInfo(), ((QueryTranslator)builder).GetCriteria(), builder.CanPushDown(), useRootUrl, builder.GetCriteria(), builder.GetAfterCursor(), builder.IsLegacyMode(), builder.GetStatement(), ((QueryTranslator)builder).GetMapper(), useV4));
		}
		internal static string BuildSelectUrl(HubSpotQueryBuilder builder, TableInfo table, LookupDictionary<string, FilterEntry> filters, bool usePost, bool useRootUrl, int pageSize, string nextPage, bool archived, SqlStatement statement, PropertyGroup mapper, bool useV4) {
			string endpoint;
			// A nextPage that passes the "hubapi" test is used as the whole URL and only receives
			// paging parameters. Every later step, including the required-column checks, is
			// skipped for it.
			if (StringHelper.bt(nextPage, "hubapi", true))
				return (AppendPaging(nextPage, pageSize, archived));
			// These two tables need both object types, because their endpoint templates contain
			// {fromObjectType} and {toObjectType}. The result gets no key segment, paging or
			// projection.
			if (StringHelper.op(new string[] {
				"AssociationsTypes",
				"AssociationsLabels"
			}, table.GetTableName())) {
				if (filters.C("fromobjecttype") == null || filters.C("toobjecttype") == null || StringHelper.Qj(filters.C("fromobjecttype").GetValue()) || StringHelper.Qj(filters.C("toobjecttype").GetValue()))
					throw ErrorFactory2.CreateRequiredColumnsError("FromObjectType and ToObjectType");
				return (BuildEndpoint(table, StatementType.SELECT, filters));
			}
			if (StringHelper.oE(table.GetTableName(), "WebAnalytics") && filters.C("eventtype") == null && filters.C("objecttype") == null)
				throw ErrorFactory2.CreateRequiredColumnsError("EventType or ObjectType");
			// The POST search URL returns here, before the key, email and query-parameter steps,
			// so none of those are added to it.
			if (usePost)
				return (GetBaseUrl(useRootUrl, useV4) + QueryTranslator.BuildQueryString(filters, new string[] { StringHelper.ov(table.GetExtraInfo("other:selectEndpointPost"), "/objects/" + GetObjectType(table) + "/search") }, true, false));
			// A stored GET endpoint is relative and needs the base prefix. The BuildEndpoint form
			// already carries the host.
			endpoint = table.GetExtraInfo("other:selectEndpointGet");
			string url;
			if (!StringHelper.Qj(endpoint))
				url = GetBaseUrl(useRootUrl, useV4) + endpoint;
			else
				url = QueryTranslator.BuildQueryString(filters, new string[] { BuildEndpoint(table, StatementType.SELECT, filters) }, true, true, false);
			if (AssociationTable.IsAssociationTable(table))
				url = AppendAssociations(builder, url, table);
			StringPair primaryKey = builder.GetPrimaryKeyFilter();
			// Lists and ListMemberships never get the key as a path segment. Their endpoints are a
			// search path and a {listId} template.
			if (primaryKey != null && !StringHelper.Qj(primaryKey.GetValue()) && !StringHelper.oE(table.GetTableName(), "Lists") && !StringHelper.oE(table.GetTableName(), "ListMemberships")) {
				url = url + "/" + primaryKey.GetValue();
				filters.t(primaryKey.GetKey());
			}
			StringPair email = builder.GetEmailFilter();
			// An email segment follows any key segment. Setting the email flag later makes
			// AppendQueryParameters add limit and idProperty=EMAIL, so the value is read as an
			// email rather than an id.
			if (email != null && !StringHelper.Qj(email.GetValue())) {
				url = url + "/" + StringHelper.Qk(email.GetValue());
				filters.t(email.GetKey());
			}
			return (AppendQueryParameters(url, table, pageSize, nextPage, archived, builder.HasPushedFilters(), email != null, statement, mapper));
		}
		/// <summary>
		/// The separator depends on the "?" test on the URL. limit and archived are added only when
		/// their own tests on the URL fail, and archived is always joined with "&amp;".
		/// </summary>
		private static string AppendPaging(string url, int pageSize, bool archived) {
			JoinBuilder builder = new JoinBuilder(url);
			string separator = StringHelper.bt(url, "?", false) ? "&" : "?";
			if (!StringHelper.bt(url, "limit=", true))
				builder.Tf(separator).Tf("limit=").Tf(pageSize);
			if (!StringHelper.bt(url, "archived=", true))
				builder.Tf("&archived=").Tf(archived ? "true" : "false");
			return builder.ToString();
		}
		/// <summary>
		/// With a base path and either associations in use or a single-value filter, the
		/// association becomes a path segment and the builder is marked as sort-applied. Otherwise
		/// it becomes an associations query parameter. When that value is empty, the table's stored
		/// GET endpoint replaces the URL, without the base prefix.
		/// </summary>
		private static string AppendAssociations(HubSpotQueryBuilder builder, string url, TableInfo table) {
			bool usingAssociations = builder.IsUsingAssociations();
			string basePath = builder.GetBasePath();
			string filter = builder.GetSingleValueFilter();
			if (!StringHelper.Qj(basePath) && (usingAssociations || !StringHelper.Qj(filter))) {
				builder.SetSortApplied(true);
				return (url + "/" + basePath + "/associations/" + StringHelper.ov(filter, table.GetExtraInfo("other:associations")));
			}
			else {
				filter = StringHelper.ov(filter, table.GetExtraInfo("other:associations"));
				return StringHelper.Qj(filter) ? table.GetExtraInfo("other:selectEndpointGet") : url + "?associations=" + filter;
			}
		}
		private static string AppendQueryParameters(string url, TableInfo table, int pageSize, string after, bool archived, bool hasPushedFilters, bool byEmail, SqlStatement statement, PropertyGroup mapper) {
			UrlBuilder urlBuilder = new UrlBuilder(url);
			// This local list is not MetadataTableTypes: it adds "properties" and leaves out the
			// pipeline types. Only these types get a limit parameter by table type.
			string[] metadataTypes = new string[] {
				"properties",
				"properties_group",
				"workflows",
				"settings"
			};
			string[] pagedTables = new string[] {
				"Lists"
			};
			if (StringHelper.op(pagedTables, table.GetTableName()) || StringHelper.op(metadataTypes, table.GetExtraInfo("other:hubspottabletype")) || hasPushedFilters || byEmail) {
				urlBuilder.X("limit", StringHelper.jm(pageSize));
			}
			// "0" is the starting cursor, so the first page is requested without an after
			// parameter.
			if (!StringHelper.oE(after, "0")) {
				urlBuilder.X("after", after);
			}
			// archived is added only for tables that HubSpotBatchConnector.IsSupportedTable
			// accepts.
			if (HubSpotBatchConnector.IsSupportedTable(table)) {
				urlBuilder.X("archived", archived ? "true" : "false");
			}
			if (StringHelper.oE("workflows", table.GetExtraInfo("other:hubspottabletype")) && hasPushedFilters) {
				urlBuilder.X("stats", "true");
			}
			if (byEmail) {
				urlBuilder.X("idProperty", "EMAIL");
			}
			if (table != null && statement != null) {
				EvdeFen.Sql.SqlCollection<string> columnNames = statement.GetColumnNames();
				// The columns the WHERE and ORDER BY read are asked for too: a list request sends
				// neither, and they are applied to the rows that come back.
				foreach (string name in ReadColumns.Of(statement))
					if (mapper.t(name) != null)
						columnNames.Add(name);
				// History tables project through projectionName. Other tables project only when
				// supportsProjection is set and no "*" is selected, and they use internalname.
				if (StringHelper.oE("properties_history", table.GetExtraInfo("other:hubspottabletype"))) {
					string projection = GetColumnExtraInfo(mapper, columnNames, "other:projectionName");
					urlBuilder.X("properties", projection);
				}
				else if (StringHelper.ob(table.GetExtraInfo("other:supportsProjection"), false) && !columnNames.Contains("*")) {
					string properties = GetColumnExtraInfo(mapper, columnNames, "other:internalname");
					if (!StringHelper.Qj(properties)) {
						urlBuilder.X("properties", properties);
					}
				}
			}
			return (urlBuilder.ToString());
		}
		/// <summary>
		/// Collects one extra-info value per column, in column order. Empty values and repeats are
		/// skipped, so columns Email, FirstName and Email with internal names email and firstname
		/// give email and firstname once each.
		/// </summary>
		public static string GetColumnExtraInfo(PropertyGroup mapper, EvdeFen.Sql.SqlCollection<string> columnNames, string infoName) {
			ItemList<string> values = new ItemList<string>();
			foreach (string columnName in columnNames) {
				// A name that is no column of the table (an aggregate such as "count") names no
				// property.
				EvdeFen.Sql.ColumnInfo column = mapper.t(columnName);
				if (column == null)
					continue;
				string value = column.GetExtraInfo(infoName);
				if (!StringHelper.Qj(value) && !values.Contains(value)) {
					values.Add(value);
				}
			}
			return StringHelper.mq(",", values);
		}
		/// <summary>
		/// Resolves an endpoint from the table name, its extra info and the statement type through
		/// one long chain of checks. Every URL starts from the fixed host, never from useRootUrl or
		/// useV4. Property, property-group, history and some thread cases fall through to the final
		/// return of url.
		/// </summary>
		private static string BuildEndpoint(TableInfo table, StatementType type, LookupDictionary<string, FilterEntry> filters) {
			string tableName = table.GetTableName();
			// A single-element array feeds every {0} slot below with the object type.
			string[] objectTypes = new string[] {
				StringHelper.ov(GetObjectType(table), "")
			};
			string url = "https://api.hubapi.com";
			if (StringHelper.bY(HubSpotBatchConnector.StandardPropertyNames, tableName, true) || StringHelper.bY(HubSpotBatchConnector.GoalPropertyNames, tableName, true)) {
				url = url + StringHelper.Sk("/crm/v3/properties/{0}", GetPropertiesObjectName(tableName));
				// Only UPDATE and DELETE address a single property, through the {Name}
				// placeholder.
				if (type == StatementType.UPDATE || type == StatementType.DELETE) {
					url = url + "/{Name}";
				}
			}
			else if (StringHelper.bY(HubSpotBatchConnector.PropertyGroupNames, tableName, true)) {
				url = url + StringHelper.ST("/crm/v3/properties/{0}/groups", new string[] {
					StringHelper.bR(tableName, "PropertyGroups", "")
				});
				if (type == StatementType.UPDATE || type == StatementType.DELETE) {
					url = url + "/{Name}";
				}
			}
			else if (StringHelper.bY(HubSpotBatchConnector.HistoryPropertyNames, tableName, true)) {
				// The v4 path is chosen by the schema name. The URL ends in "?", and each entry
				// from the PropertyName value becomes a propertiesWithHistory parameter with "&"
				// only between entries. Entries email and phone give
				// ?propertiesWithHistory=email&propertiesWithHistory=phone.
				string version = StringHelper.oE(table.GetSchemaName(), "hubspotv4") ? "v4" : "v3";
				url = url + StringHelper.ST("/crm/{0}/objects/{1}?", new string[] {
					version,
					table.GetExtraInfo("other:parent")
				});
				FilterEntry propertyName = filters.C("propertyname");
				if (propertyName == null) {
					throw ErrorFactory2.CreateRequiredColumnsError("PropertyName");
				}
				string[] properties = StringHelper.ml(propertyName.GetValue(), ",");
				for (int index = 0; index < properties.Length; index++) {
					url = url + "propertiesWithHistory=" + properties[index];
					if (index < properties.Length - 1) {
						url = url + "&";
					}
				}
			}
			else if (StringHelper.oE("sys_tablecolumns", tableName)) {
				return (url + StringHelper.ST("/crm/v3/properties/{0}", objectTypes));
			}
			else if (StringHelper.oE(table.GetExtraInfo("other:hubspottabletype"), "PipelineStages")) {
				// UPDATE and DELETE address one stage through {PipelineId} and {Id}, and INSERT
				// posts to the pipeline's stages. SELECT and any other type read the pipelines of
				// the object type.
				return (type == StatementType.UPDATE || type == StatementType.DELETE ? url + StringHelper.ST("/crm/v3/pipelines/{0}", objectTypes) + "/{PipelineId}/stages/{Id}" : type == StatementType.INSERT ? url + StringHelper.ST("/crm/v3/pipelines/{0}", objectTypes) + "/{PipelineId}/stages" : url + StringHelper.ST("/crm/v3/pipelines/{0}", objectTypes));
			}
			else if (StringHelper.oE(table.GetExtraInfo("other:hubspottabletype"), "Pipelines")) {
				return (type == StatementType.UPDATE || type == StatementType.DELETE ? url + StringHelper.ST("/crm/v3/pipelines/{0}", objectTypes) + "/{Id}" : url + StringHelper.ST("/crm/v3/pipelines/{0}", objectTypes));
			}
			else if (StringHelper.oE("Campaigns", tableName)) {
				return (url + "/marketing/v3/campaigns" + (type == StatementType.UPDATE || type == StatementType.DELETE ? "/{id}" : ""));
			}
			else if (StringHelper.oE("MarketingEmails", tableName)) {
				return (url + "/marketing/v3/emails" + (type == StatementType.UPDATE || type == StatementType.DELETE ? "/{id}" : ""));
			}
			else if (StringHelper.oE("Owners", tableName)) {
				return (url + "/crm/v3/owners");
			}
			else if (StringHelper.oE("Roles", tableName)) {
				return (url + "/settings/v3/users/roles");
			}
			else if (StringHelper.oE("Teams", tableName)) {
				return (url + "/settings/v3/users/teams");
			}
			else if (StringHelper.oE("UserProvisioning", tableName)) {
				return (url + "/settings/v3/users");
			}
			else if (StringHelper.oE("PerformanceWorkflows", tableName)) {
				// The template's workflowid, startdate, enddate and timeperiod placeholders are
				// handed to BuildQueryString together with the filters.
				return (url + QueryTranslator.BuildQueryString(filters, new string[] { "/automation/v3/performance/workflow/{workflowid}?start={startdate}&end={enddate}&bucket={timeperiod}" }, true, false, false, true));
			}
			else if (StringHelper.bY(new string[] {
				"Threads",
				"ThreadMessages"
			}, tableName, true)) {
				url = url + "/conversations/v3/conversations/threads";
				// INSERT and SELECT on Threads, and INSERT on ThreadMessages, return nothing here
				// and fall through to the final return with the plain threads path.
				if (type == StatementType.UPDATE || type == StatementType.DELETE) {
					return (url + "/{id}");
				}
				else if (type == StatementType.SELECT && StringHelper.oE("ThreadMessages", tableName)) {
					return (url + "/{ThreadId}/messages");
				}
			}
			else if (StringHelper.op(new string[] {
				"CustomObjects",
				"CustomObjectProperties",
				"CustomObjectAssociations"
			}, tableName)) {
				// Only INSERT and DELETE on CustomObjectAssociations use the schema-association
				// paths. Every other case here returns the schemas path.
				if (StringHelper.oE("CustomObjectAssociations", tableName)) {
					if (type == StatementType.INSERT) {
						return url + "/crm/v3/schemas/{ObjectFullyQualifiedName}/associations";
					}
					else if (type == StatementType.DELETE) {
						return url + "/crm/v3/schemas/{ObjectFullyQualifiedName}/associations/{Id}";
					}
				}
				return url + "/crm-object-schemas/v3/schemas";
			}
			else if (StringHelper.oE("AssociationsTypes", tableName)) {
				return (url + QueryTranslator.BuildQueryString(filters, new string[] { "/crm/v3/associations/{fromObjectType}/{toObjectType}/types" }, true, false, false, true));
			}
			else if (StringHelper.oE("AssociationsLabels", tableName)) {
				return (url + QueryTranslator.BuildQueryString(filters, new string[] { "/crm/v4/associations/{fromObjectType}/{toObjectType}/labels" }, true, false, false, true));
			}
			else if (StringHelper.oE("Forms", tableName)) {
				// && binds tighter than ||, so the middle choice is taken for a SELECT with
				// filters or for any INSERT. A SELECT without filters, like any other remaining
				// type, asks for all form types.
				return (type == StatementType.UPDATE || type == StatementType.DELETE ? url + "/marketing/v3/forms/{Id}" : type == StatementType.SELECT && f_HasFilters(filters) || type == StatementType.INSERT ? url + "/marketing/v3/forms" : url + "/marketing/v3/forms?formTypes=all");
			}
			else if (StringHelper.oE("Workflows", tableName)) {
				// Only DELETE addresses one workflow. Every other type uses the collection path.
				return (type == StatementType.DELETE ? url + "/automation/v3/workflows/{Id}" : url + "/automation/v3/workflows");
			}
			else {
				// A Lists SELECT uses the search endpoint. UPDATE matches no case and continues to
				// the checks below.
				if (StringHelper.oE("Lists", tableName)) {
					switch (type) {
						case StatementType.SELECT:
							return url + "/crm/v3/lists/search";
						case StatementType.INSERT:
							return url + "/crm/v3/lists";
						case StatementType.DELETE:
							return url + "/crm/v3/lists/{id}";
					}
				}
				if (StringHelper.oE("ListMemberships", tableName)) {
					switch (type) {
						case StatementType.SELECT:
							return url + "/crm/v3/lists/{listId}/memberships";
						case StatementType.INSERT:
							return url + "/crm/v3/lists/{listId}/memberships/add";
						case StatementType.DELETE:
							return url + "/crm/v3/lists/{listId}/memberships/remove";
					}
				}
				if (StringHelper.oE("WebAnalytics", tableName)) {
					return (url + "/events/v3/events");
				}
				else if (StringHelper.oE("Files", tableName)) {
					// An id filter picks the direct files endpoint. Without one, the search
					// endpoint is used, and Folders below follows the same rule.
					return (url + (filters.ContainsKey("id") ? "/files/v3/files" : "/files/v3/files/search"));
				}
				else if (StringHelper.oE("Folders", tableName)) {
					return (url + (filters.ContainsKey("id") ? "/files/v3/folders" : "/files/v3/folders/search"));
				}
				else if (!StringHelper.Qj(objectTypes[0])) {
					string objectPath = StringHelper.oE(table.GetSchemaName(), "HubSpotV4") ? "/crm/v4/objects/{0}" : "/crm/v3/objects/{0}";
					// The first choice applies to an UPDATE with an id filter or to any DELETE,
					// giving /{Id}. An UPDATE with only idpropertycdata goes through
					// AppendIdProperty. Everything else gets the plain object path.
					return (type == StatementType.UPDATE && filters.ContainsKey("id") || type == StatementType.DELETE ? url + StringHelper.ST(objectPath, objectTypes) + "/{Id}" : type == StatementType.UPDATE && filters.ContainsKey("idpropertycdata") ? AppendIdProperty(url + StringHelper.ST(objectPath, objectTypes), filters) : url + StringHelper.ST(objectPath, objectTypes));
				}
				else {
					// Reached when no earlier table check matched and no object type could be
					// resolved.
					throw ErrorFactory2.CreateDataSourceError("The endpoint for the '{0}' table could not be determined. Please check the selected schema, and use the fully qualified name (including the schema) when specifying tables/views or if writing a query.", new object[] {
						tableName
					});
				}
			}
			return url;
		}
		/// <summary>
		/// Returns whether filters.j() is nonzero. The Forms branch uses it to tell a filtered
		/// SELECT from an unfiltered one.
		/// </summary>
		private static bool f_HasFilters(LookupDictionary<string, FilterEntry> filters) {
			return filters.j() != 0;
		}
		/// <summary>
		/// The filter value becomes a path segment, and the idProperty parameter names that
		/// filter's column by its internalname extra info.
		/// </summary>
		private static string AppendIdProperty(string url, LookupDictionary<string, FilterEntry> filters) {
			FilterEntry idProperty = filters.C("idpropertycdata");
			JoinBuilder builder = new JoinBuilder(url);
			builder.Tf("/").Tf(StringHelper.QQ(idProperty.GetValue())).Tf("?idProperty=").Tf(idProperty.GetColumn().GetExtraInfo("other:internalname"));
			filters.t("idpropertycdata");
			return builder.ToString();
		}
		/// <summary>
		/// A type outside these five gives an empty string, so a batch URL then ends at "batch/".
		/// </summary>
		private static string GetBatchAction(StatementType type) {
			if (type == StatementType.SELECT) {
				return "read";
			}
			else if (type == StatementType.INSERT) {
				return "create";
			}
			else if (type == StatementType.UPDATE) {
				return "update";
			}
			else if (type == StatementType.DELETE) {
				return "archive";
			}
			else if (type == StatementType.UPSERT) {
				return "upsert";
			}
			else {
				return "";
			}
		}
		/// <summary>
		/// A null table gives an empty string. Appointment, listing and course tables resolve to a
		/// numeric id through GetObjectTypeId, so an objectType of appointments gives "0-421".
		/// These tables can also get null or an empty string back. All other tables pass the
		/// objectType extra info, the internal table name and the singular name to StringHelper.ov.
		/// </summary>
		internal static string GetObjectType(TableInfo table) {
			if (table == null)
				return "";
			string[] idTables = new string[] {
				"appointment",
				"listing",
				"course"
			};
			string tableName = StringHelper.js(table.GetTableName());
			if (StringHelper.bC(tableName, idTables, true)) {
				string objectType = table.GetExtraInfo("other:objectType");
				return GetObjectTypeId(objectType);
			}
			string objectTypeName = table.GetExtraInfo("other:objectType");
			string internalName = HubSpotBatchConnector.GetInternalTableName(table);
			string singularName = table.GetExtraInfo("other:objectTypeSingular");
			string name = StringHelper.ov(objectTypeName, internalName);
			return StringHelper.ov(name, singularName);
		}
		/// <summary>
		/// Each scope list comes first from the action context. If that is empty, the connection's
		/// OAuth property is passed through StringHelper.bR with "," and " ", and then the built-in
		/// default list is passed alongside it. The results are set on the item as scope and
		/// optional_scope.
		/// </summary>
		internal static void AddOAuthScopes(ActionContext context, MetadataItem item) {
			DataConnection connection = (DataConnection)context.OU("connection");
			string requiredScopes = context.Dl("RequiredScopes");
			if (StringHelper.Qj(requiredScopes)) {
				requiredScopes = StringHelper.bR(connection.GetConnectionProperty("OAuthRequiredScopes"), ",", " ");
				requiredScopes = StringHelper.ov(requiredScopes, "oauth crm.lists.read crm.lists.write crm.objects.companies.read crm.objects.companies.write crm.objects.contacts.read crm.objects.contacts.write crm.objects.deals.read crm.objects.deals.write crm.objects.owners.read crm.schemas.deals.read crm.schemas.deals.write crm.schemas.companies.read crm.schemas.companies.write crm.schemas.contacts.read crm.schemas.contacts.write");
			}
			string optionalScopes = context.Dl("OptionalScopes");
			if (StringHelper.Qj(optionalScopes)) {
				optionalScopes = StringHelper.bR(connection.GetConnectionProperty("OAuthOptionalScopes"), ",", " ");
				optionalScopes = StringHelper.ov(optionalScopes, "content social automation files forms timeline e-commerce business-intelligence tickets sales-email-read crm.objects.custom.read crm.objects.custom.write crm.schemas.custom.read crm.objects.feedback_submissions.read crm.objects.goals.read crm.objects.leads.read crm.objects.leads.write crm.objects.orders.read crm.objects.orders.write crm.schemas.orders.read crm.schemas.orders.write conversations.read conversations.write crm.objects.users.read settings.users.read settings.users.teams.read crm.objects.quotes.read crm.objects.quotes.write crm.schemas.quotes.read marketing.campaigns.read marketing.campaigns.write crm.objects.invoices.read crm.objects.invoices.write crm.objects.appointments.read crm.objects.appointments.write crm.schemas.appointments.read crm.schemas.appointments.write crm.objects.courses.read crm.objects.courses.write crm.schemas.courses.read crm.schemas.courses.write crm.objects.listings.read crm.objects.listings.write crm.schemas.listings.read crm.schemas.listings.write crm.objects.services.read crm.objects.services.write crm.schemas.services.read crm.schemas.services.write");
			}
			item.vp().o("scope", requiredScopes);
			item.vp().o("optional_scope", optionalScopes);
		}
		/// <summary>
		/// Returns the first column whose name matches after the alias checks. If none matches, the
		/// final call on mapper runs with only the column name, so a column the alias checks
		/// excluded can still be returned there.
		/// </summary>
		internal static EvdeFen.Sql.ColumnInfo FindColumn(PropertyGroup mapper, string tableAlias, string columnName) {
			for (int index = 0; index < mapper.r(); index++) {
				EvdeFen.Sql.ColumnInfo column = mapper.X(index);
				if (!StringHelper.Qj(tableAlias)) {
					// With an alias given, a column is skipped when its own alias differs. A
					// column without an alias is skipped when its table name differs.
					if (!StringHelper.Qj(column.GetTableAlias()) && !TextHelper.r(tableAlias, column.GetTableAlias())) {
						continue;
					}
					if (StringHelper.Qj(column.GetTableAlias()) && !TextHelper.r(tableAlias, column.GetTableName())) {
						continue;
					}
				}
				if (columnName != null && TextHelper.r(columnName, column.GetColumnName())) {
					return column;
				}
			}
			return mapper.t(columnName);
		}
		/// <summary>
		/// The path is always built with useRootUrl false. On v4, labeled DELETE gives
		/// .../batch/labels/archive and unlabeled INSERT gives .../batch/associate/default. On v3,
		/// INSERT gives .../batch/create.
		/// </summary>
		internal static string GetAssociationBatchPath(bool useLabels, StatementType type, bool useV4) {
			string path = GetBaseUrl(false, useV4) + "/associations/{0}/{1}/batch/";
			if (useV4) {
				if (useLabels && type == StatementType.DELETE) {
					path = path + "labels/";
				}
				if (!useLabels && type == StatementType.INSERT) {
					return path + "associate/default";
				}
			}
			return path + GetBatchAction(type);
		}
		/// <summary>
		/// Four table names map to fixed underscored object names. Any other name is passed to
		/// StringHelper.bR with "Properties".
		/// </summary>
		private static string GetPropertiesObjectName(string tableName) {
			if (StringHelper.oE(tableName, "GoalProperties")) {
				return "goal_targets";
			}
			else if (StringHelper.oE(tableName, "LineItemProperties")) {
				return "line_items";
			}
			else if (StringHelper.oE(tableName, "FeedbackSubmissionProperties")) {
				return "feedback_submissions";
			}
			else if (StringHelper.oE(tableName, "PostalMailProperties")) {
				return "postal_mail";
			}
			else {
				return StringHelper.bR(tableName, "Properties", "");
			}
		}
		/// <summary>
		/// Gives a format string with three slots for callers to fill. The ids in the path match
		/// the ObjectTypeIds entries for contacts, companies, deals and tickets. Any other table
		/// name gives an empty string.
		/// </summary>
		public static string GetRecordUrlFormat(string tableName) {
			switch (tableName.ToLower()) {
				case "contacts":
					return "https://{0}/contacts/{1}/record/0-1/{2}";
				case "companies":
					return "https://{0}/contacts/{1}/record/0-2/{2}";
				case "deals":
					return "https://{0}/contacts/{1}/record/0-3/{2}";
				case "tickets":
					return "https://{0}/contacts/{1}/record/0-5/{2}";
				default:
					return "";
			}
		}
	}
}
