/*
 * Runs a SELECT over a transaction search and writes its rows to the request. ft either starts a
 * new search built from the statement's criteria or resumes a paged one from a rows@next token,
 * and in both cases rows arrive through fG into csx. ft also sets tableName, countMode,
 * dateColumns and columnMappings, which WriteRow and WriteMappedColumns read, so ft must run
 * first.
 */
using System;




using EvdeFen.Sql;


namespace dno220X {
	internal class GetTransactionsProcedure: OperationBase, IProviderOperation, IRowReceiver {

		

		public string fI() {

			string k = "";

			return k;

		}

		

		public void ft(qAx request) {

			j(request);

			string searchXml = "";

			version = OperationBase.aR(csz);

			BBu builder = new BBu();

			builder.d(csz);

			if (cta.GetStatementType() != StatementType.SELECT) {

				throw BnT.O("500", "Unsupported request: {0}.", cta.GetOriginal());

			}

			builder.A(cta.GetSelect().GetTable().GetAlias(), uA.e((EvdeFen.Sql.IDataConnection)request.DI("connection"), (string)null, (string)null, cta.GetStatement().GetTableName(), true, true));

			builder.W(cta.GetSelect().GetTable().GetAlias(), uA.v(request, cta.GetSelect().GetTableName()));

			tableName = cta.GetStatement().GetTableName();

			bool listAndRetrieve = false;

			// The ListAndRetrieve search mode sets bodyfieldsonly to false, but only for a new
			// search that is not count-only.
			if (!xG.AI(csz.GetConnectionProperty(Bnw.L))) {

				string searchMode = csz.GetConnectionProperty(Bnw.L);

				if (qGJ.Hu(searchMode, "ListAndRetrieve")) {

					listAndRetrieve = true;

				}

			}

			fzv<string, EvdeFen.Sql.ColumnInfo> mappings = new fzv<string, EvdeFen.Sql.ColumnInfo>();

			o.HD("connectionobject", csz.dd());

			o.HD("query:table", tableName);

			EvdeFen.Sql.ColumnInfo[] columns = uA.F(request, tableName);

			MapColumns(columns, mappings);

			// Stored per table so WriteMappedColumns can look the mappings up again by tableName.
			columnMappings.d(tableName, mappings);

			o.HD("limit", "" + cta.GetSelect().GetLimit());

			if (!xG.AI(csz.GetConnectionProperty(Bnw.B))) {

				o.HD("pagesize", csz.GetConnectionProperty(Bnw.B));

			}

			else {

				o.HD("pagesize", "" + 100);

			}

			// We don't need complete row data for count only requests

			countMode = builder.h();

			// Count-only requests read just the first row's totalrecords below, so a page of 10
			// rows is enough.
			if (countMode.Equals("CountOnly")) {

				o.HD("pagesize", "10");

			}

			// A continuation token has the form searchId|pageIndex, as written by WriteRow; for
			// example abc|2 resumes search abc at page index 2. It must contain a pipe, since
			// parts[1] is read.
			if (!xG.AI(request.Do("rows@next"))) {

				string nextPage = request.Do("rows@next");

				string[] parts = xG.XP(nextPage, '|');

				string searchId = parts[0];

				string pageIndex = parts[1];

				this.ReadNextPage(searchId, pageIndex);

			} else {

				// We don't need complete row data for count only requests

				if (listAndRetrieve && !countMode.Equals("CountOnly")) {

					o.HD("bodyfieldsonly", "false");

				}

				IProviderOperation search = new SearchOperation();

				string namespaceUri = String.Format("urn:sales_{0}.transactions.webservices.netsuite.com", version);

				string criteria = "";

				string searchName = request.Do("SearchName");

				if (!xG.AI(searchName)) {

					builder.W(searchName);

				}

				builder.g(cta.GetSelect());

				criteria = builder.Q();

				dateColumns = this.GetDateColumns(columns);

				string savedSearch = "";

				if (!xG.AI(request.Do("savedsearchid"))) {

					savedSearch = " platformSearch:savedSearchId=\"" + xG.ub(request.Do("savedsearchid")) + "\"";

				}

				// Placeholders: {0} version, {1} transaction namespace, {2} search name as the
				// record type, {3} optional savedSearchId attribute, {4} criteria XML, {5} always
				// empty.
				searchXml = "<search xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n  <searchRecord xmlns:platformSearch=\"{1}\" xsi:type=\"platformSearch:{2}\"{3}>\r\n{4}{5}  </searchRecord>\r\n</search>";

				searchXml = String.Format(searchXml, version, namespaceUri, xG.ub(searchName), savedSearch, criteria, "");

				o.HD("query", searchXml);

				csx.Clear();

				S(search, request, o, this);

			}

			// In count-only mode one row is written holding the first row's totalrecords, or 0
			// when the search returned nothing.
			if (countMode.Equals("CountOnly")) {

				if (csx.M() > 0) {

					qKl row = csx.K(0);

					request.XG("count", row.sY("totalrecords"));

				}

				else {

					request.XG("count", "0");

				}

				request.Du();

			}

			else {

				WriteRows();

			}

		}

		

