/*
 * Builds the column schema for one HubSpot table in three steps: a fixed set of static columns
 * from parallel arrays, then dynamic property columns read from the table's properties endpoint,
 * then an ExtraUrlParameters input column. LoadColumns picks the arrays and the endpoint by table
 * name and always calls AddStaticColumns before LoadDynamicColumns. ReadColumnDefinition takes
 * each property row, names and types it, and stores a ColumnDefinition in the shared columns list.
 * Static and dynamic names share usedColumnNames, so property names that clash get numeric
 * suffixes. Every column goes through WriteColumn, which sets its schema fields on the context,
 * including any size given in the ColumnSizes connection property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using dhoWinFx;

namespace HubSpotConnector {
	internal class HubSpotSchemaReader: QueryCommandBase, IRequestHandler, IDefinitionReader
	{

		/// <summary>
		/// Set from the first property row ReadColumnDefinition sees and never reset afterwards; it
		/// supplies the field positions for "options_value" and "options_label" used to read option
		/// lists.
		/// </summary>
		protected internal ConnectionProperties OptionsLookup = null;

		/// <summary>
		/// The Contacts arrays are parallel, so index i in every array describes the same column,
		/// and index 0 (VID) becomes the key. ListId and SearchTerms have no XPath and are written
		/// as mirror columns. The alternative paths are written only for Contacts.
		/// </summary>
		private static string[] ContactColumnNames = new string[] { "VID", "ListId", "SearchTerms", "CanonicalVid", "ProfileToken", "ProfileUrl", "IdentityProfilesAggregate", "FormSubmissionsAggregate", "MergeAuditsAggregate", "MergedVidsAggregate", "ListMembershipsAggregate" };
		private static string[] ContactColumnTypes = new string[] { "long", "long", "string", "long", "string", "string", "string", "string", "string", "string", "string" };
		private static bool[] ContactColumnIsAggregate = new bool[] { false, false, false, false, false, false, true, true, true, true, true };
		private static string[] ContactColumnXPaths = new string[] { "/vid", "", "", "/canonical-vid", "/profile-token", "/profile-url", "/identity-profiles", "/form-submissions", "/merge-audits", "/merged-vids", "/list-memberships" };
		private static string[] ContactColumnAlternativeXPaths = new string[] { "/vid", "", "", "", "/publicToken", "/profile-url", "/identities", "/formSubmissions", "/mergeAudit", "/mergedVids", "/listMembership" };
		/// <summary>
		/// Filterable flags are text and are copied as-is into Filterable. Operator lists are
		/// comma-separated; for example, VID accepts =, IN and &gt;.
		/// </summary>
		private static string[] ContactColumnFilterable = new string[] { "true", "true", "true", "false", "false", "false", "false", "false", "false", "false", "false" };
		private static string[] ContactColumnOperators = new string[] { "=,IN,>", "=", "LIKE,=", "", "", "", "", "", "", "", "" };
		/// <summary>
		/// Each table's arrays must be as long as its names array, because AddStaticColumns indexes
		/// all of them with the same i.
		/// </summary>
		private static string[] DealColumnNames = new string[] { "DealId", "IsDeleted", "AssociatedCompanyIds", "AssociatedDealIds", "AssociatedVids" };
		private static string[] DealColumnTypes = new string[] { "long", "boolean", "string", "string", "string" };
		private static string[] DealColumnXPaths = new string[] { "/dealId", "/isDeleted", "/associations/associatedCompanyIds", "/associations/associatedDealIds", "/associations/associatedVids" };
		private static string[] DealColumnFilterable = new string[] { "true", "false", "false", "false", "false" };
		private static string[] DealColumnOperators = new string[] { "=", "", "", "", "" };
		private static string[] CompanyColumnNames = new string[] { "CompanyId", "IsDeleted" };
		private static string[] CompanyColumnTypes = new string[] { "long", "boolean" };
		private static string[] CompanyColumnXPaths = new string[] { "/companyId", "/isDeleted" };
		private static string[] CompanyColumnFilterable = new string[] { "true", "false" };
		private static string[] CompanyColumnOperators = new string[] { "=", "" };
		private static string[] TicketColumnNames = new string[] { "Id", "PortalId", "Version", "IsDeleted" };
		private static string[] TicketColumnTypes = new string[] { "long", "long", "long", "boolean" };
		private static string[] TicketColumnXPaths = new string[] { "/objectId", "/portalId", "/version", "/isDeleted" };
		private static string[] TicketColumnFilterable = new string[] { "true", "false", "false", "false" };
		private static string[] TicketColumnOperators = new string[] { "=,IN", "", "", "" };
		/// <summary>
		/// IncludeDeleted has the XPath "IncludeDeleted" with no leading slash, is filterable with
		/// =, and is written as a mirror column. The SelectName arrays give the HubSpot property
		/// behind each column and are empty where there is none.
		/// </summary>
		private static string[] LineItemColumnNames = new string[] { "Id", "Name", "Price", "Quantity", "Description", "ProductId", "Version", "IsDeleted", "IncludeDeleted" };
		private static string[] LineItemColumnTypes = new string[] { "long", "string", "string", "string", "string", "string", "integer", "boolean", "boolean" };
		private static string[] LineItemColumnXPaths = new string[] { "/objectId", "/properties/name/value", "/properties/price/value", "/properties/quantity/value", "/properties/description/value", "/properties/hs_product_id/value", "/version", "/isDeleted", "IncludeDeleted" };
		private static string[] LineItemColumnFilterable = new string[] { "true", "false", "false", "false", "false", "false", "false", "false", "true" };
		private static string[] LineItemColumnOperators = new string[] { "=", "", "", "", "", "", "", "", "=" };
		private static string[] LineItemColumnSelectNames = new string[] { "", "name", "price", "quantity", "description", "hs_product_id", "", "", "includeDeletes" };
		private static string[] ProductColumnNames = new string[] { "Id", "Name", "Sku", "Price", "Description", "Version", "IsDeleted", "IncludeDeleted" };
		private static string[] ProductColumnTypes = new string[] { "long", "string", "string", "string", "string", "integer", "boolean", "boolean" };
		private static string[] ProductColumnXPaths = new string[] { "/objectId", "/properties/name/value", "/properties/hs_sku/value", "/properties/price/value", "/properties/description/value", "/version", "/isDeleted", "IncludeDeleted" };
		private static string[] ProductColumnFilterable = new string[] { "true", "false", "false", "false", "false", "false", "false", "true" };
		private static string[] ProductColumnOperators = new string[] { "=", "", "", "", "", "", "", "=" };
		private static string[] ProductColumnSelectNames = new string[] { "", "name", "hs_sku", "price", "description", "", "", "includeDeletes" };
		/// <summary>
		/// Holds the dynamic property definitions gathered by ReadColumnDefinition.
		/// LoadDynamicColumns sorts and writes them, and LoadColumns clears them afterwards.
		/// </summary>
		private ItemList<ColumnDefinition> columns = new ItemList<ColumnDefinition>();

		/// <summary>
		/// Holds the lowercased names already taken by static or dynamic columns; MakeUniqueName
		/// consults it to add a suffix to duplicates.
		/// </summary>
		private LookupDictionary<string, int> usedColumnNames = new LookupDictionary<string, int>();
		private bool useDisplayNames = false, useSimpleNames = false;

		/// <summary>
		/// Each entry has the form "Table=prop;prop" and lists the HubSpot properties of that table
		/// that feed a column's Filterable value. A table with no entry yields an empty list.
		/// </summary>
		private static string[] FilterablePropertiesByTable = new string[] { "Companies=hs_lastmodifieddate;createdate", "Contacts=hs_lastmodifieddate;email;associatedcompanyid", "Deals=hs_lastmodifieddate;createdate" };

		/// <summary>
		/// Initializes the command and requires OAuth before reading any connection properties,
		/// then reads the two naming options that ReadColumnDefinition uses.
		/// </summary>
		public void LoadColumns (ActionContext context) {
			base.Initialize (context);
			this.RequireOAuth ();
			this.useSimpleNames = base.Connection.GetBoolProperty ("UseSimpleNames", false);
			this.useDisplayNames = base.Connection.GetBoolProperty ("UseDisplayNames", false);
			LookupDictionary<string, string> colSizes = new LookupDictionary<string, string> ();

			// ColumnSizes is broken into pairs, and only pairs that yield exactly two parts around
			// "=" are kept, keyed by the StringHelper.js form of the left side. ApplyColumnSize
			// later looks these keys up in lowercase, either as Table.Column or as a bare column
			// name.
			if (!StringHelper.Qj (base.Connection.GetConnectionProperty("ColumnSizes"))) {
				string[] pairs = StringHelper.mj (base.Connection.GetConnectionProperty("ColumnSizes"), true);
				foreach (string pair in pairs) {
					string[] keyValue = StringHelper.bN (pair, true, "=");

					if (keyValue.Length == 2) {

						colSizes.t (StringHelper.js (keyValue [0]), keyValue [1]);
					}
				}
			}

			// A table name that matches none of the branches below produces no columns. For a
			// match, static columns are written first, so their names are already in
			// usedColumnNames when property names are made unique.
			this.TableName = context.Dl ("tablename");
			if (StringHelper.oE (this.TableName, "Contacts")) {
				this.AddStaticColumns (colSizes, context, true, ContactColumnNames, ContactColumnTypes, ContactColumnXPaths, ContactColumnFilterable, ContactColumnOperators, ContactColumnIsAggregate, ContactColumnAlternativeXPaths, null);
				// Only Contacts sets pushsingleattrvalue to false on the request before its
				// properties are loaded.
				this.Request.KK("pushsingleattrvalue", "false");
				// The allowed-property set comes from the table's *PropertiesFile connection
				// property through HubSpotBatchConnector.ParseSet. LoadDynamicColumns treats null
				// as allowing every property.
				this.LoadDynamicColumns (context, HubSpotBatchConnector.ParseSet (base.Connection.GetConnectionProperty("ContactPropertiesFile")), colSizes, true, HubSpotEndpoints.GetEndpointUrl (HubSpotEndpoints.EndpointKind.ContactProperties), HubSpotEndpoints.GetJsonRootPath (HubSpotEndpoints.EndpointKind.ContactProperties));
			} else {
				if (StringHelper.oE (this.TableName, "Companies")) {
					this.AddStaticColumns (colSizes, context, false, CompanyColumnNames, CompanyColumnTypes, CompanyColumnXPaths, CompanyColumnFilterable, CompanyColumnOperators, null, null, null);
					this.LoadDynamicColumns (context, HubSpotBatchConnector.ParseSet (base.Connection.GetConnectionProperty("CompanyPropertiesFile")), colSizes, false, HubSpotEndpoints.GetEndpointUrl (HubSpotEndpoints.EndpointKind.CompanyProperties), HubSpotEndpoints.GetJsonRootPath (HubSpotEndpoints.EndpointKind.CompanyProperties));
				} else {
					if (StringHelper.oE (this.TableName, "Tickets")) {
						this.AddStaticColumns (colSizes, context, false, TicketColumnNames, TicketColumnTypes, TicketColumnXPaths, TicketColumnFilterable, TicketColumnOperators, null, null, null);
						this.LoadDynamicColumns (context, HubSpotBatchConnector.ParseSet (base.Connection.GetConnectionProperty("TicketPropertiesFile")), colSizes, false, HubSpotEndpoints.GetEndpointUrl (HubSpotEndpoints.EndpointKind.TicketProperties), HubSpotEndpoints.GetJsonRootPath (HubSpotEndpoints.EndpointKind.TicketProperties));
					} else {
						if (StringHelper.oE (this.TableName, "Deals")) {
							this.AddStaticColumns (colSizes, context, false, DealColumnNames, DealColumnTypes, DealColumnXPaths, DealColumnFilterable, DealColumnOperators, null, null, null);
							this.LoadDynamicColumns (context, HubSpotBatchConnector.ParseSet (base.Connection.GetConnectionProperty("DealPropertiesFile")), colSizes, false, HubSpotEndpoints.GetEndpointUrl (HubSpotEndpoints.EndpointKind.DealProperties), HubSpotEndpoints.GetJsonRootPath (HubSpotEndpoints.EndpointKind.DealProperties));
						} else {
							if (StringHelper.oE (this.TableName, "LineItems")) {
								this.AddStaticColumns (colSizes, context, false, LineItemColumnNames, LineItemColumnTypes, LineItemColumnXPaths, LineItemColumnFilterable, LineItemColumnOperators, null, null, LineItemColumnSelectNames);
								this.LoadDynamicColumns (context, HubSpotBatchConnector.ParseSet (base.Connection.GetConnectionProperty("LineItemPropertiesFile")), colSizes, false, HubSpotEndpoints.GetEndpointUrl (HubSpotEndpoints.EndpointKind.LineItemProperties), HubSpotEndpoints.GetJsonRootPath (HubSpotEndpoints.EndpointKind.LineItemProperties));
							} else {
								if (StringHelper.oE (this.TableName, "Products")) {
									this.AddStaticColumns (colSizes, context, false, ProductColumnNames, ProductColumnTypes, ProductColumnXPaths, ProductColumnFilterable, ProductColumnOperators, null, null, ProductColumnSelectNames);
									this.LoadDynamicColumns (context, HubSpotBatchConnector.ParseSet (base.Connection.GetConnectionProperty("ProductPropertiesFile")), colSizes, false, HubSpotEndpoints.GetEndpointUrl (HubSpotEndpoints.EndpointKind.ProductProperties), HubSpotEndpoints.GetJsonRootPath (HubSpotEndpoints.EndpointKind.ProductProperties));
								}
							}
						}
					}
				}
			}
			// Clearing the shared lists after output lets the same instance load another table
			// without old names causing suffixes or old columns being written again. OptionsLookup
			// is not cleared.
			this.usedColumnNames.Clear ();
			this.columns.Clear ();
		}

		/// <summary>
		/// Appended after each table's dynamic columns. It is read-only and not a key, and it gets
		/// an empty size map, so ColumnSizes never applies to it.
		/// </summary>
		private void AddExtraUrlParametersColumn (ActionContext context) {
			ColumnDefinition column = new ColumnDefinition ("ExtraUrlParameters", "string");
			column.Description = "An input only property for specifying additional parameters when selecting data from HubSpot. Specify the parameters as name=value pairs in a comma separated list. For instance, 'param1=value1,param2=value2,param3=value3'.";
			this.AddColumn (context, column, true, false, false, new LookupDictionary<string, string> ());
		}

		private void AddColumn (ActionContext context, ColumnDefinition column, bool isReadOnly, bool isKey, bool isAggregate, LookupDictionary<string, string> columnSizes) {

			this.AddColumn (context, column, isReadOnly, isKey, isAggregate, columnSizes, "", null);
		}

		/// <summary>
		/// Both AddColumn overloads reach WriteColumn with isMirror set to false. The shorter
		/// overload passes an empty alternative XPath and no option values.
		/// </summary>
		private void AddColumn (ActionContext context, ColumnDefinition column, bool isReadOnly, bool isKey, bool isAggregate, LookupDictionary<string, string> columnSizes, string alternativeXPath, LookupDictionary<string, string> optionValues) {

			this.WriteColumn (context, column, isReadOnly, isKey, false, isAggregate, columnSizes, alternativeXPath, optionValues);
		}
		/// <summary>
		/// Sets every schema field for one column on the context, then calls context.WI once. The
		/// column name passes through StringHelper.bR with "*" and "_". IsDBGenerated is true for
		/// keys and for calculated properties.
		/// </summary>
		private void WriteColumn (ActionContext context, ColumnDefinition column, bool isReadOnly, bool isKey, bool isMirror, bool isAggregate, LookupDictionary<string, string> columnSizes, string alternativeXPath, LookupDictionary<string, string> optionValues) {

			context.RJ ("ColumnName", StringHelper.bR (column.Name, "*", "_"));
			context.RJ ("BaseSchemaName", base.Connection.GetSchemaName ());
			context.RJ ("BaseCatalogName", base.Connection.GetCatalogName ());
			context.RJ ("DataTypeName", column.DataTypeName);
			context.RJ ("IsReadOnly", StringHelper.jP (isReadOnly));
			context.RJ ("IsKey", StringHelper.jP (isKey));
			// Unlike the other flags, the mirror field is written only when it is true.
			if (isMirror) {
				context.RJ ("other:mirror", "true");
			}
			this.ApplyColumnSize (context, column.Name, column.DataTypeName, columnSizes);
			context.RJ ("other:selectname", column.SelectName);
			context.RJ ("other:isaggregate", StringHelper.jP (isAggregate));
			context.RJ ("other:relativexpath", column.RelativeXPath);
			context.RJ ("other:alternativerelativexpath", alternativeXPath);
			context.RJ ("other:supportedoperators", column.SupportedOperators);
			context.RJ ("other:filterable", StringHelper.jz (column.Filterable));
			context.RJ ("Description", column.Description);
			context.RJ ("IsDBGenerated", StringHelper.jP (isKey || column.IsDbGenerated));
			context.RJ ("other:hasUniqueValue", StringHelper.jP (column.HasUniqueValue));
			// Static columns pass null and get no optionvalues field at all, while dynamic columns
			// always pass a dictionary, possibly empty. Entries whose two strings are equal are
			// skipped, and the rest are joined with commas as "a:b" items.
			if (optionValues != null) {
				JoinBuilder colvalues = new JoinBuilder ();
				MapEntryEnumerator keys = EnumeratorFactory.yt<string, string> (optionValues);
				while (keys.SU ()) {
					string value = (string)keys.Sf ();
					string name = optionValues.C (value);
					if (!value.Equals (name)) {
						if (colvalues.r () > 0) {
							colvalues.Tf (",");
						}
						colvalues.Tf (value + ":" + name);
					}
				}
				context.RJ ("other:optionvalues", colvalues.ToString ());
			}
			context.WI ();
		}
		/// <summary>
		/// A Table.Column entry takes precedence over a bare column entry, and with neither no size
		/// field is written. For example, a ColumnSizes entry for Deals.DealId applies only to
		/// Deals, while one for DealId applies to any table that has that column.
		/// </summary>
		private void ApplyColumnSize (ActionContext context, string columnName, string dataTypeName, LookupDictionary<string, string> columnSizes) {

			string qualifiedName = StringHelper.js (this.TableName + "." + columnName);
			if (columnSizes.ContainsKey (qualifiedName)) {
				this.WriteColumnSize (context, qualifiedName, dataTypeName, columnSizes);
			} else {
				if (columnSizes.ContainsKey (columnName.ToLower ())) {
					this.WriteColumnSize (context, columnName, dataTypeName, columnSizes);
				}
			}
		}
		/// <summary>
		/// Numeric types get the value as NumericPrecision and all other types as ColumnSize. The
		/// key is lowercased here, so the qualified key passed from ApplyColumnSize is also looked
		/// up in lowercase.
		/// </summary>
		private void WriteColumnSize (ActionContext context, string key, string dataTypeName, LookupDictionary<string, string> columnSizes) {

			if (this.IsNumericType (dataTypeName)) {
				context.RJ ("NumericPrecision", columnSizes.C (key.ToLower ()));
			} else {
				context.RJ ("ColumnSize", columnSizes.C (key.ToLower ()));
			}
		}

		/// <summary>
		/// Points the request at the table's properties URL and repeat element, then runs it with a
		/// PagedQueryExecutor, passing this instance as the handler. After that, this.columns,
		/// which ReadColumnDefinition fills, is sorted case-insensitively by name, so properties
		/// are written in alphabetical order.
		/// </summary>
		private void LoadDynamicColumns (ActionContext context, System.Collections.Generic.HashSet<string> allowedProperties, LookupDictionary<string, string> columnSizes, bool readOnlyColumns, string url, string repeatElement) {

			this.Request.KK ("url", url);
			this.Request.KK ("repeatelement", repeatElement);
			context.fZ (new PagedQueryExecutor (), this.Request, this);
			StringHelper.Sg<ColumnDefinition> (this.columns, new ColumnNameComparer ());
			for (int i = 0; i < this.columns.Eh (); ++i) {
				ColumnDefinition column = this.columns.IQ (i);
				bool isReadOnly = readOnlyColumns && !StringHelper.oE(TableName, "Contacts");
				// On Contacts, the Email property column is flagged as having unique values.
				if (StringHelper.oE (column.Name, "Email") && StringHelper.oE (TableName, "Contacts")) {
					column.HasUniqueValue = true;
				}
				// Filtering uses SelectName, the raw HubSpot property name, so the allowed set
				// must list property names rather than display or simplified names.
				if (allowedProperties == null || allowedProperties.Contains (column.SelectName)) {
					this.AddColumn (context, column, isReadOnly, false, false, columnSizes, "", column.Options);
				}
			}
			this.AddExtraUrlParametersColumn (base.Context);
		}



		/// <summary>
		/// Writes static columns in array order. Names, types, xpaths, filterable and operators
		/// must all be as long as names. Aggregates and alternativeXPaths are read only for
		/// Contacts, and selectNames may be null.
		/// </summary>
		private void AddStaticColumns (LookupDictionary<string, string> columnSizes, ActionContext context, bool isContacts, string[] names, string[] types, string[] xpaths, string[] filterable, string[] operators, bool[] aggregates, string[] alternativeXPaths, string[] selectNames) {

			for (int i = 0; i < names.Length; ++i) {

				// The first entry is always the key and starts read-only, and on Contacts and
				// Companies every static column is read-only. On Tickets, for example, Id is a
				// read-only key while PortalId, Version and IsDeleted are writable.
				bool isKey = i == 0;
				bool isReadOnly = isKey;
				if (isContacts || StringHelper.oE (TableName, "Companies")) {

					isReadOnly = true;

				}

				bool isMirror = false;

				string name = names [i];

				// Callers other than Contacts pass null for alternativeXPaths and aggregates, so
				// these arrays are indexed only under isContacts.
				string alternativeXPath = !isContacts ? "" : alternativeXPaths [i];

				bool isAggregate = false;

				if (isContacts) {
					isAggregate = aggregates [i];


					if (name.Equals ("VID")) {
						isKey = true;

					} else {
						// SearchTerms and ListId on Contacts are mirror columns, and so is
						// IncludeDeleted on any table.
						if (StringHelper.oE (TableName, "Contacts") && (StringHelper.oI (name, "SearchTerms") || StringHelper.oI (name, "ListId"))) {
							isMirror = true;
						}
					}
				}
				if (StringHelper.oE (name, "IncludeDeleted")) {

					isMirror = true;
				}
				// Registering static names first means a dynamic property with the same lowercased
				// name gets a numeric suffix.
				this.usedColumnNames.t (name.ToLower (), 1);
				ColumnDefinition column = new ColumnDefinition (name, types [i]);
				if (selectNames != null) {
					column.SelectName = selectNames [i];
				}
				column.RelativeXPath = xpaths [i];
				column.Filterable = filterable [i];
				column.SupportedOperators = operators [i];
				// Only the key static column is marked as having unique values.
				column.HasUniqueValue = isKey;
				this.WriteColumn (context, column, isReadOnly, isKey, isMirror, isAggregate, columnSizes, alternativeXPath, null);
			}
		}

		/// <summary>
		/// These types get NumericPrecision from ColumnSizes; boolean, string, date and datetime
		/// get ColumnSize instead.
		/// </summary>
		private bool IsNumericType (string dataTypeName) {

			return StringHelper.oE (dataTypeName, "int") || StringHelper.oE (dataTypeName, "integer") || StringHelper.oE (dataTypeName, "double") || StringHelper.oE (dataTypeName, "decimal") || StringHelper.oE (dataTypeName, "long");
		}


		/// <summary>
		/// Always returns an empty prefix.
		/// </summary>
		public string GetSchemaPrefix () {

			string tc = "";
			return tc;
		}
		/// <summary>
		/// When the lowercased name is already a key, the name gets usedNames.C(key) + 1 appended
		/// to its original casing. Otherwise the name is returned unchanged.
		/// </summary>
		private string MakeUniqueName (string name, LookupDictionary<string, int> usedNames) {

			string key = name.ToLower ();
			if (usedNames.ContainsKey (key)) {

				int count = usedNames.C (key) + 1;
				usedNames.t (key);
				usedNames.t (key, count);
				key = name + count;
			} else {
				key = name;
			}
			return key;
		}



		/// <summary>
		/// Builds one ColumnDefinition from a property row and adds it to this.columns. When
		/// UseDisplayNames is set, the name is the label in camel case, falling back to the
		/// property name when the label is empty; otherwise it is the raw property name.
		/// StringHelper.Qf is then applied if UseSimpleNames is set, followed by MakeUniqueName.
		/// </summary>
		public void ReadColumnDefinition (ResultRow row) {

			string columnName = "";

			string propertyName = row.Oc ("name");

			if (this.useDisplayNames) {
				string label = row.Oc ("label");


				if (StringHelper.Qj (label)) {
					label = propertyName;
				}
				columnName = this.ToCamelCase (label);
			} else {
				columnName = propertyName;
			}
			if (this.useSimpleNames) {
				columnName = StringHelper.Qf (columnName);
			}

			columnName = this.MakeUniqueName (columnName, this.usedColumnNames);

			ColumnDefinition column = new ColumnDefinition ();

			column.Name = columnName;

			// Types are normalized as follows: a type that TextHelper.r matches to "number"
			// becomes double, "bool" becomes boolean, string, datetime and date are kept, and
			// anything else becomes string.
			string type = row.Oc ("type");
			// Filterable is derived from the table's list in FilterablePropertiesByTable and the
			// raw property name. For tables with no entry, that list is empty.
			column.Filterable = string.Concat (StringHelper.bY (this.GetFilterableProperties (TableName), propertyName, true));
			if (TextHelper.r (type, "number")) {

				type = "double";
			} else {
				if (TextHelper.r (type, "bool")) {


					type = "boolean";
				} else {
					if (!TextHelper.r (type, "string") && !TextHelper.r (type, "datetime") && !TextHelper.r (type, "date")) {
						type = "string";
					}
				}
			}
			column.DataTypeName = type;
			// SelectName and RelativeXPath use the raw property name, so renaming a column for
			// display or simple names never changes what is requested or read.
			column.SelectName = propertyName;
			column.RelativeXPath = "/properties/" + propertyName + "/value";
			column.Description = row.Oc ("description");
			column.HasUniqueValue = StringHelper.ob (row.Oc ("hasUniqueValue"), false);

			LookupDictionary<string, string> values = new LookupDictionary<string, string> ();

			// OptionsLookup is taken from the first row only and reused for every later row and
			// table, so the positions of the options fields are assumed to stay the same.
			if (this.OptionsLookup == null) {
				this.OptionsLookup = (ConnectionProperties)row.Wb ();
			}

			// Option lists are read only when the row layout has an options_value field, the row
			// has more values than that position, and the value there is a ValueList. Each label
			// is then paired with the value at the same position.
			if (this.OptionsLookup.ContainsKey ("options_value")) {
				ValueList value = (ValueList)row.WD ();

				int valueIndex = (int)this.OptionsLookup.k ("options_value");
				int labelIndex = (int)this.OptionsLookup.k ("options_label");

				if (value.C () > valueIndex) {
					object name = value.H (valueIndex);
					object label = value.H (labelIndex);
					if (name is ValueList) {
						ValueList valueAry = (ValueList)name;
						ValueList labelAry = (ValueList)label;


						for (int i = 0; i < labelAry.C (); ++i) {


							values.t ((string)labelAry.H (i), (string)valueAry.H (i));
						}
					}
				}
			}
			// Calculated properties are marked as database-generated, which WriteColumn reports as
			// IsDBGenerated.
			column.IsDbGenerated = StringHelper.ob (row.Oc ("calculated"), false);
			column.Options = values;
			// The final, possibly suffixed, name is registered so that later rows cannot reuse it.
			this.usedColumnNames.t (columnName.ToLower (), 1);
			this.columns.Add (column);
		}
		/// <summary>
		/// Returns the part after "=" of the first entry that StringHelper.bb matches to the table,
		/// split on ";". For Deals, that gives hs_lastmodifieddate and createdate. Tickets,
		/// Products and LineItems have no entry and get an empty array.
		/// </summary>
		private string[] GetFilterableProperties (string tableName) {

			for (int i = 0; i < HubSpotSchemaReader.FilterablePropertiesByTable.Length; ++i) {
				string entry = HubSpotSchemaReader.FilterablePropertiesByTable [i];
				if (StringHelper.bb (entry, tableName, true)) {
					return StringHelper.ml (TextHelper.F (entry, entry.IndexOf ("=") + 1), ";");
				}
			}
			return new string[0];
		}

	}

	/// <summary>
	/// Orders columns by Name using an ordinal, case-insensitive comparison, so "dealname" and
	/// "DealName" compare as equal.
	/// </summary>
	internal sealed class ColumnNameComparer: System.Collections.Generic.IComparer<ColumnDefinition> {


		public int Compare (ColumnDefinition first, ColumnDefinition second) {

			return string.Compare (first.Name, second.Name, StringComparison.OrdinalIgnoreCase);
		}
	}
	/// <summary>
	/// Holds one column's schema values. Filterable has no initializer and stays null until set,
	/// while the other strings default to empty and Options starts as an empty dictionary.
	/// </summary>
	internal sealed class ColumnDefinition
	{

		public string Name = "", RelativeXPath = "", DataTypeName = "", Filterable, SelectName = "", Description = "", SupportedOperators = "";

		public bool HasUniqueValue, IsDbGenerated = false;

		public LookupDictionary<string, string> Options = new LookupDictionary<string, string> ();

		public ColumnDefinition () {
		}

		public ColumnDefinition (string name, string dataTypeName) {
			this.Name = name;
			this.DataTypeName = dataTypeName;
		}
	}
}
