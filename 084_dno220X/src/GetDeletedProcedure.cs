/*
 * Provider procedures for a SOAP web service, with data passed through qAx items.
 * GetDeletedProcedure fetches deleted records page by page, either through a GetDeleted request
 * built from an XML filter or through a Search then SearchMoreWithId sequence. It reads a
 * "rows@next" token at entry and hands the next token back through pageProvider.tP, with a
 * "pageobj" state-store entry carrying the search id between calls. The two metadata procedures
 * copy catalog fields and "other:" extra info into output rows. The two OAuth classes set up an
 * OAuthRequest: a "1.0" version from Bqq.T gets a realm from the account id, any other version
 * gets state and scope entries.
 */
namespace dno220X
{
	/// <summary>
	/// Collects rows through the IRowReceiver callback fG into csx, then ReadRows turns each
	/// collected row into an output row on item.
	/// </summary>
	internal class GetDeletedProcedure : OperationBase, IProviderOperation, IRowReceiver
	{
		/// <summary>
		/// The qAx passed to ft, kept so the helper methods can read its inputs and write output
		/// rows to it.
		/// </summary>
		private qAx item;

		public string fI()
		{
			return "";
		}

		/// <summary>
		/// Chooses between three paths from the "rows@next" token: no token starts GetDeleted at
		/// page "1", a token starting with "GetDeleted" continues GetDeleted paging, and any other
		/// token is a Search page index.
		/// </summary>
		public void ft(qAx k)
		{
			this.item = k;
			this.j(k);
			this.y();
			// Version number from OperationBase.aH; RunGetDeleted and BuildDeletedFilter compare
			// it against 2015.
			double version = OperationBase.aH(this.o);
			EvdeFen.Sql.TableInfo table = uA.e((EvdeFen.Sql.IDataConnection)k.DI("connection"), null, null, this.cta.GetGetDeleted().GetTableName(), true, true);
			// A table whose "supportgetdeleted" extra info fails xG.Rt (default true) produces no
			// rows, only an optional log message.
			bool flag = !xG.Rt(table.GetExtraInfo("supportgetdeleted"), true);
			if (flag)
			{
				string logFile = this.csz.GetConnectionProperty("logfile");
				int verbosity = (!xG.AI(this.csz.GetConnectionProperty("verbosity"))) ? xG.RX(this.csz.GetConnectionProperty("verbosity"), 1) : 1;
				// The message is written only when xG.AI(logFile) is false and verbosity exceeds
				// 1; with the default verbosity of 1 nothing is logged.
				flag = (xG.AI(logFile) || !(verbosity > 1));
				if (!flag)
				{
					Ex.F(logFile).g(verbosity, "Unable to execute a GetDeleted query on the table " + table.GetTableName() + ". It is not supported by NetSuite.");
				}
			}
			else
			{
				string listName = xG.Ro(table.GetExtraInfo("other:listname"), "");
				BBu query = new BBu();
				query.d(this.csz);
				query.h(this.cta.GetStatement());
				// The query builder gets the statement plus both the table info and the uA.v value
				// under the table alias, so that later calls to W, K, g and Q can read dates and
				// criteria from it.
				query.A(this.cta.GetGetDeleted().GetTable().GetAlias(), uA.e((EvdeFen.Sql.IDataConnection)this.csz, null, null, this.cta.GetGetDeleted().GetTableName(), true, true));
				query.W(this.cta.GetGetDeleted().GetTable().GetAlias(), uA.v(k, this.cta.GetGetDeleted().GetTableName()));
				string nextPage = k.Do("rows@next");
				flag = !xG.AI(nextPage);
				if (flag)
				{
					flag = nextPage.StartsWith("GetDeleted");
					if (flag)
					{
						// Example: the token "GetDeleted|2|5" splits into parts[1]="2" and
						// parts[2]="5". Since 2 < 5, page 2 is requested, and since 3 < 5,
						// pendingPage keeps "GetDeleted|3|5" followed by qGJ.Ha of the token after
						// offset 14 (three part lengths plus two separators). When current has
						// already reached total, nothing is requested.
						string[] parts = xG.Xo(nextPage, true, '|');
						this.BuildDeletedFilter(query, version, table, listName);
						flag = parts.Length > 2;
						if (flag)
						{
							int current = xG.AS(parts[1]);
							int total = xG.AS(parts[2]);
							flag = (current < total);
							if (flag)
							{
								flag = (current + 1 < total);
								if (flag)
								{
									this.pendingPage = parts[0] + "|" + (current + 1) + "|" + parts[2] + qGJ.Ha(nextPage, parts[0].Length + parts[1].Length + parts[2].Length + 2);
								}
								else
								{
									this.pendingPage = qGJ.Ha(nextPage, parts[0].Length + parts[1].Length + parts[2].Length + 2);
									flag = this.pendingPage.StartsWith("|");
									if (flag)
									{
										this.pendingPage = qGJ.Ha(this.pendingPage, 1);
									}
								}
								this.RunGetDeleted(version, parts[1], listName);
							}
						}
						else
						{
							// Tokens with only two parts, such as "GetDeleted|3" written by
							// ReadRows, request the given page directly.
							this.RunGetDeleted(version, parts[1], listName);
						}
					}
					else
					{
						// The token here is a Search page number, and the search id comes from the
						// "pageobj" stored by ReadRows on the first page. If that object exists
						// and xG.AI(searchId) is true, the call returns with no rows.
						string searchId = "";
						string pageIndex = nextPage;
						fix stateStore = (fix)k.DI("statestore");
						Bnr pageObject = (Bnr)stateStore.LI("pageobj");
						flag = (pageObject != null);
						if (flag)
						{
							searchId = pageObject.l;
							flag = xG.AI(searchId);
							if (flag)
							{
								return;
							}
						}
						this.RunSearch(query, table, searchId, pageIndex, listName);
					}
				}
				else
				{
					// With no token this is the first call, so "pageobj" in the state store is
					// passed to Lw before the filter is built and page "1" is requested.
					fix stateStore = (fix)k.DI("statestore");
					stateStore.Lw("pageobj");
					this.BuildDeletedFilter(query, version, table, listName);
					this.RunGetDeleted(version, "1", listName);
				}
			}
		}

