/*
 * Holds a fixed table of connection-property descriptions, one string array per property, and
 * flattens it on request into a single string array that callers read by a fixed stride. Each row
 * carries nineteen text fields, including a property name, a spaced display name, a type word
 * (string, bool or int), a default, a comma-separated list of allowed values, a description, a
 * category and two ordering numbers. GetPropertyMetadata walks Rows in declaration order and
 * copies each row into its own slot, so the order of rows here is the order callers see. Nothing
 * changes after static initialization, and each call builds a new array.
 */
using System;

namespace App.ProviderMetadata {
  /// <summary>
  /// Holds no instance fields, and its one method reads only the static table. Every instance
  /// therefore returns the same content, and the class can be used without any setup call first.
  /// </summary>
  internal sealed class ConnectionPropertyCatalog3 : MetadataProviderBase {
    /// <summary>
    /// Sets both the stride of the flattened output and the number of entries copied from each row.
    /// Field k of row i lands at i * 19 + k. For example, the default value (index 3) of the third
    /// row (i = 2) sits at 2 * 19 + 3 = 41. Changing this number without resizing every row breaks
    /// the copy. A shorter row makes Array.Copy throw ArgumentException, and a longer row has its
    /// trailing fields dropped from the output.
    /// </summary>
    private const int FieldsPerRow = 19;

