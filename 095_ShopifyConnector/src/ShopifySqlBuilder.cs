/*
 * Turns a parsed SQL statement into a Shopify REST request path with query parameters. For each
 * predicate, TryAddFilter maps the column to its API parameter name and reformats dates and lists.
 * It also records whether the query targets one record, filters by parent or by status, and which
 * endpoint the order-items table reads. AppendFilterParameter and BuildUpdateValues gather path
 * parameters and update values, and BuildFieldList adds a fields parameter that names only the
 * selected columns. BuildSqlText reads all of this state to fill in defaults and resolve the
 * endpoint, and the paged reader later reads the same flags through the public getters.
 */
using System;
using System.Text;
using EvdeFen.Sql;

namespace ShopifyConnector
{
    internal partial class ShopifySqlBuilder : SqlBuilderBase
    {
        /// <summary>
        /// Which orders-like endpoint the ordersitems table reads, set from a Type filter or value;
        /// None until one is seen.
        /// </summary>
        private ApiVersion endpointKind = ApiVersion.None;
        /// <summary>
        /// True once, under specific key select, an EQUAL filter on the key (id or a parentId
        /// column) with a non-empty value has been added.
        /// </summary>
        private Boolean hasIdFilter = false;
        /// <summary>
        /// Set by the reader from the request; turns on the fields parameter in BuildFieldList.
        /// </summary>
        private Boolean fieldFiltering = false;
        private Boolean specificKeySelect = false;
        
        /// <summary>
        /// Set when an orders query filters on status, which stops BuildSqlText adding status=any.
        /// </summary>
        private Boolean hasStatusFilter = false;
        
        /// <summary>
        /// Set by any filter on a column marked isFilteringByParentId.
        /// </summary>
        private Boolean hasParentFilter = false;
        
        // For path parameters
        private StringBuilder pathParameters = new StringBuilder();
        /// <summary>
        /// True while the only filter is an EQUAL on a column that has an internal name; a second
        /// filter clears it.
        /// </summary>
        private Boolean singleCriteria = false;
            
        public override String BuildSqlText() 
        {
            // For listing orders, default is only open
            if(this.StmtType == StatementType.SELECT && StringUtil.EqualsIgnoreCase(this.TableName, "orders") && !this.hasStatusFilter)
            {
                // Adds status=any only when the query sets no status of its own.
                Filters.Put("status", new QueryField("status", "any", ComparisonType.EQUAL, (ColumnInfo) null));
            }
            
            // An update of Fulfillments needs both an id and a fulfillmentid filter; if either is
            // missing, it throws before any request is built.
            if(this.StmtType == StatementType.UPDATE && StringUtil.EqualsIgnoreCase(this.TableName, "Fulfillments") && (!Filters.ContainsKey("id") || !Filters.ContainsKey("fulfillmentid")))
            {
                throw new ApiException("500", "ID and ORDERID are required for UPDATE.");
            }
            
            // Metafield owner filters are renamed to their metafield[...] parameter names, and an
            // owner resource of shop without an owner id is dropped from Filters.
            if(this.StmtType == StatementType.SELECT && StringUtil.EqualsIgnoreCase(this.TableName, "metafields"))
            {
                if(Filters.ContainsKey("ownerid"))
                {
                    Filters.Get("ownerid").SetName("metafield[owner_id]");
                }
                if(Filters.ContainsKey("ownerresource"))
                {
                    if(StringUtil.EqualsIgnoreCase(Filters.Get("ownerresource").GetValue(), "shop") && !Filters.ContainsKey("ownerid"))
                    {
                        Filters.Remove("ownerresource");
                    } else 
                    {
                        Filters.Get("ownerresource").SetName("metafield[owner_resource]");
                    }
                }
            }
            
            // Endpoint resolution uses the collected path parameters and the id, kind and
            // single-criteria flags; two of the BuildQuery switches depend on whether the
            // statement is a SELECT.
            String text = SqlBuilderBase.BuildQuery(Filters, RowEndpoints(EndpointResolver.ResolveEndpoints(Filters, TableName, StmtType, pathParameters.ToString(), this.hasIdFilter, this.endpointKind, this.singleCriteria)), true, false, this.StmtType == StatementType.SELECT, this.StmtType != StatementType.SELECT, true);
            return text;
        }
        