		/// <summary>
		/// Builds the getDeletedFilter XML and stores it on this.o under "filter". Custom tables
		/// whose searchname is "GetList" throw instead.
		/// </summary>
		private void BuildDeletedFilter(BBu k, double t, EvdeFen.Sql.TableInfo z, string ac)
		{
			bool isCustomTable = xG.Rt(z.GetExtraInfo("other:iscustomtable"), false);
			bool flag = isCustomTable && "GetList".Equals(z.GetExtraInfo("other:searchname"));
			if (flag)
			{
				string code = "GetDeleted";
				string message = "Unable to get deleted results for {0}.";
				object[] args = new object[1];
				args[0] = this.item.Do("tablename");
				throw BnT.O(code, message, args);
			}
			// Date bounds come from the query builder. Start only gives onOrAfter, start and end
			// give within with searchValue2, and end only gives onOrBefore.
			string startDate = k.W();
			string endDate = k.K();
			qGG filter = new qGG();
			filter.su("      <getDeletedFilter>\r\n");
			flag = !xG.AI(startDate);
			if (flag)
			{
				string dateOperator = "onOrAfter";
				flag = !xG.AI(endDate);
				if (flag)
				{
					dateOperator = "within";
				}
				filter.su(string.Format("        <deletedDate operator=\"{0}\" xmlns=\"urn:core_{1}.platform.webservices.netsuite.com\">\r\n", dateOperator, OperationBase.aR(this.csz)));
				filter.su(string.Format("          <searchValue>{0}</searchValue>\r\n", startDate));
				flag = !xG.AI(endDate);
				if (flag)
				{
					filter.su(string.Format("          <searchValue2>{0}</searchValue2>\r\n", endDate));
				}
				filter.su("        </deletedDate>\r\n");
			}
			else
			{
				flag = !xG.AI(endDate);
				if (flag)
				{
					string dateOperator = "onOrBefore";
					filter.su(string.Format("        <deletedDate platformCore:operator=\"{0}\" xmlns=\"urn:core_{1}.platform.webservices.netsuite.com\">\r\n", dateOperator, OperationBase.aR(this.csz)));
					filter.su(string.Format("          <searchValue>{0}</searchValue>\r\n", endDate));
					filter.su("        </deletedDate>\r\n");
				}
			}
			// Custom tables are filtered by type customRecord. From version 2015 on, the filter is
			// narrowed by scriptId when the table has "other:scriptid".
			flag = isCustomTable;
			if (flag)
			{
				filter.su(string.Format("        <type platformCore:operator=\"anyOf\" xmlns=\"urn:core_{0}.platform.webservices.netsuite.com\">\r\n           <searchValue>customRecord</searchValue>\r\n        </type>\r\n", OperationBase.aR(this.csz)));
				flag = (t >= 2015d && !xG.AI(z.GetExtraInfo("other:scriptid")));
				if (flag)
				{
					filter.su(string.Format("        <scriptId platformCore:operator=\"is\" xmlns=\"urn:core_{0}.platform.webservices.netsuite.com\">{1}</scriptId>\r\n", OperationBase.aR(this.csz), z.GetExtraInfo("other:scriptid")));
				}
			}
			else
			{
				// Other tables use their name as the record type, cut with qGJ.x at "_" plus the
				// list name when that suffix occurs, then rebuilt from a lowercased
				// qGJ.x(recordType,0,1) and qGJ.Ha(recordType,1).
				string recordType = z.GetTableName();
				flag = (xG.AI(ac) || !(recordType.IndexOf("_" + ac) > -1));
				if (!flag)
				{
					recordType = qGJ.x(recordType, 0, recordType.IndexOf("_" + ac));
				}
				recordType = qGJ.x(recordType, 0, 1).ToLower() + qGJ.Ha(recordType, 1);
				filter.su(string.Format("        <type operator=\"anyOf\" xmlns=\"urn:core_{0}.platform.webservices.netsuite.com\">\r\n          <searchValue>{1}</searchValue>\r\n        </type>\r\n", OperationBase.aR(this.csz), recordType));
			}
			filter.su("      </getDeletedFilter>\r\n");
			this.o.HD("filter", filter.ToString());
		}

