/*
 * Sets up the search provider: the static constructor passes a TotalResults ProviderFunction to
 * FunctionRegistry.k, fills optionBuilder with the normalization, alias-prefix, capability,
 * query-evaluation (SearchQueryEvaluator) and authenticated-datasource options, and maps the two
 * command names to SearchSelectCommand and SearchTestConnectionCommand. CreateDataAccess builds a
 * chain in which each layer wraps the one built before it and the outermost is returned.
 */
using System;
using EvdeFen.Sql;

namespace App.Sorting {
  internal class SearchProviderSetup {
    public static StringMap<string, Type> commandTypes = new StringMap<string, Type>();
    public static StringMap<string, Type> evaluatorTypes = null;
    public static DbOptionBuilder optionBuilder = new DbOptionBuilder();
    public static IDataAccess CreateDataAccess(IDataConnection conn, DataAccessOptions options) {
      // OperationDataAccess is innermost and ErrorDataAccess outermost in both branches; only
      // EnhancedQuery inserts QueryEvaluationDataAccess between ParameterDataAccess and
      // ErrorDataAccess.
      if (options == DataAccessOptions.EnhancedQuery) {
        IDataAccess jdbcAccess = new OperationDataAccess(conn, null);
        IDataAccess neededDataOps = new ParameterDataAccess(conn, jdbcAccess);
        IDataAccess xmlBuilder = new QueryEvaluationDataAccess(conn, neededDataOps);
        IDataAccess xmldcDataOps = new ErrorDataAccess(conn, xmlBuilder);
        return xmldcDataOps;
      }else {
        IDataAccess jdbcAccess = new OperationDataAccess(conn, null);
        IDataAccess neededDataOps = new ParameterDataAccess(conn, jdbcAccess);
        IDataAccess xmldcDataOps = new ErrorDataAccess(conn, neededDataOps);
        return xmldcDataOps;
      }
    }
    static SearchProviderSetup() { 
      FunctionRegistry.k(new ProviderFunction("TotalResults", 11, 0, 0, false));
      optionBuilder.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
      optionBuilder.Config(DbOptions.ADOOpsTableAliasAsPrefix, false);
      optionBuilder.Config(DbOptions.SQLCapabilityCriteria, QueryEvaluationBase.d);
      optionBuilder.Config(DbOptions.QueryEvaluation, typeof(SearchQueryEvaluator));
      optionBuilder.Config(DbOptions.AuthenticatedDatasources, new String[] { "CustomSearchId" });
      
      commandTypes.A("MELMETRO.GOOGLESEARCHADOOPS.SELECT", typeof(SearchSelectCommand));
      commandTypes.A("MELMETRO.GOOGLESEARCHADOOPS.TESTCONNECTION", typeof(SearchTestConnectionCommand));
    }
  }
}
