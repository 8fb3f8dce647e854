/*
 * Three statement handlers for the contacts connection; each one sends requests and also receives
 * the parsed rows through its own Z callback. InsertOperation builds one body for a plain INSERT,
 * or for INSERT with SELECT it sends batches of up to 200 contacts read from a temp table and
 * collects each created id and outcome. ListTableColumnsOperation loads fixed columns from an .rsd
 * file, then pages through the user's connections and adds a string column for each new
 * user-defined key. ListTablesOperation reports a fixed PeopleConnections view, then one table per
 * contact group. Paging in both list handlers depends on Z storing each row's nextpagetoken in a
 * field that the do/while loop in xF reads.
 */
using System;
using System.Data.Common;
using System.Linq;
using EvdeFen.Sql;
using EvdeFen.Utilities;
using EvdeFen.Json;

namespace quabera {
    	/// <summary>
    	/// Receives rows from its own response parser through Z; the fields at the end carry state
    	/// between xF, SendRequest and Z.
    	/// </summary>
    	class InsertOperation : IStatementHandler, IRowReceiver {

            public void xF(ContactsConnection conn, EvdeFen.Sql.SqlParser sqlParser, StatementFlags rsch) {

                // resultSet must be set before SendRequest, because the parser built there writes
                // into it.
                this.resultSet = rsch.j();
                string tableName = sqlParser.GetStatement().GetTableName();
                EvdeFen.Sql.TableInfo tableInfo = StatementHelper.C(conn, tableName, true);
				TableColumns resolver = StatementHelper.w(this.resultSet, tableName);
                // An INSERT with a SELECT source is treated as a batch insert and reads its rows
                // from a temp table.
                bool isBatchOptimized = sqlParser.GetInsert().GetSelect() != null;

                // Batch mode requires the table's supportsbulkinsert flag, which
                // ListTablesOperation sets to "true" for each contact-group table.
                if (isBatchOptimized && !CT.Oa(tableInfo.GetExtraInfo("other:supportsbulkinsert"), false))
                    throw GoogleContactsErrorMgr.j("400", CT.pL("The table {0} does not support bulk {1}", tableName, "Insert"));

                // Among system contact groups only My Contacts and Starred accept inserts; any
                // other system group table throws with code 400.
                if (CT.Og(tableInfo.GetExtraInfo("groupType"), "SYSTEM_CONTACT_GROUP") && !CT.Og(tableName, "My Contacts") && !CT.Og(tableName, "Starred"))
                    throw GoogleContactsErrorMgr.j("400", "Contact cannot be inserted into {0} Contact Group", tableName);

                var req = new ContactsRequestBuilder(sqlParser.GetStatement(), resolver);
                req.G(tableInfo);
                req.L(sqlParser.GetStatementType());
                req.D(isBatchOptimized);
                ((RequestBuilderBase)req).T();

                // Batch requests go to people:batchCreateContacts and read results at
                // /json/createdPeople. Single inserts use the builder's endpoint and the table's
                // singlerelativexPath, which is "/json" for group tables.
                string endPoint = (isBatchOptimized ? "people:batchCreateContacts" : ((RequestBuilderBase)req).H());
                relativePath = isBatchOptimized ? "/json/createdPeople" : tableInfo.GetExtraInfo("other:singlerelativexPath");
                request = ContactTableHelper.P(conn, endPoint);

                if (isBatchOptimized)
                {
                    // A non-null sourceConnection is how Z and the code after this branch tell
                    // batch mode apart.
                    this.sourceConnection = conn.xi();

                    ExecuteBatch(conn, this.resultSet, sqlParser, tableInfo, resolver);

				} else {
                    // The single-insert body is built from the column values that req.u() returns.
                    SendRequest(ContactTableHelper.C(conn, this.resultSet, sqlParser, req.u(), tableInfo, resolver));
                }

				// In batch mode the id and Success rows gathered by Z go back through
				// StatementHelper.u. A single insert reports the count and the parsed items
				// instead, and only when at least one item arrived.
				if (this.sourceConnection != null) {
                    StatementHelper.u(null, this.sourceConnection, this.results);
				
				} else if (this.items.Vs() > 0) {
                    StatementOutcome.m(this.resultSet, this.items.Vs());
                    StatementOutcome.T(this.resultSet, this.items);
				}	

                this.resultSet.MY();
            }
			