		/// <summary>
		/// Runs one SearchDeletedOperation page. Passing this as the receiver routes the returned
		/// rows into fG, so csx is cleared first and ReadRows then sees only this page's rows.
		/// </summary>
		private void RunGetDeleted(double k, string t, string z)
		{
			this.operation = "GetDeleted";
			// Only versions of 2015 or later send "pageindex". If xG.AI(t) is true, the page index
			// falls back to "1".
			bool flag = k >= 2015d;
			if (flag)
			{
				flag = xG.AI(t);
				if (flag)
				{
					this.o.HD("pageindex", "1");
				}
				else
				{
					this.o.HD("pageindex", t);
				}
			}
			this.csx.Clear();
			this.S(new SearchDeletedOperation(), this.item, this.o, this);
			this.ReadRows(z, t);
		}

		/// <summary>
		/// Runs one Search page. When no search id is known, the request XML is built from the
		/// statement's criteria with only internalId as a result column.
		/// </summary>
		private void RunSearch(BBu k, EvdeFen.Sql.TableInfo t, string z, string ac, string af)
		{
			this.operation = "Search";
			this.o.HD("bodyfieldsonly", "true");
			bool flag = !xG.AI(this.csz.GetConnectionProperty(Bnw.B));
			if (flag)
			{
				// Page size comes from the Bnw.B connection property when xG.AI on it is false,
				// otherwise it is 25.
				this.o.HD("pagesize", this.csz.GetConnectionProperty(Bnw.B));
			}
			else
			{
				this.o.HD("pagesize", string.Concat(25));
			}
			flag = xG.AI(z);
			if (flag)
			{
				string namespaceUri = xG.Ro(t.GetExtraInfo("other:namespaceuri"), "");
				k.g(this.cta.GetStatement());
				string request = "";
				string version = OperationBase.aR(this.csz);
				string searchName = xG.Ro(t.GetExtraInfo("other:searchname"), "");
				string criteria = k.Q();
				string columns = "<platformSearch:columns><platformSearch:basic><platformCommon:internalId/></platformSearch:basic></platformSearch:columns>";
				flag = !xG.AI(searchName);
				if (flag)
				{
					// Advanced transaction and item searches that have "other:searchtype" replace
					// the table's namespace URI with a versioned sales or accounting namespace.
					flag = searchName.Equals("TransactionSearchAdvanced") && !xG.AI(t.GetExtraInfo("other:searchtype"));
					if (flag)
					{
						namespaceUri = string.Format("urn:sales_{0}.transactions.webservices.netsuite.com", version);
					}
					else
					{
						flag = searchName.Equals("ItemSearchAdvanced") && !xG.AI(t.GetExtraInfo("other:searchtype"));
						if (flag)
						{
							namespaceUri = string.Format("urn:accounting_{0}.lists.webservices.netsuite.com", version);
						}
					}
				}
				request = "<search xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n  <searchRecord xmlns:platformSearch=\"{1}\" xsi:type=\"platformSearch:{2}\">\r\n{3}{4}  </searchRecord>\r\n</search>";
				request = string.Format(request, new object[]
				{
					version,
					namespaceUri,
					searchName,
					criteria,
					columns
				});
				this.o.HD("query", request);
			}
			this.o.HD("searchid", z);
			this.o.HD("pageindex", ac);
			// csx is cleared only when a search id is present; the first-page path leaves csx as
			// it was.
			flag = !xG.AI(z);
			if (flag)
			{
				this.csx.Clear();
			}
			// Page "1" starts a new SearchOperation on item. Any other page continues the search
			// with SearchMoreWithIdOperation on csy.
			flag = ac.Equals("1");
			if (flag)
			{
				this.S(new SearchOperation(), this.item, this.o, this);
			}
			else
			{
				this.S(new SearchMoreWithIdOperation(), this.csy, this.o, this);
			}
			this.ReadRows(af, ac);
		}

