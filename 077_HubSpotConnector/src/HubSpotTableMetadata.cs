/*
 * Builds the column metadata for one HubSpot table or view and writes it out as result rows.
 * ConfigureTable reads the table's type and settings from Schema and picks a path. Association
 * tables get fixed columns from AddAssociationColumns, while custom and static tables collect one
 * ColumnDescriptor per property row through AddSourceColumn. AddStandardColumns then adds further
 * fixed columns and passes both the fixed list base.J and the collected sourceColumns to
 * WriteColumns, which emits one row per descriptor. State that ConfigureTable sets is read by the
 * later steps, so it has to run first; usedColumnNames and v2ColumnNames carry naming state across
 * the per-column calls.
 */
namespace HubSpotConnector {
	using System.Collections.Generic;
	internal class HubSpotTableMetadata : MetadataTableBase {
		/// <summary>
		/// Filled by the static constructor; AddSourceColumn copies the stored value into
		/// other:leadAssociationId for matching columns.
		/// </summary>
		private static ConnectionProperties LeadAssociationIds;
		/// <summary>
		/// Flag to use the DisplayName attribute as the column name of custom columns.
		/// </summary>
		private bool useDisplayNames = false;
		/// <summary>
		/// Flag to use the simple names of HubSpot columns.
		/// </summary>
		private bool useSimpleNames = false;
		/// <summary>
		/// Flag to indicate whether a table is a view.
		/// </summary>
		private bool isView = false;
		/// <summary>
		/// Loaded by Initialize; ConfigureTable and AddAssociationColumns look tables up in it, so
		/// Initialize must run before either.
		/// </summary>
		protected internal SchemaTables Schema;
		/// <summary>
		/// Copied from the table's other:hubspottabletype extra info in ConfigureTable, then
		/// compared against custom, static, associations, properties, Pipelines and PipelineStages
		/// to pick the metadata path and the rsd file.
		/// </summary>
		private string hubspotTableType;
		/// <summary>
		/// ApplyColumnOverrides passes standard column names through StringHelper.H with this set,
		/// and AddSourceColumn does the same for property columns, so both kinds of name meet in
		/// one set.
		/// </summary>
		private readonly HashSet<string> usedColumnNames = new HashSet<string>();
		/// <summary>
		/// Keys are derived by AddSourceColumn from internal names containing v2Marker;
		/// WriteColumns skips any column whose internal name equals a key, so only entries recorded
		/// before WriteColumns runs take effect.
		/// </summary>
		private readonly LookupDictionary<string, string> v2ColumnNames = new LookupDictionary<string, string>();
		/// <summary>
		/// Stays null unless ConfigureTable finds a properties-file setting for the table; while it
		/// is null, WriteColumns writes every source column.
		/// </summary>
		private HashSet<string> selectedProperties;
		/// <summary>
		/// Kept apart from base.J so that only property columns are filtered by selectedProperties.
		/// </summary>
		private readonly ItemList<ColumnDescriptor> sourceColumns = new ItemList<ColumnDescriptor>();
		/// <summary>
		/// Set in ConfigureTable from NumberColumnMode, with "decimal" as the second argument to
		/// ov; AddSourceColumn gives this type to numeric properties.
		/// </summary>
		private string numberColumnType = "";
		static HubSpotTableMetadata() {
			LeadAssociationIds = new ConnectionProperties();
			LeadAssociationIds.o("hs_primary_contact_id", "578");
			LeadAssociationIds.o("hs_primary_company_id", "580");
		}
		public override void Initialize(ActionContext context) {
			base.Initialize(context);
			// Every later Schema.t lookup depends on this assignment.
			this.Schema = ((ConnectorBase)this).n.F(((ConnectorBase)this).n.GetCatalogName(), ((ConnectorBase)this).n.GetSchemaName(), null, false);
		}
		public override void LoadMetadata() {
			// Only DriverException is handled. Errors whose status is checked against "403" and
			// whose message is checked for "permission" or "MISSING_SCOPES" are rethrown through
			// SetFatalForMetadata(false); any other driver error propagates through the bare
			// throw, which keeps its stack trace.
			try {
				base.LoadMetadata();
			} catch (EvdeFen.Sql.DriverException e) {
				string status = ErrorHelper.JY(e);
				if (StringHelper.oE(status, "403") && (StringHelper.bt(StringHelper.kP(e), "permission", true) || StringHelper.bt(StringHelper.kP(e), "MISSING_SCOPES", true))) {
					throw e.SetFatalForMetadata(false);
				}
				throw;
			}
		}
		public override void ConfigureTable() {
			dgw = this.Schema.t(dgv);
			// dgw is looked up by dgv, and every type flag below is read from it or from dgv.
			isView = StringHelper.oE(dgw.GetTableType(), "VIEW");
			hubspotTableType = dgw.GetExtraInfo("other:hubspottabletype");
			isPostalMails = StringHelper.oE(dgv, "PostalMails");
			isCommunications = StringHelper.oE(dgv, "Communications");
			// Association-type listings, property listings and pipeline tables return here with
			// base.t cleared, so numberColumnType and the naming settings keep their defaults for
			// them; GetPropertiesFiles maps three of these types to rsd files instead.
			if (StringHelper.bY(new[] { "AssociationsTypes" }, dgv, true) || StringHelper.oE(hubspotTableType, "properties") || StringHelper.oE(hubspotTableType, "PipelineStages") || StringHelper.oE(hubspotTableType, "Pipelines")) {
				base.t = false;
				return;
			}
			numberColumnType = StringHelper.ov(e.Oc("NumberColumnMode"), "decimal");
			// Custom and static tables get a sys_tablecolumns query keyed by other:objectType; the
			// naming flags and the optional property selection set here shape AddSourceColumn and
			// WriteColumns.
			if (StringHelper.bY(new[] { "custom", "static" }, hubspotTableType, true)) {
				dgx = HubSpotQueries.t("sys_tablecolumns", new[] { "other:objectType", HubSpotQueries.V(dgw) }, EvdeFen.Sql.StatementType.SELECT, n.GetSchemaName());
				F.V("/json/results");
				useDisplayNames = n.GO("UseDisplayNames", false);
				useSimpleNames = n.GO("UseSimpleNames", false);
				string propfile = GetPropertiesFileProperty(dgv);
				if (!StringHelper.Qj(propfile)) {
					this.selectedProperties = HubSpotBatchConnector.ParseSet(n.GetConnectionProperty(propfile));
				}
			} else if (StringHelper.oE(hubspotTableType, "associations")) {
				base.t = false;
				AddAssociationColumns(n.GO("ExpandAssociations", false));
			} else if (base.t && StringHelper.Qj(dgx)) {
				throw ErrorHelper.t(ErrorFactory2.CreateErrorBuilder("The endpoint for the '{0}' table could not be determined. Please check the selected schema, and use the fully qualified name (including the schema) when specifying tables/views or if writing a query.", new object[] { dgv }).WithCode(0).WithSource(EvdeFen.Sql.ErrorSource.METADATA).Build()).SetFatalForMetadata(false);
			}
		}
		/// <summary>
		/// Reads hubspotTableType and dgw, so it depends on ConfigureTable having run. Custom or
		/// static, Pipelines, PipelineStages and properties tables each get one entry keyed by the
		/// lowercased table name, for example a static table maps to SharedColumnsInternal.rsd; any
		/// other type returns an empty set.
		/// </summary>
		public override ConnectionProperties GetPropertiesFiles() {
			ConnectionProperties sqlGroup = new ConnectionProperties();
			string rsdfile = "";
			bool isCustom = StringHelper.bY(new[] { "custom", "static" }, hubspotTableType, true);
			bool isPipelines = StringHelper.oE(hubspotTableType, "Pipelines");
			bool isPipelineStages = StringHelper.oE(hubspotTableType, "PipelineStages");
			bool isProperties = StringHelper.oE(hubspotTableType, "properties");
			if (isCustom) {
				rsdfile = "SharedColumnsInternal.rsd";
			} else if (isPipelines) {
				rsdfile = "PipelinesInternal.rsd";
			} else if (isPipelineStages) {
				rsdfile = "PipelineStagesInternal.rsd";
			} else if (isProperties) {
				rsdfile = "PropertiesColumnsInternal.rsd";
			}
			if (isCustom || isPipelines || isPipelineStages || isProperties) {
				sqlGroup.o(dgw.GetTableName().ToLower(), rsdfile);
			}
			return sqlGroup;
		}
		public override void AddStandardColumns() {
			if (isCommunications || isPostalMails) {
				AddColumnWithOptions("Properties", "string", false, true, false, false, false, false, "properties", "", "An aggregate of the properties defined for a given object type.", "", "", true, "/json/results/properties", false);
			}
			if (StringHelper.bY(new[] { HubSpotQueries.dpb, "Companies", "Deals", "Tickets" }, dgv, true)) {
				AddBasicColumn("ItemURL", "string", false, true, false, false, false, "", "", "", "", "URL that represents the item accessible from the HubSpot UI.");
			}
			// ExternalIdColumn is the only column here passed isHidden true.
			if (StringHelper.bY(HubSpotQueries.N, dgv, true) || StringHelper.bq(dgv, "__c", true)) {
				AddColumnWithOptions("ExternalIdColumn", "string", false, false, false, false, false, false, "", "", "The name of the column to be used as the unique key in a bulk UPSERT statement.", "", "", false, "", true);
			}
			// Fixed columns are written first and never go through the selection filter; the v2
			// check applies to both lists.
			WriteColumns(base.J, false);
			WriteColumns(sourceColumns, true);
		}
		/// <summary>
		/// Descriptor properties carry values under other names, matching how AddColumnWithOptions
		/// and AddSourceColumn fill them: the key flag sits in IsPinned, the read-only flag in
		/// IsRequired, the internal name in Format, the description in SqlText and references in
		/// Tag.
		/// </summary>
		private void WriteColumns(ItemList<ColumnDescriptor> h, bool filterBySelection) {
			foreach (ColumnDescriptor pnh in h) {
				string cname = pnh.GetFormat();
				if (filterBySelection && selectedProperties != null && !selectedProperties.Contains(cname)) {
					/*** these columns should not be included in the DDL result ***/
					continue;
				} else if (v2ColumnNames.ContainsKey(cname)) {
					continue;
				}
				ResultRow cr = dgu.WM();
				if (h.Eh() > 0 && cr.WN()) {
					cr.Ob(new ConnectionProperties());
				}
				dgu.RJ("TableName", StringHelper.ov(pnh.GetCaption(), dgv));
				dgu.RJ("BaseSchemaName", StringHelper.ov(pnh.GetDescription(), n.GetSchemaName()));
				dgu.RJ("BaseCatalogName", StringHelper.ov(pnh.GetDefaultValue(), n.GetCatalogName()));
				dgu.RJ("IsKey", StringHelper.jP(pnh.IsPinnedValue()));
				// A view makes every column read-only, whatever its own flag says.
				dgu.RJ("IsReadOnly", StringHelper.jP(isView || pnh.GetIsRequired()));
				dgu.RJ("IsRequired", StringHelper.jP(pnh.GetIsUnique()));
				dgu.RJ("IsHidden", StringHelper.jP(pnh.GetIsReadOnly()));
				dgu.RJ("ColumnName", pnh.GetName());
				dgu.RJ("DataTypeName", pnh.GetTypeName());
				dgu.RJ("IsPseudoColumn", StringHelper.jP(pnh.GetIsIndexed()));
				dgu.RJ("other:internalname", cname);
				dgu.RJ("other:filterable", StringHelper.jP(pnh.GetIsNullable()));
				dgu.RJ("other:filtername", pnh.GetCollation());
				dgu.RJ("other:aggregate", pnh.GetComment());
				dgu.RJ("Description", pnh.GetSqlText());
				dgu.RJ("Values", pnh.GetSource());
				dgu.RJ("References", pnh.GetTag());
				// Key columns and columns whose other:calculated extra is true are marked
				// generated; the extra is read here before it is removed further down.
				dgu.RJ("IsDBGenerated", StringHelper.jP(pnh.IsPinnedValue() || StringHelper.ob(pnh.GetExtra("other:calculated"), false)));
				int len = pnh.GetPosition();
				if (len > - 1) {
					dgu.RJ("ColumnSize", StringHelper.jm(len));
				} else {
					dgu.RJ("ColumnSize", null);
				}
				// Example: a string property named id is given position 65536 by AddSourceColumn;
				// as a unique id column its ColumnSize is cut to 2000 and other:hasUniqueValue
				// becomes true.
				bool isUnique = IsUniqueIdColumn(pnh) || StringHelper.ob(pnh.GetExtra("other:hasUniqueValue"), false);
				dgu.RJ("other:hasUniqueValue", isUnique ? "true" : "false");
				if (isUnique && len > 2000) {
					dgu.RJ("ColumnSize", "2000");
				}
				/* ADD EXTENDED ATTRIBUTES */
				pnh.GetExtras().Remove("other:calculated");
				// Every remaining extra, such as other:insertXPath or other:leadAssociationId,
				// becomes one more attribute of the row.
				MapEntryEnumerator attrs = pnh.GetExtras().k();
				while (attrs.SU()) {
					string attrname = (string)attrs.Sf();
					dgu.RJ(attrname, (string)pnh.GetExtras().k(attrname));
				}
				dgu.WI();
			}
		}
		/// <summary>
		/// Format always keeps the internal name, for the selection filter, the v2 check and
		/// IsUniqueIdColumn, while the visible name depends on UseDisplayNames and UseSimpleNames.
		/// </summary>
		public override void AddSourceColumn(ResultRow row) {
			string name = "";
			string iname = row.Oc("name");
			if (StringHelper.Qj(iname)) {
				return;
			}
			// With display names, double quotes are stripped from the label before ToPropertyName;
			// when the Qj test holds for the label, the internal name is used in its place.
			if (!useDisplayNames) {
				name = iname;
			} else {
				string oname = row.Oc("label");
				if (!StringHelper.Qj(oname)) {
					if (oname.Contains("\"")) {
						oname = oname.Replace("\"", "");
					}
				} else {
					oname = iname;
				}
				name = HubSpotBatchConnector.ToPropertyName(oname, false, false);
			}
			// Runs after the display-name step, so the two settings combine.
			if (useSimpleNames) {
				name = StringHelper.Qf(name);
			}
			ColumnDescriptor tCol = new ColumnDescriptor(name);
			string type = row.Oc("type");
			string ftype = row.Oc("fieldtype");
			if (StringHelper.oE(type, "string")) {
				tCol.SetPosition(65536);
			}
			bool iss = true;
			// Properties whose type matches HubSpotQueries.M, apart from hubspot_owner_id, are
			// marked not filterable, and this is written out as other:filterable.
			if (StringHelper.oE(type, HubSpotQueries.M) && !StringHelper.oE(iname, "hubspot_owner_id")) {
				iss = false;
			}
			tCol.SetIsNullable(iss);
			// Numeric types take numberColumnType, except calculation_rollup fields, which become
			// strings; bool becomes boolean, and any type other than string, datetime or date
			// becomes string.
			if (TextHelper.r(type, HubSpotQueries.J)) {
				type = numberColumnType;
				if (StringHelper.oE(ftype, "calculation_rollup")) {
					type = "string";
				}
			} else if (TextHelper.r(type, "bool")) {
				type = "boolean";
			} else if (!TextHelper.r(type, "string") && !TextHelper.r(type, "datetime") && !TextHelper.r(type, "date")) {
				type = "string";
			}
			tCol.SetTypeName(type);
			tCol.SetFormat(iname);
			string doc = row.Oc("description");
			// A createdUserId or updatedUserId value marks the row as a custom field, and its
			// description gets a prefix.
			if (!StringHelper.Qj(row.Oc("createdUserId")) || !StringHelper.Qj(row.Oc("updatedUserId"))) {
				doc = "This column is a custom field. " + doc;
			}
			tCol.SetSqlText(doc);
			string aname = (string)LeadAssociationIds.k(iname);
			// On tables matching HubSpotQueries.r, properties listed in LeadAssociationIds get
			// their stored value as other:leadAssociationId and are made writable; every other
			// property takes its read-only flag from modificationmetadata.readonlyvalue.
			if (StringHelper.oE(dgv, HubSpotQueries.r) && !StringHelper.Qj(aname)) {
				tCol.AddExtra("other:leadAssociationId", aname);
				tCol.IsRequired = false;
			} else {
				tCol.IsRequired = StringHelper.ob(row.Oc("modificationmetadata.readonlyvalue"), false);
			}
			// Applied after all renaming, so the final name is the one the shared set sees.
			tCol.SetName(StringHelper.H(usedColumnNames, tCol.GetName(), true));
			tCol.AddExtra("other:calculated", StringHelper.ov(row.Oc("calculated"), "false"));
			tCol.AddExtra("other:supportsSorting", "true");
			if (IsUniqueIdColumn(tCol)) {
				tCol.AddExtra("other:hasUniqueValue", "true");
			} else {
				tCol.AddExtra("other:hasUniqueValue", StringHelper.ov(row.Oc("hasUniqueValue"), "false"));
			}
			this.sourceColumns.Add(tCol);
			if (iname.Contains(v2Marker)) {
				this.v2ColumnNames.t(StringHelper.bR(iname, v2Marker, "_"), iname);
			}
		}
		/// <summary>
		/// Fixed columns hold iep in Format, so the non-expanded association Id column, with iep
		/// "id", also counts; email counts only on tables matching HubSpotQueries.dpb.
		/// </summary>
		private bool IsUniqueIdColumn(ColumnDescriptor column) {
			bool isIdCol = StringHelper.oE(dgv, HubSpotQueries.dpb) && StringHelper.oE("email", column.GetFormat());
			isIdCol = isIdCol || StringHelper.oE(column.GetFormat(), "id");
			return isIdCol;
		}
		protected internal virtual void AddAssociationColumns(bool expandAssociations) {
			string scols = dgw.GetExtraInfo("other:associatedTable");
			if (expandAssociations) {
				// The expanded layout needs at least two "|"-separated parts; the second part is
				// looked up in Schema to derive the label.
				string[] tables = StringHelper.ml(scols, "|");
				EvdeFen.Sql.TableInfo assoc = this.Schema.t(tables[1]);
				string label = HubSpotBatchConnector.GetInternalTableName(assoc);
				if (StringHelper.oE(label, "line_items")) {
					label = "line items";
				}
				/* HANDLE SELF-REFERENCING TABLES (E.G. NOTE ASSOCIATED TO NOTE), ADDS 1 SUFFIX TO FIRST INSTANCE AND 2 SUFFIX TO SECOND INSTANCE */
				if (StringHelper.oE(tables[0], tables[1])) {
					tables[0] += "1";
					tables[1] += "2";
				}
				// Both id columns are keys and path parameters that must be given on insert;
				// /from/id and /to/id tie them to the two ends, and only the second carries label
				// as other:toAssociatedTable.
				AddBasicColumn(StringHelper.bR(tables[0], "__c", "") + "Id", "long", true, false, false, true, true, "", tables[0] + ".Id", tables[0] + " ID", "/from/id", "");
				AddBasicColumn(StringHelper.bR(tables[1], "__c", "") + "Id", "long", true, false, false, true, true, "", tables[1] + ".Id", tables[1] + " ID", "/to/id", label);
				AddBasicColumn("Type", "string", false, true, false, false, false, "", "", "Type of the association between objects. It can denote either the type of the associated object or a user-defined customized type.", "", "");
			} else {
				// Without expansion, the whole other:associatedTable value is used in references
				// and descriptions.
				AddBasicColumn("Id", "long", true, false, false, true, true, "id", scols + ".Id", scols + " ID", "/from/id", "");
				AddBasicColumn("AssociationId", "long", true, false, false, true, true, "", "", "ID of the object that this " + scols + " object is associated with.", "/to/id", "");
				AddBasicColumn("Type", "string", true, false, false, true, true, "", "", "Type of the associated object, which can be a contact, deal etc.", "", "");
			}
		}
		protected internal void AddBasicColumn(string cname, string ctype, bool isk, bool isro, bool isreq, bool ispk, bool iswt, string iep, string ref_, string descr, string xpath, string toAssociatedTable) {
			AddColumn(cname, ctype, isk, isro, isreq, ispk, iswt, false, iep, ref_, descr, xpath, toAssociatedTable);
		}
		protected internal void AddColumn(string cname, string ctype, bool isk, bool isro, bool isreq, bool ispk, bool iswt, bool mirror, string iep, string ref_, string descr, string xpath, string toAssociatedTable) {
			AddColumnWithOptions(cname, ctype, isk, isro, isreq, ispk, iswt, mirror, iep, ref_, descr, xpath, toAssociatedTable, false, "", false);
		}
		/// <summary>
		/// Builds a descriptor bound to dgv and the connection's schema and catalog, then appends
		/// it to base.J. The insert-related flags are stored as extras, and other:aggregate is
		/// added only when isAggregate is set.
		/// </summary>
		protected internal void AddColumnWithOptions(string cname, string ctype, bool isk, bool isro, bool isreq, bool ispk, bool iswt, bool mirror, string iep, string ref_, string descr, string xpath, string toAssociatedTable, bool isAggregate, string aggregatePath, bool isHidden) {
			ColumnDescriptor tCol = new ColumnDescriptor(cname, dgv, n.GetSchemaName(), n.GetCatalogName());
			tCol.IsPinned = isk;
			tCol.TypeName = ctype;
			tCol.IsIndexed = isHidden;
			tCol.IsRequired = isro;
			tCol.IsNullable = isreq;
			tCol.SqlText = descr;
			tCol.Format = iep;
			tCol.Tag = ref_;
			tCol.AddExtra("other:insertRequired", StringHelper.jP(ispk));
			tCol.AddExtra("other:isPathParameter", StringHelper.jP(iswt));
			tCol.AddExtra("other:insertXPath", xpath);
			tCol.AddExtra("other:toAssociatedTable", toAssociatedTable);
			tCol.AddExtra("other:mirror", StringHelper.jP(mirror));
			if (isAggregate) {
				tCol.AddExtra("other:aggregate", aggregatePath);
			}
			base.J.Add(tCol);
		}
		private bool isPostalMails = false;
		private bool isCommunications = false;
		/// <summary>
		/// AddSourceColumn searches internal names for this marker.
		/// </summary>
		private string v2Marker = "_v2_";
		/// <summary>
		/// Tables outside this list get "", so no property selection applies to them.
		/// </summary>
		private string GetPropertiesFileProperty(string oname) {
			switch (StringHelper.js(oname)) {
				case "contacts": return "ContactPropertiesFile";
				case "leads": return "LeadPropertiesFile";
				case "companies": return "CompanyPropertiesFile";
				case "tickets": return "TicketPropertiesFile";
				case "deals": return "DealPropertiesFile";
				case "quotes": return "QuotePropertiesFile";
				case "products": return "ProductPropertiesFile";
				case "orders": return "OrderPropertiesFile";
				case "lineitems": return "LineItemPropertiesFile";
				case "feedbacksubmissions": return "FeedbackSubmissionPropertiesFile";
				case "tasks": return "TaskPropertiesFile";
				case "emails": return "EmailPropertiesFile";
				case "meetings": return "MeetingPropertiesFile";
				case "calls": return "CallPropertiesFile";
				case "notes": return "NotePropertiesFile";
				case "goals": return "GoalPropertiesFile";
				default: return "";
			}
		}
		/// <summary>
		/// The value returned by StringHelper.H is discarded; the call matters only for
		/// usedColumnNames.
		/// </summary>
		public override ColumnDescriptor ApplyColumnOverrides(ResultRow row, ColumnDescriptor column) {
			/*** To track column name added to list of columns ***/
			StringHelper.H(usedColumnNames, column.GetName(), true);
			ColumnDescriptor JC = base.ApplyColumnOverrides(row, column);
			return JC;
		}
		public HubSpotTableMetadata() {
		}
	}
}
