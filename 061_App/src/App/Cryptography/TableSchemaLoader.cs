/*
 * Produces TABLE rows for OData entity sets and singletons. PopulateTables stops unless
 * ColumnInfoReader.uJ(context) is true. When the connection Url ends in $metadata, it builds every
 * row at once through AddTableRows from the schema returned by ODataSchemaBase.Z. Otherwise it
 * hands a TableListHandler, with this instance, to context.ka. ProcessTableDefinition turns one
 * parameter set into a row, and on its first call it registers the column map. Rows in both paths
 * follow the index order set by RegisterTableColumns.
 */
using System;
using System.ComponentModel;
using System.IO.Compression;

namespace App.Cryptography {
	//class TableSchemaLoader
	internal class TableSchemaLoader : ODataSchemaBase, ISchemaHandler, ISchemaResultSink {	
		protected internal string BaseUrl;

		public string GetOutputLabel() {
			string returncmd = "";
			return returncmd;
		}

		public void LoadSchema(IRequestContext context) {
			this.q(context);
			PopulateTables(context);
		}

	    public void PopulateTables(IRequestContext context) {
		    if (!ColumnInfoReader.uJ(context)) {
		        return;
		    }
			useSimpleNames = e.Nz("UseSimpleNames", false);
			BaseUrl = a.QS("url");
			// A trailing slash is added so hrefs join by plain concatenation; for example, url
			// "svc" and table "Orders" give "svc/Orders".
			if(!StringHelper2.lp(BaseUrl) && !BaseUrl.EndsWith("/"))
				BaseUrl += "/";
			// The comparison is made after ToLower, so any casing of $metadata takes the one-shot
			// path.
			if(!StringHelper2.lp(e.GetConnectionProperty("Url")) && e.GetConnectionProperty("Url").ToLower().EndsWith("$metadata")) {
				SchemaResponse schema = ODataSchemaBase.Z(context, a);
				TableSchemaLoader.AddTableRows(schema, csa, e, BaseUrl);
				if(StringHelper2.lp(e.GetConnectionProperty("_DetectedODataVersion")))
					e.SetConnectionProperty("_DetectedODataVersion", ""+schema.e);
			}
			else {
				a.FP("addHeadersToOutput", "true");
				// The X-CSRF-Token and Fetch pair is added only when T is true and lp holds for
				// _sapcsrftoken.
				if(T && StringHelper2.lp(e.GetConnectionProperty("_sapcsrftoken"))) {
					a.Fj("header:name", "X-CSRF-Token");
					a.Fj("header:value", "Fetch");
				}
				// No column map is registered on this path; ProcessTableDefinition registers it on
				// its first call.
				context.ka(new TableListHandler(), a, this);
			}
		}

		/// <summary>
		/// Adds eight values per table, stopping before the Description index 8. The content type
		/// column is null, and TableName is the raw table.D, with no qI or simple-name step.
		/// </summary>
		public static void AddTableRows(SchemaResponse schema, IRequestContext context, DataConnectionInfo connection, string baseUrl) {
			ColumnIndexMap columnMap = new ColumnIndexMap();
			RegisterTableColumns(columnMap);
			context.Qr().Pi(true);
			context.Qr().Pk(columnMap);
			foreach(SchemaGroup group in schema.cvi) {
				foreach(SchemaTable table in group.B) {
					BatchChangeList row = new BatchChangeList();
					// The schema value comes from vJ over the connection's schema name and the
					// context's schemaname.
					row.Add(StringHelper2.vJ(connection.GetSchemaName(), context.QG("schemaname")));
					row.Add(connection.GetCatalogName());
					row.Add(table.D);
					row.Add(table.D);
					row.Add(baseUrl+table.D);
					row.Add(table.R ? "Singleton" : "EntitySet");
					row.Add(null);
					row.Add("TABLE");
					context.Qr().Pd(row);
					context.QX();
				}
			}
		}

