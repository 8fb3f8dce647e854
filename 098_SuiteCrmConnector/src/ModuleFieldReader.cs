/*
 * Builds the column schema for one CRM module. Execute posts a get_module_fields request, and each
 * returned field record is turned into a ColumnDefinition by HandleResponse. Schema_From_Queue
 * then sorts those definitions and writes one set of column properties per column to the stored
 * request. Two tables filled at the start of Execute drive the per-field decisions: labelAliases
 * overrides display labels per module, and fieldListsByModule supplies the pipe-delimited list
 * handed to SetSupportedOperations. Execute must run first, because HandleResponse reads
 * moduleName, useDisplayNames and moduleFieldList, which Execute sets.
 */
using EvdeFen.Sql;
using System;
using System.Linq;

namespace SuiteCrmConnector
{
    // Reads the field list of a module and writes it out as column metadata
    internal class ModuleFieldReader : SuiteCrmOperation, IOperation, IRecordHandler
    {
        #region Dynamic Data Model Section
        // Requests get_module_fields for the module and builds the columns from the response
        public void Execute(ImportRequest request)
        {
            // Initialize is called before the inherited connection, requestBuilder,
            // restParameters, requestSettings and endpointUrl members are used below.
            Initialize(request, false);
            // Kept in a field because Schema_From_Queue writes its column properties to this same
            // request after all response records have been handled.
            currentRequest = request;
            string paramModuleName = request.Kv("tablename");
            // All schema work below runs only when IsModuleSupported returns false for the
            // requested table name. Otherwise Execute writes no columns at all.
            bool isCachedModuleSchema = IsModuleSupported(paramModuleName);
            if (!isCachedModuleSchema)
            {
                // Read per request from the connection property, with true as the second argument
                // to lM. HandleResponse uses the flag to choose between display labels and API
                // field names as column names.
                useDisplayNames = StringUtil.lM(connection.GetConnectionProperty("usedisplaynames"), true);
                // The module name used from here on comes from the table info's moduleName extra
                // info, the same key ModuleListLoader writes with each listed table, not from the
                // table name itself, which may be a display label.
                TableInfo table_info = ConnectionHelper.r(request, paramModuleName, true);
                moduleName = table_info.GetExtraInfo("moduleName");
                // Both lookup tables are filled before the request is sent, because HandleResponse
                // and SetSupportedOperations consult them for every field record.
                res_reserved();
                res_display_table_aliases();


                // A module with no entry in fieldListsByModule leaves moduleFieldList at its
                // initial value when SetSupportedOperations is called for its fields.
                bool modules_data_type_aliases_avaliable = fieldListsByModule.ContainsKey(moduleName);
                if(modules_data_type_aliases_avaliable)
                {
                    moduleFieldList = fieldListsByModule.J(moduleName);
                }


                // The method name is serialized first and followed by an ampersand, so the
                // serialized parameters appended below continue the same post body.
                requestBuilder.mf(new ApiParameter("method", "get_module_fields", !ApiParameter.DefaultFourth, ApiParameter.DefaultThird, ApiParameter.DefaultSecond, !ApiParameter.DefaultFirst, ApiParameter.DefaultFifth).Serialize() + "&");
                // The module name goes into restParameters just before CreateRestParameters is
                // called, and the result is serialized onto the end of the body.
                ApiParameter arg = new ApiParameter("module", moduleName, ApiParameter.DefaultFourth, ApiParameter.DefaultThird, ApiParameter.DefaultSecond, ApiParameter.DefaultFirst, ApiParameter.DefaultFifth);
                restParameters.Add(arg);
                requestBuilder.mf(CreateRestParameters().Serialize());


                // The finished body is posted to endpointUrl. The repeat path selects every child
                // element under json/module_fields, so each field of the module is delivered as
                // its own record.
                requestSettings.dK("postdata", requestBuilder.ToString());
                requestSettings.dK("url", endpointUrl);
                requestSettings.dK("repeatElementXpath", "/json/module_fields/*");


                // Passes this object, the IRecordHandler whose HandleResponse builds the
                // ColumnDefinition list, together with the settings set above.
                request.Yc(new RestPostExecutor(), requestSettings, this, null);

                // Columns are written only after the call above returns. By then every field is in
                // columns, and any id field named by a relate field that came later in the
                // response already has its entry in references.
                Schema_From_Queue();
            }
        }

