/*
 * Holds a fixed set of XML scripts in memory and answers name lookups against them. The static
 * constructor runs once, before the class is first used, and fills a registry that maps one
 * upper-cased catalog name to a table of scripts, each keyed by an upper-case file name. Callers
 * get an instance through Default or ForName, which attach the table registered under the
 * requested name to a new object. Lookup, Contains and GetNames then read only that table. Every
 * stored key is upper-case, and every incoming name is upper-cased before it is checked, so
 * callers may pass names in any letter case.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;

namespace App.Data
{
    /// <summary>
    /// Built-in table (.RSD) and procedure (.MIROREL) scripts, keyed by upper-case file name and
    /// grouped by catalog name. Each instance reads one catalog's script table, and all instances
    /// share the static registry.
    /// </summary>
    internal class MetadataCatalog
    {
        /// <summary>
        /// Registry of every script table, keyed by a catalog name passed through ToUpper. In the
        /// shown code it is created and filled only in the static constructor, and ForName and
        /// IsRegistered only read it, so its contents stay fixed once the class is initialised.
        /// </summary>
        private static LookupTable<string, LookupTable<string, string>> catalogs;
        /// <summary>
        /// Script table this instance answers from. Each instance starts with its own new table.
        /// ForName replaces it only when the requested catalog name is registered, so an instance
        /// built for an unknown name keeps this starting table.
        /// </summary>
        private LookupTable<string, string> scripts = new LookupTable<string, string>();
        /// <summary>
        /// Private so that instances come only from ForName or Default. Those are the only paths
        /// that set scripts to a registered table.
        /// </summary>
        private MetadataCatalog()
        {
        }
        /// <summary>
        /// Runs once per application domain, before the first static member is used or the first
        /// instance is created. After it finishes, catalogs holds exactly one catalog entry, and
        /// that entry's table holds every script below, so ForName and IsRegistered never see a
        /// partly built registry.
        /// </summary>
        static MetadataCatalog()
        {
            // Must be assigned before any read of catalogs. ForName and IsRegistered call
            // ContainsKey on this field without a null check.
            catalogs = new LookupTable<string, LookupTable<string, string>>();
            // One table collects all of the scripts below; it is the table that Default reaches
            // through ForName.
            LookupTable<string, string> scriptTable = new LookupTable<string, string>();
            // The catalog name is upper-cased with ToUpper, the same call that IsRegistered and
            // ForName make on their argument. This keeps a lookup made with the same literal, as
            // Default does, matched to this key.
            catalogs.sK("ServiceNow".ToUpper(), scriptTable);
            // Only the Items table script is assembled from several pieces. Every other script
            // fits in a single literal.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // The three appended pieces are split at arbitrary points: this one ends inside the
            // whitespace of the URL attribute, and the second ends partway through the
            // internalName value of the Order attribute. Only the joined string is well-formed
            // XML, so an edit to one piece must keep the split text intact and keep all three
            // appends in order.
            builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Items\" description=\"Lists all catalog items.\" >    <!-- Column definitions -->    <attr name=\"ID\"                              xs:type=\"string\"      key=\"true\"    other:internalName=\"sys_id\"                       other:isResourceId=\"true\"          desc=\"Unique identifier of the item.\"/>    <attr name=\"Name\"                            xs:type=\"string\"                    other:internalName=\"name\"                                                            desc=\"Name of the item.\"/>    <attr name=\"ShortDescription\"                xs:type=\"string\"                    other:internalName=\"short_description\"                                               desc=\"Brief description of the item.\"/>    <attr name=\"Price\"                           xs:type=\"decimal\"                   other:internalName=\"price\"                        other:internaldatatype=\"currency\"  desc=\"Price of item expressed in the currency defined by PriceCurrency\"/>    <attr name=\"PriceCurrency\"                   xs:type=\"string\"                    other:internalName=\"price_currency\"                                                  desc=\"Country currency code for which the item price is expressed.\"/>    <attr name=\"Type\"                            xs:type=\"string\"                    other:internalName=\"type\"                                                            desc=\"Type of the item.\"/>    <attr name=\"Description\"                     xs:type=\"string\"                    other:internalName=\"description\"                                                     desc=\"Detailed description of the item.\"/>    <attr name=\"Icon\"                            xs:type=\"string\"                    other:internalName=\"icon\"                                                            desc=\"Source of the small icon displayed beside the item name.\"/>    <attr name=\"URL\"     ");
            // Middle piece of the Items script. It carries on the attribute list from the URL
            // column and stops inside the quoted internalName of the Order column, which the next
            // append closes.
            builder.Append("                        xs:type=\"string\"                    other:internalName=\"url\"                                                             desc=\"The URL of this item.\"/>    <attr name=\"Picture\"                         xs:type=\"string\"                    other:internalName=\"picture\"                                                         desc=\"Path to the image to display for the item.\"/>    <attr name=\"KBArticle\"                       xs:type=\"string\"                    other:internalName=\"kb_article\"                                                      desc=\"Knowledge based article associated with the item.\"/>    <attr name=\"MandatoryAttachment\"             xs:type=\"boolean\"                   other:internalName=\"mandatory_attachment\"                                            desc=\"The number of the comment local to the bug. The Description is 0, comments start with 1.\"/>    <attr name=\"RequestMethod\"                   xs:type=\"string\"                    other:internalName=\"request_method\"                                                  desc=\"The login name of the comment's author.\"/>    <attr name=\"VisibleStandalone\"               xs:type=\"boolean\"                   other:internalName=\"visible_standalone\"                                              desc=\"A flag indicating whether this item is visible as standalone or not.\"/>    <attr name=\"LocalCurrency\"                   xs:type=\"string\"                    other:internalName=\"local_currency\"                                                  desc=\"Country currency code for the local currency.\"/>    <attr name=\"SystemClassName\"                 xs:type=\"string\"                    other:internalName=\"sys_class_name\"                                                  desc=\"Table to which the record belongs, such as sc_cat_item_producer.\"/>    <attr name=\"Order\"                           xs:type=\"int\"                       other:internalName=\"order");
            // Final piece. It closes the Order attribute, adds the price, currency and aggregate
            // columns, ends the info block, and defines one GET method that calls the select
            // operation and pushes its output item.
            builder.Append("\"                                                           desc=\"Pre-defined order to which the item belongs.\"/>    <attr name=\"RecurringPrice\"                  xs:type=\"decimal\"                   other:internalName=\"recurring_price\"             other:internaldatatype=\"currency\"   desc=\"Amount of the recurring fee associated with the item.\"/>    <attr name=\"RecurringPriceCurrency\"          xs:type=\"string\"                    other:internalName=\"recurring_price_currency\"                                        desc=\"Country currency code for which the recurring fees are expressed.\"/>    <attr name=\"LocalizedPrice\"                  xs:type=\"decimal\"                   other:internalName=\"localized_price\"             other:internaldatatype=\"currency\"   desc=\"Price of the item expressed in the currency defined by LocalCurrency.\"/>    <attr name=\"LocalizedRecurringPrice\"         xs:type=\"decimal\"                   other:internalName=\"localized_recurring_price\"   other:internaldatatype=\"currency\"   desc=\"Price of the recurring fee expressed in the currency defined by local_currency.\"/>    <attr name=\"Category\"                        xs:type=\"string\"                    other:aggregate=\"/json/result/category\"                                              desc=\"Array of categories that contain this item.\"/>    <attr name=\"Catalogs\"                        xs:type=\"string\"                    other:aggregate=\"/json/result/catalogs\"                                              desc=\"Array of the catalogs that contain this item.\"/>  </mirorel:info>  <!-- Operation definitions -->  <mirorel:script method=\"GET\">    <mirorel:call op=\"servicenowadoSelect\" out=\"toout\">      <mirorel:push item=\"toout\"/>    </mirorel:call>  </mirorel:script></mirorel:script>");
            // Stored under "ITEMS.RSD". A caller asking for "Items.rsd" reaches this entry,
            // because Lookup turns "Items.rsd" into "ITEMS.RSD" before it checks the table.
            scriptTable.sK("ITEMS.RSD", builder.ToString());
            // System table with no columns; its script only calls the connection-test operation
            // and pushes the result.
            scriptTable.sK("SYS_CONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Connect\" description=\"This is a system table that allows you to test a connection.\">  </mirorel:info>    <mirorel:call op=\"servicenowadoTestConnection\">    <mirorel:push />  </mirorel:call></mirorel:script>");
            // Generic table script. A required Table input names the target, and each HTTP-style
            // method (GET, POST, MERGE, GETDELETED, DELETE) forwards the whole input to its own
            // operation. A "*" input accepts any further input names.
            scriptTable.sK("SYS_DATA.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Data\" description=\"This is a system table that provides data from the specified Service-Now List. Normally you do not use this table directly. It is used when you access data from custom lists.\">    <input name=\"*\"                desc=\"Input varies depending on the table.\" />    <input name=\"Table\"            desc=\"The name of the table.\" required=\"true\" />    <input name=\"SQL\"              desc=\"Specifies the SQL query to execute against the Service-Now servers. If this pseudo column is set from the WHERE clause it will take precedence over the original query.\" />    <input name=\"ExternalIdColumn\" desc=\"Specifies the external Id column to use if performing an Insert. If this value is specified, an upsert will be used when the insert command is called.\" />  </mirorel:info>    <mirorel:script method=\"GET\">    <mirorel:push op=\"servicenowadoSelect\" input=\"_input\"/>  </mirorel:script>  <mirorel:script method=\"POST\">    <mirorel:push op=\"servicenowadoInsert\" input=\"_input\"/>  </mirorel:script>  <mirorel:script method=\"MERGE\">    <mirorel:push op=\"servicenowadoUpdate\" input=\"_input\"/>  </mirorel:script>    <mirorel:script method=\"GETDELETED\">    <mirorel:push op=\"servicenowadoGetDeleted\" input=\"_input\"/>  </mirorel:script>  <mirorel:script method=\"DELETE\">    <mirorel:push op=\"servicenowadoDelete\" input=\"_input\"/>  </mirorel:script>  </mirorel:script>");
            // Lists indexes through a core operation instead of a connector operation. The
            // TableName input picks the table.
            scriptTable.sK("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />    <attr name=\"TableName\"                    desc=\"The name of the table.\" />    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />    <attr name=\"Type\"                         desc=\"The type of the column.\" />    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />  </mirorel:info>  <mirorel:push op=\"coreListIndexes\" /></mirorel:script>");
            // Describes the columns of the table named by the TableName input. IsDBGenerated is
            // typed string, while the other flag columns are boolean.
            scriptTable.sK("SYS_TABLECOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_TableColumns\" description=\"This is a system table that lists the metadata of the table columns.\">    <attr name=\"ColumnName\"     desc=\"The name of the column.\" />    <attr name=\"IsKey\"          desc=\"Whether or not the column is a key.\"     xs:type=\"boolean\" />    <attr name=\"SystemDataType\" desc=\"The data type of the column.\" />    <attr name=\"IsReadOnly\"     desc=\"Whether or not the column is read-only.\" xs:type=\"boolean\" />    <attr name=\"IsNullable\"     desc=\"Whether or not the column is nullable.\"  xs:type=\"boolean\" />    <attr name=\"IsDBGenerated\"  desc=\"Whether or not the column will have a default value in Service-Now.\" xs:type=\"string\" />    <attr name=\"Description\"    desc=\"The description of the column.\" />    <input name=\"TableName\"     desc=\"The name of the table to describe.\" />  </mirorel:info>    <mirorel:call op=\"servicenowadoListColumns\">    <mirorel:push/>   </mirorel:call></mirorel:script>");
            // Lists tables through the connector's list operation. It declares five columns and no
            // inputs.
            scriptTable.sK("SYS_TABLES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Tables\" description=\"This is a system table that provides a list of tables.\">\t<attr name=\"Id\"          desc=\"The Id of the column.\" />    <attr name=\"SchemaName\"  desc=\"The name of the Schema.\" />    <attr name=\"CatalogName\" desc=\"The name of the Catalogue.\" />    <attr name=\"TableType#\"        desc=\"Type of columns\" />    <attr name=\"TableName\"   desc=\"The name of the table.\" />  </mirorel:info>    <mirorel:call op=\"servicenowadoListTables\" >    <mirorel:push />  </mirorel:call></mirorel:script>");
            // Each procedure below sets operationName before it calls the shared execute
            // operation; that attribute is what tells one procedure apart from another at that
            // call. This one also sets constraintType to insert and requires the ID and Quantity
            // inputs.
            scriptTable.sK("ADDTOCART.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"AddToCart\"  description=\"Adds the specified item to the cart of the current user.\">    <input name=\"ID\"            description=\"Unique ID of the item to add to the current cart.\" required=\"true\" />    <input name=\"Quantity\"      description=\"Number of the item to add to the cart. Cannot be a negative number.\" required=\"true\" />    <output name=\"Success\"      description=\"Whether or not the stored procedure was successful.\"/>  </mirorel:info>  <mirorel:set attr=\"operationName\"     value=\"AddToCart\" />  <mirorel:set attr=\"constraintType\"    value=\"insert\"/>  <mirorel:call op=\"servicenowadoExecuteOperation\" out=\"out\">    <mirorel:push item=\"out\"/>  </mirorel:call></mirorel:script>");
            // Besides operationName, this script puts the select, update, insert and delete
            // operation names into _input under getop, mergeop, postop and deleteop for the
            // execute call. Its FileName and FileStream inputs are alternatives, and FileStream is
            // marked as a stream output.
            scriptTable.sK("CREATESCHEMA.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">   <mirorel:info title=\"CreateSchema\" desc=\"Creates a schema file for the specified table or view. It you specify 'Location' connection property, the schema file will be created in the directory it addresses.\">     <input   name=\"TableName\"    desc=\"The name of the table or view.\"                                                                                              required=\"True\"   />     <input   name=\"FileName\"     desc=\"The full name of the schema to generate. Ex: 'CartItems.rsd'.\"                                                                                 />     <input   name=\"FileStream\"   desc=\"An instance of an output stream where file data is written to. Only used if FileName is not set.\"      streamoutput=\"true\"                     />     <output  name=\"Result\"       desc=\"Returns Success or Failure.\"                                                                                                                   />     <output  name=\"FileData\"     desc=\"If the FileName input is empty.\"                                                                                                               />   </mirorel:info>   <mirorel:set attr=\"operationName\" value=\"CreateSchema\" />   <mirorel:set attr=\"_input.getop\" value=\"servicenowadoSelect\" />   <mirorel:set attr=\"_input.mergeop\" value=\"servicenowadoUpdate\" />   <mirorel:set attr=\"_input.postop\" value=\"servicenowadoInsert\" />   <mirorel:set attr=\"_input.deleteop\" value=\"servicenowadoDelete\" />   <mirorel:call op=\"servicenowadoExecuteOperation\">     <mirorel:push />   </mirorel:call> </mirorel:script>");
            // SysId is required. The file data goes to LocalPath if one is given, otherwise to the
            // FileStream output stream. As the FileData output description says, when both are
            // empty the data comes back Base64-encoded.
            scriptTable.sK("DOWNLOADATTACHMENT.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">   <mirorel:info title=\"DownloadAttachment\" description=\"Download a file attachment from a specific record.\">     <input   name=\"SysId\"        description=\"Sys_id of the attachment file.\"                                                                                               required=\"true\"   />     <input   name=\"LocalPath\"    description=\"The local file path for the location where the file will be saved on disk.\"                                                                     />     <input   name=\"FileStream\"   description=\"An instance of an output stream where file data is written to. Only used if LocalPath is not set.\"      streamoutput=\"true\"                     />     <output  name=\"Success\"      description=\"Whether or not the stored procedure was successful.\"                                                                                            />     <output  name=\"FileData\"     description=\"File data that will be outputted encoded in BASE64 if the LocalPath and FileStream inputs are empty.\"                                           />   </mirorel:info>   <mirorel:set attr=\"operationName\" value=\"DownloadAttachment\" />   <mirorel:call op=\"servicenowadoExecuteOperation\" out=\"out\">     <mirorel:push item=\"out\" />   </mirorel:call> </mirorel:script>");
            // Takes a verifier and callback details and returns the access token, the refresh
            // token and the token lifetime. State defaults to "state" and Authmode is limited to
            // APP or WEB, defaulting to APP.
            scriptTable.sK("GETOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">    <mirorel:info title=\"GetOAuthAccessToken\" description=\"Gets the OAuth access token from ServiceNow. \">    <input name=\"CallbackUrl\"        description=\"The URL the user will be redirected to after authorizing your application.\" />    <input name=\"State\"              description=\"An arbitrary string of your choosing that is returned to your app; a successful roundtrip of this string helps ensure that your app initiated the request.\" default=\"state\" />    <input name=\"Authmode\"           description=\"The type of authentication mode to use. Select App for getting authentication tokens via a desktop app. Select Web for getting authentication tokens via a Web app.\" values=\"APP,WEB\" default=\"APP\"/>\t    <input name=\"Verifier\"           description=\"The verifier token returned by ServiceNow after using the URL obtained with GetOAuthAuthorizationUrl.\"/>    <output name=\"OAuthAccessToken\"               desc=\"The OAuth token.\"/>    <output name=\"OAuthRefreshToken\"              desc=\"The OAuth refresh token.\"/>    <output name=\"ExpiresIn\"                      desc=\"The remaining lifetime for the access token in seconds.\"/>  </mirorel:info>    <mirorel:set attr=\"operationName\"           value=\"GetOAuthAccessToken\" />    <mirorel:call op=\"servicenowadoExecuteOperation\" out=\"out\">    <mirorel:push item=\"out\"/>  </mirorel:call>  </mirorel:script>");
            // CallbackUrl is required; State defaults to "state". The only output is the URL for
            // the browser step, and the verifier from that step is what GetOAuthAccessToken takes
            // as input.
            scriptTable.sK("GETOAUTHAUTHORIZATIONURL.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">\t  <mirorel:info title=\"GetOAuthAuthorizationURL\" description=\"Gets the Service Now authorization URL. Access the URL returned in the output in a Web browser. This requests the access token that can be used as part of the connection string to Service Now.\">\t\t    <input name=\"CallbackUrl\"        desc=\"The URL that Service Now will return to after the user has authorized your app.\" required=\"true\"/>    <input name=\"State\"              desc=\"An arbitrary string of your choosing that is returned to your app; a successful roundtrip of this string helps ensure that your app initiated the request.\" default=\"state\" />        <output name=\"URL\"               desc=\"The URL to be entered into a Web browser to obtain the verifier token and authorize the data provider with.\"/>  </mirorel:info>\t  <mirorel:set attr=\"operationName\"           value=\"GetOAuthAuthorizationURL\" />\t    <mirorel:call op=\"servicenowadoExecuteOperation\" out=\"out\">    <mirorel:push item=\"out\"/>  </mirorel:call>  </mirorel:script>");
            // Takes a required refresh token and returns a new access token, a refresh token and
            // the token lifetime. It names its output item "toout", as the Items GET script does,
            // where the other procedures use "out".
            scriptTable.sK("REFRESHOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"RefreshOAuthAccessToken\" description=\"Refreshes the OAuth access token used for authentication with various ServiceNow services.\">    <input name=\"OAuthRefreshToken\"  desc=\"The refresh token returned with the previous access token.\" required=\"true\" />    <output name=\"OAuthAccessToken\"  desc='The authentication token returned from ServiceNow. This can be used in subsequent calls to other operations for this particular service.'/>    <output name=\"OAuthRefreshToken\" desc='A token that may be used to obtain a new access token.'/>    <output name=\"ExpiresIn\"         desc='The remaining lifetime on the access token.'/>  </mirorel:info>  <mirorel:set attr=\"operationName\"           value=\"RefreshOAuthAccessToken\" />    <mirorel:call op=\"servicenowadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\" />  </mirorel:call>\t</mirorel:script>");
            // Takes no inputs; like AddToCart it sets constraintType to insert before the execute
            // call, and its only output is Success.
            scriptTable.sK("SUBMITORDER.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SubmitOrder\"  description=\"Checks out the user cart, based on the current check-out type (one-step or two-step).\">    <output name=\"Success\"      description=\"Whether or not the stored procedure was successful.\"/>  </mirorel:info>  <mirorel:set attr=\"operationName\"     value=\"SubmitOrder\" />  <mirorel:set attr=\"constraintType\"    value=\"insert\"/>  <mirorel:call op=\"servicenowadoExecuteOperation\" out=\"out\">    <mirorel:push item=\"out\"/>  </mirorel:call></mirorel:script>");
            // TableName and TableSysId are required. The attachment bytes come from LocalPath or
            // from the Content input stream, and FileName may be left out only when LocalPath is
            // given. The outputs describe the stored attachment record.
            scriptTable.sK("UPLOADATTACHMENT.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">   <mirorel:info title=\"UploadAttachment\" description=\"Upload a file as an attachment to a specified record.\">     <input   name=\"TableName\"           description=\"Name of the table to attach the file to.\"                                                                  required=\"true\"                        />     <input   name=\"TableSysId\"          description=\"Sys_id of the record in the table specified by TableName that you want to attach the file to.\"             required=\"true\"                        />     <input   name=\"FileName\"            description=\"Name to give the attachment including extension. FileName is optional only if LocalPath is specified.\"                                            />     <input   name=\"LocalPath\"           description=\"The local attachment path.\"                                                                                                                       />     <input   name=\"Content\"             description=\"Alternative to LocalPath. The InputStream to read the attachment bytes from.\"                                                streaminput=\"true\"   />     <output  name=\"SysId\"               description=\"Sys_id of the attachment file.\"                                                                                                                   />     <output  name=\"FileName\"            description=\"File name of the attachment.\"                                                                                                                     />     <output  name=\"TableSysId\"          description=\"Sys_id of the table associated with the attachment.\"                                                                                              />     <output  name=\"TableName\"           description=\"Name of the table to which the attachment is associated.\"                                                                                         />     <output  name=\"DownloadLink\"        description=\"Download URL of the attachment on the ServiceNow instance.\"                                                                                       />     <output  name=\"ContentType\"         description=\"Content-type of the associated attachment file, such as image or jpeg or application/x-shockwave-flash.\"                                          />     <output  name=\"SizeBytes\"           description=\"Size of the attachment in bytes.\"                                                                                                                 />     <output  name=\"ChunkSizeBytes\"      description=\"The chunk size in bytes.\"                                                                                                                         />     <output  name=\"Compressed\"          description=\"Flag that indicates whether the attachment file has been compressed.\"                                                                             />     <output  name=\"SizeCompressed\"      description=\"Size of the compressed attachment file in bytes. If the file is not compressed, empty.\"                                                           />     <output  name=\"SysTags\"             description=\"Any system tags associated with the attachment file.\"                                                                                             />     <output  name=\"ImageHeight\"         description=\"If an image file, the height of the image.\"                                                                                                       />     <output  name=\"ImageWidth\"          description=\"If an image file, the width of the image.\"                                                                                                        />     <output  name=\"AverageImageColor\"   description=\"If the attachment is an image, the sum of all colors.\"                                                                                            />     <output  name=\"SysModCount\"         description=\"Number of times the attachment file has been modified (uploaded to the instance).\"                                                                />     <output  name=\"Hash\"                description=\"The attachment's hash.\"                                                                                                                           />     <output  name=\"State\"               description=\"The attachment's current state.\"                                                                                                                  />     <output  name=\"SysUpdatedBy\"        description=\"Entity that last updated the attachment file.\"                                                                                                    />     <output  name=\"SysUpdatedOn\"        description=\"Date and time that the attachment file was last updated.\"                                                                                         />     <output  name=\"SysCreatedBy\"        description=\"Entity that originally created the attachment file.\"                                                                                              />     <output  name=\"SysCreatedOn\"        description=\"Date and time that the attachment file was initially saved to the instance.\"                                                                      />   </mirorel:info>   <mirorel:set attr=\"operationName\" value=\"UploadAttachment\" />   <mirorel:call op=\"servicenowadoExecuteOperation\" out=\"out\">     <mirorel:push item=\"out\" />   </mirorel:call> </mirorel:script>");
            // This entry and the next two are marked other:ishidden. They push core operations
            // directly, with no execute-operation call and no operationName. This one and
            // SYS_INSTALLTRIALLICENSE push the same license-install operation with different
            // required inputs.
            scriptTable.sK("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
            // CacheType is limited to All, Tables, Views, TableColumns, Procedures or
            // ProcedureParameters; Name optionally narrows the clear to one table or procedure.
            scriptTable.sK("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />    <input name=\"Name\" desc=\"The table or procedure name.\"/>  </mirorel:info>  <mirorel:push op=\"coreClearMetadataCache\"/></mirorel:script>");
            // Pushes the same core operation as SYS_ACTIVATELICENSE, but requires Name, Email and
            // FileLocation in place of a product key.
            scriptTable.sK("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
            // Marked other:isinternal rather than hidden. It has no script body; it only declares
            // the NextPageToken column, tagged as an api_call extension with a column size of 255.
            scriptTable.sK("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </mirorel:info></mirorel:script>");
        }

        /// <summary>
        /// Returns the script text stored under name in this instance's table, or null when the
        /// name is null, empty or not present. Contains builds on this null result, so returning an
        /// empty string for a missing entry would make Contains report true.
        /// </summary>
        public string Lookup(string name)
        {
            // Starts as null so that every path that finds no entry falls through to the single
            // return.
            string result = null;
            // Guards against a null name, which ToUpperInvariant would reject with a
            // NullReferenceException. An empty name is skipped as well, since no stored key is
            // empty.
            if (!string.IsNullOrEmpty(name))
            {
                // Upper-casing uses the invariant culture here, while ForName and IsRegistered use
                // ToUpper with the current culture. Script keys are literal upper-case ASCII, so
                // for example "sys_tables.rsd" becomes "SYS_TABLES.RSD" whatever the current
                // culture is.
                string key = name.ToUpperInvariant();
                // Checked before h is called, so h is reached only for a key the table reports it
                // contains.
                if (scripts.ContainsKey((object)key))
                {
                    // The return value of h for the upper-cased key becomes the result.
                    result = scripts.h(key);
                }
            }

            // Null here covers both a name that was skipped and a key that was not found; callers
            // cannot tell these cases apart.
            return result;
        }

        /// <summary>
        /// True exactly when Lookup returns non-null, so the same rules hold: a null or empty name
        /// gives false, and letter case is ignored in the same way.
        /// </summary>
        public bool Contains(string name)
        {
            // Calls Lookup instead of checking the key directly, so that Contains and Lookup
            // cannot disagree about a name.
            return Lookup(name) != null;
        }

        /// <summary>
        /// Collects the keys of this instance's table into a new array, in the order the enumerator
        /// yields them. The names come back in the stored upper-case form, for example "ITEMS.RSD",
        /// and not in the case a caller used.
        /// </summary>
        public string[] GetNames()
        {
            // The enumerator comes from the table's x member and is read once, front to back.
            KeyEnumerator keys = scripts.x();
            // The array length comes from J, and every slot is filled by the loop below. An
            // instance built by ForName for an unregistered name reads its own starting table
            // instead.
            string[] names = new string[scripts.J()];
            // Write position in names, advanced once for each key read.
            int index = 0;
            // The loop continues while uZ returns true and stops at the first false.
            while (keys.uZ())
            {
                // The value from uI is cast to string, so a non-string value here would throw
                // InvalidCastException.
                names[index++] = (string)keys.uI();
            }

            // The caller receives a new array on each call and can change it without touching the
            // registry.
            return names;
        }

        /// <summary>
        /// Shortcut for the one catalog the static constructor registers; every call creates a new
        /// instance.
        /// </summary>
        public static MetadataCatalog Default()
        {
            // The literal matches the one the static constructor upper-cases and registers, so
            // this call finds the registered script table.
            return ForName("ServiceNow");
        }

        /// <summary>
        /// Reports whether a catalog name has a table in the registry, ignoring letter case. The
        /// name must not be null, because ToUpper is called on it directly.
        /// </summary>
        public static bool IsRegistered(string name)
        {
            // Upper-cased with ToUpper, the same call that created the registry key, so a name
            // that ForName would match is also reported as registered here.
            string key = name.ToUpper();
            // Reads the registry only; no instance is created.
            return catalogs.ContainsKey((object)key);
        }

        /// <summary>
        /// Always returns a new instance and never returns null. An unregistered name gives an
        /// instance whose Lookup returns null for every name, so callers that need to tell the two
        /// cases apart should call IsRegistered first.
        /// </summary>
        public static MetadataCatalog ForName(string name)
        {
            // A null name throws NullReferenceException here, before any instance is created.
            string key = name.ToUpper();
            // Created before the registry check so that both outcomes return an instance.
            MetadataCatalog catalog = new MetadataCatalog();
            // On a miss this step is skipped, and catalog keeps the starting table from its field
            // initializer.
            if (catalogs.ContainsKey((object)key))
            {
                // The table stored for the key becomes this instance's script table, which Lookup,
                // Contains and GetNames then read.
                catalog.scripts = catalogs.h(key);
            }

            // Every instance with the same registered name is given the table stored under that
            // one key.
            return catalog;
        }
    }
}
