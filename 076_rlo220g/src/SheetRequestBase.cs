using System;
using EvdeFen.Sql;

namespace rlo220g
{
	/// <summary>
	/// Request-side state for one sheet statement: sheet range, paging, header handling and the key
	/// column used to locate rows.
	/// </summary>
	internal class SheetRequestBase : OperationBase
	{
		public bool cun = false;
		public bool cum = false;
		public int X = 1000;
		public A1Range cuk = null;
		public string cul;
		public string y = "";
		public string cup = "";

		/// <summary>
		/// Error paths read from JSON responses; a code of 429 is treated as a rate-limit signal
		/// when passed to the shared error setup in Vi.
		/// </summary>
		public static string[] r = new string[]{"/json/error/message", "/json/error/status"};
		public static string[] G = new string[]{"/json/error/code"};
		public static string[] j = new string[]{"/json/error/code"};
		public static string[] D = new string[]{"429"};
		public int cuo;
		public EvdeFen.Sql.TableInfo V;
		public int cuq;
		public int cus;
		public string b;


		// Returns the filter Builder for Google Sheets
		protected internal static SheetValuesReader I(PZl<string, string> intToExtNames, string ID)
		{

			// Column-name filters are added first, then the ID filter and the final filter, so ID
			// handling sees names already mapped.
			SheetValuesReader filterBuilder = new SheetValuesReader();
			N(intToExtNames, filterBuilder, ID);
			filterBuilder.C(new RowIdStep(ID)); // ID filter auto-added
			filterBuilder.C(new InternalEntriesStep());
			return filterBuilder;
		}

		protected internal static void N(PZl<string, string> intToExtNames, SheetValuesReader filterBuilder, string ID)
		{
			// A null map is replaced with an empty one so the filter factories always receive a
			// usable map.
			if (intToExtNames == null) {
				intToExtNames = new PZl<string, string>();
			}

			filterBuilder.C(CellNamingSteps.v(intToExtNames));
			filterBuilder.C(new SheetEmptyRowStep());
			filterBuilder.C(CellNamingSteps.P(intToExtNames));
			filterBuilder.C(CellNamingSteps.C(intToExtNames, ID));
		}

		public static string v(jcx c) {
			// Read query options come straight from connection properties; an empty API key adds
			// no key parameter.
			string query = "valueRenderOption=" +
				c.yG("ValueRenderOption") +
				"&dateTimeRenderOption=" +
				c.yG("DateTimeRenderOption") +
				"&majorDimension=" +
				c.yG("Orientation") +
				"&prettyPrint=false" +
				GetApiKeyParameter(c);
			return query;
		}

		public static string Q(jcx pm) {
			// IncludeValuesInResponse defaults to True when the property is unset.
			string query = "valueInputOption=" +
				pm.yG("ValueInputOption") +
				"&responseValueRenderOption=" + pm.yG("ValueRenderOption") +
				"&responseDateTimeRenderOption=" + pm.yG("DateTimeRenderOption") +
				"&includeValuesInResponse=" + xa.wO(pm.yG("IncludeValuesInResponse"), "True") + GetApiKeyParameter(pm);
			return query;
		}

        private static string GetApiKeyParameter(jcx pm)
        {

            string query = xa.hw(pm.yG("APIKey")) ? "" : ("&key=" + pm.yG("APIKey"));

            return query;
        }


		public static void g(ObjectMap props, jcx nh)
		{

			// Clears the target before copying, so properties absent from props do not survive.
			nh.yz((string) null);

			KeyWalker m = xa.rZ(props);
			for(; m.tV(); )
			{

				string prop = (string) m.tt();
				nh.qK(prop, (string) props.E(prop));
			}
		}

		protected internal static void v(jcx json, RowList<jcx> list)
		{

			json.qK("ErrorMessage", json.yG("message"));
			// Success is True only when the response carries no message.
			json.qK("Success", json.yM("message")==0?"True":"False");

			list.Add(json);
		}

		// implement the Connection
		public override void Vi(jlb a)
		{
			base.Vi(a);

			y = base.g.GetConnectionProperty("APIKey");
			// The key column name is lower-cased so lookups against lower-cased filter keys match.
			cup = xa.wO(base.g.GetConnectionProperty("primaryKeyIdentifier"), "id").ToLower();
			((SheetStatementProcessor) this.c).C(cup);
			base.N.qK("usetransformsink", "true");

			// Must run after base setup and before error configuration, because it reads base.N
			// and base.m.
			Transform();

			xa.T(base.N, r, G, j, D, "EQUALS", (string[]) null, (string[]) null, "json");
		}