        // For each field in the REST API response this method will execute
        public void HandleResponse(ListRecord record)
        {
            // The API name of the field
            string the_field_name = record.KN("name");

            // The field string label
            string the_field_label = record.KN("label");

            // In display-name mode the label goes through four steps in order: the module alias
            // override, removal of a trailing colon, fallback to the field name, and finally the
            // usedLabels step. An alias is therefore also subject to the colon and fallback steps.
            if (useDisplayNames)
            {
                // Use the fixed label where the module defines one for this field
                bool module_data_type_aliases_avaliable = labelAliases.ContainsKey(moduleName);

                // Modules without an alias table keep the label the API returned.
                if (module_data_type_aliases_avaliable)
                {
                    LookupTable<string, string> ast;
                    ast = labelAliases.J(moduleName);
                    // Only fields named in the module's alias table are overridden. For example,
                    // in Bugs the field fixed_in_release becomes Fixed In Release Id, while other
                    // Bugs fields keep their API label.
                    if (ast.ContainsKey(the_field_name))
                    {
                        the_field_label = ast.J(the_field_name);
                    }
                }
                // labels may have a : at the end
                if (the_field_label.Trim().EndsWith(":"))
                {
                    // Trimming happens only in this branch. A label " Name :" becomes "Name :" and
                    // then "Name " with its inner space kept, while a label without a trailing
                    // colon keeps any surrounding spaces.
                    the_field_label = the_field_label.Trim();
                    the_field_label = the_field_label.Substring(0, the_field_label.Length - 1);
                }
                // Fall back to the field name when there is no label
                if (StringUtil.sk(the_field_label))
                {
                    the_field_label = the_field_name;
                }
                // Make the label unique among the module's columns
                the_field_label = StringUtil.P(usedLabels, the_field_label, true);
            }
            else
            {
                // Without display names the API field name is used directly, and usedLabels is
                // never touched in this mode.
                the_field_label = the_field_name;
            }

            ColumnDefinition ast2 = new ColumnDefinition();
            ast2.ColumnName = the_field_label;
            ast2.TrueName = the_field_name;
            // temp holds the raw API type. It drives both the relate check and MapDataType, and it
            // is stored unchanged in ApiType for output as other:apiType.
            string temp = ast2.ApiType = record.KN("type");
            // Related fields point at the module they relate to
            bool studio_link_related_field = StringUtil.lp(temp, "relate");
            if (studio_link_related_field)
            {
                // related_module and id_name are read only for relate fields. Other field types
                // never add to references.
                string the_related_module = record.KN("related_module");
                // this response field contains the id name
                string the_related_module_id = record.KN("id_name");


                // Example: a relate field account_name with related_module Accounts and id_name
                // account_id. Here lp does not match the id_name to the field name and the id_name
                // ends in _id, so references maps account_id to Accounts.ID and account_name
                // itself gets no ReferenceTarget.
                bool module_ids_useds_in_table_definitions = !(StringUtil.lp(the_related_module_id, the_field_name)) && the_related_module_id.EndsWith("_id");
                if (module_ids_useds_in_table_definitions)
                {
                    // The id field of the relation references the related module
                    references.M(the_related_module_id, the_related_module + ".ID");
                } else {
                     // In the other case the relate column carries the reference itself. For
                     // example, an id_name that lp matches to the field name gives ReferenceTarget
                     // Accounts.Id for related module Accounts. Note the casing: Id here, ID in
                     // the branch above.
                     ast2.ReferenceTarget = the_related_module + ".Id";
                }
            }
            
            // The data type is mapped after the relate handling, so the reference decision never
            // depends on the mapped type.
            ast2.DataType = MapDataType(temp);
            
            string what_len = record.KN("len");
            // Size is set only when both checks on len pass. Otherwise it keeps the initial value
            // from ColumnDefinition.
            if((!StringUtil.sk(what_len)) && (!(StringUtil.lp("id",what_len))))
            {
                // Keep only the part before a comma
                if (what_len.Contains(","))
                {
                    // Only the text before the first comma is kept as the size.
                    what_len = StringSlicer.y(what_len, 0, what_len.IndexOf(","));
                }
                ast2.Size = what_len;
            }
            
            // The API name, not the display label, is passed, because the lists in
            // fieldListsByModule hold API names such as assigned_user_name. The call may replace
            // the SELECT,INSERT,UPDATE default depending on the module, the field and that list.
            ast2.SetSupportedOperations(moduleName, the_field_name, moduleFieldList);

            // Custom fields end in _c
            ast2.IsCustom = StringUtil.NV(ast2.TrueName, "_c", true);


            // Columns accumulate in response order. Sorting happens only when they are written.
            columns.Add(ast2);
        }

