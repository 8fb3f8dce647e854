using System;
using System.Collections.Generic;

namespace bz220n
{
    /// <summary>
    /// Derives table column metadata from the store's interface description. Fields hold per-run
    /// state, so one instance serves one discovery pass.
    /// </summary>
    internal class ListColumnsOperation : OperationBase, IOperation
    {
        private aZm<string, string> autoKeyColumns;

        public void lz(OperationContext context)
        {
            d(context);
            AddExcludedColumns();
            aZm<string, PathItem> paths;
            aZK<string, PathItem> sortedPaths;
            XqK pathKeys;
            string path;
            bool skip = this.q(base.B);
            if (!skip)
            {
                base.E.Ag("authorization", "Bearer " + base.E.Mk("token"));
                spec = g.W(base.E, csz);
                includeCustomAttributes = pq.NA(base.x.GetConnectionProperty("IncludeCustomAttributes"), true);
                if (includeCustomAttributes)
                {
                    rowScanDepth = pq.Ng(base.x.GetConnectionProperty("RowScanDepth"), 100);
                    useRowScan = pq.Np(base.x.GetConnectionProperty("TypeDetectionScheme"), "RowScan");
                    // Row scanning reads only the first page of customers, so the scan depth must
                    // fit in one page. With PageSize 100 and RowScanDepth 150 this throws before
                    // any request is sent.
                    if (useRowScan && rowScanDepth > pq.Ng(base.x.GetConnectionProperty("pagesize"), 100))
                    {
                        throw new mo("", "RowScanDepth can not exceed page size property! Either increase the page size (using PageSize property) or decrease RowScanDepth property.");
                    }
                }
                paths = spec.e();
                // Paths are copied into a sorted map so that tables and columns come out in a
                // stable order, whatever order the description listed them in.
                sortedPaths = new aZd<string, PathItem>();
                pathKeys = paths.Y();
                while (pathKeys.Hg())
                {
                    path = (string)pathKeys.Hb();
                    sortedPaths.sv(path, paths.u(path));
                }
                // Set before the column passes, because AddTypeColumns reads it for every table it
                // builds.
                this.autoKeyColumns = CreateAutoKeyColumns();
                // Readable tags must be known before the next three passes, which all drop tags
                // that have no GET operation.
                CollectReadableTags(paths);
                CollectKeyParameters(sortedPaths);
                // Type-to-table mapping has to run before BuildTables, since AddTypeColumns looks
                // up child tables in typeTables while it adds array columns.
                typeTables = MapTypesToTables(sortedPaths, new aZm<string, string>());
                BuildTables(sortedPaths);
            }
        }