    /// <summary>
    /// Column layout by index: 0 is the name, 1 the display name, 2 the type word, 3 the default, 4
    /// the allowed values, 5 the description and 7 the category. Index 6 is "true" for Server,
    /// Port, Password and User. Index 8 is "true" for the leading block from AuthScheme to
    /// Verbosity and "false" after it. Index 9 is "PASSWORD" or "SENSITIVE" on rows such as
    /// SSHPassword and OEMKey. Index 11 is shared within a category (21 for SSH, 40 for Caching),
    /// and index 10 is a position inside it. Index 12 holds conditions like "AuthScheme=ACL". Index
    /// 14 holds tags like MULTILINE. Index 15 repeats the name.
    /// </summary>
    private static readonly string[][] Rows = {
      new[] { "AuthScheme", "Auth Scheme", "string", "Password", "ACL,Password,None", "The authentication mechanism that the provider will use to authenticate with Redis.", "false", "Authentication", "true", "", "1", "1", "", "", "", "AuthScheme", "RequiredBasic", "", "" },
      new[] { "BrowsableSchemas", "Browsable Schemas", "string", "", "", "This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.", "false", "Schema", "true", "", "2", "35", "", "", "", "BrowsableSchemas", "", "", "" },
      new[] { "DefineTables", "Define Tables", "string", "", "", "Define the tables exposed by the provider using table names and Redis key patterns.", "false", "Connection", "true", "", "1", "2", "", "", "", "DefineTables", "", "", "" },
      new[] { "EnableCluster", "Enable Cluster", "bool", "false", "", "This field sets whether the Redis Cluster Mode is enabled.", "false", "Authentication", "true", "", "7", "1", "", "", "", "EnableCluster", "UnRequiredBasic", "", "" },
      new[] { "IgnoreTypeErrors", "Ignore Type Errors", "string", "", "", "Removes support for the specified data types and ignores casting exceptions for those types.", "false", "", "true", "", "", "99", "", "", "", "IgnoreTypeErrors", "", "", "" },
      new[] { "LogicalDatabase", "Logical Database", "string", "0", "", "The index of the Redis Logical Database.", "false", "Authentication", "true", "", "4", "1", "", "", "", "LogicalDatabase", "UnrequiredBasic", "", "" },
      new[] { "MaxRows", "Max Rows", "int", "-1", "", "Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.", "false", "", "true", "", "", "99", "", "", "", "MaxRows", "", "", "" },
      new[] { "ParallelMode", "Parallel Mode", "bool", "false", "", "This option sets whether the provider should use multiple connections when connecting to Redis.", "false", "", "true", "", "", "99", "", "", "", "ParallelMode", "", "", "" },
      new[] { "Password", "Password", "string", "", "", "The password used to authenticate with Redis.", "true", "Authentication", "true", "PASSWORD", "6", "1", "AuthScheme=PASSWORD,ACL", "", "", "Password", "RequiredBasic", "", "" },
      new[] { "PatternSeparator", "Pattern Separator", "string", ":", "", "Define the table pattern's separator.", "false", "Connection", "true", "", "3", "2", "", "", "", "PatternSeparator", "", "", "" },
      new[] { "Port", "Port", "string", "6379", "", "The port for the Redis database.", "true", "Authentication", "true", "", "3", "1", "", "", "", "Port", "RequiredBasic", "", "" },
      new[] { "PseudoColumns", "Pseudo Columns", "string", "", "", "This property indicates whether or not to include pseudo columns as columns to the table.", "false", "", "true", "", "", "99", "", "", "", "PseudoColumns", "", "", "" },
      new[] { "QueryTimeout", "Query Timeout", "string", "-1", "", "The timeout in seconds for which the provider will wait for the query response. The default value is -1, which indicates the provider should never time out.", "false", "", "true", "", "", "99", "", "", "", "QueryTimeout", "", "", "" },
      new[] { "RowScanDepth", "Row Scan Depth", "int", "50", "", "The maximum number of rows to scan to look for the columns available in a table.", "false", "", "true", "", "", "", "", "", "", "RowScanDepth", "", "", "" },
      new[] { "Server", "Server", "string", "", "", "The host name or IP address of the server hosting the Redis instance.", "true", "Authentication", "true", "", "2", "1", "", "", "", "Server", "RequiredBasic", "", "" },
      new[] { "SSHAuthMode", "SSH Auth Mode", "string", "Password", "None,Password,Public_Key", "The authentication method to be used to log on to an SFTP server.", "false", "SSH", "true", "", "1", "21", "", "", "", "SSHAuthMode", "", "", "" },
      new[] { "SSHClientCert", "SSH Client Cert", "string", "", "", "A certificate to be used for authenticating the user.", "false", "SSH", "true", "", "2", "21", "", "", "", "SSHClientCert", "", "", "" },
      new[] { "SSHClientCertPassword", "SSH Client Cert Password", "string", "", "", "The password of the SSHClientCert certificate if it has one.", "false", "SSH", "true", "PASSWORD", "3", "21", "", "", "", "SSHClientCertPassword", "", "", "" },
      new[] { "SSHClientCertSubject", "SSH Client Cert Subject", "string", "*", "", "The subject of the SSH client certificate.", "false", "SSH", "true", "", "4", "21", "", "", "", "SSHClientCertSubject", "", "", "" },
      new[] { "SSHClientCertType", "SSH Client Cert Type", "string", "PUBLIC_KEY_FILE", "USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_BLOB,P7BFILE,P7BBLOB,SSHPUBLIC_KEY_FILE,PPKFILE,PPKBLOB,XMLFILE,XMLBLOB", "The type of SSHClientCert certificate.", "false", "SSH", "true", "", "5", "21", "", "", "", "SSHClientCertType", "", "", "" },
      new[] { "SSHPassword", "SSH Password", "string", "", "", "The SSH password.", "false", "SSH", "true", "PASSWORD", "9", "21", "", "", "", "SSHPassword", "", "", "" },
      new[] { "SSHPort", "SSH Port", "string", "22", "", "The SSH port.", "false", "SSH", "true", "", "7", "21", "", "", "", "SSHPort", "", "", "" },
      new[] { "SSHServer", "SSH Server", "string", "", "", "The SSH server.", "false", "SSH", "true", "", "6", "21", "", "", "", "SSHServer", "", "", "" },
      new[] { "SSHServerFingerprint", "SSH Server Fingerprint", "string", "", "", "The SSH server fingerprint.", "false", "SSH", "true", "", "10", "21", "", "", "", "SSHServerFingerprint", "", "", "" },
      new[] { "SSHUser", "SSH User", "string", "", "", "The SSH user.", "false", "SSH", "true", "", "8", "21", "", "", "", "SSHUser", "", "", "" },
      new[] { "SSLServerCert", "SSL Server Cert", "string", "", "", "The certificate to be accepted from the server when connecting using TLS/SSL.", "false", "SSL", "true", "", "11", "20", "", "", "MULTILINE", "SSLServerCert", "", "", "" },
      new[] { "SSLStartMode", "SSL Start Mode", "string", "None", "Automatic,Implicit,Explicit,None", "This property determines how the provider starts the SSL negotiation.", "false", "SSL", "true", "", "10", "20", "", "", "", "SSLStartMode", "", "", "" },
      new[] { "TablePattern", "Table Pattern", "string", "*:*", "", "Define the tables exposed by the provider using Redis key patterns.", "false", "Connection", "true", "", "4", "2", "", "", "", "TablePattern", "", "", "" },
      new[] { "TableScanDepth", "Table Scan Depth", "string", "-1", "", "The maximum number of keys to scan when looking for tables available in your Redis database.", "false", "", "true", "", "", "99", "", "", "", "TableScanDepth", "", "", "" },
      new[] { "Timeout", "Timeout", "int", "60", "", "The value in seconds until the timeout error is thrown, canceling the operation.", "false", "", "true", "", "", "99", "", "", "ASTERIABASIC", "Timeout", "", "", "" },
      new[] { "UseConnectionPooling", "Use Connection Pooling", "bool", "False", "", "This property enables connection pooling.", "false", "", "true", "", "", "99", "", "", "ASTERIABASIC", "UseConnectionPooling", "", "", "" },
      new[] { "User", "User", "string", "", "", "The username provided for authentication with Redis ACL.", "true", "Authentication", "true", "", "5", "1", "AuthScheme=ACL", "", "", "User", "RequiredBasic", "", "" },
      new[] { "UseSSH", "Use SSH", "bool", "false", "", "Whether to tunnel the Redis connection over SSH. Use SSH.", "false", "SSH", "true", "", "15", "21", "", "", "", "UseSSH", "", "", "" },
      new[] { "UseSSL", "Use SSL", "bool", "false", "", "This field sets whether SSL is enabled.", "false", "Authentication", "true", "", "8", "1", "", "", "", "UseSSL", "UnRequiredBasic", "", "" },
      new[] { "Verbosity", "Verbosity", "string", "1", "", "The verbosity level that determines the amount of detail included in the log file.", "false", "Logging", "true", "", "5", "30", "", "", "", "Verbosity", "", "", "" },
      new[] { "AutoCache", "Auto Cache", "bool", "false", "", "", "false", "Caching", "false", "", "1", "40", "", "", "", "AutoCache", "", "", "" },
      new[] { "CacheConnection", "Cache Connection", "string", "", "", "", "false", "Caching", "false", "", "5", "40", "", "", "", "CacheConnection", "", "", "" },
      new[] { "CacheLocation", "Cache Location", "string", "", "", "", "false", "Caching", "false", "", "10", "40", "", "", "FOLDERSELECTOR", "CacheLocation", "", "", "" },
      new[] { "CacheMetadata", "Cache Metadata", "bool", "false", "", "", "false", "Caching", "false", "", "20", "40", "", "", "", "CacheMetadata", "", "", "" },
      new[] { "CacheProvider", "Cache Provider", "string", "", "", "", "false", "Caching", "false", "", "2", "40", "", "", "", "CacheProvider", "", "", "" },
      new[] { "CacheTolerance", "Cache Tolerance", "int", "600", "", "", "false", "Caching", "false", "", "15", "40", "", "", "", "CacheTolerance", "", "", "" },
      new[] { "FirewallPassword", "Firewall Password", "string", "", "", "", "false", "Firewall", "false", "PASSWORD", "5", "25", "", "", "", "FirewallPassword", "", "", "" },
      new[] { "FirewallPort", "Firewall Port", "int", "0", "", "", "false", "Firewall", "false", "", "3", "25", "", "", "", "FirewallPort", "", "", "" },
      new[] { "FirewallServer", "Firewall Server", "string", "", "", "", "false", "Firewall", "false", "", "2", "25", "", "", "", "FirewallServer", "", "", "" },
      new[] { "FirewallType", "Firewall Type", "string", "NONE", "NONE,TUNNEL,SOCKS4,SOCKS5", "", "false", "Firewall", "false", "", "1", "25", "", "", "", "FirewallType", "", "", "" },
      new[] { "FirewallUser", "Firewall User", "string", "", "", "", "false", "Firewall", "false", "", "4", "25", "", "", "", "FirewallUser", "", "", "" },
      new[] { "Location", "Location", "string", "", "", "", "false", "Schema", "false", "", "1", "35", "", "", "DEFAULT FOLDERSELECTOR", "Location", "", "", "" },
      new[] { "Logfile", "Logfile", "string", "", "", "", "false", "Logging", "false", "", "1", "30", "", "", "FILESELECTOR", "Logfile", "", "", "" },
      new[] { "LogModules", "Log Modules", "string", "", "", "", "false", "Logging", "false", "", "6", "30", "", "", "", "LogModules", "", "", "" },
      new[] { "MaxLogFileCount", "Max Log File Count", "int", "-1", "", "", "false", "Logging", "false", "", "11", "30", "", "", "", "MaxLogFileCount", "", "", "" },
      new[] { "MaxLogFileSize", "Max Log File Size", "string", "100MB", "", "", "false", "Logging", "false", "", "10", "30", "", "", "", "MaxLogFileSize", "", "", "" },
      new[] { "Offline", "Offline", "bool", "false", "", "", "false", "Caching", "false", "", "16", "40", "", "", "", "Offline", "", "", "" },
      new[] { "Other", "Other", "string", "", "", "", "false", "", "false", "", "", "99", "", "", "", "Other", "", "", "" },
      new[] { "PoolIdleTimeout", "Pool Idle Timeout", "int", "60", "", "", "false", "", "false", "", "", "99", "", "", "", "PoolIdleTimeout", "", "", "" },
      new[] { "PoolMaxSize", "Pool Max Size", "int", "100", "", "", "false", "", "false", "", "", "99", "", "", "", "PoolMaxSize", "", "", "" },
      new[] { "PoolMinSize", "Pool Min Size", "int", "1", "", "", "false", "", "false", "", "", "99", "", "", "", "PoolMinSize", "", "", "" },
      new[] { "PoolWaitTime", "Pool Wait Time", "int", "60", "", "", "false", "", "false", "", "", "99", "", "", "", "PoolWaitTime", "", "", "" },
      new[] { "Readonly", "Readonly", "bool", "false", "", "", "false", "", "false", "", "", "99", "", "", "", "Readonly", "", "", "" },
      new[] { "RTK", "RTK", "string", "", "", "", "false", "", "false", "", "", "99", "", "", "", "RTK", "", "", "" },
      new[] { "SSLClientCert", "SSL Client Cert", "string", "", "", "", "false", "SSL", "false", "SENSITIVE", "1", "20", "", "", "MULTILINE", "SSLClientCert", "", "", "" },
      new[] { "SSLClientCertPassword", "SSL Client Cert Password", "string", "", "", "", "false", "SSL", "false", "PASSWORD", "3", "20", "", "", "", "SSLClientCertPassword", "", "", "" },
      new[] { "SSLClientCertSubject", "SSL Client Cert Subject", "string", "*", "", "", "false", "SSL", "false", "", "4", "20", "", "", "", "SSLClientCertSubject", "", "", "" },
      new[] { "SSLClientCertType", "SSL Client Cert Type", "string", "USER", "USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB", "", "false", "SSL", "false", "", "2", "20", "", "", "", "SSLClientCertType", "", "", "" },
      new[] { "Tables", "Tables", "string", "", "", "", "false", "Schema", "false", "", "3", "35", "", "", "", "Tables", "", "", "" },
      new[] { "Views", "Views", "string", "", "", "", "false", "Schema", "false", "", "4", "35", "", "", "", "Views", "", "", "" },
      new[] { "AllowLoadLocalInfile", "Allow Load Local Infile", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "AllowLoadLocalInfile", "", "", "" },
      new[] { "AllowLocalInfile", "Allow Local Infile", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "AllowLocalInfile", "", "", "" },
      new[] { "AllowNormalizeBitAsBool", "Allow Normalize Bit As Bool", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "AllowNormalizeBitAsBool", "", "", "" },
      new[] { "AllowReadOnlyColumnsInUpdate", "Allow Read Only Columns In Update", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "AllowReadOnlyColumnsInUpdate", "", "", "" },
      new[] { "BooleanAsBit", "Boolean As Bit", "bool", "True", "", "", "false", "", "false", "", "", "", "", "", "", "BooleanAsBit", "", "", "" },
      new[] { "BooleanColumnSize", "Boolean Column Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "BooleanColumnSize", "", "", "" },
      new[] { "CacheCommandTimeout", "Cache Command Timeout", "string", "300", "", "", "false", "Caching", "false", "", "50", "40", "", "", "", "CacheCommandTimeout", "", "", "" },
      new[] { "CacheOptions", "Cache Options", "string", "", "", "", "false", "Caching", "false", "", "53", "40", "", "", "", "CacheOptions", "", "", "" },
      new[] { "CacheSchema", "Cache Schema", "string", "", "", "", "false", "Caching", "false", "", "25", "40", "", "", "", "CacheSchema", "", "", "" },
      new[] { "CacheStatusConnection", "Cache Status Connection", "string", "", "", "", "false", "Caching", "false", "", "54", "40", "", "", "", "CacheStatusConnection", "", "", "" },
      new[] { "CacheStatusProvider", "Cache Status Provider", "string", "", "", "", "false", "Caching", "false", "", "55", "40", "", "", "", "CacheStatusProvider", "", "", "" },
      new[] { "CacheTransactionSize", "Cache Transaction Size", "string", "", "", "", "false", "Caching", "false", "", "56", "40", "", "", "", "CacheTransactionSize", "", "", "" },
      new[] { "Charset", "Charset", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Charset", "", "", "" },
      new[] { "CheckPromptMode", "Check Prompt Mode", "bool", "True", "", "", "false", "", "false", "", "", "", "", "", "", "CheckPromptMode", "", "", "" },
      new[] { "Class", "Class", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Class", "", "", "" },
      new[] { "ClientCulture", "Client Culture", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "ClientCulture", "", "", "" },
      new[] { "ConnectTimeout", "Connect Timeout", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "ConnectTimeout", "", "", "" },
      new[] { "ContentBidiFormatStr", "Content Bidi Format Str", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "ContentBidiFormatStr", "", "", "" },
      new[] { "ConvertDatetimeToGMT", "Convert Datetime To GMT", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "ConvertDatetimeToGMT", "", "", "" },
      new[] { "Culture", "Culture", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Culture", "", "", "" },
      new[] { "CustomizedLog", "Customized Log", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "CustomizedLog", "", "", "" },
      new[] { "Database", "Database", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Database", "", "", "" },
      new[] { "DateStringFormat", "Date String Format", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DateStringFormat", "", "", "" },
      new[] { "DateTimeStringFormat", "Date Time String Format", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DateTimeStringFormat", "", "", "" },
      new[] { "DbTable", "Db Table", "string", "", "", "", "false", "Spark", "false", "", "1", "51", "", "", "", "DbTable", "", "", "" },
      new[] { "DefaultColumnSize", "Default Column Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultColumnSize", "", "", "" },
      new[] { "DefaultDecimalPrecision", "Default Decimal Precision", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultDecimalPrecision", "", "", "" },
      new[] { "DefaultDecimalScale", "Default Decimal Scale", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultDecimalScale", "", "", "" },
      new[] { "DefaultLongVarcharColumnSize", "Default Long Varchar Column Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultLongVarcharColumnSize", "", "", "" },
      new[] { "DefaultTimestampScale", "Default Timestamp Scale", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DefaultTimestampScale", "", "", "" },
      new[] { "DisableTelemetry", "Disable Telemetry", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "DisableTelemetry", "", "", "" },
      new[] { "Driver", "Driver", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Driver", "", "", "" },
      new[] { "EmptyDateValue", "Empty Date Value", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EmptyDateValue", "", "", "" },
      new[] { "EnabledScriptTypes", "Enabled Script Types", "string", "", "", "", "false", "", "false", "", "", "99", "", "", "", "EnabledScriptTypes", "", "", "" },
      new[] { "EnableLooseCriteriaEvaluation", "Enable Loose Criteria Evaluation", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "EnableLooseCriteriaEvaluation", "", "", "" },
      new[] { "EnableMultipeSyncs", "Enable Multipe Syncs", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "EnableMultipeSyncs", "", "", "" },
      new[] { "EnablePowerBICriteriaModifier", "Enable Power BI Criteria Modifier", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "EnablePowerBICriteriaModifier", "", "", "" },
      new[] { "EnableSelect", "Enable Select", "bool", "true", "", "", "false", "", "false", "", "7", "1", "", "", "", "EnableSelect", "", "", "" },
      new[] { "EncAlgo", "Enc Algo", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EncAlgo", "", "", "" },
      new[] { "EncIV", "Enc IV", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EncIV", "", "", "" },
      new[] { "EncKey", "Enc Key", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EncKey", "", "", "" },
      new[] { "EncKeyLen", "Enc Key Len", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "EncKeyLen", "", "", "" },
      new[] { "ExcludeEmbeddedSchemas", "Exclude Embedded Schemas", "string", "False", "", "", "false", "", "false", "", "", "", "", "", "", "ExcludeEmbeddedSchemas", "", "", "" },
      new[] { "ExecuteStoredProcForSchema", "Execute Stored Proc For Schema", "string", "True", "", "", "false", "", "false", "", "", "", "", "", "", "ExecuteStoredProcForSchema", "", "", "" },
      new[] { "FetchSize", "Fetch Size", "int", "", "", "", "false", "Spark", "false", "", "3", "51", "", "", "", "FetchSize", "", "", "" },
      new[] { "HideConnectionStringInLog", "Hide Connection String In Log", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "HideConnectionStringInLog", "", "", "" },
      new[] { "HideCustomerDataInExceptions", "Hide Customer Data In Exceptions", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "HideCustomerDataInExceptions", "", "", "" },
      new[] { "HideProperties", "Hide Properties", "string", "", "", "", "false", "", "false", "", "", "99", "", "", "", "HideProperties", "", "", "" },
      new[] { "IdentifierQuoteString", "Identifier Quote String", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "IdentifierQuoteString", "", "", "" },
      new[] { "IgnoreTypes", "Ignore Types", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "IgnoreTypes", "", "", "" },
      new[] { "IncludeSynonyms", "Include Synonyms", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "IncludeSynonyms", "", "", "" },
      new[] { "InvariantDecimalString", "Invariant Decimal String", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "InvariantDecimalString", "", "", "" },
      new[] { "Jar", "Jar", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Jar", "", "", "" },
      new[] { "JdbcDriverClassName", "Jdbc Driver Class Name", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "JdbcDriverClassName", "", "", "" },
      new[] { "JdbcURL", "Jdbc URL", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "JdbcURL", "", "", "" },
      new[] { "LogPrefix", "Log Prefix", "string", "", "", "", "false", "Logging", "false", "", "20", "30", "", "", "", "LogPrefix", "", "", "" },
      new[] { "MaxKeyColumnSize", "Max Key Column Size", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "MaxKeyColumnSize", "", "", "" },
      new[] { "MaxPages", "Max Pages", "int", "5", "", "", "false", "", "false", "", "", "99", "", "", "", "MaxPages", "", "", "" },
      new[] { "MaxPrecision", "Max Precision", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "MaxPrecision", "", "", "" },
      new[] { "MaxThreads", "Max Threads", "string", "5", "", "", "false", "", "false", "", "", "", "", "", "", "MaxThreads", "", "", "" },
      new[] { "MetadataBidiFormatStr", "Metadata Bidi Format Str", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "MetadataBidiFormatStr", "", "", "" },
      new[] { "MinimumDateTime", "Minimum Date Time", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "MinimumDateTime", "", "", "" },
      new[] { "OAuthEncryptKey", "OAuth Encrypt Key", "string", "", "", "", "false", "OAuth", "false", "SENSITIVE", "60", "10", "", "", "", "OAuthEncryptKey", "", "", "" },
      new[] { "OdaDriverClass", "Oda Driver Class", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaDriverClass", "", "", "" },
      new[] { "OdaJndiName", "Oda Jndi Name", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaJndiName", "", "", "" },
      new[] { "OdaPassword", "Oda Password", "string", "", "", "", "false", "", "false", "PASSWORD", "", "", "", "", "", "OdaPassword", "", "", "" },
      new[] { "OdaPropertyConfigId", "Oda Property Config Id", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaPropertyConfigId", "", "", "" },
      new[] { "OdaURL", "Oda URL", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaURL", "", "", "" },
      new[] { "OdaUser", "Oda User", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "OdaUser", "", "", "" },
      new[] { "OEMKey", "OEM Key", "string", "", "", "", "false", "", "false", "SENSITIVE", "", "", "", "", "", "OEMKey", "", "", "" },
      new[] { "PLI", "PLI", "string", "", "", "", "false", "", "false", "SENSITIVE", "", "", "", "", "", "PLI", "", "", "" },
      new[] { "PreferredDateFormats", "Preferred Date Formats", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "PreferredDateFormats", "", "", "" },
      new[] { "PreloadDataLocation", "Preload Data Location", "string", "", "", "", "false", "", "false", "", "", "", "", "", "FILESELECTOR", "PreloadDataLocation", "", "", "" },
      new[] { "Prompt", "Prompt", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Prompt", "", "", "" },
      new[] { "ProviderPermissions", "Provider Permissions", "string", "All", "", "", "false", "", "false", "", "", "", "", "", "", "ProviderPermissions", "", "", "" },
      new[] { "PWD", "PWD", "string", "", "", "", "false", "", "false", "PASSWORD", "", "", "", "", "", "PWD", "", "", "" },
      new[] { "Query", "Query", "string", "", "", "", "false", "Spark", "false", "", "2", "51", "", "", "", "Query", "", "", "" },
      new[] { "QueryCache", "Query Cache", "string", "", "", "", "false", "Caching", "false", "", "57", "40", "", "", "", "QueryCache", "", "", "" },
      new[] { "RemarksReporting", "Remarks Reporting", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "RemarksReporting", "", "", "" },
      new[] { "ReplaceInvalidDatesWithNull", "Replace Invalid Dates With Null", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "ReplaceInvalidDatesWithNull", "", "", "" },
      new[] { "ReplaceInvalidTypesWithNull", "Replace Invalid Types With Null", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "ReplaceInvalidTypesWithNull", "", "", "" },
      new[] { "ReplicateIgnoreDeletedErrors", "Replicate Ignore Deleted Errors", "bool", "false", "", "", "false", "Caching", "false", "", "58", "40", "", "", "", "ReplicateIgnoreDeletedErrors", "", "", "" },
      new[] { "ReplicateInterval", "Replicate Interval", "string", "", "", "", "false", "Caching", "false", "", "59", "40", "", "", "", "ReplicateInterval", "", "", "" },
      new[] { "ReplicateStartDate", "Replicate Start Date", "string", "", "", "", "false", "Caching", "false", "", "60", "40", "", "", "", "ReplicateStartDate", "", "", "" },
      new[] { "ReportMetadataExceptions", "Report Metadata Exceptions", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "ReportMetadataExceptions", "", "", "" },
      new[] { "ReturnCatalog", "Return Catalog", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "ReturnCatalog", "", "", "" },
      new[] { "ReturnSchema", "Return Schema", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "ReturnSchema", "", "", "" },
      new[] { "ReturnViewsAsTables", "Return Views As Tables", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "ReturnViewsAsTables", "", "", "" },
      new[] { "SchemaCacheDuration", "Schema Cache Duration", "string", "3600", "", "", "false", "", "false", "", "", "", "", "", "", "SchemaCacheDuration", "", "", "" },
      new[] { "SelectMethod", "Select Method", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "SelectMethod", "", "", "" },
      new[] { "SetBigStringTryClob", "Set Big String Try Clob", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "SetBigStringTryClob", "", "", "" },
      new[] { "SSLCert", "SSL Cert", "string", "", "", "", "false", "", "false", "", "", "", "", "", "MULTILINE", "SSLCert", "", "", "" },
      new[] { "SupportAccessLinkedMode", "Support Access Linked Mode", "bool", "True", "", "", "false", "", "false", "", "", "", "", "", "", "SupportAccessLinkedMode", "", "", "" },
      new[] { "SupportEnhancedSQL", "Support Enhanced SQL", "bool", "True", "", "", "false", "", "false", "", "", "99", "", "", "", "SupportEnhancedSQL", "", "", "" },
      new[] { "SupportNativeDataType", "Support Native Data Type", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "SupportNativeDataType", "", "", "" },
      new[] { "SupportsCatalogsInTableDefinitions", "Supports Catalogs In Table Definitions", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "SupportsCatalogsInTableDefinitions", "", "", "" },
      new[] { "SupportsSchemasInTableDefinitions", "Supports Schemas In Table Definitions", "bool", "False", "", "", "false", "", "false", "", "", "", "", "", "", "SupportsSchemasInTableDefinitions", "", "", "" },
      new[] { "TestPooledConnection", "Test Pooled Connection", "bool", "false", "", "", "false", "", "false", "", "", "99", "", "", "", "TestPooledConnection", "", "", "" },
      new[] { "ThrowsKeyNotFound", "Throws Key Not Found", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "ThrowsKeyNotFound", "", "", "" },
      new[] { "TimeStringFormat", "Time String Format", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "TimeStringFormat", "", "", "" },
      new[] { "TransactionAsBatch", "Transaction As Batch", "bool", "false", "", "", "false", "", "false", "", "", "", "", "", "", "TransactionAsBatch", "", "", "" },
      new[] { "UID", "UID", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "UID", "", "", "" },
      new[] { "URL", "URL", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "URL", "", "", "" },
      new[] { "UseCacheInAccessLinkedMode", "Use Cache In Access Linked Mode", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "UseCacheInAccessLinkedMode", "", "", "" },
      new[] { "UseInternalSecurityAPI", "Use Internal Security API", "bool", "", "", "", "false", "", "false", "", "", "", "", "", "", "UseInternalSecurityAPI", "", "", "" },
      new[] { "UserDefinedViews", "User Defined Views", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "UserDefinedViews", "", "", "" },
      new[] { "Username", "Username", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "Username", "", "", "" },
      new[] { "UserViewsSchemaName", "User Views Schema Name", "string", "", "", "", "false", "", "false", "", "", "", "", "", "", "UserViewsSchemaName", "", "", "" },
      new[] { "ValidateStoredProcedureParameters", "Validate Stored Procedure Parameters", "string", "False", "", "", "false", "", "false", "", "", "", "", "", "", "ValidateStoredProcedureParameters", "", "", "" },
    };

    /// <summary>
    /// Flattens Rows into one array of Rows.Length * FieldsPerRow strings, laid out row after row.
    /// A caller therefore finds property i's fields at offsets i * 19 through i * 19 + 18, and it
    /// must know the column meanings because the result carries no names or separators. Row order
    /// is kept exactly as declared, not sorted by name, so the block from AuthScheme to Verbosity
    /// comes before the Caching, Firewall and later rows. If Rows were empty, the result would be a
    /// zero-length array, not null.
    /// </summary>
    public string[] GetPropertyMetadata() {
      // The array is sized before any copying, so it never grows or reallocates. With three rows
      // it would hold 3 * 19 = 57 entries. A new array is built on every call, so a caller that
      // writes into its result cannot change Rows or what the next caller receives. The string
      // elements themselves are references to the same immutable instances stored in Rows, so no
      // text is duplicated.
      string[] result = new string[Rows.Length * FieldsPerRow];
      // Runs once per row in declaration order. Each pass moves the destination offset forward by
      // exactly FieldsPerRow, so the slots written by different rows never overlap. The final row
      // ends at Rows.Length * 19 - 1, the last index of result. When every row has at least 19
      // entries, no slot in the result is left null.
      for (int i = 0; i < Rows.Length; i++) {
        // Copies the first FieldsPerRow entries of row i, starting from index 0, into result at
        // offset i * FieldsPerRow. For i = 1 that fills entries 19 through 37, and for i = 2 it
        // fills 38 through 56. If a row has fewer than FieldsPerRow entries, Array.Copy throws
        // ArgumentException. In that case the whole call fails, rather than later rows being
        // shifted out of place.
        Array.Copy(Rows[i], 0, result, i * FieldsPerRow, FieldsPerRow);
      }
      // Values stay as text, so numeric fields must be parsed by the reader. These include the
      // category and position numbers and defaults such as "-1" for MaxRows or "600" for
      // CacheTolerance. Empty strings, not nulls, mark absent values, including blank position
      // numbers on many rows. Boolean defaults appear as "false", "False", "true" and "True", and
      // bool.Parse accepts all of these spellings.
      return result;
    }
  }
}
