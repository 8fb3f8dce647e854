/*
 * Builds People API requests and JSON request bodies for the contact tables, and makes the JSON
 * parsers that turn responses into rows. P returns an authorized JSON request for a path relative
 * to the v1 root, and q and C attach a row receiver, a row limit and response paths. The insert
 * body (C with six arguments) and the update body (a) pass each column through s. Depending on the
 * column's extra info, s writes a scalar, expands a temp table, splits a date, fills array
 * elements through SetArrayValue, or stores custom values in extraInfo. f then writes those stored
 * values at the end. The same extraInfo and rowCount maps must go to s and then to f for one body,
 * because rowCount carries the next array index for each internal name between these calls.
 */
using System;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using EvdeFen.Xml;
using EvdeFen.Utilities;
using EvdeFen.Security;
using EvdeFen.Json;

namespace quabera {
    	/// <summary>
    	/// Static helpers for the statement handlers; apart from the public arrays below it keeps
    	/// no state, so each call works only from its arguments and the connection.
    	/// </summary>
    	internal class ContactTableHelper {

		/// <summary>
		/// These name arrays are public, static and not readonly, so any code that can reach the
		/// class can replace them or change their entries.
		/// </summary>
		public static string[] D = new string[] { "home", "work", "other" };
		public static string[] B = new string[] { "home", "freebusy", "work" };
		public static string[] H = new string[] { "home", "work", "mobile", "homefax", "workfax", "otherfax", "pager", "workMobile", "workPager", "main", "googleVoice", "other" };
		public static string[] c = new string[] { "home", "work", "mobile", "other" };
		public static string[] i = new string[] { "anniversary", "other" };
		public static string[] dci = new string[] { "home", "work", "blog", "profile", "homePage", "ftp", "reservations", "appInstallPage", "other" };
		public static string[] k = new string[] { "ContactGroups", "OtherContacts", "PeopleConnections" };

		/// <summary>
		/// gets the request object.
		/// </summary>
		/// <param name="conn">The Data Connection.</param>
		/// <param name="url">URL.</param>
		/// <returns>The request.</returns>		
		protected internal static ServiceRequest P(ContactsConnection conn, string url) {
		    // The request comes from StatementHelper.Xc and goes through PrepareRequest before its
		    // address is set, so a connection without a token throws before any URL is built.
		    ServiceRequest request = StatementHelper.Xc(conn);
            PrepareRequest(conn, request);
                
            // url is appended unchanged to the v1 root, for example
            // "people/me/connections?pageSize=1000" or "people:batchCreateContacts", so it must
            // not start with a slash.
            request.rO("https://people.googleapis.com/v1/" + url);

            //Setting Error Message and Error Code Paths for Handling Errors
            request.IE(S());

		    request.Ih("application/json");
		    return request;
        }