		/// <summary>
		/// k is the list name and t the requested page. For each row collected in csx this sets
		/// InternalId and deleteby, publishes the next page token on row 0, and ends the row with
		/// item.Du().
		/// </summary>
		private void ReadRows(string k, string t)
		{
			bool isGetDeleted = this.operation.Equals("GetDeleted");
			qGf sharedKeys = (qGf)this.item.DI("sharedkeyindex");
			zy pageProvider = (zy)this.item.DI("pageprovider");
			// An empty GetDeleted page for a table with a list name still sets the token "1" on
			// the page provider.
			bool flag = this.csx.M() == 0 && !xG.AI(k) && isGetDeleted;
			if (flag)
			{
				pageProvider.tP("1");
			}
			int pageIndex = xG.RX(t, 0);
			int row = 0;
			while (row < this.csx.M())
			{
				qKl record = this.csx.K(row);
				// The shared key index is applied to item.DB() once, the first time st() reports
				// false and the index exists.
				flag = (!this.item.DB().st() && sharedKeys != null);
				if (flag)
				{
					this.item.DB().sV(true);
					this.item.DB().sE(sharedKeys);
				}
				// The id is taken from the first of three columns that xG.AI does not reject:
				// searchrow_internalid, record_internalid, then internalid_searchvalue_internalid.
				string internalId = record.sY("searchrow_internalid");
				flag = xG.AI(internalId);
				if (flag)
				{
					internalId = record.sY("record_internalid");
				}
				flag = xG.AI(internalId);
				if (flag)
				{
					internalId = record.sY("internalid_searchvalue_internalid");
				}
				flag = !xG.AI(internalId);
				if (flag)
				{
					this.item.XG("InternalId", internalId);
					this.item.XG("deleteby", "InternalId");
				}
				flag = (row == 0 && isGetDeleted);
				if (flag)
				{
					// Example: on page 2 with totalpages 5 the token becomes "GetDeleted|3", which
					// ft handles on its two-part path. On the last page a list name leads to the
					// token "1" instead.
					int totalPages = xG.RX(record.sY("totalpages"), 0);
					flag = (totalPages > pageIndex);
					if (flag)
					{
						pageProvider.tP("GetDeleted|" + (pageIndex + 1));
					}
					else
					{
						flag = !xG.AI(k);
						if (flag)
						{
							pageProvider.tP("1");
						}
					}
				}
				else
				{
					flag = (row == 0);
					if (flag)
					{
						// The first Search page stores the search id and total pages as "pageobj"
						// so later calls can continue with SearchMoreWithId.
						fix stateStore = (fix)this.item.DI("statestore");
						Bnr pageObject = (Bnr)stateStore.LI("pageobj");
						flag = (pageObject == null);
						if (flag)
						{
							int totalPages = xG.RX(record.sY("totalpages"), 0);
							pageObject = new Bnr();
							pageObject.l = record.sY("searchid");
							pageObject.o = totalPages;
							stateStore.Yk("pageobj", pageObject);
						}
						// A page index of 0, which xG.RX returns as its default, is treated as
						// page 1. Example: page 1 with 3 total pages gives the token "2".
						flag = (pageIndex == 0);
						if (flag)
						{
							pageIndex++;
						}
						flag = (pageObject.o > pageIndex);
						if (flag)
						{
							pageProvider.tP(string.Concat(pageIndex + 1));
						}
					}
				}
				this.item.Du();
				row++;
			}
		}

