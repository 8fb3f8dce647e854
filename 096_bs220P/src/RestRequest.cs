using System;
using System.Linq;
using System.Security.Cryptography;
using EvdeFen.Sql;

namespace bs220P
{
    /// <summary>
    /// Represents an HTTP Request.
    /// </summary>
    internal class RestRequest
    {
        #region Execution Property Accessors

        // The URL path (minus any parameters)
        public string n()
        {
          return this.path;
        }

        // The query portion of the URL
        public string s()
        {
          return this.query;
        }

        // The number of parameterized columns
        public int E()
        {
          int result = this.parameterizedColumns.th();
          return result;
        }

        // Whether all rows should be loaded
        public bool Y()
        {
          return this.loadAll && !this.keyIsPathParameter;
        }

        // The statement's columns and key criteria transformed into request data
        public RtV<RestRequest.ColumnValue> j()
        {
          RtV<RestRequest.ColumnValue> result = this.requestData;
          return result;
        }

        // Table (and Columns) definition object
        public ColumnDefinitions g()
        {
          ColumnDefinitions result = this.columnMetadata;
          return result;
        }

        public void k(ColumnDefinitions value)
        {
          this.columnMetadata = value;
        }

        // Default Schema (TableInfo) 
        public EvdeFen.Sql.TableInfo B()
        {
          EvdeFen.Sql.TableInfo result = this.tableInfo;
          return result;
        }

        public void q(EvdeFen.Sql.TableInfo value)
        {
          this.tableInfo = value;
        }

        #endregion

        /// <summary>
        /// Calculates and returns the JSON path of the results.
        /// If an object name was found for the matching path, it is used; otherwise
        /// the tableName is used unless the key column is a path parameter.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string B(string tableName)
        {
            string returnVal;

            // If an object name is specified, use it for all tables
            if (!WK.hq(basePath))
            {
                returnVal = "/json" + "/" + basePath;
            }
            // Otherwise, if there's an exact match on the tableName, use that
            else if (!keyIsPathParameter && tableName != null)
            {
                returnVal = "/json" + "/" + tableName;
            }
            // Otherwise use the default
            else
            {
                returnVal = "/json";
            }

            return returnVal;
        }

        /// <summary>
        /// Calculates and returns the JSON path of the primary key
        /// found for the matching path, if any.
        /// </summary>
        /// <returns></returns>
        public string O()
        {
            return WK.hq(objectId) ? null : "json/" + objectId;
        }

        /// <summary>
        /// Translates the SqlStatement into the various properties that will be used to execute the statement.
        /// </summary>
        /// <param name="statement"></param>
        public void f(EvdeFen.Sql.SqlStatement statement)
        {
            if (statement is EvdeFen.Sql.SqlQueryStatement)
            {
                query = this.BuildQuery((EvdeFen.Sql.SqlSelectStatement)statement);
                path = this.GetPath(statement.GetTableName(), EvdeFen.Sql.StatementType.SELECT);
                limit = this.GetLimit((EvdeFen.Sql.SqlQueryStatement)statement);
            }
            else
            {
                string objectType = tableInfo.GetExtraInfo("OTHER:OBJECTTYPE");
                if ((!WK.hq(objectType) && objectType.Equals("sheets")) || WK.hf(tableInfo.GetTableType(), "TABLE"))
                {
                    if (statement is EvdeFen.Sql.SqlInsertStatement)
                    {
                        requestData = ((EvdeFen.Sql.SqlInsertStatement)statement).GetSelect() != null ? null : this.GetRequestData(statement.GetColumns());

                        path = this.GetPath(statement.GetTableName(), EvdeFen.Sql.StatementType.INSERT);
                    }
                    else if (statement is EvdeFen.Sql.SqlUpdateStatement)
                    {
                        requestData = ((EvdeFen.Sql.SqlUpdateStatement)statement).GetSelect() != null ? null : this.GetRequestData(statement.GetColumns());

                        this.ParseCriteria(statement.GetCriteria(), new CxP());

                        if (((EvdeFen.Sql.SqlUpdateStatement)statement).GetSelect() == null && parameterizedColumns.th() == 0)
                        {
                            throw DriverMessageSource.g("500", "{0} should be specified in this SQL statement.", "RowId");
                        }

                        path = this.GetPath(statement.GetTableName(), EvdeFen.Sql.StatementType.UPDATE);
                    }
                    else if (statement is EvdeFen.Sql.SqlDeleteStatement)
                    {
                        if (((EvdeFen.Sql.SqlDeleteStatement)statement).GetSelect() == null)
                        {
                            this.ParseCriteria(statement.GetCriteria(), new CxP());

                            if (requestData.th() > 0)
                            {
                                query = "?ids=" + requestData.XP(0).I;
                            }
                            else
                            {
                                throw DriverMessageSource.g("500", "{0} should be specified in this SQL statement.", "RowId");
                            }
                        }

                        path = this.GetPath(statement.GetTableName(), EvdeFen.Sql.StatementType.DELETE);
                    }
                    else
                    {
                        throw DriverMessageSource.g("500", "Invalid statement type.");
                    }
                }
                else
                {
                    throw DriverMessageSource.g("500", "Views cannot be updated.");
                }
            }
        }

