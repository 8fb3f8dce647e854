using EvdeFen.Sql;

namespace ew220P
{
  internal class ProviderSetup
  {
    public static IDataAccess f(IDataConnection connection, DataAccessOptions options)
    {
      var access = OperationDataAccess.X(connection, options, (IDataAccess)null);
      return access;
    }

    /// <summary>
    /// The static class mappings for this provider. It maps command texts to implementing classes.
    /// </summary>
    public static fZA<string, System.Type> Q = new fZA<string, System.Type>();
    /// <summary>
    /// This map starts as null, while Q is created and filled in the static constructor.
    /// </summary>
    public static fZA<string, System.Type> s = null;

    /// <summary>
    /// The built custom database options for this provider.
    /// </summary>
    public static DbOptionBuilder U = new DbOptionBuilder();

    /// <summary>
    /// Provider-wide options and the command map are built once, before first use of the class.
    /// </summary>
    static ProviderSetup()
    {
      // Registers a DOCUMENT entry with the numbers 16, 1 and 1.
      ProviderDataTypes.S(new DataTypeInfo("DOCUMENT", 16, 1, 1));

      // Specifies the default normalization options used by the provider.
      U.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);

      // Specifies the default columns that comprise a table's supposed primary key in the absence of declared keys.
      U.Config(DbOptions.PrimaryKeyColumnNames, new string[] { CloudantHelpers.C });

      // Supplies a set of criteria used to evaluate the support for SQL features for the data source.
      U.Config(DbOptions.SQLCapabilityCriteria, QueryEvaluatorBase.bcs);

      // Specifies the type used to evaluate queries.
      U.Config(DbOptions.QueryEvaluation, typeof(QueryEvaluator));

      // Specifies the metadata schema name for document tables.
      U.Config(DbOptions.DocumentTableSchemaName, new string[] { "DOCUMENT" });

      // Specifies that the provider should not reports GMT Time.
      U.Config(DbOptions.ReportsGMTTime, false);

      // Specifies the privilege tables required for the user executing the commands.
      U.Config(DbOptions.RequiredPrivilegeTables, new string[] { "User" });

      // Specifies the paging mode that the provider uses when retrieving pages of results.
      U.Config(DbOptions.PagingMode, fAv.o);

      // Specifies the fields whose values are kept obscured in memory.
      U.Config(DbOptions.ObfuscationFields, new string[] { "User", "Password" });

      // Allows the data provider to have embedded oauth credentials
      U.Config(DbOptions.HasEmbeddedOAuthToken, true);

      // Specifies the Stored OAuth
      U.Config(DbOptions.UseOAuth, "*");

      // Specifies the class that maps the connection settings to additional database options.
      U.Config(DbOptions.ProviderOptionsExtensionClass, typeof(ProviderOptionsExtension));

      // Specifies the script file to use when running the Create Schema command.
      U.Config(DbOptions.CreateSchemaCommandScriptFiles, new string[] { "CreateSchema.MIROREL" });

      #region Initialize the Static Command Map
      // Each command text maps to the class that runs it; a text missing from this map has no
      // implementing class here.
      Q.E("MELMETRO.CLOUDANTADOOPS.SELECT", typeof(SelectOperation));
      Q.E("MELMETRO.CLOUDANTADOOPS.INSERT", typeof(InsertOperation));
      Q.E("MELMETRO.CLOUDANTADOOPS.UPDATE", typeof(UpdateOperation));
      Q.E("MELMETRO.CLOUDANTADOOPS.DELETE", typeof(DeleteOperation));
      Q.E("MELMETRO.CLOUDANTADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
      Q.E("MELMETRO.CLOUDANTADOOPS.SYSTABLES", typeof(SysTablesOperation));
      Q.E("MELMETRO.CLOUDANTADOOPS.SYSTABLECOLUMNS", typeof(SysTableColumnsOperation));
      Q.E("MELMETRO.CLOUDANTADOOPS.CREATETABLE", typeof(CreateTableOperation));
      Q.E("MELMETRO.CLOUDANTADOOPS.DROPTABLE", typeof(DropTableOperation));
      // CREATESCHEMA uses the shared CreateSchemaOperation implementation instead of a provider-specific class.
      Q.E("COREOPS.CREATESCHEMA", typeof(CreateSchemaOperation));
      Q.E("MELMETRO.CLOUDANTADOOPS.EXECUTEOPERATION", typeof(ExecuteOperation));
      #endregion
    }
  }
}
