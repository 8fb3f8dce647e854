/*
 * Builds a database-style schema for HubSpot objects: for each table it writes the table's
 * metadata into the ActionContext and calls IterateResults. BuildSchema reads the connection
 * options and starts from the fixed catalog in BuildObjectTypes. It can also request custom object
 * definitions, whose rows arrive through ReadTableRecord and are turned into associations by
 * PopulateAssociations. It then emits object tables and association tables, and outside the
 * HubSpotV4 schema also property and pipeline tables. _tables, the association maps and
 * _objectTypeSingularMap are filled in that order and serialized into the context later, so the
 * call order in BuildSchema matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.XPath;

using EvdeFen.Sql;


namespace HubSpotConnector
{
    /// <summary>
    /// Instance state is filled during one BuildSchema call; the readonly collections are created
    /// once per instance and are only ever added to.
    /// </summary>
    internal class HubSpotSchemaReader2 : HubSpotBatchConnector, IRequestHandler, IDefinitionReader
    {
        /// <summary>
        /// Together with _includeCustomTables, gates every ExecuteTable call: non-custom tables
        /// need this flag, custom tables need the other.
        /// </summary>
        private bool _includeObjectsApiTables;
        private bool _includeCustomTables;
        private string _schemaName;
        private string _catalogName;
        private bool _useDisplayNames;
        private bool _useSimpleNames;
        /// <summary>
        /// Catalog of object descriptors. Built-in objects use keys such as "line_items"; custom
        /// objects added by ReadTableRecord are keyed by their fully qualified name.
        /// </summary>
        private ConnectionProperties _tables;
        private bool _expandAssociations;

        /// <summary>
        /// Property names passed to ApplyNameOverrides for every descriptor; BuildObjectTypes fills
        /// it from the default properties list.
        /// </summary>
        private readonly HashSet<string> _propertiesToRemove = new HashSet<string>();
        /// <summary>
        /// Holds the first-direction pair name of each association table emitted in expanded mode,
        /// so the reverse pair is recognised and skipped.
        /// </summary>
        private readonly ItemList<string> _addedAssociations = new ItemList<string>();
        /// <summary>
        /// Association name mapped to a two-element array of [fromObjectTypeId, toObjectTypeId];
        /// the first row seen for a name wins.
        /// </summary>
        private readonly ConnectionProperties _hAssociationNameMap = new ConnectionProperties();
        /// <summary>
        /// Keys look like "&lt;a&gt;_to_&lt;b&gt;_&lt;suffix&gt;" and map back to the custom
        /// association name; FindCustomAssociationName searches them by prefix.
        /// </summary>
        private readonly ConnectionProperties customAssociationNameMap = new ConnectionProperties();
        /// <summary>
        /// Custom association name mapped to the lowercased name that PopulateAssociations derives
        /// from the association's target table.
        /// </summary>
        private readonly ConnectionProperties customAssociationMap = new ConnectionProperties();
        /// <summary>
        /// Pairs of [internal name, singular name] for each object table, serialized into every
        /// association table's context.
        /// </summary>
        private readonly ItemList<string[]> _objectTypeSingularMap = new ItemList<string[]>();

        /// <summary>
        /// Returns a fresh catalog of built-in objects. The factory chosen sets each descriptor's
        /// kind (object, standard or engagement). Each key, such as "line_items", can differ from
        /// the first factory argument, such as "lineitems". Each name in an association array must
        /// be a key of _tables, because ExecuteObjectTables looks the partner up there. Also adds
        /// the default property names to _propertiesToRemove as a side effect.
        /// </summary>
        public ConnectionProperties BuildObjectTypes()
        {
            ConnectionProperties tables = new ConnectionProperties();
            tables.Add("goals", ObjectDescriptor.CreateObjectTable("goals", "goal_targets", "goal_target", null));
            tables.Add("feedback_submissions", ObjectDescriptor.CreateObjectTable("feedbacksubmissions", "feedback_submissions", "Feedback_Submission", new string[]{"contacts", "tickets"}));
            tables.Add("contacts", ObjectDescriptor.CreateStandardTable("contacts", "contacts", "Contact", new string[]{"companies", "tickets", "deals", "quotes", "tasks", "notes", "meetings", "emails", "calls"}));
            tables.Add("leads", ObjectDescriptor.CreateStandardTable("leads", "leads", "Lead", new string[]{"contacts", "calls", "emails", "meetings", "communications", "companies", "tasks"}));
            tables.Add("companies", ObjectDescriptor.CreateStandardTable("companies", "companies", "Company", new string[]{"contacts", "tickets", "deals", "quotes", "tasks", "notes", "meetings", "emails", "calls"}));
            tables.Add("tickets", ObjectDescriptor.CreateStandardTable("tickets", "tickets", "Ticket", new string[]{"contacts", "companies", "deals"}));
            tables.Add("deals", ObjectDescriptor.CreateStandardTable("deals", "deals", "Deal", new string[]{"contacts", "companies", "tickets", "quotes", "line_items", "tasks", "notes", "meetings", "emails", "calls"}));
            tables.Add("quotes", ObjectDescriptor.CreateStandardTable("quotes", "quotes", "Quote", new string[]{"contacts", "companies", "deals", "line_items"}));
            tables.Add("products", ObjectDescriptor.CreateStandardTable("products", "products", "Product", new string[]{"deals"}));
            tables.Add("line_items", ObjectDescriptor.CreateStandardTable("lineitems", "line_items", "Line_item", new string[]{"deals", "quotes", "invoices"}));
            tables.Add("communications", ObjectDescriptor.CreateStandardTable("communications", "communications", "Communication", null));
            tables.Add("orders", ObjectDescriptor.CreateStandardTable("orders", "orders", "Order", new string[]{"contacts", "companies", "deals", "line_items", "quotes", "tasks", "tickets"}));
            tables.Add("invoices", ObjectDescriptor.CreateStandardTable("invoices", "invoices", "Invoice", new string[]{"line_items"}));
            tables.Add("services", ObjectDescriptor.CreateStandardTable("services", "services", "Service", new string[]{"contacts", "companies", "deals", "tickets"}));
            tables.Add("appointments", ObjectDescriptor.CreateStandardTable("appointments", "appointments", "Appointment", new string[]{"contacts", "companies", "deals", "tickets"}));
            tables.Add("courses", ObjectDescriptor.CreateStandardTable("courses", "courses", "Course", new string[]{"contacts", "companies", "deals", "tickets"}));
            tables.Add("listings", ObjectDescriptor.CreateStandardTable("listings", "listings", "Listing", new string[]{"contacts", "companies", "deals", "tickets"}));
            tables.Add("tasks", ObjectDescriptor.CreateEngagementTable("tasks", "tasks", "Task", "EngagementsTasks"));
            tables.Add("emails", ObjectDescriptor.CreateEngagementTable("emails", "emails", "Email", "EngagementsEmails"));
            tables.Add("meetings", ObjectDescriptor.CreateEngagementTable("meetings", "meetings", "Meeting", "EngagementsMeetings"));
            tables.Add("calls", ObjectDescriptor.CreateEngagementTable("calls", "calls", "Call", "EngagementsCalls"));
            tables.Add("notes", ObjectDescriptor.CreateEngagementTable("notes", "notes", "Note", "EngagementsNotes"));
            tables.Add("postal_mail", ObjectDescriptor.CreateEngagementTable("postalmails", "postal_mail", "Postal_mail", "PostalMails"));

            // _propertiesToRemove is a HashSet, so repeated calls add no duplicates.
            _propertiesToRemove.UnionWith(StringHelper.ToItemList(HubSpotQueries.DefaultProperties));

            return tables;
        }
        
        /// <summary>
        /// Entry point. Nothing is read or emitted unless API tables or custom tables were
        /// requested in the context.
        /// </summary>
        public virtual void BuildSchema(ActionContext context)
        {
            _includeObjectsApiTables = ColumnLookup.IncludeAPITables(context);
            _includeCustomTables = ColumnLookup.IncludeCustomTables(context);

            if (_includeObjectsApiTables || _includeCustomTables)
            {
                // Configure runs before any Connection property is read, so the reads below see
                // the configured connection.
                Configure(context);

                _schemaName = this.Connection.GetSchemaName();
                _catalogName = this.Connection.GetCatalogName();
                _useDisplayNames = this.Connection.GetOptionalPropertyBool("UseDisplayNames", false);
                _useSimpleNames = this.Connection.GetOptionalPropertyBool("UseSimpleNames", false);
                _expandAssociations = this.Connection.GetOptionalPropertyBool("ExpandAssociations", false);
                // _tables must exist before the custom-object request, because ReadTableRecord
                // adds custom descriptors to it.
                _tables = this.BuildObjectTypes();

                //Include the Custom Tables table if specified and the Objects API tables are also included
                bool includeCustomObjects = this.Connection.GetOptionalPropertyBool("IncludeCustomTables", true) && _includeObjectsApiTables;

                // Custom objects are fetched only when both the connection option and the
                // API-table flag are on. The request must finish before PopulateAssociations,
                // which reads the map that ReadTableRecord fills.
                if (includeCustomObjects)
                {
                    ExecuteCustomObjectTables(context);
                    PopulateAssociations();
                }

                // Runs after custom tables are added so their names are in _objectTypeSingularMap
                // before SetAssociationProperties serializes it.
                ExecuteObjectAPICustomFields();
                ExecuteObjectTables(_tables, context);
                // With the "HubSpotV4" schema, only object and association tables are produced.
                if (!StringHelper.AreEqual(_schemaName, "HubSpotV4"))
                {
                    ExecuteTables(context);
                    PopulatePipelines(_tables, context);
                }
            }
        }

        /// <summary>
        /// Emits a "Pipelines" and a "PipelineStages" table for each table whose key is in the
        /// pipeline list, and for every custom table. Everything else is skipped. Because
        /// isCustomTable is passed as false, all of these tables are gated by the API-table flag.
        /// </summary>
        private void PopulatePipelines(ConnectionProperties tables, ActionContext context)
        {
            string[] tableNames = StringHelper.GetKeys(tables, true);

            string[] pipelineObjectTables = new string[2] { "Pipelines", "PipelineStages" };
            string[] pipelineTables = new string[6] { HubSpotQueries.PipelineTable, "Companies", "Appointments", "Listings", "Services", "Courses" };
            foreach (string tableName in tableNames)
            {
                ObjectDescriptor table = (ObjectDescriptor)tables.Get(tableName);
                
                // The list check uses the catalog key. Tables that are neither listed nor custom
                // get no pipeline tables.
                if (!StringHelper.Contains(pipelineTables, tableName, true) && !table.IsCustom)
                {
                    continue;
                }
                foreach ( string pipelineTable in pipelineObjectTables)
                {
                    // Stage tables also select the nested stages array, giving one row per stage
                    // under its pipeline.
                    string selectXPath = StringHelper.AreEqual("Pipelines", pipelineTable) ? "/json/results" : "/json/results, /json/results/stages";
                    // Listed tables use SingularName and custom tables use DisplayName. For
                    // example, a DisplayName of "Car__c" yields "CarPipelines" and
                    // "CarPipelineStages" once "__c" is stripped.
                    string insertXPath = StringHelper.Contains(pipelineTables, tableName, true) ? table.SingularName + pipelineTable : table.DisplayName + pipelineTable;
                    insertXPath = StringHelper.Replace(insertXPath, "__c", "");

                    this.ExecuteTable(context, insertXPath, "/json/", selectXPath, false, false, "", pipelineTable + " of " + table.DisplayName + " in HubSpot.", false, pipelineTable, false, table.InternalName, table.SingularName, "", "", false);
                }
            }
        }

        /// <summary>
        /// Despite the name, sends no request. It only records an [internal name, singular name]
        /// pair for each table whose category is not one of the property categories.
        /// </summary>
        private void ExecuteObjectAPICustomFields()
        {
            string[] tableNames = StringHelper.GetKeys(this._tables, true);
            foreach (string tableName in tableNames)
            {
                ObjectDescriptor table = (ObjectDescriptor)this._tables.Get(tableName);
                //Do not execute this procedure for basic tables.
                if (!(StringHelper.Includes(new string[] { "properties_history", "properties_group", "properties" }, table.Category)))
                {
                    // The internal name "line_items" is stored as "line items"; every other
                    // internal name is stored as is.
                    string[] vals = new string[] { StringHelper.AreEqual("line_items", table.InternalName) ? "line items" : table.InternalName, table.SingularName };
                    _objectTypeSingularMap.Add(vals);

                }
            }
        }

        /// <summary>
        /// Emits one properties table per name. Standard property tables need the API-table flag.
        /// Goal property tables are passed as custom, so they become views gated by the
        /// custom-table flag.
        /// </summary>
        private void ExecuteTables(ActionContext context)
        {
            string[] tableNames;
            if (_includeObjectsApiTables)
            {
                tableNames = StandardPropertyNames;
                foreach (string tableName in tableNames)
                {
                    this.ExecuteTable(context, tableName, "/json/","/json/results", true, false, "=, !=, >, <, >=, <=", "Retrieve the available " + tableName + " in HubSpot.", false, "properties", false, "", "", "", "", false);
                }
            }
            
            if (_includeCustomTables)
            {
                tableNames = GoalPropertyNames;
                foreach (string tableName in tableNames)
                {
                    this.ExecuteTable(context, tableName,"/json/", "/json/results", true, false, "=, !=, >, <, >=, <=", "Retrieve the available " + tableName + " in HubSpot.", false, "properties", true, "", "", "", "", false);
                }
            }
        }

        /// <summary>
        /// For each table, emits its object table first, then its association tables. Empty
        /// association lists produce no association table.
        /// </summary>
        private void ExecuteObjectTables(ConnectionProperties tables, ActionContext context)
        {
            string[] tableNames = StringHelper.GetKeys(tables, true);
            foreach (string tableName in tableNames)
            {
                ObjectDescriptor table = (ObjectDescriptor)tables.Get(tableName);
                // Name overrides are applied before any name is read for the table or context
                // properties.
                table.ApplyNameOverrides(_propertiesToRemove, _useSimpleNames);
                // The table is named by ObjectGroup when present, otherwise by DisplayName. It is
                // paginated, discoverable, flagged as an Objects API table, and accepts the IN
                // operator.
                this.ExecuteTable(context, StringHelper.Coalesce(table.ObjectGroup, table.DisplayName), "/json/properties/", "/json/results, /json/results/properties", true, true, "=, !=, >, <, >=, <=, IN", "Retrieve the available " + table.DisplayName + " in HubSpot.", true, table.Category, table.IsProjectable(), table.InternalName, table.SingularName, table.InternalName, "", true);

                if (table.Associations.Size() == 0)
                {
                    continue;
                }

                // Expanded mode emits one table per unordered pair of related objects instead of
                // one per object.
                if (_expandAssociations)
                {
                    foreach (string association in table.Associations)
                    {
                        ObjectDescriptor associatedTable = (ObjectDescriptor)_tables.Get(association);
                        // The partner may not have been processed yet, so its overrides are
                        // applied here before its names are used.
                        associatedTable.ApplyNameOverrides(_propertiesToRemove, _useSimpleNames);
                        string[] pairNames = new string[]
                        {
                            table.SingularName.ToLower() + "_to_" + associatedTable.SingularName.ToLower(),
                            associatedTable.SingularName.ToLower() + "_to_" + table.SingularName.ToLower()
                        };
                        // For contacts and deals, whichever is processed first records
                        // "contact_to_deal" (or "deal_to_contact"). When the other side comes up,
                        // the reverse pair is found and skipped.
                        if (_addedAssociations.Contains(pairNames[0]) || _addedAssociations.Contains(pairNames[1]))
                        {
                            continue;
                        }
                        _addedAssociations.Add(pairNames[0]);
                        // If the display names are "Contacts" and "Deals", the table is
                        // "ContactsToDealsAssociations"; "__c" is removed from both names.
                        string associationTableName = StringHelper.Replace(table.DisplayName, "__c", "") + "To" + StringHelper.Replace(associatedTable.DisplayName, "__c", "") + "Associations";
                        // A custom association key starting with the pair name supplies the real
                        // association name; otherwise the pair name itself is used.
                        string internalName = FindCustomAssociationName(pairNames[0]) ?? pairNames[0];
                        SetAssociationProperties(context, association);
                        this.ExecuteTable(context, associationTableName, "/json/", "/json, /json/results, /json/results/associations", false, false, "",
                            "Retrieve the IDs of all the " + associatedTable.DisplayName + " objects associated to specific " + table.DisplayName + " objects in HubSpot.",
                            false, "associations", false, table.InternalName, table.SingularName, internalName, table.GetQualifiedName() + "|" + associatedTable.GetQualifiedName(), false);
                    }
                }
                else
                {
                    // Non-expanded mode emits one table per object. Custom tables use DisplayName
                    // without "__c"; others use SingularName without underscores, so "Line_item"
                    // becomes "LineitemAssociations".
                    string associationTableName = (table.IsCustom ? StringHelper.Replace(table.DisplayName, "__c", "") : StringHelper.Replace(table.SingularName, "_", "")) + "Associations";
                    SetAssociationProperties(context, table.JoinAssociations());
                    this.ExecuteTable(context, associationTableName, "/json/", "/json, /json/results, /json/results/associations", false, false, "",
                        "Retrieve the IDs of all the objects associated to specific " + table.DisplayName + " objects in HubSpot.",
                        false, "associations", false, table.InternalName, table.SingularName, associationTableName, table.DisplayName, false);
                }
            }
        }

        /// <summary>
        /// Serializes the three association maps as they stand at call time. They must already be
        /// complete, which BuildSchema ensures by running PopulateAssociations and
        /// ExecuteObjectAPICustomFields first.
        /// </summary>
        private void SetAssociationProperties(ActionContext context, string associations)
        {
            context.SetProperty("other:customAssociationNameMaps", SerializeMap(customAssociationNameMap));
            context.SetProperty("other:customAssociationMaps", SerializeMap(customAssociationMap));
            context.SetProperty("other:objectTypeSingularMap", SerializeNested(_objectTypeSingularMap));
            context.SetProperty("other:associations", associations);
        }

        /// <summary>
        /// Writes every metadata property on each call, overwriting values left from the previous
        /// table, then iterates results once.
        /// </summary>
        private void ExecuteTable(ActionContext context, string tableName, string insertXPath, string selectxPath,
                                    bool isDiscover, bool hasPagination, string supportedOperators, string tableDescription,
                                    bool hasObjectTypeId, string hubspottabletype,
                                    bool isCustomTable, string objectType, string objectTypeSingular, string internalName,
                                    string associatedTable,
                                    bool supportsProjection )
        {
            // && binds tighter than ||, so a custom table needs _includeCustomTables and any other
            // table needs _includeObjectsApiTables.
            bool shouldExecute = isCustomTable && _includeCustomTables || !isCustomTable && _includeObjectsApiTables;
            if (shouldExecute)
            {
                context.SetProperty("TableName", tableName);
                context.SetProperty("BaseSchemaName", this._schemaName);
                context.SetProperty("BaseCatalogName", this._catalogName);
                context.SetProperty("other:insertXPath", insertXPath);
                context.SetProperty("other:selectXPaths", selectxPath);
                context.SetProperty("other:isObjectsApiTable", StringHelper.ToBoolString(hasObjectTypeId));
                context.SetProperty("Description", tableDescription);
                context.SetProperty("other:objectTypeSingular", objectTypeSingular);
                context.SetProperty("other:objectType", objectType);
                context.SetProperty("other:hubspottabletype", hubspottabletype);
                context.SetProperty("other:internalName", internalName);
                // Custom tables are exposed as views, all others as tables.
                context.SetProperty("TableType", isCustomTable ? "VIEW" : "TABLE");
                context.SetProperty("other:associatedTable", associatedTable);
                context.SetProperty("other:supportedoperators", supportedOperators);
                context.SetProperty("other:supportsProjection", StringHelper.ToBoolString(supportsProjection));

                context.IterateResults();
            }
        }

        //Executes the GetCustomObjectTables Procedure
        private void ExecuteCustomObjectTables(ActionContext context)
        {
            // Request settings are accumulated on the shared Settings object before the single
            // CustomJSON call below.
            Settings.Set("GetAllRepeatElementTags", "false");

            // Both the object list and each object's associations repeat, so ReadTableRecord must
            // tolerate rows with the same table and rows with an empty associationName.
            Settings.Add("repeatelementxpath", "/json/results");
            Settings.Add("repeatelementxpath", "/json/results/associations");
            
            // Each elementname is immediately followed by its elementpath; the pairing depends on
            // this order.
            Settings.Add("elementname", "tableFullyQualifiedName");
            Settings.Add("elementpath", "/json/results/fullyQualifiedName");
            Settings.Add("elementname", "tableInternalName");
            Settings.Add("elementpath", "/json/results/labels/plural");
            Settings.Add("elementname", "tableName");
            Settings.Add("elementpath", "/json/results/name");
            Settings.Add("elementname", "tableObjectTypeId");
            Settings.Add("elementpath", "/json/results/objectTypeId");


            Settings.Add("elementname", "associationName");
            Settings.Add("elementpath", "/json/results/associations/name");
            Settings.Add("elementname", "associationFromObjectTypeId");
            Settings.Add("elementpath", "/json/results/associations/fromObjectTypeId");
            Settings.Add("elementname", "associationToObjectTypeId");
            Settings.Add("elementpath", "/json/results/associations/toObjectTypeId");

            // Takes the URL for the CustomObjects query, using the current schema name.
            Settings.Set("url", HubSpotQueries.GetUrl("CustomObjects", null, StatementType.SELECT, this.Connection.GetSchemaName()));
            Settings.Set("requesttype", "GET");

            // Passes this instance as the reader, so the returned rows reach ReadTableRecord.
            context.CustomJSON(new RestRequestHandler(context), Settings, this);
        }

        //Adds custom objects to tables and associations to the association map.
        public void ReadTableRecord(ResultRow row)
        {
            string tableFullyQualifiedName = row.GetString("tableFullyQualifiedName");

            // Repeated rows for one object add nothing to _tables; only their association data is
            // used.
            if (!(_tables.ContainsKey(tableFullyQualifiedName)))
            {
                // With UseDisplayNames the plural label is used, otherwise the object name; either
                // way it is lowercased.
                string tableName = (_useDisplayNames ? row.GetString("tableInternalName") : row.GetString("tableName")).ToLower();
                _tables.Add(tableFullyQualifiedName, ObjectDescriptor.CreateCustomTable(tableName, tableFullyQualifiedName, tableFullyQualifiedName, row.GetString("tableObjectTypeId")));
            }

            AddAssociation(row);
        }

        //Adds an association, as long as it isn't blank and not already known.
        private void AddAssociation(ResultRow row)
        {

            // Empty names and names already stored are ignored, so each association keeps the type
            // ids from its first row.
            string associationName = row.GetString("associationName");
            if (StringHelper.IsNullOrEmpty(associationName) || _hAssociationNameMap.ContainsKey(associationName))
            {
                return;
            }
            else
            {
                _hAssociationNameMap.Add(associationName, new string[] { row.GetString("associationFromObjectTypeId"), row.GetString("associationToObjectTypeId") });
            }

        }

        /// <summary>
        /// Links each custom association's two tables and records lookup names. Associations whose
        /// type ids match no pair of descriptors are skipped.
        /// </summary>
        private void PopulateAssociations()
        {
            string[] associations = StringHelper.GetKeys(_hAssociationNameMap, true);
            foreach (string association in associations)
            {
                string[] objecttypeids = (string[])_hAssociationNameMap.Get(association);

                ObjectDescriptor[] foundTables = FindMatchingTables(objecttypeids[0], objecttypeids[1]);

                if (foundTables == null)
                {
                    continue;
                }

                ObjectDescriptor table1 = foundTables[0];
                ObjectDescriptor table2 = foundTables[1];
                
                // The names cross over: table1_name comes from table2 and table2_name from table1.
                // Expanded mode uses lowercased internal names, otherwise lowercased singular
                // names.
                string table1_name = _expandAssociations ? table2.InternalName.ToLower() : table2.SingularName.ToLower();
                string table2_name = _expandAssociations ? table1.InternalName.ToLower() : table1.SingularName.ToLower();

                // For association "car_to_contact" from Car to Contact with singular names,
                // table1_name is "contact", so the suffix is "_contact". A name without "_to_",
                // such as "primary", gives the suffix "_primary".
                string tableSuffix = "_" + (association.Contains("_to_") ? table1_name : association);

                table1.AddAssociation(table2.InternalName);
                
                // A self-association (same display name on both sides) is added once and gets only
                // one name-map key.
                if (!StringHelper.AreEqual(table1.DisplayName, table2.DisplayName))
                {
                    table2.AddAssociation(table1.InternalName);
                    customAssociationNameMap.Add(table1_name + "_to_" + table2_name + tableSuffix, association);
                }
                // In the Car/Contact example the keys are "contact_to_car_contact" and
                // "car_to_contact_contact", both mapping to "car_to_contact", and
                // customAssociationMap maps "car_to_contact" to "contact".
                customAssociationNameMap.Add(table2_name + "_to_" + table1_name + tableSuffix, association);
                customAssociationMap.Add(association, table1_name);
            }
        }

        //SECTION=Convenience Methods
        private ObjectDescriptor[] FindMatchingTables(string associationFromTypeId, string associationToTypeId)
        {
            MapEntryEnumerator tableEnumerator = _tables.GetKeyEnumerator();
            ObjectDescriptor table1 = null;
            ObjectDescriptor table2 = null;
            while (tableEnumerator.MoveNext())
            {
                ObjectDescriptor table = (ObjectDescriptor)_tables.Get(tableEnumerator.GetKey());
                if (StringHelper.AreEqual(table.TableName, associationFromTypeId))
                {
                    table1 = table;
                }
                if (StringHelper.AreEqual(table.TableName, associationToTypeId))
                {
                    table2 = table;
                }
                if (!(table1 == null) && !(table2 == null))
                {
                    ObjectDescriptor[] array = { table1, table2 };
                    return array;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the value of the first key, in key order, that starts with pairName plus "_".
        /// For example, "contact_to_car" matches "contact_to_car_contact". Returns null when
        /// nothing matches.
        /// </summary>
        private string FindCustomAssociationName(string pairName)
        {
            foreach (string key in StringHelper.GetKeys(customAssociationNameMap, true))
            {
                if (key.StartsWith(pairName + "_"))
                {
                    return (string)customAssociationNameMap.Get(key);
                }
            }
            return null;
        }
        /// <summary>
        /// Always returns null.
        /// </summary>
        public string GetPagingToken()
        {
            string response = null;
            return response;
        }

    }
}
