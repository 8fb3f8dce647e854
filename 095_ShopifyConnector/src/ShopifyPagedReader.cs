/*
 * Reads one table from the Shopify REST API a page at a time and pushes its rows to the output
 * context. Execute builds the request URL, either from the SQL builder or from a stored
 * continuation URL. It then picks the response element paths, runs the GET with this reader as the
 * row handler, and records the next page in the page log. ProcessRow fills in values that child
 * rows leave empty, drops child rows that lack the table's repeat key, and registers since_id
 * paging for plain tables. When custom fields are on, rows wait in pendingRows until the request
 * finishes, then get their metafields and are flushed together with schema rows.
 */
using System;
using System.Text;

using EvdeFen.Sql;

namespace ShopifyConnector
{
    internal class ShopifyPagedReader : MetafieldRequestBase, IActionHandler, IRowHandler
    {
        /// <summary>
        /// Maps a lowercase child table name to the column that must be non-empty for a row to be
        /// emitted; a table's presence here is also what marks it as a child table.
        /// </summary>
        private static Dictionary2<String, String> repeatKeyColumns;
        /// <summary>
        /// URL of the page being read; BuildNextPageUrl derives the next page from it.
        /// </summary>
        private String url;
        private ShopifyRestRequest restRequest;
        /// <summary>
        /// Column whose last non-empty value is copied into later child rows that leave it empty;
        /// it comes from table extra info, and an empty value turns the copying off.
        /// </summary>
        private String doubleSubRepeatKey;
        /// <summary>
        /// Last non-empty value seen in the doubleSubRepeatKey column, carried from row to row
        /// within this reader.
        /// </summary>
        private String lastRepeatKeyValue;
        /// <summary>
        /// When true, ProcessRow does not register the since_id page after the 250th row.
        /// </summary>
        private Boolean headerLinkPagination;

        static ShopifyPagedReader()
        {
            repeatKeyColumns = new Dictionary2<String, String>();
            repeatKeyColumns.Put("customeraddresses", "addresses_customer_id");
            repeatKeyColumns.Put("taxitems", "taxitemtitle");
            repeatKeyColumns.Put("shippingitems", "title");
            repeatKeyColumns.Put("ordersitems", "itemid");
            repeatKeyColumns.Put("draftorderitems", "draftorderid");
            repeatKeyColumns.Put("refundsitems", "itemid");
            repeatKeyColumns.Put("fulfillments", "id");
            repeatKeyColumns.Put("refunds", "id");
            repeatKeyColumns.Put("noteattributes", "name");
            repeatKeyColumns.Put("productoptions", "id");
            repeatKeyColumns.Put("orderitemproperties", "name");
            repeatKeyColumns.Put("orderitemdiscountallocations", "applicationindex");
            repeatKeyColumns.Put("draftorderitemproperties", "name");
            repeatKeyColumns.Put("discountapplications", "type");
            repeatKeyColumns.Put("draftorderitemtaxlines", "taxtitle");
            repeatKeyColumns.Put("shippingitemdiscountallocations", "amount");
        }