  		/// <summary>
		/// Method to prepare for service call.
		/// </summary>
        private static void PrepareRequest(ContactsConnection conn, ServiceRequest req) {
			
			// The token is read from the OAuthAccessToken connection property on each call and is
			// not cached here.
			string authToken = conn.GetConnectionProperty("OAuthAccessToken");	
			
			if (CT.jF(authToken))
			{
				// The check runs before the request is changed, and failure throws with code "500"
				// and the message shown.
				throw GoogleContactsErrorMgr.j("500", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
			}
			
		   req.u("None");
		   // The header value is "Bearer " followed by the raw token, so a token abc is sent as
		   // "Bearer abc".
		   req.n("Bearer " + authToken);
		}

		/// <summary>
		/// Advanced properties for error handling.
		/// </summary>
		public static xZY<string, string[]> S() {			
			// Each call builds a new map, so changing the map that one request gets does not
			// affect any other request.
			xZY<string, string[]> advancedAttributes = new xZY<string, string[]>();
			// Both paths start at the /json root, the same root used by every body and response
			// path in this file, and point at error.message and error.code.
			advancedAttributes.T("errormessagepath", new string[]{"/json/error/message"});
			advancedAttributes.T("errorcodepath", new string[]{"/json/error/code"});
			
			return advancedAttributes;
		}
		
 		/// <summary>
		/// Creates the parser for the response, limited to the given number of rows.
		/// </summary>
        protected internal static JsonResponseParser q(OperationContext resultSet, IRowReceiver inst, string xPath, ColumnValueMap columnMap, int maxRowCount) {

            var parser = new JsonResponseParser(resultSet);

            // xPath is passed to CT.pm with ";" as the separator, so a value such as
            // "/json/responses/person;/json/results/person" can name more than one array to read
            // rows from.
            xdd<string> xpathList = CT.Hr(CT.pm(xPath, ";"));
            parser.j(inst);
			parser.y(maxRowCount);
			parser.w(xpathList);
			
            // The map is attached only when it is non-null and its j() result is above zero; the
            // list handlers use it to route json/nextPageToken to a nextpagetoken column.
            if (columnMap != null && columnMap.j() > 0)
            {
                parser.lN(columnMap);
            }

			return parser;
        }

		/// <summary>
		/// Sets request parameters for API calls with query, wherein all the items in json array must be returned.
		/// </summary>
		protected internal static JsonResponseParser C(OperationContext resultSet, IRowReceiver inst, string xPath, ColumnValueMap columnMap){

			return q(resultSet, inst, xPath, columnMap, RowLimits.akc);
		}
		
		/// <summary>
		/// Constructs the update request body.
		/// </summary>
		protected internal static string a(ContactsConnection conn, OperationContext rSet, SqlParser sqlParser, ColumnValueMap custom, TableInfo tableInfo, TableColumns resolver) {
			
			// extraInfo holds custom column values for f to write last, and rowCount holds the
			// next array index per internal name; both belong to this one body only.
			var extraInfo = new xZY<string, string>();	
			var rowCount = new xZY<string, int>();
			
			var jsonObject = new JsonBodyBuilder();
			// The target Id comes from the statement's criteria, not from the SET list.
			string tgtId = StatementHelper.RM(sqlParser.GetStatement().GetCriteria(), "Id");
			
			// The stored row is read back by Id so the body can carry its etag and its existing
			// values. Quotes in the Id are doubled inside the SQL literal, and a null Id is sent
			// as an empty string.
			var rowData = QZi.v("SELECT * FROM [" + tableInfo.GetTableName() + "] WHERE Id='" + (tgtId ?? "").Replace("'", "''") + "'", conn);
			
			if (rowData.Length > 0) {
			
                // For ContactGroups the body gets a field list from G and the etag under
                // contactGroup; for contacts the etag goes at the top level.
                if (CT.Og(tableInfo.GetTableName(), "ContactGroups")) {
                    jsonObject.S("/json/updateGroupFields", G(resolver, sqlParser.GetStatement().GetColumns()), Qu<BodyValueKind>.Y);
                    jsonObject.S("/json/contactGroup/etag", rowData[0].Mp("etag"), Qu<BodyValueKind>.Y);
                } else {
                    jsonObject.S("/json/etag", rowData[0].Mp("etag"), Qu<BodyValueKind>.Y);
                }
				// Every column of the stored row is visited, not only the SET columns, so array
				// fields are rebuilt from the new values together with the unchanged stored ones.
				string[] colList = rowData[0].MO();
				
				foreach(string columnName in colList) {
					
					var column = resolver.B(columnName);
					string exName = column.GetExtraInfo("other:internalname");
					string sqlColValue = null;

                    // A column in the SET map takes its new value, and a read-only one throws with
                    // code 500. Any other column falls back to its stored value.
                    if (custom.ContainsKey(CT.jk(columnName))) {
                        ColumnFilter sqlcol = (ColumnFilter)(custom.T(columnName));

                        if (column.GetIsReadonly()) {
                            throw GoogleContactsErrorMgr.j("500", CT.pS("The column {0} is a read-only column", columnName));
                        }
                        sqlColValue = sqlcol.ih();
						
					} else {
					
                        // ClientData is never taken from the stored row, so it has a value only
                        // when it is in the SET map.
                        if (!CT.Og(columnName, "ClientData"))
                            sqlColValue = rowData[0].Mp(columnName);
						
                        if (CT.jF(sqlColValue))
                            continue;
                    }
					
					// Read-only columns that come from the stored row, and columns whose internal
					// name fails the CT.jF test, are left out of the body.
					if (CT.jF(exName) || column.GetIsReadonly()) {
						continue;
                    } else {
                        // resPath is "people/" plus the Id, modPath is empty and batch mode is
                        // off, so every path starts at the body root.
                        s(conn, rSet, sqlParser, column, sqlColValue, jsonObject, tableInfo.GetTableName(), "people/" + tgtId, "", false, extraInfo, rowCount);
					}					
				}
				
				// f runs after the loop, so custom values continue from the array indexes already
				// taken by the other columns.
				f(resolver, jsonObject, "", extraInfo, rowCount);
			} else {
                throw GoogleContactsErrorMgr.j("500", "Contact ID {0} does not exist.", tgtId);
			}
			return jsonObject.ToString();
		}

        /// <summary>
        /// Writes the deferred custom values. Each array starts at the index left in rowCount for
        /// its internal name. For example, a rowCount of 2 and the value "a;b" fill [2] and [3].
        /// The local count is not stored back into rowCount, so a types column and its values column
        /// (CustomUrlTypes and CustomUrls) fill the same elements.
        /// </summary>
        public static void f(TableColumns resolver, JsonBodyBuilder jsonObject, string context, xZY<string, string> extraInfo, xZY<string, int> rowCount) {
			
			KeyIterator enumerator = extraInfo.D();
			
			// Keys are the column names that s stored. Each column is looked up again to get its
			// internal name and its update path.
			while (enumerator.gE()) {
				int count = 0;
				string key = (string)enumerator.ga();
				var colInfo = resolver.B(key);
				
				string value = extraInfo.T(key);
				string exName = colInfo.GetExtraInfo("other:internalname");
				
				if (rowCount.ContainsKey(exName)) {
					count = rowCount.T(exName);
				}
				
				// A value that passes the CT.jF test is split on ";". Any other value is written
				// once at count, unchanged.
				if (!(CT.jF(value))) {
					string[] multiValuedData = CT.pY(value, ';');
					
					int size = multiValuedData.Length;
					for (int i = 0; i < size; i++) {
						// CustomEvents values go through SetDateValue to be split into date parts.
						// Other values are written with the JSON kind that StatementHelper.Rv
						// picks for the column's data type.
						if (CT.Og(key, "CustomEvents")) {
							SetDateValue(context + CT.XR(colInfo.GetExtraInfo("other:inupdateName"), "[0]", "[" + count + "]"), multiValuedData[i], jsonObject);
						} else {
							jsonObject.S("/json/" + context + CT.XR(colInfo.GetExtraInfo("other:inupdateName"), "[0]", "[" + count + "]"), multiValuedData[i], StatementHelper.Rv(colInfo.GetDataType(), Qu<BodyValueKind>.Y));
						}
						count += 1;
					}
				} else {
					if (CT.Og(key, "CustomEvents")) {
						// For events this branch builds the path "events[count]" directly instead
						// of taking it from inupdateName.
						SetDateValue(context + "events[" + count + "]", value, jsonObject);
					} else {
						jsonObject.S("/json/" + context + CT.XR(colInfo.GetExtraInfo("other:inupdateName"), "[0]", "[" + count + "]"), value, StatementHelper.Rv(colInfo.GetDataType(), Qu<BodyValueKind>.Y));
					}
					count += 1;
				}
			}
		}
		
		/// <summary>
		/// Sets the value of an array column in the request body.
		/// </summary>
        private static void SetArrayValue(EvdeFen.Sql.ColumnInfo column, JsonBodyBuilder jsonNode, string propValue, string context, xZY<string, string> extraInfo, xZY<string, int> rowCount) {
			
			// count continues from the index that earlier columns with the same internal name left
			// in rowCount. If one column already wrote elements 0 and 1, this column starts at 2.
			int count = 0;			
			string exName = column.GetExtraInfo("other:internalname");
			
			if (rowCount.ContainsKey(exName)) {
				count = rowCount.T(exName);
			}
			
			if (!(CT.jF(propValue))) {				
				// Each ";"-separated part becomes its own element. With count 0, "a;b" writes
				// elements [0] and [1] and leaves 2 in rowCount.
				string[] multiValuedData = CT.pY(propValue, ';');
				
				int size = multiValuedData.Length;
				for (int i = 0; i < size; i++) {
					// There are three layouts. Events get split date parts plus a type from
					// rel_type. Columns whose rel_type does not match "type" write the value under
					// valueType and write rel_type as the element's type. All other columns use
					// inupdateName with [0] replaced by the current index.
					if (CT.Og(exName, "events")) {
						SetDateValue(context + CT.XR(column.GetExtraInfo("other:inupdateName"), "[0]", "[" + count + "]"), multiValuedData[i], jsonNode);
						// The type written for each event element is the column's fixed rel_type,
						// so each event column labels all of its dates the same way.
						jsonNode.S("/json/" + context + exName + "[" + count + "]/type", column.GetExtraInfo("other:rel_type"), Qu<BodyValueKind>.Y);
					} else if (!CT.Og(column.GetExtraInfo("other:rel_type"), "type")) {
						jsonNode.S("/json/" + context + exName + "[" + count + "]/" + column.GetExtraInfo("other:valueType"), multiValuedData[i], StatementHelper.Rv(column.GetDataType(), Qu<BodyValueKind>.Y));
						jsonNode.S("/json/" + context + exName + "[" + count + "]/type", column.GetExtraInfo("other:rel_type"), StatementHelper.Rv(column.GetDataType(), Qu<BodyValueKind>.Y));
					} else {
						jsonNode.S("/json/" + context + CT.XR(column.GetExtraInfo("other:inupdateName"), "[0]", "[" + count + "]"), multiValuedData[i], StatementHelper.Rv(column.GetDataType(), Qu<BodyValueKind>.Y));
					}
					count += 1;
				}
				// The count is saved so that the next column with this internal name, and f for
				// custom columns, continue after these elements.
				rowCount.T(exName, count);
			} else {
				if (CT.Og(exName, "events")) {
					SetDateValue(context + "events[" + count + "]", propValue, jsonNode);
					jsonNode.S("/json/" + context + exName + "[" + count + "]/type", column.GetExtraInfo("other:rel_type"), Qu<BodyValueKind>.Y);
				} else if (!CT.Og(column.GetExtraInfo("other:rel_type"), "type")) {
					jsonNode.S("/json/" + context + exName + "[" + count + "]/" + column.GetExtraInfo("other:valueType"), propValue, StatementHelper.Rv(column.GetDataType(), Qu<BodyValueKind>.Y));
					jsonNode.S("/json/" + context + exName + "[" + count + "]/type", column.GetExtraInfo("other:rel_type"), StatementHelper.Rv(column.GetDataType(), Qu<BodyValueKind>.Y));
				} else {
					jsonNode.S("/json/" + context + CT.XR(column.GetExtraInfo("other:inupdateName"), "[0]", "[" + count + "]"), propValue, StatementHelper.Rv(column.GetDataType(), Qu<BodyValueKind>.Y));
				}
				// A value that fails the CT.jF test still takes one element and moves the count on
				// by one.
				count += 1;
				rowCount.T(exName, count);
			}
		}
		
		/// <summary>
		/// Constructs the insert request body.
		/// </summary>
		protected internal static string C(ContactsConnection conn, OperationContext rSet, SqlParser sqlParser, ColumnValueMap custom, TableInfo tableInfo, TableColumns resolver) {

            var extraInfo = new xZY<string, string>();	
			var rowCount = new xZY<string, int>();
			var jsonObject = new JsonBodyBuilder();			
			
			// The table name comes from the statement. For every table except ContactGroups, the
			// new contact gets a membership in that table's group.
			string tableName = sqlParser.GetStatement().GetTableName();

            if (!CT.Og(tableName, "ContactGroups"))
            {
                // groupId is read from the table's metadata (ListTablesOperation fills it) and
                // prefixed with "contactGroups/" again.
                string exName = "contactGroups/" + tableInfo.GetExtraInfo("groupId");
                jsonObject.S("/json/memberships[0]/contactGroupMembership/contactGroupResourceName", exName, Qu<BodyValueKind>.Y);
            }

            // Only the columns named in the INSERT are written, and the first read-only one throws
            // before anything is sent.
            KeyIterator enumerator = custom.H();
			
			while (enumerator.gE()) {
				ColumnFilter sqlCustomCol = (ColumnFilter)custom.T((string)enumerator.ga());
				EvdeFen.Sql.ColumnInfo column = sqlCustomCol.ia();
				string colVal = sqlCustomCol.ih();
				
				if (column.GetIsReadonly()) {
					throw GoogleContactsErrorMgr.j("500", CT.pS("The column {0} is a read-only column", column.GetColumnName()));
                }
                // resPath and modPath are empty and batch mode is off, so every path starts at the
                // body root.
                s(conn, rSet, sqlParser, column, colVal, jsonObject, tableName, "", "", false, extraInfo, rowCount);
			}
			// Custom values are written last, after the array indexes used by the other columns.
			f(resolver, jsonObject, "", extraInfo, rowCount);
			
			return jsonObject.ToString();
		}

        /// <summary>
        /// Sets a date value as separate day, month and year fields.
        /// </summary>
        /// <param name="colValue">Date value</param>
        private static void SetDateValue(string propPath, string colValue, JsonBodyBuilder node)
        {

            // A value that passes the CT.jF test is written unchanged at propPath, without being
            // split into date parts.
            if (CT.jF(colValue))
            {
                node.S("/json/" + propPath, colValue, Qu<BodyValueKind>.Y);
            }
            else
            {
                // The API expects day, month and year as separate values.
                string dtStr = FormatDate(colValue);
                // FormatDate returns yyyy-MM-dd, e.g. "1990-04-23" splits into year 1990, month 04
                // and day 23; a year-less "--04-23" gives month and day only.
                var parts = CT.pY(dtStr, '-');
                // Day and month are counted from the end of the parts. "--04-23" splits into "",
                // "", "04", "23", so the last two parts are day and month for both dated and
                // year-less values.
                node.S("/json/" + propPath + "/day", parts[parts.Length - 1], Qu<BodyValueKind>.Y);
                node.S("/json/" + propPath + "/month", parts[parts.Length - 2], Qu<BodyValueKind>.Y);
                // For a year-less value parts[0] is empty, so the year is written only when the
                // "--" prefix is absent.
                if (!dtStr.StartsWith("--"))
                    node.S("/json/" + propPath + "/year", parts[0], Qu<BodyValueKind>.Y);

                // For birthday paths a text copy of the formatted date is also written, at the
                // path with "/date" passed to CT.XR for removal and "/text" appended.
                if (CT.Xl(propPath, "birthdays", true))
                {
                    node.S("/json/" + CT.XR(propPath, "/date", "") + "/text", dtStr, Qu<BodyValueKind>.Y);
                }
            }
        }
		

		/// <summary>
		/// Constructs json for columns with relational values read from a temporary table.
		/// </summary>		
		private static void SetRelationalValues(ContactsConnection conn, string subQuery, JsonBodyBuilder jsonNode, bool isbatch, string index, string tabNAme, EvdeFen.Sql.StatementType statementType) {
			
			try {
                // The column value names a temp table; s calls this method only for values
                // containing "#TEMP". All rows of that table are read through the connection's
                // temp tables.
                QFu[] results = TempTableRows.W(conn.xi(), subQuery, subQuery, "", true, true);
				// The sub-table name is the text before the last "#". A value passes through here
				// only when it contains "#TEMP", so a "#" is always present.
				string subTableName = QKV.H(subQuery, 0, subQuery.LastIndexOf('#'));
				TableColumns resolver = null;
				
				// ClientData rows use the parent table's columns; every other sub-table uses the
				// columns of its own table.
				if (CT.Og(subTableName, "ClientData")) {
					resolver = StatementHelper.D(conn, tabNAme);
				} else {
					resolver = StatementHelper.D(conn, subTableName);
				}
				
				// Each temp row becomes one array element because [0] in inupdateName is replaced
				// by the row index, so row 2 writes into element [2].
				for(int rowIndex=0; rowIndex < results.Length; rowIndex++) {
					
					var values = results[rowIndex];
					
					//Get columns
					foreach (EvdeFen.Sql.ColumnInfo col in resolver.j()) {
						
						// In a batch INSERT the path is prefixed with
						// contacts[rowIndex]/contactPerson/, in other batch statements with
						// contacts/<index>/, and outside a batch it starts at the body root.
						string insertPath = isbatch ? (statementType == EvdeFen.Sql.StatementType.INSERT ? "contacts[" + rowIndex + "]/contactPerson/" : "contacts/" + index + "/") : "";
						string pathName = CT.XR(col.GetExtraInfo("other:inupdateName"), "[0]", "[" + rowIndex + "]");
						pathName = isbatch ? (statementType == EvdeFen.Sql.StatementType.INSERT ? insertPath + pathName : "contacts/" + index + "/" + pathName) : pathName;
						
						// Empty cells are skipped. StartDate and EndDate are split into date
						// parts, and the other columns are typed by their data type.
						if (!(CT.jF(values.Mp(col.GetColumnName())))) {
							if (CT.Og(col.GetColumnName(), "StartDate") || CT.Og(col.GetColumnName(), "EndDate")) {
								SetDateValue(pathName, values.Mp(col.GetColumnName()), jsonNode);
							} else {
								jsonNode.S("/json/" + pathName, values.Mp(col.GetColumnName()), StatementHelper.Rv(col.GetDataType(), Qu<BodyValueKind>.Y));
							}
						}
					}
				}
			} catch (System.Exception ex) {
				// Any exception from reading rows or building the body is rethrown wrapped in SV.
				throw new SV(ex);
			}
		}
		
		/// <summary>
		/// Executes the request for commands other than SELECT.
		/// </summary>
        protected internal static void d(ContactsConnection conn, OperationContext rSet, string url, string resPath, string requestBody) {
			
			// The Success value is written to rSet only after the send and the parse complete; an
			// exception is rethrown as SV before any row is written.
			var success = "true";
            ServiceRequest request = P(conn, url);
			request.Ih("application/json");
			
			try {                                
                WebRequestSender webStrm = new WebRequestSender(request);
				// The body is sent first, and then xe reads the response at resPath.
				webStrm.v(requestBody);
				
				xe stmParser = new xe();				
				stmParser.m(webStrm, resPath);
			} catch (System.Exception ex) {
				success = "false";
				throw new SV(ex);
			}
			rSet.ri("Success", success);			
			rSet.MY();
		}

        /// <summary>
        /// Returns the update string to be passed in partial update (for standard objects) query
        /// </summary>
        public static string G(TableColumns resolver, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> cols)
        {
			
            // Joins the update names of the SET columns with commas; for example, columns mapped
            // to "names" and "emailAddresses" give "names,emailAddresses".
            var mask = new TextBuilder();
			
			foreach (EvdeFen.Sql.SqlColumn col in cols) {
                EvdeFen.Sql.ColumnInfo column = resolver.B(col.GetColumnName());

                // Id only identifies the contact and is never put in the mask.
                if (CT.Og(column.GetColumnName(), "Id"))
                    continue;

					// updateName is used when it is set and internalname otherwise, so several
					// columns can map to one field name.
					string updateName = CT.jF(column.GetExtraInfo("other:updateName")) ? column.GetExtraInfo("other:internalname") : column.GetExtraInfo("other:updateName");
					
					// A name already found in the mask text is not added again, so three SET
					// columns that share one field add it once.
					if (!(CT.Xl(mask.ToString(), updateName, true))) {
						// Commas go only between entries, never before the first one.
						if (mask.v() > 0) {
							mask.ga(",");
						}
						mask.ga(updateName);
					}				
			
			}
			
			return mask.ToString();
		}

        /// <summary>
        /// Converts a date to yyyy-MM-dd, or to --MM-dd when it has no year.
        /// Input value without a year can be of type: MM-dd, dd-MM, MM/dd, dd/MM
        /// </summary>
        /// <param name="dtStr">date string in any format</param>
        /// <returns></returns>
        private static string FormatDate(string dtStr)
        {
			string value = "";
			
			try {
			    // A full-date parse is tried first, with the result formatted as yyyy-MM-dd.
			    value = DateParser.m(dtStr).li("yyyy-MM-dd");
			
			} catch (System.Exception) {
			    // If that parse throws, the year-less patterns are tried and the result gets a
			    // "--" prefix. An error from this second parse is not caught here and reaches the
			    // caller.
			    value = DateParser.w(dtStr, "MM-dd,dd-MM,MM/dd,dd/MM")
                             .li("--MM-dd");
            }
            return value;
		}

        /// <summary>
        /// Writes one column value into the body. Array columns go to SetArrayValue or, when marked
        /// custom, into extraInfo for f. Birthday becomes date parts, aggregate columns are
        /// expanded from a temp table or written raw, and all other columns are written as scalars
        /// at modPath plus their update name.
        /// </summary>
        public static void s(ContactsConnection conn, OperationContext rSet, SqlParser sqlParser, EvdeFen.Sql.ColumnInfo column, string colVal, JsonBodyBuilder jsonObject, string tabNAme, string resPath, string modPath, bool isbatch, xZY<string, string> extraInfo, xZY<string, int> rowCount) {
            string columnName = column.GetColumnName();
			int datatype = column.GetDataType();
			
			if (!(CT.jF(column.GetExtraInfo("other:isArray")))) {
                if (CT.Oa(column.GetExtraInfo("other:iscustom"), false)) {
                    // A null custom value is stored as "", so f still writes one element for it.
                    if (colVal == null) colVal = "";
                    extraInfo.T(columnName, colVal);
                } else {
                    SetArrayValue(column, jsonObject, colVal, modPath, extraInfo, rowCount);
                }

            } else {
                string exName = CT.OH(column.GetExtraInfo("other:inupdateName"), column.GetExtraInfo("other:internalname"));

                //For Birthday, the date must be constructed
                if (CT.Og(columnName, "Birthday")) {
                    if (CT.jF(colVal)) {
                        // When the value passes the CT.jF test, it is written at "birthdays"
                        // itself instead of at the column's inupdateName path.
                        SetDateValue(modPath + "birthdays", colVal, jsonObject);
                    } else {
                        SetDateValue(modPath + column.GetExtraInfo("other:inupdateName"), colVal, jsonObject);
                    }
                } else if (!(CT.jF(column.GetExtraInfo("other:aggregate")))) {

                    // A value containing "#TEMP" names a temp table of child rows and is expanded
                    // by SetRelationalValues. Any other aggregate value is written unchanged with
                    // kind m.
                    if (CT.XS(colVal, "#TEMP", false)) {
                        SetRelationalValues(conn, colVal, jsonObject, isbatch, resPath, tabNAme, sqlParser.GetStatementType());
                    } else {
                        jsonObject.S("/json/" + modPath + exName, colVal, Qu<BodyValueKind>.m);
                    }

                } else {
                    // To handle NULL in date time
                    colVal = (datatype == 6 || datatype == 5) ? DateParser.j(colVal, false, true).li("yyyy-MM-dd") : colVal;
                    jsonObject.S("/json/" + modPath + exName, colVal, StatementHelper.Rv(datatype, Qu<BodyValueKind>.Y));
                }
            }
		}
	}
}
