namespace ShopifyConnector {
    /// <summary>
    /// Maps operation names to the classes that implement them and builds the chain of data-access
    /// layers for a connection.
    /// </summary>
    internal class DataAccessFactory {
        public static Dictionary2<string, System.Type> OperationTypes;
        public static Dictionary2<string, System.Type> FallbackOperationTypes;
        public static EvdeFen.Sql.DbOptionBuilder OptionBuilder;
        static DataAccessFactory() {
            // mapping between operation names and the classes that implement them
            OperationTypes = new Dictionary2<string, System.Type>();
            // Null means no fallback operation types are registered.
            FallbackOperationTypes = null;
            OptionBuilder = new EvdeFen.Sql.DbOptionBuilder();
            OptionBuilder.Config(EvdeFen.Sql.DbOptions.ReplicationSupportDeleted, false);
            // define connection properties that are needed for connection
            OptionBuilder.Config(EvdeFen.Sql.DbOptions.RequiredConnectionProperties, new string[1]{"ShopUrl"});
            OptionBuilder.Config(EvdeFen.Sql.DbOptions.FlexibleSchema, true);
            // Set Agent Options Extension Class Implementation
            OptionBuilder.Config(EvdeFen.Sql.DbOptions.ProviderOptionsExtensionClass, typeof (ShopifyProviderOptions));
            // build the map of classes that drive actual operation
            OperationTypes.h("MELMETRO.SHOPIFYADOOPS.SELECT", typeof (ShopifyPagedReader));
            OperationTypes.h("MELMETRO.SHOPIFYADOOPS.INSERT", typeof (InsertOperation));
            OperationTypes.h("MELMETRO.SHOPIFYADOOPS.UPDATE", typeof (ProductUpdateTable));
            OperationTypes.h("MELMETRO.SHOPIFYADOOPS.DELETE", typeof (DeleteOperation));
            OperationTypes.h("MELMETRO.SHOPIFYADOOPS.SYSTABLES", typeof (ProductsTableSetup));
            OperationTypes.h("MELMETRO.SHOPIFYADOOPS.SYSTABLECOLUMNS", typeof (ProductMetaFieldsTable));
            OperationTypes.h("MELMETRO.SHOPIFYADOOPS.EXECUTEOPERATION", typeof (OperationRouter));
            OperationTypes.h("MELMETRO.SHOPIFYADOOPS.TESTCONNECTION", typeof (ShopTable));
            OperationTypes.h("MELMETRO.SHOPIFYGRAPHQLADOOPS.SELECT", typeof (BulkQueryOperation));
            OperationTypes.h("MELMETRO.SHOPIFYGRAPHQLADOOPS.TESTCONNECTION", typeof (ShopInfoOperation));
        }
        /** 
         * <summary>Creates the chain of data access objects used by the connection.</summary>
         * <param name="connection">The connection this data access object will use</param>
         * <param name="options">The options for the data access object</param>
         */
        public static EvdeFen.Sql.IDataAccess CreateDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options) {
            EvdeFen.Sql.IDataAccess baseAccess, layered, dataAccess;
            // The enhanced chain adds an extra QueryEvaluationDataAccess layer and, for schemas other than GRAPHQL, an
            // outer relation provider.
            if (options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery) {
                baseAccess = new OperationDataAccess(connection, null);
                layered = new AsteriskExpansionDataAccess(connection, baseAccess);
                layered = new QueryEvaluationDataAccess(connection, layered);
                layered = new PassThroughDataAccess(connection, layered);
                layered = new ParameterDataAccess(connection, layered);
                // The schema name is matched against GRAPHQL, so the REST relation provider wraps
                // only the other schemas.
                if (StringUtil.xy(connection.GetConnectionProperty("schema"), "GRAPHQL")) {
                    dataAccess = layered;
                } else {
                    dataAccess = new ShopifyRelationProvider(connection, layered);
                }
            } else {
                baseAccess = new OperationDataAccess(connection, null);
                layered = new AsteriskExpansionDataAccess(connection, baseAccess);
                layered = new PassThroughDataAccess(connection, layered);
                dataAccess = new ParameterDataAccess(connection, layered);
            }
            return dataAccess;
        }
    }
}
