namespace ShopifyConnector {
    /**
     * <p>
     * Implements the request that supports the INSERT operation.
     * </p>
     */
    internal class InsertOperation : MetafieldRequestBase, IActionHandler, IRowHandler {
        // SET OPERATION FIELDS WITH THE SAME VALUE FOR POSTDATA AND REPEAT XPATH
        public void ExecuteInsert(IRequestContext context) {
            // Init the object, get attributes from wrapper and store them
            Initialize(context);
            // Check for dynamic table indicator
            isDynamicTable = StringUtil.xf(TableInfo.GetExtraInfo("other:dynamicTable"), false);
            // Call method to request the url and store the URL
            M.e();
            // Store the URL in the node
            string url = Request.WJ("shopurl") + M.q();
            // A dynamic table's root takes priority, then the fixed order root, then the root from
            // the request.
            string insertRoot;
            if (isDynamicTable) {
                insertRoot = TableInfo.GetExtraInfo("other:insertRoot");
            } else if (IsOrdersTable) {
                // Create root object for posting orders
                insertRoot = "/json/order/";
            } else {
                // Get the expected root object
                insertRoot = Request.WJ("insertRoot");
            }
            // Get the expected JSON format of the post data
            string postData = BuildJsonPayload(((ShopifySqlBuilder) M).CollectPredicates(this.Parser.GetStatement().GetColumns()), insertRoot, StringUtil.LV(((ShopifySqlBuilder) M).GetStatementText(), "operation=set", false));
            // The repeatElement depends on the table being inserted into and if we are doing normal insert or dynamic table
            string repeatElement = "/json";
            // Only Assets is keyed; it uses PUT and may use a single-element repeat path, while
            // every other table posts and repeats on /json.
            string[] keyedTables = new string[1];
            keyedTables[0] = "Assets";
            if (StringUtil.LL(keyedTables, Q, true)) {
                if (isDynamicTable) {
                    repeatElement = TableInfo.GetExtraInfo("other:repeatElementXPathSingle");
                } else if (!StringUtil.wy(context.Wv("crudRepeatElementXPath"))) {
                    // use the crud value if set over the defaults
                    repeatElement = context.Wv("crudRepeatElementXPath");
                } else if (StringUtil.wy(context.Wv("repeatElementXPathSingle"))) {
                    repeatElement = context.Wv("repeatElementXPath");
                } else {
                    repeatElement = context.Wv("repeatElementXPathSingle");
                }
            }
            Request.vr("url", url);
            Request.vr("requesttype", GetRequestMethod(this.TableName));
            Request.vr("postdata", postData);
            Request.vr("repeatElementXpath", repeatElement);
            // This handler is passed as the row handler, so PrepareRow runs for each row in the
            // response.
            Context.kv((IActionHandler) new ShopifyRestRequest(), Request, (IRowHandler) this);
            ApplyAffectedRows();
        }
        private string GetRequestMethod(string table) {
            string method;
            string[] keyedTables = new string[1];
            keyedTables[0] = "Assets";
            if (StringUtil.LL(keyedTables, table, true)) {
                method = "PUT";
            } else {
                method = "POST";
            }
            return method;
        }
        public string GetPostDataBody() {
            return null;
        }
        public void PrepareRow(DataRecord row) {
            // Set the expected field
            string returnedId = row.WJ(StringUtil.xf(Request.WJ("isdraftorder"), false) ? "id" : this.GetInsertReturnedIdName(isDynamicTable));
            // Remove the value from the response (it should be mapped to a dynamic column anyways)
            row.WF((string) null);
            Dictionary2<string, string> keyColumns = new Dictionary2<string, string>();
            keyColumns.h("InventoryLevels", "InventoryItemId");
            keyColumns.h("ProductImages", "ImageId");
            keyColumns.h("Assets", "Key");
            // Set the expected field that will be returned, normally "id"
            if (!StringUtil.wy(returnedId)) {
                if (keyColumns.ContainsKey(this.TableName)) {
                    ReturnedIdName = keyColumns.I(this.TableName);
                } else {
                    ReturnedIdName = "id";
                }
            }
            ReturnedIdValue = returnedId;
        }
        // boolean indicating a dynamic table request
        private bool isDynamicTable = false;
    }
}
