/*
 * Holds settings shared by the whole process for this data provider. The static constructor fills
 * the option builder and registers the two operation classes by name before any static member is
 * used. CreateDataAccess then builds the layered data-access chain for a connection. The option
 * builder and the type maps are static, so every connection shares them.
 */
using System;

namespace App.BingAdo
{
internal class BingAdoConfig {
    public static KeyValueMap<string, Type> RegisteredTypes = new KeyValueMap<string, Type>();
    public static KeyValueMap<string, Type> ExtraTypes = null;
    public static EvdeFen.Sql.DbOptionBuilder OptionBuilder = new EvdeFen.Sql.DbOptionBuilder();

    static BingAdoConfig() {
        OptionBuilder.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);
        OptionBuilder.Config(EvdeFen.Sql.DbOptions.SQLCapabilityCriteria, CapabilityCriteria.Default);
        OptionBuilder.Config(EvdeFen.Sql.DbOptions.ADOOpsTableAliasAsPrefix, false);
        OptionBuilder.Config(EvdeFen.Sql.DbOptions.DateTimeFormats, new string[] {"yyyy-MM-dd'T'HH:mm:sszzzz"} );
        OptionBuilder.Config(EvdeFen.Sql.DbOptions.SensitiveProperties, new string[] { "APIKey" });
        OptionBuilder.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(BingQueryEvaluator));
        RegisteredTypes.Add("MELMETRO.BINGADOOPS.SELECT", typeof(BingSearchSelect));
        RegisteredTypes.Add("MELMETRO.BINGADOOPS.TESTCONNECTION", typeof(BingConnectionTester));
    }

    public static EvdeFen.Sql.IDataAccess CreateDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options) {
        // The REST layer sits at the bottom and gets no inner layer. Each later layer is
        // constructed with the one before it, so the SQL layer that is returned is the outermost.
        EvdeFen.Sql.IDataAccess restAccess = new RestDataAccess(connection, null);

        // Only EnhancedQuery adds the enhanced layer between filtering and SQL; every other option
        // value gets the shorter three-layer chain.
        if(options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery) {
            EvdeFen.Sql.IDataAccess filterAccess = new FilterDataAccess(connection, restAccess);
            EvdeFen.Sql.IDataAccess enhancedAccess = new EnhancedDataAccess(connection, filterAccess);
            EvdeFen.Sql.IDataAccess sqlAccess = new SqlDataAccess(connection, enhancedAccess);
            return sqlAccess;
        }
        else {
            EvdeFen.Sql.IDataAccess filterAccess = new FilterDataAccess(connection, restAccess);
            EvdeFen.Sql.IDataAccess sqlAccess = new SqlDataAccess(connection, filterAccess);
            return sqlAccess;
        }
    }
}
}