		public static void RegisterTableColumns(ColumnIndexMap columnMap) {
			columnMap.t("BaseSchemaName".ToLower(), (object)0);
			columnMap.t("BaseCatalogName".ToLower(), (object)1);
			columnMap.t("TableName".ToLower(), (object)2);
			columnMap.t("TableType".ToLower(), (object)7);

			//constants.
			columnMap.t("other:TableRealName".ToLower(), (object)3);
			columnMap.t("other:TableHref".ToLower(), (object)4);
			columnMap.t("other:TableKind".ToLower(), (object)5);
			columnMap.t("other:ContentType".ToLower(), (object)6);
			columnMap.t("Description".ToLower(), (object)8);
		}

		/// <summary>
		/// Virtual, so a subclass can register a different map into ColumnMap before
		/// ProcessTableDefinition passes it to Pk.
		/// </summary>
		protected internal virtual void InitColumnMap() {
			RegisterTableColumns(ColumnMap);
		}

		public virtual void ProcessTableDefinition(BatchRequestItem parameters) {
			// needsColumnMap makes the registration happen once per instance, on the first
			// definition.
			if(needsColumnMap) {
				InitColumnMap();
				csa.Qr().Pi(true);
				csa.Qr().Pk(ColumnMap);
				needsColumnMap = false;
			}
			// ContentType is replaced only while it still passes lp, so once filled it is kept for
			// every later row; DataFormat must also pass lp or match AUTO.
			if(StringHelper2.lp(this.ContentType) && !StringHelper2.lp(parameters.QS("contenttype")) && (StringHelper2.lp(e.GetConnectionProperty("DataFormat")) || StringHelper2.vw(e.GetConnectionProperty("DataFormat"), "AUTO"))) {
				this.ContentType = parameters.QS("contenttype");
			}
			String kind = parameters.QS("kind");
			String name = parameters.QS("name");
			String title = parameters.QS("title");
			// A definition without a title uses its name as the title.
			if(StringHelper2.lp(title)) {
				title = name;
			}
			// Only the kinds EntitySet and Singleton produce a row, while every definition still
			// reaches the calls below.
			if(!KnownTables.Contains(title) && !StringHelper2.lp(kind) && (kind.Equals("EntitySet") || kind.Equals("Singleton"))) {
				BatchChangeList row = new BatchChangeList();
				// The row goes to Pd before it is filled, and QX follows once AddTableRow has
				// added all nine values.
				csa.Qr().Pd(row);
				if(row.Capacity < 9)
					row.Capacity = 9;
				AddTableRow(row, parameters, title, name);
				KnownTables.Add(name);
				csa.QX();
			}
			if(!StringHelper2.lp(parameters.QS("_odataserviceurl"))) {
				e.SetConnectionProperty("_odataserviceurl", parameters.QS("odata:_odataserviceurl"));
			}
			// Runs for every definition, whether or not a row was added.
			ODataSchemaBase.s(T, e, parameters);
		}

		/// <summary>
		/// Values must be added in RegisterTableColumns index order: schema, catalog, display name,
		/// real name, href, kind, ContentType, TABLE and Description.
		/// </summary>
		protected internal virtual void AddTableRow(BatchChangeList row, BatchRequestItem parameters, string title, string name) {
			row.Add(StringHelper2.vJ(e.GetSchemaName(), parameters.QS("schemaname")));
			row.Add(e.GetCatalogName());
			if(useSimpleNames) {
				row.Add(qI(StringHelper2.ml(title)));
			}
			else {
				row.Add(qI(title));
			}
			row.Add(name);
			String href = parameters.QS("href");
			if(StringHelper2.lp(href)) {
				// Without an href, the link is BaseUrl followed by lG applied to name.
				href = BaseUrl+StringHelper2.lG(name);
			}
			row.Add(href);
			row.Add(parameters.QS("kind"));
			row.Add(ContentType);
			row.Add("TABLE");
			row.Add(parameters.QS("Description"));
		}
		
		/// <summary>
		/// Receives the name after each row is added in ProcessTableDefinition.
		/// </summary>
		protected internal IValueList<string> KnownTables = new IValueList<string>();
		private bool useSimpleNames = false;
		private bool needsColumnMap = true;    // tells us when to build the out the metadata static fields.
		protected internal string ContentType = "";
		protected internal ColumnIndexMap ColumnMap = new ColumnIndexMap();
	} //'class TableSchemaLoader
} //'namespace App.Cryptography
