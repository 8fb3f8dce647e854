/*
 * Holds provider-wide registries and the wiring shared by the option sets. The static constructor
 * of Bxl fills C with the common options and records in U the type that handles each upper-case
 * operation name. M assembles the data access stack for a connection. n applies the common
 * options, which Bxr.Initialize reuses for each of its option sets, and names Bxr as the options
 * extension class. Bxv supplies the result columns for bulk insert, update and delete calls and
 * picks its set from the connection's UseAsyncServices setting.
 */
using System;

using EvdeFen.Sql;

namespace dno220X {
  /// <summary>
  /// Code common to the provider
  /// </summary>
  internal class Bxl{
    public static fzv<String, Type> U = new fzv<String, Type>();

    public static EvdeFen.Sql.DbOptionBuilder C = new EvdeFen.Sql.DbOptionBuilder();
    public static fzv<String, Type> D = null;

    static Bxl() {
      // C is filled once, when the class is first used, before any operation type is registered.
      n(C);
      // Keys are full upper-case operation names. For example, the TESTCONNECTION entry maps to
      // Bxu, which runs a fixed SELECT on the customer table through the SuiteQL routine.
      U.d("MELMETRO.NETSUITEADOOPS.GETCONSOLIDATEDEXCHANGERATE", typeof(Bqd));
      U.d("MELMETRO.NETSUITEADOOPS.CREATERESTLETSCHEMA", typeof(BqJ));
      U.d("MELMETRO.NETSUITEADOOPS.CREATESAVEDSEARCHSCHEMA", typeof(BqK));
      U.d("MELMETRO.NETSUITEADOOPS.DELETE", typeof(Bqw));
      U.d("MELMETRO.NETSUITEADOOPS.ENUMERATIONVALUES", typeof(BqT));
      U.d("MELMETRO.NETSUITEADOOPS.EXECUTELOGOUT", typeof(BqG));
      U.d("MELMETRO.NETSUITEADOOPS.EXECUTEOPERATION", typeof(Bqu));
      U.d("MELMETRO.NETSUITEADOOPS.EXECUTERESTLET", typeof(Bqr));
      U.d("MELMETRO.NETSUITEADOOPS.EXECUTESAVEDSEARCH", typeof(Bql));
      U.d("MELMETRO.NETSUITEADOOPS.GETBUDGETEXCHANGERATE", typeof(BqM));
      U.d("MELMETRO.NETSUITEADOOPS.GETCUSTOMFIELDINFORMATION", typeof(BqH));
      U.d("MELMETRO.NETSUITEADOOPS.GETCUSTOMRECORDINFORMATION", typeof(Bqs));
      U.d("MELMETRO.NETSUITEADOOPS.GETCUSTOMSEGMENTINFORMATION", typeof(BqC));
      U.d("MELMETRO.NETSUITEADOOPS.GETCUSTOMTRANSACTIONINFORMATION", typeof(Bqp));
      U.d("MELMETRO.NETSUITEADOOPS.GETDELETED", typeof(Bqz));
      U.d("MELMETRO.NETSUITEADOOPS.GETEXTRATABLEINFO", typeof(BBf));
      U.d("MELMETRO.NETSUITEADOOPS.GETEXTRACOLUMNINFO", typeof(BBo));
      U.d("MELMETRO.NETSUITEADOOPS.GETPOSTINGTRANSACTIONSUMMARY", typeof(BBE));
      U.d("MELMETRO.NETSUITEADOOPS.GETSAVEDSEARCHES", typeof(BBn));
      U.d("MELMETRO.NETSUITEADOOPS.GETTRANSACTIONS", typeof(BBx));
      U.d("MELMETRO.NETSUITEADOOPS.INSERT", typeof(BBy));
      U.d("MELMETRO.NETSUITEADOOPS.LISTCOLUMNS", typeof(BBA));
      U.d("MELMETRO.NETSUITEADOOPS.LISTTABLES", typeof(BBw));
      U.d("MELMETRO.NETSUITEADOOPS.SELECT", typeof(BBM));
      U.d("MELMETRO.NETSUITEADOOPS.UPDATE", typeof(BEo));
      U.d("MELMETRO.NETSUITEADOOPS.SUITEQLQUERY", typeof(Bxn));
      U.d("MELMETRO.NETSUITERESTOPS.LISTCUSTOMFIELDS", typeof(Bxi));
      U.d("MELMETRO.NETSUITERESTOPS.LISTCUSTOMTABLES", typeof(BxA));
      U.d("MELMETRO.NETSUITERESTOPS.TESTCONNECTION", typeof(Bxu));
      U.d("COREOPS.CREATESCHEMA", typeof(dn));
    }

