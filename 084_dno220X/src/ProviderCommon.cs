/*
 * Holds the provider's shared setup. The static constructor configures the builder C through n and
 * fills U with routine names, each paired with a procedure type. M assembles the data-access layer
 * as a chain of wrappers around OperationDataAccess. n sets the options that each option set in
 * ProviderOptionsExtension either starts from or ends with. BulkExternalNameInfo supplies the
 * result columns for bulk calls, choosing between two fixed column lists by a property of the
 * connection it was given. The static constructor runs before any static member is first used, so
 * U and C are filled before anything reads them.
 */
using System;

using EvdeFen.Sql;

namespace dno220X {
  /// <summary>
  /// Code common to the provider
  /// </summary>
  internal class ProviderCommon{
    /// <summary>
    /// Fully qualified upper-case routine names, each paired with a procedure type; the static
    /// constructor adds every entry, one per name.
    /// </summary>
    public static fzv<String, Type> U = new fzv<String, Type>();

    public static EvdeFen.Sql.DbOptionBuilder C = new EvdeFen.Sql.DbOptionBuilder();
    public static fzv<String, Type> D = null;

    /// <summary>
    /// C is configured before any names are registered, and both happen once, on first use of the
    /// class.
    /// </summary>
    static ProviderCommon() {
      n(C);
      U.d("MELMETRO.NETSUITEADOOPS.GETCONSOLIDATEDEXCHANGERATE", typeof(GetConsolidatedExchangeRateProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.CREATERESTLETSCHEMA", typeof(CreateRestletSchemaProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.CREATESAVEDSEARCHSCHEMA", typeof(CreateSavedSearchSchemaProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.DELETE", typeof(DeleteProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.ENUMERATIONVALUES", typeof(EnumerationValuesProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.EXECUTELOGOUT", typeof(ExecuteLogoutProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.EXECUTEOPERATION", typeof(ExecuteOperationProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.EXECUTERESTLET", typeof(ExecuteRestletProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.EXECUTESAVEDSEARCH", typeof(ExecuteSavedSearchProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETBUDGETEXCHANGERATE", typeof(GetBudgetExchangeRateProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETCUSTOMFIELDINFORMATION", typeof(GetCustomFieldInformationProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETCUSTOMRECORDINFORMATION", typeof(GetCustomRecordInformationProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETCUSTOMSEGMENTINFORMATION", typeof(GetCustomSegmentInformationProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETCUSTOMTRANSACTIONINFORMATION", typeof(GetCustomTransactionInformationProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETDELETED", typeof(GetDeletedProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETEXTRATABLEINFO", typeof(GetExtraTableInfoProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETEXTRACOLUMNINFO", typeof(GetExtraColumnInfoProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETPOSTINGTRANSACTIONSUMMARY", typeof(GetPostingTransactionSummaryProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETSAVEDSEARCHES", typeof(GetSavedSearchesProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.GETTRANSACTIONS", typeof(GetTransactionsProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.INSERT", typeof(InsertProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.LISTCOLUMNS", typeof(ListColumnsProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.LISTTABLES", typeof(ListTablesProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.SELECT", typeof(SelectProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.UPDATE", typeof(UpdateProcedure));
      U.d("MELMETRO.NETSUITEADOOPS.SUITEQLQUERY", typeof(SuiteQlQueryProcedure));
      U.d("MELMETRO.NETSUITERESTOPS.LISTCUSTOMFIELDS", typeof(ListCustomFieldsProcedure));
      U.d("MELMETRO.NETSUITERESTOPS.LISTCUSTOMTABLES", typeof(ListCustomTablesProcedure));
      U.d("MELMETRO.NETSUITERESTOPS.TESTCONNECTION", typeof(TestConnectionProcedure));
      U.d("COREOPS.CREATESCHEMA", typeof(CreateSchemaProcedure));
    }

    /// <summary>
    /// Provide a data access layer based on the options provided
    /// </summary>
    /// <param name="connection">Active connection</param>
    /// <param name="options">DataAccessOptions</param>
    /// <returns>IDataAccess</returns>
    public static IDataAccess M(IDataConnection connection, DataAccessOptions options) {
      // EnhancedQuery differs from every other option by one extra layer, qfw, placed between CC
      // and fyy; the other layers and their order are the same in both chains.
      if (options == DataAccessOptions.EnhancedQuery) {
        // Each constructor takes the connection and the layer it wraps, so DeletedRecordsDateBound
        // is outermost and OperationDataAccess, given null as its inner layer, is innermost.
        return (new DeletedRecordsDateBound(connection, (new Hr(connection, (new CC(connection, (new qfw(connection, (new fyy(connection, (new OperationDataAccess(connection, null))))))))))));
      }

      return (new DeletedRecordsDateBound(connection, (new Hr(connection, (new CC(connection, (new fyy(connection, (new OperationDataAccess(connection, null)))))))))); 
    }

    /// <summary>
    /// Common options shared by the provider's option sets
    /// </summary>
    /// <param name="builder">DbOptionBuilder</param>
    public static void n(DbOptionBuilder builder) {
      // Besides configuring the static builder C, n is called by
      // ProviderOptionsExtension.Initialize for each of its three builders. For parallelpaging and
      // serialpaging it runs first, and for suiteqloptions it runs after that set's own values.
      // Several keys, such as SourceResolvesAliases, PseudoColumns, NormalizationOptions and
      // UseOAuth, are given both by n and by the suiteqloptions set.
      builder.Config(DbOptions.UseOAuth, "*");
      builder.Config(DbOptions.SourceResolvesBatchSize, true);

      builder.Config(DbOptions.ExternalBulkInfoColumns, typeof(BulkExternalNameInfo));
      builder.Config(DbOptions.IsBulkModeSupport, true);

      builder.Config(DbOptions.NormalizationOptions, NormalizationOption.AddToDefaultNormalizations("-TableExprWithQuery"));    
      // Two accepted patterns: a full timestamp with milliseconds and offset, and a date alone.
      builder.Config(DbOptions.SupportedDateTimeFormats, new String[]{"yyyy-MM-dd'T'HH:mm:ss.fffzzz", "yyyy-MM-dd"});
      builder.Config(DbOptions.NonPropertyOptions, new String[]{"Filter", "QueryOptions", "InlineColumns", "InlineData", "DirectUrl", "SavedSearchId"});
      builder.Config(DbOptions.XAuthProperties, "Password");
      builder.Config(DbOptions.ADOOpsTableAliasAsPrefix, true);
      builder.Config(DbOptions.SchemaProcedures, new String[]{"CreateSavedSearchSchema.MIROREL", "CreateRestletSchema.MIROREL"});
      builder.Config(DbOptions.StandardAggregates, new String[]{"COUNT"});
      builder.Config(DbOptions.PseudoColumns, new String[]{"LastModifiedDate", "LastModified", "LineLastModifiedDate"});
      builder.Config(DbOptions.ReplicationSupportDeleted, true);
      builder.Config(DbOptions.CheckCacheUseParentId, true);
      builder.Config(DbOptions.SourceResolvesAliases, true);
      builder.Config(DbOptions.SupportsDateLiterals, true);
      builder.Config(DbOptions.SourceResolvesConstantColumns, true);
      builder.Config(DbOptions.BaselineConnectionProperties, new String[]{"AccountId"});

      builder.Config(DbOptions.AdvertiseStatements, new String[]{"SupportGetDeleted=SupportGetDeleted"});
      builder.Config(DbOptions.AllowMultipleSchemas, true);
      builder.Config(DbOptions.VerifyQueryTableQualifier, new String[0]);

      // Points back at ProviderOptionsExtension, whose Initialize itself calls n.
      builder.Config(DbOptions.ProviderOptionsExtensionClass, typeof(ProviderOptionsExtension));
    }
  }

  /// <summary>
  /// Provide information that can be used in a Bulk insert/update/delete call via the ExternalName property
  /// </summary>
  sealed class BulkExternalNameInfo : BulkInfoBase, ISupportConnection {
    /// <summary>
    /// Type id of string columns
    /// </summary>
    private const int StringType = 16;

    /// <summary>
    /// An array of ColumnInfo objects
    /// </summary>
    /// <returns>List of Columninfo</returns>
    public ColumnInfo[] Lu() {
      // The cast goes through object to JT, so it compiles for any type and throws
      // InvalidCastException at run time if the connection is not a JT. Without a prior
      // SetConnection the field is null and the tI call throws.
      if (((JT)(object)this.connection).tI("UseAsyncServices", false)) {
        return asyncColumns;
      }

      // The arrays are static and shared by every instance, so changing an element changes it for
      // all callers; this branch reports InternalId, ExternalId and ListId.
      return syncColumns;
    }

    /// <summary>
    /// Store the connection on init
    /// </summary>
    /// <param name="connection">Active connection</param>
    public void SetConnection(IDataConnection connection) {
      // Must run before Lu, which reads this field.
      this.connection = connection;
    }

    /// <summary>
    /// The stored connection
    /// </summary>
    /// <returns>Active connection</returns>
    public IDataConnection GetConnection() {
      IDataConnection accessor_entry = this.connection;
      return accessor_entry;
    }

    /// <summary>
    /// Set only by SetConnection; null until then.
    /// </summary>
    private IDataConnection connection;

    /// <summary>
    /// Columns reported when asynchronous services are used
    /// </summary>
    private static ColumnInfo[] asyncColumns = new ColumnInfo[]{new ColumnInfo("AffectedRows", StringType, 255), new ColumnInfo("Status", StringType, 30), new ColumnInfo("JobId", StringType, 30), new ColumnInfo("TableName", StringType, 255)};

    /// <summary>
    /// Columns reported otherwise
    /// </summary>
    private static ColumnInfo[] syncColumns = new ColumnInfo[]{new ColumnInfo("InternalId", StringType, 30), new ColumnInfo("ExternalId", StringType, 30), new ColumnInfo("ListId", StringType, 1)};
  }
}