        public void Execute(IRequestContext context)
        {
            Initialize(context);
            // Lowercased so it matches the lowercase keys of repeatKeyColumns, both here and in
            // ProcessRow.
            TableName = TableName.ToLower();
            doubleSubRepeatKey = TableInfo.GetExtraInfo("other:doublesubRepeatKey");
            headerLinkPagination = StringUtil.ToBoolean(Context.GetValue("isHeaderLinkPagination"), false);            
            // Custom fields need both the connection option and a table marked dynamic; if either
            // is missing they stay off.
            includeCustomFields = Connection.GetBool("IncludeCustomFields", false) && StringUtil.ToBoolean(TableInfo.GetExtraInfo("other:dynamicTable"), false);            
            // A stored continuation URL is used as it stands; only without one is the URL built
            // from the parsed statement.
            url = Context.GetValue("rows@next");            
            if(StringUtil.IsNullOrEmpty(url))
            {
                ((ShopifySqlBuilder)(object)SqlBuilder).SetFieldFiltering(StringUtil.ToBoolean(Request.Get("tableSupportsFieldFiltering"), false));
                
                // Either the request or the table's extra info can turn on specific key select;
                // the value is handed to the builder before Prepare so the build sees it.
                Boolean specificKeySelect = StringUtil.ToBoolean(Request.Get("isSpecificKeySelect"), false) || StringUtil.ToBoolean(TableInfo.GetExtraInfo("isSpecificKeySelect"), false);
                
                ((ShopifySqlBuilder)(object)SqlBuilder).SetSpecificKeySelect(specificKeySelect);
                
                SqlBuilder.Prepare();
                
                url = Request.Get("shopurl") + SqlBuilder.GetRequestPath();
            }
            
            // Only the first request of a scan gets the page size and since_id=0. Continuation
            // URLs made by BuildNextPageUrl keep the limit and replace only since_id. For example,
            // a built path /orders.json becomes /orders.json?limit=250&since_id=0, while a path
            // that already has a query gets &limit=250 instead.
            if(StringUtil.IsNullOrEmpty(BaseContext.GetValue("rows@next")))
            {
                url += url.Contains("?") ? "&limit=" : "?limit=";
                url += 250;
                url += "&since_id=0";
            }
            
            EvdeFen.Sql.ColumnInfo[] columns = ColumnSet.GetColumns();
            // Takes the first key column as the paging key; with no key column, keyColumn keeps
            // its default "id".
            for (int index = 0; index < columns.Length; index += 1)
            {
                EvdeFen.Sql.ColumnInfo column = columns[index];

                if(column.GetIsKey())
                {
                    keyColumn = column.GetColumnName();
                    break;
                }
            }
            
            // The order-items table can read draft orders or abandoned checkouts, chosen by the
            // Type filter the builder saw, and each gets its own response paths. The plain Orders
            // kind leaves the paths unchanged.
            if(((ShopifySqlBuilder)(object)SqlBuilder).GetEndpointKind() != ShopifySqlBuilder.ApiVersion.None)
            {
                string repeatPath = "";
                string subRepeatPath = "";

                if(((ShopifySqlBuilder)(object)SqlBuilder).GetEndpointKind() == ShopifySqlBuilder.ApiVersion.DraftOrders)
                {
                    // Without an id filter the response holds a list, hence the plural element
                    // name.
                    repeatPath = "/json/draft_order" + (((ShopifySqlBuilder)(object)SqlBuilder).HasIdFilter() ? "" : "s");
                    subRepeatPath = "/json/draft_orders/line_items";
                    // Replaces the ordersitems entry in the static map, so for this endpoint a row
                    // counts as an item when orderid is set.
                    repeatKeyColumns.Put("ordersitems", "orderid");
                } else if(((ShopifySqlBuilder)(object)SqlBuilder).GetEndpointKind() == ShopifySqlBuilder.ApiVersion.AbandonedCheckouts)
                {
                    repeatPath = "/json/checkout" + (((ShopifySqlBuilder)(object)SqlBuilder).HasIdFilter() ? "" : "s");
                    subRepeatPath = "/json/checkouts/line_items";
                    repeatKeyColumns.Put("ordersitems", "productid");
                }
                    
                if(!StringUtil.IsNullOrEmpty(repeatPath))
                {
                    Request.Set("repeatElementXPath", repeatPath);
                    Request.Set("subRepeatElement", subRepeatPath);
                }
            }

            // Child tables filter rows by their repeat key and page by the last parent id rather
            // than by the 250-row count.
            isChildTable = repeatKeyColumns.ContainsKey(this.TableName);
            
            // A single-record request (an id filter, or a parent filter whose URL has no ids list)
            // uses the single-record element paths from the context in place of the list paths,
            // including every indexed sub-repeat element.
            if (((ShopifySqlBuilder)(object)SqlBuilder).HasIdFilter() || (((ShopifySqlBuilder)(object)SqlBuilder).HasParentFilter() && !url.Contains("ids")))
            {                
                Request.Set("repeatElementXPath", context.GetValue("repeatElementXPathSingle"));
                for (int index = 0;  index < context.GetValueCount("subRepeatElementSingle"); index++)
                {
                    Request.SetAt("subRepeatElement", context.GetValueAt("subRepeatElementSingle", index), index);
                }
            }
            
            // Products and variants take their element path from table extra info instead,
            // overriding any path set above.
            if (StringUtil.EqualsIgnoreCase(EntityName, "Products") || StringUtil.EqualsIgnoreCase(EntityName, "ProductVariants"))
            {
                String listPath = TableInfo.GetExtraInfo("other:repeatElementXPath");
                
                String singlePath = TableInfo.GetExtraInfo("other:repeatElementXPathSingle");
                
                String repeatElement = ((ShopifySqlBuilder)(object)SqlBuilder).HasIdFilter() ? singlePath : listPath;
                
                Request.Set("repeatElementXPath", repeatElement);
            }
            
            // This loop must come after the path choices, because aggregates are resolved against
            // the final repeatElementXPath.
            columns = ColumnSet.GetColumns();
            for (int index = 0;  index < columns.Length; index += 1)
            {
                EvdeFen.Sql.ColumnInfo column = columns[index];
                
                // Fills columnMap, which ProcessRow later uses to rename the schema.
                ColumnInfoHelper.ApplyInternalName(column, columnMap, "other:internalName");
                ColumnInfoHelper.ApplyAggregate(column, Request, "other:aggregate", "aggregatexpaths#", "aggregatenames#", Request.Get("repeatElementXPath"));

                // The parent id and duplicate columns are recorded only for child tables, and
                // ProcessRow reads them only for child tables as well.
                if(isChildTable && StringUtil.ToBoolean(column.GetExtraInfo("other:parentId"), false))
                {
                    parentIdColumn = column.GetColumnName();
                }
                if(isChildTable && StringUtil.ToBoolean(column.GetExtraInfo("other:duplicateValExpected"), false))
                {
                    duplicateColumn = column.GetColumnName();
                }
            }
            
            Request.Set("requesttype", "GET");
            
            Request.Set("url", url);
            
            restRequest = new ShopifyRestRequest();
            
            // Runs the GET with this reader as the row handler, so ProcessRow is fed the parsed
            // rows.
            Context.Run(restRequest, Request, this);

            // Buffered rows get their metafields and are pushed only here, once the request has
            // run.
            if (includeCustomFields)
            {
                LoadCustomFields();
                // Schema rows are added only on the first page, ahead of the data rows.
                if (StringUtil.IsNullOrEmpty(Context.GetValue("rows@next")))
                {
                    this.AddSchemaRows();
                }
                FlushRows();
            }

            // Child tables page by the last parent id seen; if none was seen, lastParentId is
            // still "-1" and an empty URL is registered.
            if(isChildTable)
            {
                PageLog pageLog = (PageLog)Context.GetObject("pageprovider");
                pageLog.AddPage(BuildNextPageUrl(url, this.lastParentId));
            }
        }