		/// <summary>
		/// IRowReceiver callback. The operations started through S hand each result row here,
		/// appending it to csx.
		/// </summary>
		public void fG(qKl k)
		{
			this.csx.Add(k);
		}

		private string pendingPage = null;

		/// <summary>
		/// Holds "GetDeleted" or "Search" and decides how ReadRows forms the next-page token.
		/// </summary>
		private string operation = "";
	}
	internal class GetExtraColumnInfoProcedure : OperationBase, IProviderOperation
	{
		public string fI()
		{
			return "";
		}

		/// <summary>
		/// Writes one output row per column of the named table. The iscustom and islist fields
		/// default to "false" when xG.AI rejects the extra info.
		/// </summary>
		public void ft(qAx t)
		{
			this.j(t);
			string tableName = t.Do("tablename");
			bool flag = xG.AI(tableName);
			if (flag)
			{
				// Without a table name the call throws Ew with code "500" before any column is
				// read.
				throw new Ew("500", "A tablename must be specified to retrieve extra column information.");
			}
			EvdeFen.Sql.ColumnInfo[] columns = uA.F(t, tableName);
			int index = 0;
			while (columns != null && index < columns.Length)
			{
				t.XG("catalogname", columns[index].GetCatalogName());
				t.XG("schemaname", columns[index].GetSchemaName());
				t.XG("tablename", columns[index].GetTableName());
				t.XG("columnname", columns[index].GetColumnName());
				t.XG("datatypename", columns[index].GetDataTypeName());
				t.XG("datatype", string.Concat(columns[index].GetDataType()));
				t.XG("length", string.Concat(columns[index].GetColumnSize()));
				t.XG("numericprecision", string.Concat(columns[index].GetPrecision()));
				t.XG("numericscale", string.Concat(columns[index].GetScale()));
				t.XG("isnullable", string.Concat(columns[index].GetIsNullable()));
				t.XG("description", columns[index].GetDescription());
				t.XG("ordinal", string.Concat(columns[index].GetOrdinal()));
				t.XG("isautoincrement", string.Concat(columns[index].GetIsAutoIncrement()));
				t.XG("isdbgenerated", string.Concat(columns[index].GetIsDbGenerated()));
				t.XG("isreadonly", string.Concat(columns[index].GetIsReadonly()));
				t.XG("iskey", string.Concat(columns[index].GetIsKey()));
				t.XG("ishidden", string.Concat(columns[index].GetIsHidden()));
				t.XG("internalcolumnname", columns[index].GetExtraInfo("other:internalcolumnname"));
				t.XG("internaltype", columns[index].GetExtraInfo("other:internaltype"));
				t.XG("customfieldlistname", columns[index].GetExtraInfo("other:customfieldlistname"));
				t.XG("searchcolumn", columns[index].GetExtraInfo("other:searchcolumn"));
				t.XG("selecttype", columns[index].GetExtraInfo("other:selecttype"));
				t.XG("internalid", columns[index].GetExtraInfo("other:internalid"));
				t.XG("scriptid", columns[index].GetExtraInfo("other:scriptid"));
				t.XG("criteriatype", columns[index].GetExtraInfo("other:criteriatype"));
				t.XG("values", columns[index].GetExtraInfo("other:values"));
				flag = !xG.AI(columns[index].GetExtraInfo("other:iscustom"));
				if (flag)
				{
					t.XG("iscustom", columns[index].GetExtraInfo("other:iscustom"));
				}
				else
				{
					t.XG("iscustom", "false");
				}
				t.XG("criteriacolumnname", columns[index].GetExtraInfo("other:criteriacolumnname"));
				t.XG("maxoccurance", columns[index].GetExtraInfo("other:maxoccurance"));
				flag = !xG.AI(columns[index].GetExtraInfo("other:islist"));
				if (flag)
				{
					t.XG("islist", columns[index].GetExtraInfo("other:islist"));
				}
				else
				{
					t.XG("islist", "false");
				}
				t.XG("childtable", columns[index].GetExtraInfo("other:childtable"));
				t.Du();
				index++;
			}
		}
	}
	internal class GetExtraTableInfoProcedure : OperationBase, IProviderOperation
	{
		public string fI()
		{
			return "";
		}

