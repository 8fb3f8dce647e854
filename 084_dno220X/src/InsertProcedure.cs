/*
 * Carries out INSERT and UPSERT on a record table and reports the service's results on the
 * request. ft chooses an add operation, or an async one in batch mode, and reads rows from the
 * statement values or from an INSERT/UPSERT with SELECT. For list-backed tables it groups rows by
 * internalid or by externalid/tranid, merges each group into one record through AddToGroup and
 * MergeGroups, and sends those as updates or inserts. Results arrive through fG into csx and
 * WriteResults writes them to the request saved in query, so ft sets query first.
 */
using System;




using EvdeFen.Sql;


namespace dno220X {
	internal class InsertProcedure: OperationBase, IProviderOperation, IRowReceiver {

		

		private qAx query;

		public string fI() {

			string k = "";

			return k;

		}

		

		public void ft(qAx request) {

			query = request;

			j(request);

			IProviderOperation addOperation = null;

			IProviderOperation updateOperation = null;

			// UseUpserts turns a plain INSERT into an upsert; any other statement type throws.
			bool useUpserts = csz.tI("UseUpserts", false);

			if (cta.GetStatementType() == StatementType.INSERT && !useUpserts) {

				addOperation = new BEq();

			}

			else if (cta.GetStatementType() == StatementType.UPSERT || (cta.GetStatementType() == StatementType.INSERT && useUpserts)) {

				addOperation = new UpsertListOperation();

			}

			else {

				throw BnT.O("500", "Unsupported request: {0}.", cta.GetOriginal());

			}

			string listName = "";

			if (xG.RA("Address", cta.GetStatement().GetTableName())) {

				throw BnT.O("500", "Address is not available for insert/update/delete operations. Use the appropriate child tables such as Customer_addressbookList to insert/update/delete addressses.", cta.GetOriginal());

			}

			EvdeFen.Sql.TableInfo table = uA.e((EvdeFen.Sql.IDataConnection)request.DI("connection"), (string)null, (string)null, cta.GetStatement().GetTableName(), true, true);

			if (table.GetIsHidden()) {

				throw BnT.O("Insert", "The table {0} is currently marked as hidden. To display child tables, set the IncludeChildTables connection property to True.", table.GetTableName());

			}

			fzv<int, int> rowMap = new fzv<int, int>();

			bool isCustomTable = xG.Rt(table.GetExtraInfo("other:iscustomtable"), false);

			bool fromSelect = false;

			// The list name comes from table info, or is customValueList for custom tables
			// searched with GetList; an empty name selects the plain record path below.
			if (!xG.AI(table.GetExtraInfo("other:listname"))) {

				listName = table.GetExtraInfo("other:listname");

			}

			else if (isCustomTable && "GetList".Equals(table.GetExtraInfo("other:searchname"))) {

				listName = "customValueList";

			}

			string customRecordId = "";

			if (isCustomTable) {

				customRecordId = xG.Ro(table.GetExtraInfo("other:internalid"), "");

			}

			string namespaceUri = xG.Ro(table.GetExtraInfo("other:namespaceuri"), "");

			qTd<EvdeFen.Sql.ColumnInfo> columns = new qTd<EvdeFen.Sql.ColumnInfo>();

			qTd<string> columnNames = new qTd<string>();

			fzv<string, string> fieldMap = new fzv<string, string>();

			this.v(columns, columnNames, fieldMap, request, table.GetTableName());

			bool useBatch = false;

			if (!xG.AI(csz.GetConnectionProperty(Bnw.LV))) {

				useBatch = xG.Rt(csz.GetConnectionProperty(Bnw.LV), false);

			}

			qKl[] rows = new qKl[1];

			EvdeFen.Sql.SqlTable sourceTable = null;

			string sourceName = null;

			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sourceColumns = null;

			// Rows given as values produce one row and never run in batch; a SELECT source may
			// produce many rows.
			if ((cta.GetStatementType() == StatementType.INSERT && cta.GetInsert().GetSelect() == null) || (cta.GetStatementType() == StatementType.UPSERT && cta.GetUpsert().GetSelect() == null)) {

				useBatch = false;

				BBu builder = new BBu();

				builder.A(cta.GetStatement().GetTable().GetAlias(), uA.e((EvdeFen.Sql.IDataConnection)csz, (string)null, (string)null, cta.GetStatement().GetTableName(), true, true));

				builder.W(cta.GetStatement().GetTable().GetAlias(), uA.v(request, cta.GetStatement().GetTableName()));

				builder.d(csz);

				rows[0] = builder.Q(cta.GetStatement(), csy);

			}

			else {

				if (cta.GetStatementType() == StatementType.INSERT) {

					sourceTable = cta.GetInsert().GetSelect().GetTable();

					sourceColumns = cta.GetInsert().GetSelect().GetColumns();

					sourceName = sourceTable.GetName();

				}

				else {

					sourceTable = cta.GetUpsert().GetSelect().GetTable();

					sourceColumns = cta.GetUpsert().GetSelect().GetColumns();

					sourceName = sourceTable.GetName();

				}

				rows = this.q(sourceTable, rowMap, true, sourceColumns, cta.GetStatement().GetColumns());

				fromSelect = true;

			}

			// Batch mode swaps each list operation for its async counterpart; otherwise updates
			// use the synchronous list operation.
			if (useBatch) {

				updateOperation = new UpdateListAsyncOperation();

				if (addOperation is BEq) {

					addOperation = new BEB();

				}

				if (addOperation is UpdateListOperation) {

					addOperation = new UpdateListAsyncOperation();

				}

				if (addOperation is UpsertListOperation) {

					addOperation = new UpsertListAsyncOperation();

				}

			}

			else {

				updateOperation = new UpdateListOperation();

			}

			int listCount = 1;

			// A custom table without a list name sends all rows as custom records in one call and
			// skips the grouping below.
			if (isCustomTable && listName.Equals("")) {

				j(cta.GetStatement().GetColumns(), "CustomRecord", namespaceUri, table.GetTableName(), customRecordId, rows, addOperation, this, xG.AI(listName), rowMap, useBatch, fromSelect, rows.Length);

			}

			else {

				string recordName = table.GetTableName();

				if (!xG.AI(listName)) {

					o.HD("listnames", listName);

					// For a list table the record name is the table name up to its first
					// underscore, e.g. Customer_addressbookList gives Customer.
					if (table.GetTableName().IndexOf('_') > -1) {

						recordName = table.GetTableName().Substring(0, table.GetTableName().IndexOf('_'));

					}

				}

				TypeModel record = null;

				if (isCustomTable) {

					record = this.n("customList");

				}

				else {

					record = this.n(recordName);

				}

				qTd<qKl> updateRows = new qTd<qKl>();

				qTd<qKl> insertRows = new qTd<qKl>();

				fzv<string, qKl> existingRows = new fzv<string, qKl>();

				qTd<qKl> mappedRows = this.i(fieldMap, rows, record, listName);

				qTd<string> internalIds = new qTd<string>();

				int keyIndex = -1;

				if (xG.AI(listName)) {

					insertRows = mappedRows;

				}

				else {

					qTd<string> keyValues = new qTd<string>();

					// Rows are classified: those with an internalid become updates, those with an
					// externalid or tranid are matched by that key, and the rest are inserted with
					// their mapped values copied in. The first keyed row fixes keyIndex to its
					// last non-empty key field; one with externalid E1 and tranid T1 adds both
					// values and leaves keyIndex at 1, tranid.
					string[] keyFields = new string[] {

						"externalid", "tranid"

					};

					if (!isCustomTable) {

						for (int i = 0; i < rows.Length; i++) {

							qKl row = rows[i];

							if (!xG.AI(row.sY("internalid"))) {

								if (!internalIds.Contains(row.sY("internalid"))) {

									internalIds.Add(row.sY("internalid"));

								}

							}

							else if ((keyIndex != -1 && !xG.AI(row.sY(keyFields[keyIndex]))) || !xG.AI(row.sY("externalid")) || !xG.AI(row.sY("tranid"))) {

								if (keyIndex != -1) {

									if (!internalIds.Contains(row.sY(keyFields[keyIndex]))) {

										keyValues.Add(row.sY(keyFields[keyIndex]));

									}

								}

								else {

									for (int fieldIndex = 0; fieldIndex < keyFields.Length; fieldIndex++) {

										if (!xG.AI(row.sY(keyFields[fieldIndex]))) {

											keyIndex = fieldIndex;

											keyValues.Add(row.sY(keyFields[fieldIndex]));

										}

									}

								}

							}

							else {

								insertRows.Add(row);

								if (mappedRows.M() > i) {

									qKl target = insertRows.A();

									qKl source = mappedRows.K(i);

									string[] keys = source.sJ();

									for (int keyPos = 0; keyPos < keys.Length; keyPos++) {

										for (int valuePos = 0; valuePos < source.sf(keys[keyPos]); valuePos++) {

											target.YD(keys[keyPos], source.HR(keys[keyPos], valuePos), valuePos);

										}

									}

								}

							}

						}

					}

					else {

						if (listName.Equals("customValueList")) {

							internalIds.Add(customRecordId);

						}

					}

					// MergeGroups later uses listColumns to tell list fields, which are appended,
					// from scalar fields, which are overwritten.
					if (internalIds.M() > 0 || isCustomTable || keyIndex > -1) {

						qTd<string> listColumns = new qTd<string>();

						if (internalIds.M() > 0) {

							existingRows = c(columns, record, table, internalIds, listColumns, this, listName, isCustomTable);

						}

						else {

							g(isCustomTable, null, listColumns, columns, record, listName);

						}

						fzv<string, qTd<qKl>> groups = new fzv<string, qTd<qKl>>();

						for (int i = 0; i < rows.Length; i++) {

							qKl row = rows[i];

							// Custom list rows all go into one customList group holding only
							// value, isinactive and abbreviation.
							if (isCustomTable) {

								qTd<qKl> customList = null;

								if (groups.e() > 0) {

									customList = groups.p("customList");

								}

								else {

									customList = new qTd<qKl>();

									groups.d("customList", customList);

								}

								qKl listRow = csy.Da();

								listRow.HD("value", row.sY("value"));

								listRow.HD("isinactive", row.sY("isinactive"));

								listRow.HD("abbreviation", row.sY("abbreviation"));

								customList.Add(listRow);

							}

							else {

								this.AddToGroup(i, internalIds, "internalid", row, groups, mappedRows);

								if (keyIndex > -1) {

									this.AddToGroup(i, keyValues, keyFields[keyIndex], row, groups, mappedRows);

								}

							}

						}

						// Groups are merged on the chosen key field, or internalid when none was
						// found.
						this.MergeGroups(existingRows, groups, listColumns, keyIndex > -1 ? keyFields[keyIndex] : "internalid");

					}

				}

				// Merged records become updates when internal ids were given; records keyed by
				// externalid or tranid are added to the inserts.
				if (internalIds.M() > 0) {

					updateRows = this.aj(existingRows);

				}

				else {

					if (keyIndex > -1) {

						qTd<qKl> fetched = this.aj(existingRows);

						foreach (qKl fetchedRow in fetched) {

							insertRows.Add(fetchedRow);

						}

					}

				}

				if (listName.Equals("")) {

					this.g(fieldMap, table.GetTableName(), this, columnNames, columns, updateRows, insertRows);

				}

				else {

					// listCount becomes the largest value count among the listName_* fields of a
					// single update; e.g. counts 3 and 5 give 5, and it stays 1 otherwise.
					if (updateRows != null && updateRows.M() == 1) {

						qKl row = updateRows.Q(0);

						string[] keys = row.sL(listName + "_*");

						foreach (string key in keys) {

							int count = row.sf(key);

							if (count > listCount) {

								listCount = count;

							}

						}

					}

				}

				// Cleared so fG gathers only the send results; inserts are sent before updates,
				// and WriteResults reports them in that order.
				csx.Clear();

				this.X(columns, record, insertRows, namespaceUri, isCustomTable ? xG.Ro(table.GetExtraInfo("other:internalid"), "") : "", "", addOperation, table.GetTableName(), this, xG.AI(listName), sourceName, rowMap, useBatch, fromSelect, rows.Length);

				this.X(columns, record, updateRows, namespaceUri, isCustomTable ? xG.Ro(table.GetExtraInfo("other:internalid"), "") : "", "", updateOperation, table.GetTableName(), this, xG.AI(listName), sourceName, rowMap, useBatch, fromSelect, rows.Length);

			}

			// SELECT-sourced statements write no result rows here.
			if (!fromSelect) {

				WriteResults(!xG.AI(listName), "" + listCount);

			}

		}

		