		public override void Vy() {

		}

		public string F() {

			string speId = V.GetExtraInfo("other:SpreadsheetID");
			return speId;
		}

		public string v() {

			string shId = V.GetExtraInfo("other:sheetID");
			return shId;
		}

		public string Q() {

			string shName = V.GetExtraInfo("other:SheetName");
			// The name goes between quotes in A1 notation, so a quote in it is doubled ('Bob''s'!A1).
			return shName == null ? null : shName.Replace("'", "''");
		}

		public A1Range d() {

			A1Range @out = cuk;
			return @out;
		}

		public int Y() {

			try {
				return xa.wp(V.GetExtraInfo("other:columnCount"));
			} catch (Exception) {}

			return -1;
		}

		public int W() {

			try {
				return xa.wp(V.GetExtraInfo("other:rowCount"));
			} catch (Exception) {}

			return -1;
		}

		private void Transform()
		{
			bool isStoredProcedure = false;

			// showEmptyRows decides whether SELECT offset and limit are turned into an explicit
			// row range.
			cun = xa.wF(base.N.yG("showEmptyRows"), false);
			cum = xa.wF(base.N.yG("header"), true);
			X = xa.wS(base.g.GetConnectionProperty("PageSize"), 1000);

			if(base.m != null)
			{
				isStoredProcedure = base.m.IsStoredProcedure();
			}

			if(base.m != null && isStoredProcedure == false)
			{
				base.k = StatementHelper.m(base.F, (base.m).GetStatement().GetTableName());

				// set the column count
				base.N.qK("transform:colcount", "" + base.k.H());

				TransformAddColumnNodes();
			}

			// Only real sheet tables get range and schema work; empty names, stored procedures and
			// the sheets, folders and spreadsheets listings skip it.
			if(!(xa.hw(t) || isStoredProcedure || xa.wp(t, "sheets") || xa.wp(t, "folders") || xa.wp(t, "spreadsheets")))
			{
				PopulateSpreadsheetInfo(t);

				V = StatementHelper.T(base.F, cul, true);
				FillRangeInfo(V);

				if(xa.wF(base.F.ya("insertEmptyToDeleteAll"), false))
				{
					// Overrides any range set above, so the fixed A1:50 range wins when
					// insertEmptyToDeleteAll is set.
					cuk = new A1Range("A1:50");
				}

				if(!base.k.S())
				{
					// Header index of the key column, 0 when it has no such extra info.
					cuo = xa.wS(StatementHelper.I(cup, base.k).GetExtraInfo("other:headerindex"), 0);
				}
			}
		}

		// parse shID and range(if exists) out of tableName.
		void PopulateSpreadsheetInfo(string resource)
		{
			cul = resource;

			// A table name of the form "sheet#A1:C10" carries an explicit range after the last
			// '#'; the part before it is the sheet.
			if(resource.Contains("#"))
			{

				string strRange = TextHelper.W(cul, cul.LastIndexOf("#") + 1);

				cuk = new A1Range(strRange);
                cul = TextHelper.o(cul, 0, cul.LastIndexOf("#"));

				if (base.m != null && base.m.GetStatementType() == EvdeFen.Sql.StatementType.DELETE)
				{
					// An explicit range cannot be combined with DELETE.
					throw ErrorBuilder.k("500", "[{0}] statement with range is not supported", new object[]{"DELETE"}); 
				}
			}
			else
			{
				int start = 0;
				int limit = 0;

				bool useHeader = xa.wF(base.N.yG("Header"), true);

				// get the start and limit so I can construct the range if provided. Honor use header after calculating the start/limit
				if (base.m != null && base.m.GetStatementType() == EvdeFen.Sql.StatementType.SELECT)
				{
					// The range starts at 0 and is open-ended (-1), also with showEmptyRows: offset and
					// limit are applied to the rows after the WHERE and ORDER BY.
					start = 0;
					limit = -1;

					if(!cun && useHeader)
					{
						// With limit -1 and a header this gives -2 here and -1 after the header
						// increment below, keeping the range open.
						limit --;
					}
					
				} else {
					// Statements other than SELECT scan RowScanDepth rows, 100 by default.
					limit = xa.wS(base.N.yG("RowScanDepth"), 100);
				}

				// scanning for data begins at 2. this will ensure a start at the proper index
				if(useHeader)
				{
					// One extra row for the header, e.g. LIMIT 10 with showEmptyRows reads 11
					// rows.
					limit ++;
				}

                                           
				try
				{
					// When rows are supplied for this resource the range covers exactly that many.
					if(base.g.pu().j(resource))
					{
						limit = (base.g.pu().F(resource)).Length;
					}

				} catch (Exception) {}	

				// set the range
				cuk = new A1Range(SheetRanges.Y(base.N.yG("Orientation"), start, limit));
			}

		}