        /// <summary>
        /// Emits the columns of every readable table, then appends custom attribute columns once
        /// for products and once for customers.
        /// </summary>
        private void BuildTables(aZK<string, PathItem> paths)
        {
            foreach (string path in paths.Keys)
            {
                // Reset per path so that a column name seen under one path does not suppress the
                // same name under another.
                addedColumns = new aZm<string, string>();
                aZm<OperationMethod, ApiOperation> operations = paths.Do(path).e();
                aZK<OperationMethod, ApiOperation> sortedOperations = new aZd<OperationMethod, ApiOperation>();
                XqK methodKeys = operations.Y();
                while (methodKeys.Hg())
                {
                    OperationMethod key = (OperationMethod)methodKeys.Hb();
                    sortedOperations.sv(key, operations.u(key));
                }
                foreach (OperationMethod method in sortedOperations.Keys)
                {
                    ApiOperation operation = sortedOperations.Do(method);
                    string table = "";
                    foreach (string tag in operation.u())
                    {
                        // After the loop, table holds the name derived from the last tag only, and
                        // that value decides whether columns are written below.
                        table = this.S(tag, path, method);
                        if (!q(table) && readableTags.ContainsKey(tag))
                        {
                            pendingColumns = new Xqp<ColumnInfo>();
                            // addedColumns is reset per tag as well, so duplicate suppression
                            // applies within one table's type tree.
                            addedColumns = new aZm<string, string>();
                            AddTypeColumns(spec.pk(operation), "", "", "", table, new Xqq());
                        }
                    }
                    if (!pq.Np(table, "shouldSkipTable"))
                    {
                        // Columns are flushed after each operation, so a table reached by several
                        // methods has its columns split across several sorted batches.
                        WriteColumns();
                        if (includeCustomAttributes)
                        {
                            // The flags make sure attributes are fetched only once per run, even
                            // when several paths map to the same table.
                            if (!productAttributesAdded && pq.Np(table, "products"))
                            {
                                AddCustomAttributes(table, OperationBase.V + "/rest/V1/products/attributes?searchCriteria[currentPage]=1&searchCriteria[pageSize]=100");
                                productAttributesAdded = true;
                            }
                            if (!customerAttributesAdded && pq.Np(table, "customers"))
                            {
                                // In row-scan mode the page size equals the scan depth, so the
                                // scanned customers are the first page only.
                                AddCustomAttributes(table, OperationBase.V + "/rest/" + k + "/V1/customers/search?searchCriteria[currentPage]=1&searchCriteria[pageSize]=" + (useRowScan ? rowScanDepth : 100));
                                // Each attribute code collected from the scanned rows becomes one
                                // column, using the type recorded for it.
                                XqK attributeNames = customAttributeTypes.e().Y();
                                while (attributeNames.Hg())
                                {
                                    ScannedAttribute attribute = customAttributeTypes.e().u((string)attributeNames.Hb());
                                    AddCustomAttributeColumn(table, attribute.Y(), attribute.V());
                                }
                                customerAttributesAdded = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records, for each schema type reachable from a readable operation, the first table that
        /// reaches it. Array columns later use this to name their child table.
        /// </summary>
        private aZm<string, string> MapTypesToTables(aZK<string, PathItem> paths, aZm<string, string> tables)
        {
            foreach (string path in paths.Keys)
            {
                // addedColumns is cleared here, so MapChildTypes checks it against a map that this
                // pass never fills.
                addedColumns = new aZm<string, string>();
                aZm<OperationMethod, ApiOperation> operations = paths.Do(path).e();
                aZK<OperationMethod, ApiOperation> sortedOperations = new aZd<OperationMethod, ApiOperation>();
                XqK methodKeys = operations.Y();
                while (methodKeys.Hg())
                {
                    OperationMethod key = (OperationMethod)methodKeys.Hb();
                    sortedOperations.sv(key, operations.u(key));
                }
                foreach (OperationMethod method in sortedOperations.Keys)
                {
                    ApiOperation operation = sortedOperations.Do(method);
                    foreach (string tag in operation.u())
                    {
                        string table = this.S(tag, path, method);
                        if (!q(table) && readableTags.ContainsKey(tag))
                        {
                            MapChildTypes(spec.pk(operation), "", "", "", table, tables);
                        }
                    }
                }
            }
            return tables;
        }

        /// <summary>
        /// Collects path parameters whose names end in id, sku or code. GET operations supply
        /// select keys and PUT operations supply update keys, stored per table.
        /// </summary>
        private void CollectKeyParameters(aZK<string, PathItem> tables)
        {
            string[] paths = new string[tables.x()];
            int index = 0;
            foreach (string path in tables.Keys)
            {
                paths[index] = path;
                index++;
            }
            // Paths are reordered here before keys are read; a later operation for the same table
            // replaces the key list stored by an earlier one.
            paths = pq.ww(paths);
            foreach (string path in paths)
            {
                aZm<OperationMethod, ApiOperation> operations = tables.Do(path).e();
                aZK<OperationMethod, ApiOperation> sortedOperations = new aZd<OperationMethod, ApiOperation>();
                XqK methodKeys = operations.Y();
                while (methodKeys.Hg())
                {
                    OperationMethod key = (OperationMethod)methodKeys.Hb();
                    sortedOperations.sv(key, operations.u(key));
                }
                foreach (OperationMethod method in sortedOperations.Keys)
                {
                    ApiOperation operation = sortedOperations.Do(method);
                    afe<string> selectKeys = new afe<string>();
                    afe<string> updateKeys = new afe<string>();
                    foreach (string tag in operation.u())
                    {
                        string table = this.S(tag, path, method);
                        if (!q(table) && readableTags.ContainsKey(tag))
                        {
                            foreach (IParameter parameter in operation.f())
                            {
                                if (parameter is PathParameter)
                                {
                                    string name = ((PathParameter)parameter).Fl();
                                    // The match is a plain suffix, so a name such as "postcode" or
                                    // "valid" also counts as a key.
                                    if (name.ToLower().EndsWith("id") || name.ToLower().EndsWith("sku") || name.ToLower().EndsWith("code"))
                                    {
                                        if (pq.Np(operation.x(), "get"))
                                        {
                                            selectKeys.Add(name);
                                        }
                                        if (pq.Np(operation.x(), "put"))
                                        {
                                            updateKeys.Add(name);
                                        }
                                    }
                                }
                            }
                            if (selectKeys.AF() > 0)
                            {
                                // Only non-empty lists are stored, so a null lookup later means
                                // the table has no key parameters.
                                selectParams.q(table, selectKeys);
                            }
                            if (updateKeys.AF() > 0)
                            {
                                updateParams.q(table, updateKeys);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one column per schema property and recurses only into the items of search results.
        /// visited stops cycles and repeat visits within one table.
        /// </summary>
        private void AddTypeColumns(string typeName, string xpathPrefix, string namePrefix, string parentPath, string table, Xqq visited)
        {
            // The stock item type is skipped only for the products table; other tables still
            // expand it.
            if (pq.Lb(typeName) || visited.ContainsKey(typeName) || pq.Np(typeName, "catalog-inventory-data-stock-item-interface") && pq.Np(table, "products"))
            {
                return;
            }
            // Only top-level properties (empty parentPath) are marked filterable.
            bool filterable = pq.Lb(parentPath);
            // Marked before the properties are read, so a type that refers back to itself stops at
            // this check.
            visited.B(typeName, "");
            ObjectTypeModel type = (ObjectTypeModel)spec.W().u(typeName);
            aZm<string, IPropertySchema> properties = type.p();
            if (properties != null)
            {
                XqK propertyNames = properties.Y();
                while (propertyNames.Hg())
                {
                    string property = (string)propertyNames.Hb();
                    // The column name is built from the parent path and the normalized property
                    // name, and it is lowercased only for the exclusion check.
                    string column = pq.Lx(n(parentPath + pq.Lx(property)));
                    if (excludedColumns.ContainsKey(column.ToLower()))
                    {
                        continue;
                    }
                    IPropertySchema schema = properties.u(property);
                    if (schema is ArrayProperty)
                    {
                        ArrayProperty array = (ArrayProperty)schema;
                        string childTable = "";
                        IPropertySchema items = array.V();
                        if (items is RefProperty)
                        {
                            string itemType = ((RefProperty)items).e();
                            if (typeTables.ContainsKey(itemType))
                            {
                                childTable = typeTables.u(itemType);
                            }
                        }
                        if (!addedColumns.ContainsKey(column))
                        {
                            // For a nested property the aggregate is the name prefix without its
                            // last character, then a slash, then the property. For example, prefix
                            // "addr_" and property "lines" give "addr/lines".
                            string aggregate = pq.Lb(parentPath) ? property : XqV.i(namePrefix, 0, namePrefix.Length - 1) + "/" + property;
                            if (pq.Np(aggregate, "items"))
                            {
                                // In a search result, "items" holds the real rows, so its item
                                // type is flattened into this table and not exposed as an
                                // aggregate.
                                if (typeName.Contains("-search-result"))
                                {
                                    if (items is RefProperty)
                                    {
                                        AddTypeColumns(((RefProperty)items).e(), "", "", "", table, visited);
                                    }
                                }
                                else
                                {
                                    AddColumn(column, array.NN(), array.NI(), false, false, false, namePrefix + property, xpathPrefix + property, table, aggregate, false, true, childTable);
                                }
                            }
                            else if (!pq.Np(aggregate, "custom_attributes") && !pq.Np(aggregate, "children_data"))
                            {
                                AddColumn(column, array.NN(), array.NI(), false, false, false, namePrefix + property, xpathPrefix + property, table, aggregate, false, true, childTable);
                            }
                        }
                    }
                    else if (schema is RefProperty)
                    {
                        if (!addedColumns.ContainsKey(column))
                        {
                            string aggregate = pq.Lb(parentPath) ? property : XqV.i(namePrefix, 0, namePrefix.Length - 1) + "/" + property;
                            if (!pq.Np(aggregate, "custom_attributes"))
                            {
                                // A reference to another type becomes a single string column, not
                                // expanded fields.
                                AddColumn(column, "string", schema.NI(), false, false, false, namePrefix + property, xpathPrefix + property, table, aggregate, false, false, "");
                            }
                        }
                    }
                    else if (!addedColumns.ContainsKey(column))
                    {
                        // Plain properties get a slash before the property name in the xpath; the
                        // aggregate branches above do not.
                        AddColumn(column, schema.NN(), schema.NI(), false, false, false, namePrefix + property, xpathPrefix + "/" + property, table, "", filterable, false, "");
                    }
                }
            }
            // Tables listed in autoKeyColumns receive an extra key column that mirrors to output
            // and acts as a path parameter.
            if (this.autoKeyColumns.ContainsKey(table.ToLower()))
            {
                string keyColumn = this.autoKeyColumns.u(table.ToLower());
                AddColumn(keyColumn, "string", "This is an auto generated column.", true, false, true, namePrefix + keyColumn.ToLower(), xpathPrefix + "/" + keyColumn.ToLower(), table, "", filterable, false, "");
            }
        }

        /// <summary>
        /// Same walk as AddTypeColumns, but it only records type-to-table ownership. A type already
        /// in the map is never reassigned.
        /// </summary>
        private void MapChildTypes(string typeName, string xpathPrefix, string namePrefix, string parentPath, string table, aZm<string, string> tables)
        {
            if (pq.Lb(typeName) || tables.ContainsKey(typeName) || pq.Np(typeName, "catalog-inventory-data-stock-item-interface") && pq.Np(table, "products"))
            {
                return;
            }
            // Recorded before recursion, so cyclic references end at the ContainsKey check.
            tables.q(typeName, table);
            ObjectTypeModel type = (ObjectTypeModel)spec.W().u(typeName);
            aZm<string, IPropertySchema> properties = type.p();
            if (properties != null)
            {
                XqK propertyNames = properties.Y();
                while (propertyNames.Hg())
                {
                    string property = (string)propertyNames.Hb();
                    string column = pq.Lx(n(parentPath + pq.Lx(property)));
                    if (excludedColumns.ContainsKey(column.ToLower()))
                    {
                        continue;
                    }
                    IPropertySchema schema = properties.u(property);
                    if (schema is ArrayProperty)
                    {
                        IPropertySchema items = ((ArrayProperty)schema).V();
                        if (!addedColumns.ContainsKey(column))
                        {
                            string aggregate = pq.Lb(parentPath) ? property : XqV.i(namePrefix, 0, namePrefix.Length - 1) + "/" + property;
                            if (pq.Np(aggregate, "items") && typeName.Contains("-search-result") && items is RefProperty)
                            {
                                MapChildTypes(((RefProperty)items).e(), "", "", "", table, tables);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Normalizes one column and queues it. Equality uses only name and table, so a second
        /// column with the same name in the same table is dropped.
        /// </summary>
        private void AddColumn(string name, string dataType, string description, bool mirrorToOutput, bool isPseudoColumn, bool isPathParameter, string internalName, string xpath, string table, string aggregateName, bool isFilterable, bool hasChildTable, string childTable)
        {
            // Recorded even when the column turns out to be a duplicate, so later passes skip the
            // name either way.
            addedColumns.q(name.ToLower(), "");
            ColumnInfo column = new ColumnInfo();
            if (pq.Lb(description))
            {
                description = "This is an auto-generated column";
            }
            column.Name = name;
            column.Table = table;
            // These timestamp names are forced to datetime whatever type the schema declares.
            if (name.ToLower().Equals("createdat") || name.ToLower().Equals("updatedat") || name.ToLower().Equals("itemcreatedat"))
            {
                dataType = "datetime";
            }
            if (pq.Np(dataType, "number"))
            {
                dataType = "double";
            }
            column.DataType = dataType;
            column.Description = description;
            column.IsPseudoColumn = isPseudoColumn;
            column.MirrorToOutput = mirrorToOutput;
            column.IsPathParameter = isPathParameter;
            column.IsFilterable = isFilterable;
            if (pq.Np(table, "BillingAddresses"))
            {
                // Prefixed so billing address fields map to the prefixed field names in responses.
                internalName = "billing_address_" + internalName;
            }
            column.InternalName = internalName;
            column.XPath = xpath;
            column.AggregateName = aggregateName;
            if (hasChildTable)
            {
                // NOTEXPOSED marks an array whose item type owns no table.
                column.ChildTable = pq.Lb(childTable) ? "NOTEXPOSED" : childTable;
            }
            if (!allColumns.Contains(column))
            {
                pendingColumns.Add(column);
                allColumns.Add(column);
            }
        }

        /// <summary>
        /// Writes the queued columns in order, with the Id column first, and marks key columns
        /// along with their select and update parameters.
        /// </summary>
        private void WriteColumns()
        {
            pendingColumns.Sort(new ColumnComparer());
            bool first = true;
            foreach (ColumnInfo column in pendingColumns)
            {
                string table = column.Table;
                string name = pq.Lx(column.Name);
                c.CU("ColumnName", name);
                c.CU("TableName", table);
                c.CU("DataTypeName", column.DataType);
                c.CU("Description", column.Description);
                c.CU("IsPseudoColumn", pq.LC(column.IsPseudoColumn));
                if (column.MirrorToOutput)
                {
                    c.CU("OTHER:MIRRORTOOUTPUT", "true");
                }
                c.CU("OTHER:PATHPARAMETER", pq.LC(column.IsPathParameter));
                c.CU("OTHER:FILTERABLE", pq.LC(column.IsFilterable));
                c.CU("OTHER:INTERNALNAME", column.InternalName);
                if (!pq.Lb(column.AggregateName))
                {
                    if (!pq.Lb(column.ChildTable))
                    {
                        c.CU("OTHER:CHILDTABLE", column.ChildTable);
                    }
                    c.CU("OTHER:AGGREGATENAME", column.AggregateName);
                }
                c.CU("OTHER:XPATH", column.XPath);
                aZm<string, string> keyColumns = base.q();
                // Key columns come from the base class as a comma-separated list for each table.
                string[] keys = keyColumns.ContainsKey(table) ? pq.dg(keyColumns.u(table), ",") : new string[0];
                bool isKey = false;
                foreach (string key in keys)
                {
                    if (pq.Np(name, key))
                    {
                        isKey = true;
                    }
                }
                // Id is treated as a key for every table except products, which gets a URL
                // parameter name instead.
                if ((pq.Np(column.Name, "Id") && !column.Table.ToLower().Equals("products")) || isKey)
                {
                    if (selectParams.u(table) != null)
                    {
                        string selectParam = null;
                        // When there are several candidates, the one whose name matches this
                        // column wins. If none matches, the value written is null.
                        if (selectParams.u(table).AF() > 1)
                        {
                            Xqe<string> values = selectParams.u(table).W();
                            try
                            {
                                while (values.MoveNext())
                                {
                                    string value = values.Current;
                                    if (pq.Np(name, value))
                                    {
                                        selectParam = value;
                                    }
                                }
                            }
                            finally
                            {
                                if (values != null)
                                {
                                    ((IDisposable)values).Dispose();
                                }
                            }
                        }
                        else
                        {
                            selectParam = selectParams.u(table).Cg(0);
                        }
                        c.CU("OTHER:SELECTPARAM", selectParam);
                    }
                    if (updateParams.u(table) != null)
                    {
                        string updateParam = null;
                        if (updateParams.u(table).AF() > 1)
                        {
                            Xqe<string> values = updateParams.u(table).W();
                            try
                            {
                                while (values.MoveNext())
                                {
                                    string value = values.Current;
                                    if (pq.Np(name, value))
                                    {
                                        updateParam = value;
                                    }
                                }
                            }
                            finally
                            {
                                if (values != null)
                                {
                                    ((IDisposable)values).Dispose();
                                }
                            }
                        }
                        else
                        {
                            updateParam = updateParams.u(table).Cg(0);
                        }
                        c.CU("OTHER:UPDATEPARAM", updateParam);
                    }
                    c.CU("IsKey", "true");
                }
                else if (pq.Np(column.Name, "Id") && column.Table.ToLower().Equals("products"))
                {
                    c.CU("OTHER:URLPARAMNAME", "entity_id");
                }
                c.MJ();
                // Parameter columns are written once, right after the first column of the batch,
                // which is Id when the table has one.
                if (first && selectParams.u(table) != null)
                {
                    WriteParameterColumns(table);
                    first = false;
                }
            }
            // The queue is cleared so the next batch starts empty. allColumns keeps the whole
            // history for duplicate checks.
            pendingColumns = new Xqp<ColumnInfo>();
        }

        /// <summary>
        /// Writes select parameters that are not already columns as filterable path parameter
        /// columns, and removes each one written from the stored list.
        /// </summary>
        private void WriteParameterColumns(string table)
        {
            bool skip = XqV.x(table, "products") || XqV.x(table, "inventory") || XqV.x(table, "customers") || XqV.x(table, "taxrate") || XqV.x(table, "taxrule");
            if (!skip)
            {
                afe<string> parameters = selectParams.u(table);
                // Iterates a copy because the loop removes entries from the live list.
                afe<string> snapshot = new afe<string>(parameters);
                int index = 0;
                while (index < snapshot.AF())
                {
                    string parameter = snapshot.Cg(index);
                    if (!addedColumns.ContainsKey(parameter.ToLower()))
                    {
                        c.CU("ColumnName", parameter);
                        c.CU("TableName", table);
                        c.CU("DataTypeName", "string");
                        c.CU("Description", parameter);
                        c.CU("IsPseudoColumn", "false");
                        c.CU("OTHER:MIRRORTOOUTPUT", "true");
                        c.CU("OTHER:PATHPARAMETER", "true");
                        c.CU("OTHER:FILTERABLE", "true");
                        if (pq.Np(table, "BillingAddresses") && XqV.x(parameter, "cartId"))
                        {
                            // The billing address endpoint takes cartId as a path value, but
                            // internally it maps to id.
                            c.CU("OTHER:INTERNALNAME", "id");
                        }
                        else
                        {
                            c.CU("OTHER:INTERNALNAME", parameter);
                        }
                        c.MJ();
                        parameters.Remove(parameter);
                    }
                    index++;
                }
                if (parameters.AF() < 1)
                {
                    // Once every parameter has been written, the table's entry is dropped, so
                    // later batches do not write these columns again.
                    selectParams.f(table);
                }
            }
        }

        /// <summary>
        /// Marks every tag used by the GET operation of a path. Tables are built only for these
        /// tags.
        /// </summary>
        private void CollectReadableTags(aZm<string, PathItem> paths)
        {
            XqK pathKeys = paths.Y();
            while (pathKeys.Hg())
            {
                string path = (string)pathKeys.Hb();
                PathItem item = paths.u(path);
                aZm<OperationMethod, ApiOperation> operations = item.e();
                if (operations.ContainsKey(OperationMethod.GET))
                {
                    ApiOperation operation = item.L();
                    foreach (string tag in operation.u())
                    {
                        readableTags.q(tag, "");
                    }
                }
            }
        }

        /// <summary>
        /// Fetches attribute definitions page by page and adds a column for each one. Products use
        /// attribute metadata, while customers read custom_attributes from sample rows.
        /// </summary>
        private void AddCustomAttributes(string table, string url)
        {
            NamedValues request = c.MF();
            pq.ys(base.E, request, false);
            request.Ag("requesttype", "GET");
            request.Ag("url", url);
            request.Ag("token", base.x.GetConnectionProperty("_session"));
            // The table name is matched as "Products" here, but elsewhere the code uses
            // "products". Whether the two count as equal depends on how pq.Np compares strings.
            request.Ag("repeatElementXPath", pq.Np(table, "Products") ? "/json/items" : "/json/items/custom_attributes");
            NamedValues[] rows = c.CI(new MagentoRequestOperation(), request);
            foreach (NamedValues row in rows)
            {
                string attributeCode = row.Mk("attribute_code");
                if (!pq.Lb(attributeCode))
                {
                    if (pq.Np(table, "Products"))
                    {
                        this.AddCustomAttributeColumn(table, attributeCode, this.MapBackendType(row.Mk("backend_type")));
                    }
                    else if (useRowScan)
                    {
                        // In row-scan mode the type is taken from the sample values and is written
                        // later by BuildTables, not here.
                        customAttributeTypes.e(attributeCode, row.Mk("value"));
                    }
                    else
                    {
                        this.AddCustomAttributeColumn(table, attributeCode, "String");
                    }
                }
                // A row that carries a next-page link triggers a recursive fetch of that page,
                // which goes through the same steps.
                string next = row.Mk("rows@next");
                if (!pq.Lb(next))
                {
                    string nextUrl = pq.dg(next, "|")[0];
                    if (!pq.Lb(nextUrl))
                    {
                        this.AddCustomAttributes(table, nextUrl);
                    }
                }
            }
        }

        private void AddCustomAttributeColumn(string table, string name, string dataType)
        {
            // Shares addedColumns with the schema columns, so a custom attribute never duplicates
            // a regular column.
            if (!addedColumns.ContainsKey(name.ToLower()))
            {
                c.CU("ColumnName", name);
                c.CU("TableName", table);
                c.CU("DataTypeName", dataType);
                c.CU("Description", "Custom Attribute field");
                c.CU("OTHER:INTERNALNAME", name);
                c.CU("OTHER:FILTERABLE", "true");
                c.CU("OTHER:ISCUSTOMATTR", "true");
                c.MJ();
                addedColumns.q(name.ToLower(), "");
            }
        }

        /// <summary>
        /// Maps store attribute backend types to provider type names. Types not listed here pass
        /// through unchanged.
        /// </summary>
        private string MapBackendType(string backendType)
        {
            string result = backendType;
            if (pq.Np(result, "int"))
            {
                result = "integer";
            }
            else if (pq.Np(result, "text") || pq.Np(result, "varchar") || pq.Np(result, "static"))
            {
                result = "string";
            }
            return result;
        }

        /// <summary>
        /// Exclusions are compared against lowercased column names, so these entries are stored in
        /// lower case.
        /// </summary>
        private void AddExcludedColumns()
        {
            excludedColumns.B("gwid", "");
            excludedColumns.B("gwprice", "");
            excludedColumns.B("gwpriceinvoiced", "");
            excludedColumns.B("gwpricerefunded", "");
            excludedColumns.B("gwbaseprice", "");
            excludedColumns.B("gwbasepriceinvoiced", "");
            excludedColumns.B("gwbasepricerefunded", "");
            excludedColumns.B("gwbasetaxamount", "");
            excludedColumns.B("gwbasetaxamountinvoiced", "");
            excludedColumns.B("gwbasetaxamountrefunded", "");
            excludedColumns.B("gwtaxamount", "");
            excludedColumns.B("gwtaxamountinvoiced", "");
            excludedColumns.B("gwtaxamountrefunded", "");
            excludedColumns.B("qtyreturned", "");
            excludedColumns.B("eventid", "");
        }

        public string tR()
        {
            return null;
        }

        private aZm<string, string> CreateAutoKeyColumns()
        {
            aZm<string, string> columns = new aZm<string, string>();
            columns.q("inventory", "ProductSku");
            return columns;
        }

        private aZm<string, string> readableTags = new aZm<string, string>();
        private aZm<string, string> addedColumns = new aZm<string, string>();
        private aZm<string, afe<string>> selectParams = new aZm<string, afe<string>>();
        private aZm<string, afe<string>> updateParams = new aZm<string, afe<string>>();
        private Xqp<ColumnInfo> pendingColumns = new Xqp<ColumnInfo>();
        private Xqp<ColumnInfo> allColumns = new Xqp<ColumnInfo>();
        private Xqq excludedColumns = new Xqq();
        private aZm<string, string> typeTables = new aZm<string, string>();
        private SwaggerSpec spec = new SwaggerSpec();
        private bool productAttributesAdded = false;
        private bool customerAttributesAdded = false;
        private int rowScanDepth = 100;
        private bool useRowScan = false;
        private bool includeCustomAttributes = true;
        private AttributeTypeScanner customAttributeTypes = new AttributeTypeScanner();
    }

    /// <summary>
    /// Orders columns by name ignoring case, but an Id column compares as "a" so it sorts first.
    /// </summary>
    internal sealed class ColumnComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            string first = ((ColumnInfo)x).Name;
            string second = ((ColumnInfo)y).Name;
            if (((ColumnInfo)x).IsId())
            {
                first = "a";
            }
            if (((ColumnInfo)y).IsId())
            {
                second = "a";
            }
            return string.Compare(first, second, StringComparison.OrdinalIgnoreCase);
        }
    }

    internal class ColumnInfo
    {
        public string Name = "";
        public string Table = "";
        public string DataType = "";
        public string Description = "";
        public bool IsPseudoColumn = false;
        public bool MirrorToOutput = false;
        public bool IsPathParameter = false;
        public bool IsFilterable = false;
        public string InternalName = "";
        public string XPath = "";
        public string AggregateName = "";
        public string ChildTable = "";

        /// <summary>
        /// Two columns are equal when they have the same name and table. Empty and null names count
        /// as equal to each other.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ColumnInfo))
            {
                return false;
            }
            if ((object)this == obj)
            {
                return true;
            }
            ColumnInfo other = (ColumnInfo)obj;
            if (pq.Lb(Name))
            {
                if (!pq.Lb(other.Name))
                {
                    return false;
                }
            }
            else if (!Name.Equals(other.Name))
            {
                return false;
            }
            if (pq.Lb(Table))
            {
                return pq.Lb(other.Table);
            }
            return Table.Equals(other.Table);
        }

        public bool IsId()
        {
            return pq.Np(Name, "Id");
        }
    }
}