		private void ReadNextPage(string searchId, string pageIndex) {

			o.HD("searchid", searchId);

			o.HD("pageindex", pageIndex);

			csx.Clear();

			S(new SearchMoreWithIdOperation(), csy, o, this);

		}

		

		/// <summary>
		/// Each collected row becomes one output row; index 0 makes WriteMappedColumns read value
		/// position 1 of each mapped field.
		/// </summary>
		private void WriteRows() {

			for (int i = 0; i < csx.M(); i++) {

				WriteRow(csx.K(i), 0);

				csy.Du();

			}

		}

		

		private void WriteRow(qKl row, int index) {

			string[] names = row.sL("*");

			for (int i = 0; i < names.Length; i++) {

				string name = names[i];

				// Only single-valued fields are copied, with every _searchvalue removed from the
				// name, so entity_searchvalue_internalid becomes entity_internalid.
				if (row.sf(name) == 1) {

					String value = row.sY(name);

					string columnName = name;

					if (columnName.Contains("_searchvalue")) {

						columnName = columnName.Replace("_searchvalue", "");

					}

					csy.XG(columnName, value);

				}

			}

			names = row.sL("searchRow_*");

			for (int i = 0; i < names.Length; i++) {

				string name = names[i];

				string columnName = qGJ.Ha(name, 10);

				String value = row.sY(name);

				// A type value with a colon is rebuilt as an underscore, the character after the
				// colon passed through xG.Ag, then the rest; _customTransaction and _journalEntry
				// are then shortened to _custom and _journal.
				if (columnName.Equals("type") && value.IndexOf(':') > -1) {

					int colon = value.IndexOf(':');

					value = "_" + xG.Ag(qGJ.x(value, colon + 1, colon + 2)) + qGJ.Ha(value, value.IndexOf(':') + 2);

					if (value.Equals("_customTransaction")) {

						value = "_custom";

					}

					else if (value.Equals("_journalEntry")) {

						value = "_journal";

					}

				}

				csy.XG(columnName, value);

			}

			if (!xG.AI(row.sY("internalid_searchvalue_internalid"))) {

				csy.XG("internalid", row.sY("internalid_searchvalue_internalid"));

			}

			if (!xG.AI(row.sY("externalid_searchvalue_internalid"))) {

				csy.XG("externalid", row.sY("externalid_searchvalue_internalid"));

			}

			// Mapped values are written before date handling so date columns from either source
			// get shortened below; empty values are left as they are.
			this.WriteMappedColumns(row, tableName, index);

			qGB<EvdeFen.Sql.ColumnInfo> dates = dateColumns.j();

			try {

				while (dates.MoveNext()) {

					EvdeFen.Sql.ColumnInfo column = dates.Current;

					String value = csy.DB().sY(column.GetColumnName());

					if (!xG.AI(value)) {

						// Format DateTime fields for NetSuite

						csy.XG(column.GetColumnName(), qGJ.x(value, 0, 10));

					}

				}

			} finally {

				if (dates != null) {

					((System.IDisposable)dates).Dispose();

				}

			}

			// InlineCount repeats the search's total on every row; in CountOnly mode WriteRow is
			// not reached.
			if (countMode.Equals("InlineCount")) {

				csy.XG("count", row.sY("totalrecords"));

			}

			if (!xG.AI(row.sY("searchid")) && !xG.AI(row.sY("pageindex"))) {

				csy.XG("rows@next", row.sY("searchid") + "|" + row.sY("pageindex"));

			}

		}

		