        public void ProcessRow(DataRecord row)
        {
            // Counts every row handed in, whether or not it is emitted.
            rowCount++;
            String lastKey = row.Get(keyColumn);            
            // A row without a key gives "-1", which BuildNextPageUrl turns into an empty next-page
            // URL.
            if (StringUtil.IsNullOrEmpty(lastKey))
            {
                lastKey = "-1";
            }
            
            // The schema is taken from the first row only, renamed and mirrored once, and reused
            // for every later row.
            if(schemaRow == null)
            {
                schemaRow = (StringMap)row.GetSchema();
                ColumnInfoHelper.RenameColumns(schemaRow, columnMap);
                ColumnInfoHelper.MirrorToOutput(schemaRow, Session, Command.GetStatement(), this.mirrorValues, "other:mirrortooutput");
            }
            
            ColumnInfoHelper.CopyMirroredValues(schemaRow, (JsonSerializer) (object)row.GetValues(), mirrorValues);
            
            if(isChildTable)
            {
                // Fill forward: an empty doubleSubRepeatKey value takes the last non-empty one,
                // and a non-empty value replaces it. For example, values 7, empty, empty, 9 end as
                // 7, 7, 7, 9.
                if(!StringUtil.IsNullOrEmpty(doubleSubRepeatKey))
                {
                    lastRepeatKeyValue = StringUtil.FirstNonEmpty(row.Get(doubleSubRepeatKey), lastRepeatKeyValue);
                    row.Set(doubleSubRepeatKey, lastRepeatKeyValue);
                }
                if(!StringUtil.IsNullOrEmpty(duplicateColumn))
                {
                    // The duplicate and parent id columns are filled the same way, but only when
                    // the value is null and a real value has already been seen ("-1" means none
                    // yet). An empty but non-null value is left as it is and does not replace the
                    // remembered value.
                    if(row.Get(duplicateColumn) == null && !lastDuplicateValue.Equals("-1"))
                    {
                        row.Set(duplicateColumn, lastDuplicateValue);
                    }
                    else if(!StringUtil.IsNullOrEmpty(row.Get(duplicateColumn)))
                    {
                        lastDuplicateValue = row.Get(duplicateColumn);
                    }
                }
                if(row.Get(parentIdColumn) == null && !lastParentId.Equals("-1"))
                {
                    row.Set(parentIdColumn, lastParentId);
                } else if(!StringUtil.IsNullOrEmpty(row.Get(parentIdColumn)))
                {
                    lastParentId = row.Get(parentIdColumn);
                }
                // Rows whose repeat key column is empty are dropped, but they have already updated
                // the remembered values above.
                if(!StringUtil.IsNullOrEmpty(row.Get(repeatKeyColumns.Get(TableName))))
                {
                    EmitRow(row);
                }
            }
            else
            {
                // On exactly the 250th row, which is the page limit, the next page is registered
                // with since_id set to that row's key; a page with fewer rows registers nothing
                // here.
                if (rowCount == 250 && !headerLinkPagination)
                {
                    PageLog pageLog = (PageLog)Context.GetObject("pageprovider");
                    pageLog.AddPage(BuildNextPageUrl(url, lastKey));
                }
                EmitRow(row);
            }
        }

