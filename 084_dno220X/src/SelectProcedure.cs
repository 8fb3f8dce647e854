/*
 * Runs a SQL SELECT against a remote web service by turning the parsed statement into a search,
 * get, get-all or get-list operation and then turning each response into result rows. ft checks
 * the statement, builds or reuses a BBu kept in the state store under "selectitem", decides
 * whether a LIMIT can be passed on, and calls i. i resolves table metadata, builds per-alias
 * lookup maps for custom fields and search columns, sets request options through base.o.HD, and
 * either starts the chosen operation or asks for a follow-up page. Each response reaches fG, which
 * saves paging state and hands off to a handler for the count, custom-list, join, plain or
 * list-line case; each handler fills currentRow and finishes with EmitRow. Fields such as
 * hasResponse, previousColumnCount and rowEmitted carry state from one response to the next, and
 * fG reads joinSpecs and countMode, which only i sets up.
 */
using System;
using EvdeFen.Sql;
namespace dno220X
{
	internal class SelectProcedure : OperationBase, IProviderOperation, IRowReceiver
	{
		/// <summary>
		/// Always returns an empty string.
		/// </summary>
		public string fI()
		{
			return "";
		}
		/// <summary>
		/// Entry point for a query request. Anything other than a SELECT is rejected with a "500"
		/// error that includes the original statement text. All other setup work is passed on to i.
		/// </summary>
		public void ft(qAx request)
		{
			OperationBase.Q(request);
			SqlParser parser = (SqlParser)request.DI("query");
			if (parser.GetStatementType() != StatementType.SELECT)
			{
				throw BnT.O("500", "Unsupported request: {0}.", new object[]
				{
					parser.GetOriginal()
				});
			}
			GA connection = (GA)request.DI("connection");
			BBu selectInfo = null;
			zr stateStore = (zr)request.DI("statestore");
			// When the state store already holds a "selectitem" entry, its BBu is reused and every
			// per-table lookup below is skipped.
			this.selectItem = (SchemaRetrievalInfo)stateStore.LI("selectitem");
			if (this.selectItem != null)
			{
				selectInfo = this.selectItem.M;
			}
			else
			{
				this.selectItem = new SchemaRetrievalInfo();
				selectInfo = this.selectItem.M = new BBu();
				// A join query registers the main table and then each joined table under its own
				// alias, each with its uA.e and uA.v results. A non-join query registers only the
				// main table.
				if (parser.GetSelect().IsJoinQuery())
				{
					selectInfo.A(parser.GetSelect().GetTable().GetAlias(), uA.e((IDataConnection)request.DI("connection"), null, null, parser.GetSelect().GetTableName(), true, true));
					selectInfo.W(parser.GetSelect().GetTable().GetAlias(), uA.v(request, parser.GetSelect().GetTableName()));
					using (SqlCollectionEnum<SqlJoin> enumerator = parser.GetSelect().GetJoins().GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							SqlJoin current = enumerator.Current;
							selectInfo.A(current.GetTable().GetAlias(), uA.e((IDataConnection)request.DI("connection"), null, null, current.GetTableName(), true, true));
							selectInfo.W(current.GetTable().GetAlias(), uA.v(request, current.GetTableName()));
						}
					}
				}
				else
				{
					selectInfo.A(parser.GetSelect().GetTable().GetAlias(), uA.e((IDataConnection)request.DI("connection"), null, null, parser.GetSelect().GetTableName(), true, true));
					selectInfo.W(parser.GetSelect().GetTable().GetAlias(), uA.v(request, parser.GetSelect().GetTableName()));
				}
				selectInfo.d(connection);
				selectInfo.g(parser.GetSelect());
				// Stored only after d and g have been applied, so a later call that uses the same
				// state store takes the reuse branch above with a fully prepared object.
				stateStore.Yk("selectitem", this.selectItem);
			}
			this.countColumns = uA.C("count", parser.GetStatement());
			int limit = parser.GetSelect().GetLimit();
			// A positive LIMIT is kept only when selectInfo.p returns Complete. Any other result,
			// or any exception, sets limit to 0. For example, LIMIT 10 with a result other than
			// Complete reaches i as 0.
			if (limit > 0)
			{
				try
				{
					ResultInfo resultInfo = selectInfo.p(parser.GetSelect());
					if (resultInfo != ResultInfo.Complete)
					{
						limit = 0;
					}
				}
				catch (Exception)
				{
					limit = 0;
				}
			}
			// Mode 0 streams rows as they are built and does not push exact aggregates. A
			// "rows@next" value in the request makes i continue an earlier search instead of
			// starting a new one.
			this.i(request, parser.GetStatement().GetTableName(), limit, parser.GetSelect().IsJoinQuery(), selectInfo, 0, parser.GetStatement().GetTable().GetAlias(), request.Do("rows@next"), false);
		}
		/// <summary>
		/// Prepares and runs one operation for the SELECT. It fills the shared fields that fG and
		/// the row handlers read later, so it must run before any response arrives. When selectItem
		/// is set, the column lists, join tables and lookup maps built here are stored on it for
		/// reuse by later calls.
		/// </summary>
		public void i(qAx request, string tableName, int limit, bool isJoin, BBu selectInfo, int mode, string tableAlias, string nextPage, bool pushExactAggregates)
		{
			base.j(request);
			this.pageProvider = (zy)request.DI("pageprovider");
			fix stateStore = (fix)request.DI("statestore");
			// Null until SavePageState stores a "pageobj" entry after the first response of a
			// fresh search. The nextPage branch below reads pageState.l from it.
			this.pageState = (Bnr)stateStore.LI("pageobj");
			if (pushExactAggregates)
			{
				base.o.HD("pushexactnetsuiteaggregates", "true");
			}
			this.y();
			this.tableAlias = tableAlias;
			if (this.selectItem != null)
			{
				this.columnAliases = selectInfo.T();
			}
			this.includeAllColumns = selectInfo.M();
			this.resultMode = mode;
			string searchXml = "";
			// For example, an apiVersion of "2019_1" passes "2019" to xG.AS. A value shorter than
			// four characters leaves versionYear at its default of 2013.
			this.apiVersion = OperationBase.aR(this.csz);
			if (this.apiVersion.Length >= 4)
			{
				this.versionYear = xG.AS(this.apiVersion.Substring(0, 4));
			}
			bool filterListAggregates = this.csz.tI(Bnw.cwh, false);
			this.dateTimeSetting = this.csz.GetConnectionProperty(Bnw.Lk);
			this.listName = "";
			// All three branches call uA.e again. Only the middle branch also stores the result in
			// selectItem.o, and it does so only when that slot is empty.
			if (this.selectItem != null && this.selectItem.o != null)
			{
				this.tableInfo = uA.e((IDataConnection)request.DI("connection"), null, null, tableName, true, true);
			}
			else if (this.selectItem != null)
			{
				this.selectItem.o = this.tableInfo = uA.e((IDataConnection)request.DI("connection"), null, null, tableName, true, true);
			}
			else
			{
				this.tableInfo = uA.e((IDataConnection)request.DI("connection"), null, null, tableName, true, true);
			}
			// For a non-join query, limit is reset to 0 unless xG.AI returns true for the table's
			// "other:listname" value.
			if (!isJoin && !xG.AI(this.tableInfo.GetExtraInfo("other:listname")))
			{
				limit = 0;
			}
			// From here on, both the parameter and the field hold the name that the table info
			// reports. The hidden-table message, the column lookup and the record type all use
			// that name.
			this.tableName = (tableName = this.tableInfo.GetTableName());
			if (this.tableInfo.GetIsHidden())
			{
				throw BnT.O("500", "The table {0} is currently marked as hidden. To display child tables, set the IncludeChildTables connection property to True.", new object[]
				{
					tableName
				});
			}
			this.isCustomTable = xG.Rt(this.tableInfo.GetExtraInfo("other:iscustomtable"), false);
			bool listAndRetrieve = false;
			// The connection property Bnw.L turns on list-and-retrieve only when qGJ.Hu accepts it
			// against "ListAndRetrieve".
			if (!xG.AI(this.csz.GetConnectionProperty(Bnw.L)))
			{
				string retrieveMode = this.csz.GetConnectionProperty(Bnw.L);
				if (qGJ.Hu(retrieveMode, "ListAndRetrieve"))
				{
					listAndRetrieve = true;
				}
			}
			EvdeFen.Sql.ColumnInfo[] columns = null;
			// Column metadata comes from uA.F. When selectItem exists, the result is stored in
			// selectItem.cwa the first time and read back on later calls.
			if (this.selectItem == null)
			{
				columns = uA.F(request, tableName);
			}
			else if (this.selectItem.cwa == null)
			{
				columns = (this.selectItem.cwa = uA.F(request, tableName));
			}
			else
			{
				columns = this.selectItem.cwa;
			}
			// An empty array rather than null, so fG's joinSpecs.Length check sends non-join
			// queries to the plain or list handlers.
			this.joinSpecs = new string[0];
			if (isJoin)
			{
				// If an earlier call already built join tables on selectItem, those tables and
				// both lookup maps are reused as they are.
				if (this.selectItem != null && this.selectItem.m != null)
				{
					this.joinTables = this.selectItem.m;
					this.customFieldsByTable = this.selectItem.d;
					this.columnsByTable = this.selectItem.O;
					this.joinSpecs = selectInfo.r();
					base.o.HD("isjoin", "true");
				}
				else
				{
					// Each spec is split at its first '='. The left part is the alias and the
					// right part is the join key. For example, "c=customerJoin" gives alias "c"
					// and key "customerJoin". A spec with no '=' makes Substring throw.
					this.joinSpecs = selectInfo.r();
					this.joinTables = new fiB<ChildTableInfo>();
					for (int i = 0; i < this.joinSpecs.Length; i++)
					{
						this.joinTables.Add(this.CreateJoinTable(this.csy, this.joinSpecs[i].Substring(0, this.joinSpecs[i].IndexOf('=')), this.joinSpecs[i].Substring(this.joinSpecs[i].IndexOf('=') + 1)));
					}
					for (int j = 0; j < this.joinSpecs.Length; j++)
					{
						// For each join alias, custom-field and search-column maps are built from
						// that table's own columns and stored under the alias in lower case,
						// because FillRow and FillColumns look them up with alias.ToLower().
						fzv<string, TableAliasInfo> customFields = new fzv<string, TableAliasInfo>();
						fzv<string, TableAliasInfo> searchColumns = new fzv<string, TableAliasInfo>();
						string joinAlias = this.joinSpecs[j].Substring(0, this.joinSpecs[j].IndexOf('='));
						// Called once per alias, so after the loop the value holds the last joined
						// alias.
						base.o.HD("query:table", joinAlias);
						EvdeFen.Sql.ColumnInfo[] joinColumns = uA.F(request, this.cta.GetStatement().GetResolvedTable(joinAlias).GetName());
						this.MapCustomFields(joinColumns, customFields);
						this.customFieldsByTable.d(joinAlias.ToLower(), customFields);
						this.MapSearchColumns(joinColumns, searchColumns);
						this.columnsByTable.d(joinAlias.ToLower(), searchColumns);
						if (this.selectItem != null)
						{
							this.selectItem.m = this.joinTables;
							this.selectItem.d = this.customFieldsByTable;
						}
					}
					this.selectItem.O = this.columnsByTable;
					base.o.HD("isjoin", "true");
				}
			}
			else if (this.selectItem != null && this.selectItem.d != null)
			{
				this.customFieldsByTable = this.selectItem.d;
				this.columnsByTable = this.selectItem.O;
			}
			else
			{
				// For a single table, both maps are built once from the main table's columns under
				// the lower-case alias. When selectItem exists, they are also stored on it.
				fzv<string, TableAliasInfo> customFields = new fzv<string, TableAliasInfo>();
				fzv<string, TableAliasInfo> searchColumns = new fzv<string, TableAliasInfo>();
				this.MapCustomFields(columns, customFields);
				this.customFieldsByTable.d(tableAlias.ToLower(), customFields);
				this.MapSearchColumns(columns, searchColumns);
				this.columnsByTable.d(tableAlias.ToLower(), searchColumns);
				if (this.selectItem != null)
				{
					this.selectItem.d = this.customFieldsByTable;
					this.selectItem.O = this.columnsByTable;
				}
			}
			base.o.HD("limit", string.Concat(limit));
			// Page size: the Bnw.B connection property wins when xG.AI rejects it. Otherwise
			// list-and-retrieve mode or a list table gets 25, and everything else gets 1000.
			// CountOnly later replaces this with 10.
			if (!xG.AI(this.csz.GetConnectionProperty(Bnw.B)))
			{
				base.o.HD("pagesize", this.csz.GetConnectionProperty(Bnw.B));
			}
			else if (listAndRetrieve || !xG.AI(this.tableInfo.GetExtraInfo("other:listname")))
			{
				base.o.HD("pagesize", string.Concat(25));
			}
			else
			{
				base.o.HD("pagesize", string.Concat(1000));
			}
			// A table that carries a list name always switches on list-and-retrieve, even if the
			// connection property did not, and passes that name as "pushOnList".
			if (!xG.AI(this.tableInfo.GetExtraInfo("other:listname")))
			{
				this.listName = this.tableInfo.GetExtraInfo("other:listname");
				listAndRetrieve = true;
				base.o.HD("pushOnList", this.listName);
			}
			string aggregateNames = "";
			// Aggregate list names are built only in list-and-retrieve mode. Otherwise "listnames"
			// is set to an empty string.
			if (listAndRetrieve)
			{
				aggregateNames = SelectProcedure.BuildAggregateListNames(this.listName, filterListAggregates, columns);
			}
			base.o.HD("listnames", aggregateNames);
			this.countMode = selectInfo.h();
			if (this.countMode.Equals("CountOnly"))
			{
				base.o.HD("pagesize", "10");
			}
			bool recordMissing = false;
			// A "rows@next" value continues the earlier search by its stored id and page index. No
			// new operation is built, and the count-only fallback below still applies.
			if (!xG.AI(nextPage))
			{
				string searchId = this.pageState.l;
				string pageIndex = nextPage;
				this.RequestPage(searchId, pageIndex);
			}
			else
			{
				if (listAndRetrieve && !this.countMode.Equals("CountOnly"))
				{
					base.o.HD("bodyfieldsonly", "false");
				}
				// SearchOperation is the default. The table's "other:searchname" value may switch
				// it to GetAllOperation or GetListOperation, or change the namespace used in the
				// search XML.
				IProviderOperation operation = new SearchOperation();
				string searchName = xG.Ro(this.tableInfo.GetExtraInfo("other:searchname"), "");
				// A table named with the list name as suffix, such as "order_itemList" with list
				// "itemList", also asks for more than body fields.
				if (!xG.AI(this.listName) && tableName.EndsWith("_" + this.listName))
				{
					base.o.HD("bodyfieldsonly", "false");
				}
				string recordType = tableName;
				string namespaceUri = xG.Ro(this.tableInfo.GetExtraInfo("other:namespaceuri"), "");
				if (!xG.AI(searchName))
				{
					// The two advanced searches get a namespace built from apiVersion, but only
					// when the table has an "other:searchtype" value. GetAll takes its record type
					// from that same value. GetList applies only to custom tables.
					if (searchName.Equals("TransactionSearchAdvanced") && !xG.AI(this.tableInfo.GetExtraInfo("other:searchtype")))
					{
						namespaceUri = string.Format("urn:sales_{0}.transactions.webservices.netsuite.com", this.apiVersion);
					}
					else if (searchName.Equals("ItemSearchAdvanced") && !xG.AI(this.tableInfo.GetExtraInfo("other:searchtype")))
					{
						namespaceUri = string.Format("urn:accounting_{0}.lists.webservices.netsuite.com", this.apiVersion);
					}
					else if (searchName.Equals("GetAll"))
					{
						recordType = xG.Ro(this.tableInfo.GetExtraInfo("other:searchtype"), "");
						operation = new GetAllOperation();
					}
					else if (searchName.Equals("GetList") && this.isCustomTable)
					{
						operation = new GetListOperation();
					}
				}
				string searchFields = "";
				string joinFields = "";
				searchFields = selectInfo.Q();
				// A custom table always uses the record type "CustomRecord", even after the GetAll
				// branch above.
				if (this.isCustomTable)
				{
					recordType = "CustomRecord";
				}
				bool useJoinFields = this.csz.tI(Bnw.LW, false);
				// Join fields are requested for joins or when the Bnw.LW connection property is
				// set. Only the other path resolves date columns, so in the join path dateColumns
				// keeps whatever value it already held.
				if (isJoin || useJoinFields)
				{
					joinFields = selectInfo.d();
				}
				else
				{
					if (this.selectItem != null && this.selectItem.D != null)
					{
						this.dateColumns = this.selectItem.D;
					}
					else
					{
						this.dateColumns = SelectProcedure.GetDateColumns(columns);
						if (this.selectItem != null)
						{
							this.selectItem.D = this.dateColumns;
						}
					}
					// A single-record fetch through GetOperation is used only when selectInfo.A() gives a
					// value, the operation is not a custom list, and there is no count mode and no
					// list name.
					if (!xG.AI(selectInfo.A()) && !(operation is GetListOperation) && xG.AI(this.countMode) && xG.AI(this.listName))
					{
						operation = new GetOperation();
					}
				}
				string savedSearch = "";
				// The saved search id is added to the searchRecord element as a
				// platformSearch:savedSearchId attribute, with its value passed through xG.ub.
				if (!xG.AI(request.Do("savedsearchid")))
				{
					savedSearch = " platformSearch:savedSearchId=\"" + xG.ub(request.Do("savedsearchid")) + "\"";
				}
				// A single-record get needs a baseRef element. Custom tables use CustomRecordRef
				// with the table's "other:internalid" as typeId. Other tables need a RecordType
				// entry accepted by xG.RA for the base table name. If none matches, the request
				// falls back to a search.
				if (operation is GetOperation)
				{
					string baseRefType = "";
					if (this.isCustomTable)
					{
						string baseRef = "<platformMsgs:baseRef xsi:type=\"platformCore:CustomRecordRef\" internalId=\"" + xG.ub(selectInfo.A()) + "\" typeId=\"" + xG.Ro(this.tableInfo.GetExtraInfo("other:internalid"), "") + "\"/>";
						base.o.HD("baseref", baseRef);
					}
					else
					{
						TypeModel recordTypes = OperationBase.x("RecordType", this.apiVersion, false);
						string baseTable = this.tableInfo.GetTableName();
						if (!xG.AI(this.listName))
						{
							baseTable = qGJ.x(baseTable, 0, baseTable.IndexOf('_'));
						}
						if (recordTypes != null && recordTypes is SimpleTypeModel)
						{
							SimpleTypeModel recordTypeList = (SimpleTypeModel)recordTypes;
							foreach (string candidate in recordTypeList.M)
							{
								if (xG.RA(baseTable, candidate))
								{
									baseRefType = candidate;
									break;
								}
							}
						}
						if (!xG.AI(baseRefType))
						{
							string baseRef = "<platformMsgs:baseRef xsi:type=\"platformCore:RecordRef\" internalId=\"" + xG.ub(selectInfo.A()) + "\" type=\"" + baseRefType + "\"/>";
							base.o.HD("baseref", baseRef);
						}
						else
						{
							operation = new SearchOperation();
						}
					}
				}
				// Placeholders in the template: {0} API version, {1} search namespace, {2} search
				// name used as xsi:type, {3} saved-search attribute, {4} search fields and {5}
				// join fields.
				if (operation is SearchOperation)
				{
					searchXml = "<search xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n  <searchRecord xmlns:platformSearch=\"{1}\" xsi:type=\"platformSearch:{2}\"{3}>\r\n{4}{5}  </searchRecord>\r\n</search>";
					object[] arguments = new object[6];
					arguments[0] = this.apiVersion;
					arguments[1] = namespaceUri;
					arguments[2] = searchName;
					arguments[3] = savedSearch;
					arguments[4] = searchFields;
					arguments[5] = joinFields;
					searchXml = string.Format(searchXml, arguments);
					base.o.HD("query", searchXml);
				}
				else if (operation is GetAllOperation)
				{
					base.o.HD("recordtype", recordType);
				}
				else if (operation is GetListOperation && this.isCustomTable)
				{
					base.o.HD("basereftype", "CustomizationRef");
					base.o.HD("type", "customList");
					base.o.HD("internalid", xG.Ro(this.tableInfo.GetExtraInfo("other:internalid"), ""));
					base.o.HD("scriptid", "");
					base.o.HD("pushonlist", "customValueList");
				}
				// this is passed as the receiver. An Ew error whose message contains one of the
				// two record-not-found phrases only sets recordMissing. Any other Ew error is
				// thrown again.
				try
				{
					this.S(operation, request, base.o, this);
				}
				catch (Ew ex)
				{
					string message = xG.kS(ex);
					if (message.Contains("That record does not exist.") || message.Contains("Transaction type specified is incorrect."))
					{
						recordMissing = true;
					}
					else
					{
						throw ex;
					}
				}
			}
			// A count-only query that produced no response still returns a single row with count
			// "0". No such row is produced when the record was reported missing.
			if (!recordMissing && this.countMode.Equals("CountOnly"))
			{
				if (!this.hasResponse)
				{
					if (this.currentRow == null)
					{
						this.currentRow = this.csy.DB();
					}
					uA.T(this.countColumns, "0", this.currentRow);
					this.EmitRow();
				}
			}
		}
		/// <summary>
		/// Returns "" when xG.AI accepts the list name and "item" by default. For itemList,
		/// expenseList and lineList, it looks up the type model of the table-name part before the
		/// first '_' and takes the .e of the first child of the matching list field. If several
		/// fields match, the last one wins.
		/// </summary>
		private string GetListItemName(string listName)
		{
			if (xG.AI(listName))
			{
				return "";
			}
			string result = "item";
			if (listName.Equals("itemList") || listName.Equals("expenseList") || listName.Equals("lineList"))
			{
				TypeModel recordType = this.n(qGJ.x(this.tableName, 0, this.tableName.IndexOf('_')));
				ComplexTypeModel recordFields = (ComplexTypeModel)recordType;
				for (int i = 0; i < recordFields.A.M(); i++)
				{
					TypeModel field = recordFields.A.K(i);
					if (listName.Equals(field.e) && field.S != null)
					{
						ComplexTypeModel listFields = (ComplexTypeModel)field.S;
						if (listFields.A.M() > 0)
						{
							result = listFields.A.K(0).e;
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Continues a stored search through SearchMoreWithIdOperation, using the search id saved
		/// by SavePageState and the requested page index.
		/// </summary>
		private void RequestPage(string searchId, string pageIndex)
		{
			base.o.HD("searchid", searchId);
			base.o.HD("pageindex", pageIndex);
			this.S((IProviderOperation)new SearchMoreWithIdOperation(), this.csy, base.o, this);
		}
		/// <summary>
		/// A joined result builds one row from response index 0, fills the main table and each
		/// join, and emits it.
		/// </summary>
		private void ProcessJoinResponse(fiB<ChildTableInfo> joins, string tableName, string alias, qKl response)
		{
			this.CreateRow(response);
			this.FillRow(response, 0, joins, tableName, alias, this.hasResponse);
			this.EmitRow();
		}
		private void ProcessSimpleResponse(string tableName, string alias, qKl response)
		{
			this.CreateRow(response);
			this.FillRow(response, 0, null, tableName, alias, this.hasResponse);
			this.EmitRow();
		}
		/// <summary>
		/// Produces one row per list line. A response without any listName_ columns produces no row
		/// at all.
		/// </summary>
		private void ProcessListResponse(string listName, string tableName, string alias, qKl response)
		{
			string itemName = this.GetListItemName(listName);
			string[] listColumns = response.sL(listName + "_*");
			if (listColumns.Length > 0)
			{
				this.CreateRow(response);
				fzv<string, TableAliasInfo> customFields = this.customFieldsByTable.p(alias.ToLower());
				if (!(this.resultMode == 0 && this.rowEmitted && this.previousColumnCount >= response.sc().Count))
				{
					fzv<string, TableAliasInfo> listFields = this.customFieldsByTable.p(alias.ToLower());
					this.FillRow(response, 0, null, tableName, alias, this.rowEmitted);
					for (int i = 0; i < listColumns.Length; i++)
					{
						if (response.sf(listColumns[i]) > 0)
						{
							string column = listColumns[i];
							string value = response.HR(column, 0);
							// A list column that appears in the alias's custom-field map is
							// written under that field's column name instead of its raw response
							// name.
							if (listFields.ContainsKey(column))
							{
								column = listFields.p(column).S;
							}
							this.SetValue("", alias, column, listColumns[i], value);
						}
					}
				}
				else if (!xG.AI(listName))
				{
					this.FillCustomFields(this.versionYear, customFields, response, "", "", alias);
				}
				// Custom fields that belong to the line itself use the prefix listName_itemName_,
				// for example "itemList_item_".
				this.FillCustomFields(this.versionYear, customFields, response, listName + "_" + itemName + "_", "", alias);
				// Each non-custom date column already present on the row is rewritten with qGJ.x
				// applied to it with 0 and 10.
				using (qGB<TableAliasInfo> dates = this.dateColumns.j())
				{
					while (dates.MoveNext())
					{
						TableAliasInfo current = dates.Current;
						string dateValue = this.currentRow.sY(current.S);
						if (!xG.AI(dateValue))
						{
							this.SetValue("", alias, current.S, null, qGJ.x(dateValue, 0, 10) ?? "");
						}
					}
				}
				string recordId = SelectProcedure.GetInternalId(this.currentRow, response);
				// listid numbers the lines of one record. Three lines of record A get 1, 2 and 3,
				// and record B then starts again at 1. A null id never equals the stored one, so
				// it also restarts at 1.
				if (!this.lastListRecordId.Equals(recordId))
				{
					this.lastListRecordId = recordId;
					this.listRowIndex = 1;
				}
				this.SetValue("", alias, "listid", null, string.Concat(this.listRowIndex++));
				this.EmitRow();
			}
		}
		/// <summary>
		/// Looks for the record id in a fixed order: the row's "internalid", then the response's
		/// "internalid", "searchrow_internalid" and "searchrow_internalid_internalid". Returns null
		/// when none is found.
		/// </summary>
		private static string GetInternalId(qKl row, qKl response)
		{
			string internalId = null;
			if (row.sY("internalid") != null)
			{
				internalId = row.sY("internalid");
			}
			if (internalId == null)
			{
				internalId = response.sY("internalid");
			}
			if (internalId == null)
			{
				internalId = response.sY("searchrow_internalid");
			}
			if (internalId == null)
			{
				internalId = response.sY("searchrow_internalid_internalid");
			}
			return internalId;
		}
		private void ProcessCustomValueList(string alias, qKl response)
		{
			this.CreateRow(response);
			// In mode 0, only the first response writes the four custom value columns. Later rows
			// are still created and emitted.
			if (!(this.resultMode == 0 && this.hasResponse))
			{
				this.SetValue("", alias, "value", "customValueList_customValue_value", response.sY("customValueList_customValue_value"));
				this.SetValue("", alias, "valueId", "customValueList_customValue_valueId", response.sY("customValueList_customValue_valueId"));
				this.SetValue("", alias, "isInactive", "customValueList_customValue_isInactive", response.sY("customValueList_customValue_isInactive"));
				this.SetValue("", alias, "abbreviation", "customValueList_customValue_abbreviation", response.sY("customValueList_customValue_abbreviation"));
			}
			this.EmitRow();
		}
		private void FillRow(qKl response, int index, fiB<ChildTableInfo> joins, string tableName, string alias, bool processed)
		{
			// The column scan is skipped in mode 0 when an earlier response was processed and this
			// one has no more columns. On the first pass, or in other modes, every column is read.
			// Otherwise only names not seen before are read, through FilterNewColumns.
			if (!(this.resultMode == 0 && processed && this.previousColumnCount >= response.sc().Count))
			{
				string[] columns;
				if (this.previousColumnCount == 0 || this.resultMode != 0)
				{
					columns = response.sL("*");
				}
				else
				{
					columns = this.FilterNewColumns(response.sL("*"));
				}
				for (int i = 0; i < columns.Length; i++)
				{
					// Dotted names are skipped, as are names for which response.sf does not return
					// 1. A "_searchvalue" part is removed from the output name.
					if (columns[i].IndexOf('.') <= -1)
					{
						string column = xG.uc(columns[i]);
						if (response.sf(column) == 1)
						{
							string value = response.sY(column);
							string name = column;
							if (name.Contains("_searchvalue"))
							{
								name = name.Replace("_searchvalue", "");
							}
							// Without joins, values go through the alias mapping in SetValue. With
							// joins, they are written straight to the row, or copied from
							// sourceValues when currentRow.st() is true and the source column
							// exists there.
							if (joins == null)
							{
								this.SetValue("", alias, name, columns[i], value);
							}
							else if (this.currentRow.st())
							{
								if (this.sourceValues.ContainsKey(columns[i]))
								{
									this.sourceValues.O(name, this.sourceValues.e(columns[i]));
								}
								else
								{
									this.currentRow.HD(name, value);
								}
							}
							else
							{
								this.currentRow.HD(name, value);
							}
						}
					}
				}
				// The value of each searchRow_ column is written under the name that qGJ.Ha
				// returns for it with 10, which is the length of "searchRow_".
				string[] searchRowColumns = response.sL("searchRow_*");
				for (int i = 0; i < searchRowColumns.Length; i++)
				{
					string searchColumn = searchRowColumns[i];
					string searchName = qGJ.Ha(searchColumn, 10);
					string searchValue = response.sY(searchColumn);
					this.SetValue("", alias, searchName, searchRowColumns[i], searchValue);
				}
				if (!xG.AI(response.sY("internalid_searchvalue_internalid")))
				{
					this.SetValue("", alias, "internalid", "internalid_searchvalue_internalid", response.sY("internalid_searchvalue_internalid"));
				}
				if (!xG.AI(response.sY("externalid_searchvalue_externalid")))
				{
					this.SetValue("", alias, "externalid", "externalid_searchvalue_externalid", response.sY("externalid_searchvalue_externalid"));
				}
			}
			// Without joins, the main table's columns and custom fields are filled. The column
			// fill follows the same skip rule as the scan above, but custom fields are always
			// filled.
			if (joins == null)
			{
				if (!(processed && this.resultMode == 0 && this.previousColumnCount >= response.sc().Count))
				{
					this.FillColumns(response, alias, index, "", "", false);
				}
				this.FillCustomFields(this.versionYear, this.customFieldsByTable.p(alias.ToLower()), response, "", "", alias);
			}
			else
			{
				string joinType = null;
				using (qGB<ChildTableInfo> enumerator = joins.j())
				{
					while (enumerator.MoveNext())
					{
						ChildTableInfo join = enumerator.Current;
						// Advanced transaction and item joins other than the main alias are filled
						// only when the response's "<key>_type_searchvalue" equals the join's
						// search type. Any other value skips that join.
						if (!join.X.Equals(alias) && (join.F.Equals("TransactionSearchAdvanced") || join.F.Equals("ItemSearchAdvanced")))
						{
							joinType = response.sY(join.g + "_type_searchvalue");
							if (!(joinType != null && join.k.Equals(joinType)))
							{
								continue;
							}
						}
						if (!(joinType == null && this.hasResponse && this.resultMode == 0 && this.previousColumnCount >= response.sc().Count))
						{
							this.FillColumns(response, join.X, index, join.g + "_", join.X + ".", joinType != null);
						}
						this.FillCustomFields(this.versionYear, this.customFieldsByTable.p(join.X.ToLower()), response, join.g + "_", join.X + ".", join.X);
						if (!(joinType == null && this.hasResponse && this.resultMode == 0))
						{
							if (this.currentRow.sf(join.g + "_internalid_internalid") == 1)
							{
								this.SetColumnValue(join.S + ".", join.X, "internalid", join.g + "_internalid_internalid", this.currentRow.sY(join.g + "_internalid_internalid"), joinType != null, false);
							}
							// Every row column that starts with the join key is written under
							// join.S plus "." with the key and a trailing "_searchvalue" removed.
							// For example, "customerJoin_email_searchvalue" becomes "email".
							string[] joinColumns = this.currentRow.sL(join.g + "_*");
							for (int j = 0; j < joinColumns.Length; j++)
							{
								string joinColumn = joinColumns[j].Substring(join.g.Length + 1);
								if (joinColumn.EndsWith("_searchvalue"))
								{
									joinColumn = qGJ.x(joinColumn, 0, joinColumn.LastIndexOf("_searchvalue"));
								}
								this.SetColumnValue(join.S + ".", join.X, joinColumn, joinColumns[j], this.currentRow.sY(joinColumns[j]), joinType != null, false);
							}
						}
					}
				}
			}
			// InlineCount copies "totalrecords" into the count columns of every row. CountOnly
			// instead emits a single row from fG.
			if (this.countMode.Equals("InlineCount"))
			{
				uA.T(this.countColumns, response.sY("totalrecords"), this.currentRow);
			}
			using (qGB<TableAliasInfo> dates = this.dateColumns.j())
			{
				while (dates.MoveNext())
				{
					TableAliasInfo current = dates.Current;
					string dateValue = this.currentRow.sY(current.S);
					if (!xG.AI(dateValue))
					{
						this.SetValue("", alias, current.S, null, qGJ.x(dateValue, 0, 10));
					}
				}
			}
		}
		/// <summary>
		/// Creates paging state only for the first response of a fresh search. That means no
		/// earlier state, not CountOnly, no "rows@next" value, and a search id present in the
		/// response. xG.RX gets -1 as the fallback when reading the total page count.
		/// </summary>
		private void SavePageState(qKl response)
		{
			if (this.pageState == null && !"CountOnly".Equals(this.countMode) && this.csy.Do("rows@next") == null && !xG.AI(response.sY("searchid")))
			{
				this.pageState = new Bnr();
				this.pageState.o = xG.RX(response.sY("totalpages"), -1);
				this.pageState.l = response.sY("searchid");
				fix stateStore = (fix)this.csy.DI("statestore");
				// Saved under "pageobj" so that a later call with "rows@next" can read the search
				// id back in i.
				stateStore.Yk("pageobj", this.pageState);
				this.pageProvider.tP("2");
			}
		}
		/// <summary>
		/// Walks the alias's search-column map and writes the value at the given index for each key
		/// present in the response. Data types 5 and 17 are converted with dateTimeSetting through
		/// OperationBase.S and OperationBase.y.
		/// </summary>
		private void FillColumns(qKl response, string alias, int index, string prefix, string tablePrefix, bool hasJoinType)
		{
			fzv<string, TableAliasInfo> columns = this.columnsByTable.p(alias.ToLower());
			qTC keys = columns.K();
			while (keys.sG())
			{
				string key = (string)keys.sN();
				TableAliasInfo column = columns.p(key);
				if (response.sf(prefix + key) > index)
				{
					string value = response.HR(prefix + key, index);
					int dataType = column.M;
					if (dataType == 5 && !xG.AI(value))
					{
						value = OperationBase.S(this.dateTimeSetting, value);
					}
					if (dataType == 17 && !xG.AI(value))
					{
						value = OperationBase.y(this.dateTimeSetting, value);
					}
					this.SetColumnValue(tablePrefix, alias, column.S, prefix + key, value, hasJoinType, false);
				}
				else if (this.resultMode == 0 && !this.columnAliases.ContainsKey(alias + "." + column.S.ToLower()) && !this.includeAllColumns)
				{
					columns.l(key);
				}
			}
		}
		/// <summary>
		/// The response holds parallel per-entry arrays for custom fields. An entry with an empty
		/// internal or script id keeps the previous non-empty one, so it belongs to the field
		/// before it. Multi-select values are collected as quoted CSV and written when the next
		/// field starts or at the end.
		/// </summary>
		private void FillCustomFields(int version, fzv<string, TableAliasInfo> customFields, qKl response, string prefix, string tablePrefix, string alias)
		{
			string internalIdKey = prefix + "customfieldlist_customfield_internalid";
			string scriptIdKey = prefix + "customfieldlist_customfield_scriptid";
			qGG internalIds = new qGG();
			qGG externalIds = new qGG();
			qGG typeIds = new qGG();
			qGG names = new qGG();
			TableAliasInfo field = null;
			string scriptId = "";
			string internalId = "";
			int fieldCount = response.sf(internalIdKey);
			for (int i = 0; i < fieldCount; i++)
			{
				string fieldInternalId = response.HR(internalIdKey, i);
				string fieldScriptId = response.HR(scriptIdKey, i);
				// A new field id arriving while multi-select names are pending writes out the
				// previous field first and then resets all four builders.
				if (!xG.AI(fieldInternalId) && names.n() > 0)
				{
					this.WriteMultiSelect(tablePrefix, field, internalIds, externalIds, typeIds, names, alias);
					names.A(0);
					internalIds.A(0);
					externalIds.A(0);
					typeIds.A(0);
				}
				internalId = !xG.AI(fieldInternalId) ? fieldInternalId.ToLower() : internalId;
				scriptId = !xG.AI(fieldScriptId) ? fieldScriptId.ToLower() : scriptId;
				// Entries whose carried ids are not in the map are ignored. The entry still counts
				// toward fieldCount, so trailing values are read from that index on.
				if (!customFields.ContainsKey(scriptId) && !customFields.ContainsKey(internalId))
				{
					continue;
				}
				if (!xG.AI(scriptId) && customFields.ContainsKey(scriptId))
				{
					field = customFields.p(scriptId);
				}
				else if (!xG.AI(internalId))
				{
					field = customFields.p(internalId);
				}
				TableAliasInfo valueField = null;
				if (!xG.AI(fieldScriptId) && customFields.ContainsKey(fieldScriptId))
				{
					valueField = customFields.p(fieldScriptId);
				}
				else if (!xG.AI(fieldInternalId))
				{
					valueField = customFields.p(fieldInternalId);
				}
				if (field == null)
				{
					continue;
				}
				string columnName = field.S;
				if (field.C.Equals("_multipleSelect"))
				{
					SelectProcedure.AppendCsvValue(names, response.HR(prefix + "customfieldlist_customfield_value_name", i), true);
					SelectProcedure.AppendCsvValue(internalIds, response.HR(prefix + "customfieldlist_customfield_value_internalid", i), false);
					SelectProcedure.AppendCsvValue(externalIds, response.HR(prefix + "customfieldlist_customfield_value_externalid", i), false);
					SelectProcedure.AppendCsvValue(typeIds, response.HR(prefix + "customfieldlist_customfield_value_typeid", i), false);
				}
				else if (valueField != null)
				{
					// The value is chosen in this order: searchvalue first, then value_name, then
					// value. "_date" and "_timeOfDay" fields are converted with dateTimeSetting.
					string value = response.HR(prefix + "customfieldlist_customfield_value", i);
					if (!xG.AI(response.HR(prefix + "customfieldlist_customfield_searchvalue", i)))
					{
						value = response.HR(prefix + "customfieldlist_customfield_searchvalue", i);
					}
					else if (!xG.AI(response.HR(prefix + "customfieldlist_customfield_value_name", i)))
					{
						value = response.HR(prefix + "customfieldlist_customfield_value_name", i);
					}
					if (valueField.C.Equals("_date") && !xG.AI(value))
					{
						value = OperationBase.S(this.dateTimeSetting, value);
					}
					else if (valueField.C.Equals("_timeOfDay") && !xG.AI(value))
					{
						value = OperationBase.y(this.dateTimeSetting, value);
					}
					this.SetColumnValue(tablePrefix, alias, columnName, null, value, false, true);
					// One trailing '_' is removed before the suffixes are added. For example,
					// "status_" gives "status_internalid", "status_externalid" and
					// "status_typeid", each read from value first and searchvalue second.
					if (columnName.LastIndexOf('_') == columnName.Length - 1)
					{
						columnName = qGJ.x(columnName, 0, columnName.Length - 1);
					}
					string valueInternalId = response.HR(prefix + "customfieldlist_customfield_value_internalid", i);
					if (valueInternalId == null)
					{
						valueInternalId = response.HR(prefix + "customfieldlist_customfield_searchvalue_internalid", i);
					}
					this.SetColumnValue(tablePrefix, alias, columnName + "_internalid", null, valueInternalId, false, true);
					string valueExternalId = response.HR(prefix + "customfieldlist_customfield_value_externalid", i);
					if (valueExternalId == null)
					{
						valueExternalId = response.HR(prefix + "customfieldlist_customfield_searchvalue_externalid", i);
					}
					this.SetColumnValue(tablePrefix, alias, columnName + "_externalid", null, valueExternalId, false, true);
					string valueTypeId = response.HR(prefix + "customfieldlist_customfield_value_typeid", i);
					if (valueTypeId == null)
					{
						valueTypeId = response.HR(prefix + "customfieldlist_customfield_searchvalue_typeid", i);
					}
					this.SetColumnValue(tablePrefix, alias, columnName + "_typeid", null, valueTypeId, false, true);
				}
			}
			if (names.n() > 0)
			{
				// If there are more value_internalid entries than field ids, for example 2 fields
				// but 5 values, indexes 2 to 4 are added to the pending multi-select before it is
				// written.
				if (fieldCount < response.sf(prefix + "customfieldlist_customfield_value_internalid"))
				{
					int valueCount = response.sf(prefix + "customfieldlist_customfield_value_internalid");
					for (int i = fieldCount; i < valueCount; i++)
					{
						SelectProcedure.AppendCsvValue(names, response.HR(prefix + "customfieldlist_customfield_value_name", i), true);
						SelectProcedure.AppendCsvValue(internalIds, response.HR(prefix + "customfieldlist_customfield_value_internalid", i), false);
						SelectProcedure.AppendCsvValue(externalIds, response.HR(prefix + "customfieldlist_customfield_value_externalid", i), false);
						SelectProcedure.AppendCsvValue(typeIds, response.HR(prefix + "customfieldlist_customfield_value_typeid", i), false);
					}
				}
				this.WriteMultiSelect(tablePrefix, field, internalIds, externalIds, typeIds, names, alias);
				names.A(0);
				internalIds.A(0);
				externalIds.A(0);
				typeIds.A(0);
			}
		}
		/// <summary>
		/// Adds one quoted CSV item. Null becomes "". A comma goes first when builder.n() is
		/// positive. Quotes are doubled only when escapeQuotes is true. For example, a"b becomes
		/// "a""b".
		/// </summary>
		private static void AppendCsvValue(qGG builder, string value, bool escapeQuotes)
		{
			if (value == null)
			{
				value = "";
			}
			if (builder.n() > 0)
			{
				builder.su(",");
			}
			if (escapeQuotes)
			{
				value = value.Replace("\"", "\"\"");
			}
			value = "\"" + value + "\"";
			builder.su(value);
		}
		/// <summary>
		/// Writes the names CSV under the field's column name, and the id lists under _internalids,
		/// _externalids and _typeids, after removing one trailing '_'.
		/// </summary>
		private void WriteMultiSelect(string tablePrefix, TableAliasInfo field, qGG internalIds, qGG externalIds, qGG typeIds, qGG names, string alias)
		{
			string columnName = field.S;
			this.SetValue(tablePrefix, alias, columnName, null, names.ToString());
			if (columnName.LastIndexOf('_') == columnName.Length - 1)
			{
				columnName = qGJ.x(columnName, 0, columnName.Length - 1);
			}
			this.SetValue(tablePrefix, alias, columnName + "_internalids", null, internalIds.ToString());
			this.SetValue(tablePrefix, alias, columnName + "_externalids", null, externalIds.ToString());
			this.SetValue(tablePrefix, alias, columnName + "_typeids", null, typeIds.ToString());
		}
		private void SetValue(string prefix, string alias, string name, string sourceColumn, string value)
		{
			this.SetColumnValue(prefix, alias, name, sourceColumn, value, false, false);
		}
		/// <summary>
		/// Writes one value into currentRow. The key "alias.name" in lower case, for example
		/// "c.email", is looked up in columnAliases, and the value is written to each mapped
		/// target. When there is no mapping, the value is written only if includeAllColumns or
		/// setDirectly is set.
		/// </summary>
		private void SetColumnValue(string prefix, string alias, string name, string sourceColumn, string value, bool hasJoinType, bool setDirectly)
		{
			name = name.ToLower();
			if (!xG.AI(sourceColumn))
			{
				sourceColumn = sourceColumn.ToLower();
			}
			if (this.columnAliases.ContainsKey(alias + "." + name))
			{
				fiB<string> targets = this.columnAliases.p(alias + "." + name);
				for (int i = 0; i < targets.Ha(); i++)
				{
					// When currentRow.st() is true and the source column exists in sourceValues,
					// and hasJoinType is false, the stored source value is copied instead. With
					// setDirectly, the value is written to the row as usual.
					if (this.currentRow.st())
					{
						if (!hasJoinType && !xG.AI(sourceColumn) && this.sourceValues.ContainsKey(sourceColumn))
						{
							if (setDirectly)
							{
								this.currentRow.HD(targets.Xa(i), value);
							}
							else
							{
								this.sourceValues.O(targets.Xa(i).ToLower(), this.sourceValues.e(sourceColumn));
							}
						}
						else
						{
							this.currentRow.HD(targets.Xa(i), value);
						}
					}
					else
					{
						this.currentRow.HD(xG.uc(targets.Xa(i)), value);
					}
				}
			}
			else if (this.includeAllColumns)
			{
				if (this.currentRow.st())
				{
					if (!hasJoinType && !xG.AI(sourceColumn) && this.sourceValues.ContainsKey(sourceColumn))
					{
						if (setDirectly)
						{
							this.currentRow.HD((prefix + name).ToLower(), value);
						}
						else
						{
							this.sourceValues.O((prefix + name).ToLower(), this.sourceValues.e(sourceColumn));
						}
					}
					else
					{
						this.currentRow.HD(prefix + name, value);
					}
				}
				else
				{
					this.currentRow.HD(xG.uc(prefix + name), value);
				}
			}
			else if (setDirectly)
			{
				this.currentRow.HD(xG.uc(prefix + name), value);
			}
		}
		/// <summary>
		/// Maps each custom column under its lower-case script id, its original script id and its
		/// internal id, all pointing to one shared entry. A column is skipped when neither script
		/// id adds a new key.
		/// </summary>
		private void MapCustomFields(EvdeFen.Sql.ColumnInfo[] columns, fzv<string, TableAliasInfo> fields)
		{
			for (int i = 0; i < columns.Length; i++)
			{
				EvdeFen.Sql.ColumnInfo column = columns[i];
				if (xG.Rt(column.GetExtraInfo("other:iscustom"), false))
				{
					string scriptId = xG.Ro(column.GetExtraInfo("other:scriptid"), "").ToLower();
					string origScriptId = xG.Ro(column.GetExtraInfo("other:origscriptid"), "").ToLower();
					if (!((xG.AI(scriptId) || fields.ContainsKey(scriptId)) && (xG.AI(origScriptId) || fields.ContainsKey(origScriptId))))
					{
						TableAliasInfo field = new TableAliasInfo();
						field.S = column.GetColumnName();
						// When the internal column name contains '.', the column name is cut at
						// its last '_' before it is stored.
						if (column.GetExtraInfo("other:internalcolumnname").IndexOf('.') > -1 && field.S.IndexOf('_') > -1)
						{
							string columnName = field.S;
							field.S = qGJ.x(columnName, 0, columnName.LastIndexOf('_'));
						}
						field.C = xG.Ro(column.GetExtraInfo("other:internaltype"), "");
						field.M = column.GetDataType();
						fields.d(scriptId, field);
						if (!xG.AI(column.GetExtraInfo("other:origscriptid")))
						{
							fields.d(origScriptId, field);
						}
						if (!xG.AI(column.GetExtraInfo("other:internalid")))
						{
							fields.d(xG.Ro(column.GetExtraInfo("other:internalid"), "").ToLower(), field);
						}
					}
				}
			}
		}
		/// <summary>
		/// The internal column name is lower-cased and ',' and '.' are replaced by '_'. Its part
		/// after the first '_' is the sub-field, taken only when that '_' is neither the first nor
		/// the last character.
		/// </summary>
		private void MapSearchColumns(EvdeFen.Sql.ColumnInfo[] columns, fzv<string, TableAliasInfo> fields)
		{
			for (int i = 0; i < columns.Length; i++)
			{
				EvdeFen.Sql.ColumnInfo column = columns[i];
				string internalName = column.GetExtraInfo("other:internalcolumnname");
				if (!xG.AI(internalName))
				{
					internalName = internalName.ToLower().Replace(',', '_').Replace('.', '_');
				}
				string searchColumn = xG.Ro(column.GetExtraInfo("other:searchcolumn"), "");
				bool isCustom = xG.Rt(column.GetExtraInfo("other:iscustom"), false);
				string subField = "";
				if (!xG.AI(internalName) && internalName.IndexOf('_') > 0 && internalName.IndexOf('_') < internalName.Length - 1)
				{
					subField = qGJ.Ha(internalName, internalName.IndexOf('_') + 1);
				}
				// The key is the internal name when it differs from the column name. Otherwise, a
				// non-custom column with a search column gets "<search>_searchvalue", plus "_" and
				// the sub-field when that is internalid.
				if (!xG.AI(internalName) && !internalName.Equals(column.GetColumnName().ToLower()))
				{
					TableAliasInfo field = new TableAliasInfo();
					field.S = column.GetColumnName();
					field.C = xG.Ro(column.GetExtraInfo("other:internaltype"), "");
					field.M = column.GetDataType();
					fields.d(internalName, field);
				}
				else if (!isCustom && !xG.AI(searchColumn) && !qGJ.Hu(internalName, searchColumn) && (qGJ.Hu(subField, "internalid") || subField.Equals("")))
				{
					TableAliasInfo field = new TableAliasInfo();
					field.S = column.GetColumnName();
					field.C = xG.Ro(column.GetExtraInfo("other:internaltype"), "");
					field.M = column.GetDataType();
					fields.d(searchColumn + "_searchvalue" + (subField.Equals("") ? "" : "_" + subField), field);
				}
			}
		}
		/// <summary>
		/// Collects only non-custom columns of data type 5. FillRow and ProcessListResponse use
		/// this list to rewrite those values.
		/// </summary>
		private static fiB<TableAliasInfo> GetDateColumns(EvdeFen.Sql.ColumnInfo[] columns)
		{
			fiB<TableAliasInfo> result = new fiB<TableAliasInfo>();
			for (int i = 0; i < columns.Length; i++)
			{
				EvdeFen.Sql.ColumnInfo column = columns[i];
				TableAliasInfo field = new TableAliasInfo();
				bool isCustom = xG.Rt(column.GetExtraInfo("other:iscustom"), false);
				int dataType = column.GetDataType();
				if (dataType == 5 && !isCustom)
				{
					field.S = column.GetColumnName();
					field.C = xG.Ro(column.GetExtraInfo("other:internaltype"), "");
					field.M = dataType;
					result.Add(field);
				}
			}
			return result;
		}
		/// <summary>
		/// Joins the internal names of aggregate columns with ',' after turning their commas into
		/// '_'. For example, "itemList,item,customFieldList" becomes
		/// "itemList_item_customFieldList". A name that is exactly "customFieldList" is always
		/// skipped.
		/// </summary>
		private static string BuildAggregateListNames(string listName, bool filterByList, EvdeFen.Sql.ColumnInfo[] columns)
		{
			string result = "";
			for (int i = 0; i < columns.Length; i++)
			{
				EvdeFen.Sql.ColumnInfo column = columns[i];
				if ("aggregate".Equals(column.GetExtraInfo("other:internaltype")))
				{
					string internalName = xG.Ro(column.GetExtraInfo("other:internalcolumnname"), "");
					if (internalName.Equals("customFieldList"))
					{
						continue;
					}
					// With filtering on and a list name set, only names that start with the list
					// name, end with customFieldList and split into three parts with xG.XP on ','
					// are kept.
					if (!xG.AI(listName) && filterByList && !(internalName.StartsWith(listName) && internalName.EndsWith("customFieldList") && xG.XP(internalName, ',').Length == 3))
					{
						continue;
					}
					if (result.Length > 0)
					{
						result += ",";
					}
					result += internalName.Replace(",", "_");
				}
			}
			return result;
		}
		/// <summary>
		/// Resolves the alias to its table and records the table name, the xG.uc form with one
		/// trailing '_' removed, the join key, the search name, the search type and the alias on a
		/// new ChildTableInfo.
		/// </summary>
		private ChildTableInfo CreateJoinTable(qAx request, string alias, string joinKey)
		{
			string resolvedName = this.cta.GetStatement().GetResolvedTable(alias).GetName();
			TableInfo table = uA.e((IDataConnection)request.DI("connection"), null, null, resolvedName, true, true);
			ChildTableInfo join = new ChildTableInfo();
			join.S = table.GetTableName();
			join.C = xG.uc(table.GetTableName());
			string name = join.C;
			if (join.C.LastIndexOf('_') == join.C.Length - 1)
			{
				join.C = qGJ.x(name, 0, join.C.Length - 1);
			}
			join.g = joinKey;
			join.F = xG.Ro(table.GetExtraInfo("other:searchname"), "");
			join.k = xG.Ro(table.GetExtraInfo("other:searchtype"), "");
			join.X = alias;
			return join;
		}
		/// <summary>
		/// Mode 0 takes a row from csy.DB and other modes from csy.Da. sourceValues is taken from
		/// the same response.sc() that is handed to the row, so SetColumnValue can copy source
		/// values by name.
		/// </summary>
		private void CreateRow(qKl response)
		{
			if (this.resultMode == 0)
			{
				this.currentRow = this.csy.DB();
			}
			else
			{
				this.currentRow = this.csy.Da();
			}
			this.currentRow.sV(true);
			this.currentRow.sE(response.sc());
			this.currentRow.sk(response.sY());
			this.sourceValues = (qGf)(object)response.sc();
		}
		/// <summary>
		/// Mode 0 calls csy.Du right away. Other modes keep the row in bufferedRows, which A
		/// returns.
		/// </summary>
		private void EmitRow()
		{
			this.rowEmitted = true;
			if (this.resultMode == 0)
			{
				this.csy.Du();
				return;
			}
			this.bufferedRows.Add(this.currentRow);
		}
		/// <summary>
		/// Returns the bufferedRows list itself, so rows added after this call also appear in the
		/// returned list.
		/// </summary>
		public fiB<qKl> A()
		{
			fiB<qKl> result = this.bufferedRows;
			return result;
		}
		/// <summary>
		/// seenColumns only grows over the life of this object, so each column name is returned at
		/// most once across all responses.
		/// </summary>
		private string[] FilterNewColumns(string[] columns)
		{
			fiB<string> newColumns = new fiB<string>();
			for (int i = 0; i < columns.Length; i++)
			{
				string column = columns[i];
				if (!this.seenColumns.Contains(column))
				{
					this.seenColumns.Add(column);
					newColumns.Add(column);
				}
			}
			string[] result = new string[newColumns.Ha()];
			for (int j = 0; j < newColumns.Ha(); j++)
			{
				result[j] = newColumns.Xa(j);
			}
			return result;
		}
		/// <summary>
		/// Handles one response. Saving paging state comes first, then a handler is chosen in this
		/// order: count-only, custom value list, join, plain table, list lines. hasResponse and
		/// previousColumnCount are updated last, so the handlers still see the previous response's
		/// values.
		/// </summary>
		public void fG(qKl response)
		{
			this.SavePageState(response);
			this.lastResponse = response;
			this.CreateRow(response);
			if (this.countMode.Equals("CountOnly"))
			{
				// Only the first response of a count-only query emits a row, holding its
				// "totalrecords" value.
				if (!this.hasResponse)
				{
					uA.T(this.countColumns, response.sY("totalrecords"), this.currentRow);
					this.EmitRow();
				}
			}
			else if (this.isCustomTable && "GetList".Equals(this.tableInfo.GetExtraInfo("other:searchname")))
			{
				this.ProcessCustomValueList(this.tableAlias, response);
			}
			else if (this.joinSpecs.Length > 0)
			{
				this.ProcessJoinResponse(this.joinTables, this.tableName, this.tableAlias, response);
			}
			else if (xG.AI(this.listName))
			{
				this.ProcessSimpleResponse(this.tableName, this.tableAlias, response);
			}
			else
			{
				this.ProcessListResponse(this.listName, this.tableName, this.tableAlias, response);
			}
			this.hasResponse = true;
			this.previousColumnCount = response.sc().Count;
		}
		/// <summary>
		/// Shared with the state store under "selectitem", so the metadata and lookup maps stored
		/// on it are reused by later calls.
		/// </summary>
		private SchemaRetrievalInfo selectItem = null;
		/// <summary>
		/// Keyed by lower-case alias. Each inner map takes lower-case script ids and internal ids
		/// to the output column.
		/// </summary>
		private fzv<string, fzv<string, TableAliasInfo>> customFieldsByTable = new fzv<string, fzv<string, TableAliasInfo>>();
		/// <summary>
		/// Keyed by lower-case alias. Each inner map takes response column names, or search-value
		/// keys, to the output column.
		/// </summary>
		private fzv<string, fzv<string, TableAliasInfo>> columnsByTable = new fzv<string, fzv<string, TableAliasInfo>>();
		/// <summary>
		/// Keyed by "alias.column" in lower case. Each value lists the result columns that receive
		/// the value.
		/// </summary>
		private fzv<string, fiB<string>> columnAliases = new fzv<string, fiB<string>>();
		private fiB<TableAliasInfo> dateColumns = new fiB<TableAliasInfo>();
		private fiB<qKl> bufferedRows = new fiB<qKl>();
		private fiB<string> countColumns = new fiB<string>();
		private fiB<string> seenColumns = new fiB<string>();
		private fiB<ChildTableInfo> joinTables = null;
		private qKl currentRow = null;
		private qKl lastResponse = null;
		private TableInfo tableInfo = null;
		/// <summary>
		/// Entries in the form "alias=joinKey". This field stays empty for non-join queries.
		/// </summary>
		private string[] joinSpecs = null;
		private qGf sourceValues = null;
		private zy pageProvider = null;
		private Bnr pageState = null;
		private string apiVersion = "";
		private string countMode = "";
		private string dateTimeSetting = "";
		private string tableAlias = null;
		private string tableName = null;
		private string listName = null;
		/// <summary>
		/// 0 streams each row as soon as it is emitted. Any other value buffers rows in
		/// bufferedRows.
		/// </summary>
		private int resultMode = 0;
		private int versionYear = 2013;
		/// <summary>
		/// Column count of the previous response. FillRow compares against it to skip refilling
		/// rows whose column set has not grown.
		/// </summary>
		private int previousColumnCount = 0;
		private bool includeAllColumns = false;
		private bool hasResponse = false;
		private bool isCustomTable = false;
		private bool rowEmitted = false;
		/// <summary>
		/// Next listid to assign. It restarts at 1 whenever GetInternalId returns an id different
		/// from lastListRecordId.
		/// </summary>
		private int listRowIndex = 1;
		private string lastListRecordId = "";
	}
}
