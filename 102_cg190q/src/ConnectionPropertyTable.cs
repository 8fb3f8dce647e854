/*
 * Fills five per-edition settings tables and then selects one of them by the edition argument.
 * Each table is a flat string array of 12-field rows. The hidden array is built first because four
 * of the tables are extended with it through Concat and ToArray. ToArray produces a new array, so
 * those four tables each hold their own copy of the hidden rows. All five fields (ezg, ezh, Q,
 * ezi, Y) are filled on every call, whatever edition is passed. CurrentModel is then pointed at
 * the table whose name matches, the option flag is stored, and the field cursor is set to one row
 * width before the first row.
 */
using System;
using System.Data.CData.YouTube;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace cg190q
{
	internal partial class ConnectionPropertyTable : System.Collections.IEnumerator
	{
		/// <summary>
		/// Builds one settings table per edition and keeps the one whose name matches the edition
		/// argument. Each table is a flat string array made of 12-field rows, so its length must
		/// stay a multiple of 12. Row r starts at index 12*r. For example, the CacheLocation row in
		/// ezg is row 2, so its name is at 24 and its default at 26. Adding or dropping a single
		/// field in any row shifts every later row and silently mislabels its values.
		/// </summary>
		public ConnectionPropertyTable(string edition, bool option)
		{
			// rows: name, display name, default, allowed values, description, flag, category, type, flag, flag, flag, options
			string[] hidden = new string[]
			{
				"AllowLoadLocalInfile", "Allow Load Local Infile", "", "", "", "false", "", "string", "false", "false", "false", "",
				"AllowLocalInfile", "Allow Local Infile", "", "", "", "false", "", "string", "false", "false", "false", "",
				"AllowReadOnlyColumnsInUpdate", "Allow Read Only Columns In Update", "false", "", "", "false", "", "bool", "false", "false", "false", "",
				"BooleanAsBit", "Boolean As Bit", "True", "", "", "false", "", "bool", "false", "false", "false", "",
				"BooleanColumnSize", "Boolean Column Size", "", "", "", "false", "", "string", "false", "false", "false", "",
				"CacheCommandTimeout", "Cache Command Timeout", "300", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheOptions", "Cache Options", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheSchema", "Cache Schema", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheStatusConnection", "Cache Status Connection", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheStatusProvider", "Cache Status Provider", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheTransactionSize", "Cache Transaction Size", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CallbackURL", "Callback URL", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"Charset", "Charset", "", "", "", "false", "", "string", "false", "false", "false", "",
				"CheckPromptMode", "Check Prompt Mode", "True", "", "", "false", "", "bool", "false", "false", "false", "",
				"Class", "Class", "", "", "", "false", "", "string", "false", "false", "false", "",
				"ClientCulture", "Client Culture", "", "", "", "false", "", "string", "false", "false", "false", "",
				"ConnectTimeout", "Connect Timeout", "", "", "", "false", "", "string", "false", "false", "false", "",
				"ContentBidiFormatStr", "Content Bidi Format Str", "", "", "", "false", "", "string", "false", "false", "false", "",
				"ConvertDatetimeToGMT", "Convert Datetime To GMT", "", "", "", "false", "", "bool", "false", "false", "false", "",
				"Culture", "Culture", "", "", "", "false", "", "string", "false", "false", "false", "",
				"Database", "Database", "", "", "", "false", "", "string", "false", "false", "false", "",
				"DateStringFormat", "Date String Format", "", "", "", "false", "", "string", "false", "false", "false", "",
				"DateTimeStringFormat", "Date Time String Format", "", "", "", "false", "", "string", "false", "false", "false", "",
				"DefaultColumnSize", "Default Column Size", "", "", "", "false", "", "string", "false", "false", "false", "",
				"DefaultDecimalPrecision", "Default Decimal Precision", "", "", "", "false", "", "string", "false", "false", "false", "",
				"DefaultDecimalScale", "Default Decimal Scale", "", "", "", "false", "", "string", "false", "false", "false", "",
				"DefaultTimestampScale", "Default Timestamp Scale", "", "", "", "false", "", "string", "false", "false", "false", "",
				"DisableTelemetry", "Disable Telemetry", "", "", "", "false", "", "string", "false", "false", "false", "",
				"Driver", "Driver", "", "", "", "false", "", "string", "false", "false", "false", "",
				"EmptyDateValue", "Empty Date Value", "", "", "", "false", "", "string", "false", "false", "false", "",
				"EnableLooseCriteriaEvaluation", "Enable Loose Criteria Evaluation", "false", "", "", "false", "", "bool", "false", "false", "false", "",
				"EnableMultipeSyncs", "Enable Multipe Syncs", "false", "", "", "false", "", "bool", "false", "false", "false", "",
				"EnablePowerBICriteriaModifier", "Enable Power BI Criteria Modifier", "false", "", "", "false", "", "bool", "false", "false", "false", "",
				"EncAlgo", "Enc Algo", "", "", "", "false", "", "string", "false", "false", "false", "",
				"EncIV", "Enc IV", "", "", "", "false", "", "string", "false", "false", "false", "",
				"EncKey", "Enc Key", "", "", "", "false", "", "string", "false", "false", "false", "",
				"EncKeyLen", "Enc Key Len", "", "", "", "false", "", "string", "false", "false", "false", "",
				"ExcludeEmbeddedSchemas", "Exclude Embedded Schemas", "False", "", "", "false", "", "string", "false", "false", "false", "",
				"ExecuteStoredProcForSchema", "Execute Stored Proc For Schema", "True", "", "", "false", "", "string", "false", "false", "false", "",
				"HideConnectionStringInLog", "Hide Connection String In Log", "false", "", "", "false", "", "bool", "false", "false", "false", "",
				"IgnoreTypeErrors", "Ignore Type Errors", "", "", "", "false", "", "string", "false", "false", "false", "",
				"IgnoreTypes", "Ignore Types", "", "", "", "false", "", "string", "false", "false", "false", "",
				"IncludeSynonyms", "Include Synonyms", "", "", "", "false", "", "string", "false", "false", "false", "",
				"Jar", "Jar", "", "", "", "false", "", "string", "false", "false", "false", "",
				"JdbcDriverClassName", "Jdbc Driver Class Name", "", "", "", "false", "", "string", "false", "false", "false", "",
				"JdbcURL", "Jdbc URL", "", "", "", "false", "", "string", "false", "false", "false", "",
				"LogPrefix", "Log Prefix", "", "", "", "false", "Logging", "string", "false", "false", "false", "",
				"MaxKeyColumnSize", "Max Key Column Size", "", "", "", "false", "", "string", "false", "false", "false", "",
				"MaxPrecision", "Max Precision", "", "", "", "false", "", "string", "false", "false", "false", "",
				"MaxThreads", "Max Threads", "5", "", "", "false", "", "string", "false", "false", "false", "",
				"MetadataBidiFormatStr", "Metadata Bidi Format Str", "", "", "", "false", "", "string", "false", "false", "false", "",
				"MinimumDateTime", "Minimum Date Time", "", "", "", "false", "", "bool", "false", "false", "false", "",
				"OAuthEncryptKey", "OAuth Encrypt Key", "", "", "", "false", "OAuth", "string", "false", "true", "false", "SENSITIVE",
				"OAuthTokenLeaseTime", "OAuth Token Lease Time", "0", "", "", "false", "", "int", "false", "false", "false", "MULTILINE",
				"OdaDriverClass", "Oda Driver Class", "", "", "", "false", "", "string", "false", "false", "false", "",
				"OdaJndiName", "Oda Jndi Name", "", "", "", "false", "", "string", "false", "false", "false", "",
				"OdaPassword", "Oda Password", "", "", "", "false", "", "string", "false", "false", "false", "",
				"OdaPropertyConfigId", "Oda Property Config Id", "", "", "", "false", "", "string", "false", "false", "false", "",
				"OdaURL", "Oda URL", "", "", "", "false", "", "string", "false", "false", "false", "",
				"OdaUser", "Oda User", "", "", "", "false", "", "string", "false", "false", "false", "",
				"OEMKey", "OEM Key", "", "", "", "false", "", "string", "false", "false", "false", "VARIANT",
				"Password", "Password", "", "", "", "false", "", "string", "false", "false", "false", "",
				"PreferredDateFormats", "Preferred Date Formats", "", "", "", "false", "", "string", "false", "false", "false", "",
				"PreloadDataLocation", "Preload Data Location", "", "", "", "false", "", "string", "false", "false", "false", "",
				"Prompt", "Prompt", "", "", "", "false", "", "string", "false", "false", "false", "",
				"ProviderCapabilities", "Provider Capabilities", "All", "", "", "false", "", "string", "false", "false", "false", "",
				"PWD", "PWD", "", "", "", "false", "", "string", "false", "false", "false", "",
				"QueryCache", "Query Cache", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"RemarksReporting", "Remarks Reporting", "", "", "", "false", "", "string", "false", "false", "false", "",
				"ReplaceInvalidDatesWithNull", "Replace Invalid Dates With Null", "false", "", "", "false", "", "bool", "false", "false", "false", "",
				"ReplaceInvalidTypesWithNull", "Replace Invalid Types With Null", "false", "", "", "false", "", "bool", "false", "false", "false", "",
				"ReplicateIgnoreDeletedErrors", "Replicate Ignore Deleted Errors", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"ReplicateInterval", "Replicate Interval", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"ReplicateStartDate", "Replicate Start Date", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"ReturnCatalog", "Return Catalog", "", "", "", "false", "", "bool", "false", "false", "false", "",
				"ReturnSchema", "Return Schema", "", "", "", "false", "", "bool", "false", "false", "false", "",
				"ReturnViewsAsTables", "Return Views As Tables", "", "", "", "false", "", "string", "false", "false", "false", "",
				"SchemaCacheDuration", "Schema Cache Duration", "3600", "", "", "false", "", "string", "false", "false", "false", "",
				"SelectMethod", "Select Method", "", "", "", "false", "", "string", "false", "false", "false", "",
				"SetBigStringTryClob", "Set Big String Try Clob", "", "", "", "false", "", "bool", "false", "false", "false", "",
				"SSLCert", "SSL Cert", "", "", "", "false", "", "string", "false", "false", "false", "VARIANT MULTILINE",
				"SupportAccessLinkedMode", "Support Access Linked Mode", "True", "", "", "false", "", "bool", "false", "false", "false", "",
				"SupportsCatalogsInTableDefinitions", "Supports Catalogs In Table Definitions", "False", "", "", "false", "", "bool", "false", "false", "false", "",
				"SupportsSchemasInTableDefinitions", "Supports Schemas In Table Definitions", "False", "", "", "false", "", "bool", "false", "false", "false", "",
				"ThrowsKeyNotFound", "Throws Key Not Found", "", "", "", "false", "", "bool", "false", "false", "false", "",
				"TimeStringFormat", "Time String Format", "", "", "", "false", "", "string", "false", "false", "false", "",
				"TransactionAsBatch", "Transaction As Batch", "false", "", "", "false", "", "bool", "false", "false", "false", "",
				"UID", "UID", "", "", "", "false", "", "string", "false", "false", "false", "",
				"URL", "URL", "", "", "", "false", "", "string", "false", "false", "false", "",
				"UseCacheInAccessLinkedMode", "Use Cache In Access Linked Mode", "", "", "", "false", "", "string", "false", "false", "false", "",
				"User", "User", "", "", "", "false", "", "string", "false", "false", "false", "",
				"Username", "Username", "", "", "", "false", "", "string", "false", "false", "false", "",
				"ValidateStoredProcedureParameters", "Validate Stored Procedure Parameters", "False", "", "", "false", "", "string", "false", "false", "false", ""
			};
			// The "ado" table. Every row has a description, and the ninth field is "true" in every
			// row. It is the only table that does not append the hidden rows. It is also the only
			// one whose CacheLocation, Location and OAuthSettingsLocation rows carry a default
			// path, and the only one with a ConnectionLifeTime row.
			ezg = new string[]
			{
				"AutoCache", "Auto Cache", "false", "", "Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .", "false", "Caching", "bool", "true", "false", "false", "",
				"CacheConnection", "Cache Connection", "", "", "The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.", "false", "Caching", "string", "true", "false", "false", "",
				"CacheLocation", "Cache Location", "%APPDATA%\\CData\\YouTube Data Provider", "", "Specifies the path to the cache when caching to a file.", "false", "Caching", "string", "true", "false", "false", "",
				"CacheMetadata", "Cache Metadata", "false", "", "This property determines whether or not to cache the table metadata to a file store.", "false", "Caching", "bool", "true", "false", "false", "",
				"CacheProvider", "Cache Provider", "", "", "The name of the provider to be used to cache data.", "false", "Caching", "string", "true", "false", "false", "",
				"CacheTolerance", "Cache Tolerance", "600", "", "The tolerance for stale data in the cache specified in seconds when using AutoCache .", "false", "Caching", "string", "true", "false", "false", "",
				"ConnectionLifeTime", "Connection Life Time", "0", "", "The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.", "false", "", "string", "true", "false", "false", "",
				"ContentOwnerId", "Content Owner Id", "", "", "The Id of the copyright holder for content in YouTube's rights management system.", "false", "Authentication", "string", "true", "false", "false", "CATORDINAL=1 ORDINAL=5",
				"FirewallPassword", "Firewall Password", "", "", "A password used to authenticate to a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "true", "VARIANT PASSWORD ORDINAL=4",
				"FirewallPort", "Firewall Port", "", "", "The TCP port for a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=5",
				"FirewallServer", "Firewall Server", "", "", "The name or IP address of a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=2",
				"FirewallType", "Firewall Type", "NONE", "NONE,TUNNEL,SOCKS4,SOCKS5", "The protocol used by a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=1",
				"FirewallUser", "Firewall User", "", "", "The user name to use to authenticate with a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "ORDINAL=3",
				"InitiateOAuth", "Initiate OAuth", "OFF", "OFF,GETANDREFRESH,REFRESH", "Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.", "false", "OAuth", "string", "true", "false", "false", "CATORDINAL=1",
				"Location", "Location", "%APPDATA%\\CData\\YouTube Data Provider\\Schema", "", "A path to the directory that contains the schema files defining tables, views, and stored procedures.", "false", "Schema", "string", "true", "false", "false", "DEFAULT FOLDERSELECTOR",
				"Logfile", "Logfile", "", "", "A path to the log file.", "false", "Logging", "string", "true", "false", "false", "VARIANT FILESELECTOR",
				"MaxLogFileCount", "Max Log File Count", "", "", "A string specifying the maximum file count of log files. When the limit is hit, a new log is created in the same folder with the date and time appended to the end and the oldest log file will be deleted.", "false", "Logging", "string", "true", "false", "false", "",
				"MaxLogFileSize", "Max Log File Size", "100MB", "", "A string specifying the maximum size in bytes for a log file (for example, 10 MB). When the limit is hit, a new log is created in the same folder with the date and time appended to the end.", "false", "Logging", "string", "true", "false", "false", "",
				"MaxRows", "Max Rows", "-1", "", "Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.", "false", "", "string", "true", "false", "false", "",
				"OAuthAccessToken", "OAuth Access Token", "", "", "The access token for connecting using OAuth.", "true", "OAuth", "string", "true", "false", "false", "OAUTHREQ CATORDINAL=1",
				"OAuthClientId", "OAuth Client Id", "", "", "The client ID assigned when you register your application with an OAuth authorization server.", "false", "OAuth", "string", "true", "false", "false", "OAUTHFIELD CATORDINAL=1",
				"OAuthClientSecret", "OAuth Client Secret", "", "", "The client secret assigned when you register your application with an OAuth authorization server.", "false", "OAuth", "string", "true", "false", "true", "OAUTHFIELD CATORDINAL=1 PASSWORD",
				"OAuthJWTCert", "OAuth JWT Cert", "", "", "The JWT Certificate store.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=1 MULTILINE",
				"OAuthJWTCertPassword", "OAuth JWT Cert Password", "", "", "The password for the OAuth JWT certificate.", "false", "JWTOAuth", "string", "true", "false", "true", "PASSWORD CATORDINAL=3 ORDINAL=3",
				"OAuthJWTCertSubject", "OAuth JWT Cert Subject", "*", "", "The subject of the OAuth JWT certificate.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=4",
				"OAuthJWTCertType", "OAuth JWT Cert Type", "", "USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB", "The type of key store containing the JWT Certificate.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=2",
				"OAuthJWTIssuer", "OAuth JWT Issuer", "", "", "The issuer of the Java Web Token.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=5",
				"OAuthJWTSubject", "OAuth JWT Subject", "", "", "The user subject for which the application is requesting delegated access.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=6",
				"OAuthRefreshToken", "OAuth Refresh Token", "", "", "The OAuth refresh token for the corresponding OAuth access token.", "false", "OAuth", "string", "true", "false", "false", "CATORDINAL=1",
				"OAuthSettingsLocation", "OAuth Settings Location", "%APPDATA%\\CData\\YouTube Data Provider\\OAuthSettings.txt", "", "The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.", "false", "OAuth", "string", "true", "false", "false", "CATORDINAL=1",
				"OAuthVerifier", "OAuth Verifier", "", "", "The verifier code returned from the OAuth authorization URL.", "false", "OAuth", "string", "true", "false", "false", "CATORDINAL=1",
				"Offline", "Offline", "false", "", "Use offline mode to get the data from the cache instead of the live source.", "false", "Caching", "bool", "true", "false", "false", "",
				"Other", "Other", "", "", "These hidden properties are used only in specific use cases.", "false", "", "string", "true", "false", "false", "",
				"PoolIdleTimeout", "Pool Idle Timeout", "", "", "The allowed idle time for a connection before it is closed.", "false", "", "string", "true", "false", "false", "",
				"PoolMaxSize", "Pool Max Size", "100", "", "The maximum connections in the pool.", "false", "", "string", "true", "false", "false", "",
				"PoolMinSize", "Pool Min Size", "1", "", "The minimum number of connections in the pool.", "false", "", "string", "true", "false", "false", "",
				"PoolWaitTime", "Pool Wait Time", "", "", "The max seconds to wait for an available connection.", "false", "", "string", "true", "false", "false", "",
				"ProxyAuthScheme", "Proxy Auth Scheme", "BASIC", "BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY", "The authentication type to use to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "ORDINAL=3",
				"ProxyAutoDetect", "Proxy Auto Detect", "True", "", "This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.", "false", "Proxy", "bool", "true", "false", "false", "VARIANT ORDINAL=1",
				"ProxyExceptions", "Proxy Exceptions", "", "", "A semicolon separated list of hosts or IPs that are exempt from connecting through the ProxyServer .", "false", "Proxy", "string", "true", "false", "false", "",
				"ProxyPassword", "Proxy Password", "", "", "A password to be used to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "true", "VARIANT PASSWORD ORDINAL=5",
				"ProxyPort", "Proxy Port", "80", "", "The TCP port the ProxyServer proxy is running on.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=6",
				"ProxyServer", "Proxy Server", "", "", "The hostname or IP address of a proxy to route HTTP traffic through.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=2",
				"ProxySSLType", "Proxy SSL Type", "AUTO", "AUTO,ALWAYS,NEVER,TUNNEL", "The SSL type to use when connecting to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=7",
				"ProxyUser", "Proxy User", "", "", "A user name to be used to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=4",
				"PseudoColumns", "Pseudo Columns", "", "", "This property indicates whether or not to include pseudo columns as columns to the table.", "false", "", "string", "true", "false", "false", "",
				"RTK", "RTK", "", "", "The runtime key used for licensing.", "false", "", "string", "true", "false", "false", "VARIANT",
				"SSLServerCert", "SSL Server Cert", "", "", "The certificate to be accepted from the server when connecting using TLS/SSL.", "false", "", "string", "true", "false", "false", "MULTILINE",
				"SupportEnhancedSQL", "Support Enhanced SQL", "true", "", "This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.", "false", "", "bool", "true", "false", "false", "",
				"Tables", "Tables", "", "", "This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.", "false", "Schema", "string", "true", "false", "false", "VARIANT",
				"Timeout", "Timeout", "60", "", "The value in seconds until the timeout error is thrown, canceling the operation.", "false", "", "string", "true", "false", "false", "VARIANT",
				"UseConnectionPooling", "Use Connection Pooling", "False", "", "This property enables connection pooling.", "false", "", "bool", "true", "false", "false", "",
				"Verbosity", "Verbosity", "1", "", "The verbosity level that determines the amount of detail included in the log file.", "false", "Logging", "string", "true", "false", "false", "VARIANT",
				"Views", "Views", "", "", "Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.", "false", "Schema", "string", "true", "false", "false", "VARIANT"
			};
			// The "cloudhub" table. Only the first six rows keep their description and a ninth
			// field of "true". The rows after them repeat names from the ado table but have empty
			// descriptions and "false" in the ninth field, and the hidden rows follow after that.
			ezh = new string[]
			{
				"ContentOwnerId", "Content Owner Id", "", "", "The Id of the copyright holder for content in YouTube's rights management system.", "false", "Authentication", "string", "true", "false", "false", "CATORDINAL=1 ORDINAL=5",
				"MaxRows", "Max Rows", "-1", "", "Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.", "false", "", "string", "true", "false", "false", "",
				"PseudoColumns", "Pseudo Columns", "", "", "This property indicates whether or not to include pseudo columns as columns to the table.", "false", "", "string", "true", "false", "false", "",
				"SSLServerCert", "SSL Server Cert", "", "", "The certificate to be accepted from the server when connecting using TLS/SSL.", "false", "", "string", "true", "false", "false", "MULTILINE",
				"SupportEnhancedSQL", "Support Enhanced SQL", "true", "", "This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.", "false", "", "bool", "true", "false", "false", "",
				"Timeout", "Timeout", "60", "", "The value in seconds until the timeout error is thrown, canceling the operation.", "false", "", "string", "true", "false", "false", "VARIANT",
				"AutoCache", "Auto Cache", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"CacheConnection", "Cache Connection", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheLocation", "Cache Location", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheMetadata", "Cache Metadata", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"CacheProvider", "Cache Provider", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheTolerance", "Cache Tolerance", "600", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"FirewallPassword", "Firewall Password", "", "", "", "false", "Firewall", "string", "false", "false", "true", "VARIANT PASSWORD ORDINAL=4",
				"FirewallPort", "Firewall Port", "", "", "", "false", "Firewall", "string", "false", "false", "false", "VARIANT ORDINAL=5",
				"FirewallServer", "Firewall Server", "", "", "", "false", "Firewall", "string", "false", "false", "false", "VARIANT ORDINAL=2",
				"FirewallType", "Firewall Type", "NONE", "NONE,TUNNEL,SOCKS4,SOCKS5", "", "false", "Firewall", "string", "false", "false", "false", "VARIANT ORDINAL=1",
				"FirewallUser", "Firewall User", "", "", "", "false", "Firewall", "string", "false", "false", "false", "ORDINAL=3",
				"InitiateOAuth", "Initiate OAuth", "OFF", "OFF,GETANDREFRESH,REFRESH", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"Location", "Location", "", "", "", "false", "Schema", "string", "false", "false", "false", "DEFAULT FOLDERSELECTOR",
				"Logfile", "Logfile", "", "", "", "false", "Logging", "string", "false", "false", "false", "VARIANT FILESELECTOR",
				"MaxLogFileCount", "Max Log File Count", "", "", "", "false", "Logging", "string", "false", "false", "false", "",
				"MaxLogFileSize", "Max Log File Size", "100MB", "", "", "false", "Logging", "string", "false", "false", "false", "",
				"OAuthAccessToken", "OAuth Access Token", "", "", "", "true", "OAuth", "string", "false", "false", "false", "OAUTHREQ CATORDINAL=1",
				"OAuthClientId", "OAuth Client Id", "", "", "", "false", "OAuth", "string", "false", "false", "false", "OAUTHFIELD CATORDINAL=1",
				"OAuthClientSecret", "OAuth Client Secret", "", "", "", "false", "OAuth", "string", "false", "false", "true", "OAUTHFIELD CATORDINAL=1 PASSWORD",
				"OAuthJWTCert", "OAuth JWT Cert", "", "", "", "false", "JWTOAuth", "string", "false", "false", "false", "CATORDINAL=3 ORDINAL=1 MULTILINE",
				"OAuthJWTCertPassword", "OAuth JWT Cert Password", "", "", "", "false", "JWTOAuth", "string", "false", "false", "true", "PASSWORD CATORDINAL=3 ORDINAL=3",
				"OAuthJWTCertSubject", "OAuth JWT Cert Subject", "*", "", "", "false", "JWTOAuth", "string", "false", "false", "false", "CATORDINAL=3 ORDINAL=4",
				"OAuthJWTCertType", "OAuth JWT Cert Type", "", "USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB", "", "false", "JWTOAuth", "string", "false", "false", "false", "CATORDINAL=3 ORDINAL=2",
				"OAuthJWTIssuer", "OAuth JWT Issuer", "", "", "", "false", "JWTOAuth", "string", "false", "false", "false", "CATORDINAL=3 ORDINAL=5",
				"OAuthJWTSubject", "OAuth JWT Subject", "", "", "", "false", "JWTOAuth", "string", "false", "false", "false", "CATORDINAL=3 ORDINAL=6",
				"OAuthRefreshToken", "OAuth Refresh Token", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"OAuthSettingsLocation", "OAuth Settings Location", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"OAuthVerifier", "OAuth Verifier", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"Offline", "Offline", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"Other", "Other", "", "", "", "false", "", "string", "false", "false", "false", "",
				"PoolIdleTimeout", "Pool Idle Timeout", "", "", "", "false", "", "string", "false", "false", "false", "",
				"PoolMaxSize", "Pool Max Size", "100", "", "", "false", "", "string", "false", "false", "false", "",
				"PoolMinSize", "Pool Min Size", "1", "", "", "false", "", "string", "false", "false", "false", "",
				"PoolWaitTime", "Pool Wait Time", "", "", "", "false", "", "string", "false", "false", "false", "",
				"ProxyAuthScheme", "Proxy Auth Scheme", "BASIC", "BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY", "", "false", "Proxy", "string", "false", "false", "false", "ORDINAL=3",
				"ProxyAutoDetect", "Proxy Auto Detect", "True", "", "", "false", "Proxy", "bool", "false", "false", "false", "VARIANT ORDINAL=1",
				"ProxyExceptions", "Proxy Exceptions", "", "", "", "false", "Proxy", "string", "false", "false", "false", "",
				"ProxyPassword", "Proxy Password", "", "", "", "false", "Proxy", "string", "false", "false", "true", "VARIANT PASSWORD ORDINAL=5",
				"ProxyPort", "Proxy Port", "80", "", "", "false", "Proxy", "string", "false", "false", "false", "VARIANT ORDINAL=6",
				"ProxyServer", "Proxy Server", "", "", "", "false", "Proxy", "string", "false", "false", "false", "VARIANT ORDINAL=2",
				"ProxySSLType", "Proxy SSL Type", "AUTO", "AUTO,ALWAYS,NEVER,TUNNEL", "", "false", "Proxy", "string", "false", "false", "false", "VARIANT ORDINAL=7",
				"ProxyUser", "Proxy User", "", "", "", "false", "Proxy", "string", "false", "false", "false", "VARIANT ORDINAL=4",
				"RTK", "RTK", "", "", "", "false", "", "string", "false", "false", "false", "VARIANT",
				"Tables", "Tables", "", "", "", "false", "Schema", "string", "false", "false", "false", "VARIANT",
				"Verbosity", "Verbosity", "1", "", "", "false", "Logging", "string", "false", "false", "false", "VARIANT",
				"Views", "Views", "", "", "", "false", "Schema", "string", "false", "false", "false", "VARIANT"
			}.Concat(hidden).ToArray();
			// The "apiserver" table. It has no CacheConnection, CacheProvider, ConnectionLifeTime
			// or Pool* rows. Its OAuth rows sit last, before the hidden rows, with empty
			// descriptions and "false" in the ninth field. Location and CacheLocation have no
			// default here.
			Q = new string[]
			{
				"AutoCache", "Auto Cache", "false", "", "Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .", "false", "Caching", "bool", "true", "false", "false", "",
				"CacheLocation", "Cache Location", "", "", "Specifies the path to the cache when caching to a file.", "false", "Caching", "string", "true", "false", "false", "",
				"CacheMetadata", "Cache Metadata", "false", "", "This property determines whether or not to cache the table metadata to a file store.", "false", "Caching", "bool", "true", "false", "false", "",
				"CacheTolerance", "Cache Tolerance", "600", "", "The tolerance for stale data in the cache specified in seconds when using AutoCache .", "false", "Caching", "string", "true", "false", "false", "",
				"ContentOwnerId", "Content Owner Id", "", "", "The Id of the copyright holder for content in YouTube's rights management system.", "false", "Authentication", "string", "true", "false", "false", "CATORDINAL=1 ORDINAL=5",
				"FirewallPassword", "Firewall Password", "", "", "A password used to authenticate to a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "true", "VARIANT PASSWORD ORDINAL=4",
				"FirewallPort", "Firewall Port", "", "", "The TCP port for a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=5",
				"FirewallServer", "Firewall Server", "", "", "The name or IP address of a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=2",
				"FirewallType", "Firewall Type", "NONE", "NONE,TUNNEL,SOCKS4,SOCKS5", "The protocol used by a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=1",
				"FirewallUser", "Firewall User", "", "", "The user name to use to authenticate with a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "ORDINAL=3",
				"Location", "Location", "", "", "A path to the directory that contains the schema files defining tables, views, and stored procedures.", "false", "Schema", "string", "true", "false", "false", "DEFAULT FOLDERSELECTOR",
				"Logfile", "Logfile", "", "", "A path to the log file.", "false", "Logging", "string", "true", "false", "false", "VARIANT FILESELECTOR",
				"MaxLogFileCount", "Max Log File Count", "", "", "A string specifying the maximum file count of log files. When the limit is hit, a new log is created in the same folder with the date and time appended to the end and the oldest log file will be deleted.", "false", "Logging", "string", "true", "false", "false", "",
				"MaxLogFileSize", "Max Log File Size", "100MB", "", "A string specifying the maximum size in bytes for a log file (for example, 10 MB). When the limit is hit, a new log is created in the same folder with the date and time appended to the end.", "false", "Logging", "string", "true", "false", "false", "",
				"MaxRows", "Max Rows", "-1", "", "Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.", "false", "", "string", "true", "false", "false", "",
				"OAuthJWTCert", "OAuth JWT Cert", "", "", "The JWT Certificate store.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=1 MULTILINE",
				"OAuthJWTCertPassword", "OAuth JWT Cert Password", "", "", "The password for the OAuth JWT certificate.", "false", "JWTOAuth", "string", "true", "false", "true", "PASSWORD CATORDINAL=3 ORDINAL=3",
				"OAuthJWTCertSubject", "OAuth JWT Cert Subject", "*", "", "The subject of the OAuth JWT certificate.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=4",
				"OAuthJWTCertType", "OAuth JWT Cert Type", "", "USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB", "The type of key store containing the JWT Certificate.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=2",
				"OAuthJWTIssuer", "OAuth JWT Issuer", "", "", "The issuer of the Java Web Token.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=5",
				"OAuthJWTSubject", "OAuth JWT Subject", "", "", "The user subject for which the application is requesting delegated access.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=6",
				"Offline", "Offline", "false", "", "Use offline mode to get the data from the cache instead of the live source.", "false", "Caching", "bool", "true", "false", "false", "",
				"Other", "Other", "", "", "These hidden properties are used only in specific use cases.", "false", "", "string", "true", "false", "false", "",
				"ProxyAuthScheme", "Proxy Auth Scheme", "BASIC", "BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY", "The authentication type to use to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "ORDINAL=3",
				"ProxyAutoDetect", "Proxy Auto Detect", "True", "", "This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.", "false", "Proxy", "bool", "true", "false", "false", "VARIANT ORDINAL=1",
				"ProxyExceptions", "Proxy Exceptions", "", "", "A semicolon separated list of hosts or IPs that are exempt from connecting through the ProxyServer .", "false", "Proxy", "string", "true", "false", "false", "",
				"ProxyPassword", "Proxy Password", "", "", "A password to be used to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "true", "VARIANT PASSWORD ORDINAL=5",
				"ProxyPort", "Proxy Port", "80", "", "The TCP port the ProxyServer proxy is running on.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=6",
				"ProxyServer", "Proxy Server", "", "", "The hostname or IP address of a proxy to route HTTP traffic through.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=2",
				"ProxySSLType", "Proxy SSL Type", "AUTO", "AUTO,ALWAYS,NEVER,TUNNEL", "The SSL type to use when connecting to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=7",
				"ProxyUser", "Proxy User", "", "", "A user name to be used to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=4",
				"PseudoColumns", "Pseudo Columns", "", "", "This property indicates whether or not to include pseudo columns as columns to the table.", "false", "", "string", "true", "false", "false", "",
				"RTK", "RTK", "", "", "The runtime key used for licensing.", "false", "", "string", "true", "false", "false", "VARIANT",
				"SSLServerCert", "SSL Server Cert", "", "", "The certificate to be accepted from the server when connecting using TLS/SSL.", "false", "", "string", "true", "false", "false", "MULTILINE",
				"SupportEnhancedSQL", "Support Enhanced SQL", "true", "", "This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.", "false", "", "bool", "true", "false", "false", "",
				"Tables", "Tables", "", "", "This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.", "false", "Schema", "string", "true", "false", "false", "VARIANT",
				"Timeout", "Timeout", "60", "", "The value in seconds until the timeout error is thrown, canceling the operation.", "false", "", "string", "true", "false", "false", "VARIANT",
				"Verbosity", "Verbosity", "1", "", "The verbosity level that determines the amount of detail included in the log file.", "false", "Logging", "string", "true", "false", "false", "VARIANT",
				"Views", "Views", "", "", "Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.", "false", "Schema", "string", "true", "false", "false", "VARIANT",
				"InitiateOAuth", "Initiate OAuth", "OFF", "OFF,GETANDREFRESH,REFRESH", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"OAuthAccessToken", "OAuth Access Token", "", "", "", "true", "OAuth", "string", "false", "false", "false", "OAUTHREQ CATORDINAL=1",
				"OAuthClientId", "OAuth Client Id", "", "", "", "false", "OAuth", "string", "false", "false", "false", "OAUTHFIELD CATORDINAL=1",
				"OAuthClientSecret", "OAuth Client Secret", "", "", "", "false", "OAuth", "string", "false", "false", "true", "OAUTHFIELD CATORDINAL=1 PASSWORD",
				"OAuthRefreshToken", "OAuth Refresh Token", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"OAuthSettingsLocation", "OAuth Settings Location", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"OAuthVerifier", "OAuth Verifier", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1"
			}.Concat(hidden).ToArray();
			// The "datasync" table. Documented rows come first with "true" in the ninth field.
			// Caching, logging, OAuth, pool and RTK rows follow with empty descriptions and
			// "false", and the hidden rows close the table.
			ezi = new string[]
			{
				"ContentOwnerId", "Content Owner Id", "", "", "The Id of the copyright holder for content in YouTube's rights management system.", "false", "Authentication", "string", "true", "false", "false", "CATORDINAL=1 ORDINAL=5",
				"FirewallPassword", "Firewall Password", "", "", "A password used to authenticate to a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "true", "VARIANT PASSWORD ORDINAL=4",
				"FirewallPort", "Firewall Port", "", "", "The TCP port for a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=5",
				"FirewallServer", "Firewall Server", "", "", "The name or IP address of a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=2",
				"FirewallType", "Firewall Type", "NONE", "NONE,TUNNEL,SOCKS4,SOCKS5", "The protocol used by a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=1",
				"FirewallUser", "Firewall User", "", "", "The user name to use to authenticate with a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "ORDINAL=3",
				"Location", "Location", "", "", "A path to the directory that contains the schema files defining tables, views, and stored procedures.", "false", "Schema", "string", "true", "false", "false", "DEFAULT FOLDERSELECTOR",
				"MaxRows", "Max Rows", "-1", "", "Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.", "false", "", "string", "true", "false", "false", "",
				"OAuthJWTCert", "OAuth JWT Cert", "", "", "The JWT Certificate store.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=1 MULTILINE",
				"OAuthJWTCertPassword", "OAuth JWT Cert Password", "", "", "The password for the OAuth JWT certificate.", "false", "JWTOAuth", "string", "true", "false", "true", "PASSWORD CATORDINAL=3 ORDINAL=3",
				"OAuthJWTCertSubject", "OAuth JWT Cert Subject", "*", "", "The subject of the OAuth JWT certificate.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=4",
				"OAuthJWTCertType", "OAuth JWT Cert Type", "", "USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB", "The type of key store containing the JWT Certificate.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=2",
				"OAuthJWTIssuer", "OAuth JWT Issuer", "", "", "The issuer of the Java Web Token.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=5",
				"OAuthJWTSubject", "OAuth JWT Subject", "", "", "The user subject for which the application is requesting delegated access.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=6",
				"Other", "Other", "", "", "These hidden properties are used only in specific use cases.", "false", "", "string", "true", "false", "false", "",
				"ProxyAuthScheme", "Proxy Auth Scheme", "BASIC", "BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY", "The authentication type to use to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "ORDINAL=3",
				"ProxyAutoDetect", "Proxy Auto Detect", "True", "", "This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.", "false", "Proxy", "bool", "true", "false", "false", "VARIANT ORDINAL=1",
				"ProxyExceptions", "Proxy Exceptions", "", "", "A semicolon separated list of hosts or IPs that are exempt from connecting through the ProxyServer .", "false", "Proxy", "string", "true", "false", "false", "",
				"ProxyPassword", "Proxy Password", "", "", "A password to be used to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "true", "VARIANT PASSWORD ORDINAL=5",
				"ProxyPort", "Proxy Port", "80", "", "The TCP port the ProxyServer proxy is running on.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=6",
				"ProxyServer", "Proxy Server", "", "", "The hostname or IP address of a proxy to route HTTP traffic through.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=2",
				"ProxySSLType", "Proxy SSL Type", "AUTO", "AUTO,ALWAYS,NEVER,TUNNEL", "The SSL type to use when connecting to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=7",
				"ProxyUser", "Proxy User", "", "", "A user name to be used to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=4",
				"PseudoColumns", "Pseudo Columns", "", "", "This property indicates whether or not to include pseudo columns as columns to the table.", "false", "", "string", "true", "false", "false", "",
				"SSLServerCert", "SSL Server Cert", "", "", "The certificate to be accepted from the server when connecting using TLS/SSL.", "false", "", "string", "true", "false", "false", "MULTILINE",
				"SupportEnhancedSQL", "Support Enhanced SQL", "true", "", "This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.", "false", "", "bool", "true", "false", "false", "",
				"Tables", "Tables", "", "", "This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.", "false", "Schema", "string", "true", "false", "false", "VARIANT",
				"Timeout", "Timeout", "60", "", "The value in seconds until the timeout error is thrown, canceling the operation.", "false", "", "string", "true", "false", "false", "VARIANT",
				"Views", "Views", "", "", "Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.", "false", "Schema", "string", "true", "false", "false", "VARIANT",
				"AutoCache", "Auto Cache", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"CacheConnection", "Cache Connection", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheLocation", "Cache Location", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheMetadata", "Cache Metadata", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"CacheProvider", "Cache Provider", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheTolerance", "Cache Tolerance", "600", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"InitiateOAuth", "Initiate OAuth", "OFF", "OFF,GETANDREFRESH,REFRESH", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"Logfile", "Logfile", "", "", "", "false", "Logging", "string", "false", "false", "false", "VARIANT FILESELECTOR",
				"MaxLogFileCount", "Max Log File Count", "", "", "", "false", "Logging", "string", "false", "false", "false", "",
				"MaxLogFileSize", "Max Log File Size", "100MB", "", "", "false", "Logging", "string", "false", "false", "false", "",
				"OAuthAccessToken", "OAuth Access Token", "", "", "", "true", "OAuth", "string", "false", "false", "false", "OAUTHREQ CATORDINAL=1",
				"OAuthClientId", "OAuth Client Id", "", "", "", "false", "OAuth", "string", "false", "false", "false", "OAUTHFIELD CATORDINAL=1",
				"OAuthClientSecret", "OAuth Client Secret", "", "", "", "false", "OAuth", "string", "false", "false", "true", "OAUTHFIELD CATORDINAL=1 PASSWORD",
				"OAuthRefreshToken", "OAuth Refresh Token", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"OAuthSettingsLocation", "OAuth Settings Location", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"OAuthVerifier", "OAuth Verifier", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"Offline", "Offline", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"PoolIdleTimeout", "Pool Idle Timeout", "", "", "", "false", "", "string", "false", "false", "false", "",
				"PoolMaxSize", "Pool Max Size", "100", "", "", "false", "", "string", "false", "false", "false", "",
				"PoolMinSize", "Pool Min Size", "1", "", "", "false", "", "string", "false", "false", "false", "",
				"PoolWaitTime", "Pool Wait Time", "", "", "", "false", "", "string", "false", "false", "false", "",
				"RTK", "RTK", "", "", "", "false", "", "string", "false", "false", "false", "VARIANT",
				"Verbosity", "Verbosity", "1", "", "", "false", "Logging", "string", "false", "false", "false", "VARIANT"
			}.Concat(hidden).ToArray();
			// The "arcesb" table. It is like datasync but has no InitiateOAuth,
			// OAuthSettingsLocation or Pool* rows. MaxLogFileCount and MaxLogFileSize are
			// documented here, not left blank.
			Y = new string[]
			{
				"ContentOwnerId", "Content Owner Id", "", "", "The Id of the copyright holder for content in YouTube's rights management system.", "false", "Authentication", "string", "true", "false", "false", "CATORDINAL=1 ORDINAL=5",
				"FirewallPassword", "Firewall Password", "", "", "A password used to authenticate to a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "true", "VARIANT PASSWORD ORDINAL=4",
				"FirewallPort", "Firewall Port", "", "", "The TCP port for a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=5",
				"FirewallServer", "Firewall Server", "", "", "The name or IP address of a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=2",
				"FirewallType", "Firewall Type", "NONE", "NONE,TUNNEL,SOCKS4,SOCKS5", "The protocol used by a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "VARIANT ORDINAL=1",
				"FirewallUser", "Firewall User", "", "", "The user name to use to authenticate with a proxy-based firewall.", "false", "Firewall", "string", "true", "false", "false", "ORDINAL=3",
				"Location", "Location", "", "", "A path to the directory that contains the schema files defining tables, views, and stored procedures.", "false", "Schema", "string", "true", "false", "false", "DEFAULT FOLDERSELECTOR",
				"MaxLogFileCount", "Max Log File Count", "", "", "A string specifying the maximum file count of log files. When the limit is hit, a new log is created in the same folder with the date and time appended to the end and the oldest log file will be deleted.", "false", "Logging", "string", "true", "false", "false", "",
				"MaxLogFileSize", "Max Log File Size", "100MB", "", "A string specifying the maximum size in bytes for a log file (for example, 10 MB). When the limit is hit, a new log is created in the same folder with the date and time appended to the end.", "false", "Logging", "string", "true", "false", "false", "",
				"MaxRows", "Max Rows", "-1", "", "Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.", "false", "", "string", "true", "false", "false", "",
				"OAuthJWTCert", "OAuth JWT Cert", "", "", "The JWT Certificate store.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=1 MULTILINE",
				"OAuthJWTCertPassword", "OAuth JWT Cert Password", "", "", "The password for the OAuth JWT certificate.", "false", "JWTOAuth", "string", "true", "false", "true", "PASSWORD CATORDINAL=3 ORDINAL=3",
				"OAuthJWTCertSubject", "OAuth JWT Cert Subject", "*", "", "The subject of the OAuth JWT certificate.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=4",
				"OAuthJWTCertType", "OAuth JWT Cert Type", "", "USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB", "The type of key store containing the JWT Certificate.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=2",
				"OAuthJWTIssuer", "OAuth JWT Issuer", "", "", "The issuer of the Java Web Token.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=5",
				"OAuthJWTSubject", "OAuth JWT Subject", "", "", "The user subject for which the application is requesting delegated access.", "false", "JWTOAuth", "string", "true", "false", "false", "CATORDINAL=3 ORDINAL=6",
				"Other", "Other", "", "", "These hidden properties are used only in specific use cases.", "false", "", "string", "true", "false", "false", "",
				"ProxyAuthScheme", "Proxy Auth Scheme", "BASIC", "BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY", "The authentication type to use to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "ORDINAL=3",
				"ProxyAutoDetect", "Proxy Auto Detect", "True", "", "This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.", "false", "Proxy", "bool", "true", "false", "false", "VARIANT ORDINAL=1",
				"ProxyExceptions", "Proxy Exceptions", "", "", "A semicolon separated list of hosts or IPs that are exempt from connecting through the ProxyServer .", "false", "Proxy", "string", "true", "false", "false", "",
				"ProxyPassword", "Proxy Password", "", "", "A password to be used to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "true", "VARIANT PASSWORD ORDINAL=5",
				"ProxyPort", "Proxy Port", "80", "", "The TCP port the ProxyServer proxy is running on.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=6",
				"ProxyServer", "Proxy Server", "", "", "The hostname or IP address of a proxy to route HTTP traffic through.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=2",
				"ProxySSLType", "Proxy SSL Type", "AUTO", "AUTO,ALWAYS,NEVER,TUNNEL", "The SSL type to use when connecting to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=7",
				"ProxyUser", "Proxy User", "", "", "A user name to be used to authenticate to the ProxyServer proxy.", "false", "Proxy", "string", "true", "false", "false", "VARIANT ORDINAL=4",
				"PseudoColumns", "Pseudo Columns", "", "", "This property indicates whether or not to include pseudo columns as columns to the table.", "false", "", "string", "true", "false", "false", "",
				"SSLServerCert", "SSL Server Cert", "", "", "The certificate to be accepted from the server when connecting using TLS/SSL.", "false", "", "string", "true", "false", "false", "MULTILINE",
				"SupportEnhancedSQL", "Support Enhanced SQL", "true", "", "This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.", "false", "", "bool", "true", "false", "false", "",
				"Tables", "Tables", "", "", "This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.", "false", "Schema", "string", "true", "false", "false", "VARIANT",
				"Timeout", "Timeout", "60", "", "The value in seconds until the timeout error is thrown, canceling the operation.", "false", "", "string", "true", "false", "false", "VARIANT",
				"Verbosity", "Verbosity", "1", "", "The verbosity level that determines the amount of detail included in the log file.", "false", "Logging", "string", "true", "false", "false", "VARIANT",
				"Views", "Views", "", "", "Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.", "false", "Schema", "string", "true", "false", "false", "VARIANT",
				"AutoCache", "Auto Cache", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"CacheConnection", "Cache Connection", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheLocation", "Cache Location", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheMetadata", "Cache Metadata", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"CacheProvider", "Cache Provider", "", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"CacheTolerance", "Cache Tolerance", "600", "", "", "false", "Caching", "string", "false", "false", "false", "",
				"Logfile", "Logfile", "", "", "", "false", "Logging", "string", "false", "false", "false", "VARIANT FILESELECTOR",
				"OAuthAccessToken", "OAuth Access Token", "", "", "", "true", "OAuth", "string", "false", "false", "false", "OAUTHREQ CATORDINAL=1",
				"OAuthClientId", "OAuth Client Id", "", "", "", "false", "OAuth", "string", "false", "false", "false", "OAUTHFIELD CATORDINAL=1",
				"OAuthClientSecret", "OAuth Client Secret", "", "", "", "false", "OAuth", "string", "false", "false", "true", "OAUTHFIELD CATORDINAL=1 PASSWORD",
				"OAuthRefreshToken", "OAuth Refresh Token", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"OAuthVerifier", "OAuth Verifier", "", "", "", "false", "OAuth", "string", "false", "false", "false", "CATORDINAL=1",
				"Offline", "Offline", "false", "", "", "false", "Caching", "bool", "false", "false", "false", "",
				"RTK", "RTK", "", "", "", "false", "", "string", "false", "false", "false", "VARIANT"
			}.Concat(hidden).ToArray();
			// The raw edition string is stored as given; only the lookup below lowercases it.
			ezj = edition;
			// The value -12 is 12 * -1, one full row width before row 0, which begins at index 0.
			// So the cursor does not yet sit on the first field of any row. This line writes the
			// field explicitly through this. The loop further down declares a local variable also
			// named index, and inside that block the local hides the field. As a result, the
			// loop's counting never changes this cursor value.
			this.index = -12;
			// The flag is kept exactly as passed in. Nothing in this constructor reads it, so it
			// has no effect on which table CurrentModel ends up pointing to.
			ezk = option;
			// With a null edition no table is chosen, and G keeps whatever value it already had.
			if (ezj != null)
			{
				// Lowercasing makes the match case-insensitive, so "ADO" and "ado" select the same
				// table. Surrounding spaces are not trimmed, so " ado" matches nothing.
				string name = ezj.ToLower();
				// These names must stay in the same order as the tables in the next array, because
				// the two arrays are paired by position.
				string[] editions = new string[] { "ado", "cloudhub", "apiserver", "datasync", "arcesb" };
				// Position i here belongs to editions[i]. Reordering one array without the other
				// hands out the wrong edition's settings.
				string[][] tables = new string[][] { ezg, ezh, Q, ezi, Y };
				// This local index hides the field cursor set earlier, and it counts positions in
				// the editions and tables arrays. It starts at 0 so that the first name checked is
				// "ado", which is paired with ezg. Because only the local changes during the scan,
				// the field cursor stays at -12 whichever edition matches, and also when none
				// does.
				int index = 0;
				// The scan stops at the first match. An edition name that is not in the list
				// leaves G unassigned.
				while (index < editions.Length)
				{
					// string.Equals(string) compares ordinally and is case-sensitive. The
					// lowercasing done earlier is therefore what allows mixed-case input to match
					// these all-lowercase literals. For example, "DataSync" becomes "datasync". It
					// fails at positions 0, 1 and 2, then matches at position 3, so tables[3],
					// which is ezi, is chosen. An empty edition string becomes "" after
					// lowercasing, equals none of the five names, and leaves CurrentModel
					// untouched.
					if (editions[index].Equals(name))
					{
						// G refers to the same array as the matching field rather than a copy, so
						// a change made through one is visible through the other.
						CurrentModel = tables[index];
						// Leaving the loop right away means the entries after the match are never
						// compared. Because the five names are all different, removing the break
						// would still choose the same table and would only cost extra comparisons.
						// If a name were ever listed twice, the break is what makes the earlier
						// position win.
						break;
					}
					// The counter moves forward only after a miss. For an unknown name such as
					// "odbc", all five comparisons fail and index climbs from 0 to 5. That equals
					// editions.Length, so the loop condition becomes false and the constructor
					// returns without ever assigning CurrentModel.
					index++;
				}
			}
		}
	}
}
