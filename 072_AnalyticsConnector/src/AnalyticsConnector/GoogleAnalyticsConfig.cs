/*
 * Static setup for the connector: maps operation names to the command types that handle them, sets
 * the driver options, including the evaluator and rewriter types, and builds the layered
 * data-access chain. All of this runs once, in the static constructor, before first use of the
 * class.
 */
using EvdeFen.Sql;
using System;

namespace AnalyticsConnector
{
    internal class GoogleAnalyticsConfig
    {
        public static KeyValueMap<string, Type> SchemaTypes = new KeyValueMap<string, Type>();
        public static KeyValueMap<string, Type> ExtraTypes = null;
        static GoogleAnalyticsConfig()
        {
            // Keys are the full operation names; each value is the command type created for that
            // operation.
            SchemaTypes.t("MELMETRO.GOOGLEANALYTICSADOOPS.CREATESCHEMA", typeof(ReportSchemaGenerator));
            SchemaTypes.t("MELMETRO.GOOGLEANALYTICSADOOPS.GETANALYTICSDATA", typeof(AnalyticsQueryExecutor));
            SchemaTypes.t("MELMETRO.GOOGLEANALYTICSADOOPS.OAUTH", typeof(OAuthOperation));
            SchemaTypes.t("MELMETRO.GOOGLEANALYTICSADOOPS.TESTCONNECTION", typeof(ConnectionTestOperation));
            // The criteria capability rules and the evaluator type together decide which WHERE
            // parts get pushed to the service.
            OptionBuilder.Config(DbOptions.SQLCapabilityCriteria, (object)CriteriaRules.H);
            OptionBuilder.Config(DbOptions.QueryEvaluation, typeof(AnalyticsQueryEvaluator));
            OptionBuilder.Config(DbOptions.UseOAuth, "*");
            OptionBuilder.Config(DbOptions.HasEmbeddedOAuthToken, (object)true);
            // Two normalizations are removed from the default set, as the leading minus signs
            // show.
            OptionBuilder.Config(DbOptions.NormalizationOptions, (object)NormalizationOption.AddToDefaultNormalizations("-TableExprWithQuery, -AppendNestedQueryTableName"));
            // Date-times are written as year-month-day, a literal T, then 24-hour time with no
            // zone.
            OptionBuilder.Config(DbOptions.DateTimeFormat, (object)"yyyy-MM-dd'T'HH:mm:ss");
            OptionBuilder.Config(DbOptions.ADOOpsTableAliasAsPrefix, false);
            // AnalyticsQueryRewriter is registered here, so SELECTs on the tables it configures
            // can be split into several queries.
            OptionBuilder.Config(DbOptions.QuerySlicer, typeof(AnalyticsQueryRewriter));
            OptionBuilder.Config(DbOptions.CustomSchemaFileName, "CreateCustomSchema.MIROREL");
            OptionBuilder.Config(DbOptions.SupportsDateLiterals, (object)true);
            OptionBuilder.Config(DbOptions.ServerSideGroupedColumns, (object)"Profile");
            // Profile, StartDate and EndDate are passed as the value list for this option.
            OptionBuilder.Config(DbOptions.SetAggregateResults, (object)"Profile", "StartDate", "EndDate");
            OptionBuilder.Config(DbOptions.DerivedColumns, (object)"IsDimension=other:dimension");
            OptionBuilder.Config(DbOptions.AllowMultipleSchemas, true);
            OptionBuilder.Config(DbOptions.OLAPMetadataColumnNames, (object)"OLAPType=OLAPType", "Dimension=DIMENSION_UNIQUE_NAME", "Heirarchy=HIERARCHY_UNIQUE_NAME");
            OptionBuilder.Config(DbOptions.SupportEnhancedSql, false);
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so this builder
        /// already exists when the constructor configures it, even though it is declared later.
        /// </summary>
        public static DbOptionBuilder OptionBuilder = new DbOptionBuilder();
        /// <summary>
        /// Builds the chain from the bottom up, each layer wrapping the previous one, and returns
        /// the top layer. EnhancedQuery inserts ResultCachingAccess between the query and schema
        /// layers; every other option gives the same chain without caching.
        /// </summary>
        public static IDataAccess CreateDataAccess(IDataConnection connection, DataAccessOptions options)
        {
            IDataAccess rawAccess;
            IDataAccess queryAccess;
            IDataAccess cachingAccess;
            IDataAccess schemaAccess;
            IDataAccess topAccess;
            IDataAccess result;
            if (options == DataAccessOptions.EnhancedQuery)
            {
                // The raw layer is the bottom of the chain and wraps nothing.
                rawAccess = new RawDataAccess(connection, null);
                queryAccess = new QueryDataAccess(connection, rawAccess);
                cachingAccess = new ResultCachingAccess(connection, queryAccess);
                schemaAccess = new SchemaDataAccess(connection, cachingAccess);
                topAccess = new TopLevelDataAccess(connection, schemaAccess);
                result = topAccess;
            }
            else
            {
                rawAccess = new RawDataAccess(connection, null);
                queryAccess = new QueryDataAccess(connection, rawAccess);
                schemaAccess = new SchemaDataAccess(connection, queryAccess);
                topAccess = new TopLevelDataAccess(connection, schemaAccess);
                result = topAccess;
            }
            return result;
        }
    }
}
