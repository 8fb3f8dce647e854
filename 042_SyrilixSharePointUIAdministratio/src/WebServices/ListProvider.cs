/*
 * Reads items and schema from a SharePoint list through the Lists.asmx SOAP service and returns
 * them as DataTables. The constructor parses a semicolon-separated connection string into web URL,
 * list, view and credentials, and builds the service proxy. It then replaces a list title or URL
 * folder with that list's Name from the list collection. GetData returns either the view's columns
 * alone (RowLimit 1) or all items page by page. Each page is converted from rowset XML, its column
 * names are restored, and columns of internal fields or of fields outside the view are dropped
 * before the pages are merged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.IO;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.WebServices;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Constants = Syrilix.SharePoint.UI.Administration.Lists.Constants;

namespace Syrilix.SharePoint.UI.Administration.Lists.WebServices
{
    class ListProvider
    {
        #region Members
        /// <summary>
        /// Web address taken from the url or websiteurl key, cut just after the '/' before 'Lists/'
        /// or '_layouts/' when either is present.
        /// </summary>
        private string _webUrl;
        /// <summary>
        /// Filled only from the login or user key; explicit credentials are built only when both
        /// this and the password are non-empty.
        /// </summary>
        private string _userName;
        private string _password;
        private NetworkCredential _credentials;
        /// <summary>
        /// Set only after a successful GetListCollection call in ValidateConnection; nothing resets
        /// it.
        /// </summary>
        private bool _isConnectionValid;
        /// <summary>
        /// Proxy for the site's Lists.asmx endpoint, created once in the constructor with the
        /// chosen credentials.
        /// </summary>
        private ListsService.Lists _service;
        #endregion

        #region Properties
        public Dictionary<string, XmlNode> Fields { get; private set; }
        /// <summary>
        /// Filled by GetFieldSchemata with non-internal fields keyed by encoded internal name; it
        /// is replaced with a new dictionary on every call.
        /// </summary>
        public Dictionary<string, FieldSchema> FieldSchemata { get; private set; }
        /// <summary>
        /// Encoded internal names of the fields judged internal; SkipInternalFields matches column
        /// names against them.
        /// </summary>
        public List<string> InternalFields { get; private set; }

        #region ConnectionString Properties
        /// <summary>
        /// Holds the parsed list name until the constructor replaces it with the matching list's
        /// Name attribute, when a title or folder match is found.
        /// </summary>
        public string ListName { get; set; }
        public string ViewName { get; set; }
        public string Where { get; set; }
        /// <summary>
        /// 0 sends no limit, 1 makes GetData return only the view schema, and larger values stop
        /// paging once that many rows are merged.
        /// </summary>
        public uint RowLimit { get; set; }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Order matters: the URL and credentials must be parsed before the proxy is built, and the
        /// list lookup needs the proxy. A list value that is not a GUID therefore already causes a
        /// service call here, and any service failure propagates out of the constructor.
        /// </summary>
        public ListProvider(string connectionString)
        {
            FillPropertiesByConnectionStringValues(connectionString);
            ValidateProperties();
            SetCredentials();
            _service = new ListsService.Lists
            {
                Url = _webUrl + (_webUrl.EndsWith("/") ? "" : "/") + "_vti_bin/Lists.asmx",
                PreAuthenticate = true,
                Credentials = _credentials
            };
            ListName = GetListIdFromListName(ListName);
        }

        /// <summary>
        /// Validates read parameters if there is a weburl and a listid
        /// </summary>
        private void ValidateProperties()
        {
            // Runs after parsing, so either the url value or a list/listid key must have produced
            // a list name.
            if (string.IsNullOrEmpty(_webUrl)) throw new Exception("Unable to parse the connectionstring for a proper URL! Please check your input.");
            if (string.IsNullOrEmpty(ListName)) throw new Exception("Unable to parse the connectionstring for a proper List identification! Please check your input.");
        }

        /// <summary>
        /// Parse the connectionstring by reading the properties as dictionary from the connectionstring
        /// </summary>
        /// <param name="connectionString"> connectionstring for the lists connection</param>
        private void FillPropertiesByConnectionStringValues(string connectionString)
        {
            // Checked on the lower-cased text, so both 'url=' and 'websiteurl=' pass; a null
            // connection string throws at ToLower.
            if (!connectionString.ToLower().Contains("url="))
            {
                throw new Exception("Unable to find the 'url' or 'websiteurl' keyword! Please check your connectionstring!");
            }
            // Pairs are applied in order, so a later list or view key overrides what the URL
            // supplied. Parsing a URL clears ViewName, so a view key must come after the url key
            // to survive. Keys are trimmed and lower-cased, and unknown keys and pairs without '='
            // are ignored.
            IEnumerable<string> keyValuePairs = connectionString.Split(';');
            foreach (string keyValuePair in keyValuePairs)
            {
                string[] keyAndValue = keyValuePair.Split('=');
                if (keyAndValue.Length <= 1) continue;
                string key = keyAndValue[0].ToLower().Trim();
                string value = keyAndValue[1].Trim();
                // Rejoins values that contain '=', e.g. 'pwd=a=b' yields 'a=b'; only the first
                // piece is trimmed.
                if (keyAndValue.Length > 2)
                {
                    for (int i = 2; i < keyAndValue.Length; i++)
                    {
                        value = value + "=" + keyAndValue[i];
                    }
                }

                switch (key)
                {
                    case "url":
                    case "websiteurl":
                        ParseUrlForWebListAndView(value);
                        break;
                    case "list":
                    case "listid":
                        ListName = SPHttpUtility.UrlKeyValueDecode(value);
                        break;
                    case "viewname":
                    case "viewid":
                    case "view":
                        ViewName = SPHttpUtility.UrlKeyValueDecode(value);
                        break;
                    case "login":
                    case "user":
                        _userName = value;
                        break;
                    case "password":
                    case "pwd":
                        _password = value;
                        break;
                }
            }
        }

        private void ParseUrlForWebListAndView(string value)
        {
            ViewName = string.Empty;
            int spPathStartPos = value.IndexOf("?",StringComparison.Ordinal);
            // Positions come from the lower-cased text but substrings are cut from the original,
            // so the query keys match in any case while their values keep their case.
            int viewStartPos = value.ToLower().IndexOf("view=", StringComparison.Ordinal);
            int listStartPos = value.ToLower().IndexOf("list=", StringComparison.Ordinal);
            int lastListPathStartPos = value.ToLower().IndexOf("/lists/", StringComparison.Ordinal);
            int lastLayoutsPathStartPos = value.ToLower().IndexOf("/_layouts/", StringComparison.Ordinal);
            // A match at position 0 is not used; the cut keeps the trailing '/'.
            if (lastListPathStartPos > 0)
            {
                _webUrl = value.Substring(0, lastListPathStartPos + 1);
            }
            else if (lastLayoutsPathStartPos > 0)
            {
                _webUrl = value.Substring(0, lastLayoutsPathStartPos + 1);
            }
            else
            {
                _webUrl = value;
            }

            // With a query string, the list name is the path segment just before the page name,
            // which in turn precedes the '?'.
            if (spPathStartPos > 0)
            {
                string tmpList = value.Substring(0, spPathStartPos);
                tmpList = tmpList.Substring(0, tmpList.LastIndexOf("/", StringComparison.Ordinal));
                tmpList = tmpList.Substring(tmpList.LastIndexOf("/", StringComparison.Ordinal) + "/".Length);
                ListName = SPHttpUtility.UrlKeyValueDecode(tmpList);
            }
            else if(lastListPathStartPos>0)
            {
                string tmpList = value.Substring(0, value.LastIndexOf("/", StringComparison.Ordinal));
                tmpList = tmpList.Substring(tmpList.LastIndexOf("/", StringComparison.Ordinal) + "/".Length);
                ListName = SPHttpUtility.UrlKeyValueDecode(tmpList);
            }
            if (viewStartPos > 0)
            {
                string tmpView = value.Substring(viewStartPos + "view=".Length);
                // Only the text up to the first '&' is used, so 'View=xyz&Source=q' gives 'xyz'.
                if (tmpView.IndexOf("&", StringComparison.Ordinal) > 0)
                {
                    string[] parts = tmpView.Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 0) ViewName = SPHttpUtility.UrlKeyValueDecode(parts[0]);
                }
                else
                {
                    ViewName = SPHttpUtility.UrlKeyValueDecode(tmpView);
                }
            }
            // The list= query value is handled last, so it overrides any list name taken from the
            // path.
            if (listStartPos > 0)
            {
                string tmpView = value.Substring(listStartPos + "list=".Length);
                if (tmpView.IndexOf("&", StringComparison.Ordinal) > 0)
                {
                    string[] parts = tmpView.Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 0) ListName = SPHttpUtility.UrlKeyValueDecode(parts[0]);
                }
                else
                {
                    ListName = SPHttpUtility.UrlKeyValueDecode(tmpView);
                }
            }
        }

        /// <summary>
        /// Sets the credentials for the listprovider based on the user and password read in FillPropertiesByConnectionStringValues method
        /// If no user and password was determined uses default credentials
        /// </summary>
        private void SetCredentials()
        {
            // Example: user 'DOM\bob' becomes user 'bob' in domain 'DOM', and a name without a
            // backslash gets no domain. If either value is missing, the default network
            // credentials of the running process are used.
            if (!string.IsNullOrEmpty(_userName) && !string.IsNullOrEmpty(_password))
            {
                //support for usernames with domain\username
                var loginInfo = _userName.Split('\\');
                _credentials = loginInfo.Length > 1
                    ? new NetworkCredential(loginInfo[1], _password, loginInfo[0])
                    : new NetworkCredential(_userName, _password);
            }
            else
            {
                _credentials = CredentialCache.DefaultNetworkCredentials;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Validates that we can connect to the given sources url with username and password
        /// </summary>
        public void ValidateConnection()
        {
            // Any service exception propagates; the flag is set only after the call returns.
            if (_isConnectionValid) return;
            GetListInfo();
            _isConnectionValid = true;
        }

        /// <summary>
        /// Returns a datatable for the given parameters
        /// </summary>
        /// <returns></returns>
        public DataTable GetData()
        {
            // RowLimit 1 yields the view's columns with no rows.
            if (RowLimit == 1)
                return GetViewSchema();
            return GetDataTable();
        }

        /// <summary>
        /// returns the schema for a sharepoint list based on the defined view
        /// </summary>
        /// <returns></returns>
        private DataTable GetViewSchema()
        {
            // The view table is built from the response, its '_x0' escapes are restored, and
            // internal-field columns are removed; that removal costs a GetList call.
            XmlNode result = _service.GetListAndView(ListName, ViewName);
            var viewTable = ViewNodeToDataTable(result);
            viewTable = ChangeColumnNames(viewTable);
            viewTable = SkipInternalFields(viewTable);
            return viewTable;
        }

        XmlNode GetListInfo()
        {
            // Returns the site's list collection; each child node describes one list through
            // attributes such as Name, Title and DefaultViewUrl.
            return _service.GetListCollection();
        }

        /// <summary>
        /// Gets the Guid of the list if the listname is not the guid by getting the List Collection and getting the info of the
        /// List with the matching name 
        /// </summary>
        /// <param name="listName"></param>
        /// <returns></returns>
        private string GetListIdFromListName(string listName)
        {
            // A value the Guid constructor accepts is returned unchanged, without a service call.
            // Otherwise the list collection is scanned, and the first list whose Title or URL
            // folder equals the value, ignoring case, supplies its Name attribute. With no match,
            // the value comes back unchanged.
            try
            {
                //If this conversion is successfully we have a valid GUID
                Guid test = new Guid(listName);
            }
            catch (Exception)
            {
                //Nope, we didn't got a guid so let's check if the identifier is maybe a listname
                XmlNode doc = GetListInfo();
                foreach (XmlNode node in doc.ChildNodes)
                {
                    string tmpId = node.Attributes["Name"] != null ? node.Attributes["Name"].Value : string.Empty;
                    string tmpTitle = node.Attributes["Title"] != null ? node.Attributes["Title"].Value : string.Empty;
                    string tmpDefaultViewUrl = node.Attributes["DefaultViewUrl"] != null ? node.Attributes["DefaultViewUrl"].Value : string.Empty;
                    if (tmpTitle.Equals(listName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return tmpId;
                    }
                    if (string.IsNullOrEmpty(tmpDefaultViewUrl)) continue;
                    // The folder is the path segment before the page, e.g.
                    // '/sites/a/Lists/Tasks/AllItems.aspx' gives 'Tasks'.
                    string webUrlPathFrameList = tmpDefaultViewUrl.Substring(0,
                        tmpDefaultViewUrl.LastIndexOf("/", StringComparison.Ordinal));
                    if (string.IsNullOrEmpty(webUrlPathFrameList)) continue;
                    webUrlPathFrameList = webUrlPathFrameList.Substring(webUrlPathFrameList.LastIndexOf("/", StringComparison.Ordinal) + 1);
                    // When that segment is 'Forms', the segment before '/Forms' is used instead,
                    // e.g. '/sites/a/Shared Documents/Forms/AllItems.aspx' gives 'Shared
                    // Documents'.
                    if (webUrlPathFrameList.Equals("Forms", StringComparison.InvariantCultureIgnoreCase))
                    {
                        webUrlPathFrameList = tmpDefaultViewUrl.Substring(0, tmpDefaultViewUrl.LastIndexOf("/Forms", StringComparison.Ordinal));
                        if (string.IsNullOrEmpty(webUrlPathFrameList)) continue;
                        webUrlPathFrameList = webUrlPathFrameList.Substring(webUrlPathFrameList.LastIndexOf("/", StringComparison.Ordinal) + 1);
                    }
                    if (webUrlPathFrameList.Equals(listName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return tmpId;
                    }
                }
            }
            return listName;
        }

        #region DataRetrieval
        /// <summary>
        /// Retrieves a datatable for the sharepoint list
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetDataTable()
        {
            var xmlDoc = new XmlDocument();
            string webId = null; // It is not [yet] used, so just pass null
            // 0 sends null, so the request carries no row limit.
            string rowLimit = RowLimit == 0 ? null : RowLimit.ToString();
            string viewName = ViewName;

            string viewFields = ""; //This element is left in the code to say you have the option of specifying the fields you want back

            // Build list query with parameters.
            //Note: the query has been set to blank to get all the data
            XmlElement xmlQuery = xmlDoc.CreateElement("Query", "");
            // An empty Where clause applies no filter.
            xmlQuery.InnerXml = "<Where></Where>";
            XmlElement xmlViewFields = xmlDoc.CreateElement("ViewFields", "");
            xmlViewFields.InnerXml = viewFields;
            XmlElement xmlOptions = xmlDoc.CreateElement("QueryOptions", "");
            // IncludeMandatoryColumns FALSE keeps the service from adding required columns that
            // are not in the view, and DateInUtc TRUE asks for dates in UTC.
            xmlOptions.InnerXml =
                "<IncludeMandatoryColumns>FALSE</IncludeMandatoryColumns><DateInUtc>TRUE</DateInUtc>";

            // The options element passed here is changed in place by the paging loop.
            return ExecuteGetListItemsAsDataTable(ListName, viewName, xmlQuery, xmlViewFields, rowLimit, xmlOptions, webId);
        }

        private XmlNode ExecuteGetListItems(string listName, string viewName, XmlElement xmlQuery,
            XmlElement viewFields, string rowLimit, XmlElement queryOptions, string webId)
        {
            try
            {
                XmlNode mergedNode = null;
                XmlNamespaceManager manager = null;
                XmlDocument mergedList = null;
                while (true)
                {
                    var resultNode = ExecuteGetListItemsPaged(listName, viewName, xmlQuery, viewFields, rowLimit, queryOptions,
                        webId);
                    var nextPageNode = resultNode.SelectSingleNode("//@ListItemCollectionPositionNext");
                    if (mergedNode == null)
                        mergedNode = resultNode;
                    else
                    {
                        if (mergedList == null)
                        {
                            mergedList = new XmlDocument();
                            mergedList.LoadXml(resultNode.OuterXml);
                        }

                        if (manager == null)
                        {
                            manager = new XmlNamespaceManager(mergedList.NameTable);
                            manager.AddNamespace("rs", "urn:schemas-microsoft-com:rowset");
                        }

                        var newData = resultNode.SelectSingleNode("descendant::rs:data", manager);
                        var mergedData = mergedNode.SelectSingleNode("descendant::rs:data", manager);
                        mergedData.InnerXml += newData.InnerXml;
                    }

                    if (nextPageNode == null)
                        break;
                    queryOptions.InnerXml = "<Paging ListItemCollectionPositionNext='" + nextPageNode.InnerXml + "' />";
                }

                return mergedNode;
            }
            catch (OutOfMemoryException oomEx)
            {
                Logger.LogError(LogCategory.Update, "Out of memory exception was thrown while reading data from SharePoint Lists Webservice", oomEx);
                return null;
            }
            catch (Exception e)
            {
                Logger.LogError(LogCategory.Update, "Unexpected error occurred while reading data from SharePoint Lists Webservice", e);
                return null;
            }
        }

        /// <summary>
        /// Fetches page after page, converting, renaming and filtering each result before merging
        /// it. The loop ends when a response has no ListItemCollectionPositionNext attribute or
        /// when the merged rows reach the row limit. Each page also costs two GetList calls and one
        /// GetListAndView call through the filtering helpers. Any exception is logged and turns
        /// into a null result.
        /// </summary>
        private DataTable ExecuteGetListItemsAsDataTable(string listName, string viewName, XmlElement xmlQuery,
            XmlElement viewFields, string rowLimit, XmlElement queryOptions, string webId)
        {
            try
            {
                DataTable mergedTable = null;
                // The original options are saved so each later page sends them plus a single
                // Paging element, rather than the paging element alone.
                string baseQueryOptions = queryOptions.InnerXml;
                while (true)
                {
                    var resultNode = ExecuteGetListItemsPaged(listName, viewName, xmlQuery, viewFields, rowLimit, queryOptions,
                        webId);
                    var nextPageNode = resultNode.SelectSingleNode("//@ListItemCollectionPositionNext");
                    var resultTable = NodeToDataTable(resultNode);
                    // A page whose XML yields no row table ends the call with a new, empty
                    // DataTable.
                    if (resultTable == null) return new DataTable();
                    resultTable = ChangeColumnNames(resultTable);
                    resultTable = SkipInternalFields(resultTable);
                    resultTable = SkipNonViewFields(resultTable);
                    if (mergedTable == null) mergedTable = resultTable;
                    else
                    {
                        // With preserveChanges true, each later page's rows are merged into the
                        // first page's table.
                        mergedTable.Merge(resultTable, true);
                    }

                    if (nextPageNode == null)
                        break;
                    // Checked after each merge; e.g. RowLimit 100 with a first page of 100 rows
                    // stops without requesting the next page.
                    if (!string.IsNullOrEmpty(rowLimit) && int.Parse(rowLimit) <= mergedTable.Rows.Count) break;

                    // The position attribute's InnerXml is its value; sending it back makes the
                    // service resume after the last item returned.
                    queryOptions.InnerXml = baseQueryOptions + "<Paging ListItemCollectionPositionNext='" + nextPageNode.InnerXml + "' />";
                }

                return mergedTable;
            }
            catch (OutOfMemoryException oomEx)
            {
                Logger.LogError(LogCategory.Update, "Out of memory exception was thrown while reading data from SharePoint Lists Webservice", oomEx);
                return null;
            }
            catch (Exception e)
            {
                Logger.LogError(LogCategory.Update, "Unexpected error occurred while reading data from SharePoint Lists Webservice", e);
                return null;
            }
        }

        /// <summary>
        /// On any failure the error is logged, the query is emptied and the call is retried once.
        /// Because the query element is shared, it stays empty for later pages. A second failure
        /// propagates to the caller.
        /// </summary>
        private XmlNode ExecuteGetListItemsPaged(string listName, string viewName, XmlElement xmlQuery,
            XmlElement viewFields, string rowLimit, XmlElement queryOptions, string webId)
        {
            try
            {
                return _service.GetListItems(listName, viewName, xmlQuery, viewFields, rowLimit, queryOptions, webId);
            }
            catch (Exception e)
            {
                Logger.LogError(LogCategory.Update, string.Format("Error while reading paged list items from list provider for list <{0}>", listName), e);
                //No result with query so lets try it again without the query
                xmlQuery.InnerXml = "";
                return _service.GetListItems(listName, viewName, xmlQuery, viewFields, rowLimit, queryOptions, webId);
            }
        }

        #endregion

        /// <summary>
        /// Removes columns who are in the internalfieldlist
        /// </summary>
        /// <param name="tmpData"></param>
        /// <returns></returns>
        private DataTable SkipInternalFields(DataTable tmpData)
        {
            // Refreshes FieldSchemata and InternalFields from the service before filtering. Names
            // are compared exactly against encoded internal names, so this must run after
            // ChangeColumnNames.
            GetFieldSchemata();
            List<DataColumn> removedColumns = tmpData.Columns.Cast<DataColumn>().Where(dataColumn => InternalFields.Contains(dataColumn.ColumnName)).ToList();
            // Relations and constraints are cleared first because DataTable refuses to remove a
            // column that a relation or constraint still uses.
            tmpData.ChildRelations.Clear();
            tmpData.ParentRelations.Clear();
            tmpData.Constraints.Clear();
            foreach (DataColumn removedColumn in removedColumns)
            {
                tmpData.Columns.Remove(removedColumn);
            }
            return tmpData;
        }

        /// <summary>
        /// Removes columns who are not defined in the schema of the defined view
        /// </summary>
        /// <param name="tmpData"></param>
        /// <returns></returns>
        private DataTable SkipNonViewFields(DataTable tmpData)
        {
            // Fetches the view schema again for every table filtered; ID and Title survive because
            // the view table always has them.
            var viewTable = GetViewSchema();
            List<DataColumn> removedColumns = tmpData.Columns.Cast<DataColumn>().Where(column => !viewTable.Columns.Contains(column.ColumnName)).ToList();
            foreach (DataColumn removedColumn in removedColumns)
            {
                tmpData.Columns.Remove(removedColumn);
            }
            return tmpData;
        }

        /// <summary>
        /// Changes DataColumnNames from ows_*column name* to original columnname since there is a naming convetion with xml for sharepoint columnnames
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static DataTable ChangeColumnNames(DataTable source)
        {
            foreach (DataColumn column in source.Columns)
            {
                // Undoes the '_x0' to '__x__' substitution of NodeToDataTable and strips the
                // 'ows_' prefix. For example, 'ows_My__x__020_Field' becomes 'My_x0020_Field',
                // which matches the field's encoded internal name.
                string newColumnName = column.ColumnName.Replace("__x__", "_x0");
                if (newColumnName.StartsWith("ows_")) newColumnName = newColumnName.Substring(4);
                column.ColumnName = newColumnName;
            }
            return source;
        }

        public bool ValidatePrimaryKeys(IEnumerable<string> primaryKeys)
        {
            bool returnValue;
            // An empty sequence, or one whose first key is empty, counts as valid without
            // contacting the service.
            if (primaryKeys.Count() == 0 || primaryKeys.First() == "")
            {
                returnValue = true;
            }
            else
            {
                if (!_isConnectionValid)
                {
                    ValidateConnection();
                }
                // Duplicate keys make ToDictionary throw ArgumentException.
                Dictionary<string, bool> primaryKeysExist = primaryKeys.ToDictionary(primaryKey => primaryKey, primaryKey => false);
                GetFieldSchemata();
                foreach (string primaryKey in primaryKeys)
                {
                    foreach (string internalFieldName in FieldSchemata.Keys)
                    {
                        // Keys are matched case-insensitively against non-internal fields only, so
                        // a key that names an internal field other than the ID field counts as
                        // missing. Example: keys Title and Foo, with only Title present, return
                        // false.
                        primaryKeysExist[primaryKey] = primaryKeysExist[primaryKey] || primaryKey.Equals(internalFieldName.ToLower(), StringComparison.InvariantCultureIgnoreCase);
                    }
                }
                returnValue = !primaryKeysExist.ContainsValue(false);
            }

            return returnValue;
        }

        /// <summary>
        /// Converts an XmlNode with data to a DataTable
        /// </summary>
        /// <param name="node">XmlNode (data)</param>
        /// <returns>DataTable</returns>
        private static DataTable NodeToDataTable(XmlNode node)
        {
            //Get nodes from XML
            var sb = new StringBuilder().Append(node.InnerXml);
            //Make this string into well formed XML
            var xmlString = sb.Replace("\t", "")
                .Replace("\r", "")
                .Replace("\n", "")
                .Replace("z:row", "row")
                .Replace("rs:data", "table")
                .Replace("_x0", "__x__")
                .ToString();
            // The replacements above remove tabs and line breaks everywhere, including inside
            // attribute values. They rename the rowset elements to plain 'table' and 'row', and
            // they hide '_x0' as '__x__' while the DataSet reads the names.
            byte[] byteArray = Encoding.UTF8.GetBytes(xmlString);
            var stream = new MemoryStream(byteArray);
            var reader = XmlReader.Create(stream);

            //Convert to data from XML
            var ds = new DataSet();
            ds.ReadXml(reader);
            // ReadXml infers tables from the elements, and the rows are expected in the second
            // one; fewer than two inferred tables gives null.
            if (ds.Tables.Count <= 1) return null;
            return ds.Tables[1];
        }

        /// <summary>
        /// Converts a view definition to a DataTable
        /// </summary>
        /// <param name="node"> XmlNode with View definition</param>
        /// <returns></returns>
        private static DataTable ViewNodeToDataTable(XmlNode node)
        {
            // ID and Title are added up front, so they exist even if the view omits them, and a
            // view entry with either name is skipped with a log entry.
            var tmpTable = new DataTable();
            tmpTable.Columns.Add("ID");
            tmpTable.Columns.Add("Title");

            // A missing response, View element or ViewFields element is logged and then thrown as
            // an exception.
            if (node == null)
            {
                Logger.LogMessage(LogCategory.Mapping,
                    "Unable to read ListSchema from Webservice in ValidationMode", TraceSeverity.Unexpected);
                throw new Exception("Unable to read ListSchema from Webservice in ValidationMode");
            }

            var view = node["View"];
            if (view == null)
            {
                Logger.LogMessage(LogCategory.Mapping,
                    "Unable to read 'View' node in received ListSchema xml from Webservice in ValidationMode", TraceSeverity.Unexpected);
                throw new Exception("Unable to read 'View' node in received ListSchema xml from Webservice in ValidationMode");
            }

            var viewFields = view["ViewFields"];
            if (viewFields == null)
            {
                Logger.LogMessage(LogCategory.Mapping,
                    "Unable to read 'ViewFields' node in received ListSchema xml from Webservice in ValidationMode", TraceSeverity.Unexpected);
                throw new Exception("Unable to read 'ViewFields' node in received ListSchema xml from Webservice in ValidationMode");
            }
            
            foreach (XmlNode childnode in viewFields.ChildNodes)
            {
                // Each child with a non-empty Name attribute becomes one untyped column; children
                // without a name are ignored.
                string viewFieldName = childnode.Attributes["Name"] != null ? childnode.Attributes["Name"].Value : null;
                if (string.IsNullOrEmpty(viewFieldName)) continue;
                if (tmpTable.Columns.Contains(viewFieldName))
                {
                    Logger.LogMessage(LogCategory.Mapping,
                        "Skip field '" + viewFieldName + "': Table contains a column with the same name!", TraceSeverity.Medium);
                    continue;
                }

                tmpTable.Columns.Add(viewFieldName);
            }
            return tmpTable;
        }

        /// <summary>
        /// Gets the FieldSchema added to the FieldSchemata List
        /// </summary>
        public void GetFieldSchemata()
        {
            // Both collections are replaced on every call, so they reflect the latest GetList
            // response.
            FieldSchemata = new Dictionary<string, FieldSchema>();
            InternalFields = new List<string>();
            var doc = new XmlDocument();
            var manager = new XmlNamespaceManager(doc.NameTable);
            manager.AddNamespace("sp", "http://schemas.microsoft.com/sharepoint/soap/");
            var response = _service.GetList(ListName);

            // Selects Field elements under Fields in the SharePoint SOAP namespace; when none
            // match, both collections stay empty.
            var fieldSchemaNodes = response.SelectNodes("/sp:Fields/sp:Field", manager);
            if (fieldSchemaNodes != null && fieldSchemaNodes.Count > 0)
            {
                foreach (XmlNode fieldSchemaNode in fieldSchemaNodes)
                {
                    var fieldSchema = new WebServices.FieldSchema(fieldSchemaNode);
                    // Fields that the FieldMapping check flags as internal go to InternalFields.
                    // The ID field is the exception: it stays in FieldSchemata, so its column is
                    // kept and it can serve as a primary key. A repeated internal name would make
                    // Dictionary.Add throw.
                    if (FieldMapping.FieldName.IsInternalSharePointField(fieldSchema)
                        && !fieldSchema.InternalName.Equals(Constants.FIELD_INTERNAL_ID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        InternalFields.Add(fieldSchema.InternalName);
                    }
                    else
                        FieldSchemata.Add(fieldSchema.InternalName, fieldSchema);
                }
            }
        }
        #endregion
    }
}