		public override void VD()
		{
			base.d = new SheetValuesReader();
			this.c = new SheetStatementProcessor();
			cuj = new YPO();

			// setup the filter builder
			N(null, (SheetValuesReader) base.d, t);
		}

		// create the API URI
		public string B()
		{
			return "https://sheets.googleapis.com/v4/spreadsheets/" + F() + "/values/" + m();
		}

		// The range should be in A1 notation with the sheet name (e.g. an explicit range), or omitted if a multi-range method is used.
		public string m()
		{
			// Sheet name is quoted so names with spaces or punctuation form a valid A1 reference,
			// e.g. 'My Sheet'!A1:C10.
			string @out = "'" + xa.hh(Q()) + "'!" + xa.hh(d().H());
			return @out;
		}

		public int H(string reference)
		{
			ColumnInfo column = base.k.d(reference);

			// Stored ordinals are 1-based; the fallback uses GetOrdinal()+1 so the result is
			// always 0-based.
			int ordinal = xa.wS(column.GetExtraInfo("other:ordinal"), (column.GetOrdinal()+1))-1;

			// With no ordinal, COLUMNS orientation reads the number after the first character;
			// otherwise the column letters are converted.
			if (ordinal == -1)
				if (xa.wp(base.N.yG("orientation"), "COLUMNS"))
					ordinal = xa.wS(TextHelper.W(reference, 1),-1);
				else
					ordinal = A1Range.P(reference);

			if (ordinal == -1)
				throw ErrorBuilder.k("500", ErrorBuilder.I("Cannot find the ordinal for the specified column.", new object[0]), new object[0]);

			return ordinal;
		}

		// grow the sheet when the written cell lies outside of its current size
		protected internal void o(int index, string columnName)
		{
			string orientation = base.N.yG("Orientation");

			if (xa.wF(base.N.yG("AutoAdjustRange"), false))
			{
				int ordinal = H(columnName);

				// Under ROWS the ordinal is checked against cuq and the index against cus; under
				// COLUMNS the roles swap.
				bool fits = (!xa.wp(orientation, "ROWS") || ordinal + 1 <= cuq && index <= cus)
					&& (!xa.wp(orientation, "COLUMNS") || ordinal + 1 <= cus && index <= cuq);

				if (!fits)
				{
					// Grows to the larger of the current size and the needed position, never
					// shrinking the sheet.
					bool columns = xa.wp(orientation, "COLUMNS");
					int first = columns ? System.Math.Max(index, cuq) : System.Math.Max(ordinal + 1, cuq);
					int second = columns ? System.Math.Max(ordinal + 1, cus) : System.Math.Max(index, cus);
					SheetResizer.T(base.F, base.N, F(), v(), "" + first, "" + second);
				}
			}
		}

		// build the search query for spreadsheets or folders with the given names
		public string l(PIQ<string> names, string query, bool folders)
		{
			// The query is always non-empty after this, so " AND (" is always appended before the
			// names.
			query += folders ? "mimeType='application/vnd.google-apps.folder'" : "mimeType='application/vnd.google-apps.spreadsheet'";

			if (!xa.hw(query))
			{
				query += " AND (";
			}

			// With no names the opening parenthesis is never closed.
			for (int i = 0; i < names.qK(); i++)
			{
				string name = EscapeQueryValue(names.nV(i));

				if (i == names.qK() - 1)
				{
					query = query + "name='" + name + "')";
				}
				else
				{
					query = query + "name='" + name + "' OR ";
				}
			}

			return query;
		}

		private static string EscapeQueryValue(string value)
		{
			if (value == null)
			{
				return value;
			}

			// Backslashes are escaped before quotes so the quote escapes are not doubled.
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}

		public bool R()
		{
			return base.g.wf("IncludeValuesInResponse", true);
		}

