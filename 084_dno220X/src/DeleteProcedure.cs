/*
 * Carries out a DELETE statement against NetSuite. The operation used depends on whether the
 * statement has a SELECT source, on the Bnw.LV connection property, and on whether the table
 * carries list metadata. Record tables are deleted by sending baseRef elements in batches of 200.
 * List tables are deleted by reading the current rows, clearing the targeted list entries in
 * ClearRemovedValues, and writing the rows back. Rows returned through fG collect in csx, and
 * WriteResults reports them when there is no SELECT source.
 */
using System;
using EvdeFen.Sql;
using EvdeFen.Soap;

namespace dno220X {
	/// <summary>
	/// Deletes NetSuite data based on a delete statement.
	/// </summary>
	internal class DeleteProcedure : OperationBase, IProviderOperation, IRowReceiver {
		public String fI() {
			return "";
		}

		/// <summary>
		/// Kept so WriteResults can write to the request after ft has finished its calls.
		/// </summary>
		private qAx current;

		public void ft(qAx k) {
			this.current = k;
			this.j(k);

			if (this.cta.GetStatementType() != StatementType.DELETE)
				throw BnT.O("500", "Unsupported request: {0}.", this.cta.GetOriginal());

			bool hasSelect = this.cta.GetDelete().GetSelect() != null;

			IProviderOperation nxk = new BEi();
			bool internalIDInsert = false;
			// Bnw.LV is only read when the statement has a SELECT source, and BEA replaces BEi
			// only in that case.
			if (hasSelect && xG.AI(this.csz.GetConnectionProperty(Bnw.LV)) == false) {
				internalIDInsert = xG.Rt(this.csz.GetConnectionProperty(Bnw.LV), false);
			}
			if (internalIDInsert && hasSelect)
				nxk = new BEA();

			// Address is refused by name before any table lookup.
			if (xG.RA("Address", this.cta.GetStatement().GetTableName()))
				throw BnT.O("500", "Address is not available for insert/update/delete operations. Use the appropriate child tables such as Customer_addressbookList to insert/update/delete addressses.", this.cta.GetOriginal());

			TableInfo requestedTable = uA.e(k.DI("connection"), null, null, this.cta.GetDelete().GetTableName(), true, true);
			String tableName = requestedTable.GetTableName();
			if (requestedTable.GetIsHidden() == true)
				throw BnT.O("Delete", "The table {0} is currently marked as hidden. To display child tables, set the IncludeChildTables connection property to True.");

			fzv<int, int> columnMap = new fzv<int, int>();

			// For custom tables, other:internalid becomes the typeId of every CustomRecordRef sent
			// below.
			bool isCustomTable = xG.Rt(requestedTable.GetExtraInfo("other:iscustomtable"), false);
			String internalID = "";
			if (isCustomTable == true)
				internalID = xG.Ro(requestedTable.GetExtraInfo("other:internalid"), "");

			this.o.HD("query:table", tableName);

			//update the cache
			this.csx.Clear();
			qKl[] rows = new qKl[1];
			qKl getBuffer = this.csy.Da();
			xG.tl(this.csy.DP(), getBuffer, false);
			String selectTable = "";

			// With no SELECT source, a single row is built from the externalid, internalid, listid
			// and valueid criteria, and each value is copied only when the statement supplies it.
			if (hasSelect == false) {
				rows[0] = k.Da();
				String externalID = uA.jI(this.cta.GetDelete().GetCriteria(), "externalid");
				String requestedInternalID = uA.jI(this.cta.GetDelete().GetCriteria(), "internalid");
				String requestedListID = uA.jI(this.cta.GetDelete().GetCriteria(), "listid");
				String requestedValueID = uA.jI(this.cta.GetDelete().GetCriteria(), "valueid");
				if (xG.AI(externalID) == false)
					rows[0].HD("externalid", externalID);
				if (xG.AI(requestedInternalID) == false)
					rows[0].HD("internalid", requestedInternalID);
				if (xG.AI(requestedListID) == false)
					rows[0].HD("listid", requestedListID);
				if (xG.AI(requestedValueID) == false)
					rows[0].HD("valueid", requestedValueID);
			} else {
				selectTable = this.cta.GetDelete().GetSelect().GetTableName();
				// With a SELECT source, the rows come from this.q over the select's table and
				// columns, which also fills columnMap for the later X call.
				rows = this.q(this.cta.GetDelete().GetSelect().GetTable(), columnMap, false, this.cta.GetDelete().GetSelect().GetColumns(), this.cta.GetDelete().GetSelect().GetColumns());
			}

			String extraAttributes = xG.Ro(requestedTable.GetExtraInfo("other:namespaceuri"), "");
			String customListName = "";
			// A table with other:listname, or a custom table whose search name is GetList, is
			// deleted by rewriting its list, so the operation is replaced by one of the
			// update-list operations.
			if (xG.AI(requestedTable.GetExtraInfo("other:listname")) == false) {
				customListName = xG.Ro(requestedTable.GetExtraInfo("other:listname"), "");
				if (internalIDInsert)
					nxk = new UpdateListAsyncOperation();
				else
					nxk = new UpdateListOperation();
			} else if (isCustomTable && xG.Ro(requestedTable.GetExtraInfo("other:searchname"), "").Equals("GetList")) {
				customListName = "customValueList";
				if (internalIDInsert)
					nxk = new UpdateListAsyncOperation();
				else
					nxk = new UpdateListOperation();
			}

			// Only each row's internalid is used to build a reference; custom tables send
			// CustomRecordRef with the type ID, and other tables send RecordRef typed by the table
			// name.
			if (nxk is BEi) {
				qTd<String> nullValues = new qTd<String>();
				if (isCustomTable) {
					for (int i = 0; i < rows.Length; i++) {
						String rowInternalID = rows[i].sY("internalid");
						nullValues.Add("    <platformMsgs:baseRef internalId=\"" + rowInternalID + "\" typeId=\"" + internalID + "\" xsi:type=\"platformCore:CustomRecordRef\"/>");
					}
				}
				else {
					tableName = requestedTable.GetTableName();
					tableName = qGJ.x(tableName, 0, 1).ToLower() + qGJ.Ha(tableName, 1);
					for (int i = 0; i < rows.Length; i++) {
						String rowInternalID = rows[i].sY("internalid");
						nullValues.Add("    <platformMsgs:baseRef internalId=\"" + rowInternalID + "\" type=\"" + tableName + "\" xsi:type=\"platformCore:RecordRef\"/>");
					}
				}

				// After every 200th reference, S runs nxk and record is cleared with sX; the
				// remainder goes out after the loop. For example 450 references give sends at
				// i=199 and i=399 and a final one for the last 50, while 400 give exactly two
				// sends and 0 give none.
				for (int i = 0; i < nullValues.M(); i++) {
					this.o.Hs("record", nullValues.K(i));
					if (i % 200 == 199) {
						this.S(nxk, this.csy, this.o, this);
						this.o.sX("record");
					}
				}
				if (nullValues.M() > 0 && nullValues.M() % 200 != 0)
					this.S(nxk, this.csy, this.o, this);
			}
			else if (nxk is UpdateListOperation) {
				// Every column of the table is requested so that the full current rows can be
				// written back.
				qTd<EvdeFen.Sql.ColumnInfo> requestedColumns = new qTd<EvdeFen.Sql.ColumnInfo>();
				EvdeFen.Sql.ColumnInfo[] availableColumns = uA.F(k, tableName);
				foreach (EvdeFen.Sql.ColumnInfo column in availableColumns)
					requestedColumns.Add(column);

				String multipleListNamespaceName = tableName;
				// For list tables, the part of the table name before the first underscore names
				// the type model, for example Customer from Customer_addressbookList; custom
				// tables always use customList.
				if (xG.AI(customListName) == false) {
					this.o.HD("listnames", customListName);
					if (tableName.IndexOf('_') > -1)
						multipleListNamespaceName = tableName.Substring(0, tableName.IndexOf('_'));
				}

				TypeModel otherAPIOperation = null;
				if (isCustomTable)
					otherAPIOperation = this.n("customList");
				else
					otherAPIOperation = this.n(multipleListNamespaceName);

				qTd<qKl> rowsToUpdate = new qTd<qKl>();
				fzv<String, qKl> updatedRows = new fzv<String, qKl>();

				qTd<String> requestedAttributes = new qTd<String>();
				qTd<String> selectedAttributes = new qTd<String>();
				fzv<String, qTd<String>> valueListInternalIDListIDs = new fzv<String, qTd<String>>();
				// Builds the map of entries to remove. For custom tables, every valueid goes under
				// the single key customList. Otherwise listids are grouped by internalid, and each
				// distinct internalid is added once to selectedAttributes; rows (10,1), (10,2),
				// (11,1) give {10:[1,2], 11:[1]}.
				for (int i = 0; i < rows.Length; i++) {
					if (isCustomTable) {
						qTd<String> theseListIDs = null;
						if (i == 0) {
							theseListIDs = new qTd<String>();
							valueListInternalIDListIDs.d("customList", theseListIDs);
						} else
							theseListIDs = valueListInternalIDListIDs.p("customList");
						theseListIDs.Add(rows[i].sY("valueid"));
					} else {
						if (valueListInternalIDListIDs.ContainsKey(rows[i].sY("internalid")) == false) {
							selectedAttributes.Add(rows[i].sY("internalid"));
							qTd<String> theseListIDs = new qTd<String>();
							theseListIDs.Add(rows[i].sY("listid"));
							valueListInternalIDListIDs.d(rows[i].sY("internalid"), theseListIDs);
						}
						else {
							qTd<String> theseListIDs = valueListInternalIDListIDs.p(rows[i].sY("internalid"));
							theseListIDs.Add(rows[i].sY("listid"));
						}
					}
				}

				updatedRows = this.c(requestedColumns, otherAPIOperation, requestedTable, selectedAttributes, requestedAttributes, this, customListName, isCustomTable);
				// ClearRemovedValues looks up every key of the map in updatedRows, so each key
				// must come back from this.c.
				this.ClearRemovedValues(updatedRows, valueListInternalIDListIDs, requestedAttributes, isCustomTable);
				if (updatedRows.e() > 0)
					rowsToUpdate = this.aj(updatedRows);
				// customValueList is not passed on as a list name.
				String requestedListName = !customListName.Equals("customValueList") ? customListName : "";
				this.X(requestedColumns, otherAPIOperation, rowsToUpdate, extraAttributes, isCustomTable ? xG.Ro(requestedTable.GetExtraInfo("other:internalid"), "") : "", requestedListName, nxk, requestedTable.GetTableName(), this, xG.AI(customListName), selectTable, columnMap, internalIDInsert, hasSelect, rows.Length);
			}

			if (hasSelect == false)
				this.WriteResults();
		}