        /// <summary>
        /// Returns the limit attribute of the statement if defined. -1 otherwise.
        /// </summary>
        /// <param name="statement"></param>
        /// <returns></returns>
        private int GetLimit(EvdeFen.Sql.SqlQueryStatement statement)
        {
          int result = statement.GetLimit();
          return result;
        }

        /// <summary>
        /// Translate the columns and values in the INSERT/UPDATE query into request data.
        /// </summary>
        private RtV<RestRequest.ColumnValue> GetRequestData(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
        {
            RtV<RestRequest.ColumnValue> returnList = new RtV<RestRequest.ColumnValue>();

            foreach (EvdeFen.Sql.SqlColumn column in columns)
            {
                CriteriaSide valueResult = (CriteriaSide)IM.E((EvdeFen.Sql.SqlValueExpression)column.GetValueExpr(), new CriteriaSide());

                RestRequest.ColumnValue pair = new RestRequest.ColumnValue();
                pair.H = columnMetadata.q(column.GetColumnName());
                if (pair.H == null)
                {
                    throw DriverMessageSource.g("500", "The column [{0}] does not exist.", column.GetColumnName());
                }
                if (pair.H.GetDataType() == EvdeFen.Sql.SqlType.DATETIME)
                {
                    try
                    {
                        dateValue = DateTimeValue.x(valueResult.u, false, true);
                    }
                    catch (ProviderException)
                    {
                        throw new ProviderException("500", "The value [" + valueResult.u + "] provided for [" + pair.H.GetColumnName() + "] column was not recognized as a valid DateTime .");
                    }
                    valueResult.u = dateValue.Fh("yyyy-MM-dd'T'HH:mm:ssZ");
                }
                pair.I = valueResult.u;

                returnList.Add(pair);
            }

            return returnList;
        }

        #region SELECT

        /// <summary>
        /// Calculate the query section of the URL and return it.
        /// </summary>
        /// <returns></returns>
        private string BuildQuery(EvdeFen.Sql.SqlSelectStatement statement)
        {
            RtV<RequestParameter> requestParams = new RtV<RequestParameter>();

            // Set the limit if specified, unless a condition, order, offset, DISTINCT or COUNT is applied to the rows that come back (OperationDataAccess)
            if (statement.GetLimit() != -1 && statement.GetCriteria() == null && statement.GetOrderBy().Count == 0 && statement.GetOffset() <= 0 && !statement.IsDistinct() && !statement.GetColumns().Any(c => c is EvdeFen.Sql.SqlFormulaColumn))
            {
                requestParams.Add(new RequestParameter("pageSize", WK.hM(statement.GetLimit())));
            }

            string include = this.GetIncludes(statement);

            if (!WK.hq(include))
            {
                requestParams.Add(new RequestParameter("include", include));
            }

            // Append the required fields
            CxP urlBuilder = new CxP();
            urlBuilder.JP(IM.qo(requestParams, false));

            // Set the rest of the WHERE clause if specified
            if (statement.GetCriteria() != null)
            {
                this.ParseCriteria(statement.GetCriteria(), urlBuilder);
            }

            // Return the value
            return urlBuilder.ToString();
        }


        /// <summary>
        /// Determines the list of columns to include in the query based on the given statement.
        /// Returns only the name of the columns from the database.
        /// If no include rules/metadata exists, an emtpy string is returned
        /// </summary>
        /// <param name="statement">The SqlSelectStatement to use</param>
        /// <returns></returns>
        private string GetIncludes(EvdeFen.Sql.SqlSelectStatement statement)
        {
            CxP include = WK.hf(statement.GetTableName(), "Info_comments") ? new CxP("comments,attachments") : new CxP();
            string temp;
            foreach (EvdeFen.Sql.SqlColumn column in statement.GetColumns())
            {
                if (column is EvdeFen.Sql.SqlWildcardColumn)
                {
                    // Populate with any/all columns. Don't call return because it'll still loop the
                    // remaining, definitely existing, columns. Break after.
                    foreach (EvdeFen.Sql.ColumnInfo col in this.columnMetadata.k())
                    {
                        temp = col.GetExtraInfo("other:include");

                        if (!WK.hq(temp) && !WK.z(include.ToString(), temp, true))
                        {
                            include.JP((include.V() == 0 ? "" : ",")).JP(temp);
                        }
                    }

                    break;
                }

                // Use the column name to look up the actual ColumnInfo definition for this column
                EvdeFen.Sql.ColumnInfo ci = this.columnMetadata.q(column.GetColumnName());

                // Use the "include" name to append to the URL query portion (none for an operation such as COUNT(*))
                temp = ci == null ? null : ci.GetExtraInfo("other:include");

                // Don't add any that evaluate to null or are already in the string
                if (!WK.hq(temp) && !WK.z(include.ToString(), temp, true))
                {
                    include.JP((include.V() == 0 ? "" : ",")).JP(temp);
                }
            }

            return include.ToString();
        }

        #endregion

        /// <summary>
        /// Helper method that translates the parameterized and non-parameterized columns
        /// of the WHERE clause into the URL and request data.
        /// No columns are validated other than for null and non-nullable conditions.
        /// </summary>
        /// <param name="criteria">The WHERE clause to parse</param>
        /// <param name="urlBuilder">The URL to build</param>
        private void ParseCriteria(EvdeFen.Sql.SqlExpression criteria, CxP urlBuilder)
        {
            if (criteria is EvdeFen.Sql.SqlCondition)
            {
                EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)criteria;
                EvdeFen.Sql.SqlLogicalOperator logicOp = condition.GetLogicOp();

                // We can represent ANDs
                if (logicOp == EvdeFen.Sql.SqlLogicalOperator.And)
                {
                    this.ParseCriteria(condition.GetLeft(), urlBuilder);
                    this.ParseCriteria(condition.GetRight(), urlBuilder);
                }
            }
            else if (criteria is EvdeFen.Sql.SqlCriteria)
            {
                EvdeFen.Sql.SqlCriteria criterion = (EvdeFen.Sql.SqlCriteria)criteria;
                EvdeFen.Sql.ComparisonType comparer = criterion.GetOperator();
                // We can represent HTTP-eligible operators
                if (comparer == EvdeFen.Sql.ComparisonType.EQUAL)
                {
                    CriteriaSide columnResult = new CriteriaSide();
                    CriteriaSide valueResult = new CriteriaSide();

                    IM.r(criterion, columnResult, valueResult, columnMetadata, comparer, "other:internalcolumnname");

                    // Both the statement's value and target ColumnInfo values are not NULL.
                    if (columnResult.AF() != IM.IW.NULL && !(valueResult.AF() == IM.IW.NULL))
                    {
                        // Verify the condition isn't checking against an empty value
                        // as everything in an HTTP request is a value ;)
                        if (!WK.hq(valueResult.u))
                        {
                            // Verify the ColumnInfo object exists. The only time 
                            // it won't is when the condition restricts against a
                            // system column that shouldn't appear in calculated tables.
                            if (columnResult.n != null)
                            {
                                // Determine if the target column informs this connector
                                // that it is in a different format than the standard
                                // query string (ex: /ids/42)
                                bool pathParameter = WK.hB(columnResult.n.GetExtraInfo("OTHER:PATHPARAMETER"), false);

                                if (columnResult.n.GetIsKey())
                                {
                                    this.keyIsPathParameter = pathParameter;

                                    // Add the key column to both the request data
                                    // and the parameterized columns
                                    RestRequest.ColumnValue parameter = new RestRequest.ColumnValue();
                                    parameter.I = valueResult.u;
                                    parameter.H = columnResult.n;
                                    if (this.requestData != null)
                                    {
                                        this.requestData.Add(parameter);
                                    }
                                    this.parameterizedColumns.Add(parameter);
                                }
                                else
                                {
                                    if (pathParameter)
                                    {
                                        // Add the parameter to the parameterized columns
                                        RestRequest.ColumnValue parameter = new RestRequest.ColumnValue();
                                        parameter.I = valueResult.u;
                                        parameter.H = columnResult.n;
                                        this.parameterizedColumns.Add(parameter);
                                    }
                                    else
                                    {
                                        string columnName = columnResult.u;
                                        string columnValue = valueResult.u;

                                        if (columnResult.n.GetDataType() == EvdeFen.Sql.SqlType.DATETIME)
                                        {
                                            try
                                            {
                                                dateValue = DateTimeValue.x(columnValue, false, true);
                                            }
                                            catch (ProviderException)
                                            {
                                                throw new ProviderException("500", "The value [" + columnValue + "] provided for [" + columnName + "] column was not recognized as a valid DateTime .");
                                            }
                                            columnValue = dateValue.Fh("yyyy-MM-dd'T'HH:mm:ssZ");
                                        }
                                        else if (columnResult.n.GetDataType() == (int)System.Data.DbType.Boolean)
                                        {
                                            columnValue = columnValue.ToLowerInvariant();
                                        }

                                        if (urlBuilder.V() == 0)
                                        {
                                            urlBuilder.JP("?" + columnName + "=" + WK.hV(columnValue));
                                        }
                                        else
                                        {
                                            urlBuilder.JP("&" + columnName + "=" + WK.hV(columnValue));
                                        }
                                    }
                                }

                                if (!loadAll && WK.hB(columnResult.n.GetExtraInfo("other:loadall"), false))
                                {
                                    loadAll = true;
                                    urlBuilder.JP((urlBuilder.V() == 0 ? "?" : "&") + "loadAll=true");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any placeholders in the URL path with values from corresponding 
        /// column parameters from the WHERE clause (SELECT) or the request data (INSERT).
        /// </summary>
        /// <returns>The URL with the placeholders replaced.</returns>
        private string GetPath(string tableName, EvdeFen.Sql.StatementType statementType)
        {
            string path = "";

            RestRequest.PathMapEntry[] path_map = this.GetPathMap(tableName, statementType);

            if (path_map == null)
            {
                path = this.tableInfo.GetExtraInfo("OTHER:OBJECTTYPE") + "/" + this.tableInfo.GetExtraInfo("OTHER:VIEWID") + "/" + "rows";
            }
            else
            {
                foreach (RestRequest.PathMapEntry match in path_map)
                {
                    path = match.B;

                    if (statementType == EvdeFen.Sql.StatementType.SELECT)
                    {
                        // Loop through the where columns
                        using (CxB<RestRequest.ColumnValue> parameters = parameterizedColumns.f())
                        {
                            while (parameters.MoveNext())
                            {
                                RestRequest.ColumnValue parameter = parameters.Current;
                                // Replace any placeholders with the column value
                                path = path.Replace("{" + parameter.H.GetColumnName().ToLower() + "}", parameter.I);
                            }
                        }
                    }
                    else if (statementType == EvdeFen.Sql.StatementType.INSERT)
                    {
                        // Loop through the inserted columns
                        using (CxB<RestRequest.ColumnValue> parameters = requestData.f())
                        {
                            while (parameters.MoveNext())
                            {
                                RestRequest.ColumnValue parameter = parameters.Current;
                                // Replace any placeholders with the column value
                                path = path.Replace("{" + parameter.H.GetColumnName().ToLower() + "}", parameter.I);
                            }
                        }
                    }

                    // If we didn't find any placeholders, use this.
                    if ((path.IndexOf("{") == -1 && path.IndexOf("}") == -1))
                    {
                        basePath = match.P;
                        objectId = match.O;
                        break;
                    }
                }
            }

            // If we didn't find a path that ever works (ex: 
            // no limiting column specified), report the possible paths.
            if (path.IndexOf("{") != -1 && path.IndexOf("}") != -1)
            {
                string[] paths = new string[path_map.Length];
                for (int x = 0; x < path_map.Length; x++)
                {
                    paths[x] = path_map[x].B;
                }
                IM.qL(paths);
            }

            return path;
        }

        // Return an array of objects that contain metadata about the URL
        // for the given tableName. Each entry holds the path format, the optional
        // name of the object in the result and the optional primary key name.
        private RestRequest.PathMapEntry[] GetPathMap(string tableName, EvdeFen.Sql.StatementType type)
        {
            RestRequest.PathMapEntry[] returnArray;

            if (WK.hf(tableName, "info_cellhistory"))
            {
                returnArray = new RestRequest.PathMapEntry[1];
                returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/rows/{rowid}/columns/{columnid}/history");
            }
            else if (WK.hf(tableName, "info_comments"))
            {
                if (type == EvdeFen.Sql.StatementType.INSERT)
                {
                    returnArray = new RestRequest.PathMapEntry[1];
                    returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/discussions/{discussionid}/comments");
                }
                else
                {
                    returnArray = new RestRequest.PathMapEntry[1];
                    returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/discussions", "data", "data/comments");
                }
            }
            else if (WK.hf(tableName, "info_attachments"))
            {
                if (type == EvdeFen.Sql.StatementType.INSERT)
                {
                    returnArray = new RestRequest.PathMapEntry[1];
                    returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/rows/{rowid}/attachments");
                }
                else
                {
                    returnArray = new RestRequest.PathMapEntry[5];
                    returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/attachments/{id}");
                    returnArray[1] = new RestRequest.PathMapEntry("sheets/{sheetid}/discussions/{discussionid}/attachments");
                    returnArray[2] = new RestRequest.PathMapEntry("sheets/{sheetid}/rows/{rowid}/attachments");
                    returnArray[3] = new RestRequest.PathMapEntry("sheets/{sheetid}/comments/{commentid}", "attachments");
                    returnArray[4] = new RestRequest.PathMapEntry("sheets/{sheetid}/attachments");
                }
            }
            else if (WK.hf(tableName, "info_cells"))
            {
                returnArray = new RestRequest.PathMapEntry[1];
                returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/rows/{rowid}");
            }
            else if (WK.hf(tableName, "info_columns"))
            {
                returnArray = new RestRequest.PathMapEntry[2];
                returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/columns/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("sheets/{sheetid}/columns");
            }
            else if (WK.hf(tableName, "info_discussions"))
            {
                returnArray = new RestRequest.PathMapEntry[3];
                returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/discussions/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("sheets/{sheetid}/rows/{rowid}/discussions");
                returnArray[2] = new RestRequest.PathMapEntry("sheets/{sheetid}/discussions");
            }
            else if (WK.hf(tableName, "info_rows"))
            {
                returnArray = new RestRequest.PathMapEntry[2];
                returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/rows/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("sheets/{sheetid}", "rows");
            }
            else if (WK.hf(tableName, "info_sheets"))
            {
                returnArray = new RestRequest.PathMapEntry[4];
                returnArray[0] = new RestRequest.PathMapEntry("sheets/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("folders/{folderid}", "sheets");
                returnArray[2] = new RestRequest.PathMapEntry("workspaces/{workspaceid}");
                returnArray[3] = new RestRequest.PathMapEntry("sheets", "data");
            }
            else if (WK.hf(tableName, "info_contacts"))
            {
                returnArray = new RestRequest.PathMapEntry[2];
                returnArray[0] = new RestRequest.PathMapEntry("contacts/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("contacts");
            }
            else if (WK.hf(tableName, "info_favorites"))
            {
                returnArray = new RestRequest.PathMapEntry[1];
                returnArray[0] = new RestRequest.PathMapEntry("favorites");
            }
            else if (WK.hf(tableName, "info_users"))
            {
                returnArray = new RestRequest.PathMapEntry[3];
                returnArray[0] = new RestRequest.PathMapEntry("users/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("groups/{groupid}", "members");
                returnArray[2] = new RestRequest.PathMapEntry("users");
            }
            else if (WK.hf(tableName, "info_folders"))
            {
                returnArray = new RestRequest.PathMapEntry[3];
                returnArray[0] = new RestRequest.PathMapEntry("folders/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("workspaces/{workspaceid}");
                returnArray[2] = new RestRequest.PathMapEntry("home");
            }
            else if (WK.hf(tableName, "info_groups"))
            {
                returnArray = new RestRequest.PathMapEntry[2];
                returnArray[0] = new RestRequest.PathMapEntry("groups/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("groups");
            }
            else if (WK.hf(tableName, "info_reports"))
            {
                returnArray = new RestRequest.PathMapEntry[4];
                returnArray[0] = new RestRequest.PathMapEntry("reports/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("workspaces/{workspaceid}");
                returnArray[2] = new RestRequest.PathMapEntry("folders/{folderid}", "reports");
                returnArray[3] = new RestRequest.PathMapEntry("reports", "data");
            }
            else if (WK.hf(tableName, "info_workspaces"))
            {
                returnArray = new RestRequest.PathMapEntry[2];
                returnArray[0] = new RestRequest.PathMapEntry("workspaces/{id}");
                returnArray[1] = new RestRequest.PathMapEntry("workspaces");
            }
            else if (WK.hf(tableName, "info_templates"))
            {
                returnArray = new RestRequest.PathMapEntry[4];
                returnArray[0] = new RestRequest.PathMapEntry("workspaces/{workspaceid}", "templates");
                returnArray[1] = new RestRequest.PathMapEntry("folders/{folderid}", "templates");
                returnArray[2] = new RestRequest.PathMapEntry("templates/{templatetype}", "data");
                returnArray[3] = new RestRequest.PathMapEntry("templates", "data");
            }
            else if (WK.hf(tableName, "info_serverinformation"))
            {
                returnArray = new RestRequest.PathMapEntry[1];
                returnArray[0] = new RestRequest.PathMapEntry("serverinfo");
            }
            else if (WK.hf(tableName, "info_home"))
            {
                returnArray = new RestRequest.PathMapEntry[1];
                returnArray[0] = new RestRequest.PathMapEntry("home");
            }
            else if (WK.hf(tableName, "info_shares"))
            {
                returnArray = new RestRequest.PathMapEntry[4];
                returnArray[0] = new RestRequest.PathMapEntry("sheets/{sheetid}/shares/{shareid}");
                returnArray[1] = new RestRequest.PathMapEntry("workspaces/{workspaceid}/shares/{shareid}");
                returnArray[2] = new RestRequest.PathMapEntry("sheets/{sheetid}/shares");
                returnArray[3] = new RestRequest.PathMapEntry("workspaces/{workspaceid}/shares");
            }
            else
            {
                returnArray = null;
            }

            return returnArray;
        }

        #region Attributes

        // Used to parse and format DateTime values
        private DateTimeValue dateValue = new DateTimeValue();

        // The column metadata
        private ColumnDefinitions columnMetadata = null;

        // The query portion of the url
        private string query = "";

        // Collection of parameterized columns
        private RtV<RestRequest.ColumnValue> parameterizedColumns = new RtV<RestRequest.ColumnValue>();

        // Collection of columns with values sent as request data
        private RtV<RestRequest.ColumnValue> requestData = new RtV<RestRequest.ColumnValue>();

        // The table schema instance that defines this table
        private EvdeFen.Sql.TableInfo tableInfo = null;

        // The url path (minus the query portion)
        private string path = "";

        // Whether the key column is a path parameter
        private bool keyIsPathParameter = false;

        // The object name of the matching path
        private string basePath = "";

        // The primary key name of the matching path
        private string objectId = "";

        // The LIMIT of the statement (-1 if none)
        private int limit = -1;

        // Whether all rows should be loaded
        private bool loadAll = false;

        #endregion

        #region Inner class

        public sealed class ColumnValue
        {
            public EvdeFen.Sql.ColumnInfo H = null;
            public string I = "";
        }
        #endregion

        internal sealed class PathMapEntry
        {
            public string B;
            public string P;
            public string O;

            /// <summary>
            /// c'tor for a plain path
            /// </summary>
            /// <param name="path"></param>
            public PathMapEntry(string path)
            {
                this.B = path;
                this.P = null;
            }

            /// <summary>
            /// c'tor for paths paired with an object identifier
            /// </summary>
            /// <param name="path"></param>
            /// <param name="objectIdName"></param>
            public PathMapEntry(string path, string objectIdName)
            {
                this.B = path;
                this.P = objectIdName;
            }

            /// <summary>
            /// c'tor for paths paired with a primary key column name that references an object identifier
            /// </summary>
            /// <param name="path"></param>
            /// <param name="objectIdName"></param>
            /// <param name="primaryKeyName"></param>
            public PathMapEntry(string path, string objectIdName, string primaryKeyName)
            {
                this.B = path;
                this.P = objectIdName;
                this.O = primaryKeyName;
            }
        }
    }




    #region Aggregation
    class SmartsheetQuerySlicer : CzL
    {
        #region Aggregation 

        override public void uL()
        {
            this.Y.n("info_attachments", new string[] { "SheetId" });
            this.Y.n("info_rows", new string[] { "SheetId" });
        }
        #endregion
    }
    #endregion
}