		/// <summary>
		/// For each group key the target is the existing record or a new one holding only the key
		/// field. List fields are appended after the largest value count already in the target:
		/// with 2 entries and a group of two rows each with one value, the new values land at
		/// positions 2 and 3. Other fields overwrite the target only when they differ.
		/// </summary>
		private void MergeGroups(fzv<string, qKl> existingRows, fzv<string, qTd<qKl>> groups, qTd<string> listColumns, string keyField) {

			string[] fields = null;

			qTC keys = groups.K();

			while (keys.sG()) {

				string key = (string)keys.sN();

				qTd<qKl> group = groups.p(key);

				qKl target = existingRows.p(key);

				if (target == null) {

					target = csy.Da();

					if (group.Q(0).st()) {

						target.sV(true);

						target.sE(group.Q(0).sc());

					}

					target.HD(keyField, key);

					existingRows.d(key, target);

				}

				int offset = 0;

				for (int c = 0; c < listColumns.M(); c++) {

					if (target.sf(listColumns.K(c)) > offset) {

						offset = target.sf(listColumns.K(c));

					}

				}

				for (int r = 0; r < group.M(); r++) {

					qKl source = group.K(r);

					// The field list comes from the first row and is re-read from any later row
					// whose st() is false.
					if (fields == null) {

						fields = source.sJ();

					}

					else {

						if (!source.st()) {

							fields = source.sJ();

						}

					}

					for (int c = 0; c < fields.Length; c++) {

						if (listColumns.Contains(fields[c].ToLower())) {

							for (int v = 0; v < source.sf(fields[c]); v++) {

								target.YD(fields[c], source.HR(fields[c], v), offset + r + v);

							}

						}

						else {

							if (!source.sY(fields[c]).Equals(target.sY(fields[c]))) {

								target.HD(fields[c], source.sY(fields[c]));

							}

						}

					}

				}

			}

		}

		