			public void Vc(CommandIterator filterInfo, StatementFlags rsch) {
				
			}
			
			/// <summary>
			/// Indicates whether complete filters have been pushed down or not.
			/// </summary>
			/// <returns>false</returns>
			public bool iE(StatementFlags rsch) {
				return false;
			}

			public void Z(OperationContext rowOp) {
                QFu batchItem = rowOp.Mg();

				if (this.sourceConnection != null) {
                    // The contact id is element 1 of person.resourcename split on "/", so
                    // "people/c1" gives "c1"; when that element is missing, the id becomes "".
                    string id = CT.pm(batchItem.Mp("person.resourcename"), "/").ElementAtOrDefault(1) ?? "";
                    // Success is true only when the item's httpStatusCode matches "200".
                    bool success = CT.Og(batchItem.Mp("httpStatusCode"), "200");
                    QFu row = rowOp.Ms();
					row.Vh("id", id);
					row.Vh("Success", "" + success);
					
					this.results.Add(row);
				} else {
                    this.items.Add(batchItem);
                }
			}
			
			/// <summary>
			/// Constructs and executes batch update and processes the responses. Optimized for multiple inserts converted from one insert.
			/// </summary>
			private void ExecuteBatch(ContactsConnection conn, OperationContext rSet, SqlParser sqlParser, TableInfo tableInfo, TableColumns resolver) {
				
				TempTables sourceConn = conn.xi();
				string tableName = sqlParser.GetStatement().GetTableName();
				JsonBodyBuilder reqObj = new JsonBodyBuilder();
				TempTableReader dt = null;
				
				try {
					// The SELECT's table is opened as a temp table; failures are rethrown as SV
					// with the inner error message.
					dt = sourceConn.S(new SqlTable(sqlParser.GetInsert().GetSelect().GetTableName()));
				} catch (System.Exception ex) {
					throw new SV(InnerErrorMessage.w(ex));
				}
                
				// W and bfn are read in parallel: src[i] is the source column for the target
				// column colList[i].
				var resolver2 = new InsertSelectColumns(dt, sqlParser, resolver, conn);
				
				string[] src = resolver2.W;
                EvdeFen.Sql.ColumnInfo[] colList = resolver2.bfn;
				string groupResourceName = "";
                // For ContactGroups the group resource name stays "", yet the membership path is
                // still written for each contact.
                if (!CT.Og(tableName, "ContactGroups")) {
                    groupResourceName = "contactGroups/" + tableInfo.GetExtraInfo("groupId");
                }

				int rowIndex = 0;
				while (dt.bJ()) {
					
					// extraInfo and rowCount are new for each row, so array indexes restart at 0
					// for every contact.
					var extraInfo = new xZY<string, string>();
					var rowCount = new xZY<string, int>();
					String modPath = "contacts[" + rowIndex + "]/contactPerson/";
					reqObj.S("/json/contacts[" + rowIndex + "]/contactPerson/memberships[0]/contactGroupMembership/contactGroupResourceName", groupResourceName, Qu<BodyValueKind>.Y);
					
					for (int colIndex=0; colIndex < src.Length; colIndex++) {
						
						if (dt.xY(dt.xs(src[colIndex]))) {
							var column = colList[colIndex];
							string colVal = dt.xp(dt.xs(src[colIndex]));
							
							if (column.GetIsReadonly()) {
                                throw GoogleContactsErrorMgr.j("500", CT.pS("The column {0} is a read-only column", column.GetColumnName()));
                            }
							// modPath puts every value under this row's
							// contacts[rowIndex]/contactPerson/ element, and isbatch is true.
							ContactTableHelper.s(conn, rSet, sqlParser, column, colVal, reqObj, tableName, "", modPath, true, extraInfo, rowCount);

						}
					}
					
					ContactTableHelper.f(resolver, reqObj, modPath, extraInfo, rowCount);
					rowIndex++;
										
					// After 200 contacts the request is completed and sent, reqObj.h() is called,
					// and indexes restart at 0; 450 rows go out as 200, 200 and 50.
					if (rowIndex == 200) {
						rowIndex = 0;
                        // readMask and sources are added only at send time, after all contacts of
                        // the chunk have been written.
                        reqObj.S("/json/readMask", "names", Qu<BodyValueKind>.Y);
                        reqObj.S("/json/sources[0]", "READ_SOURCE_TYPE_CONTACT", Qu<BodyValueKind>.Y);
						this.SendRequest(reqObj.ToString());
						reqObj.h();
					}
				}
				// A final request is sent only for leftover rows, so 400 rows make exactly two
				// requests.
				if (rowIndex != 0) {
					//finish pending request
                    reqObj.S("/json/readMask", "names", Qu<BodyValueKind>.Y);
                    reqObj.S("/json/sources[0]", "READ_SOURCE_TYPE_CONTACT", Qu<BodyValueKind>.Y);
					this.SendRequest(reqObj.ToString());
				}
			}
			