        /// <summary>
        /// Turns one predicate into an entry of Filters keyed by its API parameter name and updates
        /// the builder flags; column.Value is reused to hold that parameter name.
        /// </summary>
        public override bool TryAddFilter(ComparisonType op, FilterParameters column, FilterParameters value, bool option)
        {            
            bool result = true;
            // Returns false to refuse the predicate: for SELECT the column must be marked
            // filterable and support the operator, and other statements accept only equality.
            if (!(StmtType == StatementType.SELECT ? StringUtil.ToBoolean(column.Column.GetExtraInfo("other:filterable"), false) && ColumnInfoHelper.SupportsOperator(column.Column.GetExtraInfo("other:supportedoperators"), op) : op == ComparisonType.EQUAL))
            {
                return false;
            }
            
            // The parameter name is filterName if set, else internalName, else the column's own
            // name.
            String filterName = StringUtil.FirstNonEmpty(column.Column.GetExtraInfo("other:filterName"), "");
            String internalName = StringUtil.FirstNonEmpty(column.Column.GetExtraInfo("other:internalName"), "");
            
            column.Value = StringUtil.FirstNonEmpty(filterName, internalName);
            
            // Marks a possible single-criteria request; the filter count check below clears it
            // once Filters holds more than one entry.
            if(!StringUtil.IsNullOrEmpty(internalName) && op == ComparisonType.EQUAL)
            {
                singleCriteria = true;
            }

            if(StringUtil.IsNullOrEmpty(column.Value))
            {
                column.Value = column.GetColumn().GetColumnName();
            }

            if (op == ComparisonType.EQUAL)
            {
                // An ids column is sent as the plain id parameter.
                if(StringUtil.EqualsIgnoreCase(column.Value, "ids"))
                {
                    column.Value = "id";
                }
                else if(column.Column.GetDataType() == 6)
                {
                    // Datetime columns (code 6, named datetime in the reader's type list) are
                    // reformatted with their offset. With filterName "a_max,a_min", an equality
                    // stores the value under a_max and also sends it under a_min; without a comma,
                    // the single filterName is used.
                    value.Value = DateUtil.Parse(value.Value).Format("yyyy-MM-ddTHH:mm:sszzz");
                    // The service filters a time by its range (max,min): an equality gives both ends its value.
                    if(filterName.Contains(",")) Filters.Put(StringUtil.Split(filterName, ",")[0], new QueryField(StringUtil.Split(filterName, ",")[0], value.Value, op, (ColumnInfo) null));
                    column.Value = filterName.Contains(",") ? StringUtil.Split(filterName, ",")[1] : filterName;
                }
            } else if (op == ComparisonType.IN)
            {
                // IN values are joined with commas and the trailing comma is cut, so a, b, c gives
                // "a,b,c". At least one value is needed. The list is stored, but the method then
                // returns false.
                StringBuilder values = new StringBuilder();
                using (Enumerator<String> items = value.GetValues().Iterate())
                {
                    while (items.MoveNext())
                    {
                        values.Append(items.Current).Append(",");
                    }
                }
                value.Value = values.ToString().Substring(0, values.ToString().Length-1);
                result = false;
            } else if (op == ComparisonType.SMALLER || op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL || op == ComparisonType.SMALLER_EQUAL)
            {
                // Range operators need a filterName of two comma-separated names: the SMALLER
                // forms use the first (max) and the BIGGER forms use the second (min).
                int nameIndex = op == ComparisonType.SMALLER || op == ComparisonType.SMALLER_EQUAL ? 0 : 1;
                column.Value = StringUtil.Split(filterName, ",")[nameIndex];
                                
                // Strict bounds are moved one step with Shift before formatting, SMALLER by -1 and
                // BIGGER by +1; the _EQUAL forms keep the date as given.
                if(op == ComparisonType.SMALLER)
                {
                    DateUtil date = DateUtil.Parse(value.Value);
                    date.Shift(-1);
                    value.Value = date.Format("yyyy-MM-ddTHH:mm:sszzz");
                }
                else if(op == ComparisonType.BIGGER)
                {
                    DateUtil date = DateUtil.Parse(value.Value);
                    date.Shift(1);
                    value.Value = date.Format("yyyy-MM-ddTHH:mm:sszzz");
                } else
                {
                    value.Value = DateUtil.Parse(value.Value).Format("yyyy-MM-ddTHH:mm:sszzz");
                }
            }
            
            // For order items, check original statement to know which table was queried
            if(StringUtil.EqualsIgnoreCase(TableName, "ordersitems") && StringUtil.EqualsIgnoreCase("Type", column.Value))
            {
                // The Type pseudo-filter only picks the endpoint kind and is never added to
                // Filters.
                this.endpointKind = GetApiVersion(value.Value);
                return result;
            }
            else if(StringUtil.EqualsIgnoreCase(TableName, "orders") && StringUtil.EqualsIgnoreCase(column.Value, "status"))
            {
                // Recorded so that BuildSqlText does not add its default status.
                hasStatusFilter = true;
            }
            
            String columnName = column.GetColumn().GetColumnName().ToLower();
            Boolean isKey = column.GetColumn().GetIsKey();
            
            // Only the first qualifying key equality counts, and it is sent under the lowercase
            // column name. hasIdFilter also requires the column to be id or marked parentId, and
            // the value to be non-empty.
            if (isKey && specificKeySelect && op == ComparisonType.EQUAL && !hasIdFilter)
            {
                column.Value = columnName.ToLower();
                hasIdFilter = (StringUtil.EqualsIgnoreCase(columnName, "id") || !StringUtil.IsNullOrEmpty(column.Column.GetExtraInfo("other:parentId"))) && !StringUtil.IsNullOrEmpty(value.Value);
            }
            
            // The paged reader uses this flag to switch to single-record element paths.
            if(StringUtil.ToBoolean(column.Column.GetExtraInfo("other:isFilteringByParentId"), false))
            {
                hasParentFilter = true;
            }
            
            String filterKey = StringUtil.EqualsIgnoreCase(TableName, "productoptions") && StmtType == StatementType.UPDATE ? column.Column.GetColumnName().ToLower() : column.Value;
            // Outside SELECT, a second filter on the same key with a different value throws,
            // because the WHERE clause can then match nothing; repeating the same value passes.
            if(StmtType != StatementType.SELECT && Filters.ContainsKey(filterKey) && !StringUtil.EqualsIgnoreCase(Filters.Get(filterKey).GetValue(), value.Value))
            {
                throw new ApiException("500", "The WHERE clause gives " + column.GetColumn().GetColumnName() + " two values: no row meets it.");
            }
            
            // Product options table has same name fields, but we need to specify column to update
            if(StringUtil.EqualsIgnoreCase(TableName, "productoptions") && StmtType == StatementType.UPDATE)
            {
                Filters.Put(column.Column.GetColumnName().ToLower(), new QueryField(column.Column.GetColumnName().ToLower(), value.Value, op, (ColumnInfo) null));
            } else
            {
                Filters.Put(column.Value, new QueryField(column.Value, value.Value, op, (ColumnInfo) null));
            }
            
            // More than one filter means the request is not single-criteria.
            if(Filters.Count() > 1)   
            {
                singleCriteria = false;
            }
            
            // Shop-level metafield queries return false even though the filter is stored;
            // BuildSqlText later drops the shop owner resource when no owner id is set.
            if(StringUtil.EqualsIgnoreCase(TableName, "metafields") && StmtType == StatementType.SELECT && Filters.ContainsKey("ownerresource") && StringUtil.EqualsIgnoreCase(Filters.Get("ownerresource").GetValue(), "shop"))
            {
                return false;
            }
            return result;
        }
        