		public void ft(qAx t)
		{
			this.j(t);
			EvdeFen.Sql.TableInfo[] k = null;
			// Any exception from GetTables is swallowed, leaving k null, so the loop produces no
			// rows.
			try
			{
				k = this.csz.GetTables(null, null, null);
			}
			catch (System.Exception)
			{
			}
			int ac = 0;
			while (k != null && ac < k.Length)
			{
				this.csy.XG("catalogname", k[ac].GetCatalogName());
				this.csy.XG("schemaname", k[ac].GetSchemaName());
				this.csy.XG("tablename", k[ac].GetTableName());
				this.csy.XG("tabletype", k[ac].GetTableType());
				this.csy.XG("description", k[ac].GetRemark());
				this.csy.XG("ishidden", string.Concat(k[ac].GetIsHidden()));
				this.csy.XG("internalid", k[ac].GetExtraInfo("other:internalid"));
				this.csy.XG("scriptid", k[ac].GetExtraInfo("other:scriptid"));
				bool flag = !xG.AI(k[ac].GetExtraInfo("other:iscustomtable"));
				if (flag)
				{
					this.csy.XG("iscustomtable", k[ac].GetExtraInfo("other:iscustomtable"));
				}
				else
				{
					this.csy.XG("iscustomtable", "false");
				}
				this.csy.XG("schemafile", k[ac].GetExtraInfo("other:schemafile"));
				this.csy.XG("namespaceuri", k[ac].GetExtraInfo("other:namespaceuri"));
				this.csy.XG("searchtype", k[ac].GetExtraInfo("other:searchtype"));
				this.csy.XG("searchname", k[ac].GetExtraInfo("other:searchname"));
				this.csy.XG("listname", k[ac].GetExtraInfo("other:listname"));
				this.csy.XG("subtype", k[ac].GetExtraInfo("other:subtype"));
				this.csy.XG("costingmethod", k[ac].GetExtraInfo("other:costingmethod"));
				this.csy.XG("joincolumnnames", k[ac].GetExtraInfo("other:joincolumnnames"));
				this.csy.XG("joincolumntypes", k[ac].GetExtraInfo("other:joincolumntypes"));
				this.csy.XG("joincriterianames", k[ac].GetExtraInfo("other:joincriterianames"));
				this.csy.XG("joincriteriatypes", k[ac].GetExtraInfo("other:joincriteriatypes"));
				// The extra-info key "supportgetdeleted" is written out as "supportsgetdeleted",
				// defaulting to "false".
				flag = !xG.AI(k[ac].GetExtraInfo("supportgetdeleted"));
				if (flag)
				{
					this.csy.XG("supportsgetdeleted", k[ac].GetExtraInfo("supportgetdeleted"));
				}
				else
				{
					this.csy.XG("supportsgetdeleted", "false");
				}
				t.Du();
				ac++;
			}
		}
	}
	internal class GetOAuthAccessTokenOperation : qzp
	{
		/// <summary>
		/// Configures the access-token request. The version comes from Bqq.T on the connection and
		/// decides between the realm-based path and the state/scope path. Every path that does not
		/// throw ends by setting HMAC-SHA256 through yq.
		/// </summary>
		public override void Hq(qAx a, OAuthRequest b)
		{
			EvdeFen.Sql.IDataConnection dataConnection = (EvdeFen.Sql.IDataConnection)a.DI("connection");
			string text = Bqq.T(dataConnection);
			b.C(text);
			string text2 = a.Do("accountid");
			bool flag = xG.RA(text, "1.0");
			if (flag)
			{
				flag = !xG.AI(text2);
				if (flag)
				{
					text2 = OperationBase.F(a.Do("accountid"));
					b.GI().O("realm", text2);
				}
				else
				{
					throw BnT.O("", "An account must be specified in order to login to NetSuite.", new object[0]);
				}
				b.GI().O("realm", text2);
				// AuthKey takes precedence over AuthSecret when passed to yw.
				flag = !xG.AI(a.Do("AuthKey"));
				if (flag)
				{
					b.yw(a.Do("AuthKey"));
				}
				else
				{
					flag = !xG.AI(a.Do("AuthSecret"));
					if (flag)
					{
						b.yw(a.Do("AuthSecret"));
					}
				}
			}
			else
			{
				// Versions other than "1.0" throw for the SuiteTalk schema.
				flag = xG.RA(dataConnection.GetSchemaName(), "SuiteTalk");
				if (flag)
				{
					throw new Ew("OAuth", "OAuth 2.0 is not available for the SuiteTalk schema.");
				}
				b.wq("useBasicAuthToGetToken");
				flag = xG.AI(dataConnection.GetConnectionProperty("oauthclientid"));
				if (flag)
				{
					b.Z("https://oauth.connector.example/oauth/");
				}
				// In APP mode without a client id, state defaults to the CallbackURL property or a
				// localhost address, and scope to "restlets rest_webservices". With a client id,
				// scope must come from the input or the connection, and an account id is required
				// in both cases.
				flag = xG.RA(a.Do("AuthMode"), "APP");
				if (flag)
				{
					flag = xG.AI(dataConnection.GetConnectionProperty("oauthclientid"));
					if (flag)
					{
						b.Z("https://oauth.connector.example/oauth/");
						flag = !xG.AI(dataConnection.GetConnectionProperty("CallbackURL"));
						if (flag)
						{
							b.GI().O("state", dataConnection.GetConnectionProperty("CallbackURL"));
						}
						else
						{
							b.GI().O("state", "http://localhost:33333");
						}
					}
					else
					{
						flag = !b.GI().ContainsKey("state");
						if (flag)
						{
							b.GI().O("state", "NetSuite_Required_State_");
						}
					}
					flag = xG.AI(dataConnection.GetConnectionProperty("oauthclientid"));
					if (flag)
					{
						b.l("restlets rest_webservices");
						b.GI().O("scope", "restlets rest_webservices");
					}
					else
					{
						flag = (xG.AI(Bqq.y(a.Do("scope"))) && xG.RA("APP", a.Do("AuthMode")));
						if (flag)
						{
							flag = xG.AI(Bqq.y(dataConnection.GetConnectionProperty("scope")));
							if (flag)
							{
								throw new Ew("OAuth", "When using OAuth 2.0, NetSuite requires that a scope be provided. Either specify the scope in the connection properties, or in the input while calling the GetOAuthAccessToken procedure.");
							}
							b.l(Bqq.y(dataConnection.GetConnectionProperty("scope")));
							b.GI().O("scope", Bqq.y(dataConnection.GetConnectionProperty("scope")));
						}
					}
					flag = xG.AI(text2);
					if (flag)
					{
						throw new Ew("OAuth", "When using OAuth 2.0, NetSuite requires that an AccountID be provided.");
					}
				}
				else
				{
					// Modes other than APP remove any "state" entry.
					flag = b.GI().ContainsKey("state");
					if (flag)
					{
						b.GI().Remove("state");
					}
				}
			}
			flag = !xG.AI(a.Do("authtoken"));
			if (flag)
			{
				b.yy(a.Do("authtoken"));
			}
			b.yq("HMAC-SHA256");
		}