			/// <summary>
			/// Launch request and process response.
			/// </summary>			
			private void SendRequest(string reqBodyStr) {
                // A new sender and a new parser are made on each call. The parser feeds Z and
                // reads rows at relativePath, so request and relativePath must be set first.
                this.responder = new RequestSender(this.request, ContactTableHelper.C(this.resultSet, this, this.relativePath, null));
                this.responder.j(new ResponseErrorListener());
                this.responder.o(reqBodyStr);
                this.responder.y();
			}

            /// <summary>
            /// items collects parsed items for a single insert; results collects id and Success
            /// rows in batch mode.
            /// </summary>
            private xdd<QFu> items = new xdd<QFu>();
            private QVm<QFu> results = new QVm<QFu>();
            private TempTables sourceConnection = null;
            private RequestSender responder = null;
            private ServiceRequest request = null;
            private string relativePath;
            private OperationContext resultSet = null;
		
		}

    	/// <summary>
    	/// Lists a table's columns: the columns from an .rsd file, plus one column for each
    	/// user-defined key found on the user's connections.
    	/// </summary>
    	class ListTableColumnsOperation : IStatementHandler, IRowReceiver {
			
            public void xF(ContactsConnection conn, EvdeFen.Sql.SqlParser sqlParser, StatementFlags rsch) {
                OperationContext rSet = rsch.j();

                // The table comes from the tableName value of the operation context, not from the
                // SQL text.
                string tableName = rSet.Mb("tableName");
                EvdeFen.Sql.TableInfo ti = StatementHelper.C(conn, tableName, true);

                // PeopleConnections reads its own column file, and every other table uses
                // ContactsInternal.rsd.
                if (CT.Og(tableName, "PeopleConnections"))
                {
                    QZi.A(tableName, "PeopleConnectionsInternal.rsd", this.columns, conn);
                }
                else
                {
                    QZi.A(tableName, "ContactsInternal.rsd", this.columns, conn);
                }

                // The loop repeats while Z has left a token; responder.e() runs the parser, and
                // the parser calls Z for each connection.
                do {
                    // pageSize can be upto 1000
                    string url = "people/me/connections?pageSize=1000&personFields=UserDefined";

					if (!(CT.jF(pageToken))) {
						url += "&pageToken=" + pageToken;
                    }
					
                    ColumnValueMap customMap = new ColumnValueMap();
                    // Mapping json/nextPageToken to a nextpagetoken column makes the page token
                    // arrive in every row that Z receives.
                    customMap.f("json/nextPageToken", "nextpagetoken");
                   
                    var p = ContactTableHelper.C(rSet, this, "/json/connections", customMap);
					ServiceRequest request = ContactTableHelper.P(conn, url);
					
					RequestSender responder = new RequestSender(request, p);
					
					responder.j(new ResponseErrorListener());
					
					responder.e();

                } while (!CT.jF(pageToken));

				// Each distinct key becomes a string column marked userDefined, with rel_type
				// "key" and valueType "value"; item.w, which may carry the "_1" suffix, is given
				// as its name.
				using (ListEnumerator<UserDefinedKey> keys = this.userDefinedKeys.m()) {
					while (keys.MoveNext()) {
						UserDefinedKey item = keys.Current;
						var sqlcol = new ColumnDefinition.ColumnBuilder();
						sqlcol.D(conn.GetCatalogName());
						sqlcol.R(conn.GetSchemaName());
						sqlcol.H(ti.GetTableName());
						sqlcol.j(item.w);                    
						sqlcol.f("string");
						sqlcol.I("userDefined");
						sqlcol.Q("This is a custom field.");
						sqlcol.S(true);
						sqlcol.v(false);
						sqlcol.w("other:supportsSelect", "true");
						sqlcol.w("other:rel_type", "key");
						sqlcol.w("other:valueType", "value");
						this.columns.Add(sqlcol.D());
					}
				}				

                // The user-defined columns come after the .rsd columns when the combined list is
                // written to rSet.
                QZi.L(this.columns, rSet);
            }
			
