namespace EvdeFen.Sql;

using System;

using System.Runtime.InteropServices;

/// <summary>
/// <p>
/// Provider configurations to be used within the database provider
/// Makes use of the <see cref="DataContext#set_DataOptions(DbOptions, bool)">DataContext.set_DataOptions(DbOptions, boolean)</see> method.
/// </p>
/// </summary>
public enum DbOptions
{
  /// <summary>
  /// <p>
  /// Returns table alias to use as a prefix for full joins in
  /// defined ADO.NET data tables.
  /// </p>
  /// <p>
  /// <b>True</b> Returns columns prefixed with original table name.
  /// <b>False</b> Returns columns prefixed with alias" if set, or original table name.
  /// </p>
  /// <p>
  /// Only takes effect if EasyADONETSupport is set to <see langword="true"/>.
  /// </p>
  /// </summary>
  ADOOpsFullColumnNameForJoins,
  /// <summary>
  /// <p>
  /// Returns table alias to use as a prefix in defined ADO.NET data tables.
  /// </p>
  /// <p>
  /// <b>True</b> Use table alias to use as a prefix in defined ADO.NET data tables.
  /// <b>False</b> Do not use table alias to use as a prefix in defined ADO.NET data tables.
  /// </p>
  /// <p>
  /// Only takes effect if EasyADONETSupport is set to <see langword="true"/>.
  /// </p>
  /// </summary>
  ADOOpsTableAliasAsPrefix,
  /// <summary>
  /// Value 2, because the two ADOOps members above take 0 and 1. Every option is read back through
  /// GetDbOption as object, so the expected type of each value is agreed outside this enum, and a
  /// wrong cast fails only at run time.
  /// </summary>
  AllowDateLiterals,
  AllowListExtraColumns,
  AllowMultipleSchemas,
  AllowUpdatesWithoutKey,
  AllowUpdateKeys,
  AllowUpdateView,
  AllowNormalizeSQL,
  AllowEvaluateCriteria,
  AllowScalarFunctions,
  /// <summary>
  /// Allow passing queries directly to the server.
  /// 
  /// Used when query is a stored procedure and query pass through is allowed.
  /// True if query pass through is allowed
  /// </summary>
  AllowQueryPassThroughForSP,
  AltQueryProcessor,
  /// <summary>
  /// Stores the batch operation mode to use
  /// <see langword="null"/> use the default
  /// </summary>
  BatchOperationMode,
  /// <summary>
  /// <p>
  /// Returns the binary data format to be used on the "result set" and
  /// <see cref="DataAccess#query_parameters()">DataAccess.query_parameters()</see>
  /// </p>
  /// </summary>
  BinaryDataFormat,
  /// <summary>
  /// <p>
  /// Stores the binary data to be used on the "result set" or
  /// <see cref="DataAccess#query_parameters()">DataAccess.query_parameters()</see>
  /// to invoke the <see cref="connection()">connection()</see> methods.<br/>
  /// <b>0</b> The binary data is converted to a string using the UTF-8 character encoding (platform default).
  /// <b>1</b> The binary data is converted to a string using the Latin-1 encoding.
  /// <b>2</b> The binary data is shown as a hexadecimal representation of the data
  /// </p>
  /// </summary>
  BinaryDataOperation,
  /// <summary>
  /// Value 16. This is a separate key from KeyProperties further down, and the two are set and read
  /// independently.
  /// </summary>
  CacheKeyProperties,
  /// <summary>
  /// Enables retrieval of metadata using INFORMATION_SCHEMA.
  /// </summary>
  CacheMetadataSchemas,
  /// <summary>
  /// Enables retrieval of metadata using INFORMATION_SCHEMA.
  /// </summary>
  CacheMetadataTables,
  /// <summary>
  /// Enables retrieval of metadata using INFORMATION_SCHEMA.
  /// </summary>
  CacheMetadataTableColumns,
  /// <summary>
  /// Enables retrieval of metadata using INFORMATION_SCHEMA.
  /// </summary>
  CacheMetadataProcedures,
  /// <summary>
  /// Enables retrieval of metadata using INFORMATION_SCHEMA.
  /// </summary>
  CacheMetadataProcedureParameters,
  /// <summary>
  /// Enables retrieval of metadata using INFORMATION_SCHEMA.
  /// </summary>
  CacheMetadataFunctions,
  /// <summary>
  /// Enables retrieval of metadata using INFORMATION_SCHEMA.
  /// </summary>
  CacheMetadataFunctionParameters,
  /// <summary>
  /// Enables retrieval of metadata using INFORMATION_SCHEMA.
  /// </summary>
  CacheMetadataIndex,
  CaseSensitive,
  /// <summary>
  /// <p>Catalog user specified Option.</p>
  /// <p>Overrides the catalog value using the connection.</p>
  /// </summary>
  CatalogProperty,
  CheckNumericDateRanges,
  ClusterManager,
  CultureName,
  CustomizedProviderFunctionFilter,
  CustomizedSysCatalogs,
  CustomizedSysSchemas,
  CustomizedSysTableColumns,
  CustomizedSysViewColumns,
  CustomizedSysTables,
  CustomizedSysViews,
  CustomizedProcedures,
  CustomizedProcedureParameters,
  CustomizedTableTypeExtension,
  CustomizedCapabilities,
  CustomizedOAuthSchemes,
  CustomizedServerOAuth,
  /// <summary>
  /// Value 43. The order here is not strictly alphabetical, since CheckCacheUseParentId and
  /// ClientPagingMode follow this member. Numbers come from position, so sorting or inserting
  /// renumbers every later option, and a stored or passed number would then name a different
  /// option.
  /// </summary>
  CustomTokenStores,
  /// <summary>
  /// Allow query cache .
  /// </summary>
  CheckCacheUseParentId,
  /// <summary>
  /// <p>
  /// Provider client paging mode for pre/post fetch.
  /// </p>
  /// <p>
  /// Only takes effect when client page is enabled. When pre-fetch is enabled, the provider  boundless
  /// results in the background. For this type of result sets, random backward paging operation is expensive.
  /// When post-fetch is enable, the provider fetches the requested page result to return during the paging operation.
  /// When "auto" is selected, pre-fetch is overridden if a query is suspected to have strict paging requirements. The
  /// suspicion is made by whether "ORDER BY", "OFFSET", or "LIMIT" are present in the query. The post-fetch will be
  /// used.
  /// </p>
  /// <ul>
  /// <li>0 - "pre-fetch" follows the InSQL engine and fetches whole page result in the background</li>
  /// <li>1 - "post-fetch" only fetches the pages when they have been requested</li>
  /// <li>2 - "auto" selects the correct method based upon suspected paging requirements</li>
  /// </ul>
  /// </summary>
  ClientPagingMode,
  /// <summary>
  /// Automatically create procedures with schema information as output parameters.
  /// </summary>
  CreateSchemaProcedures,
  CriteriaDateFilter,
  DataTypeExtensionClass,
  DataContextChain,
  DefaultCatalog,
  Dialect,
  DisableAutoCommitInBatch,
  DisableEngineOptimization,
  EnableEFAdvancedQuery,
  EnableScriptManagerValidation,
  ExpandAsteriskColumn,
  ExternalBulkInfoColumns,
  ExpandCatalogSchemas,
  /// <summary>
  /// Configure the page size that will be used when paging.
  /// </summary>
  FixedPageSize,
  /// <summary>
  /// Controls whether to enable flexible schema mode.
  /// <p>
  /// <see langword="true"/> String columns for the tables that are created on the fly should be varying length
  /// <see langword="false"/> String columns for the tables that are created on the fly should be fixed length to the size defined in table metadata
  /// </p>
  /// </summary>
  FlexibleSchema,
  FunctionResolverExtension,
  HasDynamicProperty,
  HasEmbeddedOAuthToken,
  /// <summary>
  /// Declared before IdentifierOpenQuote, so the close quote has the lower value. Code must name
  /// each member of the pair rather than step from one to the other.
  /// </summary>
  IdentifierCloseQuote,
  IdentifierOpenQuote,
  IdentifierPattern,
  /// <summary>
  /// Insert, Update and Delete behaviors are grouped by statement kind instead of sorted. Keep the
  /// three adjacent and in this order to keep their values.
  /// </summary>
  InsertOptimizationBehavior,
  UpdateOptimizationBehavior,
  DeleteOptimizationBehavior,
  DisplayJdbcDbUrlPattern,
  JdbcDbUrlPattern,
  KeyProperties,
  /// <summary>
  /// <p>Query level caching before fetching all rows, set to '-1' to enable cascading cache, '0' to disable caching.</p>
  /// </summary>
  MaxCachePageCount,
  /// <summary>
  /// Sets the maximum number of retries the connection will attempt
  /// </summary>
  MaximumRequestRetries,
  /// <summary>
  /// <p>
  /// Maximum key column size (set to -1 for nolimit).
  /// In some case, key column size constraint use as a compound key, and compare in in-memory.
  /// This make memory pressure when compare in-memory. Source provider can set maximum key column size
  /// during evaluaion stage. Specify less than zero value for bypass this option
  /// </p>
  /// </summary>
  MaxKeyColumnSize,
  MergeAlways,
  NewGeneralEvaluation,
  NormalizationOptions,
  NumericFunctions,
  /// <summary>
  /// Forces grant type with the given credentials
  /// </summary>
  OAuthGrantType,
  /// <summary>
  /// Percentage of when the refresh token should be refreshed (at 100 the refresh will always be refreshed before timeout, at 1, the refresh token is refreshed only after the refresh token times out)
  /// </summary>
  OAuthRefreshPercent,
  OptimizationEtc,
  /// <summary>
  /// <p>
  /// Source for page size value to control the pagination behavior of algorithms.
  /// </p>
  /// <p>
  /// <b>0</b> The source to control page size is engine-based.
  /// <b>1</b> The source to control page size is fixed, source of control is provider-based.
  /// </p>
  /// </summary>
  PageSizeValueSource,
  ParallelLevel,
  ParallelPageProviderQueueSize,
  /// <summary>
  /// Provider specific parameter markers.
  /// Normally, parameter markers use '?' format. ex) select ST,* from Sector where ST>? and ST<?
  /// However, some drivers use '$1, $2' or ':x, :y' format.
  /// 0='?' , 1='$1, $2', 2=':x,:y' default '?'.
  /// </summary>
  ParameterMarkerFormat,
  /// <summary>
  /// <p>
  /// Provider specific parameter name max length . Set to -1 to unlimited. Default value 30
  /// </p>
  /// </summary>
  ParameterNameMaxLength,
  /// <summary>
  /// 0=JFlex, 1=Antlr
  /// </summary>
  ParseSql,
  PersistingInternalTables,
  PreferredCacheOptions,
  /// <summary>
  /// These are distinct keys from PreferNETDateFormat and PreferNETTimeFormat below, and each is
  /// looked up by its own member.
  /// </summary>
  PreferredDateFormats,
  PreferredTimeFormats,
  PreferNETDateFormat,
  PreferNETTimeFormat,
  ProviderOptionsExtensionClass,
  PseudoColumns,
  PseudoFunctions,
  PseudoTableProvider,
  /// <summary>
  /// Sets the prefetch strategy to be used.
  /// </summary>
  PagingMode,
  /// <summary>
  /// Follows PagingMode rather than the other Page members above, and its value depends on that
  /// position.
  /// </summary>
  PageBufferMaxPages,
  QueryEvaluation,
  QueryFullMetadata,
  QueryPassthroughAlternativeName,
  QuerySlicer,
  /// <summary>
  /// Enables or disables procedure renaming to call SQLProcedures and SQLProcedureColumns.
  /// </summary>
  RebuildSPIntoCall,
  /// <summary>
  /// Enables or disables Exec renaming to call SQLProcedures and SQLProcedureColumns.
  /// </summary>
  RebuildExecIntoCall,
  /// <summary>
  /// Replicates the processing of individual records when an error occurs.
  /// </summary>
  ReplicateQueryIndividualRecords,
  ReplicationGetDeletedBuffer,
  ReplicationMaxDateQuery,
  ReplicationMaxFunction,
  ReplicationMinDateQuery,
  ReplicationMinFunction,
  ReplicationStartDate,
  ReplicationSkipGetDeleted,
  ReplicationSupportDeleted,
  ReplicationTimeCheckColumns,
  /// <summary>
  /// Sits inside the Replication block despite its name. Moving it to its alphabetical place would
  /// shift the value of every member after it.
  /// </summary>
  IgnoreIntervalsOnInitialReplicate,
  /// <summary>
  /// Defines whether providers should replaces invalid dates like "0000-00-00" with null.
  /// </summary>
  ReplicationReplaceInvalidDatesWithNull,
  /// <summary>
  /// Prohibits replicating tables to be skipped.
  /// </summary>
  ReplicationSkipTables,
  ReportsGMTTime,
  RequiresInputArgs,
  RetryWaitTime,
  ResetSchemaCacheOnDDL,
  MIRORELKnownOperations,
  /// <summary>
  /// <p>
  /// Whether or not result sets will include the schema in a comment.
  /// </p>
  /// </summary>
  ResultsIncludeSchema,
  SchemaProperty,
  ServerSideFunctions,
  /// <summary>
  /// Defines whether the provider should sort the result by procedure names.
  /// </summary>
  SortProcedures,
  /// <summary>
  /// Defines whether the provider should sort the result by table names.
  /// </summary>
  SortTables,
  /// <summary>
  /// <p>
  /// Format string for parsing datetime values within a source.
  /// </p>
  /// <p>
  /// The value of this configuration is passed to various metadata queries and the SourceResolves functions
  /// so that it can be used to specify the correct parameter to parse dates and timestamps that are retrieved
  /// from the source or passed to functions.
  /// </p>
  /// <p>
  /// Examples: <c>"yyyy-MM-dd'T'HH:mm:ss"</c> or <c>"dd/MM/yyyy h:mi:ss"</c>
  /// </p>
  /// </summary>
  SourceDatetimeStringFormat,
  /// <summary>
  /// The local datetime, date and time formats are separate keys from SourceDatetimeStringFormat
  /// above, and each is read on its own.
  /// </summary>
  SourceLocalDatetimeStringFormat,
  SourceDateStringFormat,
  SourceTimeStringFormat,
  /// <summary>
  /// <p>
  /// Specifies to using source database transaction isolation when supporting aliases methods in the source.
  /// </p>
  /// <p>
  /// <b>'true'</b> Engine will execute all of the support query in the same source database transaction,
  /// the retrieved alias can override the source database transaction isolation.
  /// <b>'false'</b> Engine does not take source database transaction into consideration.
  /// </p>
  /// </summary>
  SourceResolvesAliases,
  /// <summary>
  /// Inform the engine that the IN values in the SQL source can be executed in a batched manner.
  /// </summary>
  SourceResolvesBatchSize,
  /// <summary>
  /// Inform the engine that the SQL source it can resolve the column expression with constant value.
  /// </summary>
  SourceResolvesConstantColumns,
  SourceResolvesFunctions,
  SQLDialectCustomCompareOp,
  SQLCapabilityCriteria,
  SSISSourceDefineClass,
  StatementFactory,
  StringFunctions,
  SupportsAccessMultipleIdSelect,
  SupportsDateLiterals,
  SupportDeleteAll,
  SupportEnhancedSql,
  SupportLastResultQuery,
  SupportLocalDateTime,
  SupportIntervalExpressions,
  SupportInsertWithoutCreateTable,
  SupportMetaQueryFilter,
  SupportMetaSchemaFilter,
  SupportNoTableQuery,
  SupportPreparedQuerySchema,
  /// <summary>
  /// Controls whether the provider supports returning just the schema as a response.
  /// When this is false the verbose setting that returns schema as part of
  /// the response still works as normal.
  /// </summary>
  SupportSchemaOnlyQuery,
  /// <summary>
  /// Supports* and Support* spellings are mixed in this enum. No member aliases another, so spell
  /// each one exactly.
  /// </summary>
  SupportsMultipleCatalogs,
  SupportsMultipleSchemas,
  SupportsNegativePrecisionScale,
  SupportsOnlyCatalogOrSchema,
  SupportTransaction,
  SupportsMetadataTableExactFilter,
  SupportIndexInProvider,
  SupportServerFuncWithSeparateParams,
  SystemFunctions,
  TestConnectionOp,
  TimeDateFunctions,
  UpdateQueryKeyColumnProvider,
  /// <summary>
  /// Pairs with UpdateQueryKeyColumnProvider above; the update and delete keys are separate
  /// options.
  /// </summary>
  DeleteQueryKeyColumnProvider,
  UseConnectionPooling,
  UseGMTForDates,
  UseInputCatAndScheInProcedures,
  UseInternalName,
  UseICoreConnectionInProvider,
  UseMappedInput,
  UseNewHttpApi,
  UseNewResultSetPolicy,
  UseOAuth,
  UseMIRORELTime,
  UseSSL,
  /// <summary>
  /// Allow processing date in the default time zone instead of UTC.
  /// </summary>
  UseTimeZoneForTime,
  UseVectorItemsInBatch,
  /// <summary>
  /// Enables or disables the new batching implementation.
  /// </summary>
  UseNewBatch,
  /// <summary>
  /// <p>
  /// Indicate opening and closing quote for identifiers that are used in stored procedure calling.
  /// </p>
  /// <p>
  /// <p>
  /// Example: <c>"\"$1\".\"$2\""</c>
  /// </p>
  /// </p>
  /// </summary>
  UseStoredProcedureIdentifiers,
  /// <summary>
  /// <p>
  /// Controls whether to check storedProcedure parameter.
  /// When stored procedure schema is available, we validate the procedure parameter first.
  /// </p>
  /// <p>
  /// <p>
  /// <see langword="true"/> check every parameter used in procedure.
  /// Normally This option makes inserting and updating stored procedure error.
  /// Since at that time, user cannot provide 'return' parameter.
  /// <see langword="false"/> do not include a 'return' parameter for inserting or updating
  /// </p>
  /// </p>
  /// </summary>
  ValidateStoredProcedure,
  /// <summary>
  /// Insert, update and column-type validation are separate keys from ValidateStoredProcedure above
  /// and from each other.
  /// </summary>
  ValidateInsertColumns,
  ValidateUpdateColumns,
  ValidateColumnType,
  /// <summary>
  /// The update query now defaults using the table name instead of the <see cref="QueryExpressionBinary.and">QueryExpressionBinary.and</see> (qualifier
  /// if specified. This is due to some sources expecting the qualifier when tables are specified as catalog.schema.table.
  /// 
  /// Also allow configuration of this behaviour in ADO.NET providers called internally by SSIS provider.
  /// </summary>
  VerifyQueryTableQualifier,
  XAuthProperties,
  /// <summary>
  /// HTTP InputStream buffer size.
  /// </summary>
  HttpInBufferSize,
  SQLKeywords,
  /// <summary>
  /// Second to last. A new option belongs after EnforceStoredProcedureOutputSchema, the only place
  /// where adding one keeps every existing value.
  /// </summary>
  ThrowsTokenStoreException,
  /// <summary>
  /// <p>
  /// Controls whether to check storedProcedure output parameters with schema information.
  /// When stored procedure output parameters are available, we validate the procedure parameter first.
  /// </p>
  /// </summary>
  EnforceStoredProcedureOutputSchema,
  // Options that provider parts set (012, 057, 058, 062, 063, 064, 065, 066, 067, 070, 072, 073, 075, 077, 079, 080, 081, 084, 085, 089, 094, 095, 097, 100, 102).
  DATE_TIME_PARSER_FORMAT,
  IsBulkModeSupport,
  ListingReports,
  ReplicationReferenceColumns,
  ReplicationExporterOnlyTables,
  ReplicationAllowedHostname,
  RequiredConnectionProperties,
  TransactionSupport,
  SupportedNormalizations,
  UnsupportedFeatures,
  PrimaryKeyColumnNames,
  DocumentTableSchemaName,
  RequiredPrivilegeTables,
  ObfuscationFields,
  CreateSchemaCommandScriptFiles,
  SupportedDateTimeFormats,
  Exclusive,
  NormalizationDateFormats,
  UseColumnFullName,
  DateTimeColumns,
  DateTimeFormats,
  NormalizerConfigurations,
  AggregateEngine,
  AuthenticatedDatasources,
  CachedMetadataTypes,
  MetadataConnectionProperties,
  ExtraColumnInfoMappings,
  TimeStampFormat,
  DynamicColumns,
  NonDefaultOWNERKeyWords,
  RefreshTokenOverloads,
  DbDateFormatsToTry,
  RequiredProperties,
  SortableDateTimeFields,
  DateTimeFormat,
  CustomSchemaFileName,
  ServerSideGroupedColumns,
  SetAggregateResults,
  DerivedColumns,
  OLAPMetadataColumnNames,
  DateTimeConversionFormats,
  SpecialOptions,
  SensitiveProperties,
  ColumnMappings,
  ConnectionPropertyKeyOrder,
  DelayedOfflineFilters,
  LinkedToDefaultInputs,
  OLAPHelpers,
  VirtualTables,
  DateFormats,
  ReplicationLastModifiedColumns,
  CreateSchemaConfigurations,
  IgnoreOperation,
  ReplicationMetadataColumns,
  ReplicationSupportedConfigurations,
  SupportEnhancedSQL,
  SystemColumns,
  SupportedDataModifyModel,
  ConnectionRequiredProperties,
  AggregateFunctions,
  AdvertiseStatements,
  BaselineConnectionProperties,
  NonPropertyOptions,
  SchemaProcedures,
  StandardAggregates,
  CreateSchemaType,
  RowScanDepthMap,
  StartIndexMap,
  NoPageCount,
  OAuth4DOptions,
  ReportTimeCheckColumn,
  AllowAdvancedBatch,
  SchemaAffectingProperties,
  ColumnAttributeMappings,
  ExtraColumnAttributes,
  ExtraConnectionProperties,
  DynamicSchemaTables,
  HiddenSchemaFiles,
  APICallLimit,
  SystemTables,
  Server,
  Tables,
  ShowOtherExtraInfo,
  EnableCachedQueryMetadata,
  AllowUpdateWithSubQuery
}