		/// <summary>
		/// Adds a row to the group for its key value when that value is non-empty and, for
		/// internalid, appears in knownKeys. If the mapped row at the same index has the same key
		/// at value position 0, its values are copied onto the row first, so the group holds the
		/// merged data.
		/// </summary>
		private void AddToGroup(int index, qTd<string> knownKeys, string keyField, qKl row, fzv<string, qTd<qKl>> groups, qTd<qKl> mappedRows) {

			if ((knownKeys.Contains(row.sY(keyField)) || !keyField.Equals("internalid")) && !xG.AI(row.sY(keyField))) {

				qTd<qKl> group = new qTd<qKl>();

				if (groups.ContainsKey(row.sY(keyField))) {

					group = groups.p(row.sY(keyField));

				}

				if (mappedRows.M() > index) {

					qKl mapped = mappedRows.K(index);

					if (mapped.HR(keyField, 0).Equals(row.sY(keyField))) {

						string[] names = mapped.sJ();

						for (int n = 0; n < names.Length; n++) {

							for (int v = 0; v < mapped.sf(names[n]); v++) {

								row.YD(names[n], mapped.HR(names[n], v), v);

							}

						}

					}

				}

				group.Add(row);

				groups.d(row.sY(keyField), group);

			}

		}

		

		private void WriteResults(bool isList, string listCount) {

			query.XG("@affectedrows", "" + csx.M());

			query.Du();

			for (int i = 0; i < csx.M(); i++) {

				qKl result = csx.K(i);

				query.DB().sV(true);

				if (i == 0) {

					query.DB().sE(result.sc());

				}

				query.DB().sk(result.sY());

				if (!xG.AI(result.sY("baseref_internalid"))) {

					query.XG("internalid", result.sY("baseref_internalid"));

				}

				if (isList) {

					query.XG("listid", listCount);

				}

				query.Du();

			}

		}

		

		/// <summary>
		/// Collects each result row from the operations for WriteResults.
		/// </summary>
		public void fG(qKl k) {

			csx.Add(k);

		}

	}

}