			public void Vc(CommandIterator filterInfo, StatementFlags rsch) {
				
			}
			
			/// <summary>
			/// Indicates whether complete filters have been pushed down or not.
			/// </summary>
			/// <returns>false</returns>
			public bool iE(StatementFlags rsch) {
				return false;
			}
			
			/// <summary>
			/// Add unique items to user defined property list.
			/// </summary>
			public void Z(OperationContext rowOp) {
				QFu row = rowOp.Mg();
                // Every row overwrites pageToken, so the value from the last row of a page drives
                // the next request.
                pageToken = row.Mp("nextpagetoken");
				
				// Only user defined entries that carry source metadata are considered.
				int count = 0;
				// Entries are read at index 0, 1, 2 and so on, and reading stops at the first
				// index whose metadata.source.id fails the CT.jF test.
				while (!(CT.jF(row.Mp("userdefined." + count + ".metadata.source.id")))) {
					
                    string key = row.Mp("userdefined." + count + ".key");

					string overrideProp = "userdefined." + count + ".value";
                    string newKey = key;
					// A key that clashes with a loaded column name gets "_1" appended, so a key
					// "Id" becomes "Id_1"; newKey keeps the unchanged key as the native key.
					bool isduplicate = IsDuplicate(key);
					
					if (isduplicate) {
						key = newKey + "_1";
					}
					
                    var ud = new UserDefinedKey(key, overrideProp, newKey, isduplicate);
                    // Because UserDefinedKey overrides Equals, a key seen on many contacts is
                    // meant to add only one entry.
                    if (!this.userDefinedKeys.Contains(ud)) {
                        this.userDefinedKeys.Add(ud);
                    }
                    count += 1;
				}
				
			}
			
			private bool IsDuplicate(string tgtKey) {

                using (ListEnumerator<ColumnDefinition> enumerator = this.columns.m())
                {
                    while (enumerator.MoveNext())
                    {
                        ColumnDefinition sqlCol = enumerator.Current;
					    if (CT.Og(tgtKey, sqlCol.G())) {
                            return true;
						
					    }
                    }
				}
                return false;
			}

            private string pageToken;
            private xdd<UserDefinedKey> userDefinedKeys = new xdd<UserDefinedKey>();
            public sealed class UserDefinedKey
            {
                public string w = "";
                public string N = "";
                public string j = "";
                public bool I = false;

                public UserDefinedKey(string strColKey, string strColVal, string strnativeKey, bool isDup)
                {
                    this.N = strnativeKey;
                    this.w = strColKey;
                    this.j = strColVal;
                    this.I = isDup;
                }

                /// <summary>
                /// Equality compares only w, so two keys with different value paths count as the
                /// same column.
                /// </summary>
                public override bool Equals(object obj)
                {
                    if (obj is UserDefinedKey)
                    {
                        var key = (UserDefinedKey)obj;
                        return CT.Og(this.w, key.w);
                    }
                    else
                    {
                        return false;
                    }
                }
			}
			
            private xdd<ColumnDefinition> columns = new xdd<ColumnDefinition>();
		}