        /// <summary>
        /// Replaces the since_id part of pageUrl with the given key. For example,
        /// /orders.json?limit=250&amp;since_id=0 with key 1042 is cut before &amp;since_id and
        /// becomes /orders.json?limit=250&amp;since_id=1042. Anything after since_id is cut along
        /// with it, and a key of "-1" returns an empty string.
        /// </summary>
        private String BuildNextPageUrl(String pageUrl, String lastKey)
        {
            if (StringUtil.EqualsIgnoreCase(lastKey, "-1"))
            {
                return "";
            }
            
            StringBuilder query = new StringBuilder();
            query.Append("&since_id=");
            query.Append(lastKey);
            if(pageUrl.Contains("&since_id="))
            {
                pageUrl = pageUrl.Substring(0, pageUrl.IndexOf("&since_id"));
            }
            
            pageUrl += query.ToString();
            
            return pageUrl;
        }

        /// <summary>
        /// Writes one schema row for each declared column, then one for each custom column
        /// collected by LoadCustomFields, so it has to run after that method.
        /// </summary>
        private void AddSchemaRows()
        {            
            foreach(EvdeFen.Sql.ColumnInfo column in ColumnSet.GetColumns())
            {
                AddSchemaRow(column);
            }
            
            using (Enumerator<EvdeFen.Sql.ColumnInfo> customColumn = customColumns.Iterate())
            {
                while (customColumn.MoveNext())
                {
                    AddSchemaRow(customColumn.Current);
                }
            }
        }
        
        private void AddSchemaRow(EvdeFen.Sql.ColumnInfo column)
        {
            BaseContext.SetOutput("ColumnName", column.GetColumnName());
            BaseContext.SetOutput("TableName", EntityName);
            BaseContext.SetOutput("IsKey", column.GetIsKey().ToString());
            BaseContext.SetOutput("DataTypeName", GetTypeName(column.GetDataType()));
            BaseContext.SetOutput("other:internalname", column.GetExtraInfo("other:internalName"));

            BaseContext.SetOutput("@isschema", "true");
            
            BaseContext.PushRow();
        }      
                
