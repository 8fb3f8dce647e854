/*
 * Defines the operations the driver runs against the remote REST API and the driver-wide
 * configuration that wires them up. Each operation either fills request settings in dfr or builds
 * a ServiceNowRequest itself and then hands it on. DriverConfiguration's static constructor maps
 * operation keys to these types and prepares the shared option builder before any of its members
 * are read. CreateDataAccess stacks data-access layers so each one wraps the previous one, and
 * ProviderOptionsExtension reuses ConfigureOptions to build its own option sets.
 */
namespace App.Data {
    using EvdeFen.Sql;
    
    internal class TestConnectionOperation : IMetadataBase, IRecordSink {
        public void AK(IListingContext r)
        {
            i(r);
            dfr.Bl("jsonPath", "/json/result");
            dfr.Bl("requesttype", "GET");
            // The query string limits the reply to one row and asks only for sys_id, so the
            // connection test against sys_db_object stays as small a request as possible.
            dfr.Bl("url", ((string)(dfr.uO("BaseUrl") + "sys_db_object?sysparm_limit=1&sysparm_fields=sys_id")));
            r.VK(new ServiceNowRequest(H), dfr);
        }
        public string GetSqlText() {
            string retUrl = null;
            return retUrl;
        }
    }
    
    internal class UpdateOperation : IMetadataBase, IRecordSink, IReadCallback {
        public void AK(IListingContext r)
        {
            i(r);
            // A missing statement and any statement other than UPDATE are both rejected before dfr
            // is touched, so no URL or body is built for unsupported SQL.
            if ((dfs == null))
            {
                throw ErrorFactory2.CreateException("500", "The SQL statement must not be empty.");
            }
            if ((dfs.GetStatementType() != StatementType.UPDATE))
            {
                throw ErrorFactory2.CreateException("500", "The SQL statement \'{0}\' is not supported.", new object[] {
                            dfs.GetOriginal()});
            }
            // The table name is lower-cased before it goes into the URL and is passed to Y for the
            // body, so tables that differ only in letter case in the SQL give the same path
            // segment.
            string base_ = dfs.GetUpdate().GetTableName().ToLower();
            // The URL is BaseUrl, then the N form of the table, then a slash, then whatever
            // TypeMapper.YN yields from the statement's criteria for sys_id; the request type set
            // below is PATCH.
            string uri_ = ((string)(dfr.uO("BaseUrl") + (N(base_, false) + ("/" + TypeMapper.YN(dfs.GetUpdate().GetCriteria(), "sys_id")))));
            dfr.Bl("url", uri_);
            dfr.Bl("jsonPath", "/json/result");
            dfr.Bl("postdata", this.Y(base_));
            dfr.Bl("requesttype", "PATCH");
            H.HC(new ServiceNowRequest(H), dfr, this);
            this.w();
        }
        public string GetSqlText() {
            string retUrl = null;
            return retUrl;
        }
        public void HandleRecord(ConnectionInfo op) {
            E.Add(op);
        }
    }
    
    internal class DriverConfiguration {
        public static LookupTable<string, System.Type> operationTypes;
        public static LookupTable<string, System.Type> extraOperationTypes;
        public static EvdeFen.Sql.DbOptionBuilder optionBuilder;
        /// <summary>
        /// Runs once before the class is first used, so optionBuilder is already configured and
        /// operationTypes is filled by the time CreateDataAccess or any field is read;
        /// extraOperationTypes is left null here.
        /// </summary>
        static DriverConfiguration()
        {
            operationTypes = new LookupTable<string, System.Type>();
            extraOperationTypes = null;
            optionBuilder = new EvdeFen.Sql.DbOptionBuilder();
            ConfigureOptions(optionBuilder);
            operationTypes.sK("MELMETRO.SERVICENOWADOOPS.SELECT", typeof(RecordSetReader));
            operationTypes.sK("MELMETRO.SERVICENOWADOOPS.INSERT", typeof(InsertOperation));
            operationTypes.sK("MELMETRO.SERVICENOWADOOPS.UPDATE", typeof(UpdateOperation));
            operationTypes.sK("MELMETRO.SERVICENOWADOOPS.DELETE", typeof(DeleteOperation));
            operationTypes.sK("MELMETRO.SERVICENOWADOOPS.GETDELETED", typeof(GetDeletedOperation));
            operationTypes.sK("MELMETRO.SERVICENOWADOOPS.EXECUTEOPERATION", typeof(StoredProcedureOperation));
            operationTypes.sK("MELMETRO.SERVICENOWADOOPS.LISTCOLUMNS", typeof(SchemaLister));
            operationTypes.sK("MELMETRO.SERVICENOWADOOPS.LISTTABLES", typeof(TableMetadataReader));
            operationTypes.sK("MELMETRO.SERVICENOWADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
            operationTypes.sK("COREOPS.CREATESCHEMA", typeof(CreateSchemaOperation));
        }
        public static EvdeFen.Sql.IDataAccess CreateDataAccess(EvdeFen.Sql.IDataConnection conn, DataAccessOptions eOptions)
        {
            // Layers are built from the inside out: each new layer receives the one built before
            // it, so the object returned at the end wraps every other layer.
            IDataAccess container = new Uen(conn, default);
            IDataAccess op_container = new UeG(conn, container);
            //Query evaluation, if enabled
            IDataAccess qe_container = new Ubz(conn, (eOptions == EvdeFen.Sql.DataAccessOptions.EnhancedQuery) ? new hRe(conn, op_container) : op_container);
            IDataAccess pp_container = new NormalizingDataAccess(conn, qe_container);
            // A new OktaAuthProvider is handed to this layer together with the inner chain.
            IDataAccess cap_container = new Cq(conn, pp_container, new OktaAuthProvider());
            return new Mx(conn, cap_container);
        }
        public static void ConfigureOptions(EvdeFen.Sql.DbOptionBuilder bld)
        {
            bld.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
            bld.Config(DbOptions.DateTimeFormats, new string[] {
                        "yyyy-MM-dd\'T\'HH:mm:sszzzz"});
            bld.Config(DbOptions.UseOAuth, "*");
            bld.Config(DbOptions.AllowListExtraColumns, false);
            bld.Config(DbOptions.ADOOpsTableAliasAsPrefix, false);
            bld.Config(DbOptions.ReplicationSupportDeleted, true);
            bld.Config(DbOptions.ReplicationMetadataColumns, new string[] {
                        "sys_updated_on"});
            bld.Config(DbOptions.ReportsGMTTime, true);
            bld.Config(DbOptions.QueryEvaluation, typeof(PushdownEvaluator));
            bld.Config(DbOptions.SQLCapabilityCriteria, UUG.u);
            bld.Config(DbOptions.IgnoreOperation, new string[] {
                        "avg",
                        "min",
                        "max",
                        "count",
                        "sum"});
            bld.Config(DbOptions.SourceResolvesFunctions, "WithPrecedence");
            bld.Config(DbOptions.SystemColumns, new string[] {
                        "url"});
            //PagingMode Option
            bld.Config(DbOptions.PagingMode, URx.F);
            bld.Config(DbOptions.ReplicationSupportedConfigurations, new string[] {
                        "SupportGetDeleted=SupportGetDeleted"});
            bld.Config(DbOptions.CreateSchemaConfigurations, new string[] {
                        "CreateSchema.MIROREL"});
            bld.Config(DbOptions.ProviderOptionsExtensionClass, typeof(ProviderOptionsExtension));
            bld.Config(DbOptions.UseMIRORELTime, true);
            bld.Config(DbOptions.ValidateColumnType, true);
        }
    }
    