        /// <summary>
        /// Writes the gathered columns to currentRequest, calling ij for each property and then Ke
        /// once per column. Every column gets ColumnName, other:truename, IsKey, DataTypeName,
        /// IsReadOnly, other:supportedoperations, other:isCustomField and other:apiType. Size or
        /// precision and References are written only when their conditions hold.
        /// </summary>
        private void Schema_From_Queue()
        {
            // Sorting with ColumnOrderComparer puts columns passing IsKey ahead of the rest, then
            // orders the others by column name ignoring case.
            columns.Sort(new ColumnOrderComparer());
            int i = 0;
            // The index advances only at the end of each pass, after Ke has been called for the
            // current column.
            while (i < columns.V())
            {
                ColumnDefinition arg = columns.V(i);
                currentRequest.ij("ColumnName", arg.ColumnName);
                currentRequest.ij("other:truename", arg.TrueName);
                // string, boolean, date and datetime, the non-numeric results of MapDataType, get
                // Size as ColumnSize whether or not len ever set it.
                bool iss = StringUtil.lp("string", arg.DataType) || StringUtil.lp("boolean", arg.DataType) || StringUtil.lp("date", arg.DataType) || StringUtil.lp("datetime", arg.DataType);
                if (iss)
                {
                    currentRequest.ij("ColumnSize", arg.Size);
                }
                else
                {
                    // The remaining mapped types, double, decimal and integer, report Size as
                    // NumericPrecision together with the scale from StringUtil.sh(6). This is
                    // skipped when StringUtil.sk flags the size.
                    bool isNumericWithPrecisionAndScale = StringUtil.sk(arg.Size);
                    if (!isNumericWithPrecisionAndScale)
                    {
                        currentRequest.ij("NumericPrecision", arg.Size);
                        currentRequest.ij("NumericScale", StringUtil.sh(6));
                    }
                }




                // IsKey is written as true or false for every column, using the same IsKey check
                // the comparer used for ordering.
                bool isKeyColumn = arg.IsKey();
                if (isKeyColumn)
                {
                    currentRequest.ij("IsKey", "true");
                }
                else
                {
                    currentRequest.ij("IsKey", "false");
                }
                currentRequest.ij("DataTypeName", arg.DataType);
                // An explicit ReferenceTarget set on a relate column wins. Otherwise a column gets
                // References only if its API name was recorded as an id_name by some relate field.
                // For example, account_id is written with Accounts.ID.
                bool isReference = StringUtil.sk(arg.ReferenceTarget);
                if (!isReference)
                {
                    currentRequest.ij("References", arg.ReferenceTarget);
                }
                else
                {
                    bool isRefIDColumn = references.ContainsKey(arg.TrueName);
                    if (isRefIDColumn)
                    {
                        currentRequest.ij("References", references.J(arg.TrueName));
                    }
                }

                // IsReadOnly is written as true only when SupportedOperations contains neither
                // INSERT nor UPDATE as a substring. Any value containing either word gives false.
                bool isApiReadOnly = arg.SupportedOperations.Contains("INSERT") || arg.SupportedOperations.Contains("UPDATE");
                if (!isApiReadOnly)
                {
                    currentRequest.ij("IsReadOnly", "true");
                } else {
                    currentRequest.ij("IsReadOnly", "false");
                }


                // The raw operations string is written as well, so consumers see the exact value
                // SetSupportedOperations left, for example SELECT,INSERT for users.
                currentRequest.ij("other:supportedoperations", arg.SupportedOperations);

                // bool.ToString writes True or False with a leading capital.
                currentRequest.ij("other:isCustomField", arg.IsCustom.ToString());
                // A null ApiType is written as an empty string rather than as null.
                currentRequest.ij("other:apiType", arg.ApiType ?? "");
                currentRequest.Ke();
                i++;
            }
        }

