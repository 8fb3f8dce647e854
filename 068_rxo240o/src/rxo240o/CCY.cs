/*
 * Stores a fixed set of script texts for the "EXCEL" provider, keyed by upper-case script file
 * name, and hands them out through CCY instances. The static constructor fills two provider-keyed
 * tables once, before any static member or instance is used: a list of string arrays and a table
 * mapping names to scripts. I (or G(), which passes "EXCEL") builds a fresh instance and, when the
 * provider name has scripts registered, gives it that provider's table and list; otherwise the
 * instance keeps its own unfilled objects. Callers then fetch a script with y(name), test for one
 * with E(name), gather the table's entries into an array with E(), or read the list with y().
 * G(name) only reports whether a provider name has scripts.
 */
using System;
using System.Collections.Generic;

namespace rxo240o
{
    /// <summary>
    /// Instances come only from I (or G(), which calls it), because the constructor is private.
    /// Each instance carries one provider's script table and list.
    /// </summary>
    internal class CCY
    {

        /// <summary>
        /// Provider name in upper case maps to a table of script names and their script text. The
        /// static constructor registers only "EXCEL".
        /// </summary>
        private static Jfg<String, Jfg<String, String>> scriptsByProvider = new Jfg<String, Jfg<String, String>>();
        /// <summary>
        /// Provider name in upper case maps to that provider's list of string arrays. For "EXCEL"
        /// the list is registered in InitializeLists, and nothing in this class adds entries to it.
        /// </summary>
        private static Jfg<String, List<String[]>> listsByProvider = new Jfg<String, List<String[]>>();

        private Jfg<String, String> scripts = new Jfg<String, String>();
        private List<String[]> lists = new MJO<String[]>();

        private CCY() { }

