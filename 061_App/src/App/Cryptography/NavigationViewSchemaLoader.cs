/*
 * Adds VIEW rows for OData navigation properties and, optionally, for stored procedures that
 * return collections. LoadNavigationSchema calls the base q and then BuildNavigationViews.
 * BuildNavigationViews stops early unless ColumnInfoReader.uw(context) is true, and otherwise
 * registers the column index map through Pi and Pk. It then adds stored procedure rows when Nz
 * yields true for StoredProceduresAsViews, and navigation rows when NavigationPropertiesAsViews
 * ends up true. Each row obtained from csa.Qr().Pd() must be filled in the index order of
 * InitColumnMap and is followed by csa.QX().
 */
using System;
using System.IO.Compression;

using EvdeFen.Sql;

namespace App.Cryptography {
	//class NavigationViewSchemaLoader
	internal class NavigationViewSchemaLoader : ODataSchemaBase, ISchemaHandler {

		public string GetOutputLabel() {
			string returncmd = "";
			return returncmd;
		}

		public void LoadNavigationSchema(IRequestContext context) {
			this.q(context);
			BuildNavigationViews(context);
		}

	    public void BuildNavigationViews(IRequestContext context) {
		    // When this returns, the column map is neither built nor registered and no rows are
		    // added.
		    if (!ColumnInfoReader.uw(context)) {
		        return;
		    }
			InitColumnMap();
			
			context.Qr().Pi(true);
			context.Qr().Pk(columnMap);
			// Stored procedure rows come before UseSimpleNames is read below, so they use that
			// field's value at that point, false unless set elsewhere.
			bool storedProceduresAsViews = e.Nz("StoredProceduresAsViews", false);
			if(storedProceduresAsViews)
				AddStoredProcedureViews();
		    // csb is filled from a.QS("url") only when lp holds for it, and it is the prefix of
		    // every navigation href.
		    if (StringHelper2.lp(csb))
		        csb = a.QS("url");
			NavigationPropertiesAsViews = e.Nz("NavigationPropertiesAsViews", NavigationPropertiesAsViews);
			// A second key, "NavigationProperitesAsViews", is consulted only when the first yields
			// false.
			if(!NavigationPropertiesAsViews) NavigationPropertiesAsViews = e.Nz("NavigationProperitesAsViews", false);
			if(NavigationPropertiesAsViews) {
				NavigationListHandler handler = new NavigationListHandler();
				UseSimpleNames = e.Nz("UseSimpleNames", false);
				context.Mh(handler, a);
				SchemaResponse schema = handler.m();
			    AddNavigationViews(schema);
				if(StringHelper2.lp(e.GetConnectionProperty("_DetectedODataVersion")))
					e.SetConnectionProperty("_DetectedODataVersion", ""+schema.e);
			}
		}

		//finds only StoredProcedures that return a collection
		private void AddStoredProcedureViews() {
			try {
				// Any exception from listing or adding rows is caught below, logged at level 3
				// when a logger exists, and then swallowed; rows added before the failure remain.
				EvdeFen.Sql.SpInfo[] procedures = this.e.GetProcedures(this.e.GetCatalogName(), this.e.GetSchemaName(), null);

				foreach (EvdeFen.Sql.SpInfo procedure in procedures) {
					// A procedure gets a row only when returnscollection passes vY and
					// containsComplexTypeInput does not, with false as vY's second argument for
					// both.
					if( StringHelper2.vY(procedure.GetExtraInfo("other:returnscollection"), false ) && !StringHelper2.vY(procedure.GetExtraInfo("other:containsComplexTypeInput"), false) ) {
						BatchChangeList row = (BatchChangeList)csa.Qr().Pd();
						if(row.Capacity < 9)
							row.Capacity = 9;

						string name = procedure.GetProcedureName();

						// The nine values follow the InitColumnMap indices: schema, catalog, table
						// name, ParentIsSingle "false", real name, empty href, kind
						// navigation_set, type VIEW and executeAsSP "true".
						row.Add(this.e.GetSchemaName());
						row.Add(this.e.GetCatalogName());
						row.Add(this.qI(UseSimpleNames ? StringHelper2.ml(name) : name));
						row.Add("false");
						row.Add(name);
						row.Add("");
						row.Add("navigation_set");
						row.Add("VIEW");
						row.Add("true");

						csa.QX();
					}
				}
			} catch (System.Exception ex) {
				if(this.e.GetLogger() != null) {
		      		this.e.GetLogger().Log(3, "", StringHelper2.YH(ex));
				}
			}
		}

		/// <summary>
		/// Keys are lowercased and each maps to the position at which the row builders add values.
		/// From index 3 on, the positions differ from TableSchemaLoader's map.
		/// </summary>
		private void InitColumnMap() {
			columnMap.t("BaseSchemaName".ToLower(), (object)0);
			columnMap.t("BaseCatalogName".ToLower(), (object)1);
			columnMap.t("TableName".ToLower(), (object)2);
			columnMap.t("TableType".ToLower(), (object)7);

			columnMap.t("other:ParentIsSingle".ToLower(), (object)3);
			
			//constants.
			columnMap.t("other:TableRealName".ToLower(), (object)4);
			columnMap.t("other:TableHref".ToLower(), (object)5);
			columnMap.t("other:TableKind".ToLower(), (object)6);
			columnMap.t("other:executeAsSP".ToLower(), (object)8);
		}

		//begin generating schema for view'ish things that the resultset represents within Azure
		private void AddNavigationViews(SchemaResponse schema) {
			// One builder is reused for each view name and each href, with q(0) called before each
			// string is built.
			BatchBodyBuilder builder = new BatchBodyBuilder();
			foreach(SchemaGroup group in schema.cvi) {
				foreach(SchemaTable table in group.B) {
					foreach(NavigationLink link in table.F.cve) {
						BatchChangeList row = (BatchChangeList)csa.Qr().Pd();
						if(row.Capacity < 8)
							row.Capacity = 8;

						builder.q(0);
						// For table Orders and link Items, the view name is Orders_Items and the
						// href is csb followed by "Orders/Items".
						builder.PB(table.D).PB("_").PB(link.T);
						string viewName = builder.ToString();

						// The schema column comes from ODataSchemaBase.s(e, a), not from
						// e.GetSchemaName() as in the stored procedure rows.
						row.Add(ODataSchemaBase.s(e, a));
						row.Add(this.e.GetCatalogName());
						// UseSimpleNames affects only the TableName column through ml, and the
						// real-name column keeps the raw view name.
						row.Add(this.qI(UseSimpleNames ? StringHelper2.ml(viewName) : viewName));
						row.Add(table.R ? "true" : "false");
						row.Add(viewName);
						builder.q(0);
						builder.PB(csb).PB(table.D).PB("/").PB(link.T);
						row.Add(builder.ToString());
						// link.i selects navigation_set or navigation_single, and table.R fills
						// ParentIsSingle; executeAsSP is always "false" for these rows.
						row.Add(link.i ? "navigation_set" : "navigation_single");
						row.Add("VIEW");
						row.Add("false");
						csa.QX();
					}
				}
			}
		}
		
		protected internal bool UseSimpleNames = false;
		protected internal bool HasRegisteredColumns = false;
	    /// <summary>
	    /// Starts true, and this value is passed as the second argument when
	    /// NavigationPropertiesAsViews is read.
	    /// </summary>
	    protected internal bool NavigationPropertiesAsViews = true;
		private ColumnIndexMap columnMap = new ColumnIndexMap();
	} //'class NavigationViewSchemaLoader
} //'namespace App.Cryptography
