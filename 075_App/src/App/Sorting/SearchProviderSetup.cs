/*
 * Wires the search provider into the data layer. The static constructor registers a TotalResults
 * function and sets the data-layer options: SearchQueryEvaluator for query evaluation and
 * CustomSearchId as the authenticated datasource. It also maps two command names to
 * SearchSelectCommand and SearchTestConnectionCommand. CreateDataAccess stacks data-access objects
 * over one connection, each built around the one made before it; EnhancedQuery adds one more
 * level.
 */
using System;
using EvdeFen.Sql;

namespace App.Sorting {
  internal class SearchProviderSetup {
    public static StringMap<string, Type> commandTypes = new StringMap<string, Type>();
    public static StringMap<string, Type> evaluatorTypes = null;
    public static DbOptionBuilder optionBuilder = new DbOptionBuilder();
    /// <summary>
    /// Any option other than EnhancedQuery takes the shorter chain. The caller gets the outermost
    /// object of the chain.
    /// </summary>
    public static IDataAccess CreateDataAccess(IDataConnection conn, DataAccessOptions options) {
      if (options == DataAccessOptions.EnhancedQuery) {
        IDataAccess jdbcAccess = new VID(conn, null);
        IDataAccess neededDataOps = new VIl(conn, jdbcAccess);
        IDataAccess xmlBuilder = new nVu(conn, neededDataOps);
        IDataAccess xmldcDataOps = new pe(conn, xmlBuilder);
        return xmldcDataOps;
      }else {
        IDataAccess jdbcAccess = new VID(conn, null);
        IDataAccess neededDataOps = new VIl(conn, jdbcAccess);
        IDataAccess xmldcDataOps = new pe(conn, neededDataOps);
        return xmldcDataOps;
      }
    }
    /// <summary>
    /// The static constructor runs before the class's statics are first used, so commandTypes and
    /// optionBuilder are filled before any caller reads them.
    /// </summary>
    static SearchProviderSetup() { 
      FunctionRegistry.k(new KQ("TotalResults", 11, 0, 0, false));
      optionBuilder.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
      optionBuilder.Config(DbOptions.ADOOpsTableAliasAsPrefix, false);
      optionBuilder.Config(DbOptions.SQLCapabilityCriteria, pD.d);
      optionBuilder.Config(DbOptions.QueryEvaluation, typeof(SearchQueryEvaluator));
      optionBuilder.Config(DbOptions.AuthenticatedDatasources, new String[] { "CustomSearchId" });
      
      commandTypes.A("MELMETRO.GOOGLESEARCHADOOPS.SELECT", typeof(SearchSelectCommand));
      commandTypes.A("MELMETRO.GOOGLESEARCHADOOPS.TESTCONNECTION", typeof(SearchTestConnectionCommand));
    }
  }
}