        /// <summary>
        /// Returns the script stored under the upper-cased name, or null when the name is null,
        /// empty or not registered. Keys include their extension, so "sys_tables.rsd" finds the
        /// SYS_TABLES.RSD entry, while "sys_tables" returns null.
        /// </summary>
        public String y(String tableName) {
            String result = null;
            // Null or empty input returns null before ToUpperInvariant is called, which would
            // otherwise throw on null.
            if (!String.IsNullOrEmpty(tableName)) {
                // Invariant casing makes the lookup independent of the current culture. The static
                // keys are already upper case to match.
                String type = tableName.ToUpperInvariant();
                // The ContainsKey check makes a miss come back as null instead of depending on how
                // scripts.y behaves for an absent key.
                if (scripts.ContainsKey(type)) {
                    result = scripts.y(type);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the list held by this instance itself, not a copy made here. For "EXCEL" it is
        /// the list registered in InitializeLists; for an unknown provider it is the instance's own
        /// list.
        /// </summary>
        public List<String[]> y() {
            return lists;
        }

        /// <summary>
        /// True exactly when y(tableName) finds a script, so it inherits the same rules: null or
        /// empty gives false, and matching ignores case.
        /// </summary>
        public bool E(String tableName) {
            bool b = y(tableName) != null;
            return b;
        }

        /// <summary>
        /// Builds an array sized by scripts.w() and fills it in order with each item the JZh from
        /// scripts.p() yields, cast to String.
        /// </summary>
        public String[] E()
        {
            JZh i = scripts.p();
            String[] list = new String[scripts.w()];
            int k = 0;
            // k advances once per item yielded, so the array is filled from index 0 in the order
            // the JZh produces items.
            while (i.WD())
            {
                list[k++] = (String)i.We();
            }
            return list;
        }

        static CCY()
        {
            // The list for "EXCEL" is registered before the script table. Each table is keyed by
            // provider independently, so the two registrations do not depend on each other.
            InitializeLists();
            //Retrieve hashtable with schema and info obtained
            Jfg<String, String> tableInfo = new Jfg<String, String>();
            // "EXCEL".ToUpper() is already upper case, so the key is "EXCEL". The script entries
            // are then added to this tableInfo by the calls that follow.
            scriptsByProvider.y("EXCEL".ToUpper(), tableInfo);

            // The names ending in .RSD are table scripts and those ending in .MIROREL are procedure
            // scripts. Every key is written in upper case because y() upper-cases the name it is
            // given before the lookup.
            tableInfo.y("SYS_CONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"Sys_Connect\" description=\"This is a system table that allows you to test a connection.\"><input name=\"ExcelFile\" desc=\"The name of the Excel file to connect.\" /></mirorel:info><mirorel:call op=\"exceladoTestConnection\" out=\"toout\" /></mirorel:script>");
            // This script chooses a push by request method. GET pushes exceladoSelect. MERGE, Post
            // and DELETE set _input.operation to UpdateRow, AppendRow or DeleteRow before pushing
            // exceladoExecuteOperation, and DELETE also sets _input.count to 1.
            tableInfo.y("SYS_DATA.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"sys_data\" description=\"This is a system table which provides data from the specified Excel spreadsheet. Normally you do not use this table directly. It is used when you access data from custom lists.\"><attr name=\"RowId\" desc=\"Name of the item being passed in.\" key=\"true\" /><input name=\"*\" desc=\"Input varies depending on the table.\" /><input name=\"Table\" desc=\"The name of the table.\" required=\"true\" /></mirorel:info><mirorel:check attr=\"_input.RowId\"><mirorel:set attr=\"_input.RowId\" value=\"[_input.RowId]\" /></mirorel:check><mirorel:script method=\"GET\"><mirorel:push op=\"exceladoSelect\" input=\"_input\" ignoreprefix=\"excel\" /></mirorel:script><mirorel:script method=\"MERGE\"><mirorel:set attr=\"_input.operation\" value=\"UpdateRow\" /><mirorel:push op=\"exceladoExecuteOperation\" input=\"_input\" output=\"outi\" /></mirorel:script><mirorel:script method=\"Post\"><mirorel:set attr=\"_input.operation\" value=\"AppendRow\" /><mirorel:push op=\"exceladoExecuteOperation\" input=\"_input\" output=\"outi\" /></mirorel:script><mirorel:script method=\"DELETE\"><mirorel:set attr=\"_input.operation\" value=\"DeleteRow\" /><mirorel:set attr=\"_input.count\" value=\"1\" /><mirorel:push op=\"exceladoExecuteOperation\" input=\"_input\" output=\"outi\" /></mirorel:script></mirorel:script>");
            tableInfo.y("SYS_DISCONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"sys_disconnect\" description=\"This is a system table that allows you to disconnect a connection.\"></mirorel:info><mirorel:call op=\"exceladoCloseConnection\" /></mirorel:script>");
            // The TableName input chooses the table whose indexes coreListIndexes reports.
            tableInfo.y("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\"><attr name=\"IndexName\" desc=\"The name of the index.\" /><attr name=\"ColumnName\" desc=\"The name of the column.\" /><attr name=\"CatalogName\" desc=\"The name of the catalog.\" /><attr name=\"SchemaName\" desc=\"The name of the schema.\" /><attr name=\"TableName\" desc=\"The name of the table.\" /><attr name=\"IsUnique\" xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\" /><attr name=\"IsPrimary\" xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\" /><attr name=\"Type\" desc=\"The type of the column.\" /><attr name=\"SortOrder\" desc=\"The order used in the collation of the index.\" /><input name=\"TableName\" desc=\"The name of the table to list indexes for.\" /></mirorel:info><mirorel:push op=\"coreListIndexes\" /></mirorel:script>");
            tableInfo.y("SYS_SCHEMAS.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"sys_schemas\" desc=\"Lists the datasets for the specified project.\">                                       />     <attr name=\"SchemaName\" desc=\"The name of the schema.\" /></api:info><api:push op=\"exceladoListSchemas\" /></api:script>");
            // exceladoListColumns is called with out="column", and each column it returns is
            // pushed as one row.
            tableInfo.y("SYS_TABLECOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"sys_tablecolumns\" description=\"This scripts lists the table columns.\"><attr name=\"ColumnName\" desc=\"The name of the column.\" /><attr name=\"IsKey\" desc=\"Whether or not the column is a key.\" xs:type=\"boolean\" /><attr name=\"SystemDataType\" desc=\"The datatype of the column.\" /><attr name=\"IsReadOnly\" desc=\"Whether or not the column is read-only.\" xs:type=\"boolean\" /><attr name=\"Description\" desc=\"The description of the column.\" /><attr name=\"SchemaName\" desc=\"The name of the schema.\" /><attr name=\"TableName\" desc=\"The name of the table to describe.\" /></mirorel:info><mirorel:call op=\"exceladoListColumns\" out=\"column\"><mirorel:push item=\"column\" /></mirorel:call></mirorel:script>");
            // Requests are routed by method: GET lists tables with exceladoListTables, POST calls
            // exceladoCreate and DELETE calls exceladoDrop. In every case each returned table item
            // is pushed.
            tableInfo.y("SYS_TABLES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"sys_tables\" description=\"This is a system table which provides a list of tables.\"><attr name=\"Id\" /><attr name=\"SchemaName\" /><attr name=\"CatalogName\" /><attr name=\"Type\" /><attr name=\"TableName\" desc=\"The name of the table.\" /><attr name=\"TableType#\" /></mirorel:info><mirorel:script method=\"GET\"><mirorel:call op=\"exceladoListTables\" out=\"table\"><mirorel:push item=\"table\" /></mirorel:call></mirorel:script><mirorel:script method=\"POST\"><mirorel:call op=\"exceladoCreate\" out=\"table\"><mirorel:push item=\"table\" /></mirorel:call></mirorel:script><mirorel:script method=\"DELETE\"><mirorel:call op=\"exceladoDrop\" out=\"table\"><mirorel:push item=\"table\" /></mirorel:call></mirorel:script></mirorel:script>");
            // This procedure script delegates all its work to coreCreateSchema, using the
            // TableName, URI, FileName and FileStream inputs described in its info block.
            tableInfo.y("CREATESCHEMA.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"CreateSchema\" desc=\"Creates a schema file for the resource.\"><input name=\"TableName\" desc=\"The name of the collection and also the name of the schema (.rsd) file.\" required=\"True\" /><input name=\"URI\" desc=\"The Uniform Resource Identifier (URI) of the Excel resource. Note: This input is deprecated. The URI is automatically resolved based on the TableName.\" /><input name=\"FileName\" desc=\"The file name of the generated schema file (.rsd file). Use the Location connection property to specify the path to the schema file.\" /><input name=\"FileStream\" desc=\"An instance of an output stream where file data is written to. Only used if LocalFolderPath is not set.\" streamoutput=\"true\" /><output name=\"Result\" desc=\"Returns Success or Failure.\" /><output name=\"FileData\" desc=\"If the FileName input is empty.\" /></mirorel:info><mirorel:push op=\"coreCreateSchema\" /></mirorel:script>");
            // The script copies file and sheet into global, adds columnnames only when that input
            // is present, forces overwrite to true, and copies the connection version when one is
            // set. It then calls exceladoCreate with global and returns the resulting file and
            // sheet.
            tableInfo.y("CREATEWORKSHEET.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"CreateWorksheet\" description=\"Creates a new worksheet in an Excel workbook. If the workbook does not exist, the workbook will also be created.\"><input name=\"file\" desc=\"The path to the Excel workbook.\" required=\"true\" /><input name=\"sheet\" desc=\"The name of the Excel worksheet to create inside the workbook.\" default=\"sheet1\" required=\"true\" /><input name=\"columnnames\" desc=\"Comma-separated list of column names to add to the new spreadsheet. Column names cannot contain white space.\" /><output name=\"file\" desc=\"The name of Excel workbook that has been updated.\" /><output name=\"sheet\" desc=\"The name of the Excel worksheet created inside the workbook. May be different from the sheet specified if the name conflicts with an existing sheet.\" /></mirorel:info><mirorel:set attr=global.file value=\"[_input.file]\" /><mirorel:set attr=global.sheet value=\"[_input.sheet]\" /><mirorel:check attr=\"_input.columnnames\"><mirorel:set attr=global.columnnames value=\"[_input.columnnames]\" /></mirorel:check><mirorel:set attr=global.overwrite value=\"true\" /><mirorel:check attr=_connection.version><mirorel:set attr=\"global.version\" value=\"[_connection.version]\" /></mirorel:check><mirorel:call op=\"exceladoCreate\" input=global output=\"out\"><mirorel:set attr=\"file\" value=\"[excel:file]\" /><mirorel:set attr=\"sheet\" value=\"[excel:sheet]\" /></mirorel:call></mirorel:script>");
            // The inputs are gathered into global the same way as in CREATEWORKSHEET, plus
            // freezeposition. exceladoFreeze is then called and its out item is pushed as the
            // result.
            tableInfo.y("FREEZEPANES.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"FreezePanes\" description=\"Keep rows and columns visible while the rest of the worksheet scrolls\"><input name=\"file\" desc=\"The file path to the Excel file.\" required=\"true\" /><input name=\"sheet\" desc=\"The name of the Excel worksheet inside the workbook.\" default=\"sheet1\" required=\"true\" /><input name=\"freezeposition\" desc=\"Need to specify the cell, and the left and top of the cell will be frozen. Also set to 'UnFreeze' to unfreeze\" required=\"true\" /><output name=\"result\" desc=\"The freeze succeeds or fails.\" /></mirorel:info><mirorel:set attr=global.file value=\"[_input.file]\" /><mirorel:set attr=global.sheet value=\"[_input.sheet]\" /><mirorel:set attr=global.freezeposition value=\"[_input.freezeposition]\" /><mirorel:check attr=_connection.version><mirorel:set attr=\"global.version\" value=\"[_connection.version]\" /></mirorel:check><mirorel:call op=\"exceladoFreeze\" input=global output=\"out\"><mirorel:push item=\"out\" /></mirorel:call></mirorel:script>");
            // AccessType, Scope and AccessToken are each copied into an OAuthParam attribute only
            // when present. The script then sets operation to GetOAuthAccessToken and pushes what
            // utiladoCloudOAuth returns, with the ggl prefix ignored.
            tableInfo.y("GETOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"GetOAuthAccessToken\" description=\"Obtains the OAuth access token to be used for authentication with storage sources using OAuth.\"><input name=\"Other_Options\" description=\"Other options to control behavior of OAuth.\" /><input name=\"Cert\" description=\"Path for a personal certificate .pfx file. Only available for OAuth 1.0.\" /><input name=\"Cert_Password\" description=\"Personal certificate password. Only available for OAuth 1.0.\" /><input name=\"AuthToken\" description=\"The request token returned by GetOAuthAuthorizationUrl. Available only for OAuth 1.0.\" /><input name=\"AuthKey\" description=\"The request secret key returned by GetOAuthAuthorizationUrl. Available only for OAuth 1.0.\" /><input name=\"AuthSecret\" description=\"This field is deprecated. Please use AuthKey going forward.\" /><input name=\"Sign_Method\" description=\"The signature method used to calculate the signature for OAuth 1.0.\" values=\"HMAC-SHA1,PLAINTEXT\" default=\"HMAC-SHA1\" /><input name=\"GrantType\" description=\"Authorization grant type. Only available for OAuth 2.0.\" values=\"CODE,PASSWORD,CLIENT,REFRESH\" /><input name=\"Post_Data\" description=\"The post data to submit, if any.\" /><input name=\"AuthMode\" desc=\"The type of authentication mode to use.\" values=\"APP, WEB\" default=\"WEB\" /><input name=\"Verifier\" desc=\"The verifier code returned by the data source after permission for the app to connect has been granted.  WEB AuthMode only.\" /><input name=\"Scope\" desc=\"The scope of access to the APIs.  By default, access to all APIs used by this data provider will be specified.\" /><input name=\"CallbackURL\" desc=\"This field determines where the response is sent. \" /><input name=\"Prompt\" desc=\"This field indicates the prompt to present the user. It accepts one of the following values: NONE, CONSENT, SELECT ACCOUNT. The default is SELECT_ACCOUNT, so a given user will be prompted to select the account to connect to. If it is set to CONSENT, the user will see a consent page every time, even if they have previously given consent to the application for a given set of scopes. Lastly, if it is set to NONE, no authentication or consent screens will be displayed to the user.\" default=\"SELECT_ACCOUNT\" /><input name=\"AccessType\" desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to ONLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" /><input name=\"State\" desc=\"This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to Google authorization server and back. Uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" /><output name=\"OAuthAccessToken\" desc=\"The authentication token returned from Google. This can be used in subsequent calls to other operations for this particular service.\" /><output name=\"OAuthAccessTokenSecret\" description=\"The OAuth access token secret.\" /><output name=\"OAuthRefreshToken\" desc=\"A token that may be used to obtain a new access token.\" /><output name=\"ExpiresIn\" desc=\"The remaining lifetime on the access token.\" /><output name=\"*\" description=\"Other outputs that may be returned by the data source.\" /></mirorel:info><mirorel:check attr=\"_input.AccessType\"><mirorel:set attr=\"OAuthParam:access_type\" value=\"[_input.AccessType]\" /></mirorel:check><mirorel:check attr=\"_input.Scope\"><mirorel:set attr=\"OAuthParam:scope\" value=\"[_input.Scope]\" /></mirorel:check><mirorel:check attr=\"_input.AccessToken\"><mirorel:set attr=\"OAuthParam:access_token\" value=\"[_input.AccessToken]\" /></mirorel:check><mirorel:set attr=\"operation\" value=\"GetOAuthAccessToken\" /><mirorel:call op=\"utiladoCloudOAuth\" out=\"toout\" ignoreprefix=\"ggl\"><mirorel:push item=\"toout\" /></mirorel:call></mirorel:script>");
            // The script follows the token script's pattern, but copies only AccessType and Scope,
            // fixes response_type to CODE and sets Operation to GetOAuthAuthorizationURL before
            // calling utiladoCloudOAuth.
            tableInfo.y("GETOAUTHAUTHORIZATIONURL.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"GetOAuthAuthorizationURL\" description=\"Obtains the OAuth authorization URL used for authentication with storage sources using OAuth.\"><input name=\"Cert\" desc=\"Path for a personal certificate .pfx file. Only available for OAuth 1.0.\" /><input name=\"Cert_Password\" desc=\"Personal certificate password. Only available for OAuth 1.0.\" /><input name=\"Sign_Method\" desc=\"The signature method used to calculate the signature for OAuth 1.0.\" values=\"HMAC-SHA1,PLAINTEXT\" default=\"HMAC-SHA1\" /><input name=\"Scope\" desc=\"The scope of access to the APIs.  By default, access to all APIs used by this data provider will be specified.\" /><input name=\"CallbackURL\" desc=\"The URL the user will be redirected to after authorizing your application.\" /><input name=\"Prompt\" desc=\"This field indicates the prompt to present the user. It accepts one of the following values: NONE, CONSENT, SELECT ACCOUNT. The default is SELECT_ACCOUNT, so a given user will be prompted to select the account to connect to. If it is set to CONSENT, the user will see a consent page every time, even if they have previously given consent to the application for a given set of scopes. Lastly, if it is set to NONE, no authentication or consent screens will be displayed to the user.\" default=\"SELECT_ACCOUNT\" /><input name=\"AccessType\" desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to ONLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" /><input name=\"State\" desc=\"This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to the Google authorization server and back. Possible uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" /><input name=\"Other_Options\" desc=\"Other options to control the behavior of OAuth.\" /><output name=\"AuthToken\" desc=\"The authorization token, passed into the GetOAuthAccessToken stored procedure.\" /><output name=\"AuthKey\" desc=\"The authorization key, passed into the GetOAuthAccessToken stored procedure.\" /><output name=\"AuthSecret\" desc=\"This field is deprecated. Please use AuthKey going forward.\" /><output name=\"URL\" desc=\"The URL to complete user authentication.\" /></mirorel:info><mirorel:check attr=\"_input.AccessType\"><mirorel:set attr=\"OAuthParam:access_type\" value=\"[_input.AccessType]\" /></mirorel:check><mirorel:check attr=\"_input.Scope\"><mirorel:set attr=\"OAuthParam:scope\" value=\"[_input.Scope]\" /></mirorel:check><mirorel:set attr=\"response_type\" value=\"CODE\" /><mirorel:set attr=\"Operation\" value=\"GetOAuthAuthorizationURL\" /><mirorel:call op=\"utiladoCloudOAuth\" out=\"toout\" ignoreprefix=\"ggl\"><mirorel:push item=\"toout\" /></mirorel:call></mirorel:script>");
            // This script sends no optional parameters. It fixes grant_type to REFRESH and
            // authmode to WEB, and reuses the GetOAuthAccessToken operation of utiladoCloudOAuth
            // to exchange the required refresh token.
            tableInfo.y("REFRESHOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"RefreshOAuthAccessToken\" description=\"Exchanges a refresh token for a new access token.\"><input name=\"OAuthRefreshToken\" desc=\"The refresh token returned from the original authorization code exchange.\" required=\"true\" /><output name=\"OAuthAccessToken\" desc=\"The authentication token returned from the data source. This can be used in subsequent calls to other operations for this particular service.\" /><output name=\"OAuthRefreshToken\" desc=\"The authentication token returned from the data source. This can be used in subsequent calls to other operations for this particular service.\" /><output name=\"ExpiresIn\" desc=\"The remaining lifetime on the access token.\" /></mirorel:info><mirorel:set attr=\"grant_type\" value=\"REFRESH\" /><mirorel:set attr=\"authmode\" value=\"WEB\" /><mirorel:set attr=\"Operation\" value=\"GetOAuthAccessToken\" /><mirorel:call op=\"utiladoCloudOAuth\" out=\"toout\" ignoreprefix=\"ggl\"><mirorel:push item=\"toout\" /></mirorel:call></mirorel:script>");
            // This entry is marked other:ishidden. It pushes coreInstallLicense with ProductKey
            // and FileLocation as required inputs.
            tableInfo.y("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\"><input name=\"ProductKey\" required=\"true\" desc=\"The product key to be activated.\" /><input name=\"FileLocation\" required=\"true\" desc=\"The location to store the license file.\" /></mirorel:info><mirorel:push op=\"coreInstallLicense\" /></mirorel:script>");
            // This entry is also hidden. coreClearMetadataCache takes an optional CacheType,
            // limited to the listed values, and an optional Name.
            tableInfo.y("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\"><input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" /><input name=\"Name\" desc=\"The table or procedure name.\" /></mirorel:info><mirorel:push op=\"coreClearMetadataCache\" /></mirorel:script>");
            // This entry pushes the same coreInstallLicense operation as SYS_ACTIVATELICENSE, but
            // with Name, Email and FileLocation as its required inputs instead of a product key.
            tableInfo.y("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\"><input name=\"Name\" required=\"true\" desc=\"The user name.\" /><input name=\"Email\" required=\"true\" desc=\"The user email address.\" /><input name=\"FileLocation\" required=\"true\" desc=\"The location to store the license file.\" /></mirorel:info><mirorel:push op=\"coreInstallLicense\" /></mirorel:script>");
            // This script holds only an info block declaring the NextPageToken column, with no
            // call or push. It is marked other:isinternal.
            tableInfo.y("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\"><attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" /></mirorel:info></mirorel:script>");



        }

        /// <summary>
        /// Creates the "EXCEL" list, registers it in listsByProvider and then passes it to
        /// ExtendLists.
        /// </summary>
        private static void InitializeLists()
        {
            List<String[]> items = new MJO<String[]>();

            listsByProvider.y("EXCEL".ToUpper(), items);
            //Allow derived classes to add or remove items as needed
            ExtendLists(items);
        }

        /// <summary>
        /// Its body is empty, so the "EXCEL" list keeps whatever InitializeLists put in it.
        /// </summary>
        private static void ExtendLists(List<String[]> items)
        {
        }

        /// <summary>
        /// Shorthand for I("EXCEL"). It returns a fresh instance on every call.
        /// </summary>
        public static CCY G()
        {
            return I("EXCEL");
        }

        /// <summary>
        /// Reports only whether scriptsByProvider has the name; listsByProvider is not consulted. A
        /// null name throws NullReferenceException at ToUpper.
        /// </summary>
        public static bool G(String name)
        {
            // This uses the current culture's upper-casing, unlike the invariant casing in
            // y(tableName).
            String type = name.ToUpper();
            return scriptsByProvider.ContainsKey(type);
        }

        /// <summary>
        /// Always returns a new instance and never null. For a name with no scripts registered, the
        /// instance keeps its own objects, so y(name) returns null and y() returns a list nothing
        /// here fills.
        /// </summary>
        public static CCY I(String name)
        {
            // A null name throws NullReferenceException here. Any casing of "excel" maps to the
            // registered "EXCEL" key.
            String type = name.ToUpper();
            CCY i_data = new CCY();
            // Only the script table's key is checked. The list is then read from listsByProvider
            // under the same key, which for "EXCEL" was registered in InitializeLists.
            if (scriptsByProvider.ContainsKey(type))
            {
                // Both fields are replaced together, so an instance's scripts and lists always
                // come from the same provider.
                i_data.scripts = scriptsByProvider.y(type);
                i_data.lists = listsByProvider.y(type);
            }
            return i_data;
        }

    }
}
