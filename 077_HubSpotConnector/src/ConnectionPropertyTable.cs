/*
 * Builds and caches a flat string array describing the connection properties, and hands that array
 * to any caller that asks for it. The array is built on the first call to GetPropertyMetadata and
 * stored in a private field, so every later call on the same object skips construction and returns
 * the stored reference. Each property takes up a fixed run of 19 strings in the array. Position 0
 * of each run is the property name, position 2 is a type word such as bool, string or int, and
 * position 4 is either empty or a comma-separated list of choices. A shared static instance gives
 * callers one object whose cache is reused across calls.
 */
using System;
using System.Collections.Generic;

namespace HubSpotConnector {
        /// <summary>
        /// Sealed, so no subclass can change how the table is filled or read. The class adds one
        /// cached array and a way to fetch it to whatever ConnectionMetadataBase provides. Nothing
        /// here reads or writes base-class members, so the cache works the same however the base is
        /// set up. A maintainer can change the table contents without touching anything inherited,
        /// as long as the 19-entry layout stays the same.
        /// </summary>
        internal sealed class ConnectionPropertyTable : ConnectionMetadataBase {
                /// <summary>
                /// Holds the built table once GetPropertyMetadata has run, and stays null until
                /// then, because the constructor does not set it. A null value is the only signal
                /// that the table still has to be built. Assigning any non-null array here, even an
                /// empty one, stops the table from ever being rebuilt on this instance. The same
                /// array object is returned to every caller, so its length and contents are exactly
                /// what consumers will see.
                /// </summary>
                private string[] properties;
                /// <summary>
                /// Returns the property table and builds it only when the field is still null.
                /// First call on a fresh instance: properties is null, so the table is built,
                /// stored and returned. Second call: properties is non-null, so the build is
                /// skipped and the very same array reference is returned. Callers therefore share
                /// one array, and writing into an element changes what every later call sees. The
                /// method never returns null, because the only path that leaves the field null
                /// first assigns the newly built array to it.
                /// </summary>
                public string[] GetPropertyMetadata() {
                        // Filled from the field after the optional build step rather than from the
                        // local table. Both paths, fresh build and cached hit, therefore leave
                        // through the same read and return.
                        string[] __result;
                        // True when a table already exists on this instance. This is the only
                        // check deciding between rebuilding and reusing the table. The result is
                        // tested once and never re-read, so the decision holds for the rest of
                        // this call.
                        bool __done = !(properties == null);
                        // Entered only on the first call, or on any call after the field has been
                        // left null. Everything inside allocates the full table, so skipping this
                        // block on later calls avoids building a new array each time.
                        if (!__done) {
                                // Alias for this. Storing through it later is the same as setting
                                // this.properties, so the new table lands on the instance whose
                                // method was called. For the shared Instance, that means the table
                                // built by the first caller is reused by all later callers of
                                // Instance.
                                ConnectionPropertyTable __self = this;
                                // Each property is described by 19 consecutive entries.
                                string[] __entries = new string[] {
                                        "Archived", "Archived", "bool", "False", "", "Specifies whether the provider retrieves archived records when querying supported objects.", "false", "", "true", "", "", "99", "", "", "", "Archived", "", "", "",
                                        "AuthScheme", "Auth Scheme", "string", "OAuth", "OAuth,PrivateAppToken", "Specifies the authentication method to use when connecting to HubSpot.", "false", "Authentication", "true", "", "1", "1", "", "", "", "AuthScheme", "RequiredBasic", "", "",
                                        "AutoCache", "Auto Cache", "bool", "false", "", "Specifies whether the content of tables targeted by SELECT queries is automatically cached to the specified cache database.", "false", "Caching", "true", "", "1", "40", "", "", "", "AutoCache", "", "", "",
                                        "BrowsableSchemas", "Browsable Schemas", "string", "", "", "Optional setting that restricts the schemas reported to a subset of all available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC .", "false", "Schema", "true", "", "2", "35", "", "", "", "BrowsableSchemas", "", "", "",
                                        "CacheConnection", "Cache Connection", "string", "", "", "Specifies the connection string for the specified cache database.", "false", "Caching", "true", "", "5", "40", "", "", "", "CacheConnection", "", "", "",
                                        "CacheLocation", "Cache Location", "string", "%APPDATA%\\EvdeFen\\HubSpot Data Provider", "", "Specifies the path to the cache when caching to a file.", "false", "Caching", "true", "", "10", "40", "", "", "FOLDERSELECTOR", "CacheLocation", "", "", "",
                                        "CacheMetadata", "Cache Metadata", "bool", "false", "", "Determines whether the provider caches table metadata to a file-based cache database.", "false", "Caching", "true", "", "20", "40", "", "", "", "CacheMetadata", "", "", "",
                                        "CacheProvider", "Cache Provider", "string", "", "", "The namespace of an ADO.NET provider. The specified provider is used as the target database for all caching operations.", "false", "Caching", "true", "", "2", "40", "", "", "", "CacheProvider", "", "", "",
                                        "CacheTolerance", "Cache Tolerance", "int", "600", "", "Notes the tolerance, in seconds, for stale data in the specified cache database. Requires AutoCache to be set to True.", "false", "Caching", "true", "", "15", "40", "", "", "", "CacheTolerance", "", "", "",
                                        "CallbackURL", "Callback URL", "string", "", "", "Identifies the URL users return to after authenticating to HubSpot via OAuth (Custom OAuth applications only).", "false", "OAuth", "true", "", "15", "10", "AuthScheme=OAuth,OAuth2,AzureAD", "", "CATORDINAL=1", "CallbackURL", "", "", "",
                                        "CallPropertiesFile", "Call Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Calls table.", "false", "", "true", "", "", "99", "", "", "", "CallPropertiesFile", "", "", "",
                                        "ColumnSizes", "Column Sizes", "string", "", "", "Specifies a comma-separated list that defines custom column sizes for specific fields.", "false", "", "true", "", "", "99", "", "", "", "ColumnSizes", "", "", "",
                                        "CompanyPropertiesFile", "Company Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Companies table.", "false", "", "true", "", "", "99", "", "", "", "CompanyPropertiesFile", "", "", "",
                                        "ContactPropertiesFile", "Contact Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Contacts table.", "false", "", "true", "", "", "99", "", "", "", "ContactPropertiesFile", "", "", "",
                                        "DealPropertiesFile", "Deal Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Deals table.", "false", "", "true", "", "", "99", "", "", "", "DealPropertiesFile", "", "", "",
                                        "EmailPropertiesFile", "Email Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Emails table.", "false", "", "true", "", "", "99", "", "", "", "EmailPropertiesFile", "", "", "",
                                        "ExpandAssociations", "Expand Associations", "bool", "False", "", "Specifies whether the provider expands association tables to include one table per object-to-object relationship.", "false", "", "true", "", "", "99", "Schema=HubSpotV3,HubSpotV4", "", "", "ExpandAssociations", "UnrequiredBasic", "", "",
                                        "FeedbackSubmissionPropertiesFile", "Feedback Submission Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the FeedbackSubmissions table.", "false", "", "true", "", "", "99", "", "", "", "FeedbackSubmissionPropertiesFile", "", "", "",
                                        "FirewallPassword", "Firewall Password", "string", "", "", "Specifies the password of the user account authenticating to a proxy-based firewall.", "false", "Firewall", "true", "PASSWORD", "5", "25", "", "", "", "FirewallPassword", "", "", "",
                                        "FirewallPort", "Firewall Port", "int", "0", "", "Specifies the TCP port to be used for a proxy-based firewall.", "false", "Firewall", "true", "", "3", "25", "", "", "", "FirewallPort", "", "", "",
                                        "FirewallServer", "Firewall Server", "string", "", "", "Identifies the IP address, DNS name, or host name of a proxy used to traverse a firewall and relay user queries to network resources.", "false", "Firewall", "true", "", "2", "25", "", "", "", "FirewallServer", "", "", "",
                                        "FirewallType", "Firewall Type", "string", "NONE", "NONE,TUNNEL,SOCKS4,SOCKS5", "Specifies the protocol the provider uses to tunnel traffic through a proxy-based firewall.", "false", "Firewall", "true", "", "1", "25", "", "", "", "FirewallType", "", "", "",
                                        "FirewallUser", "Firewall User", "string", "", "", "Identifies the user ID of the account authenticating to a proxy-based firewall.", "false", "Firewall", "true", "", "4", "25", "", "", "", "FirewallUser", "", "", "",
                                        "GenerateSchemaFiles", "Generate Schema Files", "string", "Never", "Never,OnUse,OnStart,OnCreate", "Indicates the user preference as to when schemas should be generated and saved.", "false", "", "true", "", "", "99", "", "", "", "GenerateSchemaFiles", "", "", "",
                                        "GoalPropertiesFile", "Goal Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Goals table.", "false", "", "true", "", "", "99", "", "", "", "GoalPropertiesFile", "", "", "",
                                        "IncludeCustomTables", "Include Custom Tables", "bool", "True", "", "Specifies whether the provider includes custom HubSpot objects in the schema.", "false", "", "true", "", "", "99", "Schema=HubSpotV3,HubSpotV4", "", "", "IncludeCustomTables", "UnrequiredBasic", "", "",
                                        "LeadPropertiesFile", "Lead Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Leads table.", "false", "", "true", "", "", "99", "", "", "", "LeadPropertiesFile", "", "", "",
                                        "LineItemPropertiesFile", "Line Item Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the LineItems table.", "false", "", "true", "", "", "99", "", "", "", "LineItemPropertiesFile", "", "", "",
                                        "Location", "Location", "string", "%APPDATA%\\EvdeFen\\HubSpot Data Provider\\Schema", "", "Specifies the location of a directory containing schema files that define tables, views, and stored procedures. Depending on your service's requirements, this may be expressed as either an absolute path or a relative path.", "false", "Schema", "true", "", "1", "35", "", "", "DEFAULT FOLDERSELECTOR", "Location", "", "", "",
                                        "Logfile", "Logfile", "string", "", "", "Specifes the file path to the log file where the provider records its activities, such as authentication, query execution, and connection details.", "false", "Logging", "true", "", "1", "30", "", "", "FILESELECTOR", "Logfile", "", "", "",
                                        "LogModules", "Log Modules", "string", "", "", "Specifies the core modules to include in the log file. Use a semicolon-separated list of module names. By default, all modules are logged.", "false", "Logging", "true", "", "6", "30", "", "", "", "LogModules", "", "", "",
                                        "MaxLogFileCount", "Max Log File Count", "int", "-1", "", "Specifies the maximum number of log files the provider retains. When the limit is reached, the oldest log file is deleted to make space for a new one.", "false", "Logging", "true", "", "11", "30", "", "", "", "MaxLogFileCount", "", "", "",
                                        "MaxLogFileSize", "Max Log File Size", "string", "100MB", "", "Specifies the maximum size of a single log file in bytes. For example, '10 MB'. When the file reaches the limit, the provider creates a new log file with the date and time appended to the name.", "false", "Logging", "true", "", "10", "30", "", "", "", "MaxLogFileSize", "", "", "",
                                        "MaxRows", "Max Rows", "int", "-1", "", "Specifies the maximum number of rows returned for queries that do not include either aggregation or GROUP BY.", "false", "", "true", "", "", "99", "", "", "", "MaxRows", "", "", "",
                                        "MeetingPropertiesFile", "Meeting Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Meetings table.", "false", "", "true", "", "", "99", "", "", "", "MeetingPropertiesFile", "", "", "",
                                        "NotePropertiesFile", "Note Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Notes table.", "false", "", "true", "", "", "99", "", "", "", "NotePropertiesFile", "", "", "",
                                        "NumberColumnMode", "Number Column Mode", "string", "DECIMAL", "DOUBLE,DECIMAL,STRING", "Specifies how the provider represents numeric fields detected as number types in HubSpot.", "false", "", "true", "", "", "99", "", "", "", "NumberColumnMode", "", "", "",
                                        "OAuthAccessToken", "OAuth Access Token", "string", "", "", "Specifies the OAuth access token used to authenticate requests to the data source. This token is issued by the authorization server after a successful OAuth exchange.", "true", "OAuth", "true", "SENSITIVE", "5", "10", "AuthScheme=PrivateAppToken", "true", "OAUTHREQ UNREQUIREDJITTERBIT CATORDINAL=1", "OAuthAccessToken", "RequiredBasic", "", "false",
                                        "OAuthClientId", "OAuth Client Id", "string", "", "", "Specifies the client ID (also known as the consumer key) assigned to your custom OAuth application. This ID is required to identify the application to the OAuth authorization server during authentication.", "false", "OAuth", "true", "", "3", "10", "AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD,AzureServicePrincipal,AzureServicePrincipalCert,AzurePassword", "", "OAUTHFIELD UNREQUIREDJITTERBIT CATORDINAL=1", "OAuthClientId", "", "", "false",
                                        "OAuthClientSecret", "OAuth Client Secret", "string", "", "", "Specifies the client secret assigned to your custom OAuth application. This confidential value is used to authenticate the application to the OAuth authorization server. (Custom OAuth applications only.).", "false", "OAuth", "true", "SENSITIVE", "4", "10", "AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD,AzureServicePrincipal", "", "OAUTHFIELD UNREQUIREDJITTERBIT CATORDINAL=1", "OAuthClientSecret", "", "", "false",
                                        "OAuthOptionalScopes", "OAuth Optional Scopes", "string", "content social automation files forms timeline e-commerce business-intelligence tickets sales-email-read crm.objects.custom.read crm.objects.custom.write crm.schemas.custom.read crm.objects.feedback_submissions.read crm.objects.goals.read crm.objects.leads.read crm.objects.leads.write crm.objects.orders.read crm.objects.orders.write crm.schemas.orders.read crm.schemas.orders.write conversations.read conversations.write crm.objects.users.read settings.users.read settings.users.teams.read crm.objects.quotes.read crm.objects.quotes.write crm.schemas.quotes.read marketing.campaigns.read marketing.campaigns.write crm.objects.invoices.read crm.objects.invoices.write crm.objects.appointments.read crm.objects.appointments.write crm.schemas.appointments.read crm.schemas.appointments.write crm.objects.courses.read crm.objects.courses.write crm.schemas.courses.read crm.schemas.courses.write crm.objects.listings.read crm.objects.listings.write crm.schemas.listings.read crm.schemas.listings.write crm.objects.services.read crm.objects.services.write crm.schemas.services.read crm.schemas.services.write", "", "Specifies a space-separated list of optional OAuth scopes to include in the authorization request.", "false", "Authentication", "true", "", "4", "1", "", "", "", "OAuthOptionalScopes", "", "", "",
                                        "OAuthRequiredScopes", "OAuth Required Scopes", "string", "oauth crm.lists.read crm.lists.write crm.objects.companies.read crm.objects.companies.write crm.objects.contacts.read crm.objects.contacts.write crm.objects.deals.read crm.objects.deals.write crm.objects.owners.read crm.schemas.deals.read crm.schemas.deals.write crm.schemas.companies.read crm.schemas.companies.write crm.schemas.contacts.read crm.schemas.contacts.write", "", "Specifies a space-separated list of required OAuth scopes that the HubSpot app must request during authentication.", "false", "Authentication", "true", "", "5", "1", "", "", "", "OAuthRequiredScopes", "", "", "",
                                        "Offline", "Offline", "bool", "false", "", "Gets the data from the specified cache database instead of live HubSpot data.", "false", "Caching", "true", "", "16", "40", "", "", "", "Offline", "", "", "",
                                        "OrderPropertiesFile", "Order Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Orders table.", "false", "", "true", "", "", "99", "", "", "", "OrderPropertiesFile", "", "", "",
                                        "Other", "Other", "string", "", "", "Specifies additional hidden properties for specific use cases., to be used only when our Support team advises it, to address specific issues. See Remarks for details.", "false", "", "true", "", "", "99", "", "", "", "Other", "", "", "",
                                        "Pagesize", "Pagesize", "int", "-1", "", "Specifies the maximum number of records to retrieve per page when querying data from HubSpot.", "false", "", "true", "", "", "", "", "", "", "Pagesize", "", "", "",
                                        "ProductPropertiesFile", "Product Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Products table.", "false", "", "true", "", "", "99", "", "", "", "ProductPropertiesFile", "", "", "",
                                        "ProxyAuthScheme", "Proxy Auth Scheme", "string", "BASIC", "BASIC,DIGEST,NONE,NEGOTIATE,NTLM", "Specifies the authentication method the provider uses when authenticating to the proxy server specified in the ProxyServer connection property.", "false", "Proxy", "true", "", "4", "26", "", "", "", "ProxyAuthScheme", "", "", "",
                                        "ProxyAutoDetect", "Proxy Auto Detect", "bool", "True", "", "Specifies whether the provider checks your system proxy settings for existing proxy server configurations, rather than using a manually specified proxy server.", "false", "Proxy", "true", "", "1", "26", "", "", "", "ProxyAutoDetect", "", "", "",
                                        "ProxyExceptions", "Proxy Exceptions", "string", "", "", "Specifies a semicolon-separated list of destination hostnames or IPs that are exempt from connecting through the proxy server set in the ProxyServer connection property.", "false", "Proxy", "true", "", "10", "26", "", "", "", "ProxyExceptions", "", "", "",
                                        "ProxyPassword", "Proxy Password", "string", "", "", "Specifies the password of the user specified in the ProxyUser connection property.", "false", "Proxy", "true", "PASSWORD", "6", "26", "", "", "", "ProxyPassword", "", "", "",
                                        "ProxyPort", "Proxy Port", "int", "80", "", "Identifies the TCP port on your specified proxy server that has been reserved for routing HTTP traffic to and from the client.", "false", "Proxy", "true", "", "3", "26", "", "", "", "ProxyPort", "", "", "",
                                        "ProxyServer", "Proxy Server", "string", "", "", "Identifies the hostname or IP address of the proxy server through which you want to route HTTP traffic.", "false", "Proxy", "true", "", "2", "26", "", "", "", "ProxyServer", "", "", "",
                                        "ProxySSLType", "Proxy SSL Type", "string", "AUTO", "AUTO,ALWAYS,NEVER,TUNNEL", "Specifies the SSL type to use when connecting to the proxy server specified in the ProxyServer connection property.", "false", "Proxy", "true", "", "7", "26", "", "", "", "ProxySSLType", "", "", "",
                                        "ProxyUser", "Proxy User", "string", "", "", "Provides the username of a user account registered with the proxy server specified in the ProxyServer connection property.", "false", "Proxy", "true", "", "5", "26", "", "", "", "ProxyUser", "", "", "",
                                        "QuotePropertiesFile", "Quote Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Quotes table.", "false", "", "true", "", "", "99", "", "", "", "QuotePropertiesFile", "", "", "",
                                        "Readonly", "Readonly", "bool", "false", "", "Toggles read-only access to HubSpot from the provider.", "false", "", "true", "", "", "99", "", "", "", "Readonly", "", "", "",
                                        "Schema", "Schema", "string", "HubSpotV3", "HubSpot,HubSpotV3,HubSpotV4", "Specifies which version of the HubSpot API the provider should use. HubSpotV4 is the latest available API version.", "true", "Authentication", "true", "", "3", "1", "", "", "", "Schema", "RequiredBasic", "", "",
                                        "SSLServerCert", "SSL Server Cert", "string", "", "", "Specifies the certificate to be accepted from the server when connecting using TLS/SSL.", "false", "SSL", "true", "SENSITIVE", "11", "20", "", "", "MULTILINE", "SSLServerCert", "", "", "",
                                        "Tables", "Tables", "string", "", "", "Optional setting that restricts the tables reported to a subset of all available tables. For example, Tables=TableA,TableB,TableC .", "false", "Schema", "true", "", "3", "35", "", "", "", "Tables", "", "", "",
                                        "TaskPropertiesFile", "Task Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Tasks table.", "false", "", "true", "", "", "99", "", "", "", "TaskPropertiesFile", "", "", "",
                                        "TicketPropertiesFile", "Ticket Properties File", "string", "", "", "Specifies a comma-separated list or file path containing the names of fields to retrieve for the Tickets table.", "false", "", "true", "", "", "99", "", "", "", "TicketPropertiesFile", "", "", "",
                                        "Timeout", "Timeout", "int", "60", "", "Specifies the maximum time, in seconds, that the provider waits for a server response before throwing a timeout error.", "false", "", "true", "", "", "99", "", "", "ASTERIABASIC", "Timeout", "", "", "",
                                        "UseDisplayNames", "Use Display Names", "bool", "True", "", "Specifies whether to use HubSpot's display names for tables and columns instead of their internal API names.", "false", "", "true", "", "", "99", "", "", "", "UseDisplayNames", "", "", "",
                                        "UseDropdownLabels", "Use Dropdown Labels", "bool", "True", "", "Specifies whether to return dropdown labels instead of internal values for custom enum fields.", "false", "", "true", "", "", "99", "", "", "", "UseDropdownLabels", "", "", "",
                                        "UserDefinedViews", "User Defined Views", "string", "", "", "Specifies a filepath to a JSON configuration file that defines custom views. The provider automatically detects and uses the views specified in this file.", "false", "", "true", "", "", "", "", "", "", "UserDefinedViews", "", "", "",
                                        "UseSimpleNames", "Use Simple Names", "bool", "False", "", "Specifies whether or not simple names should be used for tables and columns.", "false", "", "true", "", "", "", "", "", "", "UseSimpleNames", "", "", "",
                                        "Verbosity", "Verbosity", "string", "1", "", "Specifies the verbosity level of the log file, which controls the amount of detail logged. Supported values range from 1 to 5.", "false", "Logging", "true", "", "5", "30", "", "", "", "Verbosity", "", "", "",
                                        "Views", "Views", "string", "", "", "Optional setting that restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC .", "false", "Schema", "true", "", "4", "35", "", "", "", "Views", "", "", "",
                                        "InitiateOAuth", "Initiate OAuth", "string", "OFF", "OFF,REFRESH,GETANDREFRESH", "", "false", "OAuth", "false", "", "1", "10", "AuthScheme=OAuth", "", "CATORDINAL=1", "InitiateOAuth", "", "", "",
                                        "OAuthExpiresIn", "OAuth Expires In", "string", "", "", "", "false", "OAuth", "false", "", "37", "10", "AuthScheme=OAuth", "true", "CATORDINAL=1 UNREQUIREDJITTERBIT", "OAuthExpiresIn", "", "", "false",
                                        "OAuthRefreshToken", "OAuth Refresh Token", "string", "", "", "", "false", "OAuth", "false", "SENSITIVE", "36", "10", "AuthScheme=OAuth", "true", "CATORDINAL=1 UNREQUIREDJITTERBIT", "OAuthRefreshToken", "", "", "false",
                                        "OAuthTokenTimestamp", "OAuth Token Timestamp", "string", "", "", "", "false", "OAuth", "false", "", "40", "10", "AuthScheme=OAuth", "true", "CATORDINAL=1 UNREQUIREDJITTERBIT", "OAuthTokenTimestamp", "", "", "",
                                        "OAuthVerifier", "OAuth Verifier", "string", "", "", "", "false", "OAuth", "false", "SENSITIVE", "30", "10", "AuthScheme=OAuth", "", "CATORDINAL=1", "OAuthVerifier", "", "", "false",
                                        "PseudoColumns", "Pseudo Columns", "string", "", "", "", "false", "", "false", "", "", "99", "", "", "", "PseudoColumns", "", "", "",
                                        "RTK", "RTK", "string", "", "", "", "false", "", "false", "", "", "99", "", "", "", "RTK", "", "", "",
                                        "AggregateFormat", "Aggregate Format", "string", "json", "json,xml", "", "false", "", "false", "", "", "99", "", "", "", "AggregateFormat", "", "", "",
                                        "AllowNormalizeBitAsBool", "Allow Normalize Bit As Bool", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "AllowNormalizeBitAsBool", "", "", "",
                                        "AllowReadOnlyColumnsInUpdate", "Allow Read Only Columns In Update", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "AllowReadOnlyColumnsInUpdate", "", "", "",
                                        "AppendZeroSuffixToDecimal", "Append Zero Suffix To Decimal", "bool", "True", "", "", "false", "", "false", "", "", "", "", "", "", "AppendZeroSuffixToDecimal", "", "", "",
                                        "BooleanAsBit", "Boolean As Bit", "bool", "True", "", "", "false", "", "false", "", "", "", "", "", "", "BooleanAsBit", "", "", "",
                                        "BooleanColumnSize", "Boolean Column Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "BooleanColumnSize", "", "", "",
                                        "CacheCommandTimeout", "Cache Command Timeout", "string", "300", "", "", "false", "Caching", "false", "", "50", "40", "", "", "", "CacheCommandTimeout", "", "", "",
                                        "CacheDbHasPoolingEnabled", "Cache Db Has Pooling Enabled", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "CacheDbHasPoolingEnabled", "", "", "",
                                        "CacheOptions", "Cache Options", "string", "", "", "", "false", "Caching", "false", "", "53", "40", "", "", "", "CacheOptions", "", "", "",
                                        "CacheSchema", "Cache Schema", "string", "", "", "", "false", "Caching", "false", "", "25", "40", "", "", "", "CacheSchema", "", "", "",
                                        "CacheStatusConnection", "Cache Status Connection", "string", "", "", "", "false", "Caching", "false", "", "54", "40", "", "", "", "CacheStatusConnection", "", "", "",
                                        "CacheStatusProvider", "Cache Status Provider", "string", "", "", "", "false", "Caching", "false", "", "55", "40", "", "", "", "CacheStatusProvider", "", "", "",
                                        "CacheTransactionSize", "Cache Transaction Size", "string", "", "", "", "false", "Caching", "false", "", "56", "40", "", "", "", "CacheTransactionSize", "", "", "",
                                        "Charset", "Charset", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Charset", "", "", "",
                                        "CheckPromptMode", "Check Prompt Mode", "bool", "True", "", "", "false", "", "false", "", "", "", "", "", "", "CheckPromptMode", "", "", "",
                                        "Class", "Class", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Class", "", "", "",
                                        "ClientCulture", "Client Culture", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "ClientCulture", "", "", "",
                                        "ConnectTimeout", "Connect Timeout", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "ConnectTimeout", "", "", "",
                                        "ContentBidiFormatStr", "Content Bidi Format Str", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "ContentBidiFormatStr", "", "", "",
                                        "ConvertDatetimeToGMT", "Convert Datetime To GMT", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "ConvertDatetimeToGMT", "", "", "",
                                        "Culture", "Culture", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Culture", "", "", "",
                                        "CustomizedDefaultCatalogName", "Customized Default Catalog Name", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "CustomizedDefaultCatalogName", "", "", "",
                                        "CustomizedDefaultSchemaName", "Customized Default Schema Name", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "CustomizedDefaultSchemaName", "", "", "",
                                        "CustomizedLog", "Customized Log", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "CustomizedLog", "", "", "",
                                        "Database", "Database", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Database", "", "", "",
                                        "DateStringFormat", "Date String Format", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DateStringFormat", "", "", "",
                                        "DateTimeStringFormat", "Date Time String Format", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DateTimeStringFormat", "", "", "",
                                        "DbTable", "Db Table", "string", "", "", "", "false", "Spark", "false", "", "1", "51", "", "", "", "DbTable", "", "", "",
                                        "DecimalRoundingMode", "Decimal Rounding Mode", "string", "HalfEven", "HalfEven,HalfUp", "", "false", "", "false", "", "", "", "", "", "", "DecimalRoundingMode", "", "", "",
                                        "DefaultBinarySize", "Default Binary Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultBinarySize", "", "", "",
                                        "DefaultColumnSize", "Default Column Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultColumnSize", "", "", "",
                                        "DefaultDecimalPrecision", "Default Decimal Precision", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultDecimalPrecision", "", "", "",
                                        "DefaultDecimalScale", "Default Decimal Scale", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultDecimalScale", "", "", "",
                                        "DefaultLongVarcharColumnSize", "Default Long Varchar Column Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultLongVarcharColumnSize", "", "", "",
                                        "DefaultTimestampScale", "Default Timestamp Scale", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultTimestampScale", "", "", "",
                                        "DisableTelemetry", "Disable Telemetry", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DisableTelemetry", "", "", "",
                                        "Driver", "Driver", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Driver", "", "", "",
                                        "DriverConfigOnly", "Driver Config Only", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DriverConfigOnly", "", "", "",
                                        "EmptyDateValue", "Empty Date Value", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EmptyDateValue", "", "", "",
                                        "EnableAtomicBatches", "Enable Atomic Batches", "bool", "false", "", "", "false", "", "false", "", "", "99", "", "", "", "EnableAtomicBatches", "", "", "",
                                        "EnabledScriptTypes", "Enabled Script Types", "string", "", "", "", "false", "", "false", "", "", "99", "", "", "", "EnabledScriptTypes", "", "", "",
                                        "EnableExecSpSchemaOnlyQuery", "Enable Exec Sp Schema Only Query", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "EnableExecSpSchemaOnlyQuery", "", "", "",
                                        "EnableLooseCriteriaEvaluation", "Enable Loose Criteria Evaluation", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "EnableLooseCriteriaEvaluation", "", "", "",
                                        "EnableMultipeSyncs", "Enable Multipe Syncs", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "EnableMultipeSyncs", "", "", "",
                                        "EnablePowerBICriteriaModifier", "Enable Power BI Criteria Modifier", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "EnablePowerBICriteriaModifier", "", "", "",
                                        "EncAlgo", "Enc Algo", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EncAlgo", "", "", "",
                                        "EncIV", "Enc IV", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EncIV", "", "", "",
                                        "EncKey", "Enc Key", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EncKey", "", "", "",
                                        "EncKeyLen", "Enc Key Len", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EncKeyLen", "", "", "",
                                        "ExcludeEmbeddedSchemas", "Exclude Embedded Schemas", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "ExcludeEmbeddedSchemas", "", "", "",
                                        "ExecuteStoredProcForSchema", "Execute Stored Proc For Schema", "bool", "True", "", "", "false", "", "false", "", "", "", "", "", "", "ExecuteStoredProcForSchema", "", "", "",
                                        "FetchSize", "Fetch Size", "int", "", "", "", "false", "Spark", "false", "", "3", "51", "", "", "", "FetchSize", "", "", "",
                                        "FormSubmissionMode", "Form Submission Mode", "string", "TableSpecific", "TableSpecific,all,none,newest,oldest", "", "false", "", "false", "", "", "99", "", "", "", "FormSubmissionMode", "", "", "",
                                        "HideConnectionStringInLog", "Hide Connection String In Log", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "HideConnectionStringInLog", "", "", "",
                                        "HideCustomerDataInExceptions", "Hide Customer Data In Exceptions", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "HideCustomerDataInExceptions", "", "", "",
                                        "HideProperties", "Hide Properties", "string", "", "", "", "false", "", "false", "", "", "99", "", "", "", "HideProperties", "", "", "",
                                        "IdentifierQuoteString", "Identifier Quote String", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "IdentifierQuoteString", "", "", "",
                                        "IgnoreTypeErrors", "Ignore Type Errors", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "IgnoreTypeErrors", "", "", "",
                                        "IgnoreTypes", "Ignore Types", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "IgnoreTypes", "", "", "",
                                        "IncludeSpResultColumns", "Include Sp Result Columns", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "IncludeSpResultColumns", "", "", "",
                                        "IncludeSynonyms", "Include Synonyms", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "IncludeSynonyms", "", "", "",
                                        "InvariantDecimalString", "Invariant Decimal String", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "InvariantDecimalString", "", "", "",
                                        "Jar", "Jar", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Jar", "", "", "",
                                        "JavaTrustStorePassword", "Java Trust Store Password", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "JavaTrustStorePassword", "", "", "",
                                        "JavaTrustStorePath", "Java Trust Store Path", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "JavaTrustStorePath", "", "", "",
                                        "JavaTrustStoreProvider", "Java Trust Store Provider", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "JavaTrustStoreProvider", "", "", "",
                                        "JavaTrustStoreType", "Java Trust Store Type", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "JavaTrustStoreType", "", "", "",
                                        "JdbcDriverClassName", "Jdbc Driver Class Name", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "JdbcDriverClassName", "", "", "",
                                        "JdbcURL", "Jdbc URL", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "JdbcURL", "", "", "",
                                        "LogPrefix", "Log Prefix", "string", "", "", "", "false", "Logging", "false", "", "20", "30", "", "", "", "LogPrefix", "", "", "",
                                        "MaxBinarySize", "Max Binary Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "MaxBinarySize", "", "", "",
                                        "MaxKeyColumnSize", "Max Key Column Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "MaxKeyColumnSize", "", "", "",
                                        "MaxPrecision", "Max Precision", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "MaxPrecision", "", "", "",
                                        "MaxThreads", "Max Threads", "string", "5", "", "", "false", "", "false", "", "", "", "", "", "", "MaxThreads", "", "", "",
                                        "MaxURLLength", "Max URL Length", "int", "", "", "", "false", "", "false", "", "", "99", "", "", "", "MaxURLLength", "", "", "",
                                        "MetadataBidiFormatStr", "Metadata Bidi Format Str", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "MetadataBidiFormatStr", "", "", "",
                                        "MetadataSources", "Metadata Sources", "string", "ALL", "ALL,User", "", "false", "", "false", "", "", "", "", "", "", "MetadataSources", "", "", "",
                                        "MinimumDateTime", "Minimum Date Time", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "MinimumDateTime", "", "", "",
                                        "OAuthEncryptKey", "OAuth Encrypt Key", "string", "", "", "", "false", "OAuth", "false", "SENSITIVE", "60", "10", "", "", "", "OAuthEncryptKey", "", "", "",
                                        "OAuthGrantType", "OAuth Grant Type", "string", "CODE", "CODE,CLIENT,PASSWORD,IMPLICIT,SAML_1", "", "false", "OAuth", "false", "", "20", "10", "AuthScheme=OAuth", "", "CATORDINAL=1", "OAuthGrantType", "", "", "",
                                        "OAuthRefreshContext", "OAuth Refresh Context", "string", "", "", "", "false", "OAuth", "false", "", "", "", "", "true", "", "OAuthRefreshContext", "", "", "",
                                        "OdaDriverClass", "Oda Driver Class", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaDriverClass", "", "", "",
                                        "OdaJndiName", "Oda Jndi Name", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaJndiName", "", "", "",
                                        "OdaPassword", "Oda Password", "string", "", "", "", "false", "", "false", "PASSWORD", "", "", "", "", "", "OdaPassword", "", "", "",
                                        "OdaPropertyConfigId", "Oda Property Config Id", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaPropertyConfigId", "", "", "",
                                        "OdaURL", "Oda URL", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaURL", "", "", "",
                                        "OdaUser", "Oda User", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaUser", "", "", "",
                                        "OEMKey", "OEM Key", "string", "", "", "", "false", "", "false", "SENSITIVE", "", "", "", "", "", "OEMKey", "", "", "",
                                        "Password", "Password", "string", "", "", "", "false", "", "false", "PASSWORD", "", "", "", "", "", "Password", "", "", "",
                                        "PLI", "PLI", "string", "", "", "", "false", "", "false", "SENSITIVE", "", "", "", "", "", "PLI", "", "", "",
                                        "PreferredDateFormats", "Preferred Date Formats", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "PreferredDateFormats", "", "", "",
                                        "PreferredTimeFormats", "Preferred Time Formats", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "PreferredTimeFormats", "", "", "",
                                        "PreloadDataLocation", "Preload Data Location", "string", "", "", "", "false", "", "false", "", "", "", "", "", "FILESELECTOR", "PreloadDataLocation", "", "", "",
                                        "Prompt", "Prompt", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Prompt", "", "", "",
                                        "ProviderPermissions", "Provider Permissions", "string", "All", "", "", "false", "", "false", "", "", "", "", "", "", "ProviderPermissions", "", "", "",
                                        "PWD", "PWD", "string", "", "", "", "false", "", "false", "PASSWORD", "", "", "", "", "", "PWD", "", "", "",
                                        "Query", "Query", "string", "", "", "", "false", "Spark", "false", "", "2", "51", "", "", "", "Query", "", "", "",
                                        "QueryCache", "Query Cache", "string", "", "", "", "false", "Caching", "false", "", "57", "40", "", "", "", "QueryCache", "", "", "",
                                        "QueryEngineMode", "Query Engine Mode", "string", "CaseInsensitive", "CaseInsensitive,CaseSensitive", "", "false", "", "false", "", "", "", "", "", "", "QueryEngineMode", "", "", "",
                                        "RefreshMetadataOnSchemaDiscovery", "Refresh Metadata On Schema Discovery", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "RefreshMetadataOnSchemaDiscovery", "", "", "",
                                        "RemarksReporting", "Remarks Reporting", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "RemarksReporting", "", "", "",
                                        "ReplaceInvalidDatesWithNull", "Replace Invalid Dates With Null", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "ReplaceInvalidDatesWithNull", "", "", "",
                                        "ReplaceInvalidTypesWithNull", "Replace Invalid Types With Null", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "ReplaceInvalidTypesWithNull", "", "", "",
                                        "ReplaceInvalidValuesWithNull", "Replace Invalid Values With Null", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "ReplaceInvalidValuesWithNull", "", "", "",
                                        "ReplicateIgnoreDeletedErrors", "Replicate Ignore Deleted Errors", "bool", "false", "", "", "false", "Caching", "false", "", "58", "40", "", "", "", "ReplicateIgnoreDeletedErrors", "", "", "",
                                        "ReplicateInterval", "Replicate Interval", "string", "", "", "", "false", "Caching", "false", "", "59", "40", "", "", "", "ReplicateInterval", "", "", "",
                                        "ReplicateStartDate", "Replicate Start Date", "string", "", "", "", "false", "Caching", "false", "", "60", "40", "", "", "", "ReplicateStartDate", "", "", "",
                                        "ReportMetadataExceptions", "Report Metadata Exceptions", "string", "None", "None,Fatal,All", "", "false", "", "false", "", "", "", "", "", "", "ReportMetadataExceptions", "", "", "",
                                        "RetryStatusCodes", "Retry Status Codes", "string", "500", "", "", "false", "", "false", "", "", "99", "", "", "", "RetryStatusCodes", "", "", "",
                                        "ReturnCatalog", "Return Catalog", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "ReturnCatalog", "", "", "",
                                        "ReturnSchema", "Return Schema", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "ReturnSchema", "", "", "",
                                        "ReturnViewsAsTables", "Return Views As Tables", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "ReturnViewsAsTables", "", "", "",
                                        "SchemaCacheDuration", "Schema Cache Duration", "string", "3600", "", "", "false", "", "false", "", "", "", "", "", "", "SchemaCacheDuration", "", "", "",
                                        "Scope", "Scope", "string", "", "", "", "false", "OAuth", "false", "", "16", "10", "AuthScheme=OAuth", "", "", "Scope", "", "", "",
                                        "SelectMethod", "Select Method", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "SelectMethod", "", "", "",
                                        "Serialization.Format", "Serialization.Format", "string", "", "", "", "false", "Spark", "false", "", "4", "51", "", "", "", "Serialization.Format", "", "", "",
                                        "SetBigStringTryClob", "Set Big String Try Clob", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "SetBigStringTryClob", "", "", "",
                                        "ShowListMemberships", "Show List Memberships", "bool", "True", "", "", "false", "", "false", "", "", "99", "", "", "", "ShowListMemberships", "", "", "",
                                        "SQLDBMSName", "SQLDBMS Name", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "SQLDBMSName", "", "", "",
                                        "SSLCert", "SSL Cert", "string", "", "", "", "false", "", "false", "SENSITIVE", "", "", "", "", "MULTILINE", "SSLCert", "", "", "",
                                        "SupportAccessLinkedMode", "Support Access Linked Mode", "bool", "True", "", "", "false", "", "false", "", "", "", "", "", "", "SupportAccessLinkedMode", "", "", "",
                                        "SupportEnhancedSQL", "Support Enhanced SQL", "bool", "true", "", "", "false", "", "false", "", "", "99", "", "", "", "SupportEnhancedSQL", "", "", "",
                                        "SupportNativeDataType", "Support Native Data Type", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "SupportNativeDataType", "", "", "",
                                        "SupportsCatalogsInTableDefinitions", "Supports Catalogs In Table Definitions", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "SupportsCatalogsInTableDefinitions", "", "", "",
                                        "SupportsSchemasInTableDefinitions", "Supports Schemas In Table Definitions", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "SupportsSchemasInTableDefinitions", "", "", "",
                                        "TestConnectionService", "Test Connection Service", "string", "contacts", "", "", "false", "", "false", "", "", "99", "", "", "", "TestConnectionService", "", "", "",
                                        "TestPooledConnection", "Test Pooled Connection", "bool", "false", "", "", "false", "", "false", "", "", "99", "", "", "", "TestPooledConnection", "", "", "",
                                        "ThrowsKeyNotFound", "Throws Key Not Found", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "ThrowsKeyNotFound", "", "", "",
                                        "TimeStringFormat", "Time String Format", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "TimeStringFormat", "", "", "",
                                        "TokenStoreContext", "Token Store Context", "string", "", "", "", "false", "OAuth", "false", "", "", "", "", "", "", "TokenStoreContext", "", "", "",
                                        "TransactionAsBatch", "Transaction As Batch", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "TransactionAsBatch", "", "", "",
                                        "UID", "UID", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "UID", "", "", "",
                                        "URL", "URL", "string", "", "", "", "false", "Authentication", "false", "", "1", "1", "", "", "", "URL", "", "", "",
                                        "UseCacheInAccessLinkedMode", "Use Cache In Access Linked Mode", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "UseCacheInAccessLinkedMode", "", "", "",
                                        "UseColumnLabelAsColumnName", "Use Column Label As Column Name", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "UseColumnLabelAsColumnName", "", "", "",
                                        "UseInternalSecurityAPI", "Use Internal Security API", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "UseInternalSecurityAPI", "", "", "",
                                        "UsePlatformSSLValidator", "Use Platform SSL Validator", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "UsePlatformSSLValidator", "", "", "",
                                        "User", "User", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "User", "", "", "",
                                        "UserAgent", "User Agent", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "UserAgent", "", "", "",
                                        "Username", "Username", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Username", "", "", "",
                                        "UserViewsSchemaName", "User Views Schema Name", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "UserViewsSchemaName", "", "", "",
                                        "ValidateStoredProcedureParameters", "Validate Stored Procedure Parameters", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "ValidateStoredProcedureParameters", "", "", "",
                                        "WebServerTimeout", "Web Server Timeout", "int", "120", "", "", "false", "OAuth", "false", "", "", "", "", "", "", "WebServerTimeout", "", "", ""
                                };
                                // Stores the table only after the whole array literal has been
                                // built, so the field moves straight from null to a complete
                                // array. A run for property k starts at index 19*k. For example, k
                                // = 1 starts at 19 with "AuthScheme", has "string" at 21, has
                                // "OAuth,PrivateAppToken" at 23, and repeats "AuthScheme" at 34
                                // (offset 15). Adding or removing a single string inside any run
                                // shifts every later run off its 19-aligned start. Whole runs can
                                // be added only as groups of 19.
                                __self.properties = __entries;
                        }
                        // Reads the field again instead of using the local array. After a fresh
                        // build, this yields the array just stored; on a cached call, it yields
                        // the array from an earlier call. In both cases the caller gets the
                        // instance's current table.
                        __result = properties;
                        // Hands back the stored reference itself, not a copy. Any change a caller
                        // makes to the array's elements stays on this instance and shows up in
                        // later results.
                        return __result;
                }
                /// <summary>
                /// Leaves properties null, so building the table is put off until
                /// GetPropertyMetadata is first called. Each instance made through this constructor
                /// keeps its own cache. Two separate instances therefore build and hold two
                /// separate arrays, even though the contents are the same.
                /// </summary>
                public ConnectionPropertyTable() { }
                /// <summary>
                /// Created when the type is first initialised, with an empty cache. Callers going
                /// through this field share one table that is built once, on the first
                /// GetPropertyMetadata call. The field is public and not readonly, so assigning a
                /// new object here replaces the shared cache. The next caller through Instance
                /// would then trigger a fresh build on the new object.
                /// </summary>
                public static ConnectionPropertyTable Instance = new ConnectionPropertyTable();
        }
}