		/// <summary>
		/// Copies the values returned by b.GG() and b.ou() into the output fields before the base
		/// handling runs.
		/// </summary>
		public override void Hz(qAx a, OAuthRequest b)
		{
			a.XG("OAuthAccessTokenSecret", b.GG());
			a.XG("OAuthRefreshToken", b.ou());
			base.Hz(a, b);
		}
	}
	internal class GetOAuthAuthorizationUrlOperation : qzz
	{
		/// <summary>
		/// Prepares the authorization request and keeps it in this.oauth. Vt reads that field, so
		/// VJ must run first.
		/// </summary>
		public override void VJ(qAx a, OAuthRequest b)
		{
			EvdeFen.Sql.IDataConnection dataConnection = (EvdeFen.Sql.IDataConnection)a.DI("connection");
			string text = Bqq.T(dataConnection);
			b.C(text);
			bool flag = xG.RA(text, "1.0");
			if (flag)
			{
				string text2 = a.Do("accountid");
				flag = !xG.AI(text2);
				if (flag)
				{
					text2 = OperationBase.F(a.Do("accountid"));
					b.GI().O("realm", text2);
				}
				else
				{
					throw BnT.O("", "An account must be specified in order to login to NetSuite.", new object[0]);
				}
			}
			else
			{
				// Versions other than "1.0" always get a state entry, plus a default scope when
				// there is no client id, or a required scope otherwise.
				flag = !b.GI().ContainsKey("state");
				if (flag)
				{
					b.GI().O("state", "NetSuite_Required_State_");
				}
				flag = xG.AI(dataConnection.GetConnectionProperty("oauthclientid"));
				if (flag)
				{
					b.l("restlets rest_webservices");
					b.GI().O("scope", "restlets rest_webservices");
				}
				else
				{
					flag = xG.RA(dataConnection.GetSchemaName(), "SuiteTalk");
					if (flag)
					{
						throw new Ew("OAuth", "OAuth 2.0 is not available for the SuiteTalk schema.");
					}
					flag = xG.AI(Bqq.y(a.Do("scope")));
					if (flag)
					{
						flag = xG.AI(Bqq.y(dataConnection.GetConnectionProperty("scope")));
						if (flag)
						{
							throw new Ew("OAuth", "When using OAuth 2.0, NetSuite requires that a scope be provided. Either specify the scope in the connection properties, or in the input while calling the GetOAuthAuthorizationUrl procedure.");
						}
						b.l(Bqq.y(dataConnection.GetConnectionProperty("scope")));
						b.GI().O("scope", Bqq.y(dataConnection.GetConnectionProperty("scope")));
					}
				}
			}
			b.yq("HMAC-SHA256");
			this.oauth = b;
		}

		/// <summary>
		/// For version "1.0", AuthToken is filled from GN(), while AuthSecret and AuthKey both get
		/// the value of GG().
		/// </summary>
		public override void Vt(qAx a, string b)
		{
			EvdeFen.Sql.IDataConnection dataConnection = (EvdeFen.Sql.IDataConnection)a.DI("connection");
			string text = Bqq.T(dataConnection);
			this.oauth.C(text);
			bool flag = xG.RA("1.0", text);
			if (flag)
			{
				a.XG("AuthToken", this.oauth.GN());
				a.XG("AuthSecret", this.oauth.GG());
				a.XG("AuthKey", this.oauth.GG());
			}
			base.Vt(a, b);
		}

		/// <summary>
		/// Set by VJ and read by Vt; until VJ runs it is null.
		/// </summary>
		private OAuthRequest oauth = null;
	}
}
