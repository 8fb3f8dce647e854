/*
 * Holds the provider's static setup. The static constructor fills option builder E with
 * normalization, date format, slicing, authentication and schema settings, and registers three
 * operation types in G under their command names. v assembles the data-access chain for a
 * connection and adds the enhanced-query layers only when that option is requested.
 */
using System;

namespace bp220M
{
    internal class ProviderRegistry
    {
        public static vzr<string, Type> G = new vzr<string, Type>();
        public static vzr<string, Type> K = null;
        public static EvdeFen.Sql.DbOptionBuilder E = new EvdeFen.Sql.DbOptionBuilder();

        static ProviderRegistry()
        {
            E.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations(""));
            // 'PST' and 'PDT' are literal suffixes, so either zone label parses;
            // RequestOperationBase.b adds one more format.
            E.Config(EvdeFen.Sql.DbOptions.SupportedDateTimeFormats, new[] { "yyyy-MM-dd'T'HH:mm:ss zzzz", RequestOperationBase.b, "yyyy-MM-dd HH:mm:ss 'PST'", "yyyy-MM-dd HH:mm:ss 'PDT'" });
            E.Config(EvdeFen.Sql.DbOptions.ADOOpsTableAliasAsPrefix, false);
            E.Config(EvdeFen.Sql.DbOptions.QuerySlicer, typeof(ProviderQuerySlicer));
            E.Config(EvdeFen.Sql.DbOptions.XAuthProperties, "Username,Password");
            // Exclusive lists 'UserName' here, while the REST extension lists 'User'.
            E.Config(EvdeFen.Sql.DbOptions.Exclusive, new[] { "UserName", "Schema" });
            E.Config(EvdeFen.Sql.DbOptions.AllowMultipleSchemas, true);
            E.Config(EvdeFen.Sql.DbOptions.ProviderOptionsExtensionClass, typeof(RestOptionsExtension));
            // Each key maps a command name to its operation class; three are registered here.
            G.R("MELMETRO.PAYPALADOOPS.SELECT", typeof(SelectOperation));
            G.R("MELMETRO.PAYPALADOOPS.EXECUTEOPERATION", typeof(ExecuteOperationProcedure));
            G.R("MELMETRO.PAYPALADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
        }

        public static EvdeFen.Sql.IDataAccess v(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options)
        {
            // Each level wraps the one before it. Enhanced queries add the EnhancedQueryDataAccess and Imv layers, and
            // OuterDataAccess is always the outermost.
            if (options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery)
            {
                // ScriptDataAccess is the innermost layer and receives null as its inner access.
                EvdeFen.Sql.IDataAccess level1 = new ScriptDataAccess(connection, null);
                EvdeFen.Sql.IDataAccess level2 = new vAx(connection, level1);
                EvdeFen.Sql.IDataAccess level3 = new EnhancedQueryDataAccess(connection, level2);
                // Slicing sits above the enhanced-query layer here, and directly above vAx in the
                // plain chain.
                EvdeFen.Sql.IDataAccess level4 = new QuerySlicingDataAccess(connection, level3);
                EvdeFen.Sql.IDataAccess level5 = new Imv(connection, level4);
                EvdeFen.Sql.IDataAccess level6 = new OuterDataAccess(connection, level5);
                return level6;
            }
            else
            {
                EvdeFen.Sql.IDataAccess level1 = new ScriptDataAccess(connection, null);
                EvdeFen.Sql.IDataAccess level2 = new vAx(connection, level1);
                EvdeFen.Sql.IDataAccess level3 = new QuerySlicingDataAccess(connection, level2);
                EvdeFen.Sql.IDataAccess level4 = new OuterDataAccess(connection, level3);
                return level4;
            }
        }
    }
}