		/// <summary>
		/// For each key of idMap, the matching current row is given that key as its internalid, and
		/// the requested entries are removed from it or set to null before the rows are written
		/// back.
		/// </summary>
		private void ClearRemovedValues(fzv<String, qKl> rowsByID, fzv<String, qTd<String>> idMap, qTd<String> attributes, bool isCustomTable) {
			for (qTC tc = idMap.K(); tc.sG();) {
				String rowInternalID = (String)tc.sN();
				qTd<String> ids = idMap.p(rowInternalID);
				qKl row = rowsByID.p(rowInternalID);
				row.HD("internalid", rowInternalID);
				for (int i = 0; i < ids.M(); i++) {
					String id = ids.K(i);
					if (isCustomTable == true) {
						// Custom tables match only the first valueid equal to the requested ID;
						// the entry at that index is removed from valueid, value, isinactive and
						// abbreviation when row.st() is true, and otherwise set to null in each
						// list that is long enough.
						for (int j = 0; j < row.sf("valueid"); j++) {
							if (id.Equals(row.HR("valueid", j))) {
								if (row.st() == true) {
									this.RemoveValue(row, "valueid", j);
									this.RemoveValue(row, "value", j);
									this.RemoveValue(row, "isinactive", j);
									this.RemoveValue(row, "abbreviation", j);
								}
								else {
									row.YD("valueid", null, j);
									if (row.sf("value") > j)
										row.YD("value", null, j);
									if (row.sf("isInactive") > j)
										row.YD("isInactive", null, j);
									if (row.sf("abbreviation") > j)
										row.YD("abbreviation", null, j);
								}
								break;
							}
						}
					}
					else {
						String[] foundColumns = row.sJ();
						// Other tables use the number xG.AS returns for the listid as a 1-based
						// position: listid 3 nulls index 2 in every column whose lowercased name
						// is in attributes.
						int length = xG.AS(id);
						for (int j = 0; j < foundColumns.Length; j++)
							if (attributes.Contains(foundColumns[j].ToLower()))
								row.YD(foundColumns[j], null, length - 1);
					}
				}
			}
		}

		/// <summary>
		/// Looks the attribute up in the row's column set and takes its stored value; a qTM list
		/// loses the item at index, and any other value instead sets valueid to null, whichever
		/// attribute was asked for.
		/// </summary>
		private void RemoveValue(qKl row, String attribute, int index) {
			qGf columns = (qGf)row.sc();
			qTM values = (qTM)row.sY();
			int position = (int)columns.e(attribute);
			Object value = values.b(position);
			if (value is qTM)
				((qTM)value).RemoveAt(index);
			else {
				row.HD("valueid", null);
			}
		}

		private void WriteResults() {
			this.current.XG("@affectedrows", "" + this.csx.M());
			this.current.Du();
			for (int i = 0; i < this.csx.M(); i++) {
				qKl row = this.csx.K(i);
				this.current.DB().sV(true);
				if (i == 0)
					this.current.DB().sE(row.sc());
				this.current.DB().sk(row.sY());
				if (xG.AI(row.sY("baseref_internalid")) == false)
					this.current.XG("internalid", row.sY("baseref_internalid"));
				this.current.Du();
			}

		}

        public void fG(qKl k) {
			this.csx.Add(k);
		}
	}
}