    /// <summary>
    /// Provide a data access layer based on the options provided
    /// </summary>
    /// <param name="connection">Active connection</param>
    /// <param name="options">DataAccessOptions</param>
    /// <returns>IDataAccess</returns>
    public static IDataAccess M(IDataConnection connection, DataAccessOptions options) {
      if (options == DataAccessOptions.EnhancedQuery) {
        // Each layer is built with the connection and the next inner layer, from BBG at the
        // outside down to fyJ, which receives null. EnhancedQuery adds the qfw layer between CC
        // and fyy, and nothing else differs.
        return (new BBG(connection, (new Hr(connection, (new CC(connection, (new qfw(connection, (new fyy(connection, (new fyJ(connection, null))))))))))));
      }

      return (new BBG(connection, (new Hr(connection, (new CC(connection, (new fyy(connection, (new fyJ(connection, null)))))))))); 
    }

    /// <summary>
    /// Common options shared by the provider's option sets
    /// </summary>
    /// <param name="builder">DbOptionBuilder</param>
    public static void n(DbOptionBuilder builder) {
      // All three option sets share these options, so a change here reaches both paging sets and
      // the SuiteQL set. The SuiteQL set applies them after its own settings.
      builder.Config(DbOptions.UseOAuth, "*");
      builder.Config(DbOptions.SourceResolvesBatchSize, true);

      builder.Config(DbOptions.ExternalBulkInfoColumns, typeof(Bxv));
      builder.Config(DbOptions.IsBulkModeSupport, true);

      builder.Config(DbOptions.NormalizationOptions, NormalizationOption.AddToDefaultNormalizations("-TableExprWithQuery"));    
      // Two accepted patterns: a full timestamp with a literal T, milliseconds and a zzz offset
      // such as +02:00, and a date-only form.
      builder.Config(DbOptions.SupportedDateTimeFormats, new String[]{"yyyy-MM-dd'T'HH:mm:ss.fffzzz", "yyyy-MM-dd"});
      builder.Config(DbOptions.NonPropertyOptions, new String[]{"Filter", "QueryOptions", "InlineColumns", "InlineData", "DirectUrl", "SavedSearchId"});
      builder.Config(DbOptions.XAuthProperties, "Password");
      builder.Config(DbOptions.ADOOpsTableAliasAsPrefix, true);
      builder.Config(DbOptions.SchemaProcedures, new String[]{"CreateSavedSearchSchema.MIROREL", "CreateRestletSchema.MIROREL"});
      builder.Config(DbOptions.StandardAggregates, new String[]{"COUNT"});
      // The SuiteQL set configures PseudoColumns with only LastModifiedDate, and that happens
      // before this call runs for that set.
      builder.Config(DbOptions.PseudoColumns, new String[]{"LastModifiedDate", "LastModified", "LineLastModifiedDate"});
      builder.Config(DbOptions.ReplicationSupportDeleted, true);
      builder.Config(DbOptions.CheckCacheUseParentId, true);
      // The SuiteQL set sets this option to false before it calls n, so this true value is
      // configured again for that set.
      builder.Config(DbOptions.SourceResolvesAliases, true);
      builder.Config(DbOptions.SupportsDateLiterals, true);
      builder.Config(DbOptions.SourceResolvesConstantColumns, true);
      builder.Config(DbOptions.BaselineConnectionProperties, new String[]{"AccountId"});

      builder.Config(DbOptions.AdvertiseStatements, new String[]{"SupportGetDeleted=SupportGetDeleted"});
      builder.Config(DbOptions.AllowMultipleSchemas, true);
      builder.Config(DbOptions.VerifyQueryTableQualifier, new String[0]);

      // Bxr.Initialize calls this method for every set it builds, so each set names Bxr again as
      // its extension class.
      builder.Config(DbOptions.ProviderOptionsExtensionClass, typeof(Bxr));
    }
  }

  /// <summary>
  /// Provide information that can be used in a Bulk insert/update/delete call via the ExternalName property
  /// </summary>
  sealed class Bxv : pM, ISupportConnection {
    /// <summary>
    /// Type id of string columns
    /// </summary>
    private const int StringType = 16;

    /// <summary>
    /// An array of ColumnInfo objects
    /// </summary>
    /// <returns>List of Columninfo</returns>
    public ColumnInfo[] Lu() {
      // This reads the connection stored by SetConnection, so SetConnection must run first. The
      // connection is cast to JT and tI is called with "UseAsyncServices". When tI returns true,
      // the four async columns are reported instead of the three sync ones.
      if (((JT)(object)this.connection).tI("UseAsyncServices", false)) {
        return asyncColumns;
      }

      return syncColumns;
    }

    /// <summary>
    /// Store the connection on init
    /// </summary>
    /// <param name="connection">Active connection</param>
    public void SetConnection(IDataConnection connection) {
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