		private void WriteMappedColumns(qKl row, string table, int index) {

			fzv<string, EvdeFen.Sql.ColumnInfo> mappings = columnMappings.p(table);

			qTC keys = mappings.K();

			while (keys.sG()) {

				string key = (string)keys.sN();

				EvdeFen.Sql.ColumnInfo column = mappings.p(key);

				// A mapped field needs at least index + 1 values; data type 5 values are shortened
				// the same way as date columns in WriteRow.
				if (row.sf(key) >= index + 1) {

					string value = row.HR(key, index + 1);

					if (column.GetDataType() == 5 && !xG.AI(value)) {

						value = qGJ.x(value, 0, 10);

					}

					csy.XG(column.GetColumnName(), value);

				}

			}

		}

		

		/// <summary>
		/// Builds the lookup from response field names to columns. The internal name is lowered,
		/// with commas and dots made underscores, and used when non-empty and different from the
		/// lowered column name; otherwise a search column yields searchColumn_searchvalue plus an
		/// internalid suffix or none. For example, entity.internalid on Entity_InternalId with
		/// search column entity maps entity_searchvalue_internalid.
		/// </summary>
		private void MapColumns(EvdeFen.Sql.ColumnInfo[] columns, fzv<string, EvdeFen.Sql.ColumnInfo> mappings) {

			for (int i = 0; i < columns.Length; i++) {

				EvdeFen.Sql.ColumnInfo column = columns[i];

				string internalName = xG.Ro(column.GetExtraInfo("other:internalcolumnname"), "");

				if (internalName == null) {

					internalName = "";

				}

				internalName = internalName.ToLower();

				string searchColumn = xG.Ro(column.GetExtraInfo("other:searchcolumn"), "");

				internalName = internalName.Replace(',', '_');

				internalName = internalName.Replace('.', '_');

				string baseName = internalName;

				string suffix = "";

				if (internalName.IndexOf('_') > 0 && internalName.IndexOf('_') < internalName.Length - 1) {

					suffix = qGJ.Ha(internalName, internalName.IndexOf('_') + 1);

				}

				if (!internalName.Equals("") && !internalName.Equals(column.GetColumnName().ToLower())) {

					mappings.d(internalName, column);

				}

				else if (!xG.AI(searchColumn) && !qGJ.Hu(baseName, searchColumn) && (qGJ.Hu(suffix, "internalid") || suffix.Equals(""))) {

					mappings.d(searchColumn + "_searchvalue" + (suffix.Equals("") ? "" : "_" + suffix), column);

				}

			}

		}

		

		/// <summary>
		/// Collects the columns with data type code 5, which WriteRow shortens after each row is
		/// written.
		/// </summary>
		private fiB<EvdeFen.Sql.ColumnInfo> GetDateColumns(EvdeFen.Sql.ColumnInfo[] columns) {

			fiB<EvdeFen.Sql.ColumnInfo> dates = new fiB<EvdeFen.Sql.ColumnInfo>();

			foreach (EvdeFen.Sql.ColumnInfo column in columns) {

				if (column.GetDataType() == 5) {

					dates.Add(column);

				}

			}

			fiB<EvdeFen.Sql.ColumnInfo> result = dates;

			return result;

		}

		

		public void fG(qKl k) {

			csx.Add(k);

		}

		

		/// <summary>
		/// Table name to a map from response field key to column, filled by ft and read by
		/// WriteMappedColumns.
		/// </summary>
		private fzv<string, fzv<string, EvdeFen.Sql.ColumnInfo>> columnMappings = new fzv<string, fzv<string, EvdeFen.Sql.ColumnInfo>>();

		private fiB<EvdeFen.Sql.ColumnInfo> dateColumns = new fiB<EvdeFen.Sql.ColumnInfo>();

		private string tableName = "";

		private string version = "";

		private string countMode = "";

	}

}
