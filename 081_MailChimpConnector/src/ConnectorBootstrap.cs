/*
 * Configures the connector and builds its data-access stack. The static constructor runs once,
 * before any member of the class is first used. It fills the shared OptionBuilder with
 * normalization, date, authentication and slicing settings, and registers operation names in
 * OperationTypes against the types that handle them. CreateDataAccess starts from a
 * MailChimpDataAccess and wraps it in further layers, each given the connection and the layer
 * before it. The last layer built is the object returned.
 */
using System;
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;


namespace MailChimpConnector
{
  internal class ConnectorBootstrap
  {
    /// <summary>
    /// Filled by the seven G calls in the static constructor; each key's final segment names the
    /// operation, for example TESTCONNECTION pairs with TestConnectionOperation.
    /// </summary>
    public static FilterDictionary<string, Type> OperationTypes = new FilterDictionary<string, Type>();
    public static FilterDictionary<string, Type> FallbackTypes = null;
    public static DbOptionBuilder OptionBuilder = new DbOptionBuilder();

    public static IDataAccess CreateDataAccess(IDataConnection connection, DataAccessOptions options)
    {
      IDataAccess dataAccess;
      // Only EnhancedQuery adds the hck and haU layers (five wrappers in all); every other option
      // value gets the three-wrapper stack of cqi, pw and bU.
      if (options == DataAccessOptions.EnhancedQuery)
      {
        // Innermost layer, built with null as its inner access; every later line passes the
        // previous layer in, so haU, or bU in the other branch, ends up outermost.
        IDataAccess access = new MailChimpDataAccess(connection, null);
        access = new cqi(connection, access);
        access = new hck(connection, access);
        access = new pw(connection, access);
        access = new bU(connection, access);
        dataAccess = new haU(connection, access);
      }
      else
      {
        IDataAccess access = new MailChimpDataAccess(connection, null);
        access = new cqi(connection, access);
        access = new pw(connection, access);
        dataAccess = new bU(connection, access);
      }
      return dataAccess;
    }

    static ConnectorBootstrap()
    {
      DbOptionBuilder dbOptionBuilder1 = ConnectorBootstrap.OptionBuilder;
      DbOptions index1 = DbOptions.NormalizationOptions;
      object obj1 = (object)NormalizationOption.DEFAULT_NORMALIZATIONS;
      dbOptionBuilder1.Config(index1, obj1);

      DbOptionBuilder dbOptionBuilder2 = ConnectorBootstrap.OptionBuilder;
      DbOptions index2 = DbOptions.NormalizationDateFormats;
      // A .NET custom format for ISO-8601 timestamps that carry a UTC offset, where zzz renders an
      // offset such as +02:00.
      string[] strArray1 = new string[1] { "yyyy-MM-dd'T'HH:mm:sszzz" };
      dbOptionBuilder2.Config(index2, (object)strArray1);

      ConnectorBootstrap.OptionBuilder.Config(DbOptions.AllowListExtraColumns, (object)true);
      ConnectorBootstrap.OptionBuilder.Config(DbOptions.XAuthProperties, "APIKey");
      ConnectorBootstrap.OptionBuilder.Config(DbOptions.UseOAuth, "*");

      DbOptionBuilder dbOptionBuilder3 = ConnectorBootstrap.OptionBuilder;
      DbOptions index3 = DbOptions.UseColumnFullName;
      string[] strArray2 = new string[1] { "Datacenter" };
      dbOptionBuilder3.Config(index3, (object)strArray2);

      DbOptionBuilder dbOptionBuilder4 = ConnectorBootstrap.OptionBuilder;
      DbOptions index4 = DbOptions.DateTimeColumns;
      string[] strArray3 = new string[2] { "datefrom", "dateto" };
      dbOptionBuilder4.Config(index4, (object)strArray3);
      // A Type is passed rather than an instance; TableKeyColumns holds the per-table key column
      // lists.
      ConnectorBootstrap.OptionBuilder.Config(DbOptions.QuerySlicer, typeof(TableKeyColumns));

      ConnectorBootstrap.OperationTypes.G("MELMETRO.MAILCHIMPADOOPS.OAUTH", typeof(OAuthOperation));
      ConnectorBootstrap.OperationTypes.G("MELMETRO.MAILCHIMPADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
      ConnectorBootstrap.OperationTypes.G("MELMETRO.MAILCHIMPADOOPS.EXECUTEOPERATION", typeof(SelectQueryExecutor));
      ConnectorBootstrap.OperationTypes.G("MELMETRO.MAILCHIMPADOOPS.LISTTABLES", typeof(TablesSchemaReader));
      ConnectorBootstrap.OperationTypes.G("MELMETRO.MAILCHIMPADOOPS.LISTVIEWS", typeof(ViewsSchemaReader));
      ConnectorBootstrap.OperationTypes.G("MELMETRO.MAILCHIMPADOOPS.LISTTABLECOLUMNS", typeof(ColumnsSchemaReader));
      ConnectorBootstrap.OperationTypes.G("MELMETRO.MAILCHIMPADOOPS.EXECUTESTOREDPROCEDURE", typeof(MessageSendExecutor));
    }
  }
}