        // Fixed labels for fields, by module
        private void res_reserved()
        {
            // One LookupTable instance is registered under several modules, so they all share it.
            // Any entry added to ast before it is replaced with a new table is visible to every
            // module it was already registered under.
            LookupTable<string, string> ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("record_module", "Record Module");
            ast.M("mail_smtptype", "Mail Send Smtp Type");
            ast.M("subtotal_tax_amount_usdollar", "Subtotal Tax Amount");
            ast.M("reminder_checked", "Reminder Checked");
            ast.M("shipping_tax_amt", "Shipping Tax Amount");
            
            // AOS_Quotes, Accounts, ACLRoles, Roles and AOBH_BusinessHours all share this first
            // table with its nine aliases.
            labelAliases.M("AOS_Quotes", ast);
            labelAliases.M("Accounts", ast);
            labelAliases.M("ACLRoles", ast);
            labelAliases.M("Roles", ast);
            labelAliases.M("AOBH_BusinessHours", ast);
            // AOP_Case_Events gets its own one-entry table. The next table, though identical in
            // content, is a separate object shared by the long list of modules that follows.
            ast = new LookupTable<string, string>();
            ast.M("case_name", "Case Name");
            labelAliases.M("AOP_Case_Events", ast);
            ast = new LookupTable<string, string>();
            ast.M("case_name", "Case Name");
            labelAliases.M("AOP_Case_Updates", ast);
            labelAliases.M("Calls_Reschedule", ast);
            labelAliases.M("EAPM", ast);
            labelAliases.M("Events", ast);
            labelAliases.M("AOD_IndexEvent", ast);
            labelAliases.M("AOD_Index", ast);
            labelAliases.M("AOK_Knowledge_Base_Categories", ast);
            labelAliases.M("AOS_Line_Item_Groups", ast);
            labelAliases.M("AOS_Products_Quotes", ast);
            labelAliases.M("FP_Event_Locations", ast);
            labelAliases.M("jjwg_Address_Cache", ast);
            labelAliases.M("jjwg_Areas", ast);
            labelAliases.M("jjwg_Markers", ast);
            labelAliases.M("jjwg_Maps", ast);
            labelAliases.M("Meetings", ast);
            labelAliases.M("Notes", ast);
            labelAliases.M("OAuthKeys", ast);
            labelAliases.M("Opportunities", ast);
            labelAliases.M("OutboundEmailAccounts", ast);
            labelAliases.M("AOW_Processed", ast);
            labelAliases.M("AOS_Product_Categories", ast);
            labelAliases.M("AOS_Products", ast);
            labelAliases.M("AM_ProjectTemplates", ast);
            labelAliases.M("Project", ast);
            labelAliases.M("AOR_Charts", ast);
            labelAliases.M("AOR_Conditions", ast);
            labelAliases.M("AOR_Reports", ast);
            labelAliases.M("AOR_Fields", ast);
            labelAliases.M("ACLRoles", ast);
            labelAliases.M("AOR_Scheduled_Reports", ast);
            labelAliases.M("Schedulers", ast);
            labelAliases.M("SecurityGroups", ast);
            labelAliases.M("Spots", ast);
            labelAliases.M("ProspectLists", ast);
            labelAliases.M("Tasks", ast);
            labelAliases.M("TemplateSectionLine", ast);
            labelAliases.M("AOW_WorkFlow", ast);
            labelAliases.M("AOW_Conditions", ast);
            labelAliases.M("FP_events", ast);
            labelAliases.M("AOW_Actions", ast);
            labelAliases.M("Prospects", ast);
            // These three entries go into the table object already registered for AOP_Case_Updates
            // and the other modules since it was created. Those modules therefore also receive the
            // target_module, type and url_redirect aliases, not only Alerts.
            ast.M("target_module", "Target Module");
            ast.M("type", "Type");
            ast.M("url_redirect", "Url Redirect");
            labelAliases.M("Alerts", ast);


            // A fresh table starts here, so entries added from this point on no longer reach the
            // modules registered above.
            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("id", "Id");
            ast.M("assigned_user_id", "Assigned User Id");
            ast.M("assigned_user_name", "Assigned User Name");
            ast.M("description", "Description");
            ast.M("contents", "Contents");

            labelAliases.M("Currencies", ast);
            labelAliases.M("SavedSearch", ast);
            labelAliases.M("InboundEmail", ast);

            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("description", "Description");
            ast.M("related_module", "Related Module");
            ast.M("related_id", "Related Id");
            ast.M("link_url", "Link Url");
            ast.M("link_type", "Link Type");
            labelAliases.M("SugarFeed", ast);
            ast = new LookupTable<string, string>();
            ast.M("assigned_user_id", "Assigned User Id");
            ast.M("assigned_user_name", "Assigned User Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("full_name", "Fullname");

            ast.M("accept_status_id", "Accept StatusId");
            ast.M("created_by_name", "Created By Name");
            ast.M("created_by", "Created By");
            ast.M("accept_status_name", "Accept StatusName");
            ast.M("m_accept_status_fields", "Accept StatusM");
            ast.M("c_accept_status_fields", "Accept StatusC");

            ast.M("securitygroup_noninher_fields", "Security Group");
            labelAliases.M("Employees", ast);
            labelAliases.M("Releases", ast);
            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("assigned_user_id", "Assigned User Id");
            ast.M("assigned_user_name", "Assigned User Name");
            ast.M("fixed_in_release", "Fixed In Release Id");
            ast.M("fixed_in_release_name", "Fixed In Release Name");
            ast.M("found_in_release", "Found In Release Id");
            ast.M("release_name", "Release Name");
            ast.M("content", "Content");


            // Bugs, Cases, Campaigns and EmailTemplates share this table, including the
            // release-related aliases such as found_in_release.
            labelAliases.M("Bugs", ast);
            labelAliases.M("Cases", ast);
            labelAliases.M("Campaigns", ast);
            labelAliases.M("EmailTemplates", ast);
            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("reminder_checked", "Reminder Checked");
            ast.M("reminders", "Reminders");
            ast.M("name", "Name");
            ast.M("subject", "Subject");


            labelAliases.M("Calls", ast);
            labelAliases.M("Emails", ast);

            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("content", "Content");
            ast.M("email_and_name1", "Email");
            ast.M("full_name", "Fullname");
            ast.M("accept_status_id", "Accept StatusId");
            ast.M("accept_status_name", "Accept StatusName");
            ast.M("m_accept_status_fields", "Accept StatusM");
            ast.M("c_accept_status_fields", "Accept StatusC");
            ast.M("opportunity_role_fields", "Opportunity Role Fields");
            labelAliases.M("Contacts", ast);
            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("shipping_tax_amt", "Shipping Tax Amount");
            ast.M("subtotal_tax_amount_usdollar", "Subtotal Tax Amount");
            
            labelAliases.M("AOS_Contracts", ast);
            labelAliases.M("AOS_Invoices", ast);
            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("job_function", "Job Function");
            ast.M("date_time_end", "Date Time End");
            ast.M("date_time_start", "Date Time Start");
            ast.M("id", "Id");

            // Schedulers, like ACLRoles, Prospects, Calls_Reschedule and AOBH_BusinessHours, is
            // registered more than once in this method. The table it ends up with depends on how M
            // handles a key it already holds.
            labelAliases.M("Schedulers", ast);
            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            // DocumentRevisions maps latest_revision_id to Last Revision Id, while Documents maps
            // the same field name to Latest Revision Id, because aliases are looked up per module.
            ast.M("latest_revision_id", "Last Revision Id");
            labelAliases.M("DocumentRevisions", ast);
            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("status_id", "StatusId");
            ast.M("document_name", "Document Name");
            ast.M("name", "Name");
            ast.M("latest_revision_id", "Latest Revision Id");
            ast.M("latest_revision", "Latest Revision");
            ast.M("document_revision_id", "Document Revision Id");
            


            labelAliases.M("Documents", ast);
            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("full_name", "Fullname");
            ast.M("securitygroup_noninher_fields", "Security Group");
            ast.M("total_amount_usdollar", "Total Amount");
            ast.M("webtolead_invalid_email", "Lead Invalid Email");
            ast.M("accept_status_id", "Accept StatusId");
            ast.M("accept_status_name", "Accept StatusName");
            ast.M("m_accept_status_fields", "Accept StatusM");
            ast.M("c_accept_status_fields", "Accept StatusC");
            ast.M("event_status_id", "Event StatusId");
            labelAliases.M("Leads", ast);
            ast = new LookupTable<string, string>();
            ast.M("created_by", "Created By Id");
            ast.M("created_by_name", "Created By Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("full_name", "Full Name");
            ast.M("assigned_user_id", "Assigned User Id");
            ast.M("assigned_user_name", "Assigned User Name");
            labelAliases.M("Prospects", ast);
            ast = new LookupTable<string, string>();
            ast.M("full_name", "Full Name");
            ast.M("name", "Name");
            ast.M("modified_user_id", "Modified By Id");
            ast.M("modified_by_name", "Modified By Name");
            ast.M("accept_status_id", "Accept StatusId");
            ast.M("accept_status_name", "Accept StatusName");
            ast.M("m_accept_status_fields", "Accept StatusM");
            ast.M("c_accept_status_fields", "Accept StatusC");
            ast.M("created_by_name", "Created By Name");
            // date_entered gets the label Date Created only in Users. No other table in this
            // method names that field.
            ast.M("date_entered", "Date Created");
            ast.M("securitygroup_noninher_fields", "Security Group");
            labelAliases.M("Users", ast);
            ast = new LookupTable<string, string>();
            ast.M("call_id", "Call Id");
            labelAliases.M("Calls_Reschedule", ast);
            ast = new LookupTable<string, string>();
            ast.M("open", "Open");
            labelAliases.M("AOBH_BusinessHours", ast);


        }

        // Fields of each module that are not selectable, as a |-separated list
        private void res_display_table_aliases()
        {
            // Each list begins and ends with a pipe, so SetSupportedOperations can match a whole
            // name with Contains on "|" + name + "|". For Accounts, the field email matches
            // |email| without also matching inside |email1|. Users has no list here, because
            // SetSupportedOperations handles a module lp matches to users before looking at the
            // list.
            fieldListsByModule.M("Accounts", "|assigned_user_name|billing_address_street_2|billing_address_street_3|billing_address_street_4|campaign_name|created_by_name|email|email1|email_addresses_non_primary|email_opt_out|invalid_email|jjwg_maps_address_c|jjwg_maps_geocode_status_c|jjwg_maps_lat_c|jjwg_maps_lng_c|modified_by_name|parent_name|shipping_address_street_2|shipping_address_street_3|shipping_address_street_4|");
            fieldListsByModule.M("ACLRoles", "|created_by_name|modified_by_name|");
            fieldListsByModule.M("Alerts", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("AM_ProjectTemplates", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOBH_BusinessHours", "|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOD_Index", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOD_IndexEvent", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOP_Case_Events", "|assigned_user_name|case_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOP_Case_Updates", "|assigned_user_name|case_name|contact_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOR_Charts", "|aor_report_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOR_Conditions", "|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOR_Fields", "|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOR_Reports", "|assigned_user_name|condition_lines|created_by_name|field_lines|modified_by_name|");
            fieldListsByModule.M("AOR_Scheduled_Reports", "|aor_report_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOS_Contracts", "|assigned_user_name|contact|contract_account|created_by_name|line_items|modified_by_name|opportunity|");
            fieldListsByModule.M("AOS_Invoices", "|assigned_user_name|billing_account|billing_contact|created_by_name|line_items|modified_by_name|");
            fieldListsByModule.M("AOS_Line_Item_Groups", "|assigned_user_name|created_by_name|modified_by_name|parent_name|");
            fieldListsByModule.M("AOS_Product_Categories", "|assigned_user_name|created_by_name|modified_by_name|parent_category_name|");
            fieldListsByModule.M("AOS_Products", "|aos_product_category_name|assigned_user_name|contact|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOS_Products_Quotes", "|assigned_user_name|created_by_name|group_name|modified_by_name|parent_name|");
            fieldListsByModule.M("AOS_Quotes", "|assigned_user_name|billing_account|billing_contact|created_by_name|line_items|modified_by_name|opportunity|");
            fieldListsByModule.M("AOW_Actions", "|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOW_Conditions", "|created_by_name|modified_by_name|");
            fieldListsByModule.M("AOW_Processed", "|aow_workflow|created_by_name|modified_by_name|parent_name|");
            fieldListsByModule.M("AOW_WorkFlow", "|action_lines|assigned_user_name|condition_lines|created_by_name|modified_by_name|");
            fieldListsByModule.M("Bugs", "|assigned_user_name|created_by_name|fixed_in_release_name|modified_by_name|release_name|");
            fieldListsByModule.M("Calls", "|accept_status|assigned_user_name|contact_id|contact_name|created_by_name|email_reminder_checked|modified_by_name|parent_name|reminder_checked|reminders|reschedule_count|reschedule_history|");
            fieldListsByModule.M("Calls_Reschedule", "|assigned_user_name|call_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("CampaignLog", "|campaign_content|campaign_name|campaign_name1|campaign_objective|marketing_name|recipient_email|recipient_name||");
            fieldListsByModule.M("Campaigns", "|assigned_user_name|created_by_name|description|modified_by_name|");
            fieldListsByModule.M("Cases", "|account_name|account_name1|aop_case_updates_threaded|assigned_user_name|case_attachments_display|case_update_form|contact_created_by_name|created_by_name|internal|jjwg_maps_address_c|jjwg_maps_geocode_status_c|jjwg_maps_lat_c|jjwg_maps_lng_c|modified_by_name|suggestion_box|update_text|");
            fieldListsByModule.M("Contacts", "|accept_status_id|accept_status_name|account_id|account_name|alt_address_street_2|alt_address_street_3|assigned_user_name|c_accept_status_fields|campaign_name|created_by_name|e_accept_status_fields|e_invite_status_fields|email|email1|email2|email_addresses_non_primary|email_and_name1|email_opt_out|event_accept_status|event_invite_id|event_status_id|event_status_name|full_name|invalid_email|jjwg_maps_address_c|jjwg_maps_geocode_status_c|jjwg_maps_lat_c|jjwg_maps_lng_c|joomla_account_access|m_accept_status_fields|modified_by_name|name|opportunity_role|opportunity_role_fields|opportunity_role_id|primary_address_street_2|primary_address_street_3|report_to_name|sync_contact|");
            fieldListsByModule.M("Currencies", "|created_by_name|hide|unhide|");
            fieldListsByModule.M("DocumentRevisions", "|created_by_name|document_name|latest_revision|latest_revision_id||");
            fieldListsByModule.M("Documents", "|assigned_user_name|contract_name|contract_status|created_by_name|filename|last_rev_create_date|last_rev_created_name|last_rev_mime_type|latest_revision|latest_revision_id|latest_revision_name|linked_id|modified_by_name|name|related_doc_name|related_doc_rev_number|revision|selected_revision_filename|selected_revision_id|selected_revision_name|status|");
            fieldListsByModule.M("EAPM", "|assigned_user_name|created_by_name|modified_by_name|note|");
            fieldListsByModule.M("Emails", "|assigned_user_name|bcc_addrs_names|cc_addrs_names|created_by_name|description|description_html|from_addr_name|modified_by_name|parent_name|raw_source|reply_to_addr|to_addrs_names|");
            fieldListsByModule.M("EmailTemplates", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("FP_Event_Locations", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("FP_events", "|assigned_user_name|created_by_name|duration|fp_event_locations_fp_events_1_name|link|link_declined|modified_by_name|");
            fieldListsByModule.M("InboundEmail", "|created_by_name|modified_by_name||");
            fieldListsByModule.M("jjwg_Address_Cache", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("jjwg_Areas", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("jjwg_Maps", "|assigned_user_name|created_by_name|modified_by_name|parent_name|");
            fieldListsByModule.M("jjwg_Markers", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("Leads", "|accept_status_id|accept_status_name|alt_address_street_2|alt_address_street_3|assigned_user_name|c_accept_status_fields|campaign_name|created_by_name|e_accept_status_fields|e_invite_status_fields|email|email1|email2|email_addresses_non_primary|email_opt_out|event_accept_status|event_invite_id|event_status_id|event_status_name|full_name|invalid_email|jjwg_maps_address_c|jjwg_maps_geocode_status_c|jjwg_maps_lat_c|jjwg_maps_lng_c|m_accept_status_fields|modified_by_name|name|primary_address_street_2|primary_address_street_3|report_to_name|webtolead_email1|webtolead_email2|webtolead_email_opt_out|webtolead_invalid_email|");
            fieldListsByModule.M("Meetings", "|accept_status|assigned_user_name|contact_id|contact_name|created_by_name|direction|duration|email_reminder_checked|jjwg_maps_address_c|jjwg_maps_geocode_status_c|jjwg_maps_lat_c|jjwg_maps_lng_c|modified_by_name|parent_name|reminder_checked|reminders|");
            fieldListsByModule.M("Notes", "|acase_id|account_id|assigned_user_name|contact_email|contact_name|contact_phone|created_by_name|lead_id|modified_by_name|opportunity_id|parent_name|");
            fieldListsByModule.M("OAuthKeys", "|assigned_user_name|created_by_name|modified_by_name||");
            fieldListsByModule.M("OAuthTokens", "|assigned_user_name|consumer_name|");
            fieldListsByModule.M("Employees", "|accept_status_id|accept_status_name|c_accept_status_fields|created_by_name|email1|email_link_type|full_name|m_accept_status_fields|modified_by_name|name|reports_to_name|securitygroup_noninher_fields|securitygroup_noninherit_id|securitygroup_noninheritable|securitygroup_primary_group|UserType|");
            fieldListsByModule.M("Opportunities", "|account_name|assigned_user_name|campaign_name|created_by_name|currency_name|currency_symbol|jjwg_maps_address_c|jjwg_maps_geocode_status_c|jjwg_maps_lat_c|jjwg_maps_lng_c|modified_by_name|");
            fieldListsByModule.M("OutboundEmailAccounts", "|assigned_user_name|created_by_name|email_provider_chooser|modified_by_name|password_change|sent_test_email_btn|");
            fieldListsByModule.M("Project", "|am_projecttemplates_project_1_name|assigned_user_name|created_by_name|jjwg_maps_address_c|jjwg_maps_geocode_status_c|jjwg_maps_lat_c|jjwg_maps_lng_c|modified_by_name|total_actual_effort|total_estimated_effort|");
            fieldListsByModule.M("ProspectLists", "|assigned_user_name|created_by_name|entry_count|marketing_id|marketing_name|modified_by_name|");
            fieldListsByModule.M("Prospects", "|alt_address_street_2|alt_address_street_3|assigned_user_name|created_by_name|e_accept_status_fields|e_invite_status_fields|email|email1|email2|email_addresses_non_primary|email_opt_out|event_accept_status|event_invite_id|event_status_id|event_status_name|full_name|invalid_email|jjwg_maps_address_c|jjwg_maps_geocode_status_c|jjwg_maps_lat_c|jjwg_maps_lng_c|modified_by_name|name|primary_address_street_2|primary_address_street_3|");
            fieldListsByModule.M("Releases", "|created_by_name|modified_by_name|");
            fieldListsByModule.M("Roles", "|created_by_name|modified_by_name|");
            fieldListsByModule.M("SavedSearch", "|assigned_user_name|");
            fieldListsByModule.M("Schedulers", "|adv_interval|created_by_name|job_function|job_url|modified_by_name|");
            fieldListsByModule.M("SecurityGroups", "|assigned_user_name|created_by_name|modified_by_name|securitygroup_noninher_fields|securitygroup_noninherit_id|securitygroup_noninheritable|securitygroup_primary_group|");
            fieldListsByModule.M("Spots", "|assigned_user_name|configurationGUI|created_by_name|modified_by_name|");
            fieldListsByModule.M("SugarFeed", "|assigned_user_name|created_by_name|modified_by_name|");
            fieldListsByModule.M("Tasks", "|assigned_user_name|contact_email|contact_name|contact_phone|created_by_name|modified_by_name|parent_name|time_due|");
            fieldListsByModule.M("TemplateSectionLine", "|created_by_name|modified_by_name|");
        }


        // Maps an API field type to a column data type
        private string MapDataType(string and_so)
        {
            // The checks run in a fixed order and the first lp hit wins: float gives double,
            // currency gives decimal, int gives integer, datetime or datetimecombo gives datetime,
            // date gives date, and bool gives boolean. A flagged empty type, or anything
            // unmatched, gives string. Schema_From_Queue then treats the string, boolean, date and
            // datetime results as sized columns and the rest as numeric.
            string what_should;
            // If there is nothing listed
            bool idk = StringUtil.sk(and_so);
            if (idk)
            {
                what_should = "string";
            }
            else
            {
                if (StringUtil.lp(and_so, "float"))
                {
                    what_should = "double";
                }
                else
                {
                    if (StringUtil.lp(and_so, "currency"))
                    {
                        what_should = "decimal";
                    }
                    else
                    {
                        if (StringUtil.lp(and_so, "int"))
                        {
                            what_should = "integer";
                        }
                        else
                        {
                            // datetime is tested before date, so a type that both checks would
                            // accept maps to datetime.
                            if (StringUtil.lp(and_so, "datetime") || StringUtil.lp(and_so, "datetimecombo"))
                            {
                                what_should = "datetime";
                            }
                            else
                            {
                                if (StringUtil.lp(and_so, "date"))
                                {
                                    what_should = "date";
                                }
                                else
                                {
                                    if (StringUtil.lp(and_so, "bool"))
                                    {
                                        what_should = "boolean";
                                    }
                                    else
                                    {
                                        what_should = "string";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return what_should;
        }





        // Internal state variables for this class
        private ImportRequest currentRequest = null;
        // Use field labels as column names
        private bool useDisplayNames = true;
        // Labels already used as column names
        private StringList<string> usedLabels = new StringList<string>();
        // Columns read from the response
        private ColumnList<ColumnDefinition> columns = new ColumnList<ColumnDefinition>();
        // References of the relation id fields
        private LookupTable<string, string> references = new LookupTable<string, string>();
        // Non-selectable field lists by module
        private LookupTable<string, string> fieldListsByModule = new LookupTable<string, string>();
        // Non-selectable field list of the current module
        private string moduleFieldList = "";
        // Fixed field labels by module
        private LookupTable<string, LookupTable<string, string>> labelAliases = new LookupTable<string, LookupTable<string, string>>();
        // Current working module
        private string moduleName = "";

        #region Interface members
        /// <summary>
        /// Returns an empty string, whereas ModuleListLoader's GetText returns null.
        /// </summary>
        public string GetText()
        {
            string what = "";
            return what;
        }





        #endregion

        #endregion
    }
}
