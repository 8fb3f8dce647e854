/*
 * Builds the layered data access for a connection and holds static option and handler
 * registrations. CreateDataAccess stacks wrappers from the inside out: core, scripted, an optional
 * enhanced query layer, cached, then batch. It then wraps the result in a legacy or V3 table type
 * depending on the schema property. The static constructor maps command names to handler types for
 * the legacy, V3 and V4 command sets. It also builds baseOptions from ApplyCommonOptions plus the
 * options provider class. HubSpotOptionsProvider reuses ApplyCommonOptions for each of its schema
 * builders.
 */
namespace HubSpotConnector {
    internal class HubSpotFactory {
        /// <summary>
        /// Command name to handler type, filled once in the static constructor.
        /// </summary>
        public static LookupDictionary<string, System.Type> operationTypes;
        public static LookupDictionary<string, System.Type> fallbackOperationTypes;
        public static EvdeFen.Sql.DbOptionBuilder baseOptions;
        public static EvdeFen.Sql.IDataAccess CreateDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options) {
            // The schema property, passed through StringHelper.ov together with "HubSpotV3",
            // decides at the end which table type wraps the chain.
            string schema = StringHelper.ov(connection.GetConnectionProperty("schema"), "HubSpotV3");
            EvdeFen.Sql.IDataAccess core = new CoreDataAccess(connection, null);
            EvdeFen.Sql.IDataAccess scripted = new ScriptedDataAccess(connection, core);
            EvdeFen.Sql.IDataAccess cached;
            // Only EnhancedQuery puts the enhanced query layer between the scripted and cached
            // layers; any other option value puts cached directly on scripted.
            if (options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery) {
                QueryEngineOptions engineOptions = QueryEngineOptions.clp.Jv();
                engineOptions.s(true);
                EvdeFen.Sql.IDataAccess enhanced = new EnhancedQueryDataAccess(connection, scripted, engineOptions);
                cached = new CachedDataAccess(connection, enhanced);
            } else {
                cached = new CachedDataAccess(connection, scripted);
            }
            EvdeFen.Sql.IDataAccess batch = new BatchDataAccess(connection, cached);
            // Only a schema equal to "HubSpot" under StringHelper.oE gets HubSpotLegacyTable;
            // HubSpotV3, HubSpotV4 and any other value get HubSpotV3Table.
            if (StringHelper.oE(schema, "HubSpot")) {
                return new HubSpotLegacyTable(connection, batch);
            }
            return new HubSpotV3Table(connection, batch);
        }
        static HubSpotFactory() {
            operationTypes = new LookupDictionary<string, System.Type>();
            fallbackOperationTypes = null;
            baseOptions = new EvdeFen.Sql.DbOptionBuilder();
            // The shared settings go in first, and the provider extension class is added on top of
            // them.
            ApplyCommonOptions(baseOptions);
            baseOptions.Config(EvdeFen.Sql.DbOptions.ProviderOptionsExtensionClass, typeof(HubSpotOptionsProvider));
            // The keys are grouped by the prefixes HUBSPOTADOOPS, HUBSPOTV3ADOOPS and
            // HUBSPOTV4ADOOPS, plus the single COREOPS.CREATESCHEMA. The V4 group has no
            // EXECUTEOPERATION, TESTCONNECTION or LISTTABLES entry.
            operationTypes.t("MELMETRO.HUBSPOTADOOPS.SELECT", typeof(PagedRequestBuilder));
            operationTypes.t("MELMETRO.HUBSPOTADOOPS.INSERT", typeof(ObjectUpserter));
            operationTypes.t("MELMETRO.HUBSPOTADOOPS.UPDATE", typeof(UpdateRecordCommand));
            operationTypes.t("MELMETRO.HUBSPOTADOOPS.DELETE", typeof(DeleteCommand));
            operationTypes.t("MELMETRO.HUBSPOTADOOPS.EXECUTEOPERATION", typeof(OperationDispatchCommand));
            operationTypes.t("MELMETRO.HUBSPOTADOOPS.TESTCONNECTION", typeof(TestConnectionCommand));
            operationTypes.t("MELMETRO.HUBSPOTADOOPS.LISTCOLUMNS", typeof(HubSpotSchemaReader));
            operationTypes.t("MELMETRO.HUBSPOTADOOPS.LISTTABLES", typeof(HubSpotTableLister));
            operationTypes.t("COREOPS.CREATESCHEMA", typeof(CreateSchemaCommand));
            operationTypes.t("MELMETRO.HUBSPOTV3ADOOPS.EXECUTEOPERATION", typeof(OperationDispatcher));
            operationTypes.t("MELMETRO.HUBSPOTV3ADOOPS.SELECT", typeof(HubSpotObjectQuery));
            operationTypes.t("MELMETRO.HUBSPOTV3ADOOPS.INSERT", typeof(HubSpotInsertWriter));
            operationTypes.t("MELMETRO.HUBSPOTV3ADOOPS.UPDATE", typeof(ObjectBatchWrite));
            operationTypes.t("MELMETRO.HUBSPOTV3ADOOPS.DELETE", typeof(BatchRecordWriter));
            operationTypes.t("MELMETRO.HUBSPOTV3ADOOPS.TESTCONNECTION", typeof(ObjectListRequest));
            operationTypes.t("MELMETRO.HUBSPOTV3ADOOPS.LISTCOLUMNS", typeof(HubSpotTableMetadata));
            operationTypes.t("MELMETRO.HUBSPOTV3ADOOPS.LISTTABLES", typeof(HubSpotSchemaReader2));
            operationTypes.t("MELMETRO.HUBSPOTV4ADOOPS.SELECT", typeof(AssociationPagingHandler));
            operationTypes.t("MELMETRO.HUBSPOTV4ADOOPS.INSERT", typeof(AssociationSyncHandler));
            operationTypes.t("MELMETRO.HUBSPOTV4ADOOPS.UPDATE", typeof(AssociationListHandler));
            operationTypes.t("MELMETRO.HUBSPOTV4ADOOPS.DELETE", typeof(PostAssociationHandler));
            operationTypes.t("MELMETRO.HUBSPOTV4ADOOPS.LISTCOLUMNS", typeof(AssociationColumnsBuilder));
        }
        /// <summary>
        /// Settings shared by every schema variant. HubSpotOptionsProvider calls this on each
        /// builder before adding its own settings, so its per-schema Config calls come after these.
        /// </summary>
        public static void ApplyCommonOptions(EvdeFen.Sql.DbOptionBuilder builder) {
            builder.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
            builder.Config(EvdeFen.Sql.DbOptions.HasEmbeddedOAuthToken, true);
            builder.Config(EvdeFen.Sql.DbOptions.SQLCapabilityCriteria, NoOpCriteria.K);
            builder.Config(EvdeFen.Sql.DbOptions.CustomizedCapabilities, typeof(HubSpotCapabilities));
            builder.Config(EvdeFen.Sql.DbOptions.AllowMultipleSchemas, true);
            builder.Config(EvdeFen.Sql.DbOptions.AllowAdvancedBatch, true);
            // "Schema" is both listed as a schema-affecting property and named as the schema
            // property itself.
            builder.Config(EvdeFen.Sql.DbOptions.SchemaAffectingProperties, new string[] { "Schema" });
            builder.Config(EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, true);
            builder.Config(EvdeFen.Sql.DbOptions.SchemaProperty, "Schema");
            builder.Config(EvdeFen.Sql.DbOptions.ValidateStoredProcedure, true);
            // Each entry pairs a column attribute name with another name in the form left=right.
            builder.Config(EvdeFen.Sql.DbOptions.ColumnAttributeMappings, new string[] { "OLAPType=OLAPType", "Dimension=DIMENSION_NAME", "Hierarchy=HIERARCHY_NAME", "HasUniqueValues=hasUniqueValue" });
            builder.Config(EvdeFen.Sql.DbOptions.ExtraColumnAttributes, new string[] { "ReadOnly" });
            builder.Config(EvdeFen.Sql.DbOptions.EnforceStoredProcedureOutputSchema, true);
        }
        public HubSpotFactory() {
        }
    }
}