		// process the FILTERS
		private void ProcessFilters()
		{
			EvdeFen.Sql.SqlParser _sqlParser = (base.m);
			PZl<string, ColumnCriterion> nameRange = null;
			
			// Rows supplied for the resource take precedence over statement filters; every value
			// becomes an equality filter.
			if (base.g.pu().j(t))
			{
				nameRange = new PZl<string, ColumnCriterion>();

				foreach(jcx con in base.g.pu().F(t))
				{
					foreach(string filter in con.yz())
					{
						nameRange.j(filter.ToLower(), new ColumnCriterion(filter, con.yG(filter), EvdeFen.Sql.ComparisonType.EQUAL, base.k.d(filter)));
					}
				}
			} 
			else if (_sqlParser != null && (base.m).GetStatementType() != EvdeFen.Sql.StatementType.SELECT)
			{
				nameRange = this.c.g();
			}

			// process the nameRange string and convert it into a valid range
			if (nameRange != null)
			{
				// minRow and maxRow stay at their sentinels if only Id keys are present.
				int minRow = int.MaxValue; 
				int maxRow = -1;

				KeyWalker keys = nameRange.v();
				while(keys.tV())
				{
					string range = (string) keys.tt();

					// skip the Id, it represents the rowid filter
					if (!xa.wp("Id", range))
					{

						int row = H(range);
						if (row > maxRow) { maxRow = row; }
						if (row < minRow) { minRow = row; } 
					}

				}

				// A narrowed range is built only when the key column is among the filters.
				if(nameRange.ContainsKey(cup) == true && maxRow != -1)
				{
					string column = nameRange.S(cup).m();

					// the Id filter was provided. construct the range from the column name and the min/max rows. the min/max rows are 0 based 
					cuk = new A1Range(SheetRanges.Y(minRow-1) + column + ":" + SheetRanges.Y(maxRow-1) + column);
				}

			}


		}

		private void TransformAddColumnNodes()
		{
			foreach(EvdeFen.Sql.SqlColumn column in (base.m).GetStatement().GetColumns())
			{
				string colName = column.GetColumnName();

				// Unknown columns are an error when a header row names the columns; without one
				// they are taken as column letters. A function (COUNT) is applied to the rows.
				if (base.k.I(colName, colName) == false && !(column is EvdeFen.Sql.SqlWildcardColumn) && !(column is EvdeFen.Sql.SqlFormulaColumn))
				{
					if (xa.wF(base.N.yG("Header"), true) == true)
					{
						throw StatementErrors.Y("400", "The column [{0}] does not exist", new object[]{colName});
					}

					// add the column to the schema
					ObjectMap m = new ObjectMap();

					// the ordinal of this column is its position in the spreadsheet, not its position in the new base.k
					m.U("ordinal", "" + (A1Range.P(colName)+1));

					// added nodes
					base.k.T(new EvdeFen.Sql.ColumnInfo(new EvdeFen.Sql.ColumnInfo(colName, 16, 255), m));
				}
			}

			// we need to pass the query to the pm. the application doesnt automatically pass non grid usable data down
			this.c.uJ((base.m).GetStatement());

			this.c.ui((base.m).GetStatementType());

			this.c.ut(base.k);

			// Statements driven by a nested SELECT are not parsed here; their rows come from that
			// SELECT.
			bool updateFromSelect = base.m.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE && base.m.GetUpdate().GetSelect() != null;
			bool deleteFromSelect = base.m.GetStatementType() == EvdeFen.Sql.StatementType.DELETE && base.m.GetDelete().GetSelect() != null;
			bool insertFromSelect = base.m.GetStatementType() == EvdeFen.Sql.StatementType.INSERT && base.m.GetInsert().GetSelect() != null;

			if (!(updateFromSelect || deleteFromSelect || insertFromSelect))
			{
				this.c.F();
			}
		}


		private void FillRangeInfo(TableInfo schema)
		{
			// A user-defined table with a stored range uses that range before filters may narrow
			// it.
			if(xa.wF(schema.GetExtraInfo("other:IsUserDefine"), false) && !xa.hw(schema.GetExtraInfo("other:Range"))) {
				this.cuk = new A1Range(schema.GetExtraInfo("other:Range"));
			}

			try {
				ProcessFilters();
			} catch (System.Exception e) {
				// Filter failures are rewrapped so callers see the driver's exception type.
				throw new xm(e);
			}
		}



	}
}