        /// <summary>
        /// When field filtering is on, builds the fields parameter from the selected columns; a
        /// wildcard in the select list leaves Filters unchanged.
        /// </summary>
        public override void BuildFieldList(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
        {
            if(this.fieldFiltering)
            {
                Boolean hasWildcard = false;

                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selected = this.Statement.GetColumns();
                StringBuilder fields = new StringBuilder();
                foreach(SqlColumn column in selected)
                {
                    if(column is SqlWildcardColumn)
                    {
                        hasWildcard = true;
                        break;
                    }
                    ColumnInfo info = Columns.GetColumn(column.GetColumnName());                    
                    
                    // The field sent is projectionName, else internalName, cut before the first
                    // "/", so a/b sends a. A column with neither sends its aggregate from after
                    // the first "/", or else its lowercased name.
                    String projection = StringUtil.FirstNonEmpty(info.GetExtraInfo("other:projectionName"), info.GetExtraInfo("other:internalName"));

                    // for header aggregate we check aggregate metadata
                    if(StringUtil.IsNullOrEmpty(projection))
                    {
                        String aggregate = Columns.GetColumn(column.GetColumnName()).GetExtraInfo("other:aggregate");
                        if(!StringUtil.IsNullOrEmpty(aggregate))
                        {
                            if(aggregate.Contains("/"))
                            {
                                aggregate = aggregate.Substring(aggregate.IndexOf("/")+1);
                            }
                            fields.Append(aggregate);
                            fields.Append(",");
                            
                        } else
                        {
                            // if proj is null and no internalName default is name
                            fields.Append(column.GetColumnName().ToLower());
                            fields.Append(",");
                        }
                        
                    } else
                    {
                        if(projection.Contains("/"))
                        {
                            projection = projection.Substring(0, projection.IndexOf("/"));
                        }
                        
                        // Only projection names are checked for duplicates; aggregate and plain
                        // names are appended as they come.
                        if (!ContainsField(fields.ToString(), projection))
                        {
                            fields.Append(projection + ",");                        
                        }
                    }
                }
                // The key column is always requested, because the reader pages by the key value.
                String keyName = GetKeyColumnName();
                    
                if(!ContainsField(fields.ToString(), keyName))
                {
                    fields.Append(keyName + ",");
                }
                
                // With any wildcard, the built list is discarded and all fields come back.
                if(!hasWildcard && (fields.Length > 0))
                {
                    // last separator comma should be removed
                    Filters.Put("fields", new QueryField("fields", fields.ToString().Substring(0, fields.Length - 1), ComparisonType.EQUAL, (ColumnInfo) null));
                }
            }
        }
 
        /// <summary>
        /// Records the ordersitems endpoint kind from a Type field and gathers path parameters as
        /// lowercase name=value; pairs, for example themeid=42;blogid=7;, which BuildSqlText passes
        /// to endpoint resolution. BuildUpdateValues also calls it.
        /// </summary>
        public override void AppendFilterParameter(QueryField field)
        {
            if(this.TableName.ToLower().Equals("ordersitems") && StringUtil.EqualsIgnoreCase(field.GetName(), "Type"))
            {
                this.endpointKind = GetApiVersion(field.GetValue());
            }
            
            // path parameters match filters
            if(StringUtil.ToBoolean(field.GetColumn().GetExtraInfo("other:isPathParameter"), false))
            {
                this.pathParameters.Append(field.GetName().ToLower()).Append("=").Append(field.GetValue().ToLower()).Append(";");
            }
        }
        
        /// <summary>
        /// Matches whole comma-terminated entries: in "id,title,", title is found through ",title,"
        /// and id through the start of the string, while itle is not found.
        /// </summary>
        private bool ContainsField(String fields, String field)
        {
            bool contains = StringUtil.Contains(fields, "," + field + ",", true) || StringUtil.StartsWith(fields, field + ",", true);
            return contains;
        }
        
        /// <summary>
        /// Refuses every ORDER BY.
        /// </summary>
        public override bool AllowOrder(SqlOrderSpec order)
        {
            Boolean result = false;
            
            return result;
        }       
        
        /// <summary>
        /// Returns the first key column's internal name, else its column name; null when no column
        /// is a key.
        /// </summary>
        private String GetKeyColumnName()
        {
            foreach(ColumnInfo column in Columns.GetColumns())
            {
                if(column.GetIsKey())
                {
                    return StringUtil.FirstNonEmpty(column.GetExtraInfo("other:internalName"), column.GetColumnName());
                }
            }
            return null;
        }
        
        /// <summary>
        /// Builds one FilterParameters per column from its value expression, leaving out path
        /// parameter columns, which are gathered as path parameters instead.
        /// </summary>
        public ItemList<FilterParameters> CollectPredicates(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
        {
            ItemList<FilterParameters> predicates = new ItemList<FilterParameters>();
            foreach(SqlColumn column in columns)
            {
                FilterParameters parameter = new FilterParameters();
                
                parameter = (FilterParameters) ColumnInfoHelper.ReadValueExpression((SqlValueExpression) column.GetValueExpr(), parameter);
                parameter.Column = Columns.GetColumn(column.GetColumnName());
                
                // We don't add filter for path parameteres
                if(!StringUtil.ToBoolean(parameter.GetColumn().GetExtraInfo("other:isPathParameter"), false))
                {
                    predicates.Add(parameter);
                }
            }
            
            return predicates;
        }
        
        public Boolean HasIdFilter()
        {
            return this.hasIdFilter;
        }
        public Boolean HasParentFilter()
        {
            return this.hasParentFilter;
        }
        public void SetFieldFiltering(Boolean isTableFilterable)
        {
            this.fieldFiltering = isTableFilterable;
        }
        public void SetSpecificKeySelect(Boolean isSpecificKeySelect)
        {
            this.specificKeySelect = isSpecificKeySelect;
        }
        /// <summary>
        /// Any type other than draftorder or abandonedcheckout yields Orders.
        /// </summary>
        private ApiVersion GetApiVersion(string type)
        {
            ApiVersion kind = ApiVersion.Orders;
            
            if(StringUtil.EqualsIgnoreCase(type, "draftorder"))
            {
                kind = ApiVersion.DraftOrders;
            } else if(StringUtil.EqualsIgnoreCase(type, "abandonedcheckout"))
            {
                kind = ApiVersion.AbandonedCheckouts;
            }
            return kind;
        }
        /// <summary>
        /// Returns the collected path parameter text, for example themeid=42;.
        /// </summary>
        public String GetStatementText()
        {
            string result = this.pathParameters.ToString();
            return result;
        }
        public ApiVersion GetEndpointKind()
        {
            ApiVersion kind = this.endpointKind;
            return kind;
        }
        
        /// <summary>
        /// Collects update values keyed by lowercase column name. The supportUpdate check runs
        /// before the skip for columns without a value, so every listed column of an UPDATE is
        /// checked; a column without the flag counts as updatable.
        /// </summary>
        public override void BuildUpdateValues(Dictionary2<String, QueryField> values)
        {
            foreach(SqlColumn column in this.Statement.GetColumns())
            {
                if(this.StmtType == StatementType.UPDATE && !StringUtil.ToBoolean(Columns.GetColumn(column.GetColumnName()).GetExtraInfo("other:supportUpdate"), true))
                {
                    throw new ApiException("500", "Column " + column.GetColumnName() + " cannot be updated.");
                }
                                
                FilterParameters parameter = new FilterParameters();
                
                // Columns without a value expression add nothing.
                if(column.GetValueExpr() == null) continue;
                
                ColumnInfoHelper.ReadValueExpression((SqlValueExpression) column.GetValueExpr(), parameter);
                
                if (parameter.Value != null)
                {
                    QueryField field = new QueryField();
                    ColumnInfo info = Columns.GetColumn(column.GetColumnName());
                    field.SetName(info.GetColumnName());
                    field.SetColumn(info);
                    field.SetValue(parameter.Value);
                    
                    // Passing each value through AppendFilterParameter also records path
                    // parameters and the ordersitems Type from the SET list.
                    AppendFilterParameter(field);
                    values.Put(field.GetName().ToLower(), field);
                }
            }
        }

    }
}