        /// <summary>
        /// Fetches metafields for each buffered row by its id and productid, and sets each
        /// metafield's value on the row under the metafield's key. It adds a column of length 2000
        /// to customColumns for every metafield of every row. A null result leaves the row as it
        /// is.
        /// </summary>
        private void LoadCustomFields()
        {
            using (Enumerator<DataRecord> rows = pendingRows.Iterate())
            {
                while (rows.MoveNext())
                {
                    DataRecord row = rows.Current;
                    String id = row.Get("id");
                    String productId = row.Get("productid");
                    DataRecord[] metafields = FetchMetafields(BaseContext, id, productId, HasVariants);
                    
                    if(metafields != null)
                    {
                        foreach(DataRecord metafield in metafields)
                        {
                            String key = metafield.Get("key");
                            String value = metafield.Get("value");
                            row.Set(key, value);
                            EvdeFen.Sql.ColumnInfo column = new EvdeFen.Sql.ColumnInfo(key, GetColumnTypeCode(metafield.Get("value_type")), 2000);
                            customColumns.Add(column);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies each buffered row's schema and values into the output row and pushes it, in
        /// buffer order.
        /// </summary>
        private void FlushRows()
        {
            using (Enumerator<DataRecord> rows = pendingRows.Iterate())
            {
                while (rows.MoveNext())
                {
                    DataRecord row = rows.Current;
                    BaseContext.GetOutputRow().SetSchema(row.GetSchema());
                    BaseContext.GetOutputRow().SetValues(row.GetValues());
                    BaseContext.PushRow();
                }
            }
        }
        
        /// <summary>
        /// With custom fields on, rows wait in pendingRows for their metafields; otherwise the
        /// current output row is pushed at once.
        /// </summary>
        private void EmitRow(DataRecord row)
        {
            if(includeCustomFields)
            {
                pendingRows.Add(row);
            }
            else
            {
                BaseContext.PushRow();
            }
        }
        
        /// <summary>
        /// Always returns null.
        /// </summary>
        public String GetEmptyKey()
        {
            string result = null;
            return result;
        }
        
        /// <summary>
        /// Maps a column data type code to the type name written into schema rows; any code not
        /// listed gives an empty string.
        /// </summary>
        private static String GetTypeName(int typeCode)
        {
            switch (typeCode)
            {
                case 1: return "binary";
                case 3: return "boolean";
                case 5: return "date";
                case 6: return "datetime";
                case 7: return "decimal";
                case 8: return "double";
                case 2: return "tinyint";
                case 10: return "smallint";
                case 11: return "integer";
                case 12: return "bigint";
                case 15: return "float";
                case 16: return "string";
                case 17: return "time";
                case 13: return "object";
                case 21: return "numeric";
                default: return "";
            }
        }
        
        private bool isChildTable = false;        
        /// <summary>
        /// Number of rows ProcessRow has seen in this reader.
        /// </summary>
        private int rowCount = 0;
        /// <summary>
        /// Schema of the first row; null until that row arrives.
        /// </summary>
        private StringMap schemaRow = null;
        /// <summary>
        /// Last non-empty parent id; "-1" means none has been seen yet.
        /// </summary>
        private String lastParentId = "-1";
        /// <summary>
        /// Column renames filled in Execute and applied to the schema in ProcessRow.
        /// </summary>
        private Dictionary2<String, String> columnMap = new Dictionary2<String, String>();
        /// <summary>
        /// Values mirrored to the output, copied from each row.
        /// </summary>
        private StringMap mirrorValues = new StringMap();
        /// <summary>
        /// Name of the child column marked parentId; null unless Execute finds one.
        /// </summary>
        private String parentIdColumn = null;
        private Boolean includeCustomFields = false;
        /// <summary>
        /// Rows held for metafields while includeCustomFields is on.
        /// </summary>
        private ItemList<DataRecord> pendingRows = new ItemList<DataRecord>();
        private ItemList<EvdeFen.Sql.ColumnInfo> customColumns = new ItemList<EvdeFen.Sql.ColumnInfo>();
        /// <summary>
        /// Paging key; Execute replaces it with the first key column.
        /// </summary>
        private String keyColumn = "id";
        private String duplicateColumn = null;        
        /// <summary>
        /// Last non-empty duplicateColumn value; "-1" means none has been seen yet.
        /// </summary>
        private String lastDuplicateValue = "-1";
    }
}
