namespace ShopifyConnector {
    /// <summary>
    /// Registers separate option sets for the rest and graphql schemas; ResolveSchema returns the
    /// schema property, which is used to choose between them.
    /// </summary>
    internal class ShopifyProviderOptions : SchemaOptionsExtensionBase {
        public override void Initialize() {
            // OPTIONS FOR BOTH REST AND GRAPH API  
            EvdeFen.Sql.DbOptionBuilder restOptions = new EvdeFen.Sql.DbOptionBuilder();
            EvdeFen.Sql.DbOptionBuilder graphqlOptions;
            /* Conversion Options */
            restOptions.Config(EvdeFen.Sql.DbOptions.DateFormats, new string[1]{"yyyy-MM-dd'T'HH:mm:ss ZZZZ"});
            restOptions.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);
            // a BOOLEAN the determines the naming of a schema table with/without its parent, not needed if single entity used in queries
            restOptions.Config(EvdeFen.Sql.DbOptions.ADOOpsTableAliasAsPrefix, false);
            restOptions.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
            // Other Miscellaneous Configs
            restOptions.Config(EvdeFen.Sql.DbOptions.FlexibleSchema, true);
            restOptions.Config(EvdeFen.Sql.DbOptions.RequiredConnectionProperties, new string[1]{"ShopUrl"});
            // OAuth
            restOptions.Config(EvdeFen.Sql.DbOptions.XAuthProperties, "AppId,Password,AccessToken");
            // SQL Capabilities
            restOptions.Config(EvdeFen.Sql.DbOptions.SQLCapabilityCriteria, sb.v);
            // Lets UPDATE run without a key column in the WHERE clause.
            restOptions.Config(EvdeFen.Sql.DbOptions.AllowUpdatesWithoutKey, true);
            // Query Evalution options
            restOptions.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof (ShopifyRequestPolicy));
            // key/value pairs mapping tables to the column used for Changed Rows
            restOptions.Config(EvdeFen.Sql.DbOptions.ReplicationLastModifiedColumns, new string[15]{
                "DiscountCodes=UpdatedAt",
                "SmartCollections=UpdatedAt",
                "CollectionListings=UpdatedAt",
                "CustomCollections=UpdatedAt",
                "PriceRules=UpdatedAt",
                "DraftOrders=UpdatedAt",
                "ProductListings=UpdatedAt",
                "Customers=UpdatedAt",
                "Orders=UpdatedAt",
                "Products=UpdatedAt",
                "AbandonedCheckouts=UpdatedAt",
                "OrderTransactions=UpdatedAt",
                "OrderUpdatedAt",
                "ProductUpdatedAt",
                "CustomerUpdatedAt"});
            // REST API SPECIFIC PROPERTIES
            restOptions.Config(EvdeFen.Sql.DbOptions.AllowMultipleSchemas, true);
            // the access token is embedded in the connection
            restOptions.Config(EvdeFen.Sql.DbOptions.HasEmbeddedOAuthToken, true);
            // The names given here are the schema values that the schema property is expected to
            // hold.
            V("rest", restOptions);
            // OPTIONS FOR GRaphAPI
            graphqlOptions = new EvdeFen.Sql.DbOptionBuilder();
            graphqlOptions.Config(EvdeFen.Sql.DbOptions.AllowMultipleSchemas, true);
            graphqlOptions.Config(EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, true);
            // GraphAPI Specific OAuth usage
            graphqlOptions.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
            graphqlOptions.Config(EvdeFen.Sql.DbOptions.XAuthProperties, "AppId,Password,AccessToken");
            graphqlOptions.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);
            // SQL Capabilities
            graphqlOptions.Config(EvdeFen.Sql.DbOptions.SQLCapabilityCriteria, sb.O);
            // the access token is embedded in the connection
            graphqlOptions.Config(EvdeFen.Sql.DbOptions.HasEmbeddedOAuthToken, true);
            // Query Evalution options
            graphqlOptions.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof (ShopifyQueryFactory));
            V("graphql", graphqlOptions);
        }
        protected internal override string ResolveSchema() {
            return StringUtil.wf(GetDataConnection().GetConnectionProperty("schema"));
        }
    }
}