        /// <summary>
        /// fetches all contacts group info
        /// </summary>
        class ListTablesOperation : IStatementHandler, IRowReceiver {

            public void xF(ContactsConnection conn, EvdeFen.Sql.SqlParser sqlParser, StatementFlags rsch)
            {
                // The fixed PeopleConnections view row is emitted first, before any request is
                // made.
                this.resultSet = rsch.j();
                this.connection = conn;
                resultSet.ri("CatalogName", conn.GetCatalogName());
                resultSet.ri("SchemaName", conn.GetSchemaName());
                resultSet.ri("TableName", "PeopleConnections");
                resultSet.ri("TableType", "VIEW");
                resultSet.ri("Description", "Returns the list of authenticated user's contacts");
                resultSet.ri("other:select", "people/me/connections");
                resultSet.ri("other:relativexPath", "/json/connections");
                resultSet.MY();
                // When StatementHelper.XM returns false, the contact groups are not requested at
                // all.
                if (!StatementHelper.XM(this.resultSet))
                    return;
                do
                {
                    // pageSize can be upto 1000
                    string url = "contactGroups?pageSize=1000";

                    if (!CT.jF(this.pageToken))
                        url = url + "&pageToken=" + this.pageToken;

                    var customMap = new ColumnValueMap();
                    customMap.f("json/nextPageToken", "nextpagetoken");

                    var p = ContactTableHelper.C(this.resultSet, this, "/json/contactGroups", customMap);
                    var request = ContactTableHelper.P(conn, url);

                    var responder = new RequestSender(request, p);

                    responder.j(new ResponseErrorListener());

                    responder.e();

                }
                while (!CT.jF(this.pageToken));
            }

			public void Vc(CommandIterator filterInfo, StatementFlags rsch) {
				
			}
			
			/// <summary>
			/// Indicates whether complete filters have been pushed down or not.
			/// </summary>
			/// <returns>false</returns>
			public bool iE(StatementFlags rsch) {
				return false;
			}

            public void Z(OperationContext rowOp)
            {
                QFu row = rowOp.Mg();
                // pageToken is overwritten from each row, so the loop in xF continues while the
                // last group of a page carries a token.
                pageToken = row.Mp("nextpagetoken");

                string grpName = row.Mp("formattedName");

                this.resultSet.ri("CatalogName", this.connection.GetCatalogName());
                this.resultSet.ri("SchemaName", this.connection.GetSchemaName());
                this.resultSet.ri("TableType", "TABLE");
                this.resultSet.ri("TableName", grpName);
                this.resultSet.ri("Description", "Create, update, delete and query contacts of [" + grpName + "] contact group.");
                this.resultSet.ri("other:entity", "Contacts");
                this.resultSet.ri("groupType", row.Mp("groupType"));
                // groupId is element 1 of resourceName split on "/", so "contactGroups/abc" gives
                // "abc"; the insert code adds the "contactGroups/" prefix back.
                this.resultSet.ri("groupId", CT.pm(row.Mp("resourceName"), "/")[1]);
                // Where an operation has several endpoints, they are listed in one value separated
                // by ";".
                this.resultSet.ri("other:select", "people/{resourceName};people:batchGet;people:searchContacts");
                this.resultSet.ri("other:insert", "people:createContact");
                this.resultSet.ri("other:update", "people/{resourceName}:updateContact;people:batchUpdateContacts");
                this.resultSet.ri("other:delete", "people/{resourceName}:deleteContact;people:batchDeleteContacts");
                this.resultSet.ri("other:relativexPath", "/json/responses/person;/json/results/person");
                this.resultSet.ri("other:singlerelativexPath", "/json");
                // All three bulk flags are "true", which lets InsertOperation take the batch path
                // for INSERT with SELECT on any group table.
                this.resultSet.ri("other:supportsbulkinsert", "true");
                this.resultSet.ri("other:supportsbulkupdate", "true");
                this.resultSet.ri("other:supportsbulkdelete", "true");

                this.resultSet.MY();
            }

            private OperationContext resultSet;
            private ContactsConnection connection;
            private string pageToken;
		}
}