    internal sealed class ProviderOptionsExtension : ProviderOptionsExtensionBase {
        /// <summary>
        /// Both option sets start from the same defaults on fresh builders. The only difference is
        /// that the OnStart set also turns on SupportEnhancedSQL for tables, views and columns, and
        /// DriverConfiguration.optionBuilder is never changed here.
        /// </summary>
        public override void Initialize()
        {
            EvdeFen.Sql.DbOptionBuilder serverWithFeatures = new EvdeFen.Sql.DbOptionBuilder();
            DriverConfiguration.ConfigureOptions(serverWithFeatures);
            serverWithFeatures.Config(DbOptions.SupportEnhancedSQL, new string[] {
                        "Tables",
                        "Views",
                        "Columns"});
            x("OnStart", serverWithFeatures);
            EvdeFen.Sql.DbOptionBuilder clientWithFeatures = new EvdeFen.Sql.DbOptionBuilder();
            DriverConfiguration.ConfigureOptions(clientWithFeatures);
            x("OnUse", clientWithFeatures);
        }
        protected internal override string GetColumnsMetadataValue()
        {
            // Returns the GetColumnsMetadata connection property exactly as stored, with no
            // default applied here.
            string Result = GetConnection().GetConnectionProperty("GetColumnsMetadata");
            return Result;
        }
    }
    
    internal class AddToCartOperation : IMetadataBase, IRecordSink {
        public void AK(IListingContext r)
        {
            string host = r.uW().uO("InstanceUrl");
            // ID and Quantity are checked together, and the error lists both of them rather than
            // naming the one that is missing.
            if (KeywordValidator.GC(r.EC("ID")) || KeywordValidator.GC(r.EC("Quantity")))
            {
                throw ErrorFactory2.CreateException("", KeywordValidator.PO("The following inputs are required: {0}", "ID, Quantity."));
            }
            string id = r.EC("ID").ToLower();
            // The item ID is lower-cased into the path under InstanceUrl, so an ID of ABC12 gives
            // /api/sn_sc/servicecatalog/items/abc12/add_to_cart.
            string url = (host + "/api/sn_sc/servicecatalog/items/" + id + "/add_to_cart");
            iAh config = new iAq(r, true);
            config.U.Add("/json");
            ServiceNowRequest requestMgr = new ServiceNowRequest(r, config);
            TF jsonObj = new TF();
            // The quantity is lower-cased as well and written at /json/sysparm_quantity, so the
            // posted body carries it under sysparm_quantity.
            jsonObj.e("/json/sysparm_quantity", r.EC("Quantity").ToLower(),
                    iM<Tb>.k);
            requestMgr.e(jsonObj.ToString(), url);
            requestMgr.v("post");
            // Success is always set to true once the request calls return without throwing.
            r.Vu("Success", "true");
            r.us();
        }
        public string GetSqlText() {
            string retUrl = null;
            return retUrl;
        }
    }

    internal class SubmitOrderOperation : IMetadataBase, IRecordSink {
        public void AK(IListingContext r)
        {
            string host = r.uW().uO("InstanceUrl");
            string url = (host + "/api/sn_sc/servicecatalog/cart/submit_order");
            iAh config = new iAq(r, true);
            config.U.Add("/json");
            ServiceNowRequest requestMgr = new ServiceNowRequest(r, config);
            // The order is submitted with an empty body; no cart contents are sent from here.
            requestMgr.e("", url);
            requestMgr.v("post");
            r.Vu("Success", "true");
            r.us();
        }
        public string GetSqlText() {
            string retUrl = null;
            return retUrl;
        }
    }
}
